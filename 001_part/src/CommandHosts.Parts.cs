using System;
using System.Linq;
using C1.Win.C1Command;

/// <summary>
/// Shows the CAD layer's panel (undo, redo, close) beside a confirmation whose option can be set
/// while the layer has visible entities; OK or closing the panel ends the command.
/// </summary>
internal partial class CommandPanelHost
{
    private C1CommandLink m_firstLink, m_secondLink, m_thirdLink;

    private int m_itemCount;

    private ConfirmDialog m_dialog;

    private CadDocumentView m_state;

    protected override void OnStart()
    {
        base.OnStart();
        m_state = CadDocumentView.Find(HostForm);
        base.ShowForm(() => CommandLinks.Open(m_state, OnCloseClick));
        CommandLinkPanel panel = (CommandLinkPanel)base.CommandForm;
        (m_firstLink, m_secondLink, m_thirdLink) = (panel.FirstLink, panel.SecondLink, panel.ThirdLink);
        m_itemCount = m_state.EnumerateEntities().Count();
        UpdateCommandStates();
        m_dialog = new ConfirmDialog(true);
        m_dialog.Confirmed += (s, e) => Exit(true);
        m_dialog.Cancelled += OnCloseClick;
        m_state.Updated += OnStateChanged;
        OnStateChanged(this, EventArgs.Empty);
        m_dialog.Show(HostForm);
    }

    protected override void OnEnd(bool isExit)
    {
        base.OnEnd(isExit);
        // A start that failed (no CAD layer or no drawing) made no dialog and subscribed to nothing.
        if (m_dialog != null)
        {
            m_state.Updated -= OnStateChanged;
            m_dialog.Dispose();
        }
    }
}

/// <summary>Shows the CAD layer's panel (undo, redo, close) until it is closed.</summary>
internal partial class CommandStateHost
{
    private C1CommandLink m_firstLink, m_secondLink, m_thirdLink;

    private int m_itemCount;

    protected override void OnStart()
    {
        base.OnStart();
        CadDocumentView view = CadDocumentView.Find(HostForm);
        base.ShowForm(() => CommandLinks.Open(view, OnCloseClick));
        CommandLinkPanel panel = (CommandLinkPanel)base.CommandForm;
        (m_firstLink, m_secondLink, m_thirdLink) = (panel.FirstLink, panel.SecondLink, panel.ThirdLink);
        m_itemCount = view.EnumerateEntities().Count();
        UpdateCommandStates();
    }
}

/// <summary>
/// The CAD layer's panel (undo, redo, apply) by the mouse; apply sorts the entities into their
/// layers again and ends the command, a right click ends it unconfirmed.
/// </summary>
internal partial class ContextMenuHost
{
    private C1CommandLink m_firstLink, m_secondLink, m_thirdLink;

    private int m_itemCount;

    private CadDocumentView m_view;

    protected override void OnStart()
    {
        base.OnStart();
        m_view = CadDocumentView.Find(HostForm);
        base.ShowForm(() => CommandLinks.Open(m_view, OnApplyClick));
        CommandLinkPanel panel = (CommandLinkPanel)base.CommandForm;
        panel.Location = System.Windows.Forms.Cursor.Position;
        (m_firstLink, m_secondLink, m_thirdLink) = (panel.FirstLink, panel.SecondLink, panel.ThirdLink);
        m_itemCount = m_view.EnumerateEntities().Count();
        UpdateCommandStates();
    }

    private void Apply()
    {
        m_view.RebuildIndex();
        m_view.UpdateView();
        Exit(true);
    }
}

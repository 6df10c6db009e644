using System;
using System.Linq;

/// <summary>
/// Recalculates the entities' styles from their layers: after the confirmation each entity of the
/// active layer (of every layer with the option) is drawn again in its layer's own colour, as one
/// undoable step a layer.
/// </summary>
internal partial class RecalcHost
{
    private ConfirmDialog m_dialog;

    private CadDocumentView m_view;

    protected override void OnStart()
    {
        base.OnStart();
        m_view = CadDocumentView.Find(HostForm);
        base.ShowForm(() => new ConfirmDialog(true));
        m_dialog = (ConfirmDialog)base.CommandForm;
        m_dialog.Confirmed += OnRecalcClick;
        m_dialog.Cancelled += (s, e) => Exit(false);
    }

    private void Recalculate()
    {
        CadDocument document = m_view.Document;
        foreach (LayerParams layer in document.Layers.Where((l, i) => m_dialog.IsOptionChecked || i == m_view.ActiveLayer).ToList())
        {
            EntityReference reference = new EntityReference(new Style(layer.Style) { Color = layer.Style.Color });
            m_view.PushCommand(new GroupChangeUndo(reference, false, false, false, false, layer.Data.ToArray()));
        }
        m_view.UpdateView();
        Exit(true);
    }

    private partial class GroupChangeUndo
    {
        private readonly EntityReference m_Reference;

        private readonly bool m_BaseFlag;

        private readonly bool m_FixedFlag;

        private readonly bool m_CoordinateFlag;

        private readonly bool m_CornerFlag;

        private readonly CADData[] m_Points;

        private readonly EntityReference[] m_UndoReferences;

        public bool Invoke()
        {
            for (int i = 0; i < m_Points.Length; i++)
            {
                m_UndoReferences[i] = m_Points[i].Holder.Reference;
                m_Points[i].Holder.Reference = m_Reference;
            }
            return true;
        }
    }
}

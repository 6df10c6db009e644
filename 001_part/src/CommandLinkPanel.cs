using System;
using System.Windows.Forms;
using C1.Win.C1Command;

/// <summary>
/// The tool window of the CAD panel commands: a tool bar of three command links (undo, redo, and
/// the command's own last step) for the entities of the CAD layer.
/// </summary>
internal class CommandLinkPanel : Form, ICommandForm
{
    internal CommandLinkPanel(EventHandler undo, EventHandler redo, EventHandler last)
    {
        FormBorderStyle = FormBorderStyle.FixedToolWindow;
        ClientSize = new System.Drawing.Size(160, 32);
        C1ToolBar toolBar = new C1ToolBar { Dock = DockStyle.Fill };
        FirstLink = Link(toolBar, "<", undo);
        SecondLink = Link(toolBar, ">", redo);
        ThirdLink = Link(toolBar, "x", last);
        Controls.Add(toolBar);
    }

    public CommandBase Command { get; set; }

    internal C1CommandLink FirstLink { get; }

    internal C1CommandLink SecondLink { get; }

    internal C1CommandLink ThirdLink { get; }

    private static C1CommandLink Link(C1ToolBar toolBar, string text, EventHandler click)
    {
        C1Command command = new C1Command { Text = text };
        command.Click += (s, e) => click(s, e);
        C1CommandLink link = new C1CommandLink { Command = command };
        toolBar.Items.Add(link);
        return link;
    }
}

/// <summary>What the three CAD panel commands share: the CAD layer, its entity count and the panel's links.</summary>
internal static class CommandLinks
{
    internal static CommandLinkPanel Open(CadDocumentView view, EventHandler last)
    {
        return new CommandLinkPanel((s, e) => { view.Undo(); view.UpdateView(); }, (s, e) => { view.Redo(); view.UpdateView(); }, last);
    }
}

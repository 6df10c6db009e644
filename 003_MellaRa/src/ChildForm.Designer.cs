using System;
using System.Drawing;
using System.Windows.Forms;

internal partial class ChildForm
{
    private System.ComponentModel.IContainer components = null;
    private TargetListPanel panel;
    private Button closeButton;
    private readonly WorkPointList targets;
    private int selectedIndex = -1;

    internal ChildForm(WorkPointList targets)
    {
        this.targets = targets;
        InitializeComponent();
        foreach (MXYZ target in targets)
            panel.Items.Add(target.X + ", " + target.Y + ", " + target.Z);
    }

    /// <summary>Marks the selected target on the viewer.</summary>
    internal void Draw(DrawEventArgs e)
    {
        if (selectedIndex < 0)
            return;
        MXYZ target = e.Camera.ProjectToWorld(targets[selectedIndex]);
        e.Overlay.FillPointMarker(Brushes.Red, ref target, 10f);
    }

    private void InitializeComponent()
    {
        this.panel = new TargetListPanel { Dock = DockStyle.Fill, IntegralHeight = false };
        this.closeButton = new Button { Text = "Close", Dock = DockStyle.Bottom };
        this.panel.ItemSelected += new EventHandler<ValueEventArgs<int>>(this.OnItemSelected);
        this.closeButton.Click += new EventHandler(this.OnCloseClick);
        this.SuspendLayout();
        this.ClientSize = new Size(220, 260);
        this.Controls.Add(this.panel);
        this.Controls.Add(this.closeButton);
        // Hooked once the panel is on the form: adding it raises VisibleChanged before the command is set.
        this.panel.VisibleChanged += new EventHandler(this.OnPanelVisibleChanged);
        this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
        this.Name = "ChildForm";
        this.ResumeLayout(false);
    }
}

/// <summary>The child form's list of targets: picking a row raises ItemSelected with its index.</summary>
internal class TargetListPanel : ListBox
{
    internal event EventHandler<ValueEventArgs<int>> ItemSelected;

    internal void Activate(bool focus)
    {
        if (focus)
            Focus();
    }

    internal void SelectItem(int index)
    {
        SelectedIndex = index;
    }

    internal void Release()
    {
        Items.Clear();
    }

    protected override void OnSelectedIndexChanged(EventArgs e)
    {
        base.OnSelectedIndexChanged(e);
        ItemSelected?.Invoke(this, new ValueEventArgs<int>(SelectedIndex));
    }
}

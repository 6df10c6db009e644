using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;

internal partial class CachePanelForm
{
    private System.ComponentModel.IContainer components = null;
    private System.EventHandler<ValueEventArgs<bool>> panelVisibilityChanged;
    private CommandBase command;
    private PageListPanel cachePanel;
    private Button exportButton;
    private Button exitButton;
    private readonly RouteLayer measurement;
    private readonly List<PageRecord> records;
    private int selectedIndex = -1;

    /// <summary>Lists the measurement's pages as the trails correct them.</summary>
    internal CachePanelForm(RouteLayer measurement)
    {
        this.measurement = measurement;
        this.records = BuildCorrectedRecords();
        InitializeComponent();
    }

    /// <summary>Marks the selected page's min and max points on the viewer.</summary>
    internal void Draw(DrawEventArgs e)
    {
        if (selectedIndex < 0)
            return;
        MXYZ min = e.Camera.ProjectToWorld(records[selectedIndex].MinPoint);
        MXYZ max = e.Camera.ProjectToWorld(records[selectedIndex].MaxPoint);
        e.Overlay.FillPointMarker(Brushes.Red, ref min, 10f);
        e.Overlay.FillPointMarker(Brushes.Red, ref max, 10f);
    }

    /// <summary>
    /// Writes the pages as the trails correct them, one line a page: X, Y, Z, the min deviation and
    /// its point, the max deviation and its point.
    /// </summary>
    internal void Export(string path)
    {
        var lines = new List<string>();
        foreach (PageRecord page in records)
            lines.Add(string.Join(",", new[] { page.X, page.Y, page.Z, page.MinDeviation, page.MinPoint.X, page.MinPoint.Y, page.MaxDeviation, page.MaxPoint.X, page.MaxPoint.Y }
                .Select(value => value.ToString(CultureInfo.InvariantCulture))));
        File.WriteAllLines(path, lines);
    }

    private void OnExportClick(object sender, EventArgs args)
    {
        using (var dialog = new SaveFileDialog())
        {
            if (dialog.ShowDialog(this) == DialogResult.OK)
                Export(dialog.FileName);
        }
    }

    private void InitializeComponent()
    {
        this.cachePanel = new PageListPanel { Dock = DockStyle.Fill, IntegralHeight = false, Pages = this.records };
        this.exportButton = new Button { Text = "Export", Dock = DockStyle.Bottom };
        this.exitButton = new Button { Text = "Close", Dock = DockStyle.Bottom };
        this.cachePanel.ItemSelected += new EventHandler<ValueEventArgs<int>>(this.OnSelectedIndexChanged);
        this.exportButton.Click += new EventHandler(this.OnExportClick);
        this.exitButton.Click += new EventHandler(this.OnExitClick);
        this.SuspendLayout();
        this.ClientSize = new Size(320, 300);
        this.Controls.Add(this.cachePanel);
        this.Controls.Add(this.exportButton);
        this.Controls.Add(this.exitButton);
        // Hooked once the panel is on the form: adding it raises VisibleChanged before the command is set.
        this.cachePanel.VisibleChanged += new EventHandler(this.OnPanelVisibleChanged);
        this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
        this.Name = "CachePanelForm";
        this.ResumeLayout(false);
    }

    private partial class LayoutState
    {
        private double scaleFactor;
        private List<PageRecord> records;
    }
}

/// <summary>
/// The export form's list of pages: one row a page (its point, and with details its min and max
/// deviations); picking a row raises ItemSelected with its index.
/// </summary>
internal class PageListPanel : TargetListPanel
{
    private List<PageRecord> pages = new List<PageRecord>();

    internal List<PageRecord> Pages
    {
        set
        {
            pages = value;
            UpdateDetails(false);
        }
    }

    internal void UpdateDetails(bool details)
    {
        int index = SelectedIndex;
        BeginUpdate();
        Items.Clear();
        foreach (PageRecord page in pages)
        {
            string row = string.Format(CultureInfo.InvariantCulture, "{0:F3}, {1:F3}, {2:F3}", page.X, page.Y, page.Z);
            if (details)
                row += string.Format(CultureInfo.InvariantCulture, "  {0:F3} / {1:F3}", page.MinDeviation, page.MaxDeviation);
            Items.Add(row);
        }
        EndUpdate();
        if (index < Items.Count)
            SelectedIndex = index;
    }

    internal void SelectIndex(int index) => SelectItem(index);

    internal void Shutdown() => Release();
}

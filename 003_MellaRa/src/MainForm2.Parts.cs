using System;
using CyraVio;

/// <summary>
/// What MainForm2 shows: the measurement's pages (the route layer's) one at a time, with the
/// reference and the corrected point clouds cut at the page.
/// </summary>
internal partial class MainForm2
{
    private EventHandler<ValueEventArgs<int>> pageChanged;

    /// <summary>The measurement: its pages and their trails.</summary>
    private RouteLayer measurement;

    /// <summary>The reference point cloud.</summary>
    private PointCloudLayer referenceCloud;

    /// <summary>The corrected point cloud.</summary>
    private PointCloudLayer correctedCloud;

    /// <summary>The stations, one a page.</summary>
    private Vertex[] stations;

    /// <summary>Shows page index: PageChanged tells the owner and the view is drawn again.</summary>
    private void ShowPage(int index)
    {
        pageIndex = index;
        pageChanged?.Invoke(this, new ValueEventArgs<int>(index));
        panel.Invalidate(true);
    }
}

using System;
using CyraVio;

/// <summary>
/// What MainForm2 shows: the measurement's pages (the route layer's) one at a time, with the
/// reference and the corrected point clouds cut at the page.
/// </summary>
internal partial class MainForm2
{
    private EventHandler<ValueEventArgs<int>> avj;

    /// <summary>The measurement: pages (bja) and their trails (biv).</summary>
    private RouteLayer avd;

    /// <summary>The reference point cloud.</summary>
    private PointCloudLayer ave;

    /// <summary>The corrected point cloud.</summary>
    private PointCloudLayer avf;

    /// <summary>The stations, one a page.</summary>
    private Vertex[] avg;

    /// <summary>Shows page index: PageChanged tells the owner and the view is drawn again.</summary>
    private void axc(int index)
    {
        pageIndex = index;
        avj?.Invoke(this, new ValueEventArgs<int>(index));
        panel.Invalidate(true);
    }
}

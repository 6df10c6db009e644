using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using CyraVio;

/// <summary>
/// What the map editor works on: the survey (the route layer's stations and pages), the point cloud
/// cut at the current page, the map and profile views and the brush that takes or drops the
/// page's cloud points into its trail.
/// </summary>
internal partial class MapEditorForm
{
    private EventHandler<ValueEventArgs<int>> _valueChanged;

    private RouteLayer _survey;

    private PointCloudLayer _renderer;

    private ViewHostControl _mapView;

    private ProfileView _profileView;

    /// <summary>The brush ellipse's bounds, in section coordinates.</summary>
    private RectangleD _brush;

    private Vertex[] _stations;

    /// <summary>Shows page index: ValueChanged tells the owner and both views are drawn again.</summary>
    private void SelectIndex(int index)
    {
        this._currentIndex = index;
        this._valueChanged?.Invoke(this, new ValueEventArgs<int>(index));
        this._mapView.Redraw();
        this._profileView.Invalidate();
    }

    /// <summary>Shows the profile position under the cursor: distance along the route and height.</summary>
    private void UpdateCursor(ProfileView view, Point location)
    {
        MXYZ point = view.ActiveView.ToNormalized(location);
        this.statusLabel3.Text = point.X.ToString("F3", CultureInfo.CurrentCulture);
        this.statusLabel5.Text = point.Y.ToString("F3", CultureInfo.CurrentCulture);
    }

    /// <summary>
    /// The current page's cloud point nearest the cursor within the tolerance (in section
    /// coordinates, height unscaled), or null; a drag's start takes the page's points afresh, its
    /// moves reuse them.
    /// </summary>
    private MXY? HitTest(Point location, bool start)
    {
        if (start || this._linePoints == null)
            this._linePoints = this._renderer.GetCloudPoints(this._currentIndex, this._tolerance);
        MXYZ cursor = this._mapView.ActiveView.ToNormalized(location);
        cursor.Y /= this._settings.ZScaleValue;
        MXY? hit = null;
        double best = this._tolerance * this._tolerance;
        foreach (MXY point in this._linePoints)
        {
            double d = GeometryMath.SquaredDistance2D(point.X, point.Y, cursor.X, cursor.Y);
            if (d <= best)
            {
                best = d;
                hit = point;
            }
        }
        return hit;
    }

    /// <summary>
    /// Takes every cloud point of the current page inside the brush into the page's trail, or drops
    /// them from it while adjusting; a drag's start rebuilds the trails and takes the page's points
    /// afresh. True when the trail changed.
    /// </summary>
    private bool ApplyBrush(bool start)
    {
        if (start || this._linePoints == null)
        {
            this._pointSet.Rebuild(this._survey.RouteOptions, this._survey.Pages);
            this._trail = this._pointSet.GetPoint(this._currentIndex);
            this._linePoints = this._renderer.GetCloudPoints(this._currentIndex, this._tolerance);
        }
        bool changed = false;
        foreach (MXY point in this._linePoints)
        {
            if (!this.IsInsideBrush(point))
                continue;
            changed |= this._adjusting ? this._pointSet.TryAdjust(this._currentIndex, in point) : this._pointSet.TryMove(this._currentIndex, in point);
        }
        return changed;
    }
}

/// <summary>
/// The map editor's profile of the route (distance along it against height): a viewer whose Axis
/// keeps the height range it shows.
/// </summary>
internal class ProfileView : ViewHostControl
{
    internal ProfileAxis Axis { get; } = new ProfileAxis();

    /// <summary>Fits the view to what it shows again, after its size changed.</summary>
    internal void RefreshLayout() => Reflash();
}

/// <summary>The profile's height axis: the range it shows.</summary>
internal class ProfileAxis
{
    internal Range Range { get; set; } = new Range();
}

/*
 * Opens a point cloud file through PointCloudApi, turns the application settings and the given
 * view settings into a RenderContext, and registers a view layer for it. LoadPoints must run
 * first: until it succeeds Bundle is null and both hit tests return null. Refresh rebuilds the
 * context from new settings and pushes it to the existing layer, and Release closes the file and
 * resets contextId.
 */
using System.Linq;
using CyraVio;

internal partial class SurfaceRenderer
{
    public SurfaceRenderer()
    {
    }

    internal int DisplayListId
    {
        get;
        set;
    }

    internal RenderContext Bundle
    {
        get;
        private set;
    }

    private int contextId = -1;

    private static RenderContext BuildBundle(PointViewSettings settings)
    {
        var appSettings = MellaRa.Properties.Settings.Default;
        // A disabled limit casts -1 to ulong, giving the largest ulong value. The zoom coefficient
        // is divided by ten, so the default 15 becomes 1.5.
        var limits = new NativeRecord((ulong)(appSettings.LimitPointCount1 ? appSettings.PointCountMax1 : -1), (ulong)(appSettings.LimitPointCountDraft1 ? appSettings.PointCountMaxDraft1 : -1), true, (appSettings.ZoomCoefficient1) / 10d);
        Weight2 kind = GetRenderKind(
            settings,
            out ItemDefinition entry,
            out Edge2 buffer);
        System.Drawing.Color[] palette = PointCloudApi.GetDefaultColorPalette();
        // These palette slots are overwritten with the user's colours. Every other slot keeps the
        // value from GetDefaultColorPalette.
        palette[0] = settings.RemovedPointColor;
        palette[4] = settings.RemovedPointColor;
        palette[12] = settings.WaterSurfacePointColor;
        var style = new RenderFlags(true, settings.DrawRemovedPoint, true, ViewFlags2.Solid);
        // When no entry is found, the priority passed is -1.
        var state = new SurfaceStyle(kind, Bool8.Marked, settings.PointColor, buffer, GetSourceMode(kind, entry), entry?.Priority ?? -1, 0, palette, Corner2.Palette, System.Drawing.Color.Black);
        return new RenderContext(limits, style, state);
    }

    /// <summary>
    /// FirstOrDefault returns null when no field has this label.
    /// </summary>
    private static ItemDefinition FindEntry(string name) =>
        PointCloudApi.ReadAddFields().FirstOrDefault(el => el.Label == name);

    internal bool LoadPoints(string path, PointViewSettings settings)
    {
        contextId = PointCloudApi.OpenMpcdFile(path);
        // On failure contextId stays -1, so Release does nothing afterwards.
        if (contextId == -1)
            return false;
        PointCloudApi.SelectMpcdFile(contextId);
        // The file is selected before the bundle is built and the layer added.
        Bundle = BuildBundle(settings);
        DisplayListId = PointCloudApi.AddPointCloudViewLayer(contextId, Bundle, settings.PointPixelSize, settings.EnlargeNearestPoint);
        return true;
    }

    internal void Release()
    {
        if (contextId == -1)
            return;
        PointCloudApi.CloseMpcdFile(contextId);
        // Resetting to -1 makes a second Release a no-op.
        contextId = -1;
    }

    internal void Flush() =>
        PointCloudApi.SelectMpcdFile(contextId);

    internal void Refresh(PointViewSettings settings)
    {
        Bundle = BuildBundle(settings);
        // The new bundle replaces the old one, so later hit tests use the refreshed flags.
        PointCloudApi.ChangeViewParameters2(DisplayListId, Bundle);
        PointCloudApi.ChangePointCloudViewParameters(DisplayListId, settings.PointPixelSize, settings.EnlargeNearestPoint);
    }

    internal MXYZ? HitTestPoint(System.Drawing.Point start, in MXYZ end)
    {
        if (Bundle == null)
            return null;
        SurfacePoint hit = default;
        // A position is returned only when the call succeeds and the hit point is active.
        if (PointCloudApi.SelectPointOnScreen(Bundle.Flags, start, end, ref hit) && hit.IsActive)
            return hit.Position;
        return null;
    }

    internal MXYZ? HitTestPosition(in MXY mxy)
    {
        if (Bundle == null)
            return null;
        SurfacePoint hit = default;
        if (PointCloudApi.SelectPointFromCoords3(Bundle.Flags, in mxy, ref hit) && hit.IsActive)
            return hit.Position;
        return null;
    }

    internal void SetPoint(in MXYZ point) =>
        PointCloudApi.InitializeCheckerMatrices(DisplayListId, point);
}

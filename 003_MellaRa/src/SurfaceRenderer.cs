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

    internal RenderBundle Bundle
    {
        get;
        private set;
    }

    private int contextId = -1;

    private static RenderBundle BuildBundle(PointViewSettings settings)
    {
        var appSettings = MellaRa.Properties.Settings.Default;
        // Turning a limit off casts -1 to ulong, which gives ulong.MaxValue, so in practice there
        // is no cap. The zoom setting is stored in tenths: the default of 15 becomes 1.5.
        var limits = new PointLimits((ulong)(appSettings.LimitPointCount1 ? appSettings.PointCountMax1 : -1), (ulong)(appSettings.LimitPointCountDraft1 ? appSettings.PointCountMaxDraft1 : -1), true, (appSettings.ZoomCoefficient1) / 10d);
        RenderKind kind = GetRenderKind(
            settings,
            out ObjectEntry entry,
            out BufferInfo buffer);
        System.Drawing.Color[] palette = GlApi.CreatePalette();
        // These palette slots are overwritten with the user's colours. Every other slot keeps the
        // value from CreatePalette.
        palette[0] = settings.RemovedPointColor;
        palette[4] = settings.RemovedPointColor;
        palette[12] = settings.WaterSurfacePointColor;
        var style = new PointStyle(true, settings.DrawRemovedPoint, true, LinePattern.Solid);
        var state = new DrawState(kind, DrawMode.Marked, settings.PointColor, buffer, GetSourceMode(kind, entry), entry?.Id ?? -1, 0, palette, ColorMode.Palette, System.Drawing.Color.Black);
        return new RenderBundle(limits, style, state);
    }

    private static ObjectEntry FindEntry(string name) =>
        GlApi.GetEntries().FirstOrDefault(el => el.Name == name);

    internal bool LoadPoints(string path, PointViewSettings settings)
    {
        // -1 means the context could not be opened. In that case Bundle and DisplayListId keep
        // their earlier values.
        contextId = GlApi.OpenContext(path);
        if (contextId == -1)
            return false;
        GlApi.MakeCurrent(contextId);
        Bundle = BuildBundle(settings);
        DisplayListId = GlApi.CreateDisplayList(contextId, Bundle, settings.PointPixelSize, settings.EnlargeNearestPoint);
        return true;
    }

    internal void Release()
    {
        if (contextId == -1)
            return;
        GlApi.CloseContext(contextId);
        // Resetting the id makes a second Release call do nothing.
        contextId = -1;
    }

    internal void Flush() =>
        GlApi.MakeCurrent(contextId);

    internal void Refresh(PointViewSettings settings)
    {
        Bundle = BuildBundle(settings);
        GlApi.UpdateDisplayList(DisplayListId, Bundle);
        GlApi.SetPointSize(DisplayListId, settings.PointPixelSize, settings.EnlargeNearestPoint);
    }

    internal MXYZ? HitTestPoint(System.Drawing.Point start, in MXYZ end)
    {
        // Bundle is null until LoadPoints succeeds, so a hit test before then returns null.
        if (Bundle == null)
            return null;
        HitResult hit = default;
        if (GlApi.HitTestPoint(Bundle.Data, start, end, ref hit) && hit.Found)
            return hit.Position;
        return null;
    }

    internal MXYZ? HitTestPosition(in MXY mxy)
    {
        if (Bundle == null)
            return null;
        HitResult hit = default;
        if (GlApi.HitTestPosition(Bundle.Data, in mxy, ref hit) && hit.Found)
            return hit.Position;
        return null;
    }

    internal void SetPoint(in MXYZ point) =>
        GlApi.SetPoint(DisplayListId, point);
}

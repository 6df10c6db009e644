using System;
using System.Collections.Generic;
using CyraVio;
using OpenTK.Graphics.OpenGL;

internal class PointDrawer
{
    private readonly PointCloudLayer viewHost;

    internal PointDrawer(PointCloudLayer pr) =>
        viewHost = pr;

    private SurfaceStyle state;

    private RenderFlags style;

    internal void DrawPoints(int start, in MXYZ end, DisplaySettings display, bool draw)
    {
        // Save the current context now and restore it at the end, because RefreshCloud and the
        // draw call may switch contexts.
        var previousContext = PointCloudApi.ActiveFileId;
        viewHost.RefreshCloud();
        GL.MatrixMode(MatrixMode.Modelview);
        GL.PushMatrix();
        // Y is divided by ZScaleValue. A zero scale gives an infinite offset.
        GL.Translate(-end.X, -end.Y / display.ZScaleValue, 0d);
        GL.PointSize((float)display.PointPixelSize);
        // Hidden and Visible are always set opposite to each other from the same flag.
        style.IsSelected = !draw;
        style.IsVisible = draw;
        PointCloudApi.ViewCrossSection3(start, MXYZ.Empty, state, style);
        GL.MatrixMode(MatrixMode.Modelview);
        // This pops the matrix pushed above. The mode is set to Modelview again first, so the pop
        // acts on the same stack.
        GL.PopMatrix();
        PointCloudApi.SelectMpcdFile(previousContext);
    }

    internal void ConfigureState(DisplaySettings display, Stage stage)
    {
        style = new RenderFlags(viewHost.CloudSettings.Flags);
        state = new SurfaceStyle(viewHost.CloudSettings.Style);
        // Any other stage keeps the mode and colour taken from the cloud settings.
        switch (stage)
        {
            case Stage.View:
                state.Line = Bool8.Normal;
                break;
            case Stage.Edit:
                state.Line = Bool8.Marked;
                state.Fill = Weight2.Custom;
                state.FillColor = display.MovedColor;
                break;
        }
    }

    /// <summary>
    /// Cuts cross section id out of the cloud along the sample's section line, width wide on each
    /// side, with the points the current style qualifies.
    /// </summary>
    internal void ApplyPointValue(CloudControl control, int id, PointSample sample, double width) =>
        PointCloudApi.CalculateCrossSectionBlocks(id, style, sample.Section, width, width, control.ZoomLevel, control.Progress);

    /// <summary>
    /// The profile of cross section id: its points as (distance along the section, height), the
    /// highest one in each column unitPerPixel wide, in column order.
    /// </summary>
    internal unsafe List<MXY> GetPoints(int id, double unitPerPixel)
    {
        byte* data = null;
        int count = 0;
        var profile = new SortedDictionary<long, MXY>();
        if (!PointCloudApi.GetCrossSectionPointsRaw(id, ref data, ref count, new Bounds2D()))
            return new List<MXY>();
        MXY* points = (MXY*)data;
        for (int i = 0; i < count; i++)
        {
            long column = (long)Math.Floor(points[i].X / unitPerPixel);
            if (!profile.TryGetValue(column, out MXY highest) || points[i].Y > highest.Y)
                profile[column] = points[i];
        }
        return new List<MXY>(profile.Values);
    }

    internal void FlushDrawing() =>
        PointCloudApi.ClearAllCrossSections3();
}

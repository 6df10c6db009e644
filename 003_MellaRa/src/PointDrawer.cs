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

    internal void FlushDrawing() =>
        PointCloudApi.ClearAllCrossSections3();
}

using CyraVio;
using OpenTK.Graphics.OpenGL;

internal class PointDrawer
{
    private readonly PointCloudLayer viewHost;

    internal PointDrawer(PointCloudLayer pr) =>
        viewHost = pr;

    private DrawState state;

    private PointStyle style;

    internal void DrawPoints(int start, in MXYZ end, DisplaySettings display, bool draw)
    {
        // Save the current context now and restore it at the end, because RefreshCloud and the
        // draw call may switch contexts.
        var previousContext = GlApi.CurrentContext;
        viewHost.RefreshCloud();
        GL.MatrixMode(MatrixMode.Modelview);
        GL.PushMatrix();
        // Y is divided by ZScaleValue. A zero scale gives an infinite offset.
        GL.Translate(-end.X, -end.Y / display.ZScaleValue, 0d);
        GL.PointSize((float)display.PointPixelSize);
        // Hidden and Visible are always set opposite to each other from the same flag.
        style.Hidden = !draw;
        style.Visible = draw;
        GlApi.DrawDisplayList(start, MXYZ.Empty, state, style);
        GL.MatrixMode(MatrixMode.Modelview);
        // This pops the matrix pushed above. The mode is set to Modelview again first, so the pop
        // acts on the same stack.
        GL.PopMatrix();
        GlApi.MakeCurrent(previousContext);
    }

    internal void ConfigureState(DisplaySettings display, Stage stage)
    {
        style = new PointStyle(viewHost.CloudSettings.Style);
        state = new DrawState(viewHost.CloudSettings.State);
        // Any other stage keeps the mode and colour taken from the cloud settings.
        switch (stage)
        {
            case Stage.View:
                state.Mode = DrawMode.Normal;
                break;
            case Stage.Edit:
                state.Mode = DrawMode.Marked;
                state.Kind = RenderKind.Custom;
                state.Color = display.MovedColor;
                break;
        }
    }

    internal void FlushDrawing() =>
        GlApi.Flush();
}

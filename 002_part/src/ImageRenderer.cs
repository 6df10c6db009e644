using OpenTK.Graphics.OpenGL;

/// <summary>
/// 対象:Image
/// 機能:画像の描画(TileRenderer の薄い包み)
/// transparency: 0 draws opaque, 1 fully see-through.
/// </summary>
internal static class ImageRenderer
{
    /// <summary>In the plane, in pixel coordinates.</summary>
    internal static void DrawFlat(CameraBase gl, ImageDocument document, double transparency)
    {
        BeginTransparency(transparency);
        TileRenderer.DrawTilesFlat(gl, document.raster);
        EndTransparency(transparency);
    }

    /// <summary>In 3D: the placed corners at height 0.</summary>
    internal static void Draw(CameraBase gl, ImageDocument document, double transparency)
    {
        BeginTransparency(transparency);
        TileRenderer.DrawTilesRotated(gl, document.raster, 0d);
        EndTransparency(transparency);
    }

    /// <summary>
    /// TileRenderer sets the colour to opaque white, so the see-through part is a constant blend
    /// alpha.
    /// </summary>
    private static void BeginTransparency(double transparency)
    {
        if (transparency <= 0d)
        {
            return;
        }
        GL.Enable(EnableCap.Blend);
        GL.BlendColor(0f, 0f, 0f, (float)(1d - transparency));
        GL.BlendFunc(BlendingFactorSrc.ConstantAlpha, BlendingFactorDest.OneMinusConstantAlpha);
    }

    private static void EndTransparency(double transparency)
    {
        if (transparency <= 0d)
        {
            return;
        }
        GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
        GL.Disable(EnableCap.Blend);
    }
}

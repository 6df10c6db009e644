/*
 * Draws a TiledRaster as textured OpenGL quads in one of three ways: each 512-pixel tile at its
 * pixel bounds, each tile at its transformed corners at a given height, or only the overview tile
 * stretched over the raster's transformed corners. Each method creates one texture, re-uploads it
 * with TexImage2D for every tile it draws, and draws a quad. Afterwards it unbinds and deletes the
 * texture and disables texturing, so nothing stays on the GPU between calls.
 */
using CyraVio;
using OpenTK.Graphics.OpenGL;

public static class TileRenderer
{
    public static void DrawTilesFlat(CameraBase camera, TiledRaster raster)
    {
        // An empty raster draws nothing and changes no GL state.
        if (!raster.HasPixels)
        {
            return;
        }
        int textureId = CreateTexture();
        int tileCount = raster.TileCount;
        for (int i = 0; i < tileCount; i++)
        {
            RasterTile tile = raster.GetTile(i);
            GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgb, 512, 512, 0, OpenTK.Graphics.OpenGL.PixelFormat.Rgb, PixelType.UnsignedByte, tile.pixels);
            // Edge tiles are only partly filled, so the texture coordinates cover just the used
            // part. In a 1000-pixel-wide raster the second column has Width 488, giving u =
            // 488/512 ≈ 0.953.
            double u = (double)tile.Bounds.Width / 512.0;
            double v = (double)tile.Bounds.Height / 512.0;
            GL.Begin(BeginMode.Quads);
            // Each texture coordinate is set before its vertex because OpenGL attaches the current
            // texture coordinate to the next vertex emitted.
            GL.TexCoord2(0.0, 0.0);
            camera.EmitVertex2(tile.Bounds.X, tile.Bounds.Y);
            GL.TexCoord2(u, 0.0);
            camera.EmitVertex2(tile.Bounds.Right, tile.Bounds.Y);
            GL.TexCoord2(u, v);
            camera.EmitVertex2(tile.Bounds.Right, tile.Bounds.Bottom);
            GL.TexCoord2(0.0, v);
            camera.EmitVertex2(tile.Bounds.X, tile.Bounds.Bottom);
            GL.End();
        }
        GL.BindTexture(TextureTarget.Texture2D, 0);
        GL.DeleteTexture(textureId);
        GL.Disable(EnableCap.Texture2D);
    }

    public static void DrawTilesRotated(CameraBase camera, TiledRaster raster, double height)
    {
        if (!raster.HasPixels)
        {
            return;
        }
        int textureId = CreateTexture();
        int tileCount = raster.TileCount;
        for (int j = 0; j < tileCount; j++)
        {
            RasterTile tile = raster.GetTile(j);
            GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgb, 512, 512, 0, OpenTK.Graphics.OpenGL.PixelFormat.Rgb, PixelType.UnsignedByte, tile.pixels);
            double u = (double)tile.Bounds.Width / 512.0;
            double v = (double)tile.Bounds.Height / 512.0;
            GL.Begin(BeginMode.Quads);
            GL.TexCoord2(0.0, 0.0);
            // Corners come from the transform applied in TiledRaster, so the quad can be rotated
            // or skewed. Each is copied to a local so it can be passed by ref.
            Point2D corner = tile.TopLeft;
            camera.EmitVertexXYZ(ref corner, height);
            GL.TexCoord2(u, 0.0);
            corner = tile.TopRight;
            camera.EmitVertexXYZ(ref corner, height);
            GL.TexCoord2(u, v);
            corner = tile.BottomRight;
            camera.EmitVertexXYZ(ref corner, height);
            GL.TexCoord2(0.0, v);
            corner = tile.BottomLeft;
            camera.EmitVertexXYZ(ref corner, height);
            GL.End();
        }
        GL.BindTexture(TextureTarget.Texture2D, 0);
        GL.DeleteTexture(textureId);
        GL.Disable(EnableCap.Texture2D);
    }

    public static void DrawPreviewTile(CameraBase camera, TiledRaster raster, double height)
    {
        if (!raster.HasPixels)
        {
            return;
        }
        int textureId = CreateTexture();
        RasterTile tile = raster.GetFirstTile();
        // The overview tile spans the whole raster, so its full texture range 0 to 1 is mapped
        // onto the raster's four transformed corners.
        GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgb, 512, 512, 0, OpenTK.Graphics.OpenGL.PixelFormat.Rgb, PixelType.UnsignedByte, tile.pixels);
        GL.Begin(BeginMode.Quads);
        GL.TexCoord2(0.0, 0.0);
        Point2D corner = tile.TopLeft;
        camera.EmitVertexXYZ(ref corner, height);
        GL.TexCoord2(1.0, 0.0);
        corner = tile.TopRight;
        camera.EmitVertexXYZ(ref corner, height);
        GL.TexCoord2(1.0, 1.0);
        corner = tile.BottomRight;
        camera.EmitVertexXYZ(ref corner, height);
        GL.TexCoord2(0.0, 1.0);
        corner = tile.BottomLeft;
        camera.EmitVertexXYZ(ref corner, height);
        GL.End();
        GL.BindTexture(TextureTarget.Texture2D, 0);
        GL.DeleteTexture(textureId);
        GL.Disable(EnableCap.Texture2D);
    }

    private static int CreateTexture()
    {
        GL.Enable(EnableCap.Texture2D);
        GL.GenTextures(1, out int textureId);

        GL.BindTexture(TextureTarget.Texture2D, textureId);
        // Wrap and filter modes are set once on the bound texture. The later TexImage2D uploads
        // replace only its pixels, not these parameters.
        GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapS, 10496);
        GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapT, 10496);
        GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, 9728);

        GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, 9728);
        // A white current color keeps the texture from being tinted under OpenGL's default
        // modulate mode by whatever color was set before, such as a line color.
        GL.Color3(1.0, 1.0, 1.0);
        return textureId;
    }
}

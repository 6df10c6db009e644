/*
 * Loads a raster image, flips it top to bottom and fills a TiledRaster with pixel buffers.
 * GetFirstTile receives the whole image scaled to 512 by 512, and each tile from GetTile receives
 * its Bounds rectangle copied unscaled into a black 512 by 512 frame. One frame bitmap and its
 * Graphics are reused for every tile, and CopyTilePixels turns the frame into RGB bytes.
 * Afterwards a text file beside the image, if one exists, supplies a pixel-to-map transform.
 */
using System;
using System.Security;
using System.IO;
using System.Globalization;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;
using System.Runtime.InteropServices;
using CyraVio;

/// <summary>
///     <para>将TIF切割成多个JPG方便选取子块</para>
/// </summary>
internal static class ImageTileLoader
{
    #region 切割

    /// <summary>重写图像（由显示卡渲染）</summary>
    /// <param name="sourceFile">栅格图像文件名</param>
    /// <returns>将栅格图像旋转后分割得到的各个小图</returns>
    [SecurityCritical]
    public static TiledRaster LoadImageTiles(string sourceFile)
    {
        TiledRaster result = new TiledRaster();
        using (Bitmap src = new Bitmap(sourceFile))
        {
            src.SetResolution(96, 96);
            using (Bitmap fb = new Bitmap(512, 512))
            {
                using (Graphics g = Graphics.FromImage(fb))
                {
                    // Rotate180FlipX is the same as a plain vertical flip. It runs before any
                    // drawing, so every tile is cut from the flipped rows.
                    src.RotateFlip(RotateFlipType.Rotate180FlipX);
                    result.SetSize(src.Width, src.Height);
                    Rectangle area = new Rectangle(Point.Empty, fb.Size);

                    using (Bitmap ar = new Bitmap(src, 512, 512))
                    {
                        g.DrawImage(ar, 0, 0, 512, 512);
                    }
                    CopyTilePixels(fb, result.GetFirstTile(), area);

                    int count = result.TileCount;
                    for (int i = 0; i < count; i++)
                    {
                        RasterTile slice = result.GetTile(i);
                        // Clearing to black first keeps the previous tile's pixels out of the
                        // margin that is left when a slice is smaller than 512 by 512.
                        g.FillRectangle(Brushes.Black, area);
                        g.DrawImage(src, new Rectangle(Point.Empty, slice.Bounds.Size), slice.Bounds, GraphicsUnit.Pixel);
                        CopyTilePixels(fb, slice, area);
                    }
                }
            }
        }
        ReadWorldFile(result, sourceFile);
        return result;
    }

    /// <summary>取出水平切片数据</summary>
    private static void CopyTilePixels(Bitmap fb, RasterTile slice, Rectangle area)
    {
        // Locking as 24bpp converts the frame. A 512-pixel row is 1536 bytes, a multiple of four,
        // so the rows carry no padding and one copy of 512*512*3 bytes takes the whole frame.
        // slice.pixels must have room for that many bytes.
        BitmapData bmpd = fb.LockBits(
            area, ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
        Marshal.Copy(bmpd.Scan0, slice.pixels, 0, 512 * 512 * 3);
        fb.UnlockBits(bmpd);
        // GDI+ stores 24bpp pixels as blue, green, red, so swapping bytes 0 and 2 of each triple
        // leaves them in red, green, blue order.
        for (int i = 0; i < 512 * 512 * 3; i += 3)
        {
            byte s1 = slice.pixels[i];
            slice.pixels[i] = slice.pixels[i + 2];
            slice.pixels[i + 2] = s1;
        }
    }
    #endregion 切割

    #region 解析

    /// <summary>读取源栅格的坐标变化矩阵</summary>
    /// <param name="doc">
    ///     <para>包含切割图源栅格坐标变化参数的对象。这是一个输出型的参数，</para>
    ///     <para>只有PixelWidth和PixelHeight这2个原始参数是已经设置的</para>
    /// </param>
    /// <param name="path">栅格图像文件名</param>
    private static void ReadWorldFile(TiledRaster doc, string path)
    {
        string extension = Path.GetExtension(path);
        if (extension == null)
        {
            return;
        }

        extension = extension.ToUpperInvariant();
        // Only the two extensions from the string table, compared in upper case, lead on to the
        // text file; any other image gets no transform.
        if (extension != StringTable.GetString(23431) && extension != StringTable.GetString(23434))
        {
            return;
        }

        path = Path.ChangeExtension(path, StringTable.GetString(22004));

        if (!File.Exists(path))
        {
            return;
        }

        string s1;

        using (StreamReader tr = new StreamReader(path, System.Text.Encoding.GetEncoding(StringTable.GetString(21166))))
        {
            s1 = tr.ReadLine();
            if (s1 == null)
            {
                return;
            }

            double d1 = Double.Parse(s1, CultureInfo.InvariantCulture);
            tr.ReadLine();
            tr.ReadLine();
            s1 = tr.ReadLine();
            if (s1 == null)
            {
                return;
            }

            double d4 = Double.Parse(s1, CultureInfo.InvariantCulture);

            s1 = tr.ReadLine();
            if (s1 == null)
            {
                return;
            }

            double dx = Double.Parse(s1, CultureInfo.InvariantCulture) - d1 / 2.0;
            s1 = tr.ReadLine();
            if (s1 == null)
            {
                return;
            }

            double dy = Double.Parse(s1, CultureInfo.InvariantCulture) - d4 / 2.0;

            double len0 = d1 * doc.PixelWidth;
            double len1 = d4 * doc.PixelHeight;

            Point2D[] pixel = new Point2D[4];
            pixel[0] = new Point2D(0.0, 0.0);
            pixel[1] = new Point2D(doc.PixelWidth, 0.0);
            pixel[2] = new Point2D(0.0, doc.PixelHeight);
            pixel[3] = new Point2D(doc.PixelWidth, doc.PixelHeight);

            Point2D[] real = new Point2D[4];
            real[0] = new Point2D(dx, dy + len1);
            real[1] = new Point2D(dx + len0, dy + len1);
            real[2] = new Point2D(dx, dy);
            real[3] = new Point2D(dx + len0, dy);

            doc.Transform = new PointTransform(Level.Bezier, pixel, real);
        }
    }
    #endregion 解析
}

using System.Collections.Generic;
using System.Drawing;
using System.IO;

/// <summary>
/// 対象:Image
/// 機能:画像データ(TiledRaster の薄い包み)
/// </summary>
internal class ImageDocument
{
    internal string fileName;

    internal string path;

    internal ViewOptions imageInfo;

    internal TiledRaster raster;

    /// <summary>
    /// Reads a raster file as SaveToFile writes it, or else an image file (PNG, JPEG and the other
    /// formats GDI+ decodes, with its world file where one lies beside it).
    /// </summary>
    internal static ImageDocument CreateNewData(string filePath, ProgressReporter doWork)
    {
        TiledRaster raster;
        try
        {
            raster = TiledRaster.OpenFileWithProgress(filePath, doWork);
        }
        catch (FileLoadException)
        {
            raster = TiledRaster.OpenFile(filePath);
        }
        return new ImageDocument
        {
            fileName = Path.GetFileName(filePath),
            path = Path.GetDirectoryName(filePath),
            imageInfo = new ViewOptions { dimension = raster.Dimensions },
            raster = raster,
        };
    }

    /// <summary>The image's corners, at height 0, for the view range.</summary>
    internal void AddViewData(List<MXYZ> viewData)
    {
        if (!raster.HasPixels)
        {
            return;
        }
        RasterTile whole = raster.GetFirstTile();
        viewData.Add(whole.TopLeft);
        viewData.Add(whole.TopRight);
        viewData.Add(whole.BottomRight);
        viewData.Add(whole.BottomLeft);
    }

    internal void SaveToFile(string filePath, ProgressReporter doWork)
    {
        raster.Save(filePath, doWork);
    }

    internal Bitmap GetRasterBitmap()
    {
        return raster.ToBitmap();
    }
}

/// <summary>
/// How the image is shown: its size in pixels.
/// </summary>
internal class ViewOptions
{
    internal Size dimension;
}

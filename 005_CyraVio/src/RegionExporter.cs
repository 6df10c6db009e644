/*
 * Lists every map tile that covers a bounding box across a range of zoom levels and hands them all
 * to a TileCache for download. At each level the box's four corners become fractional tile
 * coordinates, which are widened to whole tiles with floor and ceiling. Each tile index is wrapped
 * before it is recorded. Downloading happens once, after every level has been listed.
 */
using CyraVio;

using System;
using System.Collections.Generic;

public static class RegionExporter
{
    #region Method

    /// <summary>
    /// Both minLevel and maxLevel are inclusive, so the defaults cover 19 levels.
    /// </summary>
    public static void ExportRegion(Bounds2D bounds, string cacheDirectory, int mapType, string layerName, ProgressReporter progress, int minLevel = 0, int maxLevel = 18)
    {
        TileMapComponent tileMap = new TileMapComponent();
        tileMap.BeginLoad(mapType);
        tileMap.CacheDirectory = cacheDirectory;
        Point2D corner1 = new Point2D(bounds.Min.X, bounds.Min.Y);
        Point2D corner2 = new Point2D(bounds.Min.X, bounds.Max.Y);
        Point2D corner3 = new Point2D(bounds.Max.X, bounds.Max.Y);
        Point2D corner4 = new Point2D(bounds.Max.X, bounds.Min.Y);
        List<GridCell> list = new List<GridCell>();
        for (int level = minLevel; level <= maxLevel; ++level)
        {
            Point2D tile1 = tileMap.LatLonToTile(corner1, level);
            Point2D tile2 = tileMap.LatLonToTile(corner2, level);
            Point2D tile3 = tileMap.LatLonToTile(corner3, level);
            Point2D tile4 = tileMap.LatLonToTile(corner4, level);
            int minX = (int)Math.Floor(Math.Min(Math.Min(tile1.X, tile2.X), Math.Min(tile3.X, tile4.X)));
            int maxX = (int)Math.Ceiling(Math.Max(Math.Max(tile1.X, tile2.X), Math.Max(tile3.X, tile4.X)));
            int minY = (int)Math.Floor(Math.Min(Math.Min(tile1.Y, tile2.Y), Math.Min(tile3.Y, tile4.Y)));
            int maxY = (int)Math.Ceiling(Math.Max(Math.Max(tile1.Y, tile2.Y), Math.Max(tile3.Y, tile4.Y)));
            int tileX = minX;
            // The upper bounds are exclusive; e.g. corner x values from 3.2 to 5.7 give minX 3 and
            // maxX 6, so tiles 3, 4 and 5.
            while (tileX < maxX)
            {
                for (int tileY = minY; tileY < maxY; ++tileY)
                {
                    // Each index is passed through WrapCoordinate for its level before it is
                    // stored.
                    Point2D wrapped = TileMapComponent.WrapCoordinate(new Point2D(tileX, tileY), level);
                    list.Add(new GridCell() { Level = level, TileX = (int)Math.Floor(wrapped.X), TileY = (int)Math.Floor(wrapped.Y) });
                }
                ++tileX;
            }
        }
        // The cache is disposed as soon as DownloadTiles returns.
        using (TileCache tileCache = new TileCache())
        {
            tileCache.CacheDirectory = cacheDirectory;
            tileCache.LayerName = layerName;
            tileCache.DownloadTiles(list, progress);
        }
    }
    #endregion Method
}

/*
 * Reads and writes a TiledRaster in a binary layout: signature, version, width and height, then,
 * unless the raster is 0×0, the overview tile's bytes, every tile's bytes in Tiles order, and the
 * transform's kind with its source and destination point lists. Each tile is a fixed 786432-byte
 * block (512×512 pixels, 3 bytes each). Counts taken from the file are checked by EnsureAvailable
 * against the bytes left in the stream before anything is allocated for them.
 */
using System;
using System.Drawing;
using System.IO;
using CyraVio;

// Помощник, работающий с файлом растра
internal static class RasterFileFormat
{
    // Строка начала файла
    private const string Signature = "WELMEDEX Raster File\0";

    // Версия формата
    private const int FormatVersion = 0;

    // Читает из файла растр
    internal static TiledRaster ReadRaster(BinaryReader reader, ProgressReporter progress)
    {
        var raster = new TiledRaster();
        // The signature is read as characters rather than bytes, matching WriteRaster, which
        // writes it char by char through the same UTF-8 encoding.
        bool invalidSignature = new string(reader.ReadChars(StringTable.jau(21965).Length)) != StringTable.jau(21965);
        if (invalidSignature)
        {
            throw new FileLoadException(StringTable.jau(21980));
        }
        int version = reader.ReadInt32();
        // Files with the same or an older version are accepted; only a version newer than
        // FormatVersion is rejected.
        if (version > FormatVersion)
        {
            throw new FileLoadException(StringTable.jau(21948));
        }
        int width = reader.ReadInt32();
        int height = reader.ReadInt32();
        Size size = new Size(width, height);
        // Exactly 0×0 is the empty raster that WriteRaster writes with no further data. Any other
        // size with a non-positive side, e.g. 0×100 or -5×10, is rejected.
        if (size.Width == 0 && size.Height == 0)
        {
            return raster;
        }
        if (size.Width <= 0 || size.Height <= 0)
        {
            throw new FileLoadException(StringTable.jau(21980));
        }
        // Rounds up to whole 512-pixel tiles: a 1000×600 raster needs 2×2 tiles, and with the
        // overview tile that is 5 blocks, so at least 5×786432 = 3932160 bytes must remain.
        long tileColumns = (size.Width + 511L) / 512;
        long tileRows = (size.Height + 511L) / 512;
        EnsureAvailable(reader, tileColumns * tileRows + 1, 786432);
        // SetSize must run before the pixel reads, because it allocates the overview tile and the
        // tile array they fill. It must also run before Transform is assigned below, because that
        // setter recomputes corners on those tiles.
        raster.SetSize(size.Width, size.Height);
        reader.Read(raster.GetFirstTile().pixels, 0, 786432);
        for (int i = 0; i < raster.Tiles.Length; i++)
        {
            RasterTile tile = raster.Tiles[i];
            reader.Read(tile.pixels, 0, 786432);
            if (progress != null)
            {
                progress.ReportProgress(reader.BaseStream.Position, reader.BaseStream.Length, false);
            }
        }
        Level kind = (Level)reader.ReadInt32();
        int sourceCount = reader.ReadInt32();
        // Each point is two doubles, hence 16 bytes per item in the availability check.
        EnsureAvailable(reader, sourceCount, 16);
        Point2D[] sourcePoints = new Point2D[sourceCount];
        for (int i = 0; i < sourceCount; i++)
        {
            sourcePoints[i].X = reader.ReadDouble();
            sourcePoints[i].Y = reader.ReadDouble();
        }
        int destinationCount = reader.ReadInt32();
        EnsureAvailable(reader, destinationCount, 16);
        Point2D[] destinationPoints = new Point2D[destinationCount];
        for (int i = 0; i < destinationCount; i++)
        {
            destinationPoints[i].X = reader.ReadDouble();
            destinationPoints[i].Y = reader.ReadDouble();
        }
        raster.Transform = new PointTransform(kind, sourcePoints, destinationPoints);
        if (progress != null)
        {
            progress.ReportPercent(100.0, false);
        }
        return raster;
    }

    // Проверяет, что в файле осталось достаточно данных для указанного количества элементов
    private static void EnsureAvailable(BinaryReader reader, long count, long itemSize)
    {
        Stream stream = reader.BaseStream;
        // Dividing the remaining bytes by itemSize, instead of multiplying count by it, keeps the
        // comparison from overflowing for huge counts. For a stream that cannot seek, the length
        // is unknown, so only negative counts are caught.
        if (count < 0 || (stream.CanSeek && count > (stream.Length - stream.Position) / itemSize))
        {
            throw new FileLoadException(StringTable.jau(21980));
        }
    }

    // Пишет в файл растр
    internal static void WriteRaster(BinaryWriter writer, TiledRaster raster, ProgressReporter progress)
    {
        // магическое слово
        foreach (char c in StringTable.jau(21965))
        {
            writer.Write(c);
        }

        // версия
        writer.Write(0);
        // ширина и высота растра
        writer.Write(raster.PixelWidth);
        writer.Write(raster.PixelHeight);
        // если нет размерности
        if (raster.PixelWidth == 0 && raster.PixelHeight == 0)
        {
            // выходим
            return;
        }
        // копия растра
        writer.Write(raster.GetFirstTile().pixels, 0, 786432);
        // записываем каждый элемент
        RasterTile[] tiles = raster.Tiles;
        for (int j = 0; j < tiles.Length; j++)
        {
            RasterTile tile = tiles[j];
            writer.Write(tile.pixels, 0, 786432);
            if (progress != null)
            {
                progress.ReportProgress(writer.BaseStream.Position, writer.BaseStream.Length, false);
            }
        }
        // запись проекции (a raster without a transform, e.g. an image without a world file, is written as identity)
        PointTransform transform = raster.Transform ?? new PointTransform();
        // Kind is written as an int, and each list as its count followed by its points, the layout
        // ReadRaster expects.
        writer.Write((int)transform.Kind);
        // точки отображения проекции
        writer.Write(transform.SourcePoints.Count);
        foreach (Point2D point in transform.SourcePoints)
        {
            Point2D value = point;
            PointIoExtensions.WritePoint(writer, ref value);
        }
        writer.Write(transform.DestinationPoints.Count);
        foreach (Point2D point in transform.DestinationPoints)
        {
            Point2D value = point;
            PointIoExtensions.WritePoint(writer, ref value);
        }
        if (progress != null)
        {
            progress.ReportPercent(100.0, false);
        }
    }
}

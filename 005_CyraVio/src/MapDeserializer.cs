/*
 * Reads a binary map stream into Document4 objects, either one document or a counted collection of
 * them. Each document starts with a marker string and a version, then name, title and origin,
 * followed by typed blocks read until a 255 byte or the end of the stream. Layer and line-style
 * blocks are added to the document, style blocks go into a private list, and figure blocks look up
 * both by integer index, so a definition must come before any block that refers to it. The
 * document field and the style list are reset at the start of each document.
 */
using CyraVio;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

internal class MapDeserializer
{
    /// <summary>
    /// Document being filled; it is replaced at the start of each ReadDocumentCore so every Read*
    /// helper writes into the current one.
    /// </summary>
    private Document4 document;
    /// <summary>
    /// Styles from type 3 blocks in read order; figure blocks index into this list, and it is
    /// cleared for each document so the indices restart at zero.
    /// </summary>
    private readonly List<Style> styles = new List<Style>();

    internal static RecordCollection ReadDocuments(BinaryReader binReader, ProgressReporter progress)
    {
        // A fresh instance per call means no document or style state carries over from an earlier
        // call.
        MapDeserializer importer = new MapDeserializer();
        return importer.ReadDocumentsCore(binReader, progress);
    }

    internal static Document4 ReadDocument(BinaryReader binReader, ProgressReporter progress)
    {
        MapDeserializer importer = new MapDeserializer();
        return importer.ReadDocumentCore(binReader, progress);
    }

    private RecordCollection ReadDocumentsCore(BinaryReader binReader, ProgressReporter progress)
    {
        var documents = new RecordCollection();

        // The stream must begin with the collection marker from the string table; exactly that
        // many chars are read and compared, so a different prefix fails with FileLoadException.
        if (new string(binReader.ReadChars(StringTable.GetResourceString(19647).Length)) != StringTable.GetResourceString(19647))
            throw new FileLoadException(StringTable.GetResourceString(19597));

        // Collection versions above 0 are rejected.
        int version = binReader.ReadInt32();
        if (version > 0)
            throw new FileLoadException(StringTable.GetResourceString(19564));

        // Documents follow back to back; each one is read with null progress, so only this loop
        // reports, as index out of count.
        int count = binReader.ReadInt32();
        for (int index = 0; index < count; index++)
        {
            if (progress != null)
                progress.ReportProgress(index, count, false);
            documents.Add(ReadDocumentCore(binReader, null));
        }

        if (progress != null)
            progress.ReportPercent(100d, false);

        return documents;
    }

    private Document4 ReadDocumentCore(BinaryReader binReader, ProgressReporter progress)
    {
        // Resetting here lets ReadDocumentsCore reuse one instance for several documents, while
        // documents already returned keep their own objects.
        document = new Document4();
        styles.Clear();

        // Each document carries its own marker, checked the same way as the collection marker.
        if (new string(binReader.ReadChars(StringTable.GetResourceString(19538).Length)) != StringTable.GetResourceString(19538))
            throw new FileLoadException(StringTable.GetResourceString(19488));

        // Versions 0 and 1 are accepted; the value is passed on to ReadText, whose field layout
        // differs between them.
        int version = binReader.ReadInt32();
        if (version > 1)
            throw new FileLoadException(StringTable.GetResourceString(19564));

        document.Name = binReader.ReadString();
        document.Title = binReader.ReadString();
        document.Origin = PointIoExtensions.ReadPoint(binReader);

        long length = binReader.BaseStream.Length;
        // Blocks are read until a 255 byte or the end of the stream; inside a collection each
        // document needs the 255 terminator, or this loop would go on to read the next document's
        // bytes as blocks of this one.
        while (binReader.BaseStream.Position < length)
        {
            byte blockType = binReader.ReadByte();
            if (blockType == 255)
                break;

            // Each case consumes exactly its block's fields; a type byte with no case reads
            // nothing more, so the byte after it is taken as the next block type.
            switch (blockType)
            {
                case 1:
                    ReadLineStyle(binReader);
                    break;
                case 2:
                    ReadLayer(binReader);
                    break;
                case 3:
                    ReadStyle(binReader);
                    break;
                case 4:
                    ReadPlacement(binReader);
                    break;
                case 5:
                    ReadPointMarker(binReader);
                    break;
                case 6:
                    ReadLine(binReader);
                    break;
                case 7:
                    ReadArc(binReader);
                    break;
                case 8:
                    ReadArc2(binReader);
                    break;
                case 9:
                    ReadPointList(binReader);
                    break;
                case 12:
                    ReadPolyline(binReader);
                    break;
                case 10:
                    ReadTriangle(binReader);
                    break;
                case 11:
                    ReadText(binReader, version);
                    break;
            }

            // Progress is reported as stream position over stream length after each block.
            if (progress != null)
                progress.ReportProgress(binReader.BaseStream.Position, binReader.BaseStream.Length, false);
        }

        if (progress != null)
            progress.ReportPercent(100d, false);

        return document;
    }

    private void ReadLineStyle(BinaryReader binReader)
    {
        // Fields are read in this fixed order; the color is a packed ARGB int and the line type an
        // int cast to Rank.
        var lineStyle = new LineStyle2()
        {
            Name = binReader.ReadString(),
            Color = Color.FromArgb(binReader.ReadInt32()),
            LineType = (Rank)binReader.ReadInt32(),
            LineWidth = binReader.ReadSingle(),
            Visible = binReader.ReadBoolean(),
            Edit = binReader.ReadBoolean(),
            Parameter1 = binReader.ReadString(),
            Parameter2 = binReader.ReadString()
        };
        // Appended to document.Styles, which ReadStyle indexes by position.
        document.AddStyle(lineStyle);
    }

    private void ReadLayer(BinaryReader binReader)
    {
        // Layers are added in read order, and later blocks refer to them by that position.
        document.AddLayer(new ShapeCollection(binReader.ReadString()));
    }

    private void ReadStyle(BinaryReader binReader)
    {
        // The leading int picks a base from document.Styles, so a type 1 block with that index
        // must come earlier; an index out of range throws.
        var style = new Style(document.Styles[binReader.ReadInt32()])
        {
            IsVisible = binReader.ReadBoolean(),
            Color = Color.FromArgb(binReader.ReadInt32()),
            IsLineTypeByLayer = binReader.ReadBoolean(),
            LineCap = (Rank)binReader.ReadInt32(),
            IsWeightByLayer = binReader.ReadBoolean(),
            LineWeight = binReader.ReadSingle(),
            LineType = binReader.ReadString(),
            Description = binReader.ReadString()
        };
        // The position in this list is the style index that later figure blocks use.
        styles.Add(style);
    }

    private void ReadPlacement(BinaryReader binReader)
    {
        // ownerIndex selects the layer that receives the placement, and the second int is the
        // layer being placed; all five values are read even when some go unused, which keeps the
        // stream aligned.
        int ownerIndex = binReader.ReadInt32();
        ShapeCollection layer = document.Layers[binReader.ReadInt32()];
        Point3D origin = PointIoExtensions.ReadPoint3(binReader);
        Point3D scale = PointIoExtensions.ReadPoint3(binReader);
        double rotation = binReader.ReadDouble();

        // A negative owner makes the layer a top-level view instead, and origin, scale and
        // rotation are dropped. Example: ownerIndex -1 with layer index 2 adds a PlacementView of
        // layer 2.
        if (ownerIndex >= 0)
            document.Layers[ownerIndex].AddPlacement(new Placement(layer, ref origin, ref scale, rotation));
        else
            document.AddNode(new PlacementView(layer));
    }

    private void ReadPointMarker(BinaryReader binReader)
    {
        int layerIndex = binReader.ReadInt32();
        int styleIndex = binReader.ReadInt32();
        Point3D position = PointIoExtensions.ReadPoint3(binReader);
        ShapeKind kind = (ShapeKind)binReader.ReadInt32();
        double size = binReader.ReadDouble();
        double angle = binReader.ReadDouble();

        // Every figure block reads the layer index, then the style index, then its geometry; the
        // layer comes from document.Layers and the style from the private list, so both must
        // already exist.
        document.Layers[layerIndex].AddFigure(styles[styleIndex], new PointMarker(ref position, kind, size, angle));
    }

    private void ReadLine(BinaryReader binReader)
    {
        int layerIndex = binReader.ReadInt32();
        int styleIndex = binReader.ReadInt32();
        Point3D start = PointIoExtensions.ReadPoint3(binReader);
        Point3D end = PointIoExtensions.ReadPoint3(binReader);

        document.Layers[layerIndex].AddFigure(styles[styleIndex], new LineShape(ref start, ref end));
    }

    private void ReadArc(BinaryReader binReader)
    {
        int layerIndex = binReader.ReadInt32();
        int styleIndex = binReader.ReadInt32();
        Point3D center = PointIoExtensions.ReadPoint3(binReader);
        double radius = binReader.ReadDouble();
        double startAngle = binReader.ReadDouble();
        double endAngle = binReader.ReadDouble();

        document.Layers[layerIndex].AddFigure(styles[styleIndex], new Arc(ref center, radius, startAngle, endAngle));
    }

    private void ReadArc2(BinaryReader binReader)
    {
        int layerIndex = binReader.ReadInt32();
        int styleIndex = binReader.ReadInt32();
        Point3D center = PointIoExtensions.ReadPoint3(binReader);
        double radiusX = binReader.ReadDouble();
        double radiusY = binReader.ReadDouble();
        double rotation = binReader.ReadDouble();
        double startAngle = binReader.ReadDouble();
        double endAngle = binReader.ReadDouble();

        document.Layers[layerIndex].AddFigure(styles[styleIndex], new Arc2(ref center, radiusX, radiusY, rotation, startAngle, endAngle));
    }

    private void ReadPointList(BinaryReader binReader)
    {
        int layerIndex = binReader.ReadInt32();
        int styleIndex = binReader.ReadInt32();
        var points = new PointList();
        int count = binReader.ReadInt32();
        // A count of zero or less leaves the point list empty.
        for (int index = 0; index < count; index++)
        {
            Point3D point = PointIoExtensions.ReadPoint3(binReader);
            points.Points.Add(point);
        }

        document.Layers[layerIndex].AddFigure(styles[styleIndex], points);
    }

    private void ReadPolyline(BinaryReader binReader)
    {
        int layerIndex = binReader.ReadInt32();
        int styleIndex = binReader.ReadInt32();
        var polyline = new Polyline();
        // The closed flag and color come before the point count in a polyline block.
        polyline.IsClosed = binReader.ReadBoolean();
        polyline.Color = Color.FromArgb(binReader.ReadInt32());
        int count = binReader.ReadInt32();
        for (int index = 0; index < count; index++)
        {
            Point3D point = PointIoExtensions.ReadPoint3(binReader);
            polyline.Points.Add(point);
        }

        document.Layers[layerIndex].AddFigure(styles[styleIndex], polyline);
    }

    private void ReadTriangle(BinaryReader binReader)
    {
        int layerIndex = binReader.ReadInt32();
        int styleIndex = binReader.ReadInt32();
        Point3D first = PointIoExtensions.ReadPoint3(binReader);
        Point3D second = PointIoExtensions.ReadPoint3(binReader);
        Point3D third = PointIoExtensions.ReadPoint3(binReader);

        document.Layers[layerIndex].AddFigure(styles[styleIndex], new Triangle2(ref first, ref second, ref third));
    }

    private void ReadText(BinaryReader binReader, int version)
    {
        int layerIndex = binReader.ReadInt32();
        int styleIndex = binReader.ReadInt32();
        Point3D position = PointIoExtensions.ReadPoint3(binReader);
        string text = binReader.ReadString();
        // Only version 1 data carries a rotation field; version 0 text reads none and keeps 0.
        double rotation = 0d;
        if (version >= 1)
            rotation = binReader.ReadDouble();
        double height = binReader.ReadDouble();
        double widthFactor = binReader.ReadDouble();
        double spacing = binReader.ReadDouble();
        TextAlignment alignment = (TextAlignment)binReader.ReadInt32();
        var flags = new ViewFlags()
        {
            Primary = binReader.ReadBoolean(),
            Secondary = binReader.ReadBoolean(),
            Tertiary = binReader.ReadBoolean()
        };
        // When all three flags are false, null is stored instead of a ViewFlags.
        if (!flags.Primary && !flags.Secondary && !flags.Tertiary)
            flags = null;

        document.Layers[layerIndex].AddFigure(styles[styleIndex], new TextShape(position, text, rotation, height, alignment, widthFactor, spacing, flags));
    }
}

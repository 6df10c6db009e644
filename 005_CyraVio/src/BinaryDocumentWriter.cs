/*
 * Serializes Document4 drawings into a BinaryWriter: WriteDocuments writes a collection header and
 * then each drawing, while WriteDocument writes one drawing's header and blocks. Each drawing gets
 * a new instance whose styles map numbers shape styles in the order they are first met, so style
 * numbering restarts with every drawing. The block order within a drawing is fixed: line styles,
 * layers, document placements, then each layer's placements and shapes with their styles written
 * on demand.
 */
using CyraVio;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Writes drawings in the binary layout MapDeserializer reads: header, then numbered blocks (1 line
/// style, 2 layer, 3 style, 4 placement, 5..12 shapes) and 255 at the end of each drawing.
/// </summary>
internal class BinaryDocumentWriter
{
    private readonly Document4 document;
    /// <summary>
    /// Maps a style to its written number, for this drawing only; filled by GetStyleIndex.
    /// </summary>
    private readonly Dictionary<Style, int> styles = new Dictionary<Style, int>();

    private BinaryDocumentWriter(Document4 document)
    {
        this.document = document;
    }

    internal static void WriteDocuments(BinaryWriter writer, RecordCollection documents, ProgressReporter progress)
    {
        // A string-table marker, an int 0, then the number of drawings, so a reader knows how many
        // drawing sections follow.
        writer.Write(StringTable.GetResourceString(19647).ToCharArray());
        writer.Write(0);
        writer.Write(documents.Count);
        for (int index = 0; index < documents.Count; index++)
        {
            // Progress is reported before each drawing is written, e.g. 0 of 3, 1 of 3, 2 of 3,
            // and then 100 percent after the loop.
            if (progress != null)
                progress.ReportProgress(index, documents.Count, false);
            // Null progress, so WriteBlocks reports nothing per layer inside a collection.
            WriteDocument(writer, documents[index], null);
        }

        if (progress != null)
            progress.ReportPercent(100d, false);
    }

    internal static void WriteDocumentHeader(BinaryWriter writer, Document4 document)
    {
        // Runs before the blocks of each drawing; name and title go through
        // BinaryWriter.Write(string), so each is length-prefixed.
        writer.Write(StringTable.GetResourceString(19538).ToCharArray());
        writer.Write(1);
        writer.Write(document.Name);
        writer.Write(document.Title);
        Point2D origin = document.Origin;
        writer.WritePoint(in origin);
    }

    internal static void WriteDocument(BinaryWriter writer, Document4 document, ProgressReporter progress)
    {
        WriteDocumentHeader(writer, document);
        new BinaryDocumentWriter(document).WriteBlocks(writer, progress);
    }

    private void WriteBlocks(BinaryWriter writer, ProgressReporter progress)
    {
        // Block 1 for each line style; null parameters are written as empty strings, so two
        // strings still end each record.
        foreach (LineStyle2 lineStyle in document.Styles)
        {
            writer.Write((byte)1);
            writer.Write(lineStyle.Name);
            writer.Write(lineStyle.Color.ToArgb());
            writer.Write((int)lineStyle.LineType);
            writer.Write(lineStyle.LineWidth);
            writer.Write(lineStyle.Visible);
            writer.Write(lineStyle.Edit);
            writer.Write(lineStyle.Parameter1 ?? string.Empty);
            writer.Write(lineStyle.Parameter2 ?? string.Empty);
        }

        // Block 2 for each layer in list order; that position is the layer number the later blocks
        // refer to.
        foreach (ShapeCollection layer in document.Layers)
        {
            writer.Write((byte)2);
            writer.Write(layer.Name ?? string.Empty);
        }

        // Placements held by the document itself get owner -1, as they are listed under no layer.
        foreach (Placement node in document.Nodes)
        {
            WritePlacement(writer, -1, node);
        }

        // The layer number here is the index, matching the order in which block 2 was written.
        for (int layer = 0; layer < document.Layers.Count; layer++)
        {
            if (progress != null)
                progress.ReportProgress(layer, document.Layers.Count, false);
            foreach (Entity entity in document.Layers[layer].Shapes)
            {
                // Entities that are neither a Placement nor a GeometryEntry write nothing.
                if (entity is Placement placement)
                    WritePlacement(writer, layer, placement);
                else if (entity is GeometryEntry entry)
                    WriteShape(writer, layer, entry);
            }
        }

        writer.Write((byte)255);
        if (progress != null)
            progress.ReportPercent(100d, false);
    }

    private void WritePlacement(BinaryWriter writer, int owner, Placement placement)
    {
        writer.Write((byte)4);
        writer.Write(owner);
        // The placement's own layer as a position in document.Layers; this is separate from owner,
        // which is the layer the placement was listed under.
        writer.Write(document.Layers.IndexOf(placement.Owner));
        Point3D origin = placement.Origin;
        writer.WritePoint3(in origin);
        Point3D scale = placement.Scale;
        writer.WritePoint3(in scale);
        writer.Write(placement.Rotation.Degree);
    }

    /// <summary>
    /// A style is written (block 3) before the first shape that uses it; shapes refer to styles by
    /// the order they were written in.
    /// </summary>
    private int GetStyleIndex(BinaryWriter writer, Style style)
    {
        int index;
        if (styles.TryGetValue(style, out index))
            return index;
        writer.Write((byte)3);
        // The style's line style is written as its position in document.Styles, the list block 1
        // came from.
        writer.Write(document.Styles.IndexOf(style.Layer));
        writer.Write(style.IsVisible);
        writer.Write(style.Color.ToArgb());
        writer.Write(style.IsLineTypeByLayer);
        writer.Write((int)style.LineCap);
        writer.Write(style.IsWeightByLayer);
        writer.Write(style.LineWeight);
        writer.Write(style.LineType ?? string.Empty);
        writer.Write(style.Description ?? string.Empty);
        // Numbers go 0, 1, 2 in first-use order; shapes using styles A, B, A get 0, 1, 0, and only
        // two block-3 records are written.
        index = styles.Count;
        styles.Add(style, index);
        return index;
    }

    /// <summary>
    /// The values follow the order in which MapDeserializer hands them to each shape's constructor.
    /// </summary>
    private void WriteShape(BinaryWriter writer, int layer, GeometryEntry entry)
    {
        // The style is resolved before the switch, so its block 3 comes before the shape's block,
        // and it is written even when no case below matches.
        int style = GetStyleIndex(writer, entry.Key);
        switch (entry.Value)
        {
            case PointMarker marker:
                Begin(writer, 5, layer, style);
                writer.WritePoint3(marker.Center);
                writer.Write((int)marker.Mode);
                writer.Write(marker.Radius);
                writer.Write(marker.Angle.Degree);
                break;
            case LineShape line:
                Begin(writer, 6, layer, style);
                writer.WritePoint3(line.Start);
                writer.WritePoint3(line.End);
                break;
            case Arc arc:
                Begin(writer, 7, layer, style);
                writer.WritePoint3(arc.Center);
                writer.Write(arc.Radius);
                writer.Write(arc.StartAngle.Degree);
                writer.Write(arc.EndAngle.Degree);
                break;
            case Arc2 ellipse:
                Begin(writer, 8, layer, style);
                writer.WritePoint3(ellipse.Center);
                writer.Write(ellipse.RadiusX);
                writer.Write(ellipse.RadiusY);
                writer.Write(ellipse.StartAngle.Degree);
                writer.Write(ellipse.EndAngle.Degree);
                writer.Write(ellipse.Rotation.Degree);
                break;
            case Polyline polyline:
                // Block 12 puts a closed flag and a colour before the points; block 9 has the
                // points alone.
                Begin(writer, 12, layer, style);
                writer.Write(polyline.IsClosed);
                writer.Write(polyline.Color.ToArgb());
                WritePoints(writer, polyline.Points);
                break;
            case PointList points:
                Begin(writer, 9, layer, style);
                WritePoints(writer, points.Points);
                break;
            case Triangle2 triangle:
                Begin(writer, 10, layer, style);
                writer.WritePoint3(triangle.VertexA);
                writer.WritePoint3(triangle.VertexB);
                writer.WritePoint3(triangle.VertexC);
                break;
            case TextShape text:
                Begin(writer, 11, layer, style);
                writer.WritePoint3(text.Position);
                writer.Write(text.Text);
                writer.Write(text.Height);
                writer.Write(text.Width);
                writer.Write(text.Angle.Degree);
                writer.Write(text.Spacing);
                writer.Write((int)text.Alignment);
                // A null Font writes three false flags, so the record keeps the same length.
                ViewFlags flags = text.Font;
                writer.Write(flags != null && flags.Primary);
                writer.Write(flags != null && flags.Secondary);
                writer.Write(flags != null && flags.Tertiary);
                break;
        }
    }

    /// <summary>
    /// The prefix every shape block shares: block byte, layer number, style number.
    /// </summary>
    private static void Begin(BinaryWriter writer, byte block, int layer, int style)
    {
        writer.Write(block);
        writer.Write(layer);
        writer.Write(style);
    }

    /// <summary>
    /// The count comes first so a reader knows how many points follow.
    /// </summary>
    private static void WritePoints(BinaryWriter writer, List<Point3D> points)
    {
        writer.Write(points.Count);
        foreach (Point3D point in points)
            writer.WritePoint3(point);
    }
}

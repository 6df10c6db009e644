/*
 * Writes a Document4 out through a CadWriter as a CAD drawing: first table records for layers,
 * colors, line types, line weights and an app id, then a header, then one entity record for each
 * drawable shape. Write runs a fixed sequence of steps. WriteLayers numbers the styles and
 * registers their colors, and CollectColors walks every placement to register per-shape colors.
 * WriteLineTypes and WriteHeader then emit fixed records, and WriteNode walks the placement tree
 * again to emit the entities. The colorIndices map filled in the first pass is the shared state
 * the second pass reads, and transform holds the accumulated placement transform during the walk.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using CyraVio;
using Math = System.Math;

internal partial class CadExporter
{
    private readonly Document4 document;
    /// <summary>
    /// Maps a color's ARGB value to the color index written on entities; palette matches use their
    /// fixed index, and other colors get one from nextColorIndex.
    /// </summary>
    private readonly Dictionary<int, int> colorIndices = new Dictionary<int, int>();

    /// <summary>
    /// Sixteen fixed colors with their table names and indices 1 to 16; RegisterColor compares ARGB
    /// values, so alpha must match too, and every entry here has alpha 255.
    /// </summary>
    private readonly PaletteEntry[] palette =
    {
        new PaletteEntry(Color.FromArgb(0, 0, 0), StringTable.Get(19910), 1),
        new PaletteEntry(Color.FromArgb(255, 0, 0), StringTable.Get(19912), 2),
        new PaletteEntry(Color.FromArgb(0, 255, 0), StringTable.Get(19916), 3),
        new PaletteEntry(Color.FromArgb(0, 0, 255), StringTable.Get(19926), 4),
        new PaletteEntry(Color.FromArgb(255, 255, 0), StringTable.Get(19929), 5),
        new PaletteEntry(Color.FromArgb(255, 0, 255), StringTable.Get(19874), 6),
        new PaletteEntry(Color.FromArgb(0, 255, 255), StringTable.Get(19882), 7),
        new PaletteEntry(Color.FromArgb(255, 255, 255), StringTable.Get(19885), 8),
        new PaletteEntry(Color.FromArgb(192, 0, 128), StringTable.Get(19895), 9),
        new PaletteEntry(Color.FromArgb(192, 128, 64), StringTable.Get(19902), 10),
        new PaletteEntry(Color.FromArgb(255, 128, 0), StringTable.Get(19840), 11),
        new PaletteEntry(Color.FromArgb(128, 192, 128), StringTable.Get(19849), 12),
        new PaletteEntry(Color.FromArgb(0, 128, 255), StringTable.Get(19862), 13),
        new PaletteEntry(Color.FromArgb(128, 64, 255), StringTable.Get(19868), 14),
        new PaletteEntry(Color.FromArgb(192, 192, 192), StringTable.Get(19819), 15),
        new PaletteEntry(Color.FromArgb(128, 128, 128), StringTable.Get(19825), 16)
    };

    /// <summary>
    /// Current accumulated placement transform; WriteNode changes it on entry to a placement and
    /// restores it on exit, and every entity writer maps its points through it.
    /// </summary>
    private readonly Matrix4 transform = new Matrix4();
    /// <summary>
    /// Next index for colors not in the palette, starting right after the palette's last index, 16.
    /// </summary>
    private int nextColorIndex = 17;
    private CadWriter writer;

    internal CadExporter(Document4 document)
    {
        this.document = document;
    }

    /// <summary>
    /// A fresh exporter is made for each call, so the color map and the next color index start
    /// empty for every file.
    /// </summary>
    internal static void Export(string filename, Document4 document)
    {
        new CadExporter(document).Write(filename, document);
    }

    private void Write(string filename, Document4 document)
    {
        // The finally block closes the writer even when Open fails or a later step throws.
        writer = new CadWriter();
        try
        {
            if (!writer.Open(filename))
            {
                throw new IOException(StringTable.Get(19832));
            }

            // WriteLayers runs first because it assigns each style's GroupIndex, which every
            // entity record reads, and it registers the layer colors that GetColorIndex looks up
            // for shapes using their layer color.
            WriteLayers();
            foreach (Placement node in document.Nodes)
            {
                CollectColors(node);
            }

            // All colors are registered by this point, so every color record is added before the
            // line types, the header and the entities.
            WriteLineTypes();
            WriteHeader();
            // Second walk over the same placements; every color GetColorIndex asks for was
            // registered above, because a missing key would make the dictionary indexer throw
            // KeyNotFoundException.
            foreach (Placement node in document.Nodes)
            {
                WriteNode(node);
            }
        }
        finally
        {
            writer.Close();
        }
    }

    private unsafe void WriteLayers()
    {
        // The same record is reused for every style; only Name and Visible are set, and the other
        // fields stay at their defaults.
        LayerDefinition layer = default(LayerDefinition);
        int tag = 1;
        foreach (LineStyle2 main in document.Styles)
        {
            layer.Name = main.Name;
            layer.Visible = main.Visible ? 1 : 0;
            writer.AddTableRecord(1, &layer);
            // Styles are numbered from 1 in enumeration order, so the third style gets GroupIndex
            // 3; entity records use this number to refer to their layer.
            main.GroupIndex = tag++;
        }

        // Layer colors are registered in a second loop, so all layer records are added before any
        // color record.
        foreach (LineStyle2 main in document.Styles)
        {
            RegisterColor(main.Color);
        }
    }

    /// <summary>
    /// Recurses through nested placements and registers the color of each shape entry whose style
    /// is not marked IsVisible; styles marked IsVisible take their layer color in GetColorIndex,
    /// which WriteLayers has already registered.
    /// </summary>
    private void CollectColors(Placement node)
    {
        foreach (Entity child in node.Owner.Shapes)
        {
            if (child is GeometryEntry entry)
            {
                if (entry.Key.IsVisible)
                {
                    continue;
                }

                RegisterColor(entry.Key.Color);
            }
            else if (child is Placement nested)
            {
                CollectColors(nested);
            }
        }
    }

    private unsafe void RegisterColor(Color color)
    {
        // Colors are keyed by ARGB, so a repeat of an already registered color returns here and
        // adds no second record.
        int tag = color.ToArgb();
        if (colorIndices.ContainsKey(tag))
        {
            return;
        }

        // A palette match adds a named style record and reuses that entry's index; for example,
        // 255,0,0 maps to index 2.
        for (int w = 0; w < palette.Length; w++)
        {
            if (palette[w].Color != tag)
            {
                continue;
            }

            StyleRecord h = default(StyleRecord);
            h.Name = palette[w].Name;
            writer.AddTableRecord(2, &h);
            colorIndices[tag] = palette[w].Index;
            return;
        }

        // A color outside the palette is written as an RGB record and gets the next free index:
        // the first such color gets 17 and the next gets 18.
        Point3I rgb = default(Point3I);
        rgb.X = color.R;
        rgb.Y = color.G;
        rgb.Z = color.B;

        writer.AddTableRecord(3, &rgb);
        colorIndices[tag] = nextColorIndex++;
    }

    private unsafe void WriteLineTypes()
    {
        // One struct is reused for five named line type records, then another is reused for five
        // thickness records, followed by one app-id record.
        LineTypeRecord e = default(LineTypeRecord);
        string label = StringTable.Get(19801);
        e.Name = label;
        writer.AddTableRecord(4, &e);
        e.Name = StringTable.Get(19750);
        writer.AddTableRecord(4, &e);
        e.Name = StringTable.Get(19760);
        writer.AddTableRecord(4, &e);
        e.Name = StringTable.Get(19769);
        writer.AddTableRecord(4, &e);
        e.Name = StringTable.Get(19723);
        writer.AddTableRecord(4, &e);

        Radius thickness = default(Radius);
        thickness.Value = 0.13;
        writer.AddTableRecord(6, &thickness);
        thickness.Value = 0.18;
        writer.AddTableRecord(6, &thickness);
        thickness.Value = 0.25;
        writer.AddTableRecord(6, &thickness);
        thickness.Value = 0.35;
        writer.AddTableRecord(6, &thickness);
        thickness.Value = 0.50;
        writer.AddTableRecord(6, &thickness);

        AppIdRecord appId = default(AppIdRecord);
        appId.Name = StringTable.Get(23579);
        writer.AddTableRecord(7, &appId);
    }

    private unsafe void WriteHeader()
    {
        // Every header value is fixed and does not depend on the document.
        HeaderRecord e = default(HeaderRecord);
        e.Name = StringTable.Get(19742);
        e.Type = 9;
        e.Index = 0;
        e.Width = 1189;
        e.Height = 841;
        writer.SetHeader(1, &e);
    }

    private void WriteNode(Placement node)
    {
        // The transform is copied into saved before SetTransform changes it, so restoring the copy
        // at the end undoes this placement's change and sibling placements start from the parent's
        // transform; nested placements recurse, so their changes build on this one.
        Matrix4 saved = new Matrix4();
        saved.CopyFrom(transform);
        node.SetTransform(transform, saved);

        foreach (Entity child in node.Owner.Shapes)
        {
            if (child is GeometryEntry entry)
            {
                WriteGeometry(entry.Value, entry.Key);
                continue;
            }

            if (child is Placement nested)
            {
                WriteNode(nested);
            }
        }

        transform.CopyFrom(saved);
    }

    /// <summary>
    /// A null geometry writes nothing; the type checks run in order, so an object matching several
    /// checks takes the first branch, and Triangle2 or any unmatched type writes no entity.
    /// </summary>
    private void WriteGeometry(Geometry geometry, Style style)
    {
        if (geometry == null)
        {
            return;
        }

        if (geometry is PointMarker marker)
        {
            WritePoint(marker, style);
        }
        else if (geometry is LineShape line)
        {
            WriteLine(line, style);
        }
        else if (geometry is Arc arc)
        {
            WriteArc(arc, style);
        }
        else if (geometry is Arc2 ellipse)
        {
            WriteEllipse(ellipse, style);
        }
        else if (geometry is Polyline polyline)
        {
            // WritePolyline receives true for a Polyline and false for a PointList.
            WritePolyline(polyline, style, true);
        }
        else if (geometry is PointList points)
        {
            WritePolyline(points, style, false);
        }
        else if (geometry is Triangle2)
        {
            return;
        }
        else if (geometry is TextShape text)
        {
            WriteText(text, style);
        }
    }

    private unsafe void WritePoint(PointMarker marker, Style style)
    {
        // The record carries the transformed center X and Y, the marker angle in degrees and the
        // radius divided by 2.5; the marker mode selects Cap 1 to 7, and a mode not listed leaves
        // Cap at 0.
        Point3D center = transform.TransformPoint3D(marker.Center);
        PenStyle pen = default(PenStyle);
        pen.Index = style.Layer.GroupIndex;
        pen.Color = GetColorIndex(style);
        pen.Thickness = center.X;
        pen.DashLength = center.Y;
        pen.Miter = marker.Angle.Degree;
        pen.Opacity = marker.Radius / 2.5;
        switch (marker.Mode)
        {
            case ShapeKind.Dot:
                pen.Cap = 1;
                break;
            case ShapeKind.Circle:
                pen.Cap = 2;
                break;
            case ShapeKind.Square:
                pen.Cap = 3;
                break;
            case ShapeKind.Cross:
                pen.Cap = 4;
                break;
            case ShapeKind.Plus:
                pen.Cap = 5;
                break;
            case ShapeKind.Triangle:
                pen.Cap = 6;
                break;
            case ShapeKind.Diamond:
                pen.Cap = 7;
                break;
        }

        writer.AddEntity(StringTable.Get(19680), &pen);
    }

    private unsafe void WriteLine(LineShape line, Style style)
    {
        Point3D start = transform.TransformPoint3D(line.Start);
        Point3D end = transform.TransformPoint3D(line.End);
        BrushStyle record = default(BrushStyle);
        record.Index = style.Layer.GroupIndex;
        record.Color = GetColorIndex(style);
        record.Type = GetLineType(style);
        record.Pattern = GetLineWeight(style);
        record.Red = start.X;
        record.Green = start.Y;
        record.Blue = end.X;
        record.Alpha = end.Y;
        writer.AddEntity(StringTable.Get(19699), &record);
    }

    private unsafe void WriteArc(Arc arc, Style style)
    {
        // The radius is measured after transforming: the point one radius to the right of the
        // center and the center itself are both transformed and their distance is taken, so a
        // transform that scales by 2 turns radius 5 into 10.
        Point3D edge = arc.Center;
        edge.X += arc.Radius;
        transform.TransformPoint3DInPlace(ref edge);
        Point3D center = transform.TransformPoint3D(arc.Center);
        // A full circle becomes a circle record with a center and a radius; otherwise an arc
        // record also carries the start and end angles, in degrees as stored on the arc.
        if (arc.IsFullCircle)
        {
            LineStyle circle = new LineStyle
            {
                Index = style.Layer.GroupIndex,
                Color = GetColorIndex(style),
                Type = GetLineType(style),
                Weight = GetLineWeight(style),
                Length = center.X,
                Gap = center.Y,
                Phase = Point3D.Distance(ref edge, ref center)
            };
            writer.AddEntity(StringTable.Get(19702), &circle);
            return;
        }

        HatchStyle record = default(HatchStyle);
        record.Index = style.Layer.GroupIndex;
        record.Color = GetColorIndex(style);
        record.Type = GetLineType(style);
        record.Density = GetLineWeight(style);
        record.Angle = center.X;
        record.SpacingX = center.Y;
        record.SpacingY = Point3D.Distance(ref edge, ref center);
        record.Flags = 0;
        record.OffsetX = arc.StartAngle.Degree;
        record.OffsetY = arc.EndAngle.Degree;
        writer.AddEntity(StringTable.Get(19711), &record);
    }

    private unsafe void WriteEllipse(Arc2 ellipse, Style style)
    {
        // The major radius is measured along X and the minor along Y, each as the distance between
        // a transformed offset point and the transformed center, as in WriteArc.
        Point3D majorEnd = ellipse.Center;
        majorEnd.X += ellipse.RadiusX;
        transform.TransformPoint3DInPlace(ref majorEnd);
        Point3D minorEnd = ellipse.Center;
        minorEnd.Y += ellipse.RadiusY;
        transform.TransformPoint3DInPlace(ref minorEnd);
        Point3D center = transform.TransformPoint3D(ellipse.Center);
        // A full ellipse writes its center, rotation and both radii; a partial one also writes its
        // start and end angles in degrees.
        if (ellipse.IsFullCircle)
        {
            MarkerStyle full = default(MarkerStyle);
            full.Index = style.Layer.GroupIndex;
            full.Color = GetColorIndex(style);
            full.Type = GetLineType(style);
            full.Shape = GetLineWeight(style);
            full.SizeX = center.X;
            full.SizeY = center.Y;
            full.Margin = ellipse.Rotation.Degree;
            full.Rotation = Point3D.Distance(ref majorEnd, ref center);
            full.Spacing = Point3D.Distance(ref minorEnd, ref center);
            writer.AddEntity(StringTable.Get(19651), &full);
            return;
        }

        SymbolStyle record = default(SymbolStyle);
        record.Index = style.Layer.GroupIndex;
        record.Color = GetColorIndex(style);
        record.Type = GetLineType(style);
        record.Symbol = GetLineWeight(style);
        record.Width = center.X;
        record.Height = center.Y;
        record.Depth = Point3D.Distance(ref majorEnd, ref center);
        record.Scale = Point3D.Distance(ref minorEnd, ref center);
        record.OffsetX = ellipse.Rotation.Degree;
        record.Anchor = 0;
        record.OffsetY = ellipse.StartAngle.Degree;
        record.Tilt = ellipse.EndAngle.Degree;
        writer.AddEntity(StringTable.Get(19659), &record);
    }

    private unsafe void WriteText(TextShape text, Style style)
    {
        // Null or empty text produces no entity.
        if (string.IsNullOrEmpty(text.Text))
        {
            return;
        }

        // GetCorners must return at least four points: corner 0 to corner 3 gives the height,
        // corner 0 to corner 1 gives the width, and the direction of that edge gives the rotation.
        Point3D[] corners = text.GetCorners();
        Point3D first = transform.TransformPoint3D(corners[0]);
        Point3D second = transform.TransformPoint3D(corners[1]);
        Point3D fourth = transform.TransformPoint3D(corners[3]);
        MTextRecord record = default(MTextRecord);
        record.Index = style.Layer.GroupIndex;
        record.Color = GetColorIndex(style);
        record.TextStyle = 1;
        record.Text = text.Text;
        // The insertion point is the transformed text position, and height, width and rotation
        // come from the transformed corners.
        Point3D position = transform.TransformPoint3D(text.Position);
        record.X = position.X;
        record.Y = position.Y;
        record.Height = Point3D.Distance(ref first, ref fourth);
        record.Width = Point3D.Distance(ref first, ref second);
        record.LineSpacing = 0;
        record.Rotation = Point3D.AngleBetween(ref first, ref second).Degree;
        record.Oblique = 0;
        // The nine alignments map to attachments 1 to 9, row by row from top-left; any other value
        // leaves Attachment at 0.
        switch (text.Alignment)
        {
            case TextAlignment.TopLeft:
                record.Attachment = 1;
                break;
            case TextAlignment.TopCenter:
                record.Attachment = 2;
                break;
            case TextAlignment.TopRight:
                record.Attachment = 3;
                break;
            case TextAlignment.MiddleLeft:
                record.Attachment = 4;
                break;
            case TextAlignment.MiddleCenter:
                record.Attachment = 5;
                break;
            case TextAlignment.MiddleRight:
                record.Attachment = 6;
                break;
            case TextAlignment.BottomLeft:
                record.Attachment = 7;
                break;
            case TextAlignment.BottomCenter:
                record.Attachment = 8;
                break;
            case TextAlignment.BottomRight:
                record.Attachment = 9;
                break;
        }

        record.Direction = 1;
        writer.AddEntity(StringTable.Get(19671), &record);
    }

    private int GetColorIndex(Style e)
    {
        // Styles not marked IsVisible use their own color, and the others use their layer's color;
        // both must already be in colorIndices, or the indexer throws KeyNotFoundException.
        if (!e.IsVisible)
        {
            return colorIndices[e.Color.ToArgb()];
        }

        return colorIndices[e.Layer.Color.ToArgb()];
    }

    private int GetLineType(Style e)
    {
        bool byLayer = e.IsLineTypeByLayer;
        // The line type comes from the layer when IsLineTypeByLayer is set, and from the style's
        // LineCap otherwise; unknown values fall back to 1, the same as Solid.
        Rank line_type = byLayer ? e.Layer.LineType : e.LineCap;
        switch (line_type)
        {
            case Rank.Solid:
                return 1;
            case Rank.Dashed:
                return 7;
            case Rank.Dotted:
                return 3;
            case Rank.DashDot:
                return 10;
            case Rank.DashDotDot:
                return 12;
            default:
                return 1;
        }
    }

    private int GetLineWeight(Style e)
    {
        // The width comes from the layer when IsWeightByLayer is set; Math.Round uses its default
        // round-half-to-even rule, so 2.6 becomes 3 and 2.5 becomes 2, and the result then goes
        // through ClampInt with bounds 1 and 5.
        double width = e.IsWeightByLayer ? e.Layer.LineWidth : e.LineWeight;
        width = Math.Round(width);
        return GeometryMath.ClampInt((int)width, 1, 5);
    }

    /// <summary>
    /// Holds the color as an ARGB integer so that RegisterColor can compare it directly with
    /// Color.ToArgb.
    /// </summary>
    private struct PaletteEntry
    {
        internal PaletteEntry(Color color, string name, int number)
        {
            Color = color.ToArgb();
            Name = name;
            Index = number;
        }

        internal int Color { get; }

        internal string Name { get; }

        internal int Index { get; }
    }
}

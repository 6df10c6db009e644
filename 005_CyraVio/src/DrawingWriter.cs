/*
 * Converts a drawing into a binary stream of styles and flattened shape records. Save builds a
 * writer for one document, and WriteStream writes a header, the style table and then a placeholder
 * count. It then walks the placement tree, where WritePlacement composes the shared transform,
 * pushes it for each nested placement and restores it afterwards. WriteGeometry and the marker
 * writers emit records in world coordinates. WriteStyle ends each record and bumps recordCount,
 * which is finally patched over the placeholder, so the stream must be seekable.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using CyraVio;

/// <summary>
/// Instances hold per-save state (the running transform and the record counter), so each save uses
/// a fresh writer.
/// </summary>
class DrawingWriter
{
    const string FileHeader = "WELMEDEX LightCadData File\0";
    readonly Document4 document;
    int recordCount;
    /// <summary>
    /// Shared current placement transform, mutated while descending the placement tree and restored
    /// on the way back up.
    /// </summary>
    readonly Matrix4 transform = new Matrix4();

    DrawingWriter(Document4 document)
    {
        this.document = document;
    }

    internal static void Save(Stream stream, bool leaveOpen, Document4 document) => new DrawingWriter(document).WriteStream(stream, leaveOpen);

    internal void WriteStream(Stream stream, bool leaveOpen)
    {
        using (BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8, leaveOpen))
        {
            // Each char goes through BinaryWriter.Write(char), so it is encoded with the writer's
            // UTF-8 encoding rather than as fixed two-byte units.
            string header = StringTable.jau(19463);
            for (int p = 0; p < header.Length; p++)
            {
                char c = header[p];
                writer.Write(c);
            }
            writer.Write(0);
            writer.Write(document.Styles.Count);
            foreach (LineStyle2 style in document.Styles)
            {
                // The prefix is the character count, while the bytes that follow are UTF-16
                // little-endian, so a four-char name writes 4 and then 8 bytes.
                writer.Write(style.Name.Length);
                var nameBytes = Encoding.Unicode.GetBytes(style.Name);
                for (int p = 0; p < nameBytes.Length; p++)
                {
                    var b = nameBytes[p];
                    writer.Write(b);
                }
                writer.Write(EncodeColor(style.Color));
                writer.Write(EncodeLineType(style.LineType));
            }
            var index = 0;
            // Numbering happens after the table is written but before any shape, because
            // WriteStyle reads GroupIndex from each shape's layer to reference its position in the
            // table.
            foreach (LineStyle2 style in document.Styles)
                style.GroupIndex = index++;
            // Reserves an int for the record total; it is overwritten after the tree walk, when
            // recordCount is known.
            var countPosition = stream.Position;
            writer.Write(0);
            foreach (Placement node in document.Nodes)
                WritePlacement(writer, node);
            // Seeking back requires a seekable stream; the writer is disposed right after, so
            // leaving the position here does not matter.
            stream.Seek(countPosition, SeekOrigin.Begin);
            writer.Write(recordCount);
        }
    }

    /// <summary>
    /// Alpha is always forced to 0xFF, so R=255, G=128, B=0 packs to 0xFFFF8000.
    /// </summary>
    static uint EncodeColor(Color color) => (uint)0xff000000 | (uint)color.R << 16 | (uint)color.G << 8 | (uint)color.B;

    /// <summary>
    /// Any style other than the four listed, including solid, encodes as 0.
    /// </summary>
    static int EncodeLineType(Rank lineType)
    {
        switch (lineType)
        {
            case Rank.Dash: return 1;
            case Rank.Dot: return 2;
            case Rank.DashDot: return 3;
            case Rank.DashDotDot: return 4;
            default: return 0;
        }
    }

    /// <summary>
    /// The horizontal code is 2 when Center is set (checked before Right), 4 for Right, otherwise
    /// 1. Middle adds 16, Bottom adds 32, otherwise 8 is added. For example Center|Bottom gives 34,
    /// and no flags gives 9.
    /// </summary>
    static int EncodeAlignment(TextAlignment alignment)
    {
        int code = (alignment & TextAlignment.Center) != 0 ? 2 : (alignment & TextAlignment.Right) != 0 ? 4 : 1;
        if ((alignment & TextAlignment.Middle) != 0)
            code += 16;
        else if ((alignment & TextAlignment.Bottom) != 0)
            code += 32;
        else
            code += 8;
        return code;
    }

    /// <summary>
    /// The saved copy keeps the parent's transform so siblings are not affected by this placement's
    /// change. It is copied back after the children have been written, including nested placements
    /// handled by recursion.
    /// </summary>
    void WritePlacement(BinaryWriter writer, Placement placement)
    {
        Matrix4 saved = new Matrix4();
        saved.CopyFrom(transform);
        placement.SetTransform(transform, saved);
        foreach (Entity entity in placement.Owner.Shapes)
        {
            switch (entity)
            {
                // Geometry on a hidden layer is skipped entirely, so it produces no record and is
                // not counted.
                case GeometryEntry entry when entry.Key.Layer.Visible:
                    WriteGeometry(writer, entry.Value, entry.Key);
                    break;
                case Placement child:
                    WritePlacement(writer, child);
                    break;
            }
        }
        transform.CopyFrom(saved);
    }

    /// <summary>
    /// Each record is a type code plus its payload, followed by a style block. The style is only
    /// appended when the writer reports true; markers return false because they already close each
    /// of their own records.
    /// </summary>
    void WriteGeometry(BinaryWriter writer, Geometry geometry, Style style)
    {
        bool written = false;
        switch (geometry)
        {
            case PointMarker marker:
                written = WriteMarker(writer, marker, style);
                break;
            case LineShape line:
                written = WriteLine(writer, line);
                break;
            case Arc arc:
                written = WriteArc(writer, arc);
                break;
            case Arc2 ellipse:
                written = WriteEllipse(writer, ellipse);
                break;
            case Polyline polyline:
                written = WritePointList(writer, polyline, true);
                break;
            case PointList points:
                written = WritePointList(writer, points, false);
                break;
            case Triangle2 _:
                break;
            case TextShape text:
                written = WriteText(writer, text);
                break;
        }
        if (written)
            WriteStyle(writer, style);
    }

    /// <summary>
    /// The style block holds the layer's table index, then the color (0 when IsVisible is set),
    /// then the line type (-1 when it follows the layer). Incrementing here makes recordCount equal
    /// the number of completed records.
    /// </summary>
    void WriteStyle(BinaryWriter writer, Style style)
    {
        writer.Write(style.Layer.GroupIndex);
        if (style.IsVisible)
            writer.Write(0u);
        else
            writer.Write(EncodeColor(style.Color));
        if (style.IsLineTypeByLayer)
            writer.Write(-1);
        else
            writer.Write(EncodeLineType(style.LineCap));
        ++recordCount;
    }

    /// <summary>
    /// Cross reuses the plus writer rotated by 45 degrees. Returning false stops WriteGeometry from
    /// appending a second style block after records that already wrote theirs.
    /// </summary>
    bool WriteMarker(BinaryWriter writer, PointMarker marker, Style style)
    {
        switch (marker.Mode)
        {
            case ShapeKind.Asterisk:
                WriteAsteriskMarker(writer, marker, style);
                break;
            case ShapeKind.Circle:
                WriteCircleMarker(writer, marker, style);
                break;
            case ShapeKind.Dot:
                WriteDotMarker(writer, marker, style);
                break;
            case ShapeKind.Plus:
                WritePlusMarker(writer, marker, marker.Angle, style);
                break;
            case ShapeKind.Square:
                WriteSquareMarker(writer, marker, style);
                break;
            case ShapeKind.Triangle:
                WriteTriangleMarker(writer, marker, style);
                break;
            case ShapeKind.Cross:
                WritePlusMarker(writer, marker, (marker.Angle + 45d).Normalize(), style);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        return false;
    }

    void WriteAsteriskMarker(BinaryWriter writer, PointMarker marker, Style style)
    {
        // A non-positive radius or an angle outside 0–360 writes nothing at all.
        if (marker.Radius <= 0d || marker.Angle < 0d || marker.Angle > 360d)
            return;
        Point3D center = transform.TransformPoint3D(marker.Center);
        Point2D origin = transform.TransformXY(0d, 0d);
        Point2D unitX = transform.TransformXY(1d, 0d);
        // The rotation of the transformed x axis is added to the marker angle, so markers turn
        // with their placement.
        MAngle frameAngle = Point2D.AngleBetween(ref origin, ref unitX);
        MAngle angle = (marker.Angle + frameAngle).Normalize();
        double half = marker.Radius / 2d;
        double dx = angle.DeltaX * half;
        double dy = angle.DeltaY * half;
        writer.Write(1);
        // The first stroke runs along the perpendicular (-dy, dx). The two others sit at ±30
        // degrees from the marker angle, and each stroke is a separate line record with its own
        // style.
        Point3D point = new Point3D(center.X - dy, center.Y + dx, center.Z);
        PointIoExtensions.WritePoint3(writer, ref point);
        point = new Point3D(center.X + dy, center.Y - dx, center.Z);
        PointIoExtensions.WritePoint3(writer, ref point);
        WriteStyle(writer, style);
        MAngle side = angle + 30d;
        dx = side.DeltaX * half;
        dy = side.DeltaY * half;
        writer.Write(1);
        point = new Point3D(center.X - dx, center.Y - dy, center.Z);
        PointIoExtensions.WritePoint3(writer, ref point);
        point = new Point3D(center.X + dx, center.Y + dy, center.Z);
        PointIoExtensions.WritePoint3(writer, ref point);
        WriteStyle(writer, style);
        side = angle - 30d;
        dx = side.DeltaX * half;
        dy = side.DeltaY * half;
        writer.Write(1);
        point = new Point3D(center.X - dx, center.Y - dy, center.Z);
        PointIoExtensions.WritePoint3(writer, ref point);
        point = new Point3D(center.X + dx, center.Y + dy, center.Z);
        PointIoExtensions.WritePoint3(writer, ref point);
        WriteStyle(writer, style);
    }

    void WriteCircleMarker(BinaryWriter writer, PointMarker marker, Style style)
    {
        // Written as a negated comparison, so a NaN radius is rejected as well.
        if (!(marker.Radius > 0d))
            return;
        double radius = marker.Radius / 2d;
        Point3D center = marker.Center;
        // The untransformed center is passed because WriteArc applies the transform itself; the
        // circle's radius is half of marker.Radius.
        WriteArc(writer, new Arc(ref center, radius, 0d, 360d));
        WriteStyle(writer, style);
    }

    void WriteDotMarker(BinaryWriter writer, PointMarker marker, Style style)
    {
        transform.TransformPoint3D(marker.Center);
    }

    void WritePlusMarker(BinaryWriter writer, PointMarker marker, MAngle angle, Style style)
    {
        // Plus and cross write two perpendicular line records of total length Radius, with half on
        // each side of the center.
        if (marker.Radius <= 0d || angle < 0d || angle > 360d)
            return;
        Point3D center = transform.TransformPoint3D(marker.Center);
        Point2D origin = transform.TransformXY(0d, 0d);
        Point2D unitX = transform.TransformXY(1d, 0d);
        MAngle frameAngle = Point2D.AngleBetween(ref origin, ref unitX);
        angle = (angle + frameAngle).Normalize();
        double half = marker.Radius / 2d;
        double dx = angle.DeltaX * half;
        double dy = angle.DeltaY * half;
        writer.Write(1);
        Point3D point = new Point3D(center.X - dx, center.Y - dy, center.Z);
        PointIoExtensions.WritePoint3(writer, ref point);
        point = new Point3D(center.X + dx, center.Y + dy, center.Z);
        PointIoExtensions.WritePoint3(writer, ref point);
        WriteStyle(writer, style);
        writer.Write(1);
        point = new Point3D(center.X - dy, center.Y + dx, center.Z);
        PointIoExtensions.WritePoint3(writer, ref point);
        point = new Point3D(center.X + dy, center.Y - dx, center.Z);
        PointIoExtensions.WritePoint3(writer, ref point);
        WriteStyle(writer, style);
    }

    void WriteSquareMarker(BinaryWriter writer, PointMarker marker, Style style)
    {
        if (marker.Radius <= 0d || marker.Angle < 0d || marker.Angle > 360d)
            return;
        Point3D center = transform.TransformPoint3D(marker.Center);
        Point2D origin = transform.TransformXY(0d, 0d);
        Point2D unitX = transform.TransformXY(1d, 0d);
        MAngle frameAngle = Point2D.AngleBetween(ref origin, ref unitX);
        MAngle angle = (marker.Angle + frameAngle).Normalize();
        double half = marker.Radius / 2d;
        double dx = angle.DeltaX * half;
        double dy = angle.DeltaY * half;
        // Type 3 with five points: the first corner is repeated at the end to close the outline.
        // The corners are center ± (dx,dy) ± (dy,-dx), giving a square of side Radius.
        writer.Write(3);
        writer.Write(5);
        Point3D point = new Point3D(center.X - dx + dy, center.Y - dy - dx, center.Z);
        PointIoExtensions.WritePoint3(writer, ref point);
        point = new Point3D(center.X + dx + dy, center.Y + dy - dx, center.Z);
        PointIoExtensions.WritePoint3(writer, ref point);
        point = new Point3D(center.X + dx - dy, center.Y + dy + dx, center.Z);
        PointIoExtensions.WritePoint3(writer, ref point);
        point = new Point3D(center.X - dx - dy, center.Y - dy + dx, center.Z);
        PointIoExtensions.WritePoint3(writer, ref point);
        point = new Point3D(center.X - dx + dy, center.Y - dy - dx, center.Z);
        PointIoExtensions.WritePoint3(writer, ref point);
        WriteStyle(writer, style);
    }

    void WriteTriangleMarker(BinaryWriter writer, PointMarker marker, Style style)
    {
        if (marker.Radius <= 0d || marker.Angle < 0d || marker.Angle > 360d)
            return;
        Point3D center = transform.TransformPoint3D(marker.Center);
        Point2D origin = transform.TransformXY(0d, 0d);
        Point2D unitX = transform.TransformXY(1d, 0d);
        MAngle frameAngle = Point2D.AngleBetween(ref origin, ref unitX);
        MAngle angle = (marker.Angle + frameAngle).Normalize();
        double half = marker.Radius / 2d;
        double dx = angle.DeltaX * half;
        double dy = angle.DeltaY * half;
        // The base offset scales with the full radius, while the apex and base distances from the
        // center use half the radius.
        double halfBase = marker.Radius * 0.5773502691896257d;
        double bx = angle.DeltaX * halfBase;
        double by = angle.DeltaY * halfBase;
        writer.Write(3);
        writer.Write(4);
        // The apex lies along the perpendicular (-dy, dx) and the base on the opposite side,
        // spread by ±(bx,by). The apex is written again as the fourth point to close the shape.
        Point3D point = new Point3D(center.X - dy, center.Y + dx, center.Z);
        PointIoExtensions.WritePoint3(writer, ref point);
        point = new Point3D(center.X + dy - bx, center.Y - dx - by, center.Z);
        PointIoExtensions.WritePoint3(writer, ref point);
        point = new Point3D(center.X + dy + bx, center.Y - dx + by, center.Z);
        PointIoExtensions.WritePoint3(writer, ref point);
        point = new Point3D(center.X - dy, center.Y + dx, center.Z);
        PointIoExtensions.WritePoint3(writer, ref point);
        WriteStyle(writer, style);
    }

    bool WriteLine(BinaryWriter writer, LineShape line)
    {
        writer.Write(1);
        Point3D point = transform.TransformPoint3D(line.kkv);
        PointIoExtensions.WritePoint3(writer, ref point);
        point = transform.TransformPoint3D(line.kkw);
        PointIoExtensions.WritePoint3(writer, ref point);
        return true;
    }

    bool WriteArc(BinaryWriter writer, Arc arc)
    {
        writer.Write(2);
        Point3D edge = arc.Center;
        // The radius is measured after transforming a point on the circle, so placement scaling
        // applies: radius 2 under a 3× scale is written as 6. Start and end angles are written
        // untransformed.
        edge.X = edge.X + arc.Radius;
        transform.TransformPoint3DInPlace(ref edge);
        Point3D center = transform.TransformPoint3D(arc.Center);
        PointIoExtensions.WritePoint3(writer, ref center);
        writer.Write(Point3D.Distance(ref edge, ref center));
        writer.Write(arc.StartAngle.Degree);
        writer.Write(arc.EndAngle.Degree);
        return true;
    }

    bool WriteEllipse(BinaryWriter writer, Arc2 ellipse)
    {
        writer.Write(5);
        // Each radius is measured along its own local axis after transformation, so unequal x and
        // y scaling yields different written radii. Rotation and angles are written as stored.
        Point3D edgeX = ellipse.Center;
        edgeX.X = edgeX.X + ellipse.RadiusX;
        transform.TransformPoint3DInPlace(ref edgeX);
        Point3D edgeY = ellipse.Center;
        edgeY.Y += ellipse.RadiusY;
        transform.TransformPoint3DInPlace(ref edgeY);
        Point3D center = transform.TransformPoint3D(ellipse.Center);
        PointIoExtensions.WritePoint3(writer, ref center);
        writer.Write(Point3D.Distance(ref edgeX, ref center));
        writer.Write(Point3D.Distance(ref edgeY, ref center));
        writer.Write(ellipse.Rotation.Degree);
        writer.Write(ellipse.StartAngle.Degree);
        writer.Write(ellipse.EndAngle.Degree);
        return true;
    }

    bool WritePointList(BinaryWriter writer, PointList points, bool closed)
    {
        // An empty list returns false, so it writes neither a record nor a style and is not
        // counted.
        if (points.Points.Count == 0)
            return false;
        writer.Write(3);
        // Closed lists repeat the first point, so four points are written as a count of 5.
        writer.Write(closed ? points.Points.Count + 1 : points.Points.Count);
        Point3D transformed;
        foreach (Point3D point in (IEnumerable<Point3D>)points)
        {
            transformed = transform.TransformPoint3D(point);
            PointIoExtensions.WritePoint3(writer, ref transformed);
        }
        if (closed)
        {
            transformed = transform.TransformPoint3D(points.Points[0]);
            PointIoExtensions.WritePoint3(writer, ref transformed);
        }
        return true;
    }

    bool WriteText(BinaryWriter writer, TextShape text)
    {
        writer.Write(4);
        // The height is recovered as the distance from the transformed anchor to a point kln above
        // it, so scaling carries into the written height.
        Point3D top = text.klk;
        top.Y = top.Y + text.kln;
        transform.TransformPoint3DInPlace(ref top);
        // A second point one unit along klo gives the written rotation: the angle from the
        // transformed anchor to it.
        Point3D direction = text.klk;
        direction.X += text.klo.DeltaX;
        direction.Y += text.klo.DeltaY;
        transform.TransformPoint3DInPlace(ref direction);
        Point3D position = transform.TransformPoint3D(text.klk);
        PointIoExtensions.WritePoint3(writer, ref position);
        // As with style names, this is the character count followed by the UTF-16 bytes.
        writer.Write(text.kll.Length);
        foreach (byte b in Encoding.Unicode.GetBytes(text.kll))
            writer.Write(b);
        writer.Write(Point3D.Distance(ref top, ref position));
        writer.Write(EncodeAlignment(text.klq));
        writer.Write(Point3D.AngleBetween(ref position, ref direction).Degree);
        return true;
    }
}

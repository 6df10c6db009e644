/*
 * Draws map and model geometry either on a GDI+ Graphics surface or through immediate-mode OpenGL
 * calls from OpenTK. Most GDI+ methods pass each world point through the camera's ApplyTransform,
 * ProjectToWorld or PlaneToWorld, drop anything whose projected Z is 1.0 or more, and draw in the
 * resulting coordinates; many also take a Matrix4 that moves the point before projection. Most GL
 * methods instead subtract the camera Offset or call the camera's Emit methods inside their own
 * GL.Begin/GL.End pair, so they need a current GL context and no other Begin block open. Many
 * shapes come as XY, point, XYZ and transformed overloads that funnel into one Core method, and
 * many static GL methods have an instance twin that passes this renderer's camera. Static state is
 * shared by every instance: the marker bitmaps, the axis font, the lazily created text renderer
 * and a scratch triangle buffer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using CyraVio;
using OpenTK.Graphics.OpenGL;

/// <summary>
/// An instance binds one Graphics surface to one camera. The static members work without an
/// instance and take the camera as a parameter; the instance members reuse the bound one.
/// </summary>
public class GdiRenderer
{

    /// <summary>
    /// Target surface for every GDI+ call. Nothing here disposes it. Methods that change its
    /// Transform, SmoothingMode or CompositingQuality save the old value first and put it back
    /// after drawing.
    /// </summary>
    private readonly Graphics graphics;

    /// <summary>
    /// Camera that projects world points on the GDI+ paths through ApplyTransform, ProjectToWorld
    /// and PlaneToWorld. The instance GL methods pass it on as the camera argument. The image
    /// methods draw only when it is a MapCamera.
    /// </summary>
    private readonly CameraBase projector;

    /// <summary>
    /// Created by the first DrawAxisGizmo call and kept for every later call and instance; its
    /// 12-point size is fixed.
    /// </summary>
    private static Font axisFont;

    /// <summary>
    /// Rows for GL.Bitmap: five one-byte rows, drawn 8 pixels wide and 5 high by
    /// DrawSquareMarkerCore when size is below 7.
    /// </summary>
    private static readonly byte[] squareMarkerSmall = { 248, 136, 136, 136, 248 };

    /// <summary>
    /// Seven one-byte rows for the 8×7 square bitmap, which DrawSquareMarkerCore picks for sizes 7
    /// through 10.
    /// </summary>
    private static readonly byte[] squareMarkerMedium = { 254, 130, 130, 130, 130, 130, 254 };

    /// <summary>
    /// The large bitmaps are 16 pixels wide, so each of their 11 rows takes two bytes, 22 bytes in
    /// all. GL.Bitmap reads them row by row when size is 11 or more.
    /// </summary>
    private static readonly byte[] squareMarkerLarge = { 255, 224, 128, 32, 128, 32, 128, 32, 128, 32, 128, 32, 128, 32, 128, 32, 128, 32, 128, 32, 255, 224 };

    /// <summary>
    /// The diamond tables follow the same layout as the square tables: 5 and 7 one-byte rows and 11
    /// two-byte rows. DrawDiamondMarkerCore picks among them with the same size thresholds.
    /// </summary>
    private static readonly byte[] diamondMarkerSmall = { 112, 136, 136, 136, 112 };

    private static readonly byte[] diamondMarkerMedium = { 56, 68, 130, 130, 130, 68, 56 };

    private static readonly byte[] diamondMarkerLarge = { 31, 0, 32, 128, 64, 64, 128, 32, 128, 32, 128, 32, 128, 32, 128, 32, 64, 64, 32, 128, 31, 0 };

    /// <summary>
    /// Filled-square tables with the same row counts and byte widths as the outline tables;
    /// DrawFilledSquareMarkerCore picks among them.
    /// </summary>
    private static readonly byte[] filledSquareMarkerSmall = { 248, 248, 248, 248, 248 };

    private static readonly byte[] filledSquareMarkerMedium = { 254, 254, 254, 254, 254, 254, 254 };

    private static readonly byte[] filledSquareMarkerLarge = { 255, 224, 255, 224, 255, 224, 255, 224, 255, 224, 255, 224, 255, 224, 255, 224, 255, 224, 255, 224, 255, 224 };

    /// <summary>
    /// Filled-diamond tables with the same layout, used by DrawFilledDiamondMarkerCore.
    /// </summary>
    private static readonly byte[] filledDiamondMarkerSmall = { 112, 248, 248, 248, 112 };

    private static readonly byte[] filledDiamondMarkerMedium = { 56, 124, 254, 254, 254, 124, 56 };

    private static readonly byte[] filledDiamondMarkerLarge = { 31, 0, 63, 128, 127, 192, 255, 224, 255, 224, 255, 224, 255, 224, 255, 224, 127, 192, 63, 128, 31, 0 };

    /// <summary>
    /// One text renderer is shared by all instances and static callers. DisposeResources releases
    /// it. It is made on first use: it calls user32/gdi32, which are not there under Mono.
    /// </summary>
    private static GlTextRenderer sharedTextRenderer;

    /// <summary>
    /// The ?? assignment builds the renderer on the first read and returns the same object on later
    /// reads. Every GL text method goes through this property, so the first of them pays the cost
    /// of creating it.
    /// </summary>
    private static GlTextRenderer textRenderer => sharedTextRenderer ?? (sharedTextRenderer = new GlTextRenderer());

    /// <summary>
    /// Scratch buffer that FillClippedTriangle reuses so each triangle fill needs no new array. Its
    /// three entries are overwritten on every call, and all instances share it.
    /// </summary>
    private static readonly PointF[] trianglePoints = new PointF[3];

    /// <summary>
    /// Multiplied by a font's SizeInPoints to get a horizontal shift. Text is moved left by that
    /// amount before drawing, and FillAnnotationTransformed subtracts it twice from a measured
    /// width. For a 20-point font the shift is about 4.53 units.
    /// </summary>
    private const float TextOffsetFactor = 0.22666667f;

    /// <summary>
    /// Used by CreateFont when no flags are given: a default ViewFlags instance then decides the
    /// family, bold and italic.
    /// </summary>
    private static readonly ViewFlags defaultFlags = new ViewFlags();

    /// <summary>
    /// Stores the surface and camera as given, with no copy and no validation, so a null argument
    /// only shows up when a method first uses it.
    /// </summary>
    public GdiRenderer(Graphics graphics, CameraBase projector)
    {
        this.graphics = graphics;
        this.projector = projector;
    }

    public Graphics Graphics
    {
        get
        {
           return this.graphics;
        }
    }

    public CameraBase Projector
    {
        get
        {
           return this.projector;
        }
    }

    /// <summary>
    /// Picks black or white text for a background by its HSL brightness: below 0.5 gives white,
    /// otherwise black. Navy (0, 0, 128) has a brightness of about 0.25 and gets white; yellow
    /// (255, 255, 0) has exactly 0.5 and gets black.
    /// </summary>
    public static Color ContrastingColor(Color color)
    {
        if (!(color.GetBrightness() < 0.5))
        {
           return Color.Black;
        }
        return Color.White;
    }

    /// <summary>
    /// Draws the X and Y of both points as given and drops Z. Nothing is projected or tested, so
    /// the points must already be in surface coordinates; ref only passes them without copying.
    /// </summary>
    public void DrawLine3D(Pen pen, ref Point3D from, ref Point3D to)
    {
       graphics.DrawLine(pen, (float)from.X, (float)from.Y, (float)to.X, (float)to.Y);
    }

    /// <summary>
    /// Coordinates go to the surface after narrowing to float, with no projection, just as in
    /// DrawLine3D.
    /// </summary>
    public void DrawLineXY(Pen pen, double x1, double y1, double x2, double y2)
    {
       graphics.DrawLine(pen, (float)x1, (float)y1, (float)x2, (float)y2);
    }

    /// <summary>
    /// Treats the box as a segment from Min to Max, without projection, so it draws one diagonal
    /// and not the rectangle outline.
    /// </summary>
    public void DrawEdge(Pen pen, Box2D box)
    {
       graphics.DrawLine(pen, (float)box.Min.X, (float)box.Min.Y, (float)box.Max.X, (float)box.Max.Y);
    }

    /// <summary>
    /// Draws the same Min-to-Max diagonal as DrawEdge; the Z of both corners is ignored.
    /// </summary>
    public void DrawEdge3D(Pen pen, Box3D box)
    {
       graphics.DrawLine(pen, (float)box.Min.X, (float)box.Min.Y, (float)box.Max.X, (float)box.Max.Y);
    }

    /// <summary>
    /// Copies the points into a PointF array in enumeration order and draws them as one open
    /// polyline in surface coordinates. A collection with zero or one point draws nothing, because
    /// the guard skips it before DrawLines, which needs at least two points.
    /// </summary>
    public void DrawPolyline(Pen pen, ICollection<Point2D> points)
    {
        if (points.Count > 1)
        {
           PointF[] screenPoints = new PointF[points.Count];
            int index = 0;
            foreach (Point2D point in points)
            {
               screenPoints[index].X = (float)point.X;
               screenPoints[index].Y = (float)point.Y;
                index++;
            }
           graphics.DrawLines(pen, screenPoints);
        }
    }

    /// <summary>
    /// Expects a point that is already projected; a Z of 1.0 or more skips it. The filled square is
    /// size wide and centred on the point, so size 4 fills from X - 2 to X + 2.
    /// </summary>
    public void FillPointMarker(Brush brush, ref Point3D point, float size)
    {
        if (point.Z < 1.0)
        {
           float half = size / 2f;
           graphics.FillRectangle(brush, (float)point.X - half, (float)point.Y - half, size, size);
        }
    }

    /// <summary>
    /// The point arrives by value, so the model transform and the projection change only the local
    /// copy. The square is then centred exactly as in FillPointMarker.
    /// </summary>
    public void FillTransformedMarker(Brush brush, Point3D point, Matrix4 transform, float size)
    {
        // The model transform must come first and the camera projection second; in the other
        // order, local coordinates would be projected and then moved in surface space.
        transform.TransformPoint3DInPlace(ref point);
       projector.ApplyTransform(ref point);
        if (!(point.Z >= 1.0))
        {
           float half = size / 2f;
           graphics.FillRectangle(brush, (float)point.X - half, (float)point.Y - half, size, size);
        }
    }

    /// <summary>
    /// Static form of RenderWith: the batch receives the renderer and makes its own draw calls
    /// against it.
    /// </summary>
    public static void RenderItem(GdiRenderer renderer, PrimitiveBatch batch)
    {
       batch.Render(renderer);
    }

    /// <summary>
    /// Hands this renderer to the batch, which decides what to draw; this method draws nothing
    /// itself.
    /// </summary>
    public void RenderWith(PrimitiveBatch batch)
    {
       batch.Render(this);
    }

    /// <summary>
    /// Anchors the label on the Z = 0 plane. DrawLabelCore projects it and adds the offsets
    /// afterwards.
    /// </summary>
    public void DrawLabelXY(Brush brush, double x, double y, string text, double height, double angle = 0.0, TextAlignment alignment = TextAlignment.Left | TextAlignment.Bottom, double offsetX = 0.0, double offsetY = 0.0)
    {
       DrawLabelCore(brush, new Point3D(x, y, 0.0), text, height, angle, alignment, offsetX, offsetY);
    }

    public void DrawLabelAt(Brush brush, ref Point2D position, string text, double height, double angle = 0.0, TextAlignment alignment = TextAlignment.Left | TextAlignment.Bottom, double offsetX = 0.0, double offsetY = 0.0)
    {
       DrawLabelCore(brush, position, text, height, angle, alignment, offsetX, offsetY);
    }

    public void DrawLabelXYZ(Brush brush, double x, double y, double z, string text, double height, double angle = 0.0, TextAlignment alignment = TextAlignment.Left | TextAlignment.Bottom, double offsetX = 0.0, double offsetY = 0.0)
    {
       DrawLabelCore(brush, new Point3D(x, y, z), text, height, angle, alignment, offsetX, offsetY);
    }

    /// <summary>
    /// Draws plain text at a projected anchor. Height is a pixel font size that the projection does
    /// not scale. offsetX and offsetY are added after projection, so they are surface units too: an
    /// anchor projected to (200, 150) with offsets (4, -2) draws at (204, 148). A height of zero or
    /// less, or an angle outside 0–360, throws before anything is drawn. An anchor with projected Z
    /// of 1.0 or more draws nothing.
    /// </summary>
    public void DrawLabelCore(Brush brush, Point3D position, string text, double height, double angle = 0.0, TextAlignment alignment = TextAlignment.Left | TextAlignment.Bottom, double offsetX = 0.0, double offsetY = 0.0)
    {
        if (height <= 0.0)
        {
            throw new ArgumentException(StringTable.jau(23446));
        }
        if (angle < 0.0 || angle > 360.0)
        {
            throw new ArgumentException(StringTable.jau(23403));
        }
       projector.ApplyTransform(ref position);
        if (!(position.Z >= 1.0))
        {
            using (StringFormat format = new StringFormat())
            {
               ApplyAlignment(format, alignment);
                // Theme.ThirdText names the family. A new font is created and disposed on each
                // call.
                using (Font font = new Font(Theme.ThirdText, (float)height, GraphicsUnit.Pixel))
                {
                    // The current transform is saved so the translate and rotate below affect only
                    // this string and the surface is left as it was.
                    Matrix saved = graphics.Transform;
                   graphics.TranslateTransform((float)(position.X + offsetX), (float)(position.Y + offsetY));
                   // On a Y-down surface GDI+ turns positive angles clockwise, so the angle is
                   // negated and positive values turn the text counter-clockwise on screen.
                   graphics.RotateTransform((float)(-angle));
                   // The string is drawn at the moved origin, so the StringFormat alignment
                   // decides which corner or edge of the text box lands on the anchor.
                   graphics.DrawString(text, font, brush, 0f, 0f, format);
                   graphics.Transform = saved;
                }
            }
        }
    }

    /// <summary>
    /// Outlined counterpart of DrawLabelXY: the anchor lies on Z = 0 and goes through
    /// DrawOutlinedLabelCore.
    /// </summary>
    public void DrawOutlinedLabelXY(Brush brush, Pen pen, double x, double y, string text, double height, double angle = 0.0, TextAlignment alignment = TextAlignment.Left | TextAlignment.Bottom, double offsetX = 0.0, double offsetY = 0.0)
    {
       DrawOutlinedLabelCore(brush, pen, new Point3D(x, y, 0.0), text, height, angle, alignment, offsetX, offsetY);
    }

    public void DrawOutlinedLabelAt(Brush brush, Pen pen, ref Point2D position, string text, double height, double angle = 0.0, TextAlignment alignment = TextAlignment.Left | TextAlignment.Bottom, double offsetX = 0.0, double offsetY = 0.0)
    {
       DrawOutlinedLabelCore(brush, pen, position, text, height, angle, alignment, offsetX, offsetY);
    }

    public void DrawOutlinedLabelXYZ(Brush brush, Pen pen, double x, double y, double z, string text, double height, double angle = 0.0, TextAlignment alignment = TextAlignment.Left | TextAlignment.Bottom, double offsetX = 0.0, double offsetY = 0.0)
    {
       DrawOutlinedLabelCore(brush, pen, new Point3D(x, y, z), text, height, angle, alignment, offsetX, offsetY);
    }

    /// <summary>
    /// Projects the anchor and drops it when the projected Z is 1.0 or more. Otherwise it adds the
    /// offsets in surface units and passes the shifted point to DrawStrokedLabelCore, which draws
    /// it without further projection.
    /// </summary>
    public void DrawOutlinedLabelCore(Brush brush, Pen pen, Point3D position, string text, double height, double angle = 0.0, TextAlignment alignment = TextAlignment.Left | TextAlignment.Bottom, double offsetX = 0.0, double offsetY = 0.0)
    {
       projector.ApplyTransform(ref position);
        if (!(position.Z >= 1.0))
        {
           // The offsets are applied after the Z test and after projection, so they shift the text
           // in surface units and never affect whether it is drawn.
           position.X += offsetX;
           position.Y += offsetY;
           DrawStrokedLabelCore(brush, pen, ref position, text, height, angle, alignment);
        }
    }

    /// <summary>
    /// Uses x and y directly as surface coordinates. Unlike the outlined overloads, this path does
    /// no projection and no Z test.
    /// </summary>
    public void DrawStrokedLabelXY(Brush brush, Pen pen, double x, double y, string text, double height, double angle = 0.0, TextAlignment alignment = TextAlignment.Left | TextAlignment.Bottom)
    {
       Point3D position = new Point3D(x, y);
       DrawStrokedLabelCore(brush, pen, ref position, text, height, angle, alignment);
    }

    /// <summary>
    /// Draws text as a vector outline. The string becomes a GraphicsPath with an em size of height
    /// in the moved surface units; its outline is stroked with pen and its inside filled with
    /// brush. Smoothing and compositing are raised to high quality while drawing and set back to
    /// their earlier values at the end. The position must already be in surface coordinates.
    /// </summary>
    public void DrawStrokedLabelCore(Brush brush, Pen pen, ref Point3D position, string text, double height, double angle = 0.0, TextAlignment alignment = TextAlignment.Left | TextAlignment.Bottom)
    {
        SmoothingMode smoothing = graphics.SmoothingMode;
        CompositingQuality compositing = graphics.CompositingQuality;
       // High-quality smoothing antialiases the path edges, which matters for thin stroked glyphs.
       // The two values read above are written back at the end.
       graphics.SmoothingMode = SmoothingMode.HighQuality;
       graphics.CompositingQuality = CompositingQuality.HighQuality;
        using (GraphicsPath path = new GraphicsPath())
        {
            using (FontFamily family = new FontFamily(Theme.ThirdText))
            {
                using (StringFormat format = new StringFormat())
                {
                   ApplyAlignment(format, alignment);
                    Matrix saved = graphics.Transform;
                   graphics.TranslateTransform((float)position.X, (float)position.Y);
                   graphics.RotateTransform((float)(-angle));
                   path.AddString(text, family, 0, (float)height, Point.Empty, format);
                   // The stroke is drawn before the fill, and a pen is centred on the path, so the
                   // fill covers the inner half of the stroke and only the outer half of the
                   // outline stays visible.
                   graphics.DrawPath(pen, path);
                   graphics.FillPath(brush, path);
                   graphics.Transform = saved;
                }
            }
        }
       // Restores the quality settings saved at the start, so later drawing on this surface is not
       // affected by the switch to high quality.
       graphics.SmoothingMode = smoothing;
       graphics.CompositingQuality = compositing;
    }

    /// <summary>
    /// Maps TextAlignment flags onto a StringFormat. Horizontal flags are checked in the order
    /// Left, Center, Right and vertical ones in the order Bottom, Middle, Top, so the first flag
    /// set in each group wins; Left|Right gives Near. A group with no flag set keeps the
    /// StringFormat default. The default Left|Bottom gives Near/Far, which puts the text's
    /// bottom-left corner on the drawing origin.
    /// </summary>
    private static void ApplyAlignment(StringFormat format, TextAlignment alignment)
    {
        if ((alignment & TextAlignment.Left) != 0)
        {
           format.Alignment = StringAlignment.Near;
        }
        else if ((alignment & TextAlignment.Center) != 0)
        {
           format.Alignment = StringAlignment.Center;
        }
        else if ((alignment & TextAlignment.Right) != 0)
        {
           format.Alignment = StringAlignment.Far;
        }
        if ((alignment & TextAlignment.Bottom) != 0)
        {
           format.LineAlignment = StringAlignment.Far;
        }
        else
        {
            if ((alignment & TextAlignment.Middle) != 0)
            {
               format.LineAlignment = StringAlignment.Center;
                return;
            }
            if ((alignment & TextAlignment.Top) != 0)
            {
               format.LineAlignment = StringAlignment.Near;
            }
        }
    }

    /// <summary>
    /// Full circle from A0 to A360 on the Z = 0 plane, drawn through DrawArcCore.
    /// </summary>
    public void DrawCircleXY(Pen pen, double x, double y, double radius)
    {
       DrawArcCore(pen, x, y, 0.0, radius, ref MAngle.A0, ref MAngle.A360);
    }

    public void DrawCircleAt(Pen pen, ref Point2D center, double radius)
    {
       DrawArcCore(pen, center.X, center.Y, 0.0, radius, ref MAngle.A0, ref MAngle.A360);
    }

    public void DrawCircleXYZ(Pen pen, double x, double y, double z, double radius)
    {
       DrawArcCore(pen, x, y, z, radius, ref MAngle.A0, ref MAngle.A360);
    }

    /// <summary>
    /// Full circle around a 3D centre, keeping its Z for every sample point.
    /// </summary>
    public void DrawCircleAt3D(Pen pen, ref Point3D center, double radius)
    {
       DrawArcCore(pen, center.X, center.Y, center.Z, radius, ref MAngle.A0, ref MAngle.A360);
    }

    /// <summary>
    /// Full circle whose sample points go through transform before the camera projection, by way of
    /// DrawArcTransformed.
    /// </summary>
    public void DrawArcTransformed3D(Pen pen, ref Point3D center, double radius, Matrix4 transform)
    {
       DrawArcTransformed(pen, ref center, radius, ref MAngle.A0, ref MAngle.A360, transform);
    }

    public void DrawArcXY(Pen pen, double x, double y, double radius, ref MAngle startAngle, ref MAngle endAngle)
    {
       DrawArcCore(pen, x, y, 0.0, radius, ref startAngle, ref endAngle);
    }

    public void DrawArcAt(Pen pen, ref Point2D center, double radius, ref MAngle startAngle, ref MAngle endAngle)
    {
       DrawArcCore(pen, center.X, center.Y, 0.0, radius, ref startAngle, ref endAngle);
    }

    /// <summary>
    /// Approximates a circular arc with a polyline. Points are sampled every 3 degrees from
    /// startAngle, each offset from the centre by the angle's DeltaX and DeltaY times radius, then
    /// projected and added to a PolylineDrawer. The exact endAngle point is always added last, so
    /// the arc ends where asked whatever the step: 0 to 10 degrees gives points at 0, 3, 6, 9 and
    /// 10. A full circle from A0 to A360 gives 120 sampled points plus the closing one at 360. A
    /// radius of zero or less, or an angle outside 0–360, throws ArgumentException.
    /// </summary>
    public void DrawArcCore(Pen pen, double x, double y, double z, double radius, ref MAngle startAngle, ref MAngle endAngle)
    {
        if (radius <= 0.0)
        {
            throw new ArgumentException(StringTable.jau(23417));
        }
        if (startAngle < 0.0 || startAngle > 360.0 || endAngle < 0.0 || endAngle > 360.0)
        {
            throw new ArgumentException(StringTable.jau(23370));
        }
        PolylineDrawer drawer = new PolylineDrawer(graphics, pen);
       Point3D point;
       point = default(Point3D);
       MAngle angle = startAngle;
       // Every sample keeps the centre's Z; only X and Y move with the angle, so the arc lies in a
       // plane parallel to XY.
       point.X = x + angle.DeltaX * radius;
       point.Y = y + angle.DeltaY * radius;
       point.Z = z;
       // Each sample is projected before it reaches the drawer, so the drawer works only in
       // surface coordinates.
       projector.ApplyTransform(ref point);
       drawer.AddPoint(ref point);
       // Steps past the start point, already added, before the loop begins.
       angle += 3.0;
       // When the end is not after the start, 360 is added so the sweep runs forward through 0.
       // Start 350 and end 10 give a stop of 370, samples at 350, 353 … 368, and then the end
       // point at 10. Equal start and end angles give a full turn.
       MAngle stop = endAngle + (endAngle <= startAngle ? 360.0 : 0.0);
        while (angle < stop)
        {
           point.X = x + angle.DeltaX * radius;
           point.Y = y + angle.DeltaY * radius;
           point.Z = z;
           projector.ApplyTransform(ref point);
           drawer.AddPoint(ref point);
           angle += 3.0;
        }
       // The last point uses endAngle itself rather than the loop value, because the last loop
       // sample can fall up to 3 degrees short of it.
       angle = endAngle;
       point.X = x + angle.DeltaX * radius;
       point.Y = y + angle.DeltaY * radius;
       point.Z = z;
       projector.ApplyTransform(ref point);
       drawer.AddPoint(ref point);
       // false leaves the polyline open. A full circle still looks closed because its last point
       // at 360 lands on its first.
       drawer.EndPolyline(false);
    }

    public void DrawArcAt3D(Pen pen, ref Point3D center, double radius, ref MAngle startAngle, ref MAngle endAngle)
    {
       DrawArcCore(pen, center.X, center.Y, center.Z, radius, ref startAngle, ref endAngle);
    }

    /// <summary>
    /// Samples the arc exactly as DrawArcCore does, but each point is moved by transform before it
    /// is projected, so the arc is laid out around center in the transform's local space. It throws
    /// for the same bad radius or angle.
    /// </summary>
    public void DrawArcTransformed(Pen pen, ref Point3D center, double radius, ref MAngle startAngle, ref MAngle endAngle, Matrix4 transform)
    {
        if (radius <= 0.0)
        {
            throw new ArgumentException(StringTable.jau(23417));
        }
        if (startAngle < 0.0 || startAngle > 360.0 || endAngle < 0.0 || endAngle > 360.0)
        {
            throw new ArgumentException(StringTable.jau(23370));
        }
        PolylineDrawer drawer = new PolylineDrawer(graphics, pen);
       Point3D point;
       point = default(Point3D);
       MAngle angle = startAngle;
       point.X = center.X + angle.DeltaX * radius;
       point.Y = center.Y + angle.DeltaY * radius;
       point.Z = center.Z;
       // Local-to-world transform first, projection second; swapping the two calls would project
       // local coordinates and then move them in surface space.
       transform.TransformPoint3DInPlace(ref point);
       projector.ApplyTransform(ref point);
       drawer.AddPoint(ref point);
       angle += 3.0;
       MAngle stop = endAngle + (endAngle <= startAngle ? 360.0 : 0.0);
        while (angle < stop)
        {
           point.X = center.X + angle.DeltaX * radius;
           point.Y = center.Y + angle.DeltaY * radius;
           point.Z = center.Z;
           transform.TransformPoint3DInPlace(ref point);
           projector.ApplyTransform(ref point);
           drawer.AddPoint(ref point);
           angle += 3.0;
        }
       angle = endAngle;
       point.X = center.X + angle.DeltaX * radius;
       point.Y = center.Y + angle.DeltaY * radius;
       point.Z = center.Z;
       transform.TransformPoint3DInPlace(ref point);
       projector.ApplyTransform(ref point);
       drawer.AddPoint(ref point);
       drawer.EndPolyline(false);
    }

    /// <summary>
    /// Draws a three-axis gizmo at surface point (x, y). A rotation built from the camera's
    /// Rotation Z, Y and X angles turns each axis of the given length, and an arrow-capped line
    /// runs from the origin to each rotated tip. Tip Y is subtracted because surface Y grows
    /// downward, so a positive rotated Y points up on screen. Labels are centred 12 units past each
    /// tip; swapLabels swaps the labels of the first two axes and leaves the third alone.
    /// </summary>
    public void DrawAxisGizmo(Color color, int x, int y, double length, bool swapLabels)
    {
        if (axisFont == null)
        {
           axisFont = new Font(StringTable.jau(23380), 12f, GraphicsUnit.Point);
        }
        Matrix4 rotation = new Matrix4();
        MAngle angle = new MAngle(projector.Rotation.Z);
        rotation.SetRotation(ref angle, 0.0, 0.0, 1.0);
        angle = new MAngle(projector.Rotation.Y);
        rotation.SetRotation(ref angle, 0.0, 1.0, 0.0);
        angle = new MAngle(projector.Rotation.X);
        rotation.SetRotation(ref angle, 1.0, 0.0, 0.0);
        // The pen, arrow cap, brush and format are disposed at the end of each call; only the font
        // lives on between calls.
        using (Pen pen = new Pen(color, 2f))
        {
            using (AdjustableArrowCap cap = new AdjustableArrowCap(4f, 4f, true))
            {
                // CustomEndCap puts the arrowhead at the end point of each line, which is the
                // rotated tip, since every line is drawn from the origin outward.
                pen.CustomEndCap = cap;
                using (SolidBrush brush = new SolidBrush(color))
                {
                    using (StringFormat format = new StringFormat())
                    {
                        format.Alignment = StringAlignment.Center;
                        format.LineAlignment = StringAlignment.Center;
                        // TransformXYZ gives the rotated end of an axis of the given length. Its X
                        // is added to x and its Y subtracted from y to turn it into surface
                        // coordinates.
                        Point3D tip = rotation.TransformXYZ(length, 0.0, 0.0);
                       DrawLineXY(pen, x, y, x + tip.X, y - tip.Y);
                        // length + 12 places the label a fixed 12 units past the arrowhead along
                        // the same rotated axis; for length 50 that is at 62.
                        tip = rotation.TransformXYZ(length + 12.0, 0.0, 0.0);
                       Graphics.DrawString(swapLabels ? StringTable.jau(23334) : StringTable.jau(23328), axisFont, brush, (float)(x + tip.X), (float)(y - tip.Y), format);
                        tip = rotation.TransformXYZ(0.0, length, 0.0);
                       DrawLineXY(pen, x, y, x + tip.X, y - tip.Y);
                        tip = rotation.TransformXYZ(0.0, length + 12.0, 0.0);
                       Graphics.DrawString(swapLabels ? StringTable.jau(23328) : StringTable.jau(23334), axisFont, brush, (float)(x + tip.X), (float)(y - tip.Y), format);
                        tip = rotation.TransformXYZ(0.0, 0.0, length);
                       DrawLineXY(pen, x, y, x + tip.X, y - tip.Y);
                        tip = rotation.TransformXYZ(0.0, 0.0, length + 12.0);
                       Graphics.DrawString(StringTable.jau(23332), axisFont, brush, (float)(x + tip.X), (float)(y - tip.Y), format);
                    }
                }
            }
        }
    }

    public void DrawSectorXY(Pen pen, double x, double y, double radiusX, double radiusY, ref MAngle startAngle, ref MAngle endAngle, ref MAngle rotation)
    {
       DrawSectorCore(pen, x, y, 0.0, radiusX, radiusY, ref startAngle, ref endAngle, ref rotation);
    }

    public void DrawSectorAt(Pen pen, ref Point2D center, double radiusX, double radiusY, ref MAngle startAngle, ref MAngle endAngle, ref MAngle rotation)
    {
       DrawSectorCore(pen, center.X, center.Y, 0.0, radiusX, radiusY, ref startAngle, ref endAngle, ref rotation);
    }

    /// <summary>
    /// Draws an elliptical arc. A matrix from SetScale(radiusX, radiusY), SetRotation about Z and
    /// SetTranslation carries each angle's (DeltaX, DeltaY) sample into place; the result is
    /// projected and added to a PolylineDrawer. Samples are taken every 3 degrees, an end not after
    /// the start adds 360 to the stop, and the exact end sample comes last. A radius of zero or
    /// less, or an angle outside 0–360, throws ArgumentException.
    /// </summary>
    public void DrawSectorCore(Pen pen, double x, double y, double z, double radiusX, double radiusY, ref MAngle startAngle, ref MAngle endAngle, ref MAngle rotation)
    {
        if (radiusX <= 0.0 || radiusY <= 0.0)
        {
            throw new ArgumentException(StringTable.jau(23338));
        }
        if (startAngle < 0.0 || startAngle > 360.0 || endAngle < 0.0 || endAngle > 360.0)
        {
            throw new ArgumentException(StringTable.jau(23359));
        }
        Matrix4 matrix = new Matrix4();
       matrix.SetScale(radiusX, radiusY, 1.0);
       matrix.SetRotation(ref rotation, 0.0, 0.0, 1.0);
       matrix.SetTranslation(x, y, z);
        PolylineDrawer drawer = new PolylineDrawer(graphics, pen);
       Point3D point;
       point = default(Point3D);
       // Samples are built from DeltaX and DeltaY alone at Z = 0; the matrix supplies the radii,
       // the turn and the centre, including its z.
       MAngle angle = startAngle;
       point.X = angle.DeltaX;
       point.Y = angle.DeltaY;
       point.Z = 0.0;
       matrix.TransformPoint3DInPlace(ref point);
       projector.ApplyTransform(ref point);
       drawer.AddPoint(ref point);
       MAngle stop = endAngle + (endAngle <= startAngle ? 360.0 : 0.0);
        while (angle < stop)
        {
           point.X = angle.DeltaX;
           point.Y = angle.DeltaY;
           point.Z = 0.0;
           matrix.TransformPoint3DInPlace(ref point);
           projector.ApplyTransform(ref point);
           drawer.AddPoint(ref point);
           angle += 3.0;
        }
       angle = endAngle;
       point.X = angle.DeltaX;
       point.Y = angle.DeltaY;
       point.Z = 0.0;
       matrix.TransformPoint3DInPlace(ref point);
       projector.ApplyTransform(ref point);
       drawer.AddPoint(ref point);
       drawer.EndPolyline(false);
    }

    public void DrawSectorAt3D(Pen pen, ref Point3D center, double radiusX, double radiusY, ref MAngle startAngle, ref MAngle endAngle, ref MAngle rotation)
    {
       DrawSectorCore(pen, center.X, center.Y, center.Z, radiusX, radiusY, ref startAngle, ref endAngle, ref rotation);
    }

    /// <summary>
    /// Draws the same elliptical arc as DrawSectorCore, but the ellipse matrix is multiplied by
    /// transform, so one matrix carries each sample from its unit form into the transform's space
    /// before projection.
    /// </summary>
    public void DrawSectorTransformed(Pen pen, ref Point3D center, double radiusX, double radiusY, ref MAngle startAngle, ref MAngle endAngle, ref MAngle rotation, Matrix4 transform)
    {
        Matrix4 matrix;
        matrix = new Matrix4();
       matrix.SetScale(radiusX, radiusY, 1.0);
       matrix.SetRotation(ref rotation, 0.0, 0.0, 1.0);
       matrix.SetTranslationVector(ref center);
       // Multiply folds transform into matrix, so the loop below needs one TransformPoint3DInPlace
       // per sample instead of two.
       matrix.Multiply(transform);
        PolylineDrawer drawer = new PolylineDrawer(graphics, pen);
       Point3D point;
       point = default(Point3D);
       MAngle angle = startAngle;
       point.X = angle.DeltaX;
       point.Y = angle.DeltaY;
       point.Z = 0.0;
       matrix.TransformPoint3DInPlace(ref point);
       projector.ApplyTransform(ref point);
       drawer.AddPoint(ref point);
       angle += 3.0;
       MAngle stop = endAngle + (endAngle <= startAngle ? 360.0 : 0.0);
        while (angle < stop)
        {
           point.X = angle.DeltaX;
           point.Y = angle.DeltaY;
           point.Z = 0.0;
           matrix.TransformPoint3DInPlace(ref point);
           projector.ApplyTransform(ref point);
           drawer.AddPoint(ref point);
           angle += 3.0;
        }
       angle = endAngle;
       point.X = angle.DeltaX;
       point.Y = angle.DeltaY;
       point.Z = 0.0;
       matrix.TransformPoint3DInPlace(ref point);
       projector.ApplyTransform(ref point);
       drawer.AddPoint(ref point);
       drawer.EndPolyline(false);
    }

    /// <summary>
    /// Static GL full circle: a line strip from A0 to A360 at Z = 0, drawn by DrawArcGLCore with
    /// the camera offset applied.
    /// </summary>
    public static void DrawCircleGL(CameraBase camera, double x, double y, double radius)
    {
       DrawArcGLCore(camera, x, y, 0.0, radius, ref MAngle.A0, ref MAngle.A360);
    }

    public static void DrawCircleGLAt(CameraBase camera, ref Point2D center, double radius)
    {
       DrawArcGLCore(camera, center.X, center.Y, 0.0, radius, ref MAngle.A0, ref MAngle.A360);
    }

    public static void DrawCircleGLXYZ(CameraBase camera, double x, double y, double z, double radius)
    {
       DrawArcGLCore(camera, x, y, z, radius, ref MAngle.A0, ref MAngle.A360);
    }

    public static void DrawCircleGLAt3D(CameraBase camera, ref Point3D center, double radius)
    {
       DrawArcGLCore(camera, center.X, center.Y, center.Z, radius, ref MAngle.A0, ref MAngle.A360);
    }

    public static void DrawCircleGLTransformed(CameraBase camera, ref Point3D center, double radius, Matrix4 transform)
    {
       DrawArcGLTransformed(camera, ref center, radius, ref MAngle.A0, ref MAngle.A360, transform);
    }

    public static void DrawArcGLXY(CameraBase camera, double x, double y, double radius, MAngle startAngle, MAngle endAngle)
    {
       DrawArcGLCore(camera, x, y, 0.0, radius, ref startAngle, ref endAngle);
    }

    public static void DrawArcGLAt(CameraBase camera, ref Point2D center, double radius, ref MAngle startAngle, ref MAngle endAngle)
    {
       DrawArcGLCore(camera, center.X, center.Y, 0.0, radius, ref startAngle, ref endAngle);
    }

    /// <summary>
    /// Emits an arc as a GL line strip inside its own GL.Begin/GL.End, so it must not be called
    /// while another Begin block is open. The camera Offset is subtracted from the centre once;
    /// vertices then go straight to GL.Vertex3 in offset-relative coordinates, and the GL matrices
    /// in effect do the rest. Sampling is as in DrawArcCore: every 3 degrees from startAngle, the
    /// exact endAngle vertex last, and a 360 wrap when the end is not after the start. A bad radius
    /// or angle throws before GL.Begin, so no Begin block is left open.
    /// </summary>
    public static void DrawArcGLCore(CameraBase camera, double x, double y, double z, double radius, ref MAngle startAngle, ref MAngle endAngle)
    {
        if (radius <= 0.0)
        {
            throw new ArgumentException(StringTable.jau(23309));
        }
        if (startAngle < 0.0 || startAngle > 360.0 || endAngle < 0.0 || endAngle > 360.0)
        {
            throw new ArgumentException(StringTable.jau(23320));
        }
        // Subtracting the offset once from the centre is enough, because every vertex is the
        // centre plus a radius offset. Centre (1000, 500, 0) with camera offset (990, 500, 0)
        // becomes (10, 0, 0).
        x -= camera.Offset.X;
        y -= camera.Offset.Y;
        z -= camera.Offset.Z;
        // Line strip joins the vertices in order without closing, so a partial arc stays open; a
        // full circle ends on the vertex it started from.
        GL.Begin(BeginMode.LineStrip);
        MAngle angle = startAngle;
        GL.Vertex3(x + angle.DeltaX * radius, y + angle.DeltaY * radius, z);
        angle += 3.0;
        MAngle stop = endAngle + (endAngle <= startAngle ? 360.0 : 0.0);
        while (angle < stop)
        {
            GL.Vertex3(x + angle.DeltaX * radius, y + angle.DeltaY * radius, z);
            angle += 3.0;
        }
        // The closing vertex uses endAngle itself, so the strip ends exactly on the requested
        // angle even when the 3-degree steps miss it.
        angle = endAngle;
        GL.Vertex3(x + angle.DeltaX * radius, y + angle.DeltaY * radius, z);
        GL.End();
    }

    public static void DrawArcGLAt3D(CameraBase camera, ref Point3D center, double radius, ref MAngle startAngle, ref MAngle endAngle)
    {
       DrawArcGLCore(camera, center.X, center.Y, center.Z, radius, ref startAngle, ref endAngle);
    }

    /// <summary>
    /// Transformed GL arc. Each sample is handed with transform to the camera's EmitVertexStackXYZ,
    /// which emits the vertex; no Offset is subtracted in this method. It has the same radius and
    /// angle checks as DrawArcGLCore, both before GL.Begin.
    /// </summary>
    public static void DrawArcGLTransformed(CameraBase camera, ref Point3D center, double radius, ref MAngle startAngle, ref MAngle endAngle, Matrix4 transform)
    {
        if (radius <= 0.0)
        {
            throw new ArgumentException(StringTable.jau(23309));
        }
        if (startAngle < 0.0 || startAngle > 360.0 || endAngle < 0.0 || endAngle > 360.0)
        {
            throw new ArgumentException(StringTable.jau(23320));
        }
        GL.Begin(BeginMode.LineStrip);
        MAngle angle = startAngle;
        camera.EmitVertexStackXYZ(center.X + angle.DeltaX * radius, center.Y + angle.DeltaY * radius, center.Z, transform);
        angle += 3.0;
        MAngle stop = endAngle + (endAngle <= startAngle ? 360.0 : 0.0);
        while (angle < stop)
        {
            camera.EmitVertexStackXYZ(center.X + angle.DeltaX * radius, center.Y + angle.DeltaY * radius, center.Z, transform);
            angle += 3.0;
        }
        angle = endAngle;
        camera.EmitVertexStackXYZ(center.X + angle.DeltaX * radius, center.Y + angle.DeltaY * radius, center.Z, transform);
        GL.End();
    }

    /// <summary>
    /// Instance GL circle: the same as DrawCircleGL with this renderer's camera.
    /// </summary>
    public void DrawCircleGLInstanceXY(double x, double y, double radius)
    {
       DrawArcGLCore(projector, x, y, 0.0, radius, ref MAngle.A0, ref MAngle.A360);
    }

    public void DrawCircleGLInstanceAt(ref Point2D center, double radius)
    {
       DrawArcGLCore(projector, center.X, center.Y, 0.0, radius, ref MAngle.A0, ref MAngle.A360);
    }

    public void DrawCircleGLInstanceXYZ(double x, double y, double z, double radius)
    {
       DrawArcGLCore(projector, x, y, z, radius, ref MAngle.A0, ref MAngle.A360);
    }

    public void DrawCircleGLInstanceAt3D(ref Point3D center, double radius)
    {
       DrawArcGLCore(projector, center.X, center.Y, center.Z, radius, ref MAngle.A0, ref MAngle.A360);
    }

    public void DrawCircleGLInstanceTransformed(ref Point3D center, double radius, Matrix4 transform)
    {
       DrawArcGLTransformed(projector, ref center, radius, ref MAngle.A0, ref MAngle.A360, transform);
    }

    /// <summary>
    /// The instance arc overloads pass this renderer's camera to DrawArcGLCore and change nothing
    /// else.
    /// </summary>
    public void DrawArcGLInstanceXY(double x, double y, double radius, ref MAngle startAngle, ref MAngle endAngle)
    {
       DrawArcGLCore(projector, x, y, 0.0, radius, ref startAngle, ref endAngle);
    }

    public void DrawArcGLInstanceAt(ref Point2D center, double radius, ref MAngle startAngle, ref MAngle endAngle)
    {
       DrawArcGLCore(projector, center.X, center.Y, 0.0, radius, ref startAngle, ref endAngle);
    }

    public void DrawArcGLInstanceXYZ(double x, double y, double z, double radius, ref MAngle startAngle, ref MAngle endAngle)
    {
       DrawArcGLCore(projector, x, y, z, radius, ref startAngle, ref endAngle);
    }

    public void DrawArcGLInstanceAt3D(ref Point3D center, double radius, ref MAngle startAngle, ref MAngle endAngle)
    {
       DrawArcGLCore(projector, center.X, center.Y, center.Z, radius, ref startAngle, ref endAngle);
    }

    public void DrawArcGLInstanceTransformed(ref Point3D center, double radius, ref MAngle startAngle, ref MAngle endAngle, Matrix4 transform)
    {
       DrawArcGLTransformed(projector, ref center, radius, ref startAngle, ref endAngle, transform);
    }

    /// <summary>
    /// Draws an orientation badge into a size × size viewport at (x, y): a ring of radius 0.9 and a
    /// four-vertex arrow, outlined and filled, turned by the camera's Rotation. It saves the
    /// viewport, both matrices and the line width, draws with identity matrices plus the rotation,
    /// and then restores all of them.
    /// </summary>
    public static void DrawViewportGizmo(int x, int y, int size, CameraBase camera)
    {
        int[] viewport = new int[4];
        // Reads the viewport first so the last line can put it back after the gizmo's own square
        // viewport.
        GL.GetInteger(GetPName.Viewport, viewport);
        GL.MatrixMode(MatrixMode.Modelview);
        // Both matrix stacks are pushed before any change. The pops near the end must stay in
        // reverse order, projection then modelview, with the matching matrix mode selected for
        // each.
        GL.PushMatrix();
        GL.MatrixMode(MatrixMode.Projection);
        GL.PushMatrix();
        // Shrinking the viewport maps the -1 to 1 device range onto the size × size square, so the
        // 0.9 radius nearly fills it.
        GL.Viewport(x, y, size, size);
        GL.MatrixMode(MatrixMode.Modelview);
        GL.LoadIdentity();
        GL.MatrixMode(MatrixMode.Projection);
        GL.LoadIdentity();
        Point3D rotation = camera.Rotation;
        // The rotations go onto the projection matrix, which is now identity, so the badge is
        // turned by the camera's X, Y and Z angles in call order. As always in fixed-function GL,
        // a vertex is turned by the last call first.
        GL.Rotate(rotation.X, 1.0, 0.0, 0.0);
        GL.Rotate(rotation.Y, 0.0, 1.0, 0.0);
        GL.Rotate(rotation.Z, 0.0, 0.0, 1.0);
        float lineWidth;
        // Saves the current line width so the 2-pixel width used for the badge can be put back at
        // the end.
        GL.GetFloat(GetPName.LineWidth, out lineWidth);
        GL.LineWidth(2f);
        GL.Enable(EnableCap.LineSmooth);
        GL.Begin(BeginMode.LineStrip);
        // Steps of 10 degrees from 0 through 360 give 37 vertices; the last repeats the first,
        // which closes the ring within a line strip.
        for (MAngle angle = new MAngle(0.0); angle <= 360.0; angle += 10.0)
        {
            GL.Vertex2(angle.DeltaX * 0.9, angle.DeltaY * 0.9);
        }
        GL.End();
        // The same four vertices are drawn first as a closed outline and then as a filled polygon.
        GL.Begin(BeginMode.LineLoop);
        GL.Vertex2(0.0, 0.9);
        GL.Vertex2(-0.51, -0.74);
        GL.Vertex2(0.0, -0.4);
        GL.Vertex2(0.51, -0.74);
        GL.End();
        GL.Begin(BeginMode.Polygon);
        GL.Vertex2(0.0, 0.9);
        GL.Vertex2(-0.51, -0.74);
        GL.Vertex2(0.0, -0.4);
        GL.Vertex2(0.51, -0.74);
        GL.End();
        GL.Disable(EnableCap.LineSmooth);
        // Restores the saved line width before the matrices and viewport, so later lines use the
        // caller's width again.
        GL.LineWidth(lineWidth);
        GL.MatrixMode(MatrixMode.Projection);
        GL.PopMatrix();
        GL.MatrixMode(MatrixMode.Modelview);
        GL.PopMatrix();
        // Puts back the viewport read at the start; without this, all later drawing would be
        // squeezed into the badge square.
        GL.Viewport(viewport[0], viewport[1], viewport[2], viewport[3]);
    }

    public static void DrawSectorGLXYZ(CameraBase camera, double x, double y, double radiusX, double radiusY, ref MAngle startAngle, ref MAngle endAngle, ref MAngle rotation)
    {
       DrawSectorGLCore(camera, x, y, 0.0, radiusX, radiusY, ref startAngle, ref endAngle, ref rotation);
    }

    public static void DrawSectorGLAt(CameraBase camera, ref Point2D center, double radiusX, double radiusY, ref MAngle startAngle, ref MAngle endAngle, ref MAngle rotation)
    {
       DrawSectorGLCore(camera, center.X, center.Y, 0.0, radiusX, radiusY, ref startAngle, ref endAngle, ref rotation);
    }

    /// <summary>
    /// Draws an elliptical arc in GL by building the shape in the modelview matrix. After a push,
    /// it translates to the centre minus the camera Offset, rotates by rotation's degrees about Z
    /// and scales by the radii; it then emits (DeltaX, DeltaY) samples every 3 degrees as a line
    /// strip and pops the matrix. GL applies the last of these first, so with radiusX 4 and radiusY
    /// 2 a sample (a, b) becomes (4a, 2b), is then turned, then moved. The radii must be positive
    /// and the angles within 0–360.
    /// </summary>
    public static void DrawSectorGLCore(CameraBase camera, double x, double y, double z, double radiusX, double radiusY, ref MAngle startAngle, ref MAngle endAngle, ref MAngle rotation)
    {
        if (radiusX <= 0.0 || radiusY <= 0.0)
        {
            throw new ArgumentException(StringTable.jau(23268));
        }
        if (startAngle < 0.0 || startAngle > 360.0 || endAngle < 0.0 || endAngle > 360.0)
        {
            throw new ArgumentException(StringTable.jau(23291));
        }
        // Selecting the modelview stack before the push makes the pop below restore the same
        // matrix that is changed here.
        GL.MatrixMode(MatrixMode.Modelview);
        GL.PushMatrix();
        GL.Translate(x - camera.Offset.X, y - camera.Offset.Y, z - camera.Offset.Z);
        MAngle angle = rotation;
        // Degree gives rotation in degrees, the unit GL.Rotate expects.
        GL.Rotate(angle.Degree, 0.0, 0.0, 1.0);
        GL.Scale(radiusX, radiusY, 1.0);
        GL.Begin(BeginMode.LineStrip);
       angle = startAngle;
        GL.Vertex2(angle.DeltaX, angle.DeltaY);
        angle += 3.0;
        MAngle stop = endAngle + (endAngle <= startAngle ? 360.0 : 0.0);
        while (angle < stop)
        {
            GL.Vertex2(angle.DeltaX, angle.DeltaY);
            angle += 3.0;
        }
       angle = endAngle;
        GL.Vertex2(angle.DeltaX, angle.DeltaY);
        GL.End();
        GL.PopMatrix();
    }

    public static void DrawSectorGLAt3D(CameraBase camera, ref Point3D center, double radiusX, double radiusY, ref MAngle startAngle, ref MAngle endAngle, ref MAngle rotation)
    {
       DrawSectorGLCore(camera, center.X, center.Y, center.Z, radiusX, radiusY, ref startAngle, ref endAngle, ref rotation);
    }

    /// <summary>
    /// Transformed GL ellipse. The scale, rotation and translation matrix is multiplied by
    /// transform, and each sample goes to EmitVertexStackVec with that combined matrix. No GL
    /// matrix is pushed and no Offset is applied in this method.
    /// </summary>
    public static void DrawSectorGLTransformed(CameraBase camera, ref Point3D center, double radiusX, double radiusY, ref MAngle startAngle, ref MAngle endAngle, ref MAngle rotation, Matrix4 transform)
    {
        Matrix4 matrix = new Matrix4();
       matrix.SetScale(radiusX, radiusY, 1.0);
       matrix.SetRotation(ref rotation, 0.0, 0.0, 1.0);
       matrix.SetTranslationVector(ref center);
       matrix.Multiply(transform);
       GL.Begin(BeginMode.LineStrip);
        Point3D point = default(Point3D);
        MAngle angle = startAngle;
        point.X = angle.DeltaX;
        point.Y = angle.DeltaY;
        point.Z = 0.0;
        // The combined matrix goes with every vertex, so the camera's emit method, not the GL
        // modelview stack, places the ellipse.
        camera.EmitVertexStackVec(point, matrix);
        angle += 3.0;
        MAngle stop = endAngle + (endAngle <= startAngle ? 360.0 : 0.0);
        while (angle < stop)
        {
            point.X = angle.DeltaX;
            point.Y = angle.DeltaY;
            point.Z = 0.0;
            camera.EmitVertexStackVec(point, matrix);
            angle += 3.0;
        }
        angle = endAngle;
        point.X = angle.DeltaX;
        point.Y = angle.DeltaY;
        point.Z = 0.0;
        camera.EmitVertexStackVec(point, matrix);
        GL.End();
    }

    /// <summary>
    /// Instance sector overloads hand this renderer's camera to the static GL sector methods; the
    /// angles arrive by value here and are passed on by ref.
    /// </summary>
    public void DrawSectorGLInstanceXY(double x, double y, double radiusX, double radiusY, MAngle startAngle, MAngle endAngle, MAngle rotation)
    {
       DrawSectorGLCore(projector, x, y, 0.0, radiusX, radiusY, ref startAngle, ref endAngle, ref rotation);
    }

    public void DrawSectorGLInstanceAt(ref Point2D center, double radiusX, double radiusY, ref MAngle startAngle, ref MAngle endAngle, ref MAngle rotation)
    {
       DrawSectorGLCore(projector, center.X, center.Y, 0.0, radiusX, radiusY, ref startAngle, ref endAngle, ref rotation);
    }

    public void DrawSectorGLInstanceXYZ(double x, double y, double z, double radiusX, double radiusY, ref MAngle startAngle, ref MAngle endAngle, ref MAngle rotation)
    {
       DrawSectorGLCore(projector, x, y, z, radiusX, radiusY, ref startAngle, ref endAngle, ref rotation);
    }

    public void DrawSectorGLInstanceAt3D(ref Point3D center, double radiusX, double radiusY, ref MAngle startAngle, ref MAngle endAngle, ref MAngle rotation)
    {
       DrawSectorGLCore(projector, center.X, center.Y, center.Z, radiusX, radiusY, ref startAngle, ref endAngle, ref rotation);
    }

    public void DrawSectorGLInstanceTransformed(ref Point3D center, double radiusX, double radiusY, ref MAngle startAngle, ref MAngle endAngle, ref MAngle rotation, Matrix4 transform)
    {
       DrawSectorGLTransformed(projector, ref center, radiusX, radiusY, ref startAngle, ref endAngle, ref rotation, transform);
    }

    /// <summary>
    /// Each GL line method emits exactly two vertices between GL.Begin(Lines) and GL.End and leaves
    /// vertex conversion to the camera's Emit methods, so it needs the same open-block rules as the
    /// arc methods.
    /// </summary>
    public static void DrawLineGL(CameraBase camera, double x1, double y1, double x2, double y2)
    {
        GL.Begin(BeginMode.Lines);
       camera.EmitVertex2(x1, y1);
       camera.EmitVertex2(x2, y2);
        GL.End();
    }

    public static void DrawLineGLAt(CameraBase camera, ref Point2D from, ref Point2D to)
    {
        GL.Begin(BeginMode.Lines);
       camera.EmitVertexXY(ref from);
       camera.EmitVertexXY(ref to);
        GL.End();
    }

    public static void DrawLineGL3D(CameraBase camera, double x1, double y1, double z1, double x2, double y2, double z2)
    {
        GL.Begin(BeginMode.Lines);
       camera.EmitVertex3(x1, y1, z1);
       camera.EmitVertex3(x2, y2, z2);
        GL.End();
    }

    public static void DrawLineGLAt3D(CameraBase camera, ref Point3D from, ref Point3D to)
    {
        GL.Begin(BeginMode.Lines);
       camera.EmitVertexVec(ref from);
       camera.EmitVertexVec(ref to);
        GL.End();
    }

    /// <summary>
    /// A box is drawn as the single segment from Min to Max, not as an outline.
    /// </summary>
    public static void DrawEdgeGL(CameraBase camera, Box2D box)
    {
        GL.Begin(BeginMode.Lines);
       camera.EmitVertexXY(ref box.Min);
       camera.EmitVertexXY(ref box.Max);
        GL.End();
    }

    public static void DrawEdgeGL3D(CameraBase camera, Box3D box)
    {
        GL.Begin(BeginMode.Lines);
       camera.EmitVertexVec(ref box.Min);
       camera.EmitVertexVec(ref box.Max);
        GL.End();
    }

    /// <summary>
    /// Both corners go through EmitVertexStackVec with transform, so the edge is placed in the
    /// transform's space.
    /// </summary>
    public static void DrawEdgeGLTransformed(CameraBase camera, Box3D box, Matrix4 transform)
    {
        GL.Begin(BeginMode.Lines);
       camera.EmitVertexStackVec(box.Min, transform);
       camera.EmitVertexStackVec(box.Max, transform);
        GL.End();
    }

    /// <summary>
    /// Instance line and edge methods match the static ones but emit through this renderer's
    /// camera.
    /// </summary>
    public void DrawLineGLInstanceXY(double x1, double y1, double x2, double y2)
    {
        GL.Begin(BeginMode.Lines);
       projector.EmitVertex2(x1, y1);
       projector.EmitVertex2(x2, y2);
        GL.End();
    }

    public void DrawLineGLInstanceAt(ref Point2D from, ref Point2D to)
    {
        GL.Begin(BeginMode.Lines);
       projector.EmitVertexXY(ref from);
       projector.EmitVertexXY(ref to);
        GL.End();
    }

    public void DrawLineGLInstanceXYZ(double x1, double y1, double z1, double x2, double y2, double z2)
    {
        GL.Begin(BeginMode.Lines);
       projector.EmitVertex3(x1, y1, z1);
       projector.EmitVertex3(x2, y2, z2);
        GL.End();
    }

    public void DrawLineGLInstanceAt3D(ref Point3D from, ref Point3D to)
    {
        GL.Begin(BeginMode.Lines);
       projector.EmitVertexVec(ref from);
       projector.EmitVertexVec(ref to);
        GL.End();
    }

    public void DrawEdgeGLInstance(Box2D box)
    {
        GL.Begin(BeginMode.Lines);
       projector.EmitVertexXY(ref box.Min);
       projector.EmitVertexXY(ref box.Max);
        GL.End();
    }

    public void DrawEdgeGLInstance3D(Box3D box)
    {
        GL.Begin(BeginMode.Lines);
       projector.EmitVertexVec(ref box.Min);
       projector.EmitVertexVec(ref box.Max);
        GL.End();
    }

    public void DrawEdgeGLInstanceTransformed(Box3D box, Matrix4 transform)
    {
        GL.Begin(BeginMode.Lines);
       projector.EmitVertexStackVec(box.Min, transform);
       projector.EmitVertexStackVec(box.Max, transform);
        GL.End();
    }

    /// <summary>
    /// Static square marker on the Z = 0 plane; see DrawSquareMarkerCore.
    /// </summary>
    public static void DrawSquareMarkerXY(CameraBase camera, double x, double y, int size)
    {
        Point3D point = new Point3D(x, y, 0.0);
       DrawSquareMarkerCore(camera, ref point, size);
    }

    public static void DrawSquareMarkerAt(CameraBase camera, ref Point2D position, int size)
    {
        // Point2D converts to Point3D implicitly here so the Core method can take a single point
        // type.
        Point3D point = position;
       DrawSquareMarkerCore(camera, ref point, size);
    }

    public static void DrawSquareMarkerXYZ(CameraBase camera, double x, double y, double z, int size)
    {
        Point3D point = new Point3D(x, y, z);
       DrawSquareMarkerCore(camera, ref point, size);
    }

    /// <summary>
    /// Places a fixed-size pixel bitmap at a world point. The camera Offset is subtracted,
    /// GL.RasterPos3 sets the raster position through the current matrices, and GL.Bitmap draws the
    /// table chosen by size. Size 11 or more uses the 16-wide, 11-row table, 7 to 10 the 8×7 one,
    /// and anything smaller, zero and negative included, the 8×5 one; size 9 therefore draws the
    /// 7-row marker.
    /// </summary>
    public static void DrawSquareMarkerCore(CameraBase camera, ref Point3D point, int size)
    {
        double x = point.X - camera.Offset.X;
        double y = point.Y - camera.Offset.Y;
        double z = point.Z - camera.Offset.Z;
        // The raster position comes from the current modelview and projection, so the bitmap lands
        // where a vertex at that point would.
        GL.RasterPos3(x, y, z);
        // The x and y origins of 5, 3 and 2 are half the row counts 11, 7 and 5 rounded down, so
        // the bitmap is centred on the raster position. The zero move values leave the raster
        // position where it was.
        if (size >= 11)
        {
             GL.Bitmap(16, 11, 5f, 5f, 0f, 0f, squareMarkerLarge);
        }
        else if (size >= 7)
        {
             GL.Bitmap(8, 7, 3f, 3f, 0f, 0f, squareMarkerMedium);
        }
        else
        {
             GL.Bitmap(8, 5, 2f, 2f, 0f, 0f, squareMarkerSmall);
        }
    }

    public static void DrawDiamondMarkerXY(CameraBase camera, double x, double y, int size)
    {
        Point3D point;
        point = new Point3D(x, y, 0.0);
       DrawDiamondMarkerCore(camera, ref point, size);
    }

    public static void DrawDiamondMarkerAt(CameraBase camera, ref Point2D position, int size)
    {
        Point3D point = position;
       DrawDiamondMarkerCore(camera, ref point, size);
    }

    public static void DrawDiamondMarkerXYZ(CameraBase camera, double x, double y, double z, int size)
    {
        Point3D point = new Point3D(x, y, z);
       DrawDiamondMarkerCore(camera, ref point, size);
    }

    /// <summary>
    /// Same placement and size thresholds as DrawSquareMarkerCore, drawing the diamond tables
    /// instead.
    /// </summary>
    public static void DrawDiamondMarkerCore(CameraBase camera, ref Point3D point, int size)
    {
        double x = point.X - camera.Offset.X;
        double y = point.Y - camera.Offset.Y;
        double z = point.Z - camera.Offset.Z;
        GL.RasterPos3(x, y, z);
        if (size >= 11)
        {
            GL.Bitmap(16, 11, 5f, 5f, 0f, 0f, diamondMarkerLarge);
        }
        else if (size >= 7)
        {
             GL.Bitmap(8, 7, 3f, 3f, 0f, 0f, diamondMarkerMedium);
        }
        else
        {
             GL.Bitmap(8, 5, 2f, 2f, 0f, 0f, diamondMarkerSmall);
        }
    }

    public static void DrawFilledSquareMarkerXY(CameraBase camera, double x, double y, int size)
    {
        Point3D point;
        point = new Point3D(x, y, 0.0);
       DrawFilledSquareMarkerCore(camera, ref point, size);
    }

    public static void DrawFilledSquareMarkerAt(CameraBase camera, ref Point2D position, int size)
    {
        Point3D point = position;
       DrawFilledSquareMarkerCore(camera, ref point, size);
    }

    public static void DrawFilledSquareMarkerXYZ(CameraBase camera, double x, double y, double z, int size)
    {
        Point3D point = new Point3D(x, y, z);
       DrawFilledSquareMarkerCore(camera, ref point, size);
    }

    /// <summary>
    /// Same placement and size thresholds as DrawSquareMarkerCore, drawing the filled-square
    /// tables.
    /// </summary>
    public static void DrawFilledSquareMarkerCore(CameraBase camera, ref Point3D point, int size)
    {
        double x = point.X - camera.Offset.X;
        double y = point.Y - camera.Offset.Y;
        double z = point.Z - camera.Offset.Z;
        GL.RasterPos3(x, y, z);
        if (size >= 11)
        {
             GL.Bitmap(16, 11, 5f, 5f, 0f, 0f, filledSquareMarkerLarge);
        }
        else if (size >= 7)
        {
            GL.Bitmap(8, 7, 3f, 3f, 0f, 0f, filledSquareMarkerMedium);
        }
        else
        {
            GL.Bitmap(8, 5, 2f, 2f, 0f, 0f, filledSquareMarkerSmall);
        }
    }

    public static void DrawFilledDiamondMarkerXY(CameraBase camera, double x, double y, int size)
    {
        Point3D point;
        point = new Point3D(x, y, 0.0);
       DrawFilledDiamondMarkerCore(camera, ref point, size);
    }

    public static void DrawFilledDiamondMarkerAt(CameraBase camera, ref Point2D position, int size)
    {
        Point3D point = position;
       DrawFilledDiamondMarkerCore(camera, ref point, size);
    }

    public static void DrawFilledDiamondMarkerXYZ(CameraBase camera, double x, double y, double z, int size)
    {
        Point3D point = new Point3D(x, y, z);
       DrawFilledDiamondMarkerCore(camera, ref point, size);
    }

    /// <summary>
    /// Same placement and size thresholds as DrawSquareMarkerCore, drawing the filled-diamond
    /// tables.
    /// </summary>
    public static void DrawFilledDiamondMarkerCore(CameraBase camera, ref Point3D point, int size)
    {
        double x = point.X - camera.Offset.X;
        double y = point.Y - camera.Offset.Y;
        double z = point.Z - camera.Offset.Z;
        GL.RasterPos3(x, y, z);
        if (size >= 11)
        {
            GL.Bitmap(16, 11, 5f, 5f, 0f, 0f, filledDiamondMarkerLarge);
        }
        else if (size >= 7)
        {
            GL.Bitmap(8, 7, 3f, 3f, 0f, 0f, filledDiamondMarkerMedium);
        }
        else
        {
            GL.Bitmap(8, 5, 2f, 2f, 0f, 0f, filledDiamondMarkerSmall);
        }
    }

    /// <summary>
    /// Instance marker methods pass this renderer's camera to the static Core methods; the point
    /// overloads that take values copy them first, so the caller's point is never touched.
    /// </summary>
    public void DrawSquareMarkerInstanceXY(double x, double y, int size)
    {
        Point3D point;
        point = new Point3D(x, y, 0.0);
       DrawSquareMarkerCore(projector, ref point, size);
    }

    public void DrawSquareMarkerInstanceAt(Point2D position, int size)
    {
        Point3D point = position;
       DrawSquareMarkerCore(projector, ref point, size);
    }

    public void DrawSquareMarkerInstanceXYZ(double x, double y, double z, int size)
    {
        Point3D point;
        point = new Point3D(x, y, z);
       DrawSquareMarkerCore(projector, ref point, size);
    }

    public void DrawSquareMarkerInstanceAt3D(Point3D point, int size)
    {
       DrawSquareMarkerCore(projector, ref point, size);
    }

    public void DrawDiamondMarkerInstanceXY(double x, double y, int size)
    {
        Point3D point;
        point = new Point3D(x, y, 0.0);
       DrawDiamondMarkerCore(projector, ref point, size);
    }

    public void DrawDiamondMarkerInstanceAt(Point2D position, int size)
    {
        Point3D point = position;
       DrawDiamondMarkerCore(projector, ref point, size);
    }

    public void DrawDiamondMarkerInstanceXYZ(double x, double y, double z, int size)
    {
        Point3D point;
        point = new Point3D(x, y, z);
       DrawDiamondMarkerCore(projector, ref point, size);
    }

    public void DrawDiamondMarkerInstanceAt3D(Point3D point, int size)
    {
       DrawDiamondMarkerCore(projector, ref point, size);
    }

    public void DrawFilledSquareInstanceXY(double x, double y, int size)
    {
        Point3D point;
        point = new Point3D(x, y, 0.0);
       DrawFilledSquareMarkerCore(projector, ref point, size);
    }

    public void DrawFilledSquareInstanceAt(ref Point2D position, int size)
    {
        Point3D point = position;
       DrawFilledSquareMarkerCore(projector, ref point, size);
    }

    public void DrawFilledSquareInstanceXYZ(double x, double y, double z, int size)
    {
        Point3D point;
        point = new Point3D(x, y, z);
       DrawFilledSquareMarkerCore(projector, ref point, size);
    }

    public void DrawFilledSquareInstanceAt3D(ref Point3D point, int size)
    {
       DrawFilledSquareMarkerCore(projector, ref point, size);
    }

    public void DrawFilledDiamondInstanceXY(double x, double y, int size)
    {
        Point3D point;
        point = new Point3D(x, y, 0.0);
       DrawFilledDiamondMarkerCore(projector, ref point, size);
    }

    public void DrawFilledDiamondInstanceAt(ref Point2D position, int size)
    {
        Point3D point = position;
       DrawFilledDiamondMarkerCore(projector, ref point, size);
    }

    public void DrawFilledDiamondInstanceXYZ(double x, double y, double z, int size)
    {
        Point3D point;
        point = new Point3D(x, y, z);
       DrawFilledDiamondMarkerCore(projector, ref point, size);
    }

    public void DrawFilledDiamondInstanceAt3D(ref Point3D point, int size)
    {
       DrawFilledDiamondMarkerCore(projector, ref point, size);
    }

    /// <summary>
    /// Static GL shape at a 2D point; the angle arrives by value and is passed by ref to
    /// DrawShapeGLCore.
    /// </summary>
    public static void DrawShapeGLXY(CameraBase camera, double x, double y, ShapeKind kind, double size, MAngle angle)
    {
        Point3D point;
        point = new Point3D(x, y);
       DrawShapeGLCore(camera, ref point, kind, size, ref angle);
    }

    public static void DrawShapeGLAt(CameraBase camera, ref Point2D position, ShapeKind kind, double size, MAngle angle)
    {
        Point3D point = position;
       DrawShapeGLCore(camera, ref point, kind, size, ref angle);
    }

    public static void DrawShapeGLXYZ(CameraBase camera, double x, double y, double z, ShapeKind kind, double size, ref MAngle angle)
    {
        Point3D point;
        point = new Point3D(x, y, z);
       DrawShapeGLCore(camera, ref point, kind, size, ref angle);
    }

    /// <summary>
    /// Picks a GL shape by kind; any kind not listed draws nothing. By their drawing code: Asterisk
    /// draws three lines, Circle a 15-degree loop, Point a 3-pixel point, Plus two perpendicular
    /// lines, Square a four-corner outline, Triangle a three-corner outline, and Cross the two-line
    /// figure turned 45 degrees.
    /// </summary>
    public static void DrawShapeGLCore(CameraBase camera, ref Point3D point, ShapeKind kind, double size, ref MAngle angle)
    {
        switch (kind)
        {
            case ShapeKind.Asterisk:
               DrawAsteriskGL(camera, ref point, size, ref angle);
                break;
            case ShapeKind.Circle:
               DrawCircleOutlineGL(camera, ref point, size);
                break;
            case ShapeKind.Point:
               DrawPointGL(camera, ref point);
                break;
            case ShapeKind.Plus:
               DrawRotatedSquareGL(camera, ref point, size, ref angle);
                break;
            case ShapeKind.Square:
               DrawTriangleGL(camera, ref point, size, ref angle);
                break;
            case ShapeKind.Triangle:
               DrawHexagonGL(camera, ref point, size, ref angle);
                break;
            case ShapeKind.Cross:
               DrawDiamondGL(camera, ref point, size, ref angle);
                break;
        }
    }

    /// <summary>
    /// Same choice of shapes as DrawShapeGLCore, but each case first moves the centre by transform;
    /// for Point, the transform goes to the camera instead.
    /// </summary>
    public static void DrawShapeGLTransformed(CameraBase camera, ref Point3D point, ShapeKind kind, double size, ref MAngle angle, Matrix4 transform)
    {
        switch (kind)
        {
            case ShapeKind.Asterisk:
               DrawAsteriskTransformedGL(camera, point, size, ref angle, transform);
                break;
            case ShapeKind.Circle:
               DrawCircleOutlineTransformedGL(camera, point, size, transform);
                break;
            case ShapeKind.Point:
               DrawPointTransformedGL(camera, ref point, transform);
                break;
            case ShapeKind.Plus:
               DrawRotatedSquareTransformedGL(camera, point, size, ref angle, transform);
                break;
            case ShapeKind.Square:
               DrawTriangleTransformedGL(camera, point, size, ref angle, transform);
                break;
            case ShapeKind.Triangle:
               DrawHexagonTransformedGL(camera, point, size, ref angle, transform);
                break;
            case ShapeKind.Cross:
               DrawDiamondTransformedGL(camera, point, size, ref angle, transform);
                break;
        }
    }

    /// <summary>
    /// Draws three lines through the centre in one GL.Begin(Lines) block. The first runs along
    /// (-dy, dx), a quarter turn from the angle's (DeltaX, DeltaY) direction; the other two run
    /// along angle + 30 and angle - 30. Each line ends at the centre plus and minus half the size
    /// times its direction. Size must be positive and angle within 0–360.
    /// </summary>
    public static void DrawAsteriskGL(CameraBase camera, ref Point3D center, double size, ref MAngle angle)
    {
        if (size <= 0.0)
        {
            throw new ArgumentException(StringTable.jau(23243));
        }
        if (angle < 0.0 || angle > 360.0)
        {
            throw new ArgumentException(StringTable.jau(23262));
        }
        GL.Begin(BeginMode.Lines);
        double half = size / 2.0;
        double dx = angle.DeltaX * half;
        double dy = angle.DeltaY * half;
        // Swapping the components and negating one gives the perpendicular direction; this pair of
        // vertices is that first line.
        camera.EmitVertex3(center.X - dy, center.Y + dx, center.Z);
        camera.EmitVertex3(center.X + dy, center.Y - dx, center.Z);
        // Only DeltaX and DeltaY of the ±30 angles are read, so results outside 0–360 are used as
        // they come and are not range-checked like angle itself.
        MAngle spoke = angle + 30.0;
        dx = spoke.DeltaX * half;
        dy = spoke.DeltaY * half;
        camera.EmitVertex3(center.X - dx, center.Y - dy, center.Z);
        camera.EmitVertex3(center.X + dx, center.Y + dy, center.Z);
        spoke = angle - 30.0;
        dx = spoke.DeltaX * half;
        dy = spoke.DeltaY * half;
        camera.EmitVertex3(center.X - dx, center.Y - dy, center.Z);
        camera.EmitVertex3(center.X + dx, center.Y + dy, center.Z);
        GL.End();
    }

    /// <summary>
    /// Only the centre goes through transform; size and angle are used unchanged, so a scaling or
    /// rotating transform does not resize or turn the shape.
    /// </summary>
    public static void DrawAsteriskTransformedGL(CameraBase camera, Point3D center, double size, ref MAngle angle, Matrix4 transform)
    {
       transform.TransformPoint3DInPlace(ref center);
       DrawAsteriskGL(camera, ref center, size, ref angle);
    }

    /// <summary>
    /// Closed outline of vertices at 15-degree steps, each half the size from the centre. Size must
    /// be positive.
    /// </summary>
    public static void DrawCircleOutlineGL(CameraBase camera, ref Point3D center, double size)
    {
        if (size <= 0.0)
        {
            throw new ArgumentException(StringTable.jau(23216));
        }
        double radius = size / 2.0;
        GL.Begin(BeginMode.LineLoop);
        // Steps from 0 through 360 give 25 vertices; the last lands on the first, which the line
        // loop would join anyway.
        for (int degree = 0; degree <= 360; degree += 15)
        {
            MAngle angle = new MAngle(degree);
            camera.EmitVertex3(center.X - angle.DeltaX * radius, center.Y - angle.DeltaY * radius, center.Z);
        }
        GL.End();
    }

    public static void DrawCircleOutlineTransformedGL(CameraBase camera, Point3D center, double size, Matrix4 transform)
    {
       transform.TransformPoint3DInPlace(ref center);
       DrawCircleOutlineGL(camera, ref center, size);
    }

    /// <summary>
    /// GL.PointSize sets state that outlasts this call, so later point draws also use 3 pixels
    /// until something resets it.
    /// </summary>
    public static void DrawPointGL(CameraBase camera, ref Point3D point)
    {
        float pointSize = 3f;
        GL.PointSize(pointSize);
        GL.Begin(BeginMode.Points);
       camera.EmitVertexVec(ref point);
        GL.End();
    }

    /// <summary>
    /// Same 3-pixel point, placed through transform by the camera's EmitVertexStackVec.
    /// </summary>
    public static void DrawPointTransformedGL(CameraBase camera, ref Point3D point, Matrix4 transform)
    {
        float pointSize = 3f;
        GL.PointSize(pointSize);
        GL.Begin(BeginMode.Points);
       camera.EmitVertexStackVec(point, transform);
        GL.End();
    }

    /// <summary>
    /// Two lines through the centre, one along the angle's direction and one a quarter turn from
    /// it, each reaching half the size either way: a plus sign turned by angle. Size must be
    /// positive and angle within 0–360.
    /// </summary>
    public static void DrawRotatedSquareGL(CameraBase camera, ref Point3D center, double size, ref MAngle angle)
    {
        if (size <= 0.0)
        {
            throw new ArgumentException(StringTable.jau(23173));
        }
        if (angle < 0.0 || angle > 360.0)
        {
            throw new ArgumentException(StringTable.jau(23188));
        }
        double half = size / 2.0;
        double dx = angle.DeltaX * half;
        double dy = angle.DeltaY * half;
        GL.Begin(BeginMode.Lines);
        camera.EmitVertex3(center.X - dx, center.Y - dy, center.Z);
        camera.EmitVertex3(center.X + dx, center.Y + dy, center.Z);
        // Second line: (dy, -dx) is the perpendicular of (dx, dy), so the two strokes cross at
        // right angles.
        camera.EmitVertex3(center.X - dy, center.Y + dx, center.Z);
        camera.EmitVertex3(center.X + dy, center.Y - dx, center.Z);
        GL.End();
    }

    public static void DrawRotatedSquareTransformedGL(CameraBase camera, Point3D center, double size, ref MAngle angle, Matrix4 transform)
    {
       transform.TransformPoint3DInPlace(ref center);
       DrawRotatedSquareGL(camera, ref center, size, ref angle);
    }

    /// <summary>
    /// Closed four-vertex outline. Each corner is the centre plus or minus (dx, dy) and plus or
    /// minus the perpendicular (dy, -dx), so the sides run along and across the angle, each half
    /// the size from the centre. Size must be positive and angle within 0–360.
    /// </summary>
    public static void DrawTriangleGL(CameraBase camera, ref Point3D center, double size, ref MAngle angle)
    {
        if (size <= 0.0)
        {
            throw new ArgumentException(StringTable.jau(23146));
        }
        if (angle < 0.0 || angle > 360.0)
        {
            throw new ArgumentException(StringTable.jau(23167));
        }
        double half = size / 2.0;
        double dx = angle.DeltaX * half;
        double dy = angle.DeltaY * half;
        GL.Begin(BeginMode.LineLoop);
        camera.EmitVertex3(center.X - dx + dy, center.Y - dy - dx, center.Z);
        camera.EmitVertex3(center.X + dx + dy, center.Y + dy - dx, center.Z);
        camera.EmitVertex3(center.X + dx - dy, center.Y + dy + dx, center.Z);
        camera.EmitVertex3(center.X - dx - dy, center.Y - dy + dx, center.Z);
        GL.End();
    }

    public static void DrawTriangleTransformedGL(CameraBase camera, Point3D center, double size, ref MAngle angle, Matrix4 transform)
    {
       transform.TransformPoint3DInPlace(ref center);
       DrawTriangleGL(camera, ref center, size, ref angle);
    }

    /// <summary>
    /// Closed three-vertex outline. The apex sits half the size along the perpendicular (-dy, dx);
    /// the two base corners sit half the size the other way and size / √3 to either side along the
    /// angle's direction. With a unit direction that is an equilateral triangle of height size;
    /// size 6 puts the base corners about 3.46 either side of the base midpoint. Size must be
    /// positive and angle within 0–360.
    /// </summary>
    public static void DrawHexagonGL(CameraBase camera, ref Point3D center, double size, ref MAngle angle)
    {
        if (size <= 0.0)
        {
            throw new ArgumentException(StringTable.jau(23123));
        }
        if (angle < 0.0 || angle > 360.0)
        {
            throw new ArgumentException(StringTable.jau(23078));
        }
        double half = size / 2.0;
        double dx = angle.DeltaX * half;
        double dy = angle.DeltaY * half;
        // 0.5773502691896257 is 1/√3. From here size holds the half-base length; dx and dy above
        // were computed from the original value.
        size *= 0.5773502691896257;
        double sideX = angle.DeltaX * size;
        double sideY = angle.DeltaY * size;
        GL.Begin(BeginMode.LineLoop);
        // Apex vertex; the two that follow share the opposite point (center + (dy, -dx)) and
        // differ only in the sign of the side offset.
        camera.EmitVertex3(center.X - dy, center.Y + dx, center.Z);
        camera.EmitVertex3(center.X + dy - sideX, center.Y - dx - sideY, center.Z);
        camera.EmitVertex3(center.X + dy + sideX, center.Y - dx + sideY, center.Z);
        GL.End();
    }

    public static void DrawHexagonTransformedGL(CameraBase camera, Point3D center, double size, ref MAngle angle, Matrix4 transform)
    {
       transform.TransformPoint3DInPlace(ref center);
       DrawHexagonGL(camera, ref center, size, ref angle);
    }

    /// <summary>
    /// Turns the angle by 45 degrees and draws it through DrawRotatedSquareGL, giving a plus sign
    /// set on its diagonals.
    /// </summary>
    public static void DrawDiamondGL(CameraBase camera, ref Point3D center, double size, ref MAngle angle)
    {
        MAngle rotated = angle + 45.0;
        // Normalize keeps the turned angle inside the 0–360 range that DrawRotatedSquareGL checks;
        // without it an input of 330 would become 375 and throw.
        rotated = rotated.Normalize();
        DrawRotatedSquareGL(camera, ref center, size, ref rotated);
    }

    public static void DrawDiamondTransformedGL(CameraBase camera, Point3D center, double size, ref MAngle angle, Matrix4 transform)
    {
       transform.TransformPoint3DInPlace(ref center);
        MAngle rotated = angle + 45.0;
         rotated = rotated.Normalize();
        DrawRotatedSquareGL(camera, ref center, size, ref rotated);
    }

    /// <summary>
    /// Instance shape overloads pass this renderer's camera to DrawShapeGLCore or
    /// DrawShapeGLTransformed.
    /// </summary>
    public void DrawShapeGLInstanceXY(double x, double y, ShapeKind kind, double size, ref MAngle angle)
    {
        Point3D point;
        point = new Point3D(x, y);
       DrawShapeGLCore(projector, ref point, kind, size, ref angle);
    }

    public void DrawShapeGLInstanceAt(ref Point2D position, ShapeKind kind, double size, ref MAngle angle)
    {
        Point3D point = position;
       DrawShapeGLCore(projector, ref point, kind, size, ref angle);
    }

    public void DrawShapeGLInstanceXYZ(double x, double y, double z, ShapeKind kind, double size, ref MAngle angle)
    {
        Point3D point;
        point = new Point3D(x, y, z);
       DrawShapeGLCore(projector, ref point, kind, size, ref angle);
    }

    public void DrawShapeGLInstanceAt3D(ref Point3D point, ShapeKind kind, double size, ref MAngle angle)
    {
       DrawShapeGLCore(projector, ref point, kind, size, ref angle);
    }

    public void DrawShapeGLInstanceTransformed(ref Point3D point, ShapeKind kind, double size, ref MAngle angle, Matrix4 transform)
    {
       DrawShapeGLTransformed(projector, ref point, kind, size, ref angle, transform);
    }

    public void DrawAsteriskGLInstance(ref Point3D center, double size, ref MAngle angle)
    {
       DrawAsteriskGL(projector, ref center, size, ref angle);
    }

    public void DrawCircleOutlineGLInstance(ref Point3D center, double size)
    {
       DrawCircleOutlineGL(projector, ref center, size);
    }

    public void DrawPointGLInstance(ref Point3D point)
    {
       DrawPointGL(projector, ref point);
    }

    public void DrawRotatedSquareGLInstance(ref Point3D center, double size, ref MAngle angle)
    {
       DrawRotatedSquareGL(projector, ref center, size, ref angle);
    }

    public void DrawTriangleGLInstance(ref Point3D center, double size, ref MAngle angle)
    {
       DrawTriangleGL(projector, ref center, size, ref angle);
    }

    public void DrawHexagonGLInstance(ref Point3D center, double size, ref MAngle angle)
    {
       DrawHexagonGL(projector, ref center, size, ref angle);
    }

    /// <summary>
    /// Repeats the 45-degree turn and normalisation of DrawDiamondGL with this renderer's camera.
    /// </summary>
    public void DrawDiamondGLInstance(ref Point3D center, double size, ref MAngle angle)
    {
        MAngle rotated = angle + 45.0;
         rotated = rotated.Normalize();
        DrawRotatedSquareGL(projector, ref center, size, ref rotated);
    }

    /// <summary>
    /// Emits the points as one GL polygon, which GL fills, inside a single Begin/End pair.
    /// </summary>
    public static void DrawPointsGL(CameraBase camera, IEnumerable<Point2D> points)
    {
        GL.Begin(BeginMode.Polygon);
        foreach (Point2D point in points)
        {
            // A foreach variable cannot be passed by ref, so each point is copied into a local
            // before EmitVertexXY.
            Point2D vertex = point;
           camera.EmitVertexXY(ref vertex);
        }
        GL.End();
    }

    public static void DrawPointsGL3D(CameraBase camera, IEnumerable<Point3D> points)
    {
        GL.Begin(BeginMode.Polygon);
        foreach (Point3D point in points)
        {
            Point3D vertex = point;
           camera.EmitVertexVec(ref vertex);
        }
        GL.End();
    }

    /// <summary>
    /// Transformed polygon: each point and the transform go to EmitVertexStackVec, so no local copy
    /// is needed.
    /// </summary>
    public static void DrawPointsTransformedGL(CameraBase camera, IEnumerable<Point3D> points, Matrix4 transform)
    {
        GL.Begin(BeginMode.Polygon);
        foreach (Point3D point in points)
        {
           camera.EmitVertexStackVec(point, transform);
        }
        GL.End();
    }

    /// <summary>
    /// Emits one filled triangle from three points without Z through GL.Triangles.
    /// </summary>
    public static void DrawLineStripGL(CameraBase camera, double x1, double y1, double x2, double y2, double x3, double y3)
    {
        GL.Begin(BeginMode.Triangles);
       camera.EmitVertex2(x1, y1);
       camera.EmitVertex2(x2, y2);
       camera.EmitVertex2(x3, y3);
        GL.End();
    }

    /// <summary>
    /// One filled triangle from three 2D points; the points are passed by ref without copying and
    /// are not changed here.
    /// </summary>
    public static void DrawTrianglesGL(CameraBase camera, ref Point2D first, ref Point2D second, ref Point2D third)
    {
        GL.Begin(BeginMode.Triangles);
       camera.EmitVertexXY(ref first);
       camera.EmitVertexXY(ref second);
       camera.EmitVertexXY(ref third);
        GL.End();
    }

    public static void DrawTriangleGLXYZ(CameraBase camera, double x1, double y1, double z1, double x2, double y2, double z2, double x3, double y3, double z3)
    {
        GL.Begin(BeginMode.Triangles);
       camera.EmitVertex3(x1, y1, z1);
       camera.EmitVertex3(x2, y2, z2);
       camera.EmitVertex3(x3, y3, z3);
        GL.End();
    }

    public static void DrawTriangles3DGL(CameraBase camera, ref Point3D first, ref Point3D second, ref Point3D third)
    {
        GL.Begin(BeginMode.Triangles);
       camera.EmitVertexVec(ref first);
       camera.EmitVertexVec(ref second);
       camera.EmitVertexVec(ref third);
        GL.End();
    }

    /// <summary>
    /// Filled triangle whose three corners each go through transform by way of the camera.
    /// </summary>
    public static void DrawTrianglesTransformedGL(CameraBase camera, ref Point3D first, ref Point3D second, ref Point3D third, Matrix4 transform)
    {
        GL.Begin(BeginMode.Triangles);
       camera.EmitVertexStackVec(first, transform);
       camera.EmitVertexStackVec(second, transform);
       camera.EmitVertexStackVec(third, transform);
        GL.End();
    }

    /// <summary>
    /// Instance polygon and triangle methods match the static ones but emit through this renderer's
    /// camera.
    /// </summary>
    public void DrawPointsGLInstance(IEnumerable<Point2D> points)
    {
        GL.Begin(BeginMode.Polygon);
        foreach (Point2D point in points)
        {
            Point2D vertex = point;
           projector.EmitVertexXY(ref vertex);
        }
        GL.End();
    }

    public void DrawPointsGLInstance3D(IEnumerable<Point3D> points)
    {
        GL.Begin(BeginMode.Polygon);
        foreach (Point3D point in points)
        {
            Point3D vertex = point;
           projector.EmitVertexVec(ref vertex);
        }
        GL.End();
    }

    public void DrawPointsGLInstanceTransformed(IEnumerable<Point3D> points, Matrix4 transform)
    {
        GL.Begin(BeginMode.Polygon);
        foreach (Point3D point in points)
        {
           projector.EmitVertexStackVec(point, transform);
        }
        GL.End();
    }

    public void DrawLineStripGLInstance(double x1, double y1, double x2, double y2, double x3, double y3)
    {
        GL.Begin(BeginMode.Triangles);
       projector.EmitVertex2(x1, y1);
       projector.EmitVertex2(x2, y2);
       projector.EmitVertex2(x3, y3);
        GL.End();
    }

    public void DrawTrianglesGLInstance(ref Point2D first, ref Point2D second, ref Point2D third)
    {
        GL.Begin(BeginMode.Triangles);
       projector.EmitVertexXY(ref first);
       projector.EmitVertexXY(ref second);
       projector.EmitVertexXY(ref third);
        GL.End();
    }

    public void DrawTriangleGLInstanceXYZ(double x1, double y1, double z1, double x2, double y2, double z2, double x3, double y3, double z3)
    {
        GL.Begin(BeginMode.Triangles);
       projector.EmitVertex3(x1, y1, z1);
       projector.EmitVertex3(x2, y2, z2);
       projector.EmitVertex3(x3, y3, z3);
        GL.End();
    }

    public void DrawTrianglesGLInstance3D(ref Point3D first, ref Point3D second, ref Point3D third)
    {
        GL.Begin(BeginMode.Triangles);
       projector.EmitVertexVec(ref first);
       projector.EmitVertexVec(ref second);
       projector.EmitVertexVec(ref third);
        GL.End();
    }

    public void DrawTrianglesGLInstanceTransformed(ref Point3D first, ref Point3D second, ref Point3D third, Matrix4 transform)
    {
        GL.Begin(BeginMode.Triangles);
       projector.EmitVertexStackVec(first, transform);
       projector.EmitVertexStackVec(second, transform);
       projector.EmitVertexStackVec(third, transform);
        GL.End();
    }

    /// <summary>
    /// Open line strip through the points in order; with fewer than two points GL draws no segment.
    /// </summary>
    public static void DrawLinesGL(CameraBase camera, IEnumerable<Point2D> points)
    {
        GL.Begin(BeginMode.LineStrip);
        foreach (Point2D point in points)
        {
            Point2D vertex = point;
            camera.EmitVertexXY(ref vertex);
        }
        GL.End();
    }

    public static void DrawLinesGL3D(CameraBase camera, IEnumerable<Point3D> points)
    {
        GL.Begin(BeginMode.LineStrip);
        foreach (Point3D point in points)
        {
            Point3D vertex = point;
            camera.EmitVertexVec(ref vertex);
        }
        GL.End();
    }

    /// <summary>
    /// Transformed open strip; each point is emitted with transform, so the sequence itself is not
    /// changed.
    /// </summary>
    public static void DrawLinesTransformedGL(CameraBase camera, IEnumerable<Point3D> points, Matrix4 transform)
    {
        GL.Begin(BeginMode.LineStrip);
        foreach (Point3D point in points)
        {
            camera.EmitVertexStackVec(point, transform);
        }
        GL.End();
    }

    public void DrawLinesGLInstance(IEnumerable<Point2D> points)
    {
        GL.Begin(BeginMode.LineStrip);
        foreach (Point2D point in points)
        {
            Point2D vertex = point;
            projector.EmitVertexXY(ref vertex);
        }
        GL.End();
    }

    public void DrawLinesGLInstance3D(IEnumerable<Point3D> points)
    {
        GL.Begin(BeginMode.LineStrip);
        foreach (Point3D point in points)
        {
            Point3D vertex = point;
            projector.EmitVertexVec(ref vertex);
        }
        GL.End();
    }

    public void DrawLinesGLInstanceTransformed(IEnumerable<Point3D> points, Matrix4 transform)
    {
        GL.Begin(BeginMode.LineStrip);
        foreach (Point3D point in points)
        {
            projector.EmitVertexStackVec(point, transform);
        }
        GL.End();
    }

    /// <summary>
    /// Closed outline: GL.LineLoop joins the last point back to the first.
    /// </summary>
    public static void DrawLineLoopGL(CameraBase camera, IEnumerable<Point2D> points)
    {
        GL.Begin(BeginMode.LineLoop);
        foreach (Point2D point in points)
        {
            Point2D vertex = point;
            camera.EmitVertexXY(ref vertex);
        }
        GL.End();
    }

    public static void DrawLineLoopGL3D(CameraBase camera, IEnumerable<Point3D> points)
    {
        GL.Begin(BeginMode.LineLoop);
        foreach (Point3D point in points)
        {
            Point3D vertex = point;
            camera.EmitVertexVec(ref vertex);
        }
        GL.End();
    }

    public static void DrawLineLoopTransformedGL(CameraBase camera, IEnumerable<Point3D> points, Matrix4 transform)
    {
        GL.Begin(BeginMode.LineLoop);
        foreach (Point3D point in points)
        {
            camera.EmitVertexStackVec(point, transform);
        }
        GL.End();
    }

    public void DrawLineLoopGLInstance(IEnumerable<Point2D> points)
    {
        GL.Begin(BeginMode.LineLoop);
        foreach (Point2D point in points)
        {
            Point2D vertex = point;
            projector.EmitVertexXY(ref vertex);
        }
        GL.End();
    }

    public void DrawLineLoopGLInstance3D(IEnumerable<Point3D> points)
    {
        GL.Begin(BeginMode.LineLoop);
        foreach (Point3D point in points)
        {
            Point3D vertex = point;
            projector.EmitVertexVec(ref vertex);
        }
        GL.End();
    }

    public void DrawLineLoopGLInstanceTransformed(IEnumerable<Point3D> points, Matrix4 transform)
    {
        GL.Begin(BeginMode.LineLoop);
        foreach (Point3D point in points)
        {
            projector.EmitVertexStackVec(point, transform);
        }
        GL.End();
    }

    /// <summary>
    /// Text goes to the shared GL text renderer with the given camera; height and angle are passed
    /// on unchanged and no checks are made here.
    /// </summary>
    public static void DrawTextXY(CameraBase camera, double x, double y, string text, double height, double angle)
    {
       textRenderer.DrawText(camera, x, y, text, height, angle);
    }

    public static void DrawTextAt(CameraBase camera, ref Point2D position, string text, double height, double angle)
    {
       textRenderer.DrawText(camera, position, text, height, angle);
    }

    public static void DrawTextXYZ(CameraBase camera, double x, double y, double z, string text, double height, double angle)
    {
       textRenderer.DrawText(camera, x, y, z, text, height, angle);
    }

    /// <summary>
    /// Text at a 3D point, drawn by the renderer's DrawTextAt overload.
    /// </summary>
    public static void DrawTextAt3D(CameraBase camera, ref Point3D position, string text, double height, double angle)
    {
       textRenderer.DrawTextAt(camera, position, text, height, angle);
    }

    /// <summary>
    /// Draws a MapLabel with the shared GL text renderer; the transformed overload passes transform
    /// along.
    /// </summary>
    public static void DrawAnnotation(CameraBase camera, MapLabel label)
    {
       textRenderer.DrawLabel(camera, label);
    }

    public static void DrawAnnotationTransformed(CameraBase camera, MapLabel label, Matrix4 transform)
    {
       textRenderer.DrawLabel(camera, label, transform);
    }

    /// <summary>
    /// Instance text methods match the static ones and use this renderer's camera.
    /// </summary>
    public void DrawTextXYInstance(double x, double y, string text, double height, double angle)
    {
       textRenderer.DrawText(projector, x, y, text, height, angle);
    }

    public void DrawTextAtInstance(ref Point2D position, string text, double height, double angle)
    {
       textRenderer.DrawText(projector, position, text, height, angle);
    }

    public void DrawTextXYZInstance(double x, double y, double z, string text, double height, double angle)
    {
       textRenderer.DrawText(projector, x, y, z, text, height, angle);
    }

    public void DrawTextAt3DInstance(ref Point3D position, string text, double height, double angle)
    {
       textRenderer.DrawTextAt(projector, position, text, height, angle);
    }

    public void DrawAnnotationInstance(MapLabel label)
    {
       textRenderer.DrawLabel(projector, label);
    }

    public void DrawAnnotationTransformedInstance(MapLabel label, Matrix4 transform)
    {
       textRenderer.DrawLabel(projector, label, transform);
    }

    /// <summary>
    /// Disposes the shared GL text renderer if one was ever created; nothing happens when no GL
    /// text was drawn.
    /// </summary>
    internal static void DisposeResources()
    {
       sharedTextRenderer?.Dispose();
    }

    /// <summary>
    /// Draws a bitmap with its bottom-left corner on a map point, but only when the camera is a
    /// MapCamera; any other camera, or a scale of zero or less, draws nothing. The image's drawn
    /// size is multiplied by scale / Factor, so Factor 0.5 with scale 1 doubles it. The transform
    /// steps are translate, rotate by -angle, scale, then shift up by the image height. No Z test
    /// is made.
    /// </summary>
    public void DrawImageScaled(Image image, double x, double y, double scale = 1.0, float angle = 0f)
    {
        if (scale <= 0.0)
        {
            return;
        }
        // as gives null for any camera that is not a MapCamera, and the whole draw is then
        // skipped.
        MapCamera mapCamera = projector as MapCamera;
        if (mapCamera != null)
        {
            Point3D position = mapCamera.CoordToWorld(x, y);
            // 1 / Factor * scale: with Factor 4 and scale 2 the image is drawn at half its size.
            float factor = (float)(1.0 / mapCamera.Factor * scale);
            Matrix saved = graphics.Transform;
           graphics.TranslateTransform((float)position.X, (float)position.Y);
           graphics.RotateTransform(-angle);
           graphics.ScaleTransform(factor, factor);
           // Shifting by -image.Height in the scaled and rotated frame moves the image up by its
           // own height, so its bottom edge, not its top, sits on the anchor and turns with it.
           graphics.TranslateTransform(0f, -image.Height);
           graphics.DrawImage(image, 0, 0);
           graphics.Transform = saved;
        }
    }

    public void DrawImageAt3D(Image image, ref Point3D position, double scale = 1.0, float angle = 0f)
    {
       DrawImageScaled(image, position.X, position.Y, scale, angle);
    }

    /// <summary>
    /// Stretches a bitmap to width × height map units with its bottom-left on (x, y), again only
    /// with a MapCamera. Each axis scale is (extent / image pixels) / Factor: with Factor 0.5,
    /// width 50 and a 100-pixel-wide image, scaleX is 1.0. A zero width or height draws nothing.
    /// Nonzero negative values pass that check and give a negative scale, which mirrors the image.
    /// </summary>
    public void DrawImageSized(Image image, double x, double y, double width, double height, float angle = 0f)
    {
        if (width == 0.0 || height == 0.0)
        {
            return;
        }
        MapCamera mapCamera = projector as MapCamera;
        if (mapCamera != null)
        {
            Point3D position = new Point3D(x, y, 0.0);
            // The anchor is projected with ApplyTransform on a Z = 0 point here, where
            // DrawImageScaled uses CoordToWorld.
            mapCamera.ApplyTransform(ref position);
            float factor = (float)(1.0 / mapCamera.Factor);
            // Dividing by the image's own pixel size turns the requested extent into a scale
            // factor, so any bitmap fills the same area.
            float scaleX = factor * (float)(width / image.Width);
            float scaleY = factor * (float)(height / image.Height);
            Matrix saved = graphics.Transform;
           graphics.TranslateTransform((float)position.X, (float)position.Y);
           graphics.RotateTransform(-angle);
           graphics.ScaleTransform(scaleX, scaleY);
           graphics.TranslateTransform(0f, (float)(-image.Height));
           graphics.DrawImage(image, 0, 0, image.Width, image.Height);
           graphics.Transform = saved;
        }
    }

    public void DrawImageAt(Image image, ref Point2D position, double width, double height, float angle = 0f)
    {
       DrawImageSized(image, position.X, position.Y, width, height, angle);
    }

    /// <summary>
    /// Projects both ends and hands them to DrawClippedLine, which draws only when both projected Z
    /// values are below 1.0.
    /// </summary>
    public void DrawProjectedLineXY(Pen pen, double x1, double y1, double x2, double y2)
    {
        Point3D from = new Point3D(x1, y1, 0.0);
       projector.ApplyTransform(ref from);
        Point3D to = new Point3D(x2, y2, 0.0);
       projector.ApplyTransform(ref to);
        DrawClippedLine(pen, ref from, ref to);
    }

    /// <summary>
    /// PlaneToWorld converts the 2D points; its Point3D results are tested and drawn just like
    /// ApplyTransform results.
    /// </summary>
    public void DrawProjectedLine(Pen pen, ref Point2D from, ref Point2D to)
    {
        Point3D start = projector.PlaneToWorld(ref from);
        Point3D end = projector.PlaneToWorld(ref to);
       DrawClippedLine(pen, ref start, ref end);
    }

    public void DrawProjectedLineXYZ(Pen pen, double x1, double y1, double z1, double x2, double y2, double z2)
    {
        Point3D from = new Point3D(x1, y1, z1);
       projector.ApplyTransform(ref from);
        Point3D to = new Point3D(x2, y2, z2);
       projector.ApplyTransform(ref to);
        DrawClippedLine(pen, ref from, ref to);
    }

    /// <summary>
    /// ProjectToWorld returns new projected points, so the caller's from and to are left as they
    /// were despite being passed by ref.
    /// </summary>
    public void DrawProjectedLine3D(Pen pen, ref Point3D from, ref Point3D to)
    {
        Point3D start = projector.ProjectToWorld(from);
        Point3D end = projector.ProjectToWorld(to);
       DrawClippedLine(pen, ref start, ref end);
    }

    public void DrawProjectedEdge(Pen pen, Box2D box)
    {
        Point3D start = projector.PlaneToWorld(ref box.Min);
        Point3D end = projector.PlaneToWorld(ref box.Max);
       DrawClippedLine(pen, ref start, ref end);
    }

    public void DrawProjectedEdge3D(Pen pen, Box3D box)
    {
        Point3D start = projector.ProjectToWorld(box.Min);
        Point3D end = projector.ProjectToWorld(box.Max);
       DrawClippedLine(pen, ref start, ref end);
    }

    /// <summary>
    /// Each corner is moved by transform and then projected before the all-or-nothing Z test.
    /// </summary>
    public void DrawProjectedEdgeTransformed(Pen pen, Box3D box, Matrix4 transform)
    {
        Point3D start = box.Min;
       transform.TransformPoint3DInPlace(ref start);
       projector.ApplyTransform(ref start);
        Point3D end = box.Max;
       transform.TransformPoint3DInPlace(ref end);
       projector.ApplyTransform(ref end);
       DrawClippedLine(pen, ref start, ref end);
    }

    /// <summary>
    /// All-or-nothing test: if either end has a projected Z of 1.0 or more, the whole segment is
    /// dropped with no partial clipping; one end at 0.5 and the other at 1.2 draws nothing.
    /// </summary>
    private void DrawClippedLine(Pen pen, ref Point3D from, ref Point3D to)
    {
        if (!(from.Z >= 1.0 || to.Z >= 1.0))
        {
           Graphics.DrawLine(pen, (float)from.X, (float)from.Y, (float)to.X, (float)to.Y);
        }
    }

    /// <summary>
    /// Marker overloads build a Point3D, XY ones on Z = 0, and pass it to DrawMarkerCore.
    /// </summary>
    public void DrawMarkerXY(Pen pen, Brush brush, double x, double y, LineMarkerKind kind, double size)
    {
        Point3D point = new Point3D(x, y);
       DrawMarkerCore(pen, brush, ref point, kind, size);
    }

    public void DrawMarkerAt(Pen pen, Brush brush, ref Point2D position, LineMarkerKind kind, double size)
    {
        Point3D point = position;
       DrawMarkerCore(pen, brush, ref point, kind, size);
    }

    public void DrawMarkerXYZ(Pen pen, Brush brush, double x, double y, double z, LineMarkerKind kind, double size)
    {
        Point3D point = new Point3D(x, y, z);
       DrawMarkerCore(pen, brush, ref point, kind, size);
    }

    /// <summary>
    /// Picks a screen-sized marker by kind after checking that size is positive; the brush is used
    /// only by the filled kinds, and a kind not listed draws nothing. Size is in surface units
    /// after projection, so markers neither grow nor shrink with the camera.
    /// </summary>
    public void DrawMarkerCore(Pen pen, Brush brush, ref Point3D point, LineMarkerKind kind, double size)
    {
        if (size <= 0.0)
        {
            throw new ArgumentException(StringTable.jau(23096));
        }
        switch (kind)
        {
            case LineMarkerKind.Square:
               DrawSquareOutlineCore(pen, point, size);
                break;
            case LineMarkerKind.Circle:
               DrawCircleOutlineCore(pen, point, size);
                break;
            case LineMarkerKind.CircleCross:
               DrawCircleCrossCore(pen, point, size);
                break;
            case LineMarkerKind.TriangleUp:
               DrawTriangleUpCore(pen, point, size);
                break;
            case LineMarkerKind.TriangleDown:
               DrawTriangleDownCore(pen, point, size);
                break;
            case LineMarkerKind.Plus:
               DrawPlusCore(pen, point, size);
                break;
            case LineMarkerKind.Cross:
               DrawCrossCore(pen, point, size);
                break;
            case LineMarkerKind.DoubleSquare:
               DrawDoubleSquareCore(pen, ref point, size);
                break;
            case LineMarkerKind.DoubleCircle:
               DrawDoubleCircleCore(pen, ref point, size);
                break;
            case LineMarkerKind.FilledSquare:
               DrawStrokedFilledSquareCore(pen, brush, point, size);
                break;
            case LineMarkerKind.FilledCircle:
                DrawStrokedFilledCircleCore(pen, brush, point, size);
                break;
            case LineMarkerKind.FilledTriangleUp:
                DrawStrokedFilledTriangleUpCore(pen, brush, point, size);
                break;
            case LineMarkerKind.FilledTriangleDown:
                DrawStrokedFilledTriangleDownCore(pen, brush, point, size);
                break;
        }
    }

    /// <summary>
    /// The outline-square overloads differ only in how the centre is built; all of them project it
    /// in DrawSquareOutlineCore.
    /// </summary>
    public void DrawSquareOutlineXY(Pen pen, double x, double y, double size)
    {
       DrawSquareOutlineCore(pen, new Point3D(x, y, 0.0), size);
    }

    public void DrawSquareOutlineAt(Pen pen, ref Point2D center, double size)
    {
       DrawSquareOutlineCore(pen, center, size);
    }

    public void DrawSquareOutlineXYZ(Pen pen, double x, double y, double z, double size)
    {
       DrawSquareOutlineCore(pen, new Point3D(x, y, z), size);
    }

    /// <summary>
    /// Projects the centre and draws a size × size rectangle around it in surface units; size 10 at
    /// projected (50, 60) spans (45, 55) to (55, 65). A projected Z of 1.0 or more draws nothing,
    /// and a size of zero or less throws.
    /// </summary>
    public void DrawSquareOutlineCore(Pen pen, Point3D center, double size)
    {
        if (size <= 0.0)
        {
            throw new ArgumentException(StringTable.jau(23048));
        }
       projector.ApplyTransform(ref center);
        if (!(center.Z >= 1.0))
        {
            float half = (float)(size / 2.0);
           Graphics.DrawRectangle(pen, (float)center.X - half, (float)center.Y - half, (float)size, (float)size);
        }
    }

    public void DrawCircleOutlineXY(Pen pen, double x, double y, double size)
    {
        DrawCircleOutlineCore(pen, new Point3D(x, y, 0.0), size);
    }

    public void DrawCircleOutlineAt(Pen pen, ref Point2D center, double size)
    {
       DrawCircleOutlineCore(pen, center, size);
    }

    public void DrawCircleOutlineXYZ(Pen pen, double x, double y, double z, double size)
    {
       DrawCircleOutlineCore(pen, new Point3D(x, y, z), size);
    }

    /// <summary>
    /// Circle of diameter size around the projected centre, using the same bounding box as
    /// DrawSquareOutlineCore; the same Z and size rules apply.
    /// </summary>
    public void DrawCircleOutlineCore(Pen pen, Point3D center, double size)
    {
        if (size <= 0.0)
        {
            throw new ArgumentException(StringTable.jau(24034));
        }
       projector.ApplyTransform(ref center);
        if (!(center.Z >= 1.0))
        {
            float half = (float)(size / 2.0);
           Graphics.DrawEllipse(pen, (float)center.X - half, (float)center.Y - half, (float)size, (float)size);
        }
    }

    public void DrawCircleCrossXY(Pen pen, double x, double y, double size)
    {
        DrawCircleCrossCore(pen, new Point3D(x, y, 0.0), size);
    }

    public void DrawCircleCrossAt(Pen pen, ref Point2D center, double size)
    {
       DrawCircleCrossCore(pen, center, size);
    }

    public void DrawCircleCrossXYZ(Pen pen, double x, double y, double z, double size)
    {
       DrawCircleCrossCore(pen, new Point3D(x, y, z), size);
    }

    /// <summary>
    /// Circle with an X inside. The ends of the X are half the size times 0.7071, which is √2/2,
    /// from the centre in both X and Y, which puts them on the circle at the diagonals. Size 20
    /// gives a circle of radius 10 with X ends about 7.07 from the centre on each axis.
    /// </summary>
    public void DrawCircleCrossCore(Pen pen, Point3D center, double size)
    {
        if (size <= 0.0)
        {
            throw new ArgumentException(StringTable.jau(24052));
        }
       projector.ApplyTransform(ref center);
        if (center.Z < 1.0)
        {
            float half = (float)(size / 2.0);
           Graphics.DrawEllipse(pen, (float)center.X - half, (float)center.Y - half, (float)size, (float)size);
            // half × cos 45° per axis makes each diagonal end exactly half the size from the
            // centre, that is, on the circle.
            float offset = (float)(half * 0.707106769);
           Graphics.DrawLine(pen, (float)center.X - offset, (float)center.Y - offset, (float)center.X + offset, (float)center.Y + offset);
           Graphics.DrawLine(pen, (float)center.X - offset, (float)center.Y + offset, (float)center.X + offset, (float)center.Y - offset);
        }
    }

    public void DrawTriangleUpXY(Pen pen, double x, double y, double size)
    {
        DrawTriangleUpCore(pen, new Point3D(x, y, 0.0), size);
    }

    public void DrawTriangleUpAt(Pen pen, ref Point2D center, double size)
    {
       DrawTriangleUpCore(pen, center, size);
    }

    public void DrawTriangleUpXYZ(Pen pen, double x, double y, double z, double size)
    {
       DrawTriangleUpCore(pen, new Point3D(x, y, z), size);
    }

    /// <summary>
    /// Outline triangle with its apex on the projected centre and its base size units further along
    /// +Y. The half-base of size × 0.577 (1/√3) makes it equilateral with height size: size 12 puts
    /// the base corners at X ± 6.93, Y + 12. The centre is the apex, not the middle of the shape.
    /// </summary>
    public void DrawTriangleUpCore(Pen pen, Point3D center, double size)
    {
        if (size <= 0.0)
        {
            throw new ArgumentException(StringTable.jau(24013));
        }
       projector.ApplyTransform(ref center);
        if (!(center.Z >= 1.0))
        {
            // size / √3 is half the side of an equilateral triangle whose height is size.
            float halfBase = (float)(size * 0.5773502691896257);
           Graphics.DrawLine(pen, (float)center.X, (float)center.Y, (float)center.X + halfBase, (float)(center.Y + size));
           Graphics.DrawLine(pen, (float)center.X, (float)center.Y, (float)center.X - halfBase, (float)(center.Y + size));
           Graphics.DrawLine(pen, (float)center.X - halfBase, (float)(center.Y + size), (float)center.X + halfBase, (float)(center.Y + size));
        }
    }

    public void DrawTriangleDownXY(Pen pen, double x, double y, double size)
    {
        DrawTriangleDownCore(pen, new Point3D(x, y, 0.0), size);
    }

    public void DrawTriangleDownAt(Pen pen, ref Point2D center, double size)
    {
       DrawTriangleDownCore(pen, center, size);
    }

    public void DrawTriangleDownXYZ(Pen pen, double x, double y, double z, double size)
    {
       DrawTriangleDownCore(pen, new Point3D(x, y, z), size);
    }

    /// <summary>
    /// Mirror of DrawTriangleUpCore: the base lies size units along -Y from the apex, with the same
    /// 1/√3 half-base.
    /// </summary>
    public void DrawTriangleDownCore(Pen pen, Point3D center, double size)
    {
        if (size <= 0.0)
        {
            throw new ArgumentException(StringTable.jau(23973));
        }
       projector.ApplyTransform(ref center);
        if (!(center.Z >= 1.0))
        {
            float halfBase = (float)(size * 0.5773502691896257);
           Graphics.DrawLine(pen, (float)center.X, (float)center.Y, (float)center.X + halfBase, (float)(center.Y - size));
           Graphics.DrawLine(pen, (float)center.X, (float)center.Y, (float)center.X - halfBase, (float)(center.Y - size));
           Graphics.DrawLine(pen, (float)center.X - halfBase, (float)(center.Y - size), (float)center.X + halfBase, (float)(center.Y - size));
        }
    }

    public void DrawPlusXY(Pen pen, double x, double y, double size)
    {
        DrawPlusCore(pen, new Point3D(x, y, 0.0), size);
    }

    public void DrawPlusAt(Pen pen, ref Point2D center, double size)
    {
       DrawPlusCore(pen, center, size);
    }

    public void DrawPlusXYZ(Pen pen, double x, double y, double z, double size)
    {
       DrawPlusCore(pen, new Point3D(x, y, z), size);
    }

    /// <summary>
    /// Axis-aligned plus, each stroke size long and centred on the projected point.
    /// </summary>
    public void DrawPlusCore(Pen pen, Point3D center, double size)
    {
        if (size <= 0.0)
        {
            throw new ArgumentException(StringTable.jau(23937));
        }
       projector.ApplyTransform(ref center);
        if (!(center.Z >= 1.0))
        {
            float half = (float)(size / 2.0);
           Graphics.DrawLine(pen, (float)center.X, (float)center.Y - half, (float)center.X, (float)center.Y + half);
           Graphics.DrawLine(pen, (float)center.X - half, (float)center.Y, (float)center.X + half, (float)center.Y);
        }
    }

    public void DrawCrossXY(Pen pen, double x, double y, double size)
    {
        DrawCrossCore(pen, new Point3D(x, y, 0.0), size);
    }

    public void DrawCrossAt(Pen pen, ref Point2D center, double size)
    {
       DrawCrossCore(pen, center, size);
    }

    public void DrawCrossXYZ(Pen pen, double x, double y, double z, double size)
    {
       DrawCrossCore(pen, new Point3D(x, y, z), size);
    }

    /// <summary>
    /// Diagonal cross spanning size in both X and Y, so each stroke is size × √2 long; size 10
    /// gives strokes about 14.1 long.
    /// </summary>
    public void DrawCrossCore(Pen pen, Point3D center, double size)
    {
        if (size <= 0.0)
        {
            throw new ArgumentException(StringTable.jau(23957));
        }
       projector.ApplyTransform(ref center);
        if (!(center.Z >= 1.0))
        {
            float half = (float)(size / 2.0);
           Graphics.DrawLine(pen, (float)center.X - half, (float)center.Y - half, (float)center.X + half, (float)center.Y + half);
           Graphics.DrawLine(pen, (float)center.X - half, (float)center.Y + half, (float)center.X + half, (float)center.Y - half);
        }
    }

    public void DrawDoubleSquareXY(Pen pen, double x, double y, double size)
    {
        Point3D center = new Point3D(x, y, 0.0);
       DrawDoubleSquareCore(pen, ref center, size);
    }

    public void DrawDoubleSquareAt(Pen pen, ref Point2D position, double size)
    {
        Point3D center = position;
       DrawDoubleSquareCore(pen, ref center, size);
    }

    public void DrawDoubleSquareXYZ(Pen pen, double x, double y, double z, double size)
    {
        Point3D center = new Point3D(x, y, z);
       DrawDoubleSquareCore(pen, ref center, size);
    }

    /// <summary>
    /// Two concentric squares, the inner one at half size. Each call projects the centre again and
    /// throws for a size of zero or less.
    /// </summary>
    public void DrawDoubleSquareCore(Pen pen, ref Point3D center, double size)
    {
       DrawSquareOutlineCore(pen, center, size);
       DrawSquareOutlineCore(pen, center, size * 0.5);
    }

    public void DrawDoubleCircleXY(Pen pen, double x, double y, double size)
    {
        Point3D center = new Point3D(x, y, 0.0);
       DrawDoubleCircleCore(pen, ref center, size);
    }

    public void DrawDoubleCircleAt(Pen pen, ref Point2D position, double size)
    {
        Point3D center = position;
       DrawDoubleCircleCore(pen, ref center, size);
    }

    public void DrawDoubleCircleXYZ(Pen pen, double x, double y, double z, double size)
    {
        Point3D center = new Point3D(x, y, z);
       DrawDoubleCircleCore(pen, ref center, size);
    }

    /// <summary>
    /// Two concentric circles with diameters size and size / 2, drawn through
    /// DrawCircleOutlineCore.
    /// </summary>
    public void DrawDoubleCircleCore(Pen pen, ref Point3D center, double size)
    {
       DrawCircleOutlineCore(pen, center, size);
       DrawCircleOutlineCore(pen, center, size * 0.5);
    }

    public void DrawStrokedFilledSquareXY(Pen pen, Brush brush, double x, double y, double size)
    {
       DrawStrokedFilledSquareCore(pen, brush, new Point3D(x, y, 0.0), size);
    }

    public void DrawStrokedFilledSquareAt(Pen pen, Brush brush, ref Point2D center, double size)
    {
       DrawStrokedFilledSquareCore(pen, brush, center, size);
    }

    /// <summary>
    /// Fill-only square with no outline; the Core method has the same size check and Z test as the
    /// stroked one.
    /// </summary>
    public void DrawFilledSquareXY(Brush brush, double x, double y, double size)
    {
        DrawFilledSquareCore(brush, new Point3D(x, y, 0.0), size);
    }

    public void DrawFilledSquareAt(Brush brush, ref Point2D center, double size)
    {
       DrawFilledSquareCore(brush, center, size);
    }

    public void DrawStrokedFilledSquareXYZ(Pen pen, Brush brush, double x, double y, double z, double size)
    {
       DrawStrokedFilledSquareCore(pen, brush, new Point3D(x, y, z), size);
    }

    /// <summary>
    /// Square filled with brush and outlined with pen, centred on the projected point.
    /// </summary>
    public void DrawStrokedFilledSquareCore(Pen pen, Brush brush, Point3D center, double size)
    {
        if (size <= 0.0)
        {
            throw new ArgumentException(StringTable.jau(23908));
        }
       projector.ApplyTransform(ref center);
        if (!(center.Z >= 1.0))
        {
            float half = (float)(size / 2.0);
           // The fill goes first and the outline second, so the pen edge stays on top of the fill.
           Graphics.FillRectangle(brush, (float)center.X - half, (float)center.Y - half, (float)size, (float)size);
           Graphics.DrawRectangle(pen, (float)center.X - half, (float)center.Y - half, (float)size, (float)size);
        }
    }

    public void DrawFilledSquareXYZ(Brush brush, double x, double y, double z, double size)
    {
        DrawFilledSquareCore(brush, new Point3D(x, y, z), size);
    }

    /// <summary>
    /// Fills the square only; the size and Z rules match DrawStrokedFilledSquareCore.
    /// </summary>
    public void DrawFilledSquareCore(Brush brush, Point3D center, double size)
    {
        if (size <= 0.0)
        {
            throw new ArgumentException(StringTable.jau(23908));
        }
       projector.ApplyTransform(ref center);
        if (!(center.Z >= 1.0))
        {
            float half = (float)(size / 2.0);
           Graphics.FillRectangle(brush, (float)center.X - half, (float)center.Y - half, (float)size, (float)size);
        }
    }

    public void DrawStrokedFilledCircleXY(Pen pen, Brush brush, double x, double y, double size)
    {
       DrawStrokedFilledCircleCore(pen, brush, new Point3D(x, y, 0.0), size);
    }

    public void DrawStrokedFilledCircleAt(Pen pen, Brush brush, ref Point2D center, double size)
    {
       DrawStrokedFilledCircleCore(pen, brush, center, size);
    }

    public void DrawFilledCircleXY(Brush brush, double x, double y, double size)
    {
       DrawFilledCircleCore(brush, new Point3D(x, y, 0.0), size);
    }

    public void DrawFilledCircleAt(Brush brush, ref Point2D center, double size)
    {
       DrawFilledCircleCore(brush, center, size);
    }

    public void DrawStrokedFilledCircleXYZ(Pen pen, Brush brush, double x, double y, double z, double size)
    {
       DrawStrokedFilledCircleCore(pen, brush, new Point3D(x, y, z), size);
    }

    /// <summary>
    /// Filled then outlined circle of diameter size; the fill comes first so the outline stays on
    /// top.
    /// </summary>
    public void DrawStrokedFilledCircleCore(Pen pen, Brush brush, Point3D center, double size)
    {
        if (size <= 0.0)
        {
            throw new ArgumentException(StringTable.jau(23934));
        }
       projector.ApplyTransform(ref center);
        if (!(center.Z >= 1.0))
        {
            float half = (float)(size / 2.0);
           Graphics.FillEllipse(brush, (float)center.X - half, (float)center.Y - half, (float)size, (float)size);
           Graphics.DrawEllipse(pen, (float)center.X - half, (float)center.Y - half, (float)size, (float)size);
        }
    }

    public void DrawFilledCircleXYZ(Brush brush, double x, double y, double z, double size)
    {
        DrawFilledCircleCore(brush, new Point3D(x, y, z), size);
    }

    public void DrawFilledCircleCore(Brush brush, Point3D center, double size)
    {
        if (size <= 0.0)
        {
            throw new ArgumentException(StringTable.jau(23934));
        }
       projector.ApplyTransform(ref center);
        if (!(center.Z >= 1.0))
        {
            float half = (float)(size / 2.0);
           Graphics.FillEllipse(brush, (float)center.X - half, (float)center.Y - half, (float)size, (float)size);
        }
    }

    public void DrawStrokedFilledTriangleUpXY(Pen pen, Brush brush, double x, double y, double size)
    {
       DrawStrokedFilledTriangleUpCore(pen, brush, new Point3D(x, y, 0.0), size);
    }

    public void DrawStrokedFilledTriangleUpAt(Pen pen, Brush brush, ref Point2D center, double size)
    {
       DrawStrokedFilledTriangleUpCore(pen, brush, center, size);
    }

    public void DrawStrokedFilledTriangleUpXYZ(Pen pen, Brush brush, double x, double y, double z, double size)
    {
       DrawStrokedFilledTriangleUpCore(pen, brush, new Point3D(x, y, z), size);
    }

    /// <summary>
    /// Filled and outlined triangle with the same corners as DrawTriangleUpCore: apex at the
    /// centre, base size along +Y, half-base size / √3.
    /// </summary>
    public void DrawStrokedFilledTriangleUpCore(Pen pen, Brush brush, Point3D center, double size)
    {
        if (size <= 0.0)
        {
            throw new ArgumentException(StringTable.jau(23888));
        }
       projector.ApplyTransform(ref center);
        if (!(center.Z >= 1.0))
        {
            float halfBase = (float)(size * 0.5773502691896257);
            // A new three-point array is made for each call, unlike FillClippedTriangle, which
            // reuses a shared buffer.
            PointF[] corners = new PointF[3];
            corners[0].X = (float)center.X;
            corners[0].Y = (float)center.Y;
            corners[1].X = (float)center.X + halfBase;
            corners[1].Y = (float)(center.Y + size);
            corners[2].X = (float)center.X - halfBase;
            corners[2].Y = (float)(center.Y + size);
           Graphics.FillPolygon(brush, corners);
           Graphics.DrawPolygon(pen, corners);
        }
    }

    public void DrawStrokedFilledTriangleDownXY(Pen pen, Brush brush, double x, double y, double size)
    {
       DrawStrokedFilledTriangleDownCore(pen, brush, new Point3D(x, y, 0.0), size);
    }

    public void DrawStrokedFilledTriangleDownAt(Pen pen, Brush brush, ref Point2D center, double size)
    {
       DrawStrokedFilledTriangleDownCore(pen, brush, center, size);
    }

    public void DrawStrokedFilledTriangleDownXYZ(Pen pen, Brush brush, double x, double y, double z, double size)
    {
       DrawStrokedFilledTriangleDownCore(pen, brush, new Point3D(x, y, z), size);
    }

    /// <summary>
    /// Filled and outlined triangle with the same corners as DrawTriangleDownCore, base size along
    /// -Y.
    /// </summary>
    public void DrawStrokedFilledTriangleDownCore(Pen pen, Brush brush, Point3D center, double size)
    {
        if (size <= 0.0)
        {
            throw new ArgumentException(StringTable.jau(23848));
        }
       projector.ApplyTransform(ref center);
        if (!(center.Z >= 1.0))
        {
            float halfBase = (float)(size * 0.5773502691896257);
            PointF[] corners = new PointF[3];
            corners[0].X = (float)center.X;
            corners[0].Y = (float)center.Y;
            corners[1].X = (float)center.X + halfBase;
            corners[1].Y = (float)(center.Y - size);
            corners[2].X = (float)center.X - halfBase;
            corners[2].Y = (float)(center.Y - size);
           Graphics.FillPolygon(brush, corners);
           Graphics.DrawPolygon(pen, corners);
        }
    }

    public void DrawShapeXY(Pen pen, Brush brush, double x, double y, ShapeKind kind, double size, MAngle angle)
    {
        Point3D point = new Point3D(x, y);
       DrawShapeCore(pen, brush, ref point, kind, size, angle);
    }

    public void DrawShapeAt(Pen pen, Brush brush, ref Point2D position, ShapeKind kind, double size, MAngle angle)
    {
        Point3D point = position;
       DrawShapeCore(pen, brush, ref point, kind, size, angle);
    }

    public void DrawShapeXYZ(Pen pen, Brush brush, double x, double y, double z, ShapeKind kind, double size, MAngle angle)
    {
        Point3D point = new Point3D(x, y, z);
       DrawShapeCore(pen, brush, ref point, kind, size, angle);
    }

    /// <summary>
    /// GDI+ counterpart of DrawShapeGLCore with the same kind-to-figure choice. Point fills a 3 × 3
    /// square with brush, Circle draws a closed 24-point polyline, Plus two perpendicular lines,
    /// Square a four-sided outline, Triangle an equilateral outline and Cross the two-line figure
    /// turned 45 degrees; a kind not listed draws nothing.
    /// </summary>
    public void DrawShapeCore(Pen pen, Brush brush, ref Point3D point, ShapeKind kind, double size, MAngle angle)
    {
        switch (kind)
        {
            case ShapeKind.Asterisk:
               DrawAsteriskCore(pen, ref point, size, ref angle);
                break;
            case ShapeKind.Circle:
               DrawCircleOutline3D(pen, point, size);
                break;
            case ShapeKind.Point:
               FillPointSquare(brush, point);
                break;
            case ShapeKind.Plus:
               DrawRotatedSquareCore(pen, ref point, size, ref angle);
                break;
            case ShapeKind.Square:
               DrawStarCore(pen, ref point, size, ref angle);
                break;
            case ShapeKind.Triangle:
               DrawTriangleCore(pen, ref point, size, ref angle);
                break;
            case ShapeKind.Cross:
               DrawDiamondCore(pen, point, size, ref angle);
                break;
        }
    }

    /// <summary>
    /// Transformed dispatch: each case moves the centre by transform before projecting, and size
    /// and angle stay untransformed.
    /// </summary>
    public void DrawShapeTransformed(Pen pen, Brush brush, ref Point3D point, ShapeKind kind, double size, ref MAngle angle, Matrix4 transform)
    {
        switch (kind)
        {
            case ShapeKind.Asterisk:
               DrawAsteriskCoreTransformed(pen, point, size, ref angle, transform);
                break;
            case ShapeKind.Circle:
               DrawCircleOutline3DTransformed(pen, point, size, transform);
                break;
            case ShapeKind.Point:
               FillPointSquareTransformed(brush, point, transform);
                break;
            case ShapeKind.Plus:
               DrawRotatedSquareCoreTransformed(pen, point, size, ref angle, transform);
                break;
            case ShapeKind.Square:
               DrawStarCoreTransformed(pen, point, size, ref angle, transform);
                break;
            case ShapeKind.Triangle:
               DrawTriangleCoreTransformed(pen, point, size, ref angle, transform);
                break;
            case ShapeKind.Cross:
               DrawDiamondCoreTransformed(pen, point, size, ref angle, transform);
                break;
        }
    }

    /// <summary>
    /// Draws the same three lines as DrawAsteriskGL, but both ends of each line are projected
    /// separately and each line goes through DrawClippedLine. A line with an end at projected Z of
    /// 1.0 or more is dropped on its own while the others still draw.
    /// </summary>
    public void DrawAsteriskCore(Pen pen, ref Point3D center, double size, ref MAngle angle)
    {
        if (size <= 0.0)
        {
            throw new ArgumentException(StringTable.jau(23812));
        }
        if (angle < 0.0 || angle > 360.0)
        {
            throw new ArgumentException(StringTable.jau(23837));
        }
        double half = size / 2.0;
        double dx = angle.DeltaX * half;
        double dy = angle.DeltaY * half;
        Point3D start;
        start.X = center.X - dy;
        start.Y = center.Y + dx;
        start.Z = center.Z;
        // Each end is projected just before its line is drawn, so the same two locals serve all
        // three lines.
        projector.ApplyTransform(ref start);
        Point3D end;
        end.X = center.X + dy;
        end.Y = center.Y - dx;
        end.Z = center.Z;
        projector.ApplyTransform(ref end);
       DrawClippedLine(pen, ref start, ref end);
        MAngle spoke = angle + 30.0;
        dx = spoke.DeltaX * half;
        dy = spoke.DeltaY * half;
        start.X = center.X - dx;
        start.Y = center.Y - dy;
        start.Z = center.Z;
        projector.ApplyTransform(ref start);
        end.X = center.X + dx;
        end.Y = center.Y + dy;
        end.Z = center.Z;
        projector.ApplyTransform(ref end);
       DrawClippedLine(pen, ref start, ref end);
        spoke = angle - 30.0;
        dx = spoke.DeltaX * half;
        dy = spoke.DeltaY * half;
        start.X = center.X - dx;
        start.Y = center.Y - dy;
        start.Z = center.Z;
        projector.ApplyTransform(ref start);
        end.X = center.X + dx;
        end.Y = center.Y + dy;
        end.Z = center.Z;
        projector.ApplyTransform(ref end);
       DrawClippedLine(pen, ref start, ref end);
    }

    /// <summary>
    /// Only the centre is transformed; the three lines keep their world size and angle around it.
    /// </summary>
    public void DrawAsteriskCoreTransformed(Pen pen, Point3D center, double size, ref MAngle angle, Matrix4 transform)
    {
       transform.TransformPoint3DInPlace(ref center);
       DrawAsteriskCore(pen, ref center, size, ref angle);
    }

    /// <summary>
    /// Samples 24 points at 15-degree steps from 0 through 345, at radius size / 2 around the
    /// centre, and projects each into a PolylineDrawer.
    /// </summary>
    public void DrawCircleOutline3D(Pen pen, Point3D center, double size)
    {
        if (size <= 0.0)
        {
            throw new ArgumentException(StringTable.jau(23797));
        }
        PolylineDrawer drawer = new PolylineDrawer(graphics, pen);
        double radius = size / 2.0;
        // Stopping before 360 avoids a duplicate point; the closing edge comes from
        // EndPolyline(true) instead.
        for (int degree = 0; degree < 360; degree += 15)
        {
            MAngle angle = new MAngle(degree);
            Point3D point = new Point3D(center.X + angle.DeltaX * radius, center.Y + angle.DeltaY * radius, center.Z);
           projector.ApplyTransform(ref point);
           drawer.AddPoint(ref point);
        }
       // true joins the last sample back to the first and completes the circle.
       drawer.EndPolyline(true);
    }

    public void DrawCircleOutline3DTransformed(Pen pen, Point3D center, double size, Matrix4 transform)
    {
       transform.TransformPoint3DInPlace(ref center);
       DrawCircleOutline3D(pen, center, size);
    }

    /// <summary>
    /// Fills a 3 × 3 square whose top-left is one unit up and left of the projected point, so the
    /// point sits in its middle pixel.
    /// </summary>
    public void FillPointSquare(Brush brush, Point3D point)
    {
       projector.ApplyTransform(ref point);
        if (!(point.Z >= 1.0))
        {
           Graphics.FillRectangle(brush, (float)point.X - 1f, (float)point.Y - 1f, 3f, 3f);
        }
    }

    /// <summary>
    /// Same 3 × 3 fill after moving the point by transform; the point is a copy, so the caller's
    /// value is unchanged.
    /// </summary>
    public void FillPointSquareTransformed(Brush brush, Point3D point, Matrix4 transform)
    {
        transform.TransformPoint3DInPlace(ref point);
       projector.ApplyTransform(ref point);
        if (!(point.Z >= 1.0))
        {
           Graphics.FillRectangle(brush, (float)point.X - 1f, (float)point.Y - 1f, 3f, 3f);
        }
    }

    /// <summary>
    /// Two lines through the centre, along the angle and a quarter turn from it, each reaching half
    /// the size either way. Each end is projected, and each line is clipped on its own.
    /// </summary>
    public void DrawRotatedSquareCore(Pen pen, ref Point3D center, double size, ref MAngle angle)
    {
        if (size <= 0.0)
        {
            throw new ArgumentException(StringTable.jau(23752));
        }
        if (angle < 0.0 || angle > 360.0)
        {
            throw new ArgumentException(StringTable.jau(23773));
        }
        double half = size / 2.0;
        double dx = angle.DeltaX * half;
        double dy = angle.DeltaY * half;
        Point3D start;
        start.X = center.X - dx;
        start.Y = center.Y - dy;
        start.Z = center.Z;
       projector.ApplyTransform(ref start);
        Point3D end;
        end.X = center.X + dx;
        end.Y = center.Y + dy;
        end.Z = center.Z;
       projector.ApplyTransform(ref end);
       DrawClippedLine(pen, ref start, ref end);
        // The second stroke uses the perpendicular (-dy, dx) and its opposite, so it crosses the
        // first at the centre.
        start.X = center.X - dy;
        start.Y = center.Y + dx;
        start.Z = center.Z;
       projector.ApplyTransform(ref start);
        end.X = center.X + dy;
        end.Y = center.Y - dx;
        end.Z = center.Z;
       projector.ApplyTransform(ref end);
       DrawClippedLine(pen, ref start, ref end);
    }

    public void DrawRotatedSquareCoreTransformed(Pen pen, Point3D center, double size, ref MAngle angle, Matrix4 transform)
    {
       transform.TransformPoint3DInPlace(ref center);
       DrawRotatedSquareCore(pen, ref center, size, ref angle);
    }

    /// <summary>
    /// Draws a four-sided outline with corners c1 = centre + (-dx+dy, -dy-dx), c2 = + (dx+dy,
    /// dy-dx), c3 = + (dx-dy, dy+dx) and c4 = + (-dx-dy, -dy+dx). Two locals are reused to walk the
    /// edges c1–c2, c3–c2, c3–c4 and c1–c4, projecting a corner each time one is loaded. Each edge
    /// is clipped on its own.
    /// </summary>
    public void DrawStarCore(Pen pen, ref Point3D center, double size, ref MAngle angle)
    {
        if (size <= 0.0)
        {
            throw new ArgumentException(StringTable.jau(23729));
        }
        if (angle < 0.0 || angle > 360.0)
        {
            throw new ArgumentException(StringTable.jau(23684));
        }
        double half = size / 2.0;
        double dx = angle.DeltaX * half;
        double dy = angle.DeltaY * half;
        Point3D first;
        first.X = center.X - dx + dy;
        first.Y = center.Y - dy - dx;
        first.Z = center.Z;
       projector.ApplyTransform(ref first);
        Point3D second;
        second.X = center.X + dx + dy;
        second.Y = center.Y + dy - dx;
        second.Z = center.Z;
       projector.ApplyTransform(ref second);
       DrawClippedLine(pen, ref first, ref second);
        first.X = center.X + dx - dy;
        first.Y = center.Y + dy + dx;
        first.Z = center.Z;
       projector.ApplyTransform(ref first);
       DrawClippedLine(pen, ref first, ref second);
        second.X = center.X - dx - dy;
        second.Y = center.Y - dy + dx;
        second.Z = center.Z;
       projector.ApplyTransform(ref second);
       DrawClippedLine(pen, ref first, ref second);
        // c1 is rebuilt and projected again to close the outline, because first was overwritten
        // with c3.
        first.X = center.X - dx + dy;
        first.Y = center.Y - dy - dx;
        first.Z = center.Z;
       projector.ApplyTransform(ref first);
       DrawClippedLine(pen, ref first, ref second);
    }

    public void DrawStarCoreTransformed(Pen pen, Point3D center, double size, ref MAngle angle, Matrix4 transform)
    {
       transform.TransformPoint3DInPlace(ref center);
       DrawStarCore(pen, ref center, size, ref angle);
    }

    /// <summary>
    /// Equilateral triangle built as in DrawHexagonGL: the apex is half the size along the
    /// perpendicular and the base corners are size / √3 either side of the opposite point. Edges
    /// are drawn apex to left corner, apex to right corner, and then, with apex reloaded as the
    /// left corner, the base.
    /// </summary>
    public void DrawTriangleCore(Pen pen, ref Point3D center, double size, ref MAngle angle)
    {
        if (size <= 0.0)
        {
            throw new ArgumentException(StringTable.jau(23710));
        }
        if (angle < 0.0 || angle > 360.0)
        {
            throw new ArgumentException(StringTable.jau(23671));
        }
        double half = size / 2.0;
        double dx = angle.DeltaX * half;
        double dy = angle.DeltaY * half;
        Point3D apex;
        apex.X = center.X - dy;
        apex.Y = center.Y + dx;
        apex.Z = center.Z;
       projector.ApplyTransform(ref apex);
        // From here size holds the half-base, size / √3; dx and dy above still use the original
        // half size.
        size *= 0.5773502691896257;
        double sideX = angle.DeltaX * size;
        double sideY = angle.DeltaY * size;
        Point3D corner;
        corner.X = center.X + dy - sideX;
        corner.Y = center.Y - dx - sideY;
        corner.Z = center.Z;
       projector.ApplyTransform(ref corner);
       DrawClippedLine(pen, ref apex, ref corner);
        corner.X = center.X + dy + sideX;
        corner.Y = center.Y - dx + sideY;
        corner.Z = center.Z;
       projector.ApplyTransform(ref corner);
       DrawClippedLine(pen, ref apex, ref corner);
        // apex is reused as the left base corner so the third line is the base from left corner to
        // right corner.
        apex.X = center.X + dy - sideX;
        apex.Y = center.Y - dx - sideY;
        apex.Z = center.Z;
       projector.ApplyTransform(ref apex);
       DrawClippedLine(pen, ref apex, ref corner);
    }

    public void DrawTriangleCoreTransformed(Pen pen, Point3D center, double size, ref MAngle angle, Matrix4 transform)
    {
       transform.TransformPoint3DInPlace(ref center);
       DrawTriangleCore(pen, ref center, size, ref angle);
    }

    /// <summary>
    /// Turns the angle by 45 degrees and normalises it into 0–360 before DrawRotatedSquareCore,
    /// whose range check would otherwise reject, for example, 330 + 45 = 375.
    /// </summary>
    public void DrawDiamondCore(Pen pen, Point3D center, double size, ref MAngle angle)
    {
        MAngle rotated = angle + 45.0;
        rotated = rotated.Normalize();
       DrawRotatedSquareCore(pen, ref center, size, ref rotated);
    }

    public void DrawDiamondCoreTransformed(Pen pen, Point3D center, double size, ref MAngle angle, Matrix4 transform)
    {
       transform.TransformPoint3DInPlace(ref center);
        MAngle rotated = angle + 45.0;
        rotated = rotated.Normalize();
       DrawRotatedSquareCore(pen, ref center, size, ref rotated);
    }

    /// <summary>
    /// Projects every vertex and fills the polygon only if all of them have projected Z below 1.0.
    /// The array is sized from Count up front and filled in enumeration order.
    /// </summary>
    public void FillPolygonXY(Brush brush, ICollection<Point2D> points)
    {
        PointF[] screenPoints = new PointF[points.Count];
        int index = 0;
        foreach (Point2D point in points)
        {
             Point3D projected = projector.ProjectToWorld(point);
            if (projected.Z >= 1.0)
            {
                // The first vertex at 1.0 or more ends the call without drawing any part of the
                // polygon.
                return;
            }
            screenPoints[index++] = new PointF((float)projected.X, (float)projected.Y);
        }
        graphics.FillPolygon(brush, screenPoints);
    }

    /// <summary>
    /// Same all-or-nothing fill for 3D vertices.
    /// </summary>
    public void FillPolygon3D(Brush brush, ICollection<Point3D> points)
    {
        PointF[] screenPoints = new PointF[points.Count];
        int index = 0;
        foreach (Point3D point in points)
        {
            Point3D projected = projector.ProjectToWorld(point);
            if (projected.Z >= 1.0)
            {
                return;
            }
            screenPoints[index++] = new PointF((float)projected.X, (float)projected.Y);
        }
        graphics.FillPolygon(brush, screenPoints);
    }

    /// <summary>
    /// Each vertex is copied, moved by transform and then projected, so the collection itself is
    /// not changed.
    /// </summary>
    public void FillPolygonTransformed(Brush brush, ICollection<Point3D> points, Matrix4 transform)
    {
        PointF[] screenPoints = new PointF[points.Count];
        int index = 0;
        foreach (Point3D point in points)
        {
            Point3D projected;
            projected = point;
           transform.TransformPoint3DInPlace(ref projected);
           projector.ApplyTransform(ref projected);
            if (projected.Z >= 1.0)
            {
                return;
            }
            screenPoints[index++] = new PointF((float)projected.X, (float)projected.Y);
        }
        graphics.FillPolygon(brush, screenPoints);
    }

    /// <summary>
    /// Three Z = 0 corners are projected and handed to FillClippedTriangle, which fills only if all
    /// three pass the Z test.
    /// </summary>
    public void FillTriangleXY(Brush brush, double x1, double y1, double x2, double y2, double x3, double y3)
    {
        Point3D first = new Point3D(x1, y1, 0.0);
       projector.ApplyTransform(ref first);
        Point3D second = new Point3D(x2, y2, 0.0);
       projector.ApplyTransform(ref second);
        Point3D third = new Point3D(x3, y3, 0.0);
       projector.ApplyTransform(ref third);
       FillClippedTriangle(brush, ref first, ref second, ref third);
    }

    /// <summary>
    /// PlaneToWorld converts the 2D corners; the results go to the same all-or-nothing fill.
    /// </summary>
    public void FillTriangleAt(Brush brush, ref Point2D first, ref Point2D second, ref Point2D third)
    {
        Point3D a = projector.PlaneToWorld(ref first);
        Point3D b = projector.PlaneToWorld(ref second);
        Point3D c = projector.PlaneToWorld(ref third);
       FillClippedTriangle(brush, ref a, ref b, ref c);
    }

    public void FillTriangleXYZ(Brush brush, double x1, double y1, double z1, double x2, double y2, double z2, double x3, double y3, double z3)
    {
        Point3D first = new Point3D(x1, y1, z1);
       projector.ApplyTransform(ref first);
        Point3D second = new Point3D(x2, y2, z2);
       projector.ApplyTransform(ref second);
        Point3D third = new Point3D(x3, y3, z3);
       projector.ApplyTransform(ref third);
       FillClippedTriangle(brush, ref first, ref second, ref third);
    }

    public void FillTriangle3D(Brush brush, ref Point3D first, ref Point3D second, ref Point3D third)
    {
        Point3D a = projector.ProjectToWorld(first);
        Point3D b = projector.ProjectToWorld(second);
        Point3D c = projector.ProjectToWorld(third);
       FillClippedTriangle(brush, ref a, ref b, ref c);
    }

    /// <summary>
    /// The corners arrive by value, so the in-place transform and projection change only local
    /// copies.
    /// </summary>
    public void FillTriangleTransformed(Brush brush, Point3D first, Point3D second, Point3D third, Matrix4 transform)
    {
       transform.TransformPoint3DInPlace(ref first);
       projector.ApplyTransform(ref first);
       transform.TransformPoint3DInPlace(ref second);
       projector.ApplyTransform(ref second);
       transform.TransformPoint3DInPlace(ref third);
       projector.ApplyTransform(ref third);
       FillClippedTriangle(brush, ref first, ref second, ref third);
    }

    /// <summary>
    /// Copies the projected corners into the shared trianglePoints buffer and fills it. If any
    /// corner has a projected Z of 1.0 or more, the triangle is skipped whole.
    /// </summary>
    private void FillClippedTriangle(Brush brush, ref Point3D first, ref Point3D second, ref Point3D third)
    {
        if (!(first.Z >= 1.0 || second.Z >= 1.0 || third.Z >= 1.0))
        {
             trianglePoints[0].X = (float)first.X;
             trianglePoints[0].Y = (float)first.Y;
             trianglePoints[1].X = (float)second.X;
             trianglePoints[1].Y = (float)second.Y;
             trianglePoints[2].X = (float)third.X;
             trianglePoints[2].Y = (float)third.Y;
           Graphics.FillPolygon(brush, trianglePoints);
        }
    }

    /// <summary>
    /// Adds each projected point to a PolylineDrawer and ends with closed, which decides whether
    /// the last point joins the first.
    /// </summary>
    public void DrawPathXY(Pen pen, IEnumerable<Point2D> points, bool closed = false)
    {
        PolylineDrawer drawer = new PolylineDrawer(graphics, pen);
        foreach (Point2D point in points)
        {
            Point3D projected = projector.ProjectToWorld(point);
           drawer.AddPoint(ref projected);
        }

       drawer.EndPolyline(closed);
    }

    public void DrawPath3D(Pen pen, IEnumerable<Point3D> points, bool closed = false)
    {
        PolylineDrawer drawer = new PolylineDrawer(graphics, pen);
        foreach (Point3D point in points)
        {
            Point3D projected = projector.ProjectToWorld(point);
           drawer.AddPoint(ref projected);
        }

       drawer.EndPolyline(closed);
    }

    /// <summary>
    /// Each point is moved by transform, then projected, then added in order.
    /// </summary>
    public void DrawPathTransformed(Pen pen, IEnumerable<Point3D> points, Matrix4 transform, bool closed = false)
    {
        PolylineDrawer drawer = new PolylineDrawer(graphics, pen);
        foreach (Point3D point in points)
        {
            // TransformPoint3D returns a new point, so the source sequence is not changed before
            // ApplyTransform works on the copy.
            Point3D projected = transform.TransformPoint3D(point);
           projector.ApplyTransform(ref projected);
           drawer.AddPoint(ref projected);
        }

       drawer.EndPolyline(closed);
    }

    /// <summary>
    /// Draws from a projected map point to target, a surface point in whole units that is used
    /// as-is; skipped when the projected Z is 1.0 or more.
    /// </summary>
    public void DrawLineToPoint(Pen pen, double x, double y, Point target)
    {
        Point3D point;
        point = new Point3D(x, y, 0.0);
       projector.ApplyTransform(ref point);
        if (point.Z < 1.0)
        {
           Graphics.DrawLine(pen, (float)point.X, (float)point.Y, target.X, target.Y);
        }
    }

    /// <summary>
    /// Same line, with the map point converted by PlaneToWorld.
    /// </summary>
    public void DrawLineToPointAt(Pen pen, ref Point2D position, Point target)
    {
        Point3D point = projector.PlaneToWorld(ref position);
        if (point.Z < 1.0)
        {
           Graphics.DrawLine(pen, (float)point.X, (float)point.Y, target.X, target.Y);
        }
    }

    public void DrawLineToPointXYZ(Pen pen, double x, double y, double z, Point target)
    {
        Point3D point;
        point = new Point3D(x, y, z);
       projector.ApplyTransform(ref point);
        if (point.Z < 1.0)
        {
           Graphics.DrawLine(pen, (float)point.X, (float)point.Y, target.X, target.Y);
        }
    }

    public void DrawLineToPoint3D(Pen pen, ref Point3D position, Point target)
    {
        Point3D point = projector.ProjectToWorld(position);
        if (point.Z < 1.0)
        {
           Graphics.DrawLine(pen, (float)point.X, (float)point.Y, target.X, target.Y);
        }
    }

    /// <summary>
    /// Circle centred on a projected map point and passing through edge, a surface point. The
    /// radius is GeometryMath.Length2D of the offset between them, and the bounding box is centre ±
    /// radius: radius 5 at (100, 100) gives the box (95, 95, 10, 10).
    /// </summary>
    public void DrawCircleAtPoint(Pen pen, double x, double y, Point edge)
    {
        Point3D center;
        center = new Point3D(x, y, 0.0);
       projector.ApplyTransform(ref center);
        if (center.Z < 1.0)
        {
            // The radius is measured in surface units after projection, so the circle follows the
            // edge point on screen whatever the zoom.
            float radius = (float)GeometryMath.Length2D(center.X - edge.X, center.Y - edge.Y);
           Graphics.DrawEllipse(pen, (float)center.X - radius, (float)center.Y - radius, radius * 2f, radius * 2f);
        }
    }

    public void DrawCircleAtPointXY(Pen pen, ref Point2D position, Point edge)
    {
        Point3D center = projector.PlaneToWorld(ref position);
        if (center.Z < 1.0)
        {
            float radius = (float)GeometryMath.Length2D(center.X - edge.X, center.Y - edge.Y);
           Graphics.DrawEllipse(pen, (float)center.X - radius, (float)center.Y - radius, radius * 2f, radius * 2f);
        }
    }

    public void DrawCircleAtPointXYZ(Pen pen, double x, double y, double z, Point edge)
    {
        Point3D center;
        center = new Point3D(x, y, z);
       projector.ApplyTransform(ref center);
        if (center.Z < 1.0)
        {
            float radius = (float)GeometryMath.Length2D(center.X - edge.X, center.Y - edge.Y);
           Graphics.DrawEllipse(pen, (float)center.X - radius, (float)center.Y - radius, radius * 2f, radius * 2f);
        }
    }

    public void DrawCircleAtPoint3D(Pen pen, ref Point3D position, Point edge)
    {
        Point3D center = projector.ProjectToWorld(position);
        if (center.Z < 1.0)
        {
            float radius = (float)GeometryMath.Length2D(center.X - edge.X, center.Y - edge.Y);
           Graphics.DrawEllipse(pen, (float)center.X - radius, (float)center.Y - radius, radius * 2f, radius * 2f);
        }
    }

    /// <summary>
    /// Text anchored on the Z = 0 plane; see DrawRotatedTextCore.
    /// </summary>
    public void DrawRotatedTextXY(Brush brush, double x, double y, string text, double height, MAngle angle)
    {
        Point3D position = new Point3D(x, y, 0.0);
       DrawRotatedTextCore(brush, ref position, text, height, angle);
    }

    public void DrawRotatedTextAt(Brush brush, Point2D location, string text, double height, MAngle angle)
    {
        Point3D position = location;
       DrawRotatedTextCore(brush, ref position, text, height, angle);
    }

    public void DrawRotatedTextXYZ(Brush brush, double x, double y, double z, string text, double height, MAngle angle)
    {
        Point3D position = new Point3D(x, y, z);
       DrawRotatedTextCore(brush, ref position, text, height, angle);
    }

    /// <summary>
    /// Draws text sized in the world: height is a length in world units along the rotated baseline.
    /// The rotation and the anchor form a matrix; the origin and the point height units along the
    /// baseline are both projected, and the distance between them becomes the pixel font size.
    /// Height must be positive and angle within 0–360.
    /// </summary>
    public void DrawRotatedTextCore(Brush brush, ref Point3D position, string text, double height, MAngle angle)
    {
        if (height <= 0.0)
        {
            throw new ArgumentException(StringTable.jau(23631));
        }
        if (angle < 0.0 || angle > 360.0)
        {
            throw new ArgumentException(StringTable.jau(23647));
        }
        Matrix4 matrix = new Matrix4();
       matrix.SetRotation(ref angle, 0.0, 0.0, 1.0);
       matrix.SetTranslationVector(ref position);

        Point3D origin;
        origin.X = 0.0;
        origin.Y = 0.0;
        origin.Z = 0.0;
       // The local origin maps to the anchor itself, so after projection it is the text's screen
       // anchor.
       matrix.TransformPoint3DInPlace(ref origin);
       projector.ApplyTransform(ref origin);
        Point3D tip;
        tip.X = height;
        tip.Y = 0.0;
        tip.Z = 0.0;
       matrix.TransformPoint3DInPlace(ref tip);
       projector.ApplyTransform(ref tip);
        // The projected distance is the on-screen text height, so the font follows the zoom.
        double size = Point3D.Distance(ref origin, ref tip);
        // Only sizes from 3 up to, but not including, 1000 are drawn: a projected height of 20
        // makes a 20-pixel font, while 2.9 or 1000 draw nothing.
        if (size >= 3.0 && size < 1000.0)
        {
            using (StringFormat format = new StringFormat())
            {
                format.Alignment = StringAlignment.Near;
                // Near/Far alignment puts the text's bottom-left corner on the origin, so the text
                // rises from the anchor along its baseline.
                format.LineAlignment = StringAlignment.Far;
                using (Font font = CreateFont(null, size))
                {
                    Matrix saved = graphics.Transform;
                   graphics.TranslateTransform((float)origin.X, (float)origin.Y);
                   graphics.RotateTransform((float)(-angle.Degree));
                   // The shift is applied after the rotation, so it moves the text back along its
                   // own baseline rather than along the surface X axis.
                   graphics.TranslateTransform(-font.SizeInPoints * TextOffsetFactor, 0f);

                   graphics.DrawString(text, font, brush, 0f, 0f, format);
                   graphics.Transform = saved;
                }
            }
        }
    }

    /// <summary>
    /// Same as FillAnnotationTransformed with no transform; the ?. calls there skip the transform
    /// step.
    /// </summary>
    public void FillAnnotation(Brush brush, MapLabel label)
    {
       FillAnnotationTransformed(brush, label, null);
    }

    /// <summary>
    /// Fits a label's text into the quadrilateral from ComputeCorners. Each corner is transformed
    /// when a transform is given, then projected; a corner with projected Z of 1.0 or more ends the
    /// call. The label's alignment picks a baseline, and a normal to it, intersected with the
    /// opposite edge or edges, gives the start point, the text height and the baseline width.
    /// </summary>
    public void FillAnnotationTransformed(Brush brush, MapLabel label, Matrix4 transform)
    {
        // All four corners are used below, both for fitting the text and for the fallback fill.
        Point3D[] corners = label.ComputeCorners();
        Point3D corner0 = corners[0];
       transform?.TransformPoint3DInPlace(ref corner0);
       projector.ApplyTransform(ref corner0);
        if (!(corner0.Z >= 1.0))
        {
            Point3D corner1 = corners[1];
           transform?.TransformPoint3DInPlace(ref corner1);
           projector.ApplyTransform(ref corner1);
            if (!(corner1.Z >= 1.0))
            {
                Point3D corner2 = corners[2];
               transform?.TransformPoint3DInPlace(ref corner2);
               projector.ApplyTransform(ref corner2);
                if (!(corner2.Z >= 1.0))
                {
                    Point3D corner3 = corners[3];
                   transform?.TransformPoint3DInPlace(ref corner3);
                   projector.ApplyTransform(ref corner3);
                    if (!(corner3.Z >= 1.0))
                    {
                        Point3D start = Point3D.Empty;
                        Point3D end = Point3D.Empty;
                        MAngle angle;
                        double height = 0.0;
                        double width = 0.0;
                        // Bottom wins over Middle, and any other alignment falls to the top-edge
                        // case.
                        if ((label.Alignment & TextAlignment.Bottom) != 0)
                        {
                            // Bottom: the baseline runs from corner0 to corner1. start becomes the
                            // point where the normal through corner0 meets the corner3–corner2
                            // edge, and the text is drawn from there.
                            angle = Point3D.AngleBetween(ref corner0, ref corner1);
                            MAngle normal = angle + 90.0;
                            Point3D normalEnd = corner0 + (Point3D)normal.ToScaledVector(1.0);
                            // height and width are set only when LineIntersection3D returns true. Otherwise
                            // height stays 0, and neither text nor fallback is drawn.
                            if (GeometryHelper.LineIntersection3D(ref corner0, ref normalEnd, ref corner3, ref corner2, ref start))
                            {
                                height = Point3D.Distance(ref start, ref corner0);
                                width = Point3D.Distance(ref corner0, ref corner1);
                            }
                        }
                        else if ((label.Alignment & TextAlignment.Middle) != 0)
                        {
                            // Middle: the baseline joins the midpoints of the two sides. The
                            // normal through the left midpoint must meet both edges, setting start
                            // on corner3–corner2 and end on corner0–corner1.
                            Point3D leftMiddle = (corner0 + corner3) / 2.0;
                            Point3D rightMiddle = (corner1 + corner2) / 2.0;
                            angle = Point3D.AngleBetween(ref leftMiddle, ref rightMiddle);
                            MAngle normal = angle + 90.0;
                            Point3D normalEnd = leftMiddle + (Point3D)normal.ToScaledVector(1.0);
                            // Both intersections must succeed; if either fails, height stays 0 and
                            // nothing is drawn.
                            if (GeometryHelper.LineIntersection3D(ref leftMiddle, ref normalEnd, ref corner3, ref corner2, ref start) && GeometryHelper.LineIntersection3D(ref leftMiddle, ref normalEnd, ref corner0, ref corner1, ref end))
                            {
                                height = Point3D.Distance(ref start, ref end);
                                width = Point3D.Distance(ref leftMiddle, ref rightMiddle);
                            }
                        }
                        else
                        {
                            // Other alignments: corner3–corner2 is the baseline and start is
                            // corner3 itself. Height is the distance from there to where the
                            // normal meets corner0–corner1.
                            angle = Point3D.AngleBetween(ref corner3, ref corner2);
                            MAngle normal = angle + 90.0;
                            Point3D normalEnd = corner3 + (Point3D)normal.ToScaledVector(1.0);
                            if (GeometryHelper.LineIntersection3D(ref corner3, ref normalEnd, ref corner0, ref corner1, ref end))
                            {
                                start = corner3;
                                height = Point3D.Distance(ref start, ref end);
                                width = Point3D.Distance(ref corner3, ref corner2);
                            }
                        }
                        // Heights from 3 to 1000 inclusive draw text. A height above 0 but under 3
                        // fills the projected quadrilateral with the brush instead, so a 2-unit
                        // label shows as a solid block. A height of 0, from a failed intersection,
                        // or above 1000 draws nothing.
                        if (height >= 3.0 && height <= 1000.0)
                        {
                            // The label's own style flags pick the family, bold and italic; the
                            // font is disposed in the finally below.
                            Font font = CreateFont(label.Style, height);
                            try
                            {
                                // The font's pixel size is the projected height, so measuring
                                // gives the text's natural width at that height.
                                SizeF measured = graphics.MeasureString(label.Text, font);
                                // Twice the offset is taken off the measured width before
                                // label.Scale is applied; a 100-unit measure with a 20-point font
                                // leaves about 90.93 before scaling.
                                double textWidth = (measured.Width - font.SizeInPoints * TextOffsetFactor * 2.0) * label.Scale;
                                Matrix saved = graphics.Transform;
                               // The origin moves to start, the point found by the intersection
                               // above, not necessarily a corner.
                               graphics.TranslateTransform((float)start.X, (float)start.Y);
                               graphics.RotateTransform((float)(double)angle);
                               // Scaling X by width / textWidth stretches or squeezes the text to
                               // span exactly the baseline width; the font size alone sets its
                               // height.
                               graphics.ScaleTransform((float)(width / textWidth), 1f);
                               graphics.TranslateTransform(-font.SizeInPoints * TextOffsetFactor, 0f);
                                // An exception from DrawString is swallowed, so the saved
                                // transform below is still restored and the font still disposed.
                                try
                                {
                                   graphics.DrawString(label.Text, font, brush, 0f, 0f);
                                }
                                catch
                                {
                                }
                               // Restores the transform saved before the translate, rotate and
                               // scale, so the next drawing on the surface is unaffected.
                               graphics.Transform = saved;
                            }
                            finally
                            {
                                if (font != null)
                                {
                                    ((IDisposable)font).Dispose();
                                }
                            }
                        }
                        else if (height > 0.0)
                        {
                            // With no transform the original corners are projected again by
                            // FillPolygon3D; with one, FillPolygonTransformed repeats the
                            // transform and the projection.
                            if (transform == null)
                            {
                               FillPolygon3D(brush, corners);
                            }
                            else
                            {
                               FillPolygonTransformed(brush, corners, transform);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds a pixel-sized font from style flags: Primary picks Theme.FirstText over
    /// Theme.SecondText, Secondary adds Bold and Tertiary adds Italic, so Secondary and Tertiary
    /// together give Bold | Italic. The caller owns and disposes the returned font.
    /// </summary>
    private static Font CreateFont(ViewFlags flags, double size)
    {
        ViewFlags effective = flags;
        if (flags == null)
        {
            // A null flags object falls back to the shared defaultFlags, so callers can pass a
            // label with no style.
            effective = defaultFlags;
        }
        // Family choice depends only on Primary; bold and italic are added independently below.
        string family = effective.Primary ? Theme.FirstText : Theme.SecondText;
        FontStyle style = FontStyle.Regular;
        if (effective.Secondary)
        {
            style |= FontStyle.Bold;
        }
        if (effective.Tertiary)
        {
            style |= FontStyle.Italic;
        }
        // GraphicsUnit.Pixel makes size the font height in surface pixels, matching the projected
        // heights the callers compute.
        return new Font(family, (float)size, style, GraphicsUnit.Pixel);
    }
}

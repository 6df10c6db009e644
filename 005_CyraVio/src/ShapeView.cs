/*
 * Turns a Document4 into a cached PrimitiveBatch and draws it with a GdiRenderer. Render rebuilds
 * the batch only when it is given a document other than the stored one; otherwise it reuses the
 * batch and only re-applies the GL colour, line width and the four flag properties. The nested
 * ShapeDrawer walks the document's placements recursively and keeps one current Matrix4 that each
 * Placement changes and then restores. It styles every geometry entry on a visible layer and
 * converts it into lines, points, triangles or vertex strips on the batch. Markers, arcs and
 * elliptic arcs are tessellated in place; polylines are filled, directly or through
 * PolygonTriangulator, and then outlined.
 */
using CyraVio;
using OpenTK.Graphics.OpenGL;
using System;
using System.ComponentModel;
using System.Drawing;
using GL = OpenTK.Graphics.OpenGL.GL;

#pragma warning disable 1591
#pragma warning disable CA1401

/// <summary>
/// Component, der ein Dokument in einen Zeichenpuffer überträgt und diesen rendert.
/// </summary>
public class ShapeView : Component
{
    /// <summary>
    /// Owned by this instance: null until the first Render, disposed and replaced on each rebuild,
    /// and disposed in Dispose.
    /// </summary>
    private PrimitiveBatch m_batch;
    /// <summary>
    /// Render compares the incoming document against this to decide whether the batch must be
    /// rebuilt.
    /// </summary>
    private Document4 m_document;
    private bool m_outlined;
    private bool m_wireframe;
    private Color m_defaultColor = Color.Black;
    private bool m_antiAliased = true;
    private bool m_shaded = true;

    /// <summary>
    /// Basis-Konstruktor
    /// </summary>
    public ShapeView()
    {
    }

    /// <summary>
    /// Konstruktor, der der übergebenen Komponenten-Sammlung die Komponente hinzufügt.
    /// </summary>
    public ShapeView(IContainer container)
        : this()
    {
        // Registering with the container ties this component's disposal to the container's, which
        // in turn releases the batch.
        container.Add(this);
    }

    /// <summary>
    /// Wird als Tiefentest-Schalter an den Zeichenpuffer weitergegeben.
    /// </summary>
    [DefaultValue(false)]
    public bool Outlined
    {
        get
        {
            return m_outlined;
        }

        set
        {
            m_outlined = value;
        }
    }

    /// <summary>
    /// Farbe, die vor dem Rendern gesetzt wird.
    /// </summary>
    [DefaultValue(typeof(Color), "Black")]
    public Color Color
    {
        get
        {
            return m_defaultColor;
        }

        set
        {
            m_defaultColor = value;
        }
    }

    /// <summary>
    /// Wird als Beleuchtungs-Schalter an den Zeichenpuffer weitergegeben.
    /// </summary>
    [DefaultValue(true)]
    public bool AntiAliased
    {
        get
        {
            return m_antiAliased;
        }

        set
        {
            m_antiAliased = value;
        }
    }

    /// <summary>
    /// Wird als Glättungs-Schalter an den Zeichenpuffer weitergegeben.
    /// </summary>
    [DefaultValue(false)]
    public bool Wireframe
    {
        get
        {
            return m_wireframe;
        }

        set
        {
            m_wireframe = value;
        }
    }

    /// <summary>
    /// Wenn das Property zu <c>true</c> gesetzt ist, wird das Blending im Zeichenpuffer abgeschaltet.
    /// </summary>
    [DefaultValue(true)]
    public bool Shaded
    {
        get
        {
            return m_shaded;
        }

        set
        {
            m_shaded = value;
        }
    }


    /// <summary>
    /// Löschen des aktuell gesetzten Dokuments.
    /// </summary>
    public void ClearItems()
    {
        // Only the reference is dropped; the existing batch stays alive. The next Render therefore
        // rebuilds even when it receives the same document again.
        m_document = null;
    }

    /// <summary>
    /// Rendert das übergebene Dokument. Der Zeichenpuffer wird nur neu aufgebaut, wenn sich das Dokument geändert hat.
    /// </summary>
    /// <param name="renderer">Renderer, mit dem der Zeichenpuffer ausgegeben wird.</param>
    /// <param name="document">Das anzuzeigende Dokument.</param>
    public void Render(GdiRenderer renderer, Document4 document)
    {
        // Uses the != operator against the stored document; if it reports no change, the batch
        // from the previous call is drawn unchanged. The document must not be null here, because
        // ExtendBounds is called on it.
        if (m_document != document)
        {
            m_document = document;

            // Null on the first call; afterwards the previous batch is released before the
            // reference is overwritten.
            m_batch?.Dispose();

            Bounds3D bounds = new Bounds3D();

            // The empty bounds are widened by the document's extents so that the batch size below
            // can be derived from them.
            m_document.ExtendBounds(bounds);

            // The size passed to the batch comes from the bounds centre, truncated towards zero: a
            // centre of (12.7, -3.4) gives (12, -3).
            Point2D size = new Point2D((int)bounds.Center.X, (int)bounds.Center.Y);

            m_batch = new PrimitiveBatch(size);

            // A fresh ShapeDrawer per rebuild means its matrix and target batch never carry over
            // between documents.
            new ShapeDrawer().DrawShapes(m_document, m_batch);
        }

        // Set on every call, so a change of the Color property shows without a rebuild of the
        // batch.
        GL.Color3(Color);
        
#pragma warning disable CA1416 // Validate platform compatibility
        GL.LineWidth(1.0f);
#pragma warning restore CA1416 // Validate platform compatibility

        // The four flags are copied on every call as well, so toggling a property takes effect on
        // the next Render even with a cached batch.
        m_batch.DepthTestEnabled = Outlined;
        m_batch.SmoothEnabled = Wireframe;
        m_batch.LightingEnabled = AntiAliased;

        m_batch.BlendEnabled = !Shaded;

        renderer.RenderWith(m_batch);
    }

    /// <summary>
    /// Freigeben der für diese Instanz belegten Ressourcen.
    /// </summary>
    /// <param name="disposing"></param>
    protected override void Dispose(bool disposing)
    {
        // The batch is released whatever the value of disposing, and before the base class
        // disposes.
        m_batch?.Dispose();

        base.Dispose(disposing);

    }

    /// <summary>
    /// Fills one PrimitiveBatch from a document. It carries the current transform in m_matrix while
    /// descending through nested placements.
    /// </summary>
    private class ShapeDrawer
    {
        /// <summary>
        /// Lower and upper clamp for the line width computed in _ApplyStyle.
        /// </summary>
        private const float _minWidth = 1;
        private const float _maxWidth = 5;

        private PrimitiveBatch m_viewer;
        /// <summary>
        /// Mutated in place: each Placement writes its transform into it and _RenderNode restores
        /// it afterwards. Every geometry point is mapped through it before it reaches the batch.
        /// </summary>
        private Matrix4 m_matrix;

        internal void DrawShapes(Document4 document, PrimitiveBatch batch)
        {
            try
            {
                m_viewer = batch;
                // Each drawing pass starts from a freshly constructed matrix; top-level placements
                // build on it.
                m_matrix = new Matrix4();

                foreach (Placement node in document.Nodes)
                    _RenderNode(node, false);
            }
            finally
            {
                // Runs even when a marker or arc throws ArgumentException part-way. The batch's
                // current primitive is still ended and line stippling is switched off.
                m_viewer.EndCurrent();
                GL.Disable(EnableCap.LineStipple);
            }
        }

        private void _RenderNode(Placement node, bool keepColor)
        {
            // Snapshot of the parent transform. It is passed to SetTransform and copied back at
            // the end, so siblings see the parent's matrix and not the one left by this node.
            Matrix4 prevMatrix = new Matrix4();

            prevMatrix.CopyFrom(m_matrix);
            node.SetTransform(m_matrix, prevMatrix);

            // Shapes come from the node's owner; nested placements recurse with the same keepColor
            // value, which DrawShapes always starts as false.
            foreach (Entity child in node.Owner.Shapes)
            {
                switch (child)
                {
                    case GeometryEntry entry:
                        // Entries on hidden layers are skipped completely, so neither the style
                        // nor the geometry is applied.
                        if (entry.Key.Layer.Visible)
                        {
                            _ApplyStyle(entry, keepColor);
                            _RenderGeometry(entry.Value);
                        }
                        break;

                    case Placement placement:
                        _RenderNode(placement, keepColor);
                        break;
                }
            }

            m_matrix.CopyFrom(prevMatrix);
        }

        private void _ApplyStyle(GeometryEntry entry, bool keepColor = false)
        {
            // With keepColor true the batch keeps whatever colour was set before. Otherwise
            // IsVisible selects the layer colour, and its absence selects the entry's own colour.
            if (!keepColor)
            {
                if (entry.Key.IsVisible)
                    m_viewer.Color = entry.Key.Layer.Color;
                else
                    m_viewer.Color = entry.Key.Color;
            }

            float width;

            if (entry.Key.IsWeightByLayer)
                width = entry.Key.Layer.LineWidth;
            else
                width = entry.Key.LineWeight;

            // A non-zero width is increased by one and then capped, and anything below the minimum
            // is raised. Traced: 0 gives 1, 2.5 gives 3.5, 4.5 gives 5 (from 5.5), and -3 gives 1
            // (from -2).
            if (width != 0f)
            {
                width += 1f;

                if (width > _maxWidth)
                    width = _maxWidth;
            }

            if (width < _minWidth)
                width = _minWidth;

            m_viewer.LineWidth = width;

            if (entry.Key.IsLineTypeByLayer)
                m_viewer.LineDash = entry.Key.Layer.LineType;
            else
                m_viewer.LineDash = entry.Key.LineCap;
        }

        private void _RenderGeometry(Geometry geometry)
        {
            // Geometry types not listed here are ignored silently. In the Arc, Arc2, Polyline and
            // PointList cases the pattern variable has the narrower static type, so overload
            // resolution picks the typed overload and the call does not recurse.
            switch (geometry)
            {
                case PointMarker marker:
                    _RenderMarker(marker);
                    break;
                case LineShape line:
                    {
                        Point3D start = m_matrix.TransformPoint3D(line.Start);
                        Point3D end = m_matrix.TransformPoint3D(line.End);

                        m_viewer.AddLineVector3(ref start, ref end);
                    }
                    break;
                case Arc arc:
                    _RenderGeometry(arc);
                    break;
                case Arc2 ellipticArc:
                    _RenderGeometry(ellipticArc);
                    break;
                case Polyline polyline:
                    _RenderGeometry(polyline);
                    break;
                case PointList pointList:
                    _RenderGeometry(pointList);
                    break;
                case Triangle2 triangle:
                    _RenderTriangle(triangle);
                    break;
                case TextShape text:
                    m_viewer.AddOutlineWithMatrix(text.Annotation, m_matrix);
                    break;
            }
        }

        private void _RenderMarker(PointMarker marker)
        {
            // DiagonalCross reuses the cross drawing with the angle turned by 45 degrees and
            // normalized. An unknown mode throws instead of drawing nothing.
            switch (marker.Mode)
            {
                case ShapeKind.Star:
                    _RenderStar(marker);
                    return;
                case ShapeKind.Circle:
                    _RenderCircle(marker);
                    return;
                case ShapeKind.Dot:
                    _RenderDot(marker);
                    return;
                case ShapeKind.Cross:
                    _RenderCross(marker, marker.Angle);
                    return;
                case ShapeKind.Square:
                    _RenderSquare(marker);
                    return;
                case ShapeKind.Triangle:
                    _RenderTriangleMarker(marker);
                    return;
                case ShapeKind.DiagonalCross:
                    _RenderCross(marker, (marker.Angle + 45d).Normalize());
                    return;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void _RenderStar(PointMarker marker)
        {
            // Radius and angle are validated before anything is added, so an invalid marker throws
            // without leaving partial lines in the batch.
            if (marker.Radius <= 0d)
                throw new ArgumentException("Width < Height");

            if (marker.Angle < 0d || marker.Angle > 360d)
                throw new ArgumentException("StartAngle not within 0..360");

            Point3D center = m_matrix.TransformPoint3D(marker.Center);

            // Mapping the origin and the unit x point gives the direction of the transformed x
            // axis. Adding its angle makes the marker turn with the placement's rotation.
            Point2D origin = m_matrix.TransformXY(0d, 0d);
            Point2D unitX = m_matrix.TransformXY(1d, 0d);

            MAngle baseAngle = Point2D.AngleBetween(ref origin, ref unitX);

            MAngle startAngle = (marker.Angle + baseAngle).Normalize();

            // Each line runs hAxis to both sides of the centre, so the marker's total extent
            // equals Radius.
            double hAxis = marker.Radius / 2d;

            double deltaX = startAngle.DeltaX * hAxis;
            double deltaY = startAngle.DeltaY * hAxis;

            // The first line uses (-deltaY, +deltaX), which is perpendicular to startAngle. The
            // next two lie at startAngle +30 and -30, so the three lines are spaced 60 degrees
            // apart and form six evenly spaced spokes.
            m_viewer.AddLine(center.X - deltaY, center.Y + deltaX, center.Z, center.X + deltaY, center.Y - deltaX, center.Z);

            MAngle displayAngle = startAngle + 30d;

            deltaX = displayAngle.DeltaX * hAxis;
            deltaY = displayAngle.DeltaY * hAxis;

            m_viewer.AddLine(center.X - deltaX, center.Y - deltaY, center.Z, center.X + deltaX, center.Y + deltaY, center.Z);

            displayAngle = startAngle - 30d;

            deltaX = displayAngle.DeltaX * hAxis;
            deltaY = displayAngle.DeltaY * hAxis;

            m_viewer.AddLine(center.X - deltaX, center.Y - deltaY, center.Z, center.X + deltaX, center.Y + deltaY, center.Z);
        }

        private void _RenderCircle(PointMarker marker)
        {
            if (marker.Radius <= 0d)
                throw new ArgumentException(StringTable.GetString(23797));

            Point3D center = m_matrix.TransformPoint3D(marker.Center);

            double hAxis = marker.Radius / 2d;

            // Angles 0, 15, …, 360 give exactly 25 points. The last one repeats the first, so the
            // open strip still closes the circle.
            Point3D[] koords = new Point3D[25];
            int i = 0;

            for (int angle = 0; angle <= 360; angle += 15)
            {
                MAngle direction = new MAngle(angle);

                // Radius acts as the diameter here, because the point offset is Radius / 2.
                koords[i++] = new Point3D(
                    center.X - direction.DeltaX * hAxis,
                    center.Y - direction.DeltaY * hAxis,
                    center.Z);
            }

            m_viewer.AddVertexStrip(koords, i, false);
        }

        private void _RenderDot(PointMarker marker)
        {
            Point3D center = m_matrix.TransformPoint3D(marker.Center);

            // Dots are drawn with a fixed point size of 3, independent of the marker's radius.
            m_viewer.AddPointVector3(ref center, 3f);
        }

        private void _RenderCross(PointMarker marker, MAngle angle)
        {
            if (marker.Radius <= 0d)
                throw new ArgumentException(StringTable.GetString(23752));

            if (angle < 0d || angle > 360d)
                throw new ArgumentException(StringTable.GetString(23773));

            Point3D center = m_matrix.TransformPoint3D(marker.Center);

            Point2D origin = m_matrix.TransformXY(0d, 0d);
            Point2D unitX = m_matrix.TransformXY(1d, 0d);

            MAngle baseAngle = Point2D.AngleBetween(ref origin, ref unitX);

            // The normalized sum of the marker angle and the transformed x-axis angle; for
            // DiagonalCross it already includes the extra 45 degrees.
            angle = (angle + baseAngle).Normalize();

            double hAxis = marker.Radius / 2d;

            double deltaX = angle.DeltaX * hAxis;
            double deltaY = angle.DeltaY * hAxis;

            // Two lines of length Radius: one along the angle, one perpendicular to it through the
            // centre.
            m_viewer.AddLine(center.X - deltaX, center.Y - deltaY, center.Z, center.X + deltaX, center.Y + deltaY, center.Z);
            m_viewer.AddLine(center.X - deltaY, center.Y + deltaX, center.Z, center.X + deltaY, center.Y - deltaX, center.Z);
        }

        private void _RenderSquare(PointMarker marker)
        {
            if (marker.Radius <= 0d)
                throw new ArgumentException(StringTable.GetString(23729));

            if (marker.Angle < 0d || marker.Angle > 360d)
                throw new ArgumentException(StringTable.GetString(23684));

            Point3D center = m_matrix.TransformPoint3D(marker.Center);

            Point2D origin = m_matrix.TransformXY(0d, 0d);
            Point2D unitX = m_matrix.TransformXY(1d, 0d);

            MAngle baseAngle = Point2D.AngleBetween(ref origin, ref unitX);

            MAngle startAngle = (marker.Angle + baseAngle).Normalize();

            double hAxis = marker.Radius / 2d;

            double deltaX = startAngle.DeltaX * hAxis;
            double deltaY = startAngle.DeltaY * hAxis;

            Point3D[] corners = new Point3D[4];

            // Each corner is the centre plus or minus the direction vector (deltaX, deltaY) and
            // the perpendicular (deltaY, -deltaX). This gives a square with side Radius, turned by
            // startAngle and closed by the true flag below.
            corners[0] = new Point3D(center.X - deltaX + deltaY, center.Y - deltaY - deltaX, center.Z);
            corners[1] = new Point3D(center.X + deltaX + deltaY, center.Y + deltaY - deltaX, center.Z);
            corners[2] = new Point3D(center.X + deltaX - deltaY, center.Y + deltaY + deltaX, center.Z);
            corners[3] = new Point3D(center.X - deltaX - deltaY, center.Y - deltaY + deltaX, center.Z);

            m_viewer.AddVertexStrip(corners, 4, true);
        }

        private void _RenderTriangleMarker(PointMarker marker)
        {
            if (marker.Radius <= 0d)
                throw new ArgumentException(StringTable.GetString(23710));

            if (marker.Angle < 0d || marker.Angle > 360d)
                throw new ArgumentException(StringTable.GetString(23671));

            Point3D center = m_matrix.TransformPoint3D(marker.Center);

            Point2D origin = m_matrix.TransformXY(0d, 0d);
            Point2D unitX = m_matrix.TransformXY(1d, 0d);

            MAngle baseAngle = Point2D.AngleBetween(ref origin, ref unitX);

            MAngle startAngle = (marker.Angle + baseAngle).Normalize();

            double hAxis = marker.Radius / 2d;

            double deltaX = startAngle.DeltaX * hAxis;
            double deltaY = startAngle.DeltaY * hAxis;

            // Half the base length, measured along the angle direction. The apex is hAxis along
            // the perpendicular, and the base sits hAxis the other way.
            double sideAxis = marker.Radius * 0.5773502691896257;

            double sideX = startAngle.DeltaX * sideAxis;
            double sideY = startAngle.DeltaY * sideAxis;

            Point3D[] corners = new Point3D[3];

            // The apex sits at (-deltaY, +deltaX) from the centre. Both base corners share the
            // opposite perpendicular offset and are spread by ±side along the angle direction.
            corners[0] = new Point3D(center.X - deltaY, center.Y + deltaX, center.Z);
            corners[1] = new Point3D(center.X + deltaY - sideX, center.Y - deltaX - sideY, center.Z);
            corners[2] = new Point3D(center.X + deltaY + sideX, center.Y - deltaX + sideY, center.Z);

            m_viewer.AddVertexStrip(corners, 3, true);
        }

        private void _RenderGeometry(Arc geometry)
        {
            if (geometry.Radius <= 0d)
                throw new ArgumentException(StringTable.GetString(23309));

            if (geometry.StartAngle < 0d || geometry.StartAngle > 360d || geometry.EndAngle < 0d || geometry.EndAngle > 360d)
                throw new ArgumentException(StringTable.GetString(23320));

            // With 3-degree steps over at most 360 degrees, 121 slots hold the start point, up to
            // 119 intermediate points and the end point.
            Point3D[] koords = new Point3D[121];
            int i = 0;

            MAngle angle = geometry.StartAngle;

            koords[i++] = m_matrix.TransformXYZ(geometry.Center.X + angle.DeltaX * geometry.Radius, geometry.Center.Y + angle.DeltaY * geometry.Radius, geometry.Center.Z);

            angle += 3d;

            // When the end does not exceed the start, the target is raised by 360. Start 350 and
            // end 10 give 370, and equal start and end give a full circle.
            MAngle endAngle = geometry.EndAngle + (geometry.EndAngle <= geometry.StartAngle ? 360d : 0d);

            while (angle < endAngle)
            {
                koords[i++] = m_matrix.TransformXYZ(geometry.Center.X + angle.DeltaX * geometry.Radius, geometry.Center.Y + angle.DeltaY * geometry.Radius, geometry.Center.Z);

                angle += 3d;
            }

            // The final point uses the exact end angle, so the arc ends precisely whatever the
            // step remainder: 0 to 100 yields 0, 3, …, 99 and then 100.
            angle = geometry.EndAngle;

            koords[i++] = m_matrix.TransformXYZ(geometry.Center.X + angle.DeltaX * geometry.Radius, geometry.Center.Y + angle.DeltaY * geometry.Radius, geometry.Center.Z);

            m_viewer.AddVertexStrip(koords, i, false);
        }

        private void _RenderGeometry(Arc2 geometry)
        {
            if (geometry.RadiusX <= 0d || geometry.RadiusY <= 0d)
                throw new ArgumentException(StringTable.GetString(23268));

            if (geometry.StartAngle < 0d || geometry.StartAngle > 360d || geometry.EndAngle < 0d || geometry.EndAngle > 360d)
                throw new ArgumentException(StringTable.GetString(23291));

            // Local transform of the elliptic arc: scale by the two radii, rotate about z,
            // translate to the centre, then combine with the current placement matrix. Each
            // angle's vector is mapped through this combined transform.
            Matrix4 transform = new Matrix4();

            transform.SetScale(geometry.RadiusX, geometry.RadiusY, 1d);

            MAngle rotation = geometry.Rotation;
            transform.SetRotation(ref rotation, 0d, 0d, 1d);

            Point3D center = geometry.Center;
            transform.SetTranslationVector(ref center);

            transform.Multiply(m_matrix);

            Point3D[] koords = new Point3D[121];
            int i = 0;

            MAngle angle = geometry.StartAngle;

            koords[i++] = transform.TransformPoint3D((Point3D)angle.ToVector());

            angle += 3d;

            // Same wrap rule and 121-slot bound as the circular arc, with a 3-degree step.
            MAngle endAngle = geometry.EndAngle + (geometry.EndAngle <= geometry.StartAngle ? 360d : 0d);

            while (angle < endAngle)
            {
                koords[i++] = transform.TransformPoint3D((Point3D)angle.ToVector());

                angle += 3d;
            }

            angle = geometry.EndAngle;

            koords[i++] = transform.TransformPoint3D((Point3D)angle.ToVector());

            m_viewer.AddVertexStrip(koords, i, false);
        }

        private void _RenderGeometry(Polyline geometry)
        {

            // With fewer than three points nothing is drawn, neither the fill nor the outline.
            if (geometry.Points.Count < 3)
                return;

            // One extra slot so the first vertex can be repeated to close the outline strip.
            Point3D[] polygon = new Point3D[geometry.Points.Count + 1];

            {
                int ii = 0;
                // The fill uses the polyline's own colour; the previous style colour is restored
                // before the outline is added.
                Color prevColor = m_viewer.Color;

                m_viewer.Color = geometry.Color;

                // Orientation 1 copies the points in order. Otherwise index Count - ++ii fills the
                // array back to front: the first point lands at Count - 1 and the last at 0.
                // Either way ii ends equal to the point count.
                if (PlanarGeometry.PolygonOrientation3D(geometry.Points) == 1)
                {
                    foreach (Point3D point in geometry)
                    {
                        polygon[ii++] = m_matrix.TransformPoint3D(point);
                    }
                }
                else
                {
                    foreach (Point3D point in geometry)
                    {
                        polygon[geometry.Points.Count - ++ii] = m_matrix.TransformPoint3D(point);
                    }
                }

                // The convexity test and the triangulation both use the untransformed points.
                // Triangles are transformed later, inside _RenderTriangle.
                if (PlanarGeometry.IsConvexPolygon3D(geometry.Points))
                {
                    m_viewer.AddVertexList(polygon, ii);
                }
                else
                {
                    foreach (Triangle2 triangle in PolygonTriangulator.Triangulate(geometry))
                    {
                        _RenderTriangle(triangle);
                    }
                }

                // Appends the first vertex so that the open strip closes the outline; ii becomes
                // Count + 1.
                polygon[ii++] = polygon[0];

                m_viewer.Color = prevColor;

                m_viewer.AddVertexStrip(polygon, ii, false);
            }
        }

        private void _RenderGeometry(PointList geometry)
        {
            // A point list is drawn as an open strip through its transformed points, in their
            // given order.
            Point3D[] points = new Point3D[geometry.Points.Count];
            int i = 0;

            foreach (Point3D point in geometry)
            {
                points[i++] = m_matrix.TransformPoint3D(point);
            }

            m_viewer.AddVertexStrip(points, i, false);
        }

        private void _RenderTriangle(Triangle2 triangle)
        {
            // Each triangle vertex is mapped through the current placement matrix before it is
            // added.
            Point3D matrixA = m_matrix.TransformXYZ(triangle.VertexA.X, triangle.VertexA.Y, triangle.VertexA.Z);
            Point3D matrixB = m_matrix.TransformXYZ(triangle.VertexB.X, triangle.VertexB.Y, triangle.VertexB.Z);
            Point3D matrixC = m_matrix.TransformXYZ(triangle.VertexC.X, triangle.VertexC.Y, triangle.VertexC.Z);

            m_viewer.AddTriangleVector3(ref matrixA, ref matrixB, ref matrixC);
        }
    }
}

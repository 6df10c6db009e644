/*
 * Draws a Document with immediate-mode OpenGL through OpenTK. Plain points and a polyline come
 * from its labeled points, a path from its contour segments, and markers and edges from its index
 * vertices. The path, marker and edge routines share one pattern. A SlopeModel, built from whether
 * the camera kind is nonzero, is corrected against the labeled points whenever the group index
 * changes. Its elevation at each 2D position supplies the Z of every emitted vertex. Keeping items
 * of one group together means that correction runs once per group rather than on every switch.
 */
using System;
using System.Drawing;
using CyraVio;
using OpenTK.Graphics.OpenGL;

public static class GeometryRenderer
{
    /// <summary>
    /// Emits one GL point per labeled point in document order, at the given point size.
    /// </summary>
    public static void DrawPoints(CameraBase camera, Document document, Color color, float size)
    {
        GL.Color3(color);

        GL.PointSize(size);
        GL.Begin(BeginMode.Points);

        foreach (NamedPoint point in document.Labels)
        {
            // A property cannot be passed by ref, so the position is held in a local first.
            var position = point.Position;
            camera.EmitVertexVec(ref position);
        }
        GL.End();
    }

    /// <summary>
    /// Joins all labeled points in order as one open strip; a single point yields no visible line.
    /// </summary>
    public static void DrawLines(CameraBase camera, Document document, Color color, float width)
    {
        GL.Color3(color);

        GL.LineWidth(width);
        GL.Begin(BeginMode.LineStrip);

        foreach (NamedPoint point in document.Labels)
        {
            var position = point.Position;
            camera.EmitVertexVec(ref position);
        }
        GL.End();
    }

    public static void DrawPath(CameraBase camera, Document document, Color color, float width)
    {
        GL.Color3(color);

        GL.LineWidth(width);
        // With two or fewer labeled points it draws the plain strip through them instead of the
        // contours, and returns before any SlopeModel is built.
        if (document.Labels.Count <= 2)
        {
            DrawLines(camera, document, color, width);
            return;
        }

        var slope = new SlopeModel(camera.Kind != 0);
        // Starting at -1 forces a correction before the first segment, as long as group indices
        // are not -1.
        int group = -1;

        foreach (PathSegment segment in document.Contours)
        {
            if (segment.GroupIndex != group)
            {
                slope.CorrectAtIndex(document.Labels, segment.GroupIndex);
                group = segment.GroupIndex;
            }

            var kind = segment.Kind;
            switch (kind)
            {
                case SegmentKind.Line:
                    // Each line segment is its own GL_LINES pair, and both ends take their
                    // elevation from the slope at their own position.
                    GL.Begin(BeginMode.Lines);
                    camera.EmitVertex3(segment.Start.X, segment.Start.Y, slope.ElevationAt(segment.Start));
                    camera.EmitVertex3(segment.End.X, segment.End.Y, slope.ElevationAt(segment.End));
                    GL.End();
                    continue;
                case SegmentKind.Arc:
                    {
                        GL.Begin(BeginMode.LineStrip);
                        // Right turns run from Start to End with angles shifted by -90 degrees.
                        // Other turns are drawn from End back to Start with +90, and their angles
                        // are swapped, so EmitArc always walks increasing degrees. The exact end
                        // points bracket the sampled points.
                        if (segment.Direction == TurnDirection.Right)
                        {
                            camera.EmitVertex3(segment.Start.X, segment.Start.Y, slope.ElevationAt(segment.Start));
                            var center = segment.Center;
                            EmitArc(camera, slope, in center, segment.Radius, segment.StartAngle.Degree - 90d, segment.EndAngle.Degree - 90d);
                            camera.EmitVertex3(segment.End.X, segment.End.Y, slope.ElevationAt(segment.End));
                        }
                        else
                        {
                            camera.EmitVertex3(segment.End.X, segment.End.Y, slope.ElevationAt(segment.End));
                            var center = segment.Center;
                            EmitArc(camera, slope, in center, segment.Radius, segment.EndAngle.Degree + 90d, segment.StartAngle.Degree + 90d);
                            camera.EmitVertex3(segment.Start.X, segment.Start.Y, slope.ElevationAt(segment.Start));
                        }
                        GL.End();
                        continue;
                    }

                case SegmentKind.Curve:
                    {
                        // The curve is sampled from start point, angle, direction, radius, spacing
                        // and step, and each returned point becomes one strip vertex.
                        var points = CurveGeometry.BuildCurvePoints(segment.Start, segment.StartAngle, segment.Direction, segment.Radius, segment.Spacing, segment.Step);

                        GL.Begin(BeginMode.LineStrip);
                        foreach (Point2D point in points)
                        {
                            camera.EmitVertex3(point.X, point.Y, slope.ElevationAt(point));
                        }
                        GL.End();
                        continue;
                    }
            }
        }
    }

    /// <summary>
    /// Draws one marker per index vertex at its elevated position. Start, middle and end get a
    /// filled diamond, corner a filled square and reference a diamond outline; any other kind draws
    /// nothing. An empty index returns before the colour is set.
    /// </summary>
    public static void DrawMarkers(GdiRenderer renderer, Document document, Color color, int size)
    {
        if (document.Index.Count == 0)
        {
            return;
        }

        GL.Color3(color);

        var slope = new SlopeModel(renderer.Projector.Kind != 0);
        int group = -1;

        foreach (Vertex vertex in document.Index)
        {
            if (vertex.GroupIndex != group)
            {
                slope.CorrectAtIndex(document.Labels, vertex.GroupIndex);
                group = vertex.GroupIndex;
            }

            var kind = vertex.Kind;
            switch (kind)
            {
                case AreaKind.Start:
                case AreaKind.Middle:
                case AreaKind.End:
                    renderer.DrawFilledDiamondInstanceXYZ(vertex.X, vertex.Y, slope.ElevationAt(vertex.Location), size);
                    continue;
                case AreaKind.Corner:
                    renderer.DrawFilledSquareInstanceXYZ(vertex.X, vertex.Y, slope.ElevationAt(vertex.Location), size);
                    continue;
                case AreaKind.Reference:
                    renderer.DrawDiamondMarkerInstanceXYZ(vertex.X, vertex.Y, slope.ElevationAt(vertex.Location), size);
                    continue;
            }
        }
    }

    /// <summary>
    /// Pairs each segment with the index vertex at the same position and draws it as a GL line at
    /// that vertex's elevation. Both ends share this one elevation, so the line is level even where
    /// the slope differs at its ends. The counts must match, otherwise an ArgumentException is
    /// thrown.
    /// </summary>
    public static void DrawEdges(GdiRenderer renderer, Document document, Color color, float width)
    {
        if (document.Segments.Count == 0)
        {
            return;
        }

        if (document.Index.Count != document.Segments.Count)
        {
            throw new ArgumentException("Anzahl der Texte muss Anzahl der Winkel entsprechen!");
        }

        GL.Color3(color);

        GL.LineWidth(width);

        var slope = new SlopeModel(renderer.Projector.Kind != 0);
        int group = -1;
        int index = 0;

        // One Begin/End pair wraps all segments, so each Start/End pair forms its own separate
        // line.
        GL.Begin(BeginMode.Lines);

        foreach (Edge edge in document.Segments)
        {
            int groupIndex = document.Index[index].GroupIndex;

            if (groupIndex != group)
            {
                slope.CorrectAtIndex(document.Labels, groupIndex);
                group = groupIndex;
            }

            double elevation = slope.ElevationAt(document.Index[index].Location);

            renderer.Projector.EmitVertex3(edge.Start.X, edge.Start.Y, elevation);
            renderer.Projector.EmitVertex3(edge.End.X, edge.End.Y, elevation);

            index++;
        }

        GL.End();
    }

    /// <summary>
    /// Emits points on the circle around center every 5 degrees. It starts at the start angle
    /// rounded up and stops before the end angle rounded down. If the end is not past the start,
    /// 360 is added so the arc wraps, and equal angles give a full circle. Example: start 350.4 and
    /// end 10.2 give first 351 and last 370, so points fall at 351, 356, 361 and 366.
    /// </summary>
    private static void EmitArc(CameraBase camera, SlopeModel slope, in Point2D center, double radius, double startDegree, double endDegree)
    {
        double first = (int)Math.Ceiling(startDegree);
        double last = endDegree <= startDegree ? (int)Math.Floor(endDegree + 360d) : (int)Math.Floor(endDegree);

        var point = default(Point2D);

        for (double degree = first; degree < last; degree += 5d)
        {
            var angle = new MAngle(degree);
            // The angle's DeltaX and DeltaY, scaled by radius, give the offset from center.
            point.X = center.X + (angle.DeltaX * radius);
            point.Y = center.Y + (angle.DeltaY * radius);
            camera.EmitVertex3(point.X, point.Y, slope.ElevationAt(point));
        }
    }
}

/*
 * Draws geometry shapes and documents with OpenGL, and copies documents, optionally placing the
 * copy through a transform. The group-level draw methods build a GlRenderer from a GdiRenderer, a
 * matrix and four flags, and hand the work to it. The per-shape methods pattern-match each
 * Geometry subtype and forward its fields to a GdiRenderer member or, in the camera overloads, to
 * a static GdiRenderer routine. Point-size variants emit only feature points between GL.Begin and
 * GL.End through the renderer's Projector. EntityCopier rebuilds a Document4 in three passes
 * (styles, then layers with their shapes, then nodes), using source-to-copy dictionaries so later
 * passes can relink references.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using CyraVio;
using OpenTK.Graphics.OpenGL;
using Boolean = System.Boolean;

/// <summary>绘制图形对象扩展类。</summary>
public static class EntityRenderExtensions
{
    /// <summary>用指定的颜色绘制指定列表中的图形。</summary>
    public static void DrawEntitiesInColor(this GdiRenderer rc, IEnumerable<Geometry> shapes, Color color, Boolean turn = true)
    {
        // Every group wrapper builds the GlRenderer the same way: the third argument carries the
        // turn flag and the fourth the reverse flag. The fifth is true only in the OnTop variants
        // and the sixth only in the Selected variants. The matrix is Matrix4.Identity unless a
        // transform is passed in. The renderer is created per call and not kept.
        GlRenderer state = new GlRenderer(rc, Matrix4.Identity, turn, false, false, false);
        state.DrawShapes(shapes, color);
    }

    /// <summary>绘制指定的图形对象组。</summary>
    public static void DrawGroup(this GdiRenderer rc, Document4 group, Boolean reverse = false, Boolean turn = true)
    {
        // Only DrawGroup and DrawGroupWithTransform pass a caller-chosen reverse flag to the
        // renderer.
        GlRenderer state = new GlRenderer(rc, Matrix4.Identity, turn, reverse, false, false);
        state.DrawDocument(group);
    }

    /// <summary>用指定的颜色绘制指定图形组。</summary>
    public static void DrawGroupInColor(this GdiRenderer rc, Document4 group, Color color, Boolean turn = true)
    {
        // Color variants call DrawDocumentWithColor, which receives the color directly, and fix
        // the reverse flag to false.
        GlRenderer state = new GlRenderer(rc, Matrix4.Identity, turn, false, false, false);
        state.DrawDocumentWithColor(group, color);
    }

    /// <summary>在最上层绘制指定的图形对象组。</summary>
    public static void DrawGroupOnTop(this GdiRenderer rc, Document4 group, Boolean reverse = false)
    {
        // The OnTop variants always pass false for the turn flag and offer no parameter to change
        // it.
        GlRenderer state = new GlRenderer(rc, Matrix4.Identity, false, reverse, true, false);
        state.DrawDocument(group);
    }

    /// <summary>在最上层用指定的颜色绘制指定图形组。</summary>
    public static void DrawGroupOnTopInColor(this GdiRenderer rc, Document4 group, Color color)
    {
        GlRenderer state = new GlRenderer(rc, Matrix4.Identity, false, false, true, false);
        state.DrawDocumentWithColor(group, color);
    }

    /// <summary>绘制选中状态的图形对象组。</summary>
    public static void DrawGroupSelected(this GdiRenderer rc, Document4 group, Boolean turn = true)
    {
        // Selected drawing differs from DrawGroup only by the last flag, and reverse is fixed to
        // false here.
        GlRenderer state = new GlRenderer(rc, Matrix4.Identity, turn, false, false, true);
        state.DrawDocument(group);
    }

    /// <summary>按指定的变换用指定的颜色绘制指定列表中的图形。</summary>
    public static void DrawEntitiesWithTransform(this GdiRenderer rc, Matrix4 matrix, IEnumerable<Geometry> shapes, Color color, Boolean turn = true)
    {
        // The caller's matrix goes to the renderer unchanged, so the shapes are drawn under that
        // matrix in place of the identity used above.
        GlRenderer state = new GlRenderer(rc, matrix, turn, false, false, false);
        state.DrawShapes(shapes, color);
    }

    /// <summary>按指定的变换绘制指定的图形对象组。</summary>
    public static void DrawGroupWithTransform(this GdiRenderer rc, Matrix4 matrix, Document4 group, Boolean reverse = false, Boolean turn = true)
    {
        GlRenderer state = new GlRenderer(rc, matrix, turn, reverse, false, false);
        state.DrawDocument(group);
    }

    /// <summary>按指定的变换用指定的颜色绘制指定图形组。</summary>
    public static void DrawGroupWithTransformInColor(this GdiRenderer rc, Matrix4 matrix, Document4 group, Color color, Boolean turn = true)
    {
        GlRenderer state = new GlRenderer(rc, matrix, turn, false, false, false);
        state.DrawDocumentWithColor(group, color);
    }

    /// <summary>按指定的变换绘制选中状态的图形对象组。</summary>
    public static void DrawGroupWithTransformSelected(this GdiRenderer rc, Matrix4 matrix, Document4 group, Boolean turn = true)
    {
        GlRenderer state = new GlRenderer(rc, matrix, turn, false, false, true);
        state.DrawDocument(group);
    }

    /// <summary>绘制单个图形对象。</summary>
    public static void DrawEntity(this GdiRenderer rc, Geometry shape, Boolean drawText = true)
    {
        // Dispatch is by runtime type in case order. A shape matching none of the listed types,
        // including null, reaches default and draws nothing. Each case forwards to a per-type
        // method below; for example, a LineShape goes to DrawPoint, which draws its Edge.
        switch (shape)
        {
            case PointMarker marker:   rc.DrawCircle(marker);                  return;
            case LineShape line:       rc.DrawPoint(line);                     return;
            case Arc arc:              rc.DrawArc(arc);                        return;
            case Arc2 ellipse:         rc.DrawEllipse(ellipse);                return;
            case Polyline curve:       rc.DrawLineLoopGLInstance3D(curve);     return;
            case PointList list:       rc.DrawLinesGLInstance3D(list);         return;
            case Triangle2 triangle:   rc.DrawTriangle(triangle);              return;
            // With drawText false a TextShape still matches this case and returns, so text is
            // skipped rather than drawn another way.
            case TextShape text:       if (drawText) rc.DrawText(text);        return;
            default: return;
        }
    }

    /// <summary>按指定的变换绘制单个图形对象。</summary>
    public static void DrawEntityWithTransform(this GdiRenderer rc, Geometry shape, Matrix4 matrix, Boolean drawText = true)
    {
        // Same dispatch as DrawEntity, but each case passes the matrix to the transformed
        // counterpart.
        switch (shape)
        {
            case PointMarker marker:   rc.DrawCircleWithTransform(marker, matrix);              return;
            case LineShape line:       rc.DrawPointWithTransform(line, matrix);                 return;
            case Arc arc:              rc.DrawArcWithTransform(arc, matrix);                    return;
            case Arc2 ellipse:         rc.DrawEllipseWithTransform(ellipse, matrix);            return;
            case Polyline curve:       rc.DrawLineLoopGLInstanceTransformed(curve, matrix);     return;
            case PointList list:       rc.DrawLinesGLInstanceTransformed(list, matrix);         return;
            case Triangle2 triangle:   rc.DrawTriangleWithTransform(triangle, matrix);          return;
            case TextShape text:       if (drawText) rc.DrawTextWithTransform(text, matrix);    return;
            default: return;
        }
    }

    /// <summary>以指定的点大小绘制图形对象的特征点。</summary>
    public static void DrawEntityWithPointSize(this GdiRenderer rc, Geometry shape, Matrix4 matrix, Single pointSize)
    {
        // The point size is set before the switch and not restored, so it stays in effect for
        // later GL point drawing even when the shape type draws nothing.
        GL.PointSize(pointSize);
        // Only feature points are emitted here. Polyline and TextShape have no case, so they reach
        // default and emit no vertices.
        switch (shape)
        {
            case PointMarker marker:   rc.DrawCirclePoints(marker, matrix);      return;
            case LineShape line:       rc.DrawLine(line, matrix);                return;
            case Arc arc:              rc.DrawArcSweep(arc, matrix);             return;
            case Arc2 ellipse:         rc.DrawEllipseOutline(ellipse, matrix);   return;
            case PointList list:       rc.DrawPolylineVertices(list, matrix);    return;
            case Triangle2 triangle:   rc.DrawTriangleFan(triangle, matrix);     return;
            default: return;
        }
    }

    /// <summary>绘制点标记。</summary>
    public static void DrawCircle(this GdiRenderer rc, PointMarker marker)
    {
        // Center and angle are copied into locals because the renderer takes them by ref, and C#
        // properties can't be passed by ref.
        Point3D center = marker.Center;
        MAngle angle = marker.Angle;
        rc.DrawShapeGLInstanceAt3D(ref center, marker.Mode, marker.Radius, ref angle);
    }

    /// <summary>在指定的相机中绘制点标记。</summary>
    public static void DrawCircleTo(CameraBase camera, PointMarker marker)
    {
        // Same as DrawCircle, but it targets the given camera through the static GdiRenderer
        // routine instead of a renderer instance.
        Point3D center = marker.Center;
        MAngle angle = marker.Angle;
        GdiRenderer.DrawShapeGLCore(camera, ref center, marker.Mode, marker.Radius, ref angle);
    }

    /// <summary>按指定的变换绘制点标记。</summary>
    public static void DrawCircleWithTransform(this GdiRenderer rc, PointMarker marker, Matrix4 matrix)
    {
        // The matrix's turn in the XY plane is measured by mapping the origin and the point (1, 0)
        // and taking the angle GetAngle reports between their images.
        Point2D origin = matrix.TransformXY(0.0, 0.0);
        Point2D axis = matrix.TransformXY(1.0, 0.0);
        MAngle rotation = Point2D.GetAngle(ref origin, ref axis);
        MAngle sum = marker.Angle + rotation;
        // The marker's own angle and the measured turn are summed and then normalized. For
        // example, a marker at 300 degrees under a matrix that turns (1, 0) by 90 degrees sums to
        // 390 before Normalize.
        MAngle angle = sum.Normalize();
        Point3D center = marker.Center;
        rc.DrawShapeGLInstanceTransformed(ref center, marker.Mode, marker.Radius, ref angle, matrix);
    }

    /// <summary>在指定的相机中按指定的变换绘制点标记。</summary>
    public static void DrawCircleWithTransformTo(CameraBase camera, PointMarker marker, Matrix4 matrix)
    {
        // Camera counterpart of DrawCircleWithTransform; the rotation is derived the same way, so
        // the two must be changed together.
        Point2D origin = matrix.TransformXY(0.0, 0.0);
        Point2D axis = matrix.TransformXY(1.0, 0.0);
        MAngle rotation = Point2D.GetAngle(ref origin, ref axis);
        MAngle sum = marker.Angle + rotation;
        MAngle angle = sum.Normalize();
        Point3D center = marker.Center;
        GdiRenderer.DrawShapeGLTransformed(camera, ref center, marker.Mode, marker.Radius, ref angle, matrix);
    }

    /// <summary>绘制点标记的中心点。</summary>
    public static void DrawCirclePoints(this GdiRenderer rc, PointMarker marker, Matrix4 matrix)
    {
        // Only the center is emitted as a point, so radius, mode and angle don't affect this
        // output. Each vertex passes through the renderer's Projector with the matrix, and the
        // Begin/End pair must enclose every emit call.
        GL.Begin(BeginMode.Points);
        rc.Projector.EmitVertexStackVec(marker.Center, matrix);
        GL.End();
    }

    /// <summary>绘制线段。</summary>
    public static void DrawPoint(this GdiRenderer rc, LineShape line)
    {
        // Draws the line's Edge with the renderer's edge routine; Start and End are not read here.
        rc.DrawEdgeGLInstance3D(line.Edge);
    }

    /// <summary>在指定的相机中绘制线段。</summary>
    public static void DrawPointTo(CameraBase camera, LineShape line)
    {
        GdiRenderer.DrawEdgeGL3D(camera, line.Edge);
    }

    /// <summary>按指定的变换绘制线段。</summary>
    public static void DrawPointWithTransform(this GdiRenderer rc, LineShape line, Matrix4 matrix)
    {
        rc.DrawEdgeGLInstanceTransformed(line.Edge, matrix);
    }

    /// <summary>在指定的相机中按指定的变换绘制线段。</summary>
    public static void DrawPointWithTransformTo(CameraBase camera, LineShape line, Matrix4 matrix)
    {
        GdiRenderer.DrawEdgeGLTransformed(camera, line.Edge, matrix);
    }

    /// <summary>绘制线段的端点。</summary>
    public static void DrawLine(this GdiRenderer rc, LineShape line, Matrix4 matrix)
    {
        // Emits the two endpoints as separate points, not the segment between them.
        GL.Begin(BeginMode.Points);
        rc.Projector.EmitVertexStackVec(line.Start, matrix);
        rc.Projector.EmitVertexStackVec(line.End, matrix);
        GL.End();
    }

    /// <summary>绘制圆弧。</summary>
    public static void DrawArc(this GdiRenderer rc, Arc arc)
    {
        // Center and both angles are copied into locals, since properties can't be passed by ref.
        Point3D center = arc.Center;
        MAngle startAngle = arc.StartAngle;
        MAngle endAngle = arc.EndAngle;
        rc.DrawArcGLInstanceAt3D(ref center, arc.Radius, ref startAngle, ref endAngle);
    }

    /// <summary>在指定的相机中绘制圆弧。</summary>
    public static void DrawArcTo(CameraBase camera, Arc arc)
    {
        Point3D center = arc.Center;
        MAngle startAngle = arc.StartAngle;
        MAngle endAngle = arc.EndAngle;
        GdiRenderer.DrawArcGLAt3D(camera, ref center, arc.Radius, ref startAngle, ref endAngle);
    }

    /// <summary>按指定的变换绘制圆弧。</summary>
    public static void DrawArcWithTransform(this GdiRenderer rc, Arc arc, Matrix4 matrix)
    {
        Point3D center = arc.Center;
        MAngle startAngle = arc.StartAngle;
        MAngle endAngle = arc.EndAngle;
        rc.DrawArcGLInstanceTransformed(ref center, arc.Radius, ref startAngle, ref endAngle, matrix);
    }

    /// <summary>在指定的相机中按指定的变换绘制圆弧。</summary>
    public static void DrawArcWithTransformTo(CameraBase camera, Arc arc, Matrix4 matrix)
    {
        Point3D center = arc.Center;
        MAngle startAngle = arc.StartAngle;
        MAngle endAngle = arc.EndAngle;
        GdiRenderer.DrawArcGLTransformed(camera, ref center, arc.Radius, ref startAngle, ref endAngle, matrix);
    }

    /// <summary>绘制圆弧的圆心与端点。</summary>
    public static void DrawArcSweep(this GdiRenderer rc, Arc arc, Matrix4 matrix)
    {
        // The center is always emitted; endpoint points follow only for a partial arc.
        GL.Begin(BeginMode.Points);
        rc.Projector.EmitVertexStackVec(arc.Center, matrix);
        MAngle startAngle = arc.StartAngle;
        MAngle endAngle = arc.EndAngle;
        // An arc running exactly from 0 to 360 degrees gets just its center. Any other pair, such
        // as 0 to 90, also emits both ends.
        if (startAngle.Degree != 0.0 || endAngle.Degree != 360.0)
        {
            // Each endpoint is the center offset by the angle's DeltaX and DeltaY scaled by the
            // radius, kept at the center's Z, and then mapped by the matrix inside the Projector.
            rc.Projector.EmitVertexStackXYZ(arc.Center.X + startAngle.DeltaX * arc.Radius,
                                            arc.Center.Y + startAngle.DeltaY * arc.Radius,
                                            arc.Center.Z, matrix);
            rc.Projector.EmitVertexStackXYZ(arc.Center.X + endAngle.DeltaX * arc.Radius,
                                            arc.Center.Y + endAngle.DeltaY * arc.Radius,
                                            arc.Center.Z, matrix);
        }
        GL.End();
    }

    /// <summary>绘制椭圆弧。</summary>
    public static void DrawEllipse(this GdiRenderer rc, Arc2 ellipse)
    {
        Point3D center = ellipse.Center;
        MAngle startAngle = ellipse.StartAngle;
        MAngle endAngle = ellipse.EndAngle;
        // Besides the center and the two sweep angles, the ellipse passes its own rotation and
        // both radii separately.
        MAngle rotation = ellipse.Rotation;
        rc.DrawSectorGLInstanceAt3D(ref center, ellipse.RadiusX, ellipse.RadiusY, ref startAngle, ref endAngle, ref rotation);
    }

    /// <summary>在指定的相机中绘制椭圆弧。</summary>
    public static void DrawEllipseTo(CameraBase camera, Arc2 ellipse)
    {
        Point3D center = ellipse.Center;
        MAngle startAngle = ellipse.StartAngle;
        MAngle endAngle = ellipse.EndAngle;
        MAngle rotation = ellipse.Rotation;
        GdiRenderer.DrawSectorGLAt3D(camera, ref center, ellipse.RadiusX, ellipse.RadiusY, ref startAngle, ref endAngle, ref rotation);
    }

    /// <summary>按指定的变换绘制椭圆弧。</summary>
    public static void DrawEllipseWithTransform(this GdiRenderer rc, Arc2 ellipse, Matrix4 matrix)
    {
        Point3D center = ellipse.Center;
        MAngle startAngle = ellipse.StartAngle;
        MAngle endAngle = ellipse.EndAngle;
        MAngle rotation = ellipse.Rotation;
        rc.DrawSectorGLInstanceTransformed(ref center, ellipse.RadiusX, ellipse.RadiusY, ref startAngle, ref endAngle, ref rotation, matrix);
    }

    /// <summary>在指定的相机中按指定的变换绘制椭圆弧。</summary>
    public static void DrawEllipseWithTransformTo(CameraBase camera, Arc2 ellipse, Matrix4 matrix)
    {
        Point3D center = ellipse.Center;
        MAngle startAngle = ellipse.StartAngle;
        MAngle endAngle = ellipse.EndAngle;
        MAngle rotation = ellipse.Rotation;
        GdiRenderer.DrawSectorGLTransformed(camera, ref center, ellipse.RadiusX, ellipse.RadiusY, ref startAngle, ref endAngle, ref rotation, matrix);
    }

    /// <summary>绘制椭圆弧的中心与端点。</summary>
    public static void DrawEllipseOutline(this GdiRenderer rc, Arc2 ellipse, Matrix4 matrix)
    {
        // The local matrix is given the two radii as scale, the ellipse rotation about the Z axis
        // and the center as translation, then combined with the caller's matrix. As a result, the
        // points below are written in a unit space around the origin.
        Matrix4 local = new Matrix4();
        local.SetScale(ellipse.RadiusX, ellipse.RadiusY, 1.0);
        MAngle rotation = ellipse.Rotation;
        local.SetRotation(ref rotation, 0.0, 0.0, 1.0);
        Point3D center = ellipse.Center;
        local.SetTranslationVector(ref center);
        local.Multiply(matrix);
        GL.Begin(BeginMode.Points);
        // The default Point3D is the origin, which the local matrix takes to the ellipse center; Z
        // stays zero for all three points.
        Point3D point = default(Point3D);
        rc.Projector.EmitVertexStackVec(point, local);
        MAngle startAngle = ellipse.StartAngle;
        // Start and end points reuse the same struct, setting only X and Y to the angle's DeltaX
        // and DeltaY. The radii are applied by the local matrix, not here.
        point.X = startAngle.DeltaX;
        point.Y = startAngle.DeltaY;
        rc.Projector.EmitVertexStackVec(point, local);
        MAngle endAngle = ellipse.EndAngle;
        point.X = endAngle.DeltaX;
        point.Y = endAngle.DeltaY;
        rc.Projector.EmitVertexStackVec(point, local);
        GL.End();
    }

    /// <summary>绘制折线。</summary>
    public static void DrawPolyline(this GdiRenderer rc, PointList list)
    {
        rc.DrawLinesGLInstance3D(list.Points);
    }

    /// <summary>在指定的相机中绘制折线。</summary>
    public static void DrawPolylineTo(CameraBase camera, PointList list)
    {
        GdiRenderer.DrawLinesGL3D(camera, list.Points);
    }

    /// <summary>按指定的变换绘制折线。</summary>
    public static void DrawPolylineWithTransform(this GdiRenderer rc, PointList list, Matrix4 matrix)
    {
        rc.DrawLinesGLInstanceTransformed(list.Points, matrix);
    }

    /// <summary>在指定的相机中按指定的变换绘制折线。</summary>
    public static void DrawPolylineWithTransformTo(CameraBase camera, PointList list, Matrix4 matrix)
    {
        GdiRenderer.DrawLinesTransformedGL(camera, list.Points, matrix);
    }

    /// <summary>绘制折线的顶点。</summary>
    public static void DrawPolylineVertices(this GdiRenderer rc, PointList list, Matrix4 matrix)
    {
        GL.Begin(BeginMode.Points);
        // This enumerates the PointList itself rather than its Points property. Every vertex is
        // emitted as a separate point, and an empty list produces an empty Begin/End pair.
        foreach (Point3D point in list)
            rc.Projector.EmitVertexStackVec(point, matrix);
        GL.End();
    }

    /// <summary>绘制曲线。</summary>
    public static void DrawCurve(this GdiRenderer rc, Polyline curve)
    {
        rc.DrawPointsGLInstance3D(curve.Points);
    }

    /// <summary>在指定的相机中绘制曲线。</summary>
    public static void DrawCurveTo(CameraBase camera, Polyline curve)
    {
        GdiRenderer.DrawPointsGL3D(camera, curve.Points);
    }

    /// <summary>按指定的变换绘制曲线。</summary>
    public static void DrawCurveWithTransform(this GdiRenderer rc, Polyline curve, Matrix4 matrix)
    {
        rc.DrawPointsGLInstanceTransformed(curve.Points, matrix);
    }

    /// <summary>在指定的相机中按指定的变换绘制曲线。</summary>
    public static void DrawCurveWithTransformTo(CameraBase camera, Polyline curve, Matrix4 matrix)
    {
        GdiRenderer.DrawPointsTransformedGL(camera, curve.Points, matrix);
    }

    /// <summary>绘制三角形。</summary>
    public static void DrawTriangle(this GdiRenderer rc, Triangle2 triangle)
    {
        // Vertices are copied to locals since the renderer takes them by ref.
        Point3D a = triangle.VertexA;
        Point3D b = triangle.VertexB;
        Point3D c = triangle.VertexC;
        rc.DrawTrianglesGLInstance3D(ref a, ref b, ref c);
    }

    /// <summary>在指定的相机中绘制三角形。</summary>
    public static void DrawTriangleTo(CameraBase camera, Triangle2 triangle)
    {
        Point3D a = triangle.VertexA;
        Point3D b = triangle.VertexB;
        Point3D c = triangle.VertexC;
        GdiRenderer.DrawTriangles3DGL(camera, ref a, ref b, ref c);
    }

    /// <summary>按指定的变换绘制三角形。</summary>
    public static void DrawTriangleWithTransform(this GdiRenderer rc, Triangle2 triangle, Matrix4 matrix)
    {
        Point3D a = triangle.VertexA;
        Point3D b = triangle.VertexB;
        Point3D c = triangle.VertexC;
        rc.DrawTrianglesGLInstanceTransformed(ref a, ref b, ref c, matrix);
    }

    /// <summary>在指定的相机中按指定的变换绘制三角形。</summary>
    public static void DrawTriangleWithTransformTo(CameraBase camera, Triangle2 triangle, Matrix4 matrix)
    {
        Point3D a = triangle.VertexA;
        Point3D b = triangle.VertexB;
        Point3D c = triangle.VertexC;
        GdiRenderer.DrawTrianglesTransformedGL(camera, ref a, ref b, ref c, matrix);
    }

    /// <summary>绘制三角形的顶点。</summary>
    public static void DrawTriangleFan(this GdiRenderer rc, Triangle2 triangle, Matrix4 matrix)
    {
        // Emits the three vertices as points, with no edges or fill.
        GL.Begin(BeginMode.Points);
        rc.Projector.EmitVertexStackVec(triangle.VertexA, matrix);
        rc.Projector.EmitVertexStackVec(triangle.VertexB, matrix);
        rc.Projector.EmitVertexStackVec(triangle.VertexC, matrix);
        GL.End();
    }

    /// <summary>绘制文字。</summary>
    public static void DrawText(this GdiRenderer rc, TextShape text)
    {
        // Text draws its Annotation; the TextShape itself is not passed on.
        rc.DrawAnnotationInstance(text.Annotation);
    }

    /// <summary>在指定的相机中绘制文字。</summary>
    public static void DrawTextTo(CameraBase camera, TextShape text)
    {
        GdiRenderer.DrawAnnotation(camera, text.Annotation);
    }

    /// <summary>按指定的变换绘制文字。</summary>
    public static void DrawTextWithTransform(this GdiRenderer rc, TextShape text, Matrix4 matrix)
    {
        rc.DrawAnnotationTransformedInstance(text.Annotation, matrix);
    }

    /// <summary>在指定的相机中按指定的变换绘制文字。</summary>
    public static void DrawTextWithTransformTo(CameraBase camera, TextShape text, Matrix4 matrix)
    {
        GdiRenderer.DrawAnnotationTransformed(camera, text.Annotation, matrix);
    }
}

internal partial class EntityCopier
{
    /// <summary>
    /// Maps source coordinates into the copy; null selects a plain copy in which nothing is moved,
    /// scaled or turned.
    /// </summary>
    private readonly Matrix4 transform;
    /// <summary>
    /// Factor applied to radii, text sizes and placement scales in the transformed path. It is not
    /// read from transform, so the caller must keep it consistent with the matrix.
    /// </summary>
    private readonly Double scale;
    /// <summary>
    /// Turn added to every copied angle by RotateAngle, built from the degrees given to the
    /// constructor.
    /// </summary>
    private readonly MAngle angle;
    /// <summary>
    /// Each style copied for an entity is passed through this registry, and the instance it returns
    /// is the one stored.
    /// </summary>
    private readonly StyleRegistry styleRegistry = new StyleRegistry();
    /// <summary>
    /// Maps each source line style to its copy. It is filled before any entity is copied so entity
    /// styles can be relinked.
    /// </summary>
    private readonly Dictionary<LineStyle2, LineStyle2> lineStyles = new Dictionary<LineStyle2, LineStyle2>();
    /// <summary>
    /// Maps each source layer to its copy. Placements and nodes look their owner up here, and an
    /// owner missing from the map makes the indexer throw KeyNotFoundException.
    /// </summary>
    private readonly Dictionary<ShapeCollection, ShapeCollection> collections = new Dictionary<ShapeCollection, ShapeCollection>();

    /// <summary>
    /// The constructor is private. Copies start through CopyGroup or CopyGroupTransformed, each
    /// using a fresh instance so the maps start empty.
    /// </summary>
    private EntityCopier(Matrix4 transform, Double scale, Double angle)
    {
        this.transform = transform;
        this.scale = scale;
        this.angle = new MAngle(angle);
    }

    /// <summary>
    /// Copies without moving anything: transform is null, so scale and angle are never read.
    /// </summary>
    internal static Document4 CopyGroup(Document4 source)
    {
        return new EntityCopier(null, 0.0, 0.0).DoGroupCopy(source);
    }

    /// <summary>
    /// The root layer's shapes and the non-root nodes are placed through transform, scaled by scale
    /// and turned by angle degrees.
    /// </summary>
    internal static Document4 CopyGroupTransformed(Document4 source, Matrix4 transform, Double scale, Double angle)
    {
        return new EntityCopier(transform, scale, angle).DoGroupCopy(source);
    }

    /// <summary>An angle of the source turned by the copy's angle, in degrees (0 to 360).</summary>
    private double RotateAngle(in MAngle source)
    {
        // Example: with a copy angle of 90 and a source angle of 300, the sum is 390, which
        // Normalize brings back into the stated range as 30.
        return (source + this.angle.Degree).Normalize().Degree;
    }

    /// <summary>
    /// Order matters: styles first, then layers, then nodes, because each later pass reads the maps
    /// the earlier one filled.
    /// </summary>
    private Document4 DoGroupCopy(Document4 source)
    {
        Document4 target = new Document4();

        // Every style is copied even if no entity uses it, and added to the target in source
        // order.
        foreach (LineStyle2 sOrigin in source.Styles)
        {
            LineStyle2 sCopy = new LineStyle2(sOrigin);
            this.lineStyles[sOrigin] = sCopy;
            target.AddStyle(sCopy);
        }

        // The copy layer is recorded and added before its shapes are copied. A placement in this
        // layer that refers to this layer or an earlier one finds its copy; one that refers to a
        // later layer does not.
        foreach (ShapeCollection cOrigin in source.Layers)
        {
            ShapeCollection cCopy = new ShapeCollection(cOrigin.Name);
            this.collections[cOrigin] = cCopy;
            target.AddLayer(cCopy);
            // Only the layer owning the root node is transformed. Every other layer is cloned as
            // it stands, and a copy without a transform clones them all.
            if (this.transform != null && cOrigin == source.RootNode.Owner)
            {
                foreach (Entity entity in cOrigin.Shapes)
                    this.TransEntity(entity, cCopy);
                // Skips the plain clone below so the root layer's shapes are not added twice.
                continue;
            }

            foreach (Entity entity in cOrigin.Shapes)
                this.CloneEntity(entity, cCopy);
        }

        // Nodes are rebuilt after all layers exist, so every owner lookup can succeed.
        foreach (Placement origin in source.Nodes)
        {
            Placement target1;
            // The root node, and every node in a plain copy, becomes a PlacementView given only
            // the copied layer. Only non-root nodes in a transformed copy get a full Placement.
            if (this.transform == null || origin == source.RootNode)
                target1 = new PlacementView(this.collections[origin.Owner]);
            else
            {
                // The node's origin is mapped through transform, its scale multiplied by the copy
                // scale and its rotation turned by the copy angle.
                Point3D position = this.transform.TransformPoint3D(origin.Origin);
                Point3D nscale = origin.Scale * this.scale;
                MAngle rotation = origin.Rotation;
                target1 = new Placement(this.collections[origin.Owner], ref position, ref nscale, this.RotateAngle(ref rotation));
            }
            target.AddNode(target1);
        }

        return target;
    }

    /// <summary>
    /// Copies one entity into the target layer with its geometry unchanged; only its style and, for
    /// placements, its owner layer are relinked to the copies.
    /// </summary>
    private void CloneEntity(Entity entity, ShapeCollection copy)
    {
        switch (entity)
        {
            case GeometryEntry entry:
                {
                    // A new Style is built from the entry key, its Layer is replaced by the copied
                    // line style, and the registry's result is used. A key whose line style is not
                    // among the source styles makes the lookup throw.
                    Style style = new Style(entry.Key);
                    style.Layer = this.lineStyles[style.Layer];
                    style = this.styleRegistry.Intern(style);
                    // Each geometry type is re-added through a layer call: markers through
                    // AddPoint, arcs through AddCircle, ellipses through AddArc, polylines through
                    // AddHatch, point lists through AddSpline and triangles through AddCurve.
                    // Angles go in as degrees.
                    switch (entry.Value)
                    {
                        case PointMarker marker:
                            {
                                Point3D center = marker.Center;
                                copy.AddPoint(style, ref center, marker.Mode, marker.Radius, marker.Angle.Degree);
                            }
                            return;
                        case LineShape line:
                            {
                                Point3D start = line.Start, end = line.End;
                                copy.AddLine(style, ref start, ref end);
                            }
                            return;
                        case Arc arc:
                            {
                                Point3D center = arc.Center;
                                copy.AddCircle(style, ref center, arc.Radius, arc.StartAngle.Degree, arc.EndAngle.Degree);
                            }
                            return;
                        case Arc2 ellipse:
                            {
                                Point3D center = ellipse.Center;
                                copy.AddArc(style, ref center, ellipse.RadiusX, ellipse.RadiusY,
                                            ellipse.StartAngle.Degree, ellipse.EndAngle.Degree, ellipse.Rotation.Degree);
                            }
                            return;
                        case Polyline curve:
                            // A new Polyline or PointList object is built from the source Points,
                            // so the copy does not hold the source shape object itself.
                            copy.AddHatch(style, new Polyline(curve.Points));
                            return;
                        case PointList list:
                            copy.AddSpline(style, new PointList(list.Points));
                            return;
                        case Triangle2 triangle:
                            {
                                Point3D a = triangle.VertexA, b = triangle.VertexB, c = triangle.VertexC;
                                copy.AddCurve(style, ref a, ref b, ref c);
                            }
                            return;
                        case TextShape text:
                            {
                                Point3D position = text.Position;
                                copy.AddText(style, ref position, text.Text, text.Height, text.Width,
                                             text.Alignment, text.Angle.Degree, text.Spacing, text.Font);
                            }
                            return;
                        // Geometry of any other type is dropped from the copy without an error.
                        default: return;
                    }
                }
            // Nested placements keep their origin, scale and rotation and only point at the copied
            // owner layer.
            case Placement placement:
                {
                    Point3D origin = placement.Origin;
                    Point3D nscale = placement.Scale;
                    copy.AddPlacement(new Placement(this.collections[placement.Owner], ref origin, ref nscale, placement.Rotation.Degree));
                }
                return;
            // Entities that are neither geometry entries nor placements are left out of the copy.
            default: return;
        }
    }

    /// <summary>
    /// Transformed counterpart of CloneEntity, used for the root layer. Points go through
    /// transform, lengths are multiplied by scale and angles pass through RotateAngle; style
    /// handling is the same.
    /// </summary>
    private void TransEntity(Entity entity, ShapeCollection copy)
    {
        switch (entity)
        {
            case GeometryEntry entry:
                {
                    Style style = new Style(entry.Key);
                    style.Layer = this.lineStyles[style.Layer];
                    style = this.styleRegistry.Intern(style);
                    switch (entry.Value)
                    {
                        case PointMarker marker:
                            {
                                Point3D center = this.transform.TransformPoint3D(marker.Center);
                                MAngle nangle = marker.Angle;
                                // The marker's position moves with the matrix, while its radius
                                // and angle come from scale and the copy angle.
                                copy.AddPoint(style, ref center, marker.Mode, marker.Radius * this.scale, this.RotateAngle(ref nangle));
                            }
                            return;
                        case LineShape line:
                            {
                                // A line needs only its two endpoints mapped; nothing is scaled
                                // separately.
                                Point3D start = this.transform.TransformPoint3D(line.Start);
                                Point3D end = this.transform.TransformPoint3D(line.End);
                                copy.AddLine(style, ref start, ref end);
                            }
                            return;
                        case Arc arc:
                            {
                                Point3D center = this.transform.TransformPoint3D(arc.Center);
                                // A full circle is re-added without angles, so nothing is turned.
                                // A partial arc keeps its sweep with both ends turned by the copy
                                // angle; for example, 0 to 90 under a 45 degree turn becomes 45 to
                                // 135.
                                if (arc.IsFullCircle)
                                {
                                    copy.AddCircle(style, ref center, arc.Radius * this.scale);
                                    return;
                                }
                                MAngle startAngle = arc.StartAngle;
                                MAngle endAngle = arc.EndAngle;
                                copy.AddCircle(style, ref center, arc.Radius * this.scale,
                                               this.RotateAngle(ref startAngle), this.RotateAngle(ref endAngle));
                            }
                            return;
                        case Arc2 ellipse:
                            {
                                Point3D center = this.transform.TransformPoint3D(ellipse.Center);
                                // A full ellipse keeps its 0 to 360 sweep and only turns its axis
                                // rotation, while a partial one turns start, end and rotation by
                                // the same amount. Both radii use the same scale, so the copy
                                // never stretches one axis more than the other.
                                if (ellipse.IsFullCircle)
                                {
                                    MAngle fullRotation = ellipse.Rotation;
                                    copy.AddArc(style, ref center, ellipse.RadiusX * this.scale, ellipse.RadiusY * this.scale,
                                                0.0, 360.0, this.RotateAngle(ref fullRotation));
                                    return;
                                }
                                MAngle startAngle = ellipse.StartAngle;
                                MAngle endAngle = ellipse.EndAngle;
                                MAngle rotation = ellipse.Rotation;
                                copy.AddArc(style, ref center, ellipse.RadiusX * this.scale, ellipse.RadiusY * this.scale,
                                            this.RotateAngle(ref startAngle), this.RotateAngle(ref endAngle), this.RotateAngle(ref rotation));
                            }
                            return;
                        case Polyline curve:
                            {
                                Polyline npoly = new Polyline();
                                // Every vertex is mapped through transform into a new list in the
                                // same order; an empty source yields an empty copy.
                                curve.Points.ForEach(value => npoly.Points.Add(this.transform.TransformPoint3D(value)));
                                copy.AddHatch(style, npoly);
                            }
                            return;
                        case PointList list:
                            {
                                PointList nlist = new PointList();
                                list.Points.ForEach(value => nlist.Points.Add(this.transform.TransformPoint3D(value)));
                                copy.AddSpline(style, nlist);
                            }
                            return;
                        case Triangle2 triangle:
                            {
                                Point3D a = this.transform.TransformPoint3D(triangle.VertexA);
                                Point3D b = this.transform.TransformPoint3D(triangle.VertexB);
                                Point3D c = this.transform.TransformPoint3D(triangle.VertexC);
                                copy.AddCurve(style, ref a, ref b, ref c);
                            }
                            return;
                        case TextShape text:
                            {
                                Point3D position = this.transform.TransformPoint3D(text.Position);
                                MAngle nangle = text.Angle;
                                // Height and width scale with the copy, while spacing, alignment
                                // and font stay as they are.
                                copy.AddText(style, ref position, text.Text, text.Height * this.scale, text.Width * this.scale,
                                             text.Alignment, this.RotateAngle(ref nangle), text.Spacing, text.Font);
                            }
                            return;
                        default: return;
                    }
                }
            case Placement placement:
                {
                    // The placement's origin, scale and rotation change the same way as a node's
                    // in DoGroupCopy, and its owner is relinked to the copied layer.
                    Point3D origin = this.transform.TransformPoint3D(placement.Origin);
                    Point3D nscale = placement.Scale * this.scale;
                    MAngle rotation = placement.Rotation;
                    copy.AddPlacement(new Placement(this.collections[placement.Owner], ref origin, ref nscale, this.RotateAngle(ref rotation)));
                }
                return;
            default: return;
        }
    }
}

/*
 * Extension methods on GdiRenderer that turn geometry objects into draw calls. The DrawMLines and
 * DrawDocument overloads wrap a StrokeRenderer around pdt and a transform, hand it a shape list or
 * a document, and dispose it when done. Draw, DrawTransformed and DrawMarkers test the runtime
 * type of a Geometry in a fixed order and forward it to the matching DrawPathAFill overload. That
 * overload reads the shape's points, angles or radii and calls a GdiRenderer primitive. Overloads
 * taking Elc pass it on so local points are mapped before drawing, and the marker overloads draw
 * filled marks of size LLevel at control points with a Brush.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;

/// <summary>
/// 为 GdiRenderer 提供各类几何图元的绘制扩展函数，以便于相关客户端使用。
/// </summary>
public static class ShapeRenderer
{
    #region 几何图元的绘制

    /// <summary>
    /// 绘制一组几何图元。
    /// ELc 为单位变换，图形直接在世界坐标系中绘制。
    /// </summary>
    /// <param name="pdt">绘图系统客户端。</param>
    /// <param name="pen">用于绘制线条的画笔。</param>
    /// <param name="cplist">几何图元列表。</param>
    public static void DrawMLines(this GdiRenderer pdt, Pen pen, System.Collections.ObjectModel.ReadOnlyCollection<Geometry> cplist)
    {
        // A default-constructed Matrix4 is used here, while the DrawDocument overloads below pass
        // Matrix4.Identity; the StrokeRenderer receives whichever matrix is built.
        Matrix4 Elc = new Matrix4();
        // Each call builds its own StrokeRenderer over pdt and the transform, and the using block
        // disposes it once drawing returns, so nothing from it outlives this call.
        using (StrokeRenderer elp = new StrokeRenderer(pdt, Elc))
        {
            elp.DrawShapes(pen, cplist);
        }
    }

    /// <summary>
    /// 绘制一组几何图元。
    /// Elc 为图形局部坐标变换。
    /// </summary>
    /// <param name="pdt">绘图系统客户端。</param>
    /// <param name="pen">用于绘制线条的画笔。</param>
    /// <param name="Elc">图形局部坐标变换。</param>
    /// <param name="cplist">几何图元列表。</param>
    public static void DrawMLines(this GdiRenderer pdt, Pen pen, Matrix4 Elc, System.Collections.ObjectModel.ReadOnlyCollection<Geometry> cplist)
    {
        // Elc is handed straight to the StrokeRenderer, so every shape in cplist is drawn under
        // the same local transform.
        using (StrokeRenderer elp = new StrokeRenderer(pdt, Elc))
        {
            elp.DrawShapes(pen, cplist);
        }
    }

    /// <summary>
    /// 绘制一个图形文档，不做局部坐标变换。
    /// </summary>
    /// <param name="pdt">绘图系统客户端。</param>
    /// <param name="document">图形文档。</param>
    public static void DrawDocument(this GdiRenderer pdt, Document4 document)
    {
        // Matrix4.Identity is passed explicitly, so document coordinates go to the renderer
        // unchanged.
        using (StrokeRenderer elp = new StrokeRenderer(pdt, Matrix4.Identity))
        {
            elp.DrawDocument(document);
        }
    }

    /// <summary>
    /// 使用指定颜色绘制一个图形文档，不做局部坐标变换。
    /// </summary>
    /// <param name="pdt">绘图系统客户端。</param>
    /// <param name="color">绘制颜色。</param>
    /// <param name="document">图形文档。</param>
    public static void DrawDocument(this GdiRenderer pdt, Color color, Document4 document)
    {
        // Same path as the uncoloured overload, but DrawDocumentWithColor is called so the given
        // color is used for the document.
        using (StrokeRenderer elp = new StrokeRenderer(pdt, Matrix4.Identity))
        {
            elp.DrawDocumentWithColor(color, document);
        }
    }

    /// <summary>
    /// 在图形局部坐标变换下绘制一个图形文档。
    /// </summary>
    /// <param name="pdt">绘图系统客户端。</param>
    /// <param name="Elc">图形局部坐标变换。</param>
    /// <param name="document">图形文档。</param>
    public static void DrawDocument(this GdiRenderer pdt, Matrix4 Elc, Document4 document)
    {
        // The document is drawn under Elc, with the same create, draw and dispose sequence as the
        // other overloads.
        using (StrokeRenderer elp = new StrokeRenderer(pdt, Elc))
        {
            elp.DrawDocument(document);
        }
    }

    /// <summary>
    /// 在图形局部坐标变换下使用指定颜色绘制一个图形文档。
    /// </summary>
    /// <param name="pdt">绘图系统客户端。</param>
    /// <param name="color">绘制颜色。</param>
    /// <param name="Elc">图形局部坐标变换。</param>
    /// <param name="document">图形文档。</param>
    public static void DrawDocument(this GdiRenderer pdt, Color color, Matrix4 Elc, Document4 document)
    {
        // Combines the Elc and color variants: the renderer holds Elc and DrawDocumentWithColor
        // supplies the color.
        using (StrokeRenderer elp = new StrokeRenderer(pdt, Elc))
        {
            elp.DrawDocumentWithColor(color, document);
        }
    }

    #endregion


    #region DrawPathAFill 的扩展函数

    /// <summary>
    /// 画一个几何图元实例，封闭的图元使用 Brush 进行着色。
    /// ELc 为单位变换，图形直接在世界坐标系中绘制。
    /// </summary>
    /// <param name="pdt">绘图系统客户端。</param>
    /// <param name="pen">用于绘制线条的画笔。</param>
    /// <param name="brush">用于填充的画刷。</param>
    /// <param name="path">几何图元实例。</param>
    public static void Draw(this GdiRenderer pdt, Pen pen, Brush brush, Geometry path)
    {
        // The type tests below run top to bottom and only the first match draws. A Geometry of
        // none of these eight types, or a null path, matches no branch and draws nothing.
        Geometry ipath = path;
        {
            // Point markers are the only case here that uses both pen and brush: the pen for the
            // outline and the brush for the fill.
            if (ipath as PointMarker != null)
            {
                PointMarker sDot = ipath as PointMarker;
                DrawPathAFill(pdt, pen, brush, sDot);
            }
            else if (ipath as LineShape != null)
            {
                LineShape sStraight = ipath as LineShape;
                DrawPathAFill(pdt, pen, sStraight);
            }
            else if (ipath as Arc != null)
            {
                Arc sRingArc = ipath as Arc;
                DrawPathAFill(pdt, pen, sRingArc);
            }
            else if (ipath as Arc2 != null)
            {
                Arc2 sEllipseArc = ipath as Arc2;
                DrawPathAFill(pdt, pen, sEllipseArc);
            }
            else if (ipath as Polyline != null)
            {
                Polyline sSpline = ipath as Polyline;
                DrawPathAFill(pdt, pen, sSpline);
            }
            else if (ipath as PointList != null)
            {
                PointList sPolygon = ipath as PointList;
                // The PointList object itself is passed to DrawPath3D with false, the open-path
                // flag, whereas the Polyline overload passes true.
                pdt.DrawPath3D(pen, sPolygon, false);
            }
            else if (ipath as Triangle2 != null)
            {
                Triangle2 sParallelogram = ipath as Triangle2;
                // Triangles and text use only the brush; the pen argument is ignored for these two
                // types.
                DrawPathAFill(pdt, brush, sParallelogram);
            }
            else if (ipath as TextShape != null)
            {
                TextShape sTriangle = ipath as TextShape;
                DrawPathAFill(pdt, brush, sTriangle);
            }
        }
    }

    /// <summary>
    /// 画一个几何图元实例，封闭的图元使用 Brush 进行着色。
    /// Elc 为图形局部坐标变换。
    /// </summary>
    /// <param name="pdt">绘图系统客户端。</param>
    /// <param name="pen">用于绘制线条的画笔。</param>
    /// <param name="brush">用于填充的画刷。</param>
    /// <param name="path">几何图元实例，其控制点在局部坐标系中定义。</param>
    /// <param name="Elc">图形局部坐标变换。</param>
    public static void DrawTransformed(this GdiRenderer pdt, Pen pen, Brush brush, Geometry path, Matrix4 Elc)
    {
        // Same dispatch order as Draw, but every branch forwards Elc so the shape's control points
        // are taken as local coordinates.
        Geometry ipath = path;
        {
            if (ipath as PointMarker != null)
            {
                PointMarker sDot = ipath as PointMarker;
                DrawPathAFill(pdt, pen, brush, sDot, Elc);
            }
            else if (ipath as LineShape != null)
            {
                LineShape sStraight = ipath as LineShape;
                DrawPathAFill(pdt, pen, sStraight, Elc);
            }
            else if (ipath as Arc != null)
            {
                Arc sRingArc = ipath as Arc;
                DrawPathAFill(pdt, pen, sRingArc, Elc);
            }
            else if (ipath as Arc2 != null)
            {
                Arc2 sEllipseArc = ipath as Arc2;
                DrawPathAFill(pdt, pen, sEllipseArc, Elc);
            }
            else if (ipath as Polyline != null)
            {
                Polyline sSpline = ipath as Polyline;
                DrawPathAFill(pdt, pen, sSpline, Elc);
            }
            else if (ipath as PointList != null)
            {
                PointList sPolygon = ipath as PointList;
                // As in Draw, the PointList itself goes to DrawPathTransformed with the open flag
                // false.
                pdt.DrawPathTransformed(pen, sPolygon, Elc, false);
            }
            else if (ipath as Triangle2 != null)
            {
                Triangle2 sParallelogram = ipath as Triangle2;
                DrawPathAFill(pdt, brush, sParallelogram, Elc);
            }
            else if (ipath as TextShape != null)
            {
                TextShape sTriangle = ipath as TextShape;
                DrawPathAFill(pdt, brush, sTriangle, Elc);
            }
        }
    }

    /// <summary>
    /// 使用 Brush 在几何图元的控制点处绘制标记。
    /// Elc 为图形局部坐标变换。
    /// </summary>
    /// <param name="pdt">绘图系统客户端。</param>
    /// <param name="brush">用于填充的画刷。</param>
    /// <param name="path">几何图元实例，其控制点在局部坐标系中定义。</param>
    /// <param name="Elc">图形局部坐标变换。</param>
    /// <param name="LLevel">控制点标记的尺寸。</param>
    public static void DrawMarkers(this GdiRenderer pdt, Brush brush, Geometry path, Matrix4 Elc, float LLevel)
    {
        // Control-point marks are drawn for the types below. A Polyline has no branch here, so it
        // gets no marks and the call does nothing for it.
        Geometry ipath = path;
        {
            if (ipath as PointMarker != null)
            {
                PointMarker sDot = ipath as PointMarker;
                DrawPathAFill(pdt, brush, sDot, Elc, LLevel);
            }
            else if (ipath as LineShape != null)
            {
                LineShape sStraight = ipath as LineShape;
                DrawPathAFill(pdt, brush, sStraight, Elc, LLevel);
            }
            else if (ipath as Arc != null)
            {
                Arc sRingArc = ipath as Arc;
                DrawPathAFill(pdt, brush, sRingArc, Elc, LLevel);
            }
            else if (ipath as Arc2 != null)
            {
                Arc2 sEllipseArc = ipath as Arc2;
                DrawPathAFill(pdt, brush, sEllipseArc, Elc, LLevel);
            }
            else if (ipath as PointList != null)
            {
                PointList sPolygon = ipath as PointList;
                DrawPathAFill(pdt, brush, sPolygon, Elc, LLevel);
            }
            else if (ipath as Triangle2 != null)
            {
                Triangle2 sParallelogram = ipath as Triangle2;
                DrawPathAFill(pdt, brush, sParallelogram, Elc, LLevel);
            }
            else if (ipath as TextShape != null)
            {
                TextShape sTriangle = ipath as TextShape;
                DrawPathAFill(pdt, brush, sTriangle, Elc, LLevel);
            }

        }
    }
    #endregion

    #region 各派生图元的绘制

    /// <summary>
    /// 绘制点标记。
    /// </summary>
    public static void DrawPathAFill(this GdiRenderer pdt, Pen pen, Brush brush, PointMarker dot)
    {
        CyraVio.Point3D center = dot.Center;
        pdt.DrawShapeCore(pen, brush, ref center, dot.Mode, dot.Radius, dot.Angle);
    }

    /// <summary>
    /// 在图形局部坐标变换下绘制点标记，标记方向随变换的旋转一同旋转。
    /// </summary>
    public static void DrawPathAFill(this GdiRenderer pdt, Pen pen, Brush brush, PointMarker dot, Matrix4 Elc)
    {
        // The images of the local origin and the unit x point under Elc are compared to get the
        // rotation Elc applies, so the marker's angle turns with the transform.
        CyraVio.Point2D origin = Elc.TransformXY(0d, 0d);
        CyraVio.Point2D axis = Elc.TransformXY(1d, 0d);
        CyraVio.MAngle rotation = CyraVio.Point2D.AngleBetween(ref origin, ref axis);
        // Example: with dot.Angle 30° and a measured rotation of 90°, sum is 120° before Normalize
        // adjusts it.
        CyraVio.MAngle sum = dot.Angle + rotation;
        CyraVio.MAngle angle = sum.Normalize();
        // Center and angle are copied into locals because they are passed by ref; anything the
        // callee does through ref touches only these copies, not dot.
        CyraVio.Point3D center = dot.Center;
        pdt.DrawShapeTransformed(pen, brush, ref center, dot.Mode, dot.Radius, ref angle, Elc);
    }

    /// <summary>
    /// 在点标记的中心处绘制控制点标记。
    /// </summary>
    public static void DrawPathAFill(this GdiRenderer pdt, Brush brush, PointMarker dot, Matrix4 Elc, float LLevel)
    {
        // A PointMarker has a single control point, its center.
        pdt.FillTransformedMarker(brush, dot.Center, Elc, LLevel);
    }

    /// <summary>
    /// 绘制直线段。
    /// </summary>
    public static void DrawPathAFill(this GdiRenderer pdt, Pen pen, LineShape line)
    {
        // The whole edge is handed over at once; projection to the screen happens inside
        // DrawProjectedEdge3D.
        pdt.DrawProjectedEdge3D(pen, line.Edge);
    }

    /// <summary>
    /// 在图形局部坐标变换下绘制直线段。
    /// </summary>
    public static void DrawPathAFill(this GdiRenderer pdt, Pen pen, LineShape line, Matrix4 Elc)
    {
        pdt.DrawProjectedEdgeTransformed(pen, line.Edge, Elc);
    }

    /// <summary>
    /// 在直线段的两个端点处绘制控制点标记。
    /// </summary>
    public static void DrawPathAFill(this GdiRenderer pdt, Brush brush, LineShape line, Matrix4 Elc, float LLevel)
    {
        // Two marks, one at each end of the segment, both mapped through Elc.
        pdt.FillTransformedMarker(brush, line.StartPoint, Elc, LLevel);
        pdt.FillTransformedMarker(brush, line.EndPoint, Elc, LLevel);
    }

    /// <summary>
    /// 绘制圆弧。
    /// </summary>
    public static void DrawPathAFill(this GdiRenderer pdt, Pen pen, Arc arc)
    {
        // Values are copied into locals so they can be passed by ref without the arc itself being
        // passed by reference.
        CyraVio.Point3D center = arc.Center;
        double radius = arc.Radius;
        CyraVio.MAngle start = arc.StartAngle;
        CyraVio.MAngle end = arc.EndAngle;
        pdt.DrawArcAt3D(pen, ref center, radius, ref start, ref end);
    }

    /// <summary>
    /// 在图形局部坐标变换下绘制圆弧。
    /// </summary>
    public static void DrawPathAFill(this GdiRenderer pdt, Pen pen, Arc arc, Matrix4 Elc)
    {
        CyraVio.Point3D center = arc.Center;
        double radius = arc.Radius;
        CyraVio.MAngle start = arc.StartAngle;
        CyraVio.MAngle end = arc.EndAngle;
        pdt.DrawArcTransformed(pen, ref center, radius, ref start, ref end, Elc);
    }

    /// <summary>
    /// 在圆弧的圆心处绘制控制点标记；不是整圆时，再在起点和终点处绘制标记。
    /// </summary>
    public static void DrawPathAFill(this GdiRenderer pdt, Brush brush, Arc arc, Matrix4 Elc, float LLevel)
    {
        // The center mark is always drawn, even for a full circle.
        pdt.FillTransformedMarker(brush, arc.Center, Elc, LLevel);
        CyraVio.MAngle start = arc.StartAngle;
        CyraVio.MAngle end = arc.EndAngle;
        // A full circle is recognised only by exact values 0° and 360°. Any other pair counts as
        // partial: start 90°, end 180° gives three marks, and so does start -180°, end 180°.
        if (start.Degree != 0d || end.Degree != 360d)
        {
            pdt.FillTransformedMarker(brush, arc.StartPoint, Elc, LLevel);
            pdt.FillTransformedMarker(brush, arc.EndPoint, Elc, LLevel);
        }
    }

    /// <summary>
    /// 绘制椭圆弧。
    /// </summary>
    public static void DrawPathAFill(this GdiRenderer pdt, Pen pen, Arc2 arc)
    {
        // Rotation is the tilt of the ellipse's x radius; it is passed with the radii and sweep
        // angles to DrawSectorAt3D.
        CyraVio.Point3D center = arc.Center;
        double radiusX = arc.RadiusX;
        double radiusY = arc.RadiusY;
        CyraVio.MAngle start = arc.StartAngle;
        CyraVio.MAngle end = arc.EndAngle;
        CyraVio.MAngle rotation = arc.Rotation;
        pdt.DrawSectorAt3D(pen, ref center, radiusX, radiusY, ref start, ref end, ref rotation);
    }

    /// <summary>
    /// 在图形局部坐标变换下绘制椭圆弧。
    /// </summary>
    public static void DrawPathAFill(this GdiRenderer pdt, Pen pen, Arc2 arc, Matrix4 Elc)
    {
        // Same values as the untransformed overload, with Elc appended so DrawSectorTransformed
        // maps them from local coordinates.
        CyraVio.Point3D center = arc.Center;
        double radiusX = arc.RadiusX;
        double radiusY = arc.RadiusY;
        CyraVio.MAngle start = arc.StartAngle;
        CyraVio.MAngle end = arc.EndAngle;
        CyraVio.MAngle rotation = arc.Rotation;
        pdt.DrawSectorTransformed(pen, ref center, radiusX, radiusY, ref start, ref end, ref rotation, Elc);
    }

    /// <summary>
    /// 在椭圆弧的中心处绘制控制点标记；不是整椭圆时，再在起点和终点处绘制标记。
    /// </summary>
    public static void DrawPathAFill(this GdiRenderer pdt, Brush brush, Arc2 arc, Matrix4 Elc, float LLevel)
    {
        // The marks are computed in a unit frame: a matrix is built from the two radii, a rotation
        // about the z axis by arc.Rotation and a translation to the center, then multiplied by
        // Elc, so a unit-frame point lands on the ellipse in Elc's space.
        Matrix4 local = new Matrix4();
        local.SetScale(arc.RadiusX, arc.RadiusY, 1d);
        CyraVio.MAngle angle = arc.Rotation;
        local.SetRotation(ref angle, 0d, 0d, 1d);
        CyraVio.Point3D center = arc.Center;
        local.SetTranslationVector(ref center);
        local.Multiply(Elc);

        // The default point (0, 0, 0) in the unit frame maps to the ellipse center.
        CyraVio.Point3D point = default(CyraVio.Point3D);
        local.TransformPoint3DInPlace(ref point);
        // Points here are mapped by local and then projected by pdt.Projector before
        // FillPointMarker, instead of going through FillTransformedMarker as the other shapes do.
        pdt.Projector.ApplyTransform(ref point);
        pdt.FillPointMarker(brush, ref point, LLevel);

        CyraVio.MAngle start = arc.StartAngle;
        CyraVio.MAngle end = arc.EndAngle;
        // Same exact full-sweep test as Arc: 0° to 360° gets only the center mark.
        if (start.Degree == 0d && end.Degree == 360d)
        {
            return;
        }

        // The one point variable is reused; X, Y and Z are all reset here because the in-place
        // transform and projection overwrote them.
        point.X = start.DeltaX;
        point.Y = start.DeltaY;
        point.Z = 0d;
        // (start.DeltaX, start.DeltaY, 0) lies in the unit frame, so the scale and rotation in
        // local carry it onto the ellipse at the start angle.
        local.TransformPoint3DInPlace(ref point);
        pdt.Projector.ApplyTransform(ref point);
        pdt.FillPointMarker(brush, ref point, LLevel);

        // Same steps as for the start point, now with the end angle's values.
        point.X = end.DeltaX;
        point.Y = end.DeltaY;
        point.Z = 0d;
        local.TransformPoint3DInPlace(ref point);
        pdt.Projector.ApplyTransform(ref point);
        pdt.FillPointMarker(brush, ref point, LLevel);
    }

    /// <summary>
    /// 绘制点列构成的不封闭折线。
    /// </summary>
    public static void DrawPathAFill(this GdiRenderer pdt, Pen pen, PointList polygon)
    {
        // Only the Points collection is passed, with false so the last point is not joined back to
        // the first.
        pdt.DrawPath3D(pen, polygon.Points, false);
    }

    /// <summary>
    /// 在图形局部坐标变换下绘制点列构成的不封闭折线。
    /// </summary>
    public static void DrawPathAFill(this GdiRenderer pdt, Pen pen, PointList polygon, Matrix4 Elc)
    {
        // Same open path as above, with each point mapped through Elc.
        pdt.DrawPathTransformed(pen, polygon.Points, Elc, false);
    }

    /// <summary>
    /// 在点列的每个点处绘制控制点标记。
    /// </summary>
    public static void DrawPathAFill(this GdiRenderer pdt, Brush brush, PointList polygon, Matrix4 Elc, float LLevel)
    {
        // One mark per stored point, in list order; an empty list draws no marks.
        foreach (CyraVio.Point3D point in polygon.Points)
        {
            pdt.FillTransformedMarker(brush, point, Elc, LLevel);
        }
    }

    /// <summary>
    /// 绘制封闭的多段线。
    /// </summary>
    public static void DrawPathAFill(this GdiRenderer pdt, Pen pen, Polyline spline)
    {
        // true closes the path, joining the last point back to the first.
        pdt.DrawPath3D(pen, spline, true);
    }

    /// <summary>
    /// 在图形局部坐标变换下绘制封闭的多段线。
    /// </summary>
    public static void DrawPathAFill(this GdiRenderer pdt, Pen pen, Polyline spline, Matrix4 Elc)
    {
        // Closed as above, with the spline's points taken as local coordinates under Elc.
        pdt.DrawPathTransformed(pen, spline, Elc, true);
    }

    /// <summary>
    /// 使用 Brush 填充三角形。
    /// </summary>
    public static void DrawPathAFill(this GdiRenderer pdt, Brush brush, Triangle2 triangle)
    {
        // The vertices are copied into locals because FillTriangle3D takes them by ref.
        CyraVio.Point3D vertexA = triangle.VertexA;
        CyraVio.Point3D vertexB = triangle.VertexB;
        CyraVio.Point3D vertexC = triangle.VertexC;
        pdt.FillTriangle3D(brush, ref vertexA, ref vertexB, ref vertexC);
    }

    /// <summary>
    /// 在图形局部坐标变换下使用 Brush 填充三角形。
    /// </summary>
    public static void DrawPathAFill(this GdiRenderer pdt, Brush brush, Triangle2 triangle, Matrix4 Elc)
    {
        // Unlike the untransformed overload, the vertices are passed by value here together with
        // Elc.
        pdt.FillTriangleTransformed(brush, triangle.VertexA, triangle.VertexB, triangle.VertexC, Elc);
    }

    /// <summary>
    /// 在三角形的三个顶点处绘制控制点标记。
    /// </summary>
    public static void DrawPathAFill(this GdiRenderer pdt, Brush brush, Triangle2 triangle, Matrix4 Elc, float LLevel)
    {
        // Three marks, one per vertex, each mapped through Elc.
        pdt.FillTransformedMarker(brush, triangle.VertexA, Elc, LLevel);
        pdt.FillTransformedMarker(brush, triangle.VertexB, Elc, LLevel);
        pdt.FillTransformedMarker(brush, triangle.VertexC, Elc, LLevel);
    }

    /// <summary>
    /// 使用 Brush 绘制文字。
    /// </summary>
    public static void DrawPathAFill(this GdiRenderer pdt, Brush brush, TextShape text)
    {
        // The text is drawn from its Annotation with the brush only; no pen is involved.
        pdt.FillAnnotation(brush, text.Annotation);
    }

    /// <summary>
    /// 在图形局部坐标变换下使用 Brush 绘制文字。
    /// </summary>
    public static void DrawPathAFill(this GdiRenderer pdt, Brush brush, TextShape text, Matrix4 Elc)
    {
        // The Annotation is drawn under Elc, so its placement follows the local transform.
        pdt.FillAnnotationTransformed(brush, text.Annotation, Elc);
    }

    /// <summary>
    /// 在文字的定位点处绘制控制点标记。
    /// </summary>
    public static void DrawPathAFill(this GdiRenderer pdt, Brush brush, TextShape text, Matrix4 Elc, float LLevel)
    {
        // Text has a single control point, its Position, mapped through Elc like the other marks.
        pdt.FillTransformedMarker(brush, text.Position, Elc, LLevel);
    }

    #endregion
}

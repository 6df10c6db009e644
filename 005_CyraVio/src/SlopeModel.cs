using System.Collections.Generic;
using CyraVio;

/// <summary>
/// 实现等高线获取控制高程
/// </summary>
internal class SlopeModel
{
    /// <summary>
    /// 是否启用
    /// </summary>
    private readonly bool enabled;

    /// <summary>
    /// 平面方程式参数
    /// </summary>
    private readonly double[] planeCoefficients;

    /// <summary>
    /// 坐标
    /// </summary>
    private Point3D origin;

    /// <summary>
    /// 初始化<see cref="SlopeModel"/>类的新实例。
    /// </summary>
    /// <param name="enable">是否启用</param>
    internal SlopeModel(bool enable)
    {
        enabled = enable;
        planeCoefficients = new double[3];
    }

    /// <summary>
    /// 计算参数，将平面方程写成ax+by+cz+d=0的形式
    /// </summary>
    /// <param name="surroundingPoints">周围点</param>
    /// <param name="pointIndex">要计算的点的索引</param>
    internal void CorrectAtIndex(IList<NamedPoint> surroundingPoints, int pointIndex)
    {
        // 不启用则完全跳过这个计算
        if (!enabled)
        {
            return;
        }

        int count = surroundingPoints.Count;
        // With exactly two points no third point exists, so the plane is built from the segment
        // alone.
        if (count == 2)
        {
            if (pointIndex == 0)
            {
                FitTwoPoints(surroundingPoints[pointIndex], surroundingPoints[pointIndex + 1]);
            }
            else
            {
                FitTwoPoints(surroundingPoints[pointIndex - 1], surroundingPoints[pointIndex]);
            }
        }
        else if (pointIndex == 0)
        {
            // At the ends the window of three shifts inward so that the indices stay in range; in
            // the middle the point is centred.
            FitThreePoints(surroundingPoints[pointIndex], surroundingPoints[pointIndex + 1], surroundingPoints[pointIndex + 2]);
        }
        else if (pointIndex == count - 1)
        {
            FitThreePoints(surroundingPoints[pointIndex - 2], surroundingPoints[pointIndex - 1], surroundingPoints[pointIndex]);
        }
        else
        {
            FitThreePoints(surroundingPoints[pointIndex - 1], surroundingPoints[pointIndex], surroundingPoints[pointIndex + 1]);
        }
    }

    /// <summary>
    /// 根据参数计算Z值
    /// </summary>
    /// <param name="p">点</param>
    /// <returns>z值</returns>
    internal double ElevationAt(Point2D p)
    {
        if (!enabled)
        {
            return 0.0;
        }

        // Solves a*(x-x0) + b*(y-y0) + c*(z-z0) = 0 for z about the stored origin. If c is zero
        // (vertical plane, e.g. coincident points in plan) this divides by zero.
        return -(planeCoefficients[0] * (p.X - origin.X) + (planeCoefficients[1] * (p.Y - origin.Y))) / planeCoefficients[2] + origin.Z;
    }

    /// <summary>
    /// 实现z值计算3个点方法
    /// </summary>
    /// <param name="p0">起始点</param>
    /// <param name="p1">第2个点</param>
    /// <param name="p2">第3个点</param>
    private void FitThreePoints(NamedPoint p0, NamedPoint p1, NamedPoint p2)
    {
        FitPlane(p0.Position, p1.Position, p2.Position);
        if (planeCoefficients[2] == 0.0)
        {
            FitTwoPoints(p0, p2);
        }
    }

    /// <summary>
    /// 实现z值计算2个点方法
    /// </summary>
    /// <param name="p0">起始点</param>
    /// <param name="p1">第2个点</param>
    private void FitTwoPoints(NamedPoint p0, NamedPoint p1)
    {
        // Half the plan vector from p0 to p1, rotated 90 degrees below, gives a sideways offset of
        // half the segment length.
        Point2D vec = (Point2D)(p1.Position - p0.Position) / 2.0;

        vec.Rotate90();

        // Two points placed either side of p1 at p1's height make the plane level across the
        // segment and sloped only along it. Example: p0=(0,0,0), p1=(10,0,5) gives side points
        // (10,±5,5), so z rises 0.5 per unit of x.
        Point2D offset = (Point2D)p1.Position - vec;
        Point3D p0_1 = new Point3D(in offset, p1.Position.Z);

        offset = (Point2D)p1.Position + vec;
        Point3D p1_1 = new Point3D(in offset, p1.Position.Z);

        FitPlane(p0.Position, p0_1, p1_1);
    }

    private void FitPlane(Point3D p0, Point3D p1, Point3D p2)
    {
        // Later calls to ElevationAt measure x, y and z from this point, so the origin has to
        // change together with the coefficients.
        origin = p0;//临时将原点平移到p0
        double vec10_x = p1.X - p0.X;
        double vec10_y = p1.Y - p0.Y;
        double vec10_z = p1.Z - p0.Z;

        double vec30_x = p2.X - p0.X;
        double vec30_y = p2.Y - p0.Y;
        double vec30_z = p2.Z - p0.Z;

        // The cross product of the two edge vectors from p0 is the plane normal (a,b,c). The d
        // term is left out because the origin lies on the plane.
        planeCoefficients[0] = vec10_y * vec30_z - vec30_y * vec10_z; //abc为做成平面的法线向量
        planeCoefficients[1] = vec10_z * vec30_x - vec30_z * vec10_x;
        planeCoefficients[2] = vec10_x * vec30_y - vec30_x * vec10_y;
    }
}

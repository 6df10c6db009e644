/*
 * Turns the document's Labels polyline into the Contours list of drawable pieces (lines, circular
 * arcs and spirals), each tagged with the index of the input point that produced it. The loop
 * walks the points while prePoint marks where the last emitted piece ended. Each vertex is
 * classified from its three values, and every curve is preceded by a tangent line from prePoint to
 * the curve's first point. CurveGeometry computes the curve's key points, and the Add helpers copy
 * them into PathSegment records; the parts of a compound curve all read one ShapeRecord.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using CyraVio;

/// <summary>生成线条绘制用的枚举型坐标串</summary>
internal static class RouteOffsetBuilder
{
    /// <summary>生成线条绘制用的枚举型坐标串。</summary>
    /// <param name="entry">输入条目。输出条目除了enumPoints之外，其它属性均不变</param>
    internal static void GenerateOffsets(Document entry)
    {
        IList<NamedPoint> inputPoints = entry.Labels;

        List<PathSegment> enumPoints = entry.Contours;
        // Contours is cleared before the count check, so fewer than two points leaves it empty.
        enumPoints.Clear();

        if (inputPoints.Count < 2) // 折线轨迹数据最少需要2个点
        {
            return;
        }

        Point2D prePoint = (Point2D)inputPoints[0].Position;
        int i = 1;
        while (i < inputPoints.Count) // 线条的绘制是从第一个线段的起点开始，当前线段的终点是下一个线段的起点
        {
            if (inputPoints[i - 1].Position != inputPoints[i].Position) // 连续点重合的情况下可以跳过
            {
                // The last point has no next neighbour. That is why last is tested first in the
                // conditions below, so inputPoints[i + 1] is never read past the end.
                bool last = i == inputPoints.Count - 1;
                CurveKind type = CurveGeometry.ClassifyCurve(inputPoints[i].FirstValue, inputPoints[i].SecondValue, inputPoints[i].ThirdValue);
                MAngle hdg1, hdg2;
                Point3D p1 = inputPoints[i - 1].Position;
                Point3D p2 = inputPoints[i].Position;
                // hdg1 is the bearing of the incoming leg and hdg2 that of the outgoing leg.
                MAngle m = Point3D.Bearing(ref p1, ref p2);
                hdg1 = m.Normalize();
                if (!last) // 最后一个点可认为与前一个线段的方向相同
                {
                    p1 = inputPoints[i].Position;
                    p2 = inputPoints[i + 1].Position;
                    m = Point3D.Bearing(ref p1, ref p2);
                    hdg2 = m.Normalize();
                }
                else
                {
                    hdg2 = hdg1;
                }

                // Whatever ClassifyCurve returned, the vertex becomes a plain line in three cases:
                // it is the last point, the next point coincides with it, or the two legs run in
                // the same or exactly opposite directions.
                if (last || inputPoints[i + 1].Position == inputPoints[i].Position)
                {
                    type = CurveKind.Line;
                }
                else if (hdg1 == hdg2 || MAngle.DirectedDifference(ref hdg1, ref hdg2).Degree == 180.0)
                {
                    type = CurveKind.Line;
                }

                switch (type)
                {
                    case CurveKind.Line:
                        Point2D curPoint = (Point2D)inputPoints[i].Position;
                        AddLine(enumPoints, ref hdg1, ref prePoint, ref curPoint, i);
                        prePoint = curPoint;
                        break;
                    case CurveKind.Arc:
                        // The arc is fitted to the previous, current and next points, with
                        // SecondValue as its radius; AddArc stores that value as Radius.
                        LayerInfo arc = new LayerInfo()
                        {
                            StartPoint = (Point2D)inputPoints[i - 1].Position,
                            EndPoint = (Point2D)inputPoints[i].Position,
                            ControlPoint = (Point2D)inputPoints[i + 1].Position,
                            Weight = inputPoints[i].SecondValue
                        };
                        // If the arc cannot be computed, nothing is emitted and prePoint stays
                        // put. The next piece's line then starts from the older end and covers the
                        // gap.
                        if (!CurveGeometry.ComputeTransitionPoints(ref arc))
                        {
                            break;
                        }

                        // BoundsMax is the arc's start on the incoming leg, so this tangent line
                        // ends where the arc begins. Origin, the arc's far end, becomes the next
                        // start.
                        AddLine(enumPoints, ref hdg1, ref prePoint, ref arc.BoundsMax, i);
                        AddArc(enumPoints, ref arc, ref hdg1, ref hdg2, i);
                        prePoint = arc.Origin;
                        break;
                    case CurveKind.SpiralSpiral:
                    case CurveKind.SpiralArcSpiral:
                        // FirstValue, SecondValue and ThirdValue go into Rotation, Scale and Skew.
                        // AddSpiral stores Rotation with the entry spiral and Skew with the exit
                        // spiral, and Scale serves as the circular radius.
                        ShapeRecord sp = new ShapeRecord()
                        {
                            Anchor = (Point2D)inputPoints[i - 1].Position,
                            Pivot = (Point2D)inputPoints[i].Position,
                            Offset = (Point2D)inputPoints[i + 1].Position,
                            Scale = inputPoints[i].SecondValue,
                            Rotation = inputPoints[i].FirstValue,
                            Skew = inputPoints[i].ThirdValue
                        };
                        if (!CurveGeometry.ComputeCompoundCurve(ref sp))
                        {
                            break;
                        }

                        // Corner2 is where the entry spiral leaves the incoming leg. The parts
                        // then run from Corner2 to Corner4, from Corner4 to Center, and from
                        // Center to Corner3.
                        AddLine(enumPoints, ref hdg1, ref prePoint, ref sp.Corner2, i);

                        // tdg carries the heading at the end of each part into the next one, so
                        // each part starts on the previous part's exit heading.
                        MAngle tdg = hdg1;

                        // 追加入口缓和曲线
                        if (sp.Header.SpiralLength > 0.0)
                        {
                            MAngle ent = tdg;
                            // The spiral angle is added for a counter-clockwise turn and
                            // subtracted otherwise. For example, heading 30 degrees with a 5
                            // degree angle gives 35 counter-clockwise or 25 otherwise.
                            if (sp.Fill == TurnDirection.CounterClockwise)
                            {
                                ent = ent + sp.Header.SpiralAngle;
                            }
                            else
                            {
                                ent = ent - sp.Header.SpiralAngle;
                            }
                            ent = ent.Normalize();
                            AddSpiral(enumPoints, ref sp, tdg, ent, false, i);
                            tdg = ent;
                            prePoint = sp.Corner4;
                        }

                        // 追加圆弧段
                        if (sp.Detail.ArcLength > 0.0)
                        {
                            // Each part is added only when its length is positive, so a
                            // zero-length part leaves no segment and tdg passes through unchanged.
                            MAngle exit0 = tdg;
                            if (sp.Fill == TurnDirection.CounterClockwise)
                            {
                                exit0 = exit0 + sp.Detail.ArcAngle;
                            }
                            else
                            {
                                exit0 = exit0 - sp.Detail.ArcAngle;
                            }
                            exit0 = exit0.Normalize();
                            AddCompoundArc(enumPoints, ref sp, tdg, exit0, i);
                            tdg = exit0;
                            prePoint = sp.Center;
                        }

                        // 追加出口缓和曲线
                        if (sp.Footer.SpiralLength > 0.0)
                        {
                            // The exit spiral ends on hdg2, the bearing of the outgoing leg,
                            // rather than on a heading turned from tdg.
                            AddSpiral(enumPoints, ref sp, tdg, hdg2, true, i);
                            prePoint = sp.Corner3;
                        }
                        break;
                }
            }

            i++;
        }
    }

    /// <summary>添加直线段</summary>
    /// <param name="enumPoints">枚举型坐标点集合</param>
    /// <param name="hdg">方向角</param>
    /// <param name="p0">起点坐标</param>
    /// <param name="p1">终点坐标</param>
    /// <param name="iInputPoint">输入型坐标点集合的索引</param>
    private static void AddLine(List<PathSegment> enumPoints, in MAngle hdg, in Point2D p0, in Point2D p1, int iInputPoint)
    {
        // A line has one heading at both ends, and its Weight is its length; for example, from
        // (0,0) to (3,4) Weight is 5.
        PathSegment ep = new PathSegment();
        ep.Kind = SegmentKind.Ln;
        ep.GroupIndex = iInputPoint;
        ep.Start = p0;
        ep.End = p1;
        ep.StartAngle = hdg;
        ep.EndAngle = hdg;
        ep.Weight = Point2D.Distance(in p0, in p1);
        enumPoints.Add(ep);
    }

    /// <summary>添加圆弧段</summary>
    /// <param name="enumPoints">枚举型坐标点集合</param>
    /// <param name="param">圆弧参数</param>
    /// <param name="entHdg">圆弧入口方向角</param>
    /// <param name="extHdg">圆弧出口方向角</param>
    /// <param name="iInputPoint">输入型坐标点集合的索引</param>
    private static void AddArc(List<PathSegment> enumPoints, in LayerInfo param, in MAngle entHdg, in MAngle extHdg, int iInputPoint)
    {
        //add an arc to result array
        PathSegment ep = new PathSegment();
        // Start and End are the arc's two tangent points and Center is BoundsMin. Radius and Step
        // both take the radius, whereas for spirals these two fields hold the values at the start
        // and the end.
        ep.Kind = SegmentKind.Arc;
        ep.GroupIndex = iInputPoint;
        ep.Start = param.BoundsMax;
        ep.End = param.Origin;
        ep.StartAngle = entHdg;
        ep.EndAngle = extHdg;
        ep.Weight = param.Extra.ArcLength;
        ep.Direction = param.Style;
        ep.Center = param.BoundsMin;
        ep.Radius = param.Weight;
        ep.Step = param.Weight;
        enumPoints.Add(ep);
    }

    /// <summary>添加复曲线中的圆弧段</summary>
    /// <param name="enumPoints">枚举型坐标点集合</param>
    /// <param name="param">扩展的螺旋线参数</param>
    /// <param name="entHdg">圆弧入口方向角</param>
    /// <param name="extHdg">圆弧出口方向角</param>
    /// <param name="iInputPoint">输入型坐标点集合的索引</param>
    private static void AddCompoundArc(List<PathSegment> enumPoints, ref ShapeRecord param, MAngle entHdg, MAngle extHdg, int iInputPoint)
    {
        //add an arc to result array
        PathSegment ep = new PathSegment();
        // Same layout as AddArc but taken from the compound curve: it runs from Corner4 to Center
        // around Corner1, with Scale as the radius.
        ep.Kind = SegmentKind.Arc;
        ep.GroupIndex = iInputPoint;
        ep.Start = param.Corner4;
        ep.End = param.Center;
        ep.StartAngle = entHdg;
        ep.EndAngle = extHdg;
        ep.Weight = param.Detail.ArcLength;
        ep.Direction = param.Fill;
        ep.Center = param.Corner1;
        ep.Radius = param.Scale;
        ep.Step = param.Scale;
        enumPoints.Add(ep);
    }

    /// <summary>添加缓和曲线</summary>
    /// <param name="enumPoints">枚举型坐标点集合</param>
    /// <param name="param">扩展的螺旋线参数</param>
    /// <param name="entHdg">螺旋线入口方向角</param>
    /// <param name="extHdg">螺旋线出口方向角</param>
    /// <param name="isExit">是否追加出口缓和曲线</param>
    /// <param name="iInputPoint">输入型坐标点集合的索引</param>
    private static void AddSpiral(List<PathSegment> enumPoints, ref ShapeRecord param, MAngle entHdg, MAngle extHdg, bool isExit, int iInputPoint)
    {
        PathSegment ep = new PathSegment();
        ep.Kind = SegmentKind.Spr;
        ep.GroupIndex = iInputPoint;
        ep.StartAngle = entHdg;
        ep.EndAngle = extHdg;
        ep.Direction = param.Fill;
        // Radius and Step hold the radius at the spiral's start and end: 0 then Scale on entry,
        // and Scale then 0 on exit.
        if (!isExit)
        {
            ep.Start = param.Corner2;
            ep.End = param.Corner4;
            ep.Weight = param.Header.SpiralLength;
            ep.Spacing = param.Rotation;
            ep.Radius = 0d;
            ep.Step = param.Scale;
        }
        else
        {
            ep.Start = param.Center;
            ep.End = param.Corner3;
            ep.Weight = param.Footer.SpiralLength;
            ep.Spacing = param.Skew;
            ep.Radius = param.Scale;
            ep.Step = 0d;
        }
        enumPoints.Add(ep);
    }
}

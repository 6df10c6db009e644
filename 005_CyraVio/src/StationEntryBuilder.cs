/*
 * Fills the document's Arcs with the feature points of the Labels polyline. Each point carries its
 * running length along the path in Value and its input-point index in Order. Process walks the
 * points, forcing the first, last and degenerate vertices to lines, and the Add methods append
 * markers to the shared points list. totalLength and lastPoint hold the length reached so far and
 * where it was reached; each Add method measures from lastPoint, and all but AddStart and AddEnd
 * move both forward. AssignNames then names each marker from its kind and Order.
 */
using System;
using System.Collections.Generic;
using CyraVio;

/// <summary>计算轨迹上的特征点</summary>
internal class StationEntryBuilder
{
    /// <summary>特征点列表</summary>
    private List<ChannelInfo> points;

    /// <summary>上一个条目的最后一个坐标</summary>
    private Point2D lastPoint;

    /// <summary>累计长度</summary>
    private double totalLength;

    /// <summary>处理一个坐标链</summary>
    /// <param name="entry">输入型坐标点链。输出型的记录除了属性Arcs，其它不变</param>
    public static void Generate(Document entry)
    {
        new StationEntryBuilder().Process(entry);
    }

    /// <summary>处理一个坐标链</summary>
    /// <param name="entry">输入型坐标点链。输出型的记录除了属性Arcs，其它不变</param>
    private void Process(Document entry)
    {
        List<NamedPoint> inputPoints = entry.Labels;

        List<ChannelInfo> attributePoints = entry.Arcs;
        points = attributePoints;
        // Arcs is cleared before the count check, so fewer than two input points leaves it empty.
        attributePoints.Clear();

        if (inputPoints.Count < 2) // 折线轨迹数据最少需要2个点
        {
            return;
        }

        lastPoint = (Point2D)inputPoints[0].Position;
        totalLength = 0.0;

        int i = 0;
        while (i < inputPoints.Count)
        {
            bool first = i == 0;
            bool last = i == inputPoints.Count - 1;
            // first is tested before the i - 1 read, so index 0 is never compared with index -1.
            if (first || inputPoints[i - 1].Position != inputPoints[i].Position) // 连续点重合的情况下可以跳过
            {
                CurveKind type = CurveGeometry.ClassifyCurve(inputPoints[i].FirstValue, inputPoints[i].SecondValue, inputPoints[i].ThirdValue);
                // The first and last points always become markers of their own, and the
                // short-circuit keeps inputPoints[i + 1] from being read past the end. Legs that
                // are equal or opposite also fall back to a line.
                if (first || last || inputPoints[i + 1].Position == inputPoints[i].Position)
                {
                    type = CurveKind.Line;
                }
                else
                {
                    MAngle hdg1, hdg2;
                    Point3D p1 = inputPoints[i - 1].Position;
                    Point3D p2 = inputPoints[i].Position;
                    hdg1 = Point3D.Bearing(ref p1, ref p2).Normalize();
                    p1 = inputPoints[i].Position;
                    p2 = inputPoints[i + 1].Position;
                    hdg2 = Point3D.Bearing(ref p1, ref p2).Normalize();
                    if (hdg1 == hdg2 || MAngle.DirectedDifference(ref hdg1, ref hdg2).Degree == 180.0)
                    {
                        type = CurveKind.Line;
                    }
                }

                switch (type)
                {
                    case CurveKind.Line:
                        if (first)
                        {
                            // The start sits at length 0 and leaves totalLength and lastPoint at
                            // their initial values.
                            AddStart();
                        }
                        else if (last)
                        {
                            AddEnd(inputPoints[i], i);
                        }
                        else
                        {
                            AddJoin(inputPoints[i], i);
                        }
                        break;
                    case CurveKind.Arc:
                        AddArc(inputPoints[i - 1], inputPoints[i], inputPoints[i + 1], i);
                        break;
                    case CurveKind.SpiralSpiral:
                        AddSpiralPair(inputPoints[i - 1], inputPoints[i], inputPoints[i + 1], i);
                        break;
                    case CurveKind.SpiralArcSpiral:
                        AddSpiralArc(inputPoints[i - 1], inputPoints[i], inputPoints[i + 1], i);
                        break;
                }
                // 匹配点名称
                AssignNames(inputPoints, entry.Settings.Layout);
            }

            i++;
        }
    }

    /// <summary>直线段的起点</summary>
    private void AddStart()
    {
        ChannelInfo sp = new ChannelInfo()
        {
            Value = 0.0,
            Unit = MarkerKind.Start,
            Order = 0,
            Enabled = false
        };
        points.Add(sp);
    }

    /// <summary>直线段的终点</summary>
    private void AddEnd(NamedPoint point, int index)
    {
        ChannelInfo ep = new ChannelInfo();
        Point2D position = (Point2D)point.Position;
        // The end adds the straight run from lastPoint. Nothing follows it, so the running totals
        // are left unchanged.
        ep.Value = totalLength + Point2D.Distance(ref position, ref lastPoint);
        ep.Unit = MarkerKind.End;
        ep.Order = index;
        ep.Enabled = false;
        points.Add(ep);
    }

    /// <summary>直线段与直线段的连接点</summary>
    private void AddJoin(NamedPoint point, int index)
    {
        ChannelInfo jp = new ChannelInfo();
        Point2D position = (Point2D)point.Position;
        // For example, totalLength 100, lastPoint (0,0) and the point at (30,40) give Value 150.
        // That value becomes totalLength, and the point becomes lastPoint.
        jp.Value = totalLength + Point2D.Distance(ref position, ref lastPoint);
        jp.Unit = MarkerKind.Join;
        jp.Order = index;
        jp.Enabled = false;
        points.Add(jp);

        // 记录累计长度和最后一个坐标
        totalLength = jp.Value;
        lastPoint = (Point2D)point.Position;
    }

    /// <summary>圆弧段的特征点</summary>
    private void AddArc(NamedPoint p0, NamedPoint p1, NamedPoint p2, int index)
    {
        LayerInfo arc = new LayerInfo()
        {
            EndPoint = (Point2D)p1.Position,
            ControlPoint = (Point2D)p2.Position,
            Weight = p1.SecondValue
        };
        arc.StartPoint = (Point2D)p0.Position;
        // If the arc cannot be computed, no markers are added and the totals stay as they were, so
        // the next marker measures from the older lastPoint.
        if (!CurveGeometry.ComputeTransitionPoints(ref arc))
        {
            return;
        }

        // Adds markers at the arc's start, middle and end. For example, with totalLength 100, 30
        // from lastPoint to BoundsMax and an arc of 40, the Values are 130, 150 and 170.
        ChannelInfo cp0 = new ChannelInfo()
        {
            Value = totalLength + Point2D.Distance(ref arc.BoundsMax, ref lastPoint),
            Unit = MarkerKind.CurveStart,
            Order = index,
            Enabled = false
        };
        points.Add(cp0);

        ChannelInfo cp1 = new ChannelInfo()
        {
            Value = cp0.Value + arc.Extra.ArcLength / 2.0,
            Unit = MarkerKind.CenterCurve,
            Order = index,
            Enabled = false
        };
        points.Add(cp1);

        ChannelInfo cp2 = new ChannelInfo()
        {
            Value = cp0.Value + arc.Extra.ArcLength,
            Unit = MarkerKind.CenterOrtLn,
            Order = index,
            Enabled = false
        };
        points.Add(cp2);

        // 记录累计长度和最后一个坐标
        totalLength = cp2.Value;
        // Origin is the arc's far tangent point, where the next straight run is measured from.
        lastPoint = arc.Origin;
    }

    /// <summary>两段螺旋线的特征点</summary>
    private void AddSpiralPair(NamedPoint p0, NamedPoint p1, NamedPoint p2, int index)
    {
        ShapeRecord sp = new ShapeRecord()
        {
            Pivot = (Point2D)p1.Position,
            Offset = (Point2D)p2.Position,
            Scale = p1.SecondValue,
            Rotation = p1.FirstValue,
            Skew = p1.ThirdValue
        };
        sp.Anchor = (Point2D)p0.Position;
        if (!CurveGeometry.ComputeCompoundCurve(ref sp))
        {
            return;
        }

        // Adds markers at the spiral start, the spiral junction and the end, spaced by the two
        // spiral lengths; unlike the arc markers, the end marker is Enabled.
        ChannelInfo cp0 = new ChannelInfo()
        {
            Value = totalLength + Point2D.Distance(ref sp.Corner2, ref lastPoint),
            Unit = MarkerKind.SprStart,
            Order = index,
            Enabled = false
        };
        points.Add(cp0);

        ChannelInfo cp1 = new ChannelInfo()
        {
            Value = cp0.Value + sp.Header.SpiralLength,
            Unit = MarkerKind.SprSpr,
            Order = index,
            Enabled = false
        };
        points.Add(cp1);

        ChannelInfo cp2 = new ChannelInfo()
        {
            Value = cp1.Value + sp.Footer.SpiralLength,
            Unit = MarkerKind.SprEnd,
            Order = index,
            Enabled = true
        };
        points.Add(cp2);

        // 记录累计长度和最后一个坐标
        totalLength = cp2.Value;
        lastPoint = sp.Corner3;
    }

    /// <summary>螺旋线-圆弧-螺旋线段的特征点</summary>
    private void AddSpiralArc(NamedPoint p0, NamedPoint p1, NamedPoint p2, int index)
    {
        ShapeRecord sp = new ShapeRecord()
        {
            Pivot = (Point2D)p1.Position,
            Offset = (Point2D)p2.Position,
            Scale = p1.SecondValue,
            Rotation = p1.FirstValue,
            Skew = p1.ThirdValue
        };
        sp.Anchor = (Point2D)p0.Position;
        if (!CurveGeometry.ComputeCompoundCurve(ref sp))
        {
            return;
        }

        // Adds five markers: spiral start, spiral-to-arc, arc middle, arc-to-spiral and end. Only
        // the last two are Enabled.
        ChannelInfo cp0 = new ChannelInfo()
        {
            Value = totalLength + Point2D.Distance(ref sp.Corner2, ref lastPoint),
            Unit = MarkerKind.SprStart,
            Order = index,
            Enabled = false
        };
        points.Add(cp0);

        ChannelInfo cp1 = new ChannelInfo()
        {
            Value = cp0.Value + sp.Header.SpiralLength,
            Unit = MarkerKind.SprArc,
            Order = index,
            Enabled = false
        };
        points.Add(cp1);

        // The middle marker sits half the arc length after cp1. cp3 adds the whole arc length to
        // cp1, so the Values run cp1, cp1 + L/2 and cp1 + L.
        ChannelInfo cp2 = new ChannelInfo()
        {
            Value = cp1.Value + sp.Detail.ArcLength / 2.0,
            Unit = MarkerKind.CenterCurve,
            Order = index,
            Enabled = false
        };
        points.Add(cp2);

        ChannelInfo cp3 = new ChannelInfo()
        {
            Value = cp1.Value + sp.Detail.ArcLength,
            Unit = MarkerKind.SprArcSp,
            Order = index,
            Enabled = true
        };
        points.Add(cp3);

        ChannelInfo cp4 = new ChannelInfo()
        {
            Value = cp3.Value + sp.Footer.SpiralLength,
            Unit = MarkerKind.SprEnd,
            Order = index,
            Enabled = true
        };
        points.Add(cp4);

        // 记录累计长度和最后一个坐标
        totalLength = cp4.Value;
        // Corner3 is where the exit spiral ends, and the next run is measured from there.
        lastPoint = sp.Corner3;
    }

    /// <summary>匹配点名放到属性Name中</summary>
    /// <param name="inputPoint">输入型坐标点链</param>
    /// <param name="mode">设置项。点名的显示风格</param>
    private void AssignNames(List<NamedPoint> inputPoint, LayoutOptions mode)
    {
        // This runs after every processed input point, so each pass renames every marker gathered
        // so far. The pass after the last point sets the names that remain.
        foreach (ChannelInfo ap in points)
        {
            string s1 = InvariantStringExtensions.IntToString(ap.Order);
            switch (ap.Unit)
            {
                case MarkerKind.Start:
                case MarkerKind.End:
                case MarkerKind.Join:
                    // Vertex markers take the label of the input point at Order. The start has
                    // Order 0, so it takes the first label.
                    ap.Name = inputPoint[ap.Order].Label;
                    break;
                case MarkerKind.CurveStart:
                    // Curve markers get a string-table prefix chosen by whether Layout is Final,
                    // followed by Order written as invariant integer text.
                    ap.Name = (mode == LayoutOptions.Final ? StringTable.GetString(20993) : StringTable.GetString(21053)) + s1;
                    break;
                case MarkerKind.CenterCurve: // 起点与中心点
                    ap.Name = StringTable.GetString(20997) + s1;
                    break;
                case MarkerKind.CenterOrtLn:
                    ap.Name = (mode == LayoutOptions.Final ? StringTable.GetString(21005) : StringTable.GetString(21001)) + s1;
                    break;
                case MarkerKind.SprStart:
                    ap.Name = (mode == LayoutOptions.Final ? StringTable.GetString(21009) : StringTable.GetString(21053)) + s1;
                    break;
                case MarkerKind.SprEnd:
                    ap.Name = (mode == LayoutOptions.Final ? StringTable.GetString(21012) : StringTable.GetString(21053)) + s1;
                    break;
                case MarkerKind.SprSpr:
                    ap.Name = (mode == LayoutOptions.Final ? StringTable.GetString(21986) : StringTable.GetString(21023)) + s1;
                    break;
                case MarkerKind.SprArcSp:
                    ap.Name = (mode == LayoutOptions.Final ? StringTable.GetString(21005) : StringTable.GetString(21001)) + s1;
                    break;
                case MarkerKind.SprArc:
                    ap.Name = (mode == LayoutOptions.Final ? StringTable.GetString(20993) : StringTable.GetString(21001)) + s1;
                    break;
            }
        }
    }
}

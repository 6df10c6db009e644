using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

/// <summary>
/// The viewer's view as the pick and snap tasks need it: the viewer's camera, or a view straight
/// down in which the world point Center sits in the middle of the client area and Scale is pixels
/// per world unit.
/// </summary>
public class ViewportInfo
{
    internal ViewportInfo(CameraBase camera)
    {
        Camera = camera;
    }

    internal ViewportInfo(Size clientSize, MXY center, double scale)
    {
        ClientSize = clientSize;
        Center = center;
        Scale = scale;
    }

    internal CameraBase Camera { get; }

    internal Size ClientSize { get; }

    internal MXY Center { get; }

    internal double Scale { get; }

    /// <summary>A view that shows the whole range in the client area.</summary>
    internal static ViewportInfo Fit(Size clientSize, ViewRange range)
    {
        double width = Math.Max(range.Max.X - range.Min.X, 1e-9), height = Math.Max(range.Max.Y - range.Min.Y, 1e-9);
        double scale = Math.Min(clientSize.Width / width, clientSize.Height / height);
        return new ViewportInfo(clientSize, new MXY((range.Min.X + range.Max.X) / 2, (range.Min.Y + range.Max.Y) / 2), scale);
    }

    internal PointF ToScreen(in MXYZ point)
    {
        if (Camera != null)
        {
            MXYZ screen = point;
            Camera.ApplyTransform(ref screen);
            return new PointF((float)screen.X, (float)screen.Y);
        }
        return new PointF((float)(ClientSize.Width / 2.0 + (point.X - Center.X) * Scale), (float)(ClientSize.Height / 2.0 - (point.Y - Center.Y) * Scale));
    }
}

/// <summary>Shared rules of the pick tasks: how near the mouse must be, and which faces look away.</summary>
internal abstract class CadTaskBase
{
    /// <summary>Pixels between the mouse and a point or line that still count as a hit.</summary>
    protected const float Tolerance = 5f;

    protected static IEnumerable<CADData> VisibleData(CadDocument document)
    {
        return document.LayerDataList.Where(layer => layer.IsVisible).SelectMany(layer => layer.Data);
    }

    /// <summary>A triangle seen from above whose corners run clockwise faces away from the viewer.</summary>
    protected static bool IsBackFace(CADData data)
    {
        if (!(data.Holder.Entry.Value is Triangle2))
        {
            return false;
        }
        IReadOnlyList<MXYZ> p = data.Points;
        return (p[1].X - p[0].X) * (p[2].Y - p[0].Y) - (p[1].Y - p[0].Y) * (p[2].X - p[0].X) < 0;
    }

    protected static float Distance(PointF a, PointF b)
    {
        return (float)GeometryMath.Distance2D(a.X, a.Y, b.X, b.Y);
    }

    protected static float DistanceToSegment(PointF p, PointF a, PointF b)
    {
        return (float)PlanarGeometry.DistanceToSegment(a.X, a.Y, b.X, b.Y, p.X, p.Y);
    }
}

/// <summary>Snaps the mouse to the nearest point of a visible entity.</summary>
internal class SnapCadPointTask : CadTaskBase
{
    internal bool GetSnapPoint(ViewportInfo viewport, Point location, CadDocument document, out MXYZ cadPoint)
    {
        cadPoint = default(MXYZ);
        float best = Tolerance;
        bool found = false;
        foreach (MXYZ point in VisibleData(document).SelectMany(data => data.Points))
        {
            float distance = Distance(viewport.ToScreen(point), location);
            if (distance <= best)
            {
                best = distance;
                cadPoint = point;
                found = true;
            }
        }
        return found;
    }
}

/// <summary>The entities of the visible layers.</summary>
internal class GetPointTask : CadTaskBase
{
    internal IEnumerable<CADData> GetPointData(CadDocument document)
    {
        return VisibleData(document);
    }
}

/// <summary>
/// The entity a ray from the mouse straight down meets first: the one whose lines pass nearest, or,
/// with isKoutiku, a face (triangle) the mouse lies inside. isBackCulling leaves out faces seen from
/// behind.
/// </summary>
internal class GetCadDataRayTask : CadTaskBase
{
    internal CADData GetCadData(ViewportInfo viewport, Point location, CadDocument document, bool isKoutiku, bool isBackCulling)
    {
        CADData hit = null;
        float best = Tolerance;
        foreach (CADData data in VisibleData(document).Where(d => !isBackCulling || !IsBackFace(d)))
        {
            PointF[] points = data.Points.Select(p => viewport.ToScreen(p)).ToArray();
            float distance = points.Length == 1 ? Distance(location, points[0]) : float.MaxValue;
            for (int i = 1; i < points.Length; i++)
            {
                distance = Math.Min(distance, DistanceToSegment(location, points[i - 1], points[i]));
            }
            if (isKoutiku && data.Holder.Entry.Value is Triangle2 && PlanarGeometry.IsPointInTriangle(points[0].X, points[0].Y, points[1].X, points[1].Y, points[2].X, points[2].Y, location.X, location.Y))
            {
                distance = 0;
            }
            if (distance <= best)
            {
                best = distance;
                hit = data;
            }
        }
        return hit;
    }
}

/// <summary>
/// The entities with a point at one of the given coordinates (in plan); without isGetData only the
/// first one found, as a check that there is one.
/// </summary>
internal class GetCadDataTask : CadTaskBase
{
    internal IEnumerable<CADData> GetCadData(IEnumerable<MXYZ> pointCoords, CadDocument document, bool isGetData, bool isBackCulling)
    {
        List<MXYZ> coords = pointCoords.ToList();
        IEnumerable<CADData> found = VisibleData(document)
            .Where(d => (!isBackCulling || !IsBackFace(d)) && d.Points.Any(p => coords.Any(c => Math.Abs(c.X - p.X) < 1e-6 && Math.Abs(c.Y - p.Y) < 1e-6)));
        return isGetData ? found.ToList() : found.Take(1).ToList();
    }
}

/// <summary>The entities lying wholly in the box between two plan points; isGetData as GetCadDataTask.</summary>
internal class GetCadDataMXYTask : CadTaskBase
{
    internal IEnumerable<CADData> GetCadData(in MXY location1, in MXY location2, CadDocument document, bool isGetData, bool isBackCulling)
    {
        double minX = Math.Min(location1.X, location2.X), maxX = Math.Max(location1.X, location2.X);
        double minY = Math.Min(location1.Y, location2.Y), maxY = Math.Max(location1.Y, location2.Y);
        IEnumerable<CADData> found = VisibleData(document)
            .Where(d => (!isBackCulling || !IsBackFace(d)) && d.Points.Count > 0 && d.Points.All(p => p.X >= minX && p.X <= maxX && p.Y >= minY && p.Y <= maxY));
        return isGetData ? found.ToList() : found.Take(1).ToList();
    }
}

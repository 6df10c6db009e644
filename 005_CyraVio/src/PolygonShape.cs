using System.Collections.Generic;
using System.Drawing;
using CyraVio;

/// <summary>
/// An outline of world points that ViewportTool turns into host screen pixels to grey out what lies
/// outside the working view.
/// </summary>
internal class PolygonShape
{
    private readonly List<Point3D> points = new List<Point3D>();

    internal void Add(Point3D point)
    {
        this.points.Add(point);
    }

    /// <summary>The same outline in the pixels of view (its active camera).</summary>
    internal PolygonShape ToScreen(CadViewer view)
    {
        var screen = new PolygonShape();
        foreach (var point in this.points)
        {
            screen.Add(view.ActiveView.ProjectToWorld(point));
        }
        return screen;
    }

    internal PointF[] ToPointFArray()
    {
        var result = new PointF[this.points.Count];
        for (int i = 0; i < result.Length; i++)
        {
            result[i] = new PointF((float)this.points[i].X, (float)this.points[i].Y);
        }
        return result;
    }
}

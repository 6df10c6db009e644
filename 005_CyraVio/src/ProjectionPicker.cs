/*
 * Chooses, among polygons offered one at a time, the one that contains a click point and has the
 * smallest XY area after projection. Create one picker per click, call TryPickProjected or
 * TryPickPoints for each candidate, then read Index and Tag, which hold the id and tag of the last
 * winner, or −1 and null if none won.
 */
using System.Drawing;
using System.Collections.Generic;
using CyraVio;

/// <summary>
/// マウスクリックした値を取得するためのクラス
/// </summary>
public class ProjectionPicker
{
    private readonly CameraBase camera;
    private readonly Point3D clickPoint;
    private double minArea;
    /// <summary>
    /// Stays −1 until some polygon is picked.
    /// </summary>
    private int index = -1;
    private object tag;

    /// <summary>
    /// 初期化 
    /// </summary>
    public ProjectionPicker(CameraBase drawControl, Point p)
    {
        this.camera = drawControl;
        this.clickPoint.X = p.X;
        this.clickPoint.Y = p.Y;
        this.clickPoint.Z = 0;
        // Starting at MaxValue lets the first hit always win.
        this.minArea = double.MaxValue;
    }
    public int Index { get => index; set => index = value; }
    public object Tag { get => tag; set => tag = value; }
    public bool TryPickProjected(IEnumerable<Point2D> points, int vertexCount, int id, object tag = null)
    {
        var totalVertex = vertexCount;
        const int minimumVertex = 3;
        if (totalVertex < minimumVertex) return false;
        var projected = new Point3D[vertexCount];
        var current = 0;
        foreach (var r in points)
        {
            var point = r;
            projected[current] = camera.PlaneToWorld(ref point);
            // A single vertex with Z at or above 1.0 rejects the whole polygon.
            if (projected[current++].Z >= 1.0) return false;
        }
        if (!PlanarGeometry.IsPointInPolygonArray3D(projected, clickPoint.X, clickPoint.Y)) return false;
        var area = PlanarGeometry.PolygonAreaXY(projected);
        // The comparison is strict, so on equal area the earlier pick is kept.
        if (!(area < minArea)) return false;
        minArea = area;
        Index = id;
        Tag = tag;
        return true;
    }
    public bool TryPickPoints(IEnumerable<Point3D> polygon, int vertexCount, int id, object tag = null)
    {
        var totalVertex = vertexCount;
        const int minimumVertex = 3;
        // Fewer than three vertices cannot enclose the click.
        if (totalVertex < minimumVertex) return false;
        var dst_v = new Point3D[vertexCount];
        var current = 0;
        foreach (var p in polygon)
        {
            dst_v[current] = camera.ProjectToWorld(p);
            if (dst_v[current++].Z >= 1.0) return false;
        }
        var click = clickPoint;
        if (!PlanarGeometry.IsPointInPolygonXYPoint3D(dst_v, ref click)) return false;
        var dist = PlanarGeometry.PolygonAreaXY(dst_v);
        if (!(dist < minArea)) return false;
        minArea = dist;
        Index = id;
        Tag = tag;
        return true;
    }
}

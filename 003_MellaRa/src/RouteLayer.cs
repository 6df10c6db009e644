/*
 * A layer holding three parts of a water route: the route Document, a water-area PointSet and a
 * list of waypoints. The three are loaded from and saved to files sharing one header. Each setter
 * replaces its part and refreshes the view. UpdateRoute(false) treats the waypoints as a polygon:
 * it drops index vertices that fall outside it, then rebuilds one leg per remaining vertex. Each
 * leg is a segment across the vertex heading, reaching to the nearest waypoint edge on each side.
 */
using MellaRa.Properties;
using MsfBlendCommon;
using MsfCommon;
using CyraVio;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;

[LayerType("RcrRoute", ":Water Area Route|ja:水域ルート")]
internal partial class RouteLayer : EditLayerBase, ILayerIcon
{
    private Document routeData;
    private PointSet waterArea;
    private WorkPointList waypoints;

    public Image Icon => Resources.LocalizedImage03;
    internal Document RouteData { get => routeData; private set => routeData = value; }
    internal PointSet WaterArea { get => waterArea; private set => waterArea = value; }
    /// <summary>
    /// These accessors dereference RouteData with no null check, so they need a loaded or assigned
    /// route.
    /// </summary>
    internal DrawSettings RouteStyle { get => RouteData.Settings; }
    internal List<NamedPoint> RoutePoints { get => RouteData.Labels; }
    internal List<PathSegment> RouteSegments { get => RouteData.Contours; }
    internal VertexCollection RouteOptions { get => RouteData.Index; }
    internal List<Edge> RouteLegs { get => RouteData.Segments; }
    internal WorkPointList Waypoints { get => waypoints; private set => waypoints = value; }

    public override object GetViewSettingsFace() => SnapshotRegistry.SyncRoot;
    public override void LoadFromFiles(string dataFolder, string filePathHeader)
    {
        base.LoadFromFiles(dataFolder, filePathHeader);
        string path = filePathHeader + LookupKeys.GetString(30551);
        // The route file gates the whole load: without it, the water area and waypoints are not
        // read either.
        if (!File.Exists(path))
            return;
        this.RouteData = Document.Load(path);
        this.WaterArea = PointSet.Load(filePathHeader + LookupKeys.GetString(30557), null);
        this.Waypoints = WorkPointList.Load(filePathHeader + LookupKeys.GetString(30555));
        this.UpdateView();
    }
    public override void SaveToFiles(string dataFolder, string filePathHeader, string option)
    {
        base.SaveToFiles(dataFolder, filePathHeader, option);
        // Each part is saved only if present, so a missing part leaves its file unwritten.
        this.RouteData?.SaveFile(filePathHeader + LookupKeys.GetString(30551));
        this.WaterArea?.Save(filePathHeader + LookupKeys.GetString(30557), null);
        this.Waypoints?.Save(filePathHeader + LookupKeys.GetString(30555));
    }
    internal void SetWaterArea(PointSet area)
    {
        this.WaterArea = area;
        this.UpdateView();
    }
    internal void SetWaypoints(IEnumerable<MXYZ> points)
    {
        this.Waypoints = new WorkPointList(points);
        this.UpdateView();
    }
    internal void ClearWaypoints()
    {
        this.Waypoints = new WorkPointList();
        this.UpdateView();
    }
    internal void SetRoute(Document route)
    {
        this.RouteData = route;
        // The route view is invalidated before the general view update.
        this.routeView.Invalidate();
        this.UpdateView();
    }
    internal void AddRoutePoints(List<MXYZ> points)
    {
        // A route is created if none exists. Each point becomes a label with an empty name and
        // zeros, and Rebuild runs once after all points are added.
        if (this.RouteData == null)
            this.RouteData = new Document();
        foreach (MXYZ ll in points)
        {
            MXYZ po = ll;
            this.RouteData.Labels.Add(new NamedPoint(string.Empty, in po, 0d, 0d, 0d));
        }
        this.RouteData.Rebuild();
        this.UpdateView();
    }
    internal void ClearRouteData()
    {
        // Unlike the other mutators, this does not refresh the view.
        this.RouteData?.ClearResults();
    }
    internal void RefreshRouteData()
    {
        this.RouteData?.Rebuild();
        this.WaterArea?.Clear();
        this.UpdateView();
    }
    internal void UpdateRoute(bool isSelect)
    {
        // Both branches first clear the selection. True then selects everything. False trims
        // vertices to the waypoint polygon and rebuilds the legs. Both end by clearing the water
        // area.
        if(isSelect)
        {
            this.RouteData?.Deselect();
            var selectableRoute = this.RouteData;
            if(selectableRoute != null)
                selectableRoute.SelectAll();
        }
        else
        {
            this.RouteData?.Deselect();
            this.RemoveOutsideRecords();
            this.UpdateLegs();
        }
        this.WaterArea?.Clear();
    }
    internal double GetRouteValue(int pass_id)
    {
        // Returns 0.0 when there is no route; otherwise the route's value for that leg id.
        if (this.RouteData != null)
            return this.RouteData.GetLegValue(pass_id);
        return 0.0;
    }
    internal void RefreshWaterArea()
    {
        this.WaterArea?.Clear();
    }
    private void RemoveOutsideRecords()
    {
        Document route = this.RouteData;
        if (route == null)
            return;
        // With no waypoints there is no polygon, and every vertex is kept.
        if (this.Waypoints == null || this.Waypoints.Count == 0)
            return;

        Collection<Vertex> records = route.Index;
        List<int> removeTarget = new List<int>();
        for (int i = 0; i < records.Count; i++)
        {
            MXY pt = records[i].Location;
            if (!PlanarGeometry.IsPointInPolygonXYPoint((IList<MXYZ>)this.Waypoints, in pt))
                removeTarget.Add(i);
        }
        // Indices are removed from highest to lowest so that earlier removals do not shift later
        // ones. For example, [1, 3] removes 3 and then 1.
        removeTarget.Sort((a, b) => b.CompareTo(a));
        foreach (int id in removeTarget)
            records.RemoveAt(id);
    }
    private void UpdateLegs()
    {
        Document route = this.RouteData;
        if (route == null)
            return;
        if (this.Waypoints == null || this.Waypoints.Count == 0)
            return;

        // The legs are rebuilt from scratch, one per index vertex, in index order.
        route.Segments.Clear();
        foreach (Vertex routePt in route.Index)
        {
            MXYZ pt = (MXYZ)routePt.Location;

            // Adding 90 degrees to the heading gives the normal. Two probe lines run from the
            // vertex 1000 times k each way along it.
            MAngle normal = routePt.Heading + 90d;
            MXYZ k = (MXYZ)normal.ToVector();
            MXYZ end = pt + k * 1000.0;
            var l1 = new Box3D(in pt, in end);
            end = pt - k * 1000.0;
            var l2 = new Box3D(in pt, in end);

            // p1 and p2 hold the smallest squared distance from the vertex to a crossing on each
            // side. Only consecutive waypoint pairs are tested, so the last-to-first edge is never
            // tested.
            double p1 = double.MaxValue;
            double p2 = double.MaxValue;
            MXYZ b = MXYZ.Empty;
            int i = 0;
            while (i + 1 < this.Waypoints.Count)
            {
                MXYZ point1 = this.Waypoints[i];
                MXYZ point2 = this.Waypoints[i + 1];
                if (Intersection.TryGetCrossPoint(ref point1, ref point2, ref l1.Min, ref l1.Max, ref b))
                {
                    double s1 = MXYZ.DistanceSquared(ref pt, ref b);
                    if (p1 > s1)
                        p1 = s1;
                }

                // point1 and point2 are passed by ref, so they are read from the list again before
                // the second test.
                point1 = this.Waypoints[i];
                point2 = this.Waypoints[i + 1];
                if (Intersection.TryGetCrossPoint(ref point1, ref point2, ref l2.Min, ref l2.Max, ref b))
                {
                    double s1 = MXYZ.DistanceSquared(ref pt, ref b);
                    if (p2 > s1)
                        p2 = s1;
                }
                i++;
            }
            // A side with no crossing gets a squared distance of 1.0, which becomes a distance of
            // 1. Likewise, a squared distance of 16 becomes 4.
            if (p1 == double.MaxValue)
                p1 = 1.0;
            if (p2 == double.MaxValue)
                p2 = 1.0;
            p1 = Math.Sqrt(p1);
            p2 = Math.Sqrt(p2);

            // For example, vertex (10, 0) with k = (0, 1), p1 = 4 and p2 = 2 gives start (10, 4)
            // and end (10, -2). Thickness and Bulge keep the two distances.
            var h = new Edge{
                Thickness = p1,
                StartX = routePt.X + k.X * p1,
                StartY = routePt.Y + k.Y * p1,
                Bulge = p2,
                EndX = routePt.X - k.X * p2,
                EndY = routePt.Y - k.Y * p2 };
            route.Segments.Add(h);
        }
    }
}

/*
 * Reads a KML document from a file into a new Document4. CollectGeometries first walks the feature
 * tree depth first into the geometries list. Read then projects each coordinate's longitude and
 * latitude through the given projector and adds shapes to the root placement, using the document's
 * first style reference. The points of a LayerItem become circle markers, while a BlockItem's
 * outer ring and a LineString's coordinates each become one spline; other geometry types add
 * nothing.
 */
using System.Collections.Generic;
using System.IO;
using CyraVio;

internal class SceneReader
{
    /// <summary>
    /// Filled by CollectGeometries before Read converts anything; a new reader for each Load call
    /// keeps it from carrying over between files.
    /// </summary>
    private readonly List<Geometry2> geometries = new List<Geometry2>();

    internal static Document4 Load(string filename, ScaledReprojector projector)
    {
        return new SceneReader().Read(filename, projector);
    }

    private Document4 Read(string filename, ScaledReprojector projector)
    {
        Document4 result = new Document4(true);
        using (FileStream file = File.OpenRead(filename))
        {
            // The loaded root must be a KmlRoot, since its RootFeature is read next; the file is
            // only needed while collecting, so it is closed before conversion.
            KmlRoot xdoc = DocumentLoader.LoadFromStream(file).Root as KmlRoot;
            CollectGeometries(xdoc.RootFeature);
        }

        Style style = result.GetFirstStyleReference();
        foreach (Geometry2 geometry in geometries)
        {
            if (geometry is LayerItem multipoint)
            {
                foreach (Coordinate vertex in multipoint.Coordinates)
                {
                    ShapeCollection shapes = ((Placement)result.RootNode).Owner;
                    Point2D point = projector.ProjectPoint(vertex.Longitude, vertex.Latitude);
                    shapes.AddPoint(style, ref point, ShapeKind.Circle, 1, 0);
                }
            }
            else if (geometry is BlockItem polygon)
            {
                // Only the outer boundary ring is read for a BlockItem.
                PointList ps = new PointList();
                foreach (Coordinate vertex in polygon.OuterBoundary.LinearRing.Coordinates)
                {
                    ps.Points.Add((Point3D)projector.ProjectPoint(vertex.Longitude, vertex.Latitude));
                }

                ((Placement)result.RootNode).Owner.AddSpline(style, ps);
            }
            else if (geometry is LineString polyline)
            {
                PointList ps = new PointList();
                foreach (Coordinate vertex in polyline.Coordinates)
                {
                    ps.Points.Add((Point3D)projector.ProjectPoint(vertex.Longitude, vertex.Latitude));
                }

                ((Placement)result.RootNode).Owner.AddSpline(style, ps);
            }
        }

        return result;
    }

    private void CollectGeometries(Feature record)
    {
        // Containers recurse into their children in order, an EntityNode contributes its geometry,
        // and any other feature is skipped.
        if (record is Container recordList)
        {
            foreach (Feature child in recordList.FeatureView)
            {
                CollectGeometries(child);
            }

            return;
        }

        if (record is EntityNode node)
        {
            geometries.Add(node.Geometry);
        }
    }
}

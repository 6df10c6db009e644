/*
 * Holds 2D points with a Fill2 node, a flag and a 3D origin. Build and BuildFull create it by
 * projecting 3D points and taking the origin from the viewer's active view.
 */
using System.Collections.Generic;
using System.Linq;

public class PathResult
{
    readonly Fill2 polygon;

    readonly Point2D[] points;

    readonly bool isHide;

	readonly Point3D pos;

    /// <summary>
    /// Shared result for null input, with a zero-length array and Point3D.Empty as its origin.
    /// </summary>
    public static readonly PathResult Empty = new PathResult(Fill2.NONE, new Point2D[0], false, Point3D.Empty);

    public PathResult(Fill2 polygon, Point2D[] points, bool hide, Point3D p)
    {
        this.polygon = polygon;
        // A null array becomes a zero-length one, so Points is never null.
        this.points = points ?? new Point2D[0];
        this.isHide = hide;
        this.pos = p;
    }

    public Fill2 Node
    {
        get { return polygon; }
    }

    public Point2D[] Points
    {
        get { return points; }
    }

    public bool IsClosed
    {
        get { return isHide; }
    }

    public Point3D Origin
    {
        get { return pos; }
    }

    public static PathResult Build(CadViewer container, IEnumerable<Point3D> e)
    {
        return BuildFull(container, e, false, false);
    }

    public static PathResult BuildFull(CadViewer container, IEnumerable<Point3D> e, bool hide, bool isCreateDetail)
    {
        if(e == null)
        {
            return Empty;
        }
        // Build passes false for isCreateDetail, so it always yields PROJECTION.
        Fill2 p=isCreateDetail ? Fill2.CREATE_DETAIL : Fill2.PROJECTION;
        // Each Point3D goes through the explicit Point2D conversion; a null container gives
        // Point3D.Empty as the origin.
        return new PathResult(p, e.Select(q => (Point2D)q).ToArray(), hide, container?.ActiveView.Offset ?? Point3D.Empty);
    }
}

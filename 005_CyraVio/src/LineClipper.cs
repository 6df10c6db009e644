/*
 * Clips 2-D line segments to an axis-aligned rectangle with the Cohen–Sutherland outcode method.
 * The edges are copied from a RectangleD once. ComputeOutCode marks which sides a point lies
 * beyond, and ClipSegment keeps moving the outer endpoint onto a crossed edge until both endpoints
 * are inside or both share an outside side. The two overloads only unpack their arguments into
 * ClipSegment.
 */
using CyraVio;


public class LineClipper {
    private readonly double left;

    private readonly double top;

    private readonly double right;

    private readonly double bottom;

    public LineClipper(RectangleD extent) {
        left = extent.Left;
        top = extent.Top;
        right = extent.Right;
        bottom = extent.Bottom;
    }

    public RectangleD Bounds {
        get {
            return new RectangleD(left, top, right - left, bottom - top);
        }
    }

    /// <summary>
    /// Here y grows upward: below bottom sets Bottom and above top sets Top, so the code expects
    /// top &gt;= bottom. A point inside gives 0.
    /// </summary>
    public LayerFlags ComputeOutCode(double x, double y) {
        LayerFlags code = 0;

        if (x < left) {
            code |= LayerFlags.Left;
        } else if (x > right) {
            code |= LayerFlags.Right;
        }

        if (y < bottom) {
            code |= LayerFlags.Bottom;
        } else if (y > top) {
            code |= LayerFlags.Top;
        }

        return code;
    }

    public bool Contains(double x, double y) {
        return x >= left && x <= right && y >= bottom && y <= top;
    }

    /// <summary>
    /// Returns null when the segment lies wholly outside. Example with left 0, right 10, bottom 0,
    /// top 10: (-5,5)-(5,5) starts with code Left, its start moves to (0,5), both codes become 0,
    /// and (0,5)-(5,5) is returned.
    /// </summary>
    public Box2D ClipSegment(double x1, double y1, double x2, double y2) {
        Box2D segment = new Box2D(x1, y1, x2, y2);
        double x = 0d;
        double y = 0d;
        LayerFlags startCode = ComputeOutCode(segment.Min.X, segment.Min.Y);
        LayerFlags endCode = ComputeOutCode(segment.Max.X, segment.Max.Y);

        while (startCode != 0 || endCode != 0) {
            // When both endpoints lie beyond the same side, no part of the segment can cross the
            // rectangle. This also keeps dx and dy from being zero below: a vertical segment
            // outside on Left or Right has both ends flagged there and is rejected at this point.
            if ((startCode & endCode) != 0) {
                return null;
            }

            LayerFlags outside = startCode != 0 ? startCode : endCode;
            double dx = segment.Max.X - segment.Min.X;
            double dy = segment.Max.Y - segment.Min.Y;

            // When a corner region sets two flags, the later test overwrites x and y, so the order
            // Left, Right, Bottom, Top decides which edge is tried first; the loop handles the
            // other edge on a later pass.
            if (outside.HasFlag(LayerFlags.Left)) {
                y = segment.Min.Y + dy * (left - segment.Min.X) / dx;
                x = left;
            }

            if (outside.HasFlag(LayerFlags.Right)) {
                y = segment.Min.Y + dy * (right - segment.Min.X) / dx;
                x = right;
            }

            if (outside.HasFlag(LayerFlags.Bottom)) {
                x = segment.Min.X + dx * (bottom - segment.Min.Y) / dy;
                y = bottom;
            }

            if (outside.HasFlag(LayerFlags.Top)) {
                x = segment.Min.X + dx * (top - segment.Min.Y) / dy;
                y = top;
            }

            if (outside == startCode) {
                segment.Min.X = x;
                segment.Min.Y = y;
                startCode = ComputeOutCode(segment.Min.X, segment.Min.Y);
            } else {
                segment.Max.X = x;
                segment.Max.Y = y;
                endCode = ComputeOutCode(segment.Max.X, segment.Max.Y);
            }
        }

        return segment;
    }

    public Box2D ClipSegmentByPoints(in Point2D start, in Point2D end) {
        return ClipSegment(start.X, start.Y, end.X, end.Y);
    }

    public Box2D ClipSegmentBySegment(Box2D segment) {
        return ClipSegment(segment.Min.X, segment.Min.Y, segment.Max.X, segment.Max.Y);
    }
}

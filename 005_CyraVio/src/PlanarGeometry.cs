/*
 * Provides stateless geometry helpers over Point2D, Point3D, Box2D, Box3D and RectangleD:
 * orientation and area tests, triangle centre and circumcircle construction, shrinking and growing
 * segments, projections, closest points, distances, collinearity and containment tests, and
 * building a Matrix4 frame. Most operations come as a core method on raw double coordinates plus
 * thin overloads that unpack points, segment boxes (Min and Max as the two ends) or arrays and
 * forward to it. The overloads often write results straight into the fields of ref or out point
 * arguments. Many overloads that take Point3D read only X and Y, so they work on the projection
 * onto the XY plane. Tolerant comparisons go through GeometryMath and the shared Epsilon constant,
 * and no state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyraVio;

/// <summary>
/// Holds no mutable state; its only field is the Epsilon constant.
/// </summary>
public static class PlanarGeometry
{
    /// <summary>
    /// Default tolerance for the private comparison helpers and the default _tolerance of many
    /// tests; changing it moves every near-equality and near-collinearity decision that does not
    /// take its own tolerance.
    /// </summary>
    public const double Epsilon = 0.000000001d;

    /// <summary>
    /// Turn direction of p1, p2, p3 as the sign of Point2D.Cross of the edges p2 - p1 and p3 - p1,
    /// returned as -1, 0 or 1.
    /// </summary>
    public static int TurnSign (in Point2D _p1, in Point2D _p2, in Point2D _p3)
    {
        Point2D a = _p2 - _p1;
        Point2D b = _p3 - _p1;
        double areaSign = Point2D.Cross(a, b);

        // There is no tolerance, so rounding on nearly collinear points decides the sign;
        // Math.Sign throws ArithmeticException when the cross product is NaN.
        return System.Math.Sign(areaSign);
    }

    /// <summary>
    /// Winding of a closed outline from the sign of its shoelace sum: 1 for counter-clockwise with
    /// Y up, -1 for clockwise, and 0 for fewer than three vertices. Example: (0,0), (1,0), (1,1),
    /// (0,1) sums to 0 + 0 + 1 + 1 = 2, so the result is 1; the reversed order sums to -2 and gives
    /// -1.
    /// </summary>
    public static int PolygonOrientation (IList<Point2D> _vertices)
    {
        if (_vertices.Count < 3)
            return 0;

        double Area2 = 0d;
        // j trails i by one and starts at the last vertex, so the closing edge from the last
        // vertex back to vertex 0 is summed first.
        int j = _vertices.Count - 1;

        for (int i = 0; i < _vertices.Count; i++) {
            Area2 += _vertices[j].X * _vertices[i].Y - _vertices[i].X * _vertices[j].Y;
            j = i;
        }

        // A sum that GeometryMath.IsZero accepts, such as a collinear or self-cancelling outline,
        // returns 1, the same value as counter-clockwise.
        if (GeometryMath.IsZero(Area2)) return 1;

        return Area2 > 0d ? 1 : -1;
    }

    /// <summary>
    /// Identical sum over Point3D that reads only X and Y, so it reports the winding of the
    /// outline's XY projection; Z never affects the result.
    /// </summary>
    public static int PolygonOrientation3D (IList<Point3D> _vertices)
    {
        if (_vertices.Count < 3)
            return 0;

        double Area2 = 0d;
        int j = _vertices.Count - 1;

        for (int i = 0; i < _vertices.Count; i++) {
            Area2 += _vertices[j].X * _vertices[i].Y - _vertices[i].X * _vertices[j].Y;
            j = i;
        }

        if (GeometryMath.IsZero(Area2)) return 1;

        return Area2 > 0d ? 1 : -1;
    }

    /// <summary>
    /// Finds the centre through IntersectLines, which solves for the point equidistant from a, b
    /// and c, and then takes the radius as the distance to a. Example: (0,0), (2,0), (0,2) give
    /// centre (1,1) and radius sqrt 2. Collinear or coincident points return false.
    /// </summary>
    public static bool TryCircumcircle (double _ax, double _ay, double _bx, double _by, double _cx, double _cy, out double _centerX, out double _centerY, out double _radius)
    {
        bool result = IntersectLines(_ax, _ay, _bx, _by, _cx, _cy, out _centerX, out _centerY);

        if (!result) {
            // NaN radius marks failure; the centre outputs keep the 0 values that IntersectLines
            // wrote.
            _radius = double.NaN;

            return false;
        }

        // The radius is measured to a only; b and c lie at the same distance, up to rounding,
        // because the centre solves both bisector equations.
        _radius = GeometryMath.Distance2D(_centerX, _centerY, _ax, _ay);

        return true;
    }

    /// <summary>
    /// ref _result lets the core write the centre straight into the caller's X and Y fields; on
    /// failure both fields become 0.
    /// </summary>
    public static bool TryCircumcirclePoints (in Point2D _a, in Point2D _b, in Point2D _c, ref Point2D _result, out double _radius)
    {
        return TryCircumcircle(_a.X, _a.Y, _b.X, _b.Y, _c.X, _c.Y, out _result.X, out _result.Y, out _radius);
    }

    /// <summary>
    /// Incentre and inradius of the triangle. num1, num2 and num3 are the sides p1-p2, p2-p3 and
    /// p3-p1, and each weights the vertex opposite it. Example: (0,0), (3,0), (0,4) give sides 3, 5
    /// and 4, perimeter 12, centre (1,1) and radius sqrt(6·2·4 / 12) / 2 = 1.
    /// </summary>
    public static void TriangleCenterWeighted (double x1, double y1, double x2, double y2, double x3, double y3, out double center_x, out double center_y, out double radius)
    {
        double num1 = GeometryMath.Distance2D(x1, y1, x2, y2);
        double num2 = GeometryMath.Distance2D(x2, y2, x3, y3);
        double num3 = GeometryMath.Distance2D(x3, y3, x1, y1);
        // den is 1 / perimeter; three coincident points make it infinite and every output NaN.
        double den = 1.0 / (num1 + num2 + num3);
        center_x = (num2 * x1 + num3 * x2 + num1 * x3) * den;
        center_y = (num2 * y1 + num3 * y2 + num1 * y3) * den;
        // Matches sqrt((s - a)(s - b)(s - c) / s) with s half the perimeter; collinear points zero
        // one factor and give radius 0.
        radius = Math.Sqrt((-num1 + num2 + num3) * (num1 - num2 + num3) * (num1 + num2 - num3) * den) / 2d;
    }

    /// <summary>
    /// ref _result lets the core fill the caller's X and Y fields directly.
    /// </summary>
    public static void TriangleCenterWeightedPoints (in Point2D _p1, in Point2D _p2, in Point2D _p3, ref Point2D _result, out double _radius)
    {
        TriangleCenterWeighted(_p1.X, _p1.Y, _p2.X, _p2.Y, _p3.X, _p3.Y, out _result.X, out _result.Y, out _radius);
    }

    /// <summary>
    /// Tangent points on the circle for the two tangent lines drawn from the outside point p.
    /// Returns false with all outputs 0 when p lies inside by more than Epsilon on the squared
    /// distances. Example: centre (0,0), radius 1 and p (2,0) give root sqrt 3 and points (0.5,
    /// 0.866) and (0.5, -0.866). Each point lies at distance 1 from the centre, and the radius to
    /// it is at a right angle to the line from p.
    /// </summary>
    public static bool IntersectLineCircle (double _cx, double _cy, double _radius, double _px, double _py, out double _t1x, out double _t1y, out double _t2x, out double _t2y)
    {
        double deltaX = _px - _cx;
        double deltaY = _py - _cy;
        double distanceSquared = deltaX * deltaX + deltaY * deltaY;
        double radiusSquared = _radius * _radius;

        // IsGreaterOrEqual adds Epsilon slack, so a point just inside the circle still counts as
        // lying on it.
        if (!IsGreaterOrEqual(distanceSquared, radiusSquared)) {
            _t1x = _t1y = _t2x = _t2y = 0d;

            return false;
        }

        double inverse = 1d / distanceSquared;
        // Abs keeps the square root real in that slack case; a point on the circle gives root 0,
        // so both outputs equal p.
        double root = Math.Sqrt(Math.Abs(distanceSquared - radiusSquared));

        // The two results differ only in the sign of the root term, which turns the centre-to-p
        // direction one way or the other; swapping those signs swaps which tangent lands in T1.
        _t1x = _cx + _radius * (_radius * deltaX - deltaY * root) * inverse;
        _t1y = _cy + _radius * (_radius * deltaY + deltaX * root) * inverse;
        _t2x = _cx + _radius * (_radius * deltaX + deltaY * root) * inverse;
        _t2y = _cy + _radius * (_radius * deltaY - deltaX * root) * inverse;

        return true;
    }

    public static bool IntersectLineCirclePoints (in Point2D _center, double _radius, in Point2D _point, ref Point2D _result1, ref Point2D _result2)
    {
        return IntersectLineCircle(_center.X, _center.Y, _radius, _point.X, _point.Y, out _result1.X, out _result1.Y, out _result2.X, out _result2.Y);
    }

    /// <summary>
    /// Circumcircle of a, b, c plus the angles of a and c seen from its centre, ordered so that b's
    /// angle passes MAngle.IsBetween for the pair. Collinear or coincident points return false with
    /// both angles MAngle.A0 and radius NaN.
    /// </summary>
    public static bool TrySectorAngles (double _ax, double _ay, double _bx, double _by, double _cx, double _cy, out double _centerX, out double _centerY, out double _radius, out MAngle _angle1, out MAngle _angle2)
    {
        bool result = TryCircumcircle(_ax, _ay, _bx, _by, _cx, _cy, out _centerX, out _centerY, out _radius);

        if (!result) {
            _angle1 = _angle2 = MAngle.A0;

            return false;
        }

        // MAngle.FromComponents receives each point's offset from the centre as its X and Y
        // components.
        _angle1 = MAngle.FromComponents(_ax - _centerX, _ay - _centerY);
        _angle2 = MAngle.FromComponents(_cx - _centerX, _cy - _centerY);

        MAngle middleAngle = MAngle.FromComponents(_bx - _centerX, _by - _centerY);

        // When b's angle fails IsBetween for (angle1, angle2), the ends are swapped once; the
        // swapped order is not checked again.
        if (!MAngle.IsBetween(_angle1, _angle2, middleAngle)) {
            MAngle swap = _angle1;

            _angle1 = _angle2;
            _angle2 = swap;
        }

        return true;
    }

    public static bool TrySectorAnglesPoints (in Point2D _p1, in Point2D _p2, in Point2D _p3, ref Point2D _center, out double _radius, out MAngle _angle1, out MAngle _angle2)
    {
        return TrySectorAngles(_p1.X, _p1.Y, _p2.X, _p2.Y, _p3.X, _p3.Y, out _center.X, out _center.Y, out _radius, out _angle1, out _angle2);
    }

    /// <summary>
    /// Point on the segment from p3 to p1 where the bisector of the angle at p2 meets it, splitting
    /// that segment in the ratio |p2p1| to |p2p3|. Example: p1 (4,0), p2 (0,0), p3 (0,3) give var
    /// 3/7 and (12/7, 12/7), which lies on the line y = x that halves the right angle at p2.
    /// </summary>
    public static Point2D WeightedMidpoint2D (double x1, double y1, double x2, double y2, double x3, double y3)
    {
        double num = GeometryMath.Distance2D(x1, y1, x2, y2);
        double other = GeometryMath.Distance2D(x2, y2, x3, y3);

        // var is the share of the p3-to-p1 span measured from p3; coincident p2 and p3 make it 0
        // and return p3, and three coincident points give 0/0 and NaN.
        double var = other / (num + other);

        return new Point2D(x3 + var * (x1 - x3), y3 + var * (y1 - y3));
    }

    public static Point2D WeightedMidpoint2DPoints (in Point2D _p1, in Point2D _p2, in Point2D _p3)
    {
        return WeightedMidpoint2D(_p1.X, _p1.Y, _p2.X, _p2.Y, _p3.X, _p3.Y);
    }

    /// <summary>
    /// Same construction with 3D distances and a Z component.
    /// </summary>
    public static Point3D WeightedMidpoint3D (double x1, double y1, double z1, double x2, double y2, double z2, double x3, double y3, double z3)
    {
        double num = GeometryMath.Distance3D(x1, y1, z1, x2, y2, z2);
        double other = GeometryMath.Distance3D(x2, y2, z2, x3, y3, z3);

        double var = other / (num + other);

        return new Point3D(x3 + var * (x1 - x3), y3 + var * (y1 - y3), z3 + var * (z1 - z3));
    }

    public static Point3D WeightedMidpoint3DPoints (in Point3D _p1, in Point3D _p2, in Point3D _p3)
    {
        return WeightedMidpoint3D(_p1.X, _p1.Y, _p1.Z, _p2.X, _p2.Y, _p2.Z, _p3.X, _p3.Y, _p3.Z);
    }

    /// <summary>
    /// Moves both ends of the segment toward each other by target / 2 each, shortening it by
    /// target. Example: (0,0)-(10,0) with target 4 gives var 0.2 and ends (2,0) and (8,0), a length
    /// of 6.
    /// </summary>
    public static void ShrinkSegmentEnds (ref double p1x, ref double p1y, ref double p2x, ref double p2y, double target)
    {
        double length = GeometryMath.Distance2D(p1x, p1y, p2x, p2y);

        // A segment shorter than target collapses to its midpoint instead of crossing over. A
        // zero-length segment with target 0 skips this branch and divides 0 by 0, giving NaN.
        if (length < target) {
            p1x = p2x = (p1x + p2x) / 2d;
            p1y = p2y = (p1y + p2y) / 2d;

            return;
        }

        // var is the share of the difference vector that each end moves: half of target over the
        // length.
        double var = target / (2d * length);

        double differenceX = p2x - p1x;
        double differenceY = p2y - p1y;

        // Both ends move by the same vector in opposite directions, so the midpoint stays where it
        // was.
        p1x += var * differenceX;
        p1y += var * differenceY;

        p2x -= var * differenceX;
        p2y -= var * differenceY;
    }

    /// <summary>
    /// ref points let the core write straight into the caller's X and Y fields.
    /// </summary>
    public static void ShrinkSegmentEndsPoints (ref Point2D _one, ref Point2D _other, double _target)
    {
        ShrinkSegmentEnds(ref _one.X, ref _one.Y, ref _other.X, ref _other.Y, _target);
    }

    /// <summary>
    /// Min and Max of _line serve as the segment's ends and are passed by reference to the core.
    /// </summary>
    public static void ShrinkSegment (Box2D _line, double _target)
    {
        ShrinkSegmentEnds(ref _line.Min.X, ref _line.Min.Y, ref _line.Max.X, ref _line.Max.Y, _target);
    }

    /// <summary>
    /// Example: (0,0,0) to (3,4,10) with target 2 has a planar length of 5, so var is 0.2 and the
    /// ends become (0.6,0.8,2) and (2.4,3.2,8).
    /// </summary>
    public static void ShrinkSegmentPair (ref double p1x, ref double p1y, ref double p1z, ref double p2x, ref double p2y, ref double p2z, double _target)
    {
        // The length that is tested uses X and Y only; Z moves in step, so the ends stay on the
        // segment.
        double length = GeometryMath.Distance2D(p1x, p1y, p2x, p2y);

        if (length < _target) {
            p1x = p2x = (p1x + p2x) / 2d;
            p1y = p2y = (p1y + p2y) / 2d;
            p1z = p2z = (p1z + p2z) / 2d;

            return;
        }

        double var = _target / (2d * length);

        double differenceX = p2x - p1x;
        double differenceY = p2y - p1y;
        double differenceZ = p2z - p1z;

        p1x += var * differenceX;
        p1y += var * differenceY;
        p1z += var * differenceZ;

        p2x -= var * differenceX;
        p2y -= var * differenceY;
        p2z -= var * differenceZ;
    }

    public static void ShrinkSegmentPairPoints (ref Point3D p1, ref Point3D p2, double target)
    {
        ShrinkSegmentPair(ref p1.X, ref p1.Y, ref p1.Z, ref p2.X, ref p2.Y, ref p2.Z, target);
    }

    /// <summary>
    /// Min and Max of the Box3D are used as the two ends, as in ShrinkSegment.
    /// </summary>
    public static void ShrinkSegmentPair3D (Box3D line, double target)
    {
        ShrinkSegmentPair(ref line.Min.X, ref line.Min.Y, ref line.Min.Z, ref line.Max.X, ref line.Max.Y, ref line.Max.Z, target);
    }

    /// <summary>
    /// Grows the segment about its midpoint so its length increases by _percent, an absolute length
    /// rather than a ratio; each end moves out by _percent / 2. Example: (0,0)-(4,0) with _percent
    /// 2 gives a factor of 6/4 = 1.5 and ends (-1,0) and (5,0), a length of 6.
    /// </summary>
    public static void ExpandSegmentEnds (ref double _p1x, ref double _p1y, ref double _p2x, ref double _p2y, double _percent)
    {
        double middle_point_x = (_p1x + _p2x) / 2d;
        double middle_point_y = (_p1y + _p2y) / 2d;

        double length = GeometryMath.Distance2D(_p1x, _p1y, _p2x, _p2y);

        // percent is the scale factor about the midpoint. A zero-length segment makes it infinite
        // and the ends NaN. A negative _percent shortens the segment, and once it exceeds the
        // length the ends pass through the midpoint and swap sides.
        double percent = (_percent + length) / length;

        _p1x = middle_point_x + percent * (_p1x - middle_point_x);
        _p1y = middle_point_y + percent * (_p1y - middle_point_y);

        _p2x = middle_point_x + percent * (_p2x - middle_point_x);
        _p2y = middle_point_y + percent * (_p2y - middle_point_y);
    }

    public static void ExpandSegmentEndsPoints (ref Point2D _v1, ref Point2D _v2, double _percent)
    {
        ExpandSegmentEnds(ref _v1.X, ref _v1.Y, ref _v2.X, ref _v2.Y, _percent);
    }

    public static void ExpandSegment (Box2D _line, double _percent)
    {
        ExpandSegmentEnds(ref _line.Min.X, ref _line.Min.Y, ref _line.Max.X, ref _line.Max.Y, _percent);
    }

    /// <summary>
    /// 3D version; unlike ShrinkSegmentPair, the length here is the full 3D distance. Example:
    /// (0,0,0)-(0,0,4) with _percent 2 gives (0,0,-1) and (0,0,5).
    /// </summary>
    public static void ExpandSegmentPair (ref double _p1x, ref double _p1y, ref double _p1z, ref double _p2x, ref double _p2y, ref double _p2z, double _percent)
    {
        double middle_point_x = (_p1x + _p2x) / 2d;
        double middle_point_y = (_p1y + _p2y) / 2d;
        double middle_point_z = (_p1z + _p2z) / 2d;

        double length = GeometryMath.Distance3D(_p1x, _p1y, _p1z, _p2x, _p2y, _p2z);

        double percent = (_percent + length) / length;

        _p1x = middle_point_x + percent * (_p1x - middle_point_x);
        _p1y = middle_point_y + percent * (_p1y - middle_point_y);
        _p1z = middle_point_z + percent * (_p1z - middle_point_z);

        _p2x = middle_point_x + percent * (_p2x - middle_point_x);
        _p2y = middle_point_y + percent * (_p2y - middle_point_y);
        _p2z = middle_point_z + percent * (_p2z - middle_point_z);
    }

    public static void ExpandSegmentPairPoints (ref Point3D _v1, ref Point3D _v2, double _percent)
    {
        ExpandSegmentPair(ref _v1.X, ref _v1.Y, ref _v1.Z, ref _v2.X, ref _v2.Y, ref _v2.Z, _percent);
    }

    public static void ExpandSegmentPair3D (Box3D _line, double _percent)
    {
        ExpandSegmentPair(ref _line.Min.X, ref _line.Min.Y, ref _line.Min.Z, ref _line.Max.X, ref _line.Max.Y, ref _line.Max.Z, _percent);
    }

    /// <summary>
    /// Previous, current and next vertex of a closed outline, wrapping at both ends: index 0 takes
    /// the last vertex as previous, and the last index takes vertex 0 as next. At least two
    /// vertices are needed because index 0 always reads index 1, and an index outside the list
    /// makes the indexer throw.
    /// </summary>
    public static void GetNeighborPoints (int _index, IList<Point2D> _vertices, out Point2D _previous, out Point2D _current, out Point2D _next)
    {
        if (_index == 0) {
            _previous = _vertices[_vertices.Count - 1];
            _current = _vertices[0];
            _next = _vertices[1];

            return;
        }

        if (_vertices.Count - 1 == _index) {
            _previous = _vertices[_vertices.Count - 2];
            _current = _vertices[_vertices.Count - 1];
            _next = _vertices[0];

            return;
        }

        _previous = _vertices[_index - 1];
        _current = _vertices[_index];
        _next = _vertices[_index + 1];
    }

    /// <summary>
    /// Z of the plane through p1, p2, p3 at the X and Y of _point; _point.Z is ignored. Example:
    /// (0,0,0), (1,0,1), (0,1,2) span z = x + 2y, and at (1,1) the result is 3.
    /// </summary>
    public static double PlaneHeightAt (in Point3D _p1, in Point3D _p2, in Point3D _p3, in Point3D _point)
    {
        double dx1 = _p2.X - _p1.X;
        double dx2 = _p3.X - _p1.X;
        double dy1 = _p2.Y - _p1.Y;
        double dy2 = _p3.Y - _p1.Y;
        double dz1 = _p2.Z - _p1.Z;
        double dz2 = _p3.Z - _p1.Z;

        // The numerator uses the X and Y components of the normal (p2 - p1) × (p3 - p1), and the
        // divisor is its Z component. If the triangle's XY projection is a line, the divisor is 0
        // and the result is infinite or NaN.
        return -((dy1 * dz2 - dy2 * dz1) * (_point.X - _p1.X) + (dz1 * dx2 - dz2 * dx1) * (_point.Y - _p1.Y)) / (dx1 * dy2 - dx2 * dy1) + _p1.Z;
    }

    /// <summary>
    /// a ≤ b with Epsilon slack: true when a is smaller or within Epsilon of b.
    /// </summary>
    private static bool IsLessOrEqual (double _a, double _b)
    {
        return _a < _b || GeometryMath.AlmostEqualWithin(_a, _b, Epsilon);
    }

    /// <summary>
    /// a ≥ b with Epsilon slack, the mirror of IsLessOrEqual.
    /// </summary>
    private static bool IsGreaterOrEqual (double _a, double _b)
    {
        return _a > _b || GeometryMath.AlmostEqualWithin(_a, _b, Epsilon);
    }

    /// <summary>
    /// Half the determinant form of the cross product: positive when p1, p2, p3 run
    /// counter-clockwise with Y up, negative when clockwise, and zero when collinear. Example:
    /// (0,0), (1,0), (0,1) give 1 / 2 = 0.5.
    /// </summary>
    public static double TriangleSignedArea (double _p1x, double _p1y, double _p2x, double _p2y, double _p3x, double _p3y)
    {
        return (_p1x * (_p2y - _p3y) + _p2x * (_p3y - _p1y) + _p3x * (_p1y - _p2y)) / 2d;
    }

    public static double TriangleSignedAreaPoints (in Point2D _p1, in Point2D _p2, in Point2D _p3)
    {
        return TriangleSignedArea(_p1.X, _p1.Y, _p2.X, _p2.Y, _p3.X, _p3.Y);
    }

    /// <summary>
    /// Point3D overloads use only X and Y, giving the signed area of the XY projection.
    /// </summary>
    public static double TriangleSignedAreaXY (in Point3D _p1, in Point3D _p2, in Point3D _p3)
    {
        return TriangleSignedArea(_p1.X, _p1.Y, _p2.X, _p2.Y, _p3.X, _p3.Y);
    }

    /// <summary>
    /// Reads elements 0 to 2 only; a shorter array makes the indexer throw.
    /// </summary>
    public static double TriangleSignedAreaArray (Point3D[] _points)
    {
        return TriangleSignedArea(_points[0].X, _points[0].Y, _points[1].X, _points[1].Y, _points[2].X, _points[2].Y);
    }

    public static double CircleArea (double _radius)
    {
        return Math.PI * _radius * _radius;
    }

    /// <summary>
    /// Unsigned area by the same shoelace walk as PolygonOrientation. In self-intersecting
    /// outlines, lobes wound in opposite directions subtract from each other. Example: the unit
    /// square gives |2 · 0.5| = 1, and fewer than three vertices give 0.
    /// </summary>
    public static double PolygonArea (IList<Point2D> _vertices)
    {
        if (_vertices.Count < 3)
            return 0d;

        double Area2 = 0d;
        int j = _vertices.Count - 1;

        for (int i = 0; i < _vertices.Count; i++) {
            Area2 += _vertices[j].X * _vertices[i].Y - _vertices[j].Y * _vertices[i].X;
            j = i;
        }

        return Math.Abs(Area2 * 0.5);
    }

    /// <summary>
    /// XY projection of Point3D vertices; Z is ignored.
    /// </summary>
    public static double PolygonAreaXY (IList<Point3D> _vertices)
    {
        if (_vertices.Count < 3)
            return 0d;

        double Area2 = 0d;
        int j = _vertices.Count - 1;

        for (int i = 0; i < _vertices.Count; i++) {
            Area2 += _vertices[j].X * _vertices[i].Y - _vertices[j].Y * _vertices[i].X;
            j = i;
        }

        return Math.Abs(Area2 * 0.5);
    }

    /// <summary>
    /// Half the length of the cross product of the two edges leaving p2, so the result is unsigned
    /// and holds for any orientation in space. Example: (0,0,0), (1,0,0), (0,1,0) give normal
    /// (0,0,-1) and area 0.5.
    /// </summary>
    public static double TriangleArea3D (double _px1, double _py1, double _pz1, double _px2, double _py2, double _pz2, double _p3x, double _p3y, double _p3z)
    {
        double ux = _px1 - _px2;
        double uy = _py1 - _py2;
        double uz = _pz1 - _pz2;
        double vx = _p3x - _px2;
        double vy = _p3y - _py2;
        double vz = _p3z - _pz2;

        double nx = uy * vz - uz * vy;
        double ny = uz * vx - ux * vz;
        double nz = ux * vy - uy * vx;

        return Math.Sqrt(nx * nx + ny * ny + nz * nz) / 2d;
    }

    public static double TriangleArea3DPoints (in Point3D _p1, in Point3D _p2, in Point3D _p3)
    {
        return TriangleArea3D(_p1.X, _p1.Y, _p1.Z, _p2.X, _p2.Y, _p2.Z, _p3.X, _p3.Y, _p3.Z);
    }

    /// <summary>
    /// Uses the same side-length weighting as TriangleCenterWeighted, each vertex weighted by the
    /// side opposite it, so it returns the incentre without the radius. _u and _v receive its X and
    /// Y. Example: (0,0), (3,0), (0,4) give (1,1).
    /// </summary>
    public static void TriangleBarycenter (double _x1, double _y1, double _x2, double _y2, double _x3, double _y3, out double _u, out double _v)
    {
        double side1 = GeometryMath.Distance2D(_x1, _y1, _x2, _y2);
        double side2 = GeometryMath.Distance2D(_x2, _y2, _x3, _y3);
        double side3 = GeometryMath.Distance2D(_x3, _y3, _x1, _y1);

        double side_division = 1d / (side1 + side2 + side3);

        _u = (side2 * _x1 + side3 * _x2 + side1 * _x3) * side_division;
        _v = (side2 * _y1 + side3 * _y2 + side1 * _y3) * side_division;
    }

    public static Point2D GetBarycenter (in Point2D _p1, in Point2D _p2, in Point2D _p3)
    {
        // default gives the struct's fields defined values so they can be passed as out arguments.
        Point2D result = default(Point2D);

        TriangleBarycenter(_p1.X, _p1.Y, _p2.X, _p2.Y, _p3.X, _p3.Y, out result.X, out result.Y);

        return result;
    }

    /// <summary>
    /// 3D counterpart using 3D side lengths; coincident vertices give a zero perimeter and NaN
    /// outputs.
    /// </summary>
    public static void TriangleBarycenter3D (double _x1, double _y1, double _z1, double _x2, double _y2, double _z2, double _x3, double _y3, double _z3, out double _u, out double _v, out double _w)
    {
        double side1 = GeometryMath.Distance3D(_x1, _y1, _z1, _x2, _y2, _z2);
        double side2 = GeometryMath.Distance3D(_x2, _y2, _z2, _x3, _y3, _z3);
        double side3 = GeometryMath.Distance3D(_x3, _y3, _z3, _x1, _y1, _z1);

        double side_division = 1d / (side1 + side2 + side3);

        _u = (side2 * _x1 + side3 * _x2 + side1 * _x3) * side_division;
        _v = (side2 * _y1 + side3 * _y2 + side1 * _y3) * side_division;
        _w = (side2 * _z1 + side3 * _z2 + side1 * _z3) * side_division;
    }

    public static Point3D GetBarycenter3D (in Point3D _p1, in Point3D _p2, in Point3D _p3)
    {
        Point3D result = default(Point3D);

        TriangleBarycenter3D(_p1.X, _p1.Y, _p1.Z, _p2.X, _p2.Y, _p2.Z, _p3.X, _p3.Y, _p3.Z, out result.X, out result.Y, out result.Z);

        return result;
    }

    /// <summary>
    /// Circumcentre of a, b, c: solves the perpendicular-bisector equations 2(b - a)·X = |b|² -
    /// |a|² and 2(c - a)·X = |c|² - |a|² by Cramer's rule. Example: (0,0), (2,0), (0,2) give first
    /// 4, second 4, determinant 8 and centre (1,1).
    /// </summary>
    public static bool IntersectLines (double _ax, double _ay, double _bx, double _by, double _cx, double _cy, out double _x, out double _y)
    {
        double abx = _bx - _ax;
        double aby = _by - _ay;
        double acx = _cx - _ax;
        double acy = _cy - _ay;

        // first expands to |b|² - |a|² and second to |c|² - |a|², the right-hand sides of the two
        // equations.
        double first = abx * (_ax + _bx) + aby * (_ay + _by);
        double second = acx * (_ax + _cx) + acy * (_ay + _cy);
        // determinant is twice the cross product (b - a) × (c - a), so it is zero exactly when the
        // three points are collinear.
        double determinant = 2d * (abx * (_cy - _by) - aby * (_cx - _bx));

        // Collinear or coincident points have no circumcentre; the outputs are set to 0 and false
        // is returned.
        if (GeometryMath.IsZero(determinant)) {
            _x = _y = 0d;

            return false;
        }

        _x = (acy * first - aby * second) / determinant;
        _y = (abx * second - acx * first) / determinant;

        return true;
    }

    public static bool IntersectLinesPoints (in Point2D _a, in Point2D _b, in Point2D _c, ref Point2D _result)
    {
        return IntersectLines(_a.X, _a.Y, _b.X, _b.Y, _c.X, _c.Y, out _result.X, out _result.Y);
    }

    /// <summary>
    /// Finds the feet of the perpendiculars from a onto line b-c and from b onto line c-a. Each
    /// altitude goes to GeometryHelper.LineIntersection as a vertex and its foot, and altitudes
    /// meet at the orthocentre. Example: a (0,0), b (4,0), c (0,3) has its right angle at a, where
    /// both altitudes meet.
    /// </summary>
    public static void IntersectSegmentPair (double _ax, double _ay, double _bx, double _by, double _cx, double _cy, out double _x, out double _y)
    {
        ProjectOntoLine(_bx, _by, _cx, _cy, _ax, _ay, out double footAx, out double footAy);
        ProjectOntoLine(_cx, _cy, _ax, _ay, _bx, _by, out double footBx, out double footBy);

        GeometryHelper.LineIntersection(_ax, _ay, footAx, footAy, _bx, _by, footBx, footBy, out _x, out _y);
    }

    public static void IntersectSegmentPairPoints (in Point2D _a, in Point2D _b, in Point2D _c, ref Point2D _result)
    {
        IntersectSegmentPair(_a.X, _a.Y, _b.X, _b.Y, _c.X, _c.Y, out _result.X, out _result.Y);
    }

    /// <summary>
    /// Uses two medians, from a to the midpoint of b-c and from b to the midpoint of a-c,
    /// intersected by GeometryHelper.LineIntersection; medians meet at the centroid. Example:
    /// (0,0), (3,0), (0,3) give (1,1).
    /// </summary>
    public static void ComputeMidpointIntersection (double _ax, double _ay, double _bx, double _by, double _cx, double _cy, out double _x, out double _y)
    {
        double middleBCx = (_bx + _cx) / 2d;
        double middleBCy = (_by + _cy) / 2d;
        double middleACx = (_ax + _cx) / 2d;
        double middleACy = (_ay + _cy) / 2d;

        GeometryHelper.LineIntersection(_ax, _ay, middleBCx, middleBCy, _bx, _by, middleACx, middleACy, out _x, out _y);
    }

    public static Point2D GetMidpointIntersection (in Point2D _a, in Point2D _b, in Point2D _c)
    {
        Point2D result = default(Point2D);

        ComputeMidpointIntersection(_a.X, _a.Y, _b.X, _b.Y, _c.X, _c.Y, out result.X, out result.Y);

        return result;
    }

    /// <summary>
    /// Area centroid of the quad a, b, c, d by the polygon centroid formula, with the edges
    /// unrolled as d-a, a-b, b-c, c-d. area holds twice the signed area, so dividing by 3 · area is
    /// the usual division by 6A. Example: the unit square gives crosses 0, 0, 1, 1, area 2, sums 3
    /// and 3, and centroid (0.5, 0.5).
    /// </summary>
    public static void QuadCentroid (double _ax, double _ay, double _bx, double _by, double _cx, double _cy, double _dx, double _dy, out double _x, out double _y)
    {
        _x = 0d;
        _y = 0d;
        double area = 0d;

        double cross = _dx * _ay - _dy * _ax;
        area += cross;
        _x += (_dx + _ax) * cross;
        _y += (_dy + _ay) * cross;

        cross = _ax * _by - _ay * _bx;
        area += cross;
        _x += (_ax + _bx) * cross;
        _y += (_ay + _by) * cross;

        cross = _bx * _cy - _by * _cx;
        area += cross;
        _x += (_bx + _cx) * cross;
        _y += (_by + _cy) * cross;

        cross = _cx * _dy - _cy * _dx;
        area += cross;
        _x += (_cx + _dx) * cross;
        _y += (_cy + _dy) * cross;

        // Only an exactly zero sum skips the division; the outputs then keep the undivided sums.
        if (area != 0d) {
            _x /= 3d * area;
            _y /= 3d * area;
        }
    }

    public static Point2D GetQuadCentroid (in Point2D _a, in Point2D _b, in Point2D _c, in Point2D _d)
    {
        Point2D result = default(Point2D);

        QuadCentroid(_a.X, _a.Y, _b.X, _b.Y, _c.X, _c.Y, _d.X, _d.Y, out result.X, out result.Y);

        return result;
    }

    /// <summary>
    /// Builds two medians in 3D, from a to the midpoint of b-c and from b to the midpoint of a-c.
    /// It passes them with Epsilon to GeometryQueries.TryGetClosestSegmentMidpoint; two medians of
    /// a triangle meet at its centroid.
    /// </summary>
    public static void TetraCircumcenter (double _ax, double _ay, double _az, double _bx, double _by, double _bz, double _cx, double _cy, double _cz, out double _x, out double _y, out double _z)
    {
        double middleBCx = (_bx + _cx) / 2d;
        double middleBCy = (_by + _cy) / 2d;
        double middleBCz = (_bz + _cz) / 2d;
        double middleACx = (_ax + _cx) / 2d;
        double middleACy = (_ay + _cy) / 2d;
        double middleACz = (_az + _cz) / 2d;

        // The bool that this call returns is not looked at, so the outputs are whatever it writes.
        GeometryQueries.TryGetClosestSegmentMidpoint(_ax, _ay, _az, middleBCx, middleBCy, middleBCz, _bx, _by, _bz, middleACx, middleACy, middleACz, out _x, out _y, out _z, Epsilon);
    }

    public static Point3D GetTetraCircumcenter (in Point3D _a, in Point3D _b, in Point3D _c)
    {
        Point3D result = default(Point3D);

        TetraCircumcenter(_a.X, _a.Y, _a.Z, _b.X, _b.Y, _b.Z, _c.X, _c.Y, _c.Z, out result.X, out result.Y, out result.Z);

        return result;
    }

    /// <summary>
    /// Area centroid of a closed outline by the shoelace-weighted formula. Returns false for fewer
    /// than three vertices (outputs 0) or for a near-zero area. Example: (0,0), (3,0), (0,3) give
    /// an area sum of 9, X and Y sums of 27, and centroid (1,1).
    /// </summary>
    public static bool ComputePolygonCentroid (IList<Point2D> _vertices, out double _x, out double _y)
    {
        _x = 0d;
        _y = 0d;

        if (_vertices.Count < 3)
            return false;

        double area = 0d;
        int j = _vertices.Count - 1;

        for (int i = 0; i < _vertices.Count; i++) {
            double cross = _vertices[j].X * _vertices[i].Y - _vertices[j].Y * _vertices[i].X;
            area += cross;
            _x += (_vertices[j].X + _vertices[i].X) * cross;
            _y += (_vertices[j].Y + _vertices[i].Y) * cross;
            j = i;
        }

        // A zero area would mean dividing by zero; the outputs keep the undivided sums and false
        // is returned.
        if (GeometryMath.IsZero(area))
            return false;

        _x /= 3d * area;
        _y /= 3d * area;

        return true;
    }

    /// <summary>
    /// Tolerant point equality, delegated to GeometryMath.AlmostEqualPoint2D.
    /// </summary>
    public static bool ArePointsEqual (double _x1, double _y1, double _x2, double _y2)
    {
        return GeometryMath.AlmostEqualPoint2D(_x1, _y1, _x2, _y2);
    }

    public static bool ArePointsEqualPoints (in Point2D _p1, in Point2D _p2)
    {
        return GeometryMath.AlmostEqualPoint2D(_p1.X, _p1.Y, _p2.X, _p2.Y);
    }

    /// <summary>
    /// X and Y go through AlmostEqualPoint2D and Z goes separately through AlmostEqual, so Z uses
    /// GeometryMath's scalar tolerance.
    /// </summary>
    public static bool ArePoints3DEqual (double _x1, double _y1, double _z1, double _x2, double _y2, double _z2)
    {
        return GeometryMath.AlmostEqualPoint2D(_x1, _y1, _x2, _y2) && GeometryMath.AlmostEqual(_z1, _z2);
    }

    public static bool ArePoints3DEqualPoints (in Point3D _p1, in Point3D _p2)
    {
        return GeometryMath.AlmostEqualPoint2D(_p1.X, _p1.Y, _p2.X, _p2.Y) && GeometryMath.AlmostEqual(_p1.Z, _p2.Z);
    }

    /// <summary>
    /// True when a, b, c fail to form a proper triangle: two points coincide, one lies within
    /// Epsilon of the line through the longest side, or one side equals the sum of the other two.
    /// The cheap equality checks run first. Example: (0,0), (1,0), (2,0) pass the equality checks,
    /// but b lies at distance 0 from the longest side c-a, so the result is true.
    /// </summary>
    public static bool AreSameTriangle2D (in Point2D _a, in Point2D _b, in Point2D _c)
    {
        if (ArePointsEqualPoints(_a, _b) || ArePointsEqualPoints(_b, _c) || ArePointsEqualPoints(_c, _a))
            return true;

        if (IsPointNearTriangleEdgePoints(_a, _b, _c, Epsilon))
            return true;

        // A degenerate triangle also meets the triangle inequality with equality, which is tested
        // here for each side with GeometryMath.AlmostEqual on the lengths.
        if (GeometryMath.AlmostEqual(Point2D.Distance(_a, _b), Point2D.Distance(_b, _c) + Point2D.Distance(_c, _a)))
            return true;

        if (GeometryMath.AlmostEqual(Point2D.Distance(_b, _c), Point2D.Distance(_c, _a) + Point2D.Distance(_a, _b)))
            return true;

        return GeometryMath.AlmostEqual(Point2D.Distance(_c, _a), Point2D.Distance(_a, _b) + Point2D.Distance(_b, _c));
    }

    /// <summary>
    /// 3D counterpart: coincidence in 3D, then IsPointNearTriangleEdge3D, which reads X and Y only,
    /// then the side sums with full 3D distances.
    /// </summary>
    public static bool AreSameTriangle3D (in Point3D _a, in Point3D _b, in Point3D _c)
    {
        if (ArePoints3DEqualPoints(_a, _b) || ArePoints3DEqualPoints(_b, _c) || ArePoints3DEqualPoints(_c, _a))
            return true;

        if (IsPointNearTriangleEdge3D(_a, _b, _c, Epsilon))
            return true;

        if (GeometryMath.AlmostEqual(Point3D.Distance(_a, _b), Point3D.Distance(_b, _c) + Point3D.Distance(_c, _a)))
            return true;

        if (GeometryMath.AlmostEqual(Point3D.Distance(_b, _c), Point3D.Distance(_c, _a) + Point3D.Distance(_a, _b)))
            return true;

        return GeometryMath.AlmostEqual(Point3D.Distance(_c, _a), Point3D.Distance(_a, _b) + Point3D.Distance(_b, _c));
    }

    /// <summary>
    /// Empty when the width or height is zero within tolerance; a negative dimension is not treated
    /// as empty.
    /// </summary>
    public static bool IsEmptyBounds (in RectangleD _rectangle)
    {
        if (GeometryMath.IsZero(_rectangle.Width))
            return true;

        return GeometryMath.IsZero(_rectangle.Height);
    }

    /// <summary>
    /// Returns true as soon as a, b, c, d are degenerate or have touching opposite edges: any two
    /// points coincide, any three consecutive points are nearly collinear, or
    /// GeometryHelper.SegmentsIntersect reports a-b against c-d or a-d against b-c. Otherwise the
    /// result is the negation of IsSameOrientationQuad, so a quad whose diagonals each separate the
    /// other two vertices returns false.
    /// </summary>
    public static bool IsConvexQuad (in Point2D _a, in Point2D _b, in Point2D _c, in Point2D _d)
    {
        if (ArePointsEqual(_a.X, _a.Y, _b.X, _b.Y) || ArePointsEqual(_a.X, _a.Y, _c.X, _c.Y) || ArePointsEqual(_a.X, _a.Y, _d.X, _d.Y) ||
            ArePointsEqual(_b.X, _b.Y, _c.X, _c.Y) || ArePointsEqual(_b.X, _b.Y, _d.X, _d.Y) || ArePointsEqual(_c.X, _c.Y, _d.X, _d.Y))
            return true;

        // Each call tests one consecutive triple (a-b-c, b-c-d, c-d-a, d-a-b) with the
        // longest-side distance rule.
        if (IsPointNearTriangleEdgePoints(_a, _b, _c, Epsilon) || IsPointNearTriangleEdgePoints(_b, _c, _d, Epsilon) ||
            IsPointNearTriangleEdgePoints(_c, _d, _a, Epsilon) || IsPointNearTriangleEdgePoints(_d, _a, _b, Epsilon))
            return true;

        if (GeometryHelper.SegmentsIntersect(_a, _b, _c, _d))
            return true;

        if (GeometryHelper.SegmentsIntersect(_a, _d, _b, _c))
            return true;

        return !IsSameOrientationQuad(_a, _b, _c, _d);
    }

    /// <summary>
    /// 3D counterpart with a different last stage: coincidence in 3D, nearly collinear triples by
    /// IsPointNearTriangle3DPoints, then GeometryQueries.IsPointDistanceBelowTolerance for the edge
    /// pairs a-b/c-d and a-d/b-c. There is no orientation step, so a quad that passes every check
    /// returns false.
    /// </summary>
    public static bool IsConvexQuad3D (in Point3D _a, in Point3D _b, in Point3D _c, in Point3D _d)
    {
        if (ArePoints3DEqual(_a.X, _a.Y, _a.Z, _b.X, _b.Y, _b.Z) || ArePoints3DEqual(_a.X, _a.Y, _a.Z, _c.X, _c.Y, _c.Z) || ArePoints3DEqual(_a.X, _a.Y, _a.Z, _d.X, _d.Y, _d.Z) ||
            ArePoints3DEqual(_b.X, _b.Y, _b.Z, _c.X, _c.Y, _c.Z) || ArePoints3DEqual(_b.X, _b.Y, _b.Z, _d.X, _d.Y, _d.Z) || ArePoints3DEqual(_c.X, _c.Y, _c.Z, _d.X, _d.Y, _d.Z))
            return true;

        if (IsPointNearTriangle3DPoints(_a, _b, _c, Epsilon) || IsPointNearTriangle3DPoints(_b, _c, _d, Epsilon) ||
            IsPointNearTriangle3DPoints(_c, _d, _a, Epsilon) || IsPointNearTriangle3DPoints(_d, _a, _b, Epsilon))
            return true;

        if (GeometryQueries.IsPointDistanceBelowTolerance(_a, _b, _c, _d, Epsilon))
            return true;

        return GeometryQueries.IsPointDistanceBelowTolerance(_a, _d, _b, _c, Epsilon);
    }

    /// <summary>
    /// Compares the two products that make up the cross product of the directions p1 - p2 and p3 -
    /// p4. Equal within _tolerance means parallel, or one direction has zero length. The tolerance
    /// is absolute on products of lengths, so longer segments need a smaller angle. Example:
    /// (0,0)-(2,1) and (5,5)-(9,7) give (-1)(-4) = 4 and (-2)(-2) = 4, so true.
    /// </summary>
    public static bool AreParallelVectors (double _x1, double _y1, double _x2, double _y2, double _x3, double _y3, double _x4, double _y4, double _tolerance = Epsilon)
    {
        return GeometryMath.AlmostEqualWithin((_y1 - _y2) * (_x3 - _x4), (_y3 - _y4) * (_x1 - _x2), _tolerance);
    }

    public static bool AreParallelVectorsPoints (in Point2D _p1, in Point2D _p2, in Point2D _p3, in Point2D _p4, double _tolerance = Epsilon)
    {
        return AreParallelVectors(_p1.X, _p1.Y, _p2.X, _p2.Y, _p3.X, _p3.Y, _p4.X, _p4.Y, _tolerance);
    }

    public static bool AreParallelSegments (Box2D _line1, Box2D _line2, double _tolerance = Epsilon)
    {
        return AreParallelVectors(_line1.Min.X, _line1.Min.Y, _line1.Max.X, _line1.Max.Y, _line2.Min.X, _line2.Min.Y, _line2.Max.X, _line2.Max.Y, _tolerance);
    }

    /// <summary>
    /// Compares the three component pairs of the cross product u × v of the directions p1 - p2 and
    /// p3 - p4, leaving at the first pair outside _tolerance. True means the two directions are
    /// parallel, or one has zero length. Example: u (1,2,3) and v (2,4,6) give 4 and 4, 12 and 12,
    /// 6 and 6.
    /// </summary>
    public static bool AreCoplanar3D (double _x1, double _y1, double _z1, double _x2, double _y2, double _z2, double _x3, double _y3, double _z3, double _x4, double _y4, double _z4, double _tolerance = Epsilon)
    {
        double ux = _x1 - _x2;
        double vx = _x3 - _x4;
        double uy = _y1 - _y2;
        double vy = _y3 - _y4;
        double uz = _z1 - _z2;
        double vz = _z3 - _z4;

        if (!GeometryMath.AlmostEqualWithin(uy * vx, vy * ux, _tolerance))
            return false;

        if (!GeometryMath.AlmostEqualWithin(uz * vy, vz * uy, _tolerance))
            return false;

        if (!GeometryMath.AlmostEqualWithin(ux * vz, vx * uz, _tolerance))
            return false;

        return true;
    }

    public static bool AreCoplanar3DPoints (in Point3D _p1, in Point3D _p2, in Point3D _p3, in Point3D _p4, double _tolerance = Epsilon)
    {
        return AreCoplanar3D(_p1.X, _p1.Y, _p1.Z, _p2.X, _p2.Y, _p2.Z, _p3.X, _p3.Y, _p3.Z, _p4.X, _p4.Y, _p4.Z, _tolerance);
    }

    public static bool AreCoplanarSegments3D (Box3D _line1, Box3D _line2, double _tolerance = Epsilon)
    {
        return AreCoplanar3D(_line1.Min.X, _line1.Min.Y, _line1.Min.Z, _line1.Max.X, _line1.Max.Y, _line1.Max.Z, _line2.Min.X, _line2.Min.Y, _line2.Min.Z, _line2.Max.X, _line2.Max.Y, _line2.Max.Z, _tolerance);
    }

    /// <summary>
    /// Compares the perpendicular distances of p3 and p4 from the infinite line through p1 and p2,
    /// without regard to side. Example: the line through (0,0) and (1,0) with p3 (0,2) and p4
    /// (5,-2) gives 2 and 2, so true. Coincident p1 and p2 make the projections NaN.
    /// </summary>
    public static bool AreEquidistantFromLine (double _x1, double _y1, double _x2, double _y2, double _x3, double _y3, double _x4, double _y4, double _tolerance = Epsilon)
    {
        ProjectOntoLine(_x1, _y1, _x2, _y2, _x3, _y3, out double projection1X, out double projection1Y);
        ProjectOntoLine(_x1, _y1, _x2, _y2, _x4, _y4, out double projection2X, out double projection2Y);

        return GeometryMath.AlmostEqualWithin(GeometryMath.Distance2D(_x3, _y3, projection1X, projection1Y), GeometryMath.Distance2D(_x4, _y4, projection2X, projection2Y), _tolerance);
    }

    public static bool AreEquidistantFromLinePoints (in Point2D _p1, in Point2D _p2, in Point2D _p3, in Point2D _p4, double _tolerance = Epsilon)
    {
        return AreEquidistantFromLine(_p1.X, _p1.Y, _p2.X, _p2.Y, _p3.X, _p3.Y, _p4.X, _p4.Y, _tolerance);
    }

    public static bool AreEquidistantSegments (Box2D _line1, Box2D _line2, double _tolerance = Epsilon)
    {
        return AreEquidistantFromLine(_line1.Min.X, _line1.Min.Y, _line1.Max.X, _line1.Max.Y, _line2.Min.X, _line2.Min.Y, _line2.Max.X, _line2.Max.Y, _tolerance);
    }

    /// <summary>
    /// 3D variant measured to the clamped segment p1-p2 rather than to the infinite line, so a
    /// point beyond an end is measured to that end.
    /// </summary>
    public static bool AreEquidistantFromLine3D (double _x1, double _y1, double _z1, double _x2, double _y2, double _z2, double _x3, double _y3, double _z3, double _x4, double _y4, double _z4, double _tolerance = Epsilon)
    {
        ClosestPointOnSegment3D(_x1, _y1, _z1, _x2, _y2, _z2, _x3, _y3, _z3, out double closest1X, out double closest1Y, out double closest1Z);
        ClosestPointOnSegment3D(_x1, _y1, _z1, _x2, _y2, _z2, _x4, _y4, _z4, out double closest2X, out double closest2Y, out double closest2Z);

        return GeometryMath.AlmostEqualWithin(GeometryMath.Distance3D(_x3, _y3, _z3, closest1X, closest1Y, closest1Z), GeometryMath.Distance3D(_x4, _y4, _z4, closest2X, closest2Y, closest2Z), _tolerance);
    }

    public static bool AreEquidistantFromLine3DPoints (in Point3D _p1, in Point3D _p2, in Point3D _p3, in Point3D _p4, double _tolerance = Epsilon)
    {
        return AreEquidistantFromLine3D(_p1.X, _p1.Y, _p1.Z, _p2.X, _p2.Y, _p2.Z, _p3.X, _p3.Y, _p3.Z, _p4.X, _p4.Y, _p4.Z, _tolerance);
    }

    public static bool AreEquidistantSegments3D (Box3D _line1, Box3D _line2, double _tolerance = Epsilon)
    {
        return AreEquidistantFromLine3D(_line1.Min.X, _line1.Min.Y, _line1.Min.Z, _line1.Max.X, _line1.Max.Y, _line1.Max.Z, _line2.Min.X, _line2.Min.Y, _line2.Min.Z, _line2.Max.X, _line2.Max.Y, _line2.Max.Z, _tolerance);
    }

    /// <summary>
    /// Dot product of the directions p2 - p1 and p4 - p3 tested against zero, written as -(dy1·dy2)
    /// compared with dx1·dx2. Example: (0,0)-(1,1) and (0,0)-(1,-1) give 1 and 1, so true. A
    /// zero-length direction gives 0 on both sides.
    /// </summary>
    public static bool AreOrthogonalSegments (double _x1, double _y1, double _x2, double _y2, double _x3, double _y3, double _x4, double _y4, double _tolerance = Epsilon)
    {
        return GeometryMath.AlmostEqualWithin(-1d * (_y2 - _y1) * (_y4 - _y3), (_x4 - _x3) * (_x2 - _x1), _tolerance);
    }

    public static bool AreOrthogonalSegmentsPoints (in Point2D _p1, in Point2D _p2, in Point2D _p3, in Point2D _p4, double _tolerance = Epsilon)
    {
        return AreOrthogonalSegments(_p1.X, _p1.Y, _p2.X, _p2.Y, _p3.X, _p3.Y, _p4.X, _p4.Y, _tolerance);
    }

    public static bool AreOrthogonalSegmentPair (Box2D _line1, Box2D _line2, double _tolerance = Epsilon)
    {
        return AreOrthogonalSegments(_line1.Min.X, _line1.Min.Y, _line1.Max.X, _line1.Max.Y, _line2.Min.X, _line2.Min.Y, _line2.Max.X, _line2.Max.Y, _tolerance);
    }

    /// <summary>
    /// The Point3D and Box3D overloads test only the XY projections of the directions.
    /// </summary>
    public static bool AreOrthogonalSegments3DPoints (in Point3D _p1, in Point3D _p2, in Point3D _p3, in Point3D _p4, double _tolerance = Epsilon)
    {
        return AreOrthogonalSegments(_p1.X, _p1.Y, _p2.X, _p2.Y, _p3.X, _p3.Y, _p4.X, _p4.Y, _tolerance);
    }

    public static bool AreOrthogonalSegmentPair3D (Box3D _line1, Box3D _line2, double _tolerance = Epsilon)
    {
        return AreOrthogonalSegments(_line1.Min.X, _line1.Min.Y, _line1.Max.X, _line1.Max.Y, _line2.Min.X, _line2.Min.Y, _line2.Max.X, _line2.Max.Y, _tolerance);
    }

    /// <summary>
    /// Full 3D dot product of p1 - p2 and p3 - p4, passed with _tolerance to GeometryMath.IsWithin.
    /// Example: (1,0,0)-(0,0,0) and (0,0,1)-(0,0,0) give 0.
    /// </summary>
    public static bool AreSegmentsPerpendicular3D (double _x1, double _y1, double _z1, double _x2, double _y2, double _z2, double _x3, double _y3, double _z3, double _x4, double _y4, double _z4, double _tolerance = Epsilon)
    {
        return GeometryMath.IsWithin((_x1 - _x2) * (_x3 - _x4) + (_y1 - _y2) * (_y3 - _y4) + (_z1 - _z2) * (_z3 - _z4), _tolerance);
    }

    public static bool AreSegmentsPerpendicular3DPoints (in Point3D _p1, in Point3D _p2, in Point3D _p3, in Point3D _p4, double _tolerance = Epsilon)
    {
        return AreSegmentsPerpendicular3D(_p1.X, _p1.Y, _p1.Z, _p2.X, _p2.Y, _p2.Z, _p3.X, _p3.Y, _p3.Z, _p4.X, _p4.Y, _p4.Z, _tolerance);
    }

    public static bool AreSegmentPairPerpendicular3D (Box3D _line1, Box3D _line2, double _tolerance = Epsilon)
    {
        return AreSegmentsPerpendicular3D(_line1.Min.X, _line1.Min.Y, _line1.Min.Z, _line1.Max.X, _line1.Max.Y, _line1.Max.Z, _line2.Min.X, _line2.Min.Y, _line2.Min.Z, _line2.Max.X, _line2.Max.Y, _line2.Max.Z, _tolerance);
    }

    /// <summary>
    /// True when p3 and p4 have the same foot on the infinite line through p1 and p2, within
    /// _tolerance, which means p3 - p4 is perpendicular to that line. Example: the line (0,0)-(1,0)
    /// with p3 (2,1) and p4 (2,-5) gives feet (2,0) and (2,0), so true.
    /// </summary>
    public static bool IsEquidistant (double _x1, double _y1, double _x2, double _y2, double _x3, double _y3, double _x4, double _y4, double _tolerance = Epsilon)
    {
        ProjectOntoLine(_x1, _y1, _x2, _y2, _x3, _y3, out double projection1X, out double projection1Y);
        ProjectOntoLine(_x1, _y1, _x2, _y2, _x4, _y4, out double projection2X, out double projection2Y);

        return GeometryMath.IsWithin(GeometryMath.Distance2D(projection1X, projection1Y, projection2X, projection2Y), _tolerance);
    }

    /// <summary>
    /// Takes Point3D but forwards only X and Y.
    /// </summary>
    public static bool IsEquidistantPoints (in Point3D _p1, in Point3D _p2, in Point3D _p3, in Point3D _p4, double _tolerance = Epsilon)
    {
        return IsEquidistant(_p1.X, _p1.Y, _p2.X, _p2.Y, _p3.X, _p3.Y, _p4.X, _p4.Y, _tolerance);
    }

    public static bool IsEquidistantSegments3D (Box3D _line1, Box3D _line2, double _tolerance = Epsilon)
    {
        return IsEquidistant(_line1.Min.X, _line1.Min.Y, _line1.Max.X, _line1.Max.Y, _line2.Min.X, _line2.Min.Y, _line2.Max.X, _line2.Max.Y, _tolerance);
    }

    /// <summary>
    /// 3D variant using feet clamped to the segment p1-p2; unlike its overloads, the core method
    /// gives _tolerance no default.
    /// </summary>
    public static bool IsEquidistant3D (double _x1, double _y1, double _z1, double _x2, double _y2, double _z2, double _x3, double _y3, double _z3, double _x4, double _y4, double _z4, double _tolerance)
    {
        ClosestPointOnSegment3D(_x1, _y1, _z1, _x2, _y2, _z2, _x3, _y3, _z3, out double closest1X, out double closest1Y, out double closest1Z);
        ClosestPointOnSegment3D(_x1, _y1, _z1, _x2, _y2, _z2, _x4, _y4, _z4, out double closest2X, out double closest2Y, out double closest2Z);

        return GeometryMath.IsWithin(GeometryMath.Distance3D(closest1X, closest1Y, closest1Z, closest2X, closest2Y, closest2Z), _tolerance);
    }

    public static bool IsEquidistant3DPoints (in Point3D _p1, in Point3D _p2, in Point3D _p3, in Point3D _p4, double _tolerance = Epsilon)
    {
        return IsEquidistant3D(_p1.X, _p1.Y, _p1.Z, _p2.X, _p2.Y, _p2.Z, _p3.X, _p3.Y, _p3.Z, _p4.X, _p4.Y, _p4.Z, _tolerance);
    }

    public static bool IsEquidistantSegmentPair3D (Box3D _line1, Box3D _line2, double _tolerance = Epsilon)
    {
        return IsEquidistant3D(_line1.Min.X, _line1.Min.Y, _line1.Min.Z, _line1.Max.X, _line1.Max.Y, _line1.Max.Z, _line2.Min.X, _line2.Min.Y, _line2.Min.Z, _line2.Max.X, _line2.Max.Y, _line2.Max.Z, _tolerance);
    }

    /// <summary>
    /// For each diagonal, checks the side of a vertex beside it: b against a-c, c against b-d, d
    /// against c-a, and a against d-b. All four agree when each diagonal separates the other two
    /// vertices, which holds for a convex quad in either winding. Example: the unit square (0,0),
    /// (1,0), (1,1), (0,1) gives a negative cross in all four tests, so true.
    /// </summary>
    public static bool IsSameOrientationQuad (in Point2D _a, in Point2D _b, in Point2D _c, in Point2D _d)
    {
        int orientation = OrientationOfPoints(_a, _c, _b);

        if (orientation != OrientationOfPoints(_b, _d, _c))
            return false;

        if (orientation != OrientationOfPoints(_c, _a, _d))
            return false;

        if (orientation != OrientationOfPoints(_d, _b, _a))
            return false;

        return true;
    }

    /// <summary>
    /// Tests convexity by turn direction: every consecutive triple, wrapping around, must turn the
    /// same way by OrientationOf. Fewer than three vertices, or all triples exactly collinear,
    /// return false. Example: (0,0), (2,0), (2,2), (0,2) turns left at every corner, so true.
    /// (0,0), (1,0), (2,0), (2,2) is false because the straight triple at (1,0) comes after the
    /// first turn.
    /// </summary>
    public static bool IsConvexPolygon (IList<Point2D> _vertices)
    {
        if (_vertices.Count < 3)
            return false;

        int current = 0;
        int previous = _vertices.Count - 1;
        int beforePrevious = _vertices.Count - 2;
        int orientation;

        // Skips leading triples that are exactly collinear (Corner1X) to find the reference turn;
        // each skipped triple moves the window on by one vertex.
        while ((orientation = OrientationOfPoints(_vertices[beforePrevious], _vertices[previous], _vertices[current])) == CornerDirections.Corner1X) {
            beforePrevious = previous;
            previous = current++;

            if (current >= _vertices.Count)
                return false;
        }

        // Continues from the triple that set the reference, so every vertex ends exactly one
        // checked triple, and any later Corner1X fails the comparison.
        while (current < _vertices.Count) {
            if (OrientationOfPoints(_vertices[beforePrevious], _vertices[previous], _vertices[current]) != orientation)
                return false;

            beforePrevious = previous;
            previous = current++;
        }

        return true;
    }

    /// <summary>
    /// XY projection of Point3D vertices through OrientationOf3DPoints.
    /// </summary>
    public static bool IsConvexPolygon3D (IList<Point3D> _vertices)
    {
        if (_vertices.Count < 3)
            return false;

        int current = 0;
        int previous = _vertices.Count - 1;
        int beforePrevious = _vertices.Count - 2;
        int orientation;

        while ((orientation = OrientationOf3DPoints(_vertices[beforePrevious], _vertices[previous], _vertices[current])) == CornerDirections.Corner1X) {
            beforePrevious = previous;
            previous = current++;

            if (current >= _vertices.Count)
                return false;
        }

        while (current < _vertices.Count) {
            if (OrientationOf3DPoints(_vertices[beforePrevious], _vertices[previous], _vertices[current]) != orientation)
                return false;

            beforePrevious = previous;
            previous = current++;
        }

        return true;
    }

    /// <summary>
    /// True when one squared side equals the sum of the other two within GeometryMath.AlmostEqual,
    /// the Pythagorean condition for a right angle. Two coincident points also pass, because one
    /// squared side is then 0 and the other two are equal. Example: (0,0), (3,0), (3,4) give 9 + 16
    /// = 25, so true.
    /// </summary>
    public static bool IsTriangleInequality (in Point2D _a, in Point2D _b, in Point2D _c)
    {
        double ab = Point2D.SquaredDistance(_a, _b);
        double bc = Point2D.SquaredDistance(_b, _c);
        double ca = Point2D.SquaredDistance(_c, _a);

        if (GeometryMath.AlmostEqual(ab + bc, ca))
            return true;

        if (GeometryMath.AlmostEqual(ab + ca, bc))
            return true;

        return GeometryMath.AlmostEqual(bc + ca, ab);
    }

    /// <summary>
    /// Same test using 3D squared distances.
    /// </summary>
    public static bool IsTriangleInequality3D (in Point3D _a, in Point3D _b, in Point3D _c)
    {
        double ab = Point3D.SquaredDistance(_a, _b);
        double bc = Point3D.SquaredDistance(_b, _c);
        double ca = Point3D.SquaredDistance(_c, _a);

        if (GeometryMath.AlmostEqual(ab + bc, ca))
            return true;

        if (GeometryMath.AlmostEqual(ab + ca, bc))
            return true;

        return GeometryMath.AlmostEqual(bc + ca, ab);
    }

    /// <summary>
    /// Ear test for the vertex at _index in a closed outline. It finds the wrapped neighbours,
    /// rejects a near-flat corner, then rejects the vertex if any other vertex lies in the triangle
    /// next, previous, current. At least two vertices are needed, or reading the next neighbour
    /// throws.
    /// </summary>
    public static bool IsDiagonalValid (int _index, IList<Point2D> _vertices)
    {
        int previous;
        int next;

        if (_index == 0) {
            previous = _vertices.Count - 1;
            next = 1;
        }
        else if (_index == _vertices.Count - 1) {
            previous = _vertices.Count - 2;
            next = 0;
        }
        else {
            previous = _index - 1;
            next = _index + 1;
        }

        Point2D previousPoint = _vertices[previous];
        Point2D currentPoint = _vertices[_index];
        Point2D nextPoint = _vertices[next];

        // A corner whose three points are nearly collinear, by perpendicular distance within
        // Epsilon, is rejected before the containment scan.
        if (IsPointNearTriangleEdgePoints(previousPoint, currentPoint, nextPoint, Epsilon))
            return false;

        for (int i = 0; i < _vertices.Count; i++) {
            if (i == previous || i == next || i == _index)
                continue;

            Point2D candidate = _vertices[i];

            // Indices equal to previous, current or next are skipped, but a vertex with the same
            // coordinates at another index is still tested.
            if (IsPointInTrianglePoints(nextPoint, previousPoint, currentPoint, candidate))
                return false;
        }

        return true;
    }

    /// <summary>
    /// Clamps the projection of c onto segment p1-p2 and reports whether clamping was avoided: true
    /// when the foot lies on the segment, ends included, and false when the foot fell beyond an end
    /// and that end was returned. Example on (0,0)-(10,0): c (5,3) gives (5,0) and true; c (-2,1)
    /// gives dot -20, so (0,0) and false; c (12,0) gives dot 120, above 100, so (10,0) and false.
    /// </summary>
    public static bool ClosestPointOnSegment (double _p1x, double _p1y, double _p2x, double _p2y, double _c1x, double _c1y, out double _closestX, out double _closestY)
    {
        double deltaX = _p2x - _p1x;
        double deltaY = _p2y - _p1y;
        double offsetX = _c1x - _p1x;
        double offsetY = _c1y - _p1y;
        double dot = deltaX * offsetX + deltaY * offsetY;

        // A dot at or below zero means the foot is at or behind p1, and dot >= 0 is true only when
        // the foot is exactly at p1. A zero-length segment lands here with dot 0, so the division
        // below never sees a zero length.
        if (dot <= 0d) {
            _closestX = _p1x;
            _closestY = _p1y;

            return dot >= 0d;
        }

        double deltaLengthSquared = deltaX * deltaX + deltaY * deltaY;

        // dot compared with the squared length is the unnormalised parameter of the foot; at or
        // beyond it the foot is at or past p2, and only equality counts as on the segment.
        if (dot >= deltaLengthSquared) {
            _closestX = _p2x;
            _closestY = _p2y;

            return dot <= deltaLengthSquared;
        }

        // u lies strictly between 0 and 1 here, so the result falls strictly between the ends.
        double u = dot / deltaLengthSquared;
        _closestX = _p1x + u * deltaX;
        _closestY = _p1y + u * deltaY;

        return true;
    }

    /// <summary>
    /// The out point is first set to default because the core writes only X and Y, and every field
    /// of an out struct needs a value.
    /// </summary>
    public static bool ClosestPointOnSegmentPoints (in Point2D _p1, in Point2D _p2, in Point2D _c1, out Point2D _closestResult)
    {
        _closestResult = default(Point2D);

        return ClosestPointOnSegment(_p1.X, _p1.Y, _p2.X, _p2.Y, _c1.X, _c1.Y, out _closestResult.X, out _closestResult.Y);
    }

    public static bool ClosestPointOnSegmentOfSegment (Box2D _line, in Point2D _c1, out Point2D _closestResult)
    {
        _closestResult = default(Point2D);

        return ClosestPointOnSegment(_line.Min.X, _line.Min.Y, _line.Max.X, _line.Max.Y, _c1.X, _c1.Y, out _closestResult.X, out _closestResult.Y);
    }

    /// <summary>
    /// Only X and Y are projected and written; Z of the result keeps the value from
    /// default(Point3D), and the inputs' Z values are ignored.
    /// </summary>
    public static bool ClosestPointOnSegment3DPoints (in Point3D _p1, in Point3D _p2, in Point3D _c1, out Point3D _closestResult)
    {
        _closestResult = default(Point3D);

        return ClosestPointOnSegment(_p1.X, _p1.Y, _p2.X, _p2.Y, _c1.X, _c1.Y, out _closestResult.X, out _closestResult.Y);
    }

    public static bool ClosestPointOnSegment3DOfSegment (Box3D _line, in Point3D _c1, out Point3D _closestResult)
    {
        _closestResult = default(Point3D);

        return ClosestPointOnSegment(_line.Min.X, _line.Min.Y, _line.Max.X, _line.Max.Y, _c1.X, _c1.Y, out _closestResult.X, out _closestResult.Y);
    }

    /// <summary>
    /// Returns the clamped point and drops the on-segment flag.
    /// </summary>
    public static Point2D GetClosestPointOnSegment (in Point2D _p1, in Point2D _p2, in Point2D _c1)
    {
        Point2D result = default(Point2D);

        ClosestPointOnSegment(_p1.X, _p1.Y, _p2.X, _p2.Y, _c1.X, _c1.Y, out result.X, out result.Y);

        return result;
    }

    public static Point2D GetClosestPointOnSegmentOfSegment (Box2D _line, in Point2D _c1)
    {
        Point2D result = default(Point2D);

        ClosestPointOnSegment(_line.Min.X, _line.Min.Y, _line.Max.X, _line.Max.Y, _c1.X, _c1.Y, out result.X, out result.Y);

        return result;
    }

    public static Point3D GetClosestPointOnSegment3D (in Point3D _p1, in Point3D _p2, in Point3D _c1)
    {
        Point3D result = default(Point3D);

        ClosestPointOnSegment(_p1.X, _p1.Y, _p2.X, _p2.Y, _c1.X, _c1.Y, out result.X, out result.Y);

        return result;
    }

    public static Point3D GetClosestPointOnSegment3DOfSegment (Box3D _line, in Point3D _c1)
    {
        Point3D result = default(Point3D);

        ClosestPointOnSegment(_line.Min.X, _line.Min.Y, _line.Max.X, _line.Max.Y, _c1.X, _c1.Y, out result.X, out result.Y);

        return result;
    }

    /// <summary>
    /// Unclamped version: the foot can lie anywhere on the infinite line through p1 and p2.
    /// Example: the line (0,0)-(10,0) and p3 (12,3) give u 1.2 and (12,0). When p1 equals p2, u is
    /// 0/0 and both outputs are NaN.
    /// </summary>
    public static void ProjectOntoLine (double _px1, double _py1, double _px2, double _py2, double _px3, double _py3, out double _x, out double _y)
    {
        double deltaX = _px2 - _px1;
        double deltaY = _py2 - _py1;
        double offsetX = _px3 - _px1;
        double offsetY = _py3 - _py1;

        double dot = deltaX * offsetX + deltaY * offsetY;
        double lengthSquared = deltaX * deltaX + deltaY * deltaY;
        // u is the foot's position along p1 to p2 in units of the segment length.
        double u = dot / lengthSquared;

        _x = _px1 + u * deltaX;
        _y = _py1 + u * deltaY;
    }

    public static Point2D GetProjectionOntoLine (in Point2D _p1, in Point2D _p2, in Point2D _p3)
    {
        Point2D result = default(Point2D);

        ProjectOntoLine(_p1.X, _p1.Y, _p2.X, _p2.Y, _p3.X, _p3.Y, out result.X, out result.Y);

        return result;
    }

    public static Point2D GetProjectionOntoLineOfSegment (Box2D _line, in Point2D _p)
    {
        Point2D result = default(Point2D);

        ProjectOntoLine(_line.Min.X, _line.Min.Y, _line.Max.X, _line.Max.Y, _p.X, _p.Y, out result.X, out result.Y);

        return result;
    }

    /// <summary>
    /// These Point3D overloads project in the XY plane only and leave the result's Z at its default
    /// value.
    /// </summary>
    public static Point3D GetProjectionOntoLine3D (in Point3D _p1, in Point3D _p2, in Point3D _p3)
    {
        Point3D result = default(Point3D);

        ProjectOntoLine(_p1.X, _p1.Y, _p2.X, _p2.Y, _p3.X, _p3.Y, out result.X, out result.Y);

        return result;
    }

    public static Point3D GetProjectionOntoLine3DOfSegment (Box3D _line, in Point3D _p)
    {
        Point3D result = default(Point3D);

        ProjectOntoLine(_line.Min.X, _line.Min.Y, _line.Max.X, _line.Max.Y, _p.X, _p.Y, out result.X, out result.Y);

        return result;
    }

    /// <summary>
    /// 3D counterpart of ClosestPointOnSegment that clamps to the segment but returns no flag.
    /// Example: (0,0,0)-(0,0,4) and the point (1,1,6) give dot 24, above the squared length 16, so
    /// the result is (0,0,4).
    /// </summary>
    public static void ClosestPointOnSegment3D (double _px1, double _py1, double _pz1, double _px2, double _py2, double _pz2, double _px, double _py, double _pz, out double _x, out double _y, out double _z)
    {
        double deltaX = _px2 - _px1;
        double deltaY = _py2 - _py1;
        double deltaZ = _pz2 - _pz1;
        double offsetX = _px - _px1;
        double offsetY = _py - _py1;
        double offsetZ = _pz - _pz1;

        double dot = deltaX * offsetX + deltaY * offsetY + deltaZ * offsetZ;

        // Also catches a zero-length segment, whose dot is 0, so p1 is returned without dividing.
        if (dot <= 0d) {
            _x = _px1;
            _y = _py1;
            _z = _pz1;

            return;
        }

        double lengthSquared = deltaX * deltaX + deltaY * deltaY + deltaZ * deltaZ;

        // A foot at or beyond p2 returns p2.
        if (lengthSquared <= dot) {
            _x = _px2;
            _y = _py2;
            _z = _pz2;

            return;
        }

        double u = dot / lengthSquared;

        _x = _px1 + u * deltaX;
        _y = _py1 + u * deltaY;
        _z = _pz1 + u * deltaZ;
    }

    public static Point3D GetClosestPointOnSegment3DRef (in Point3D _p1, in Point3D _p2, in Point3D _p)
    {
        Point3D result = default(Point3D);

        ClosestPointOnSegment3D(_p1.X, _p1.Y, _p1.Z, _p2.X, _p2.Y, _p2.Z, _p.X, _p.Y, _p.Z, out result.X, out result.Y, out result.Z);

        return result;
    }

    public static Point3D GetClosestPointOnSegment3DSegment (Box3D _line, in Point3D _p)
    {
        Point3D result = default(Point3D);

        ClosestPointOnSegment3D(_line.Min.X, _line.Min.Y, _line.Min.Z, _line.Max.X, _line.Max.Y, _line.Max.Z, _p.X, _p.Y, _p.Z, out result.X, out result.Y, out result.Z);

        return result;
    }

    /// <summary>
    /// Unclamped 3D projection onto the line through p1 and p2; coincident p1 and p2 give 0/0 and
    /// NaN outputs.
    /// </summary>
    public static void ProjectOntoLine3D (double _px1, double _py1, double _pz1, double _px2, double _py2, double _pz2, double _px, double _py, double _pz, out double _x, out double _y, out double _z)
    {
        double deltaX = _px2 - _px1;
        double deltaY = _py2 - _py1;
        double deltaZ = _pz2 - _pz1;
        double offsetX = _px - _px1;
        double offsetY = _py - _py1;
        double offsetZ = _pz - _pz1;

        double dot = deltaX * offsetX + deltaY * offsetY + deltaZ * offsetZ;
        double lengthSquared = deltaX * deltaX + deltaY * deltaY + deltaZ * deltaZ;
        double u = dot / lengthSquared;

        _x = _px1 + u * deltaX;
        _y = _py1 + u * deltaY;
        _z = _pz1 + u * deltaZ;
    }

    public static Point3D GetProjectionOntoLine3DRef (in Point3D _p1, in Point3D _p2, in Point3D _p)
    {
        Point3D result = default(Point3D);

        ProjectOntoLine3D(_p1.X, _p1.Y, _p1.Z, _p2.X, _p2.Y, _p2.Z, _p.X, _p.Y, _p.Z, out result.X, out result.Y, out result.Z);

        return result;
    }

    public static Point3D GetProjectionOntoLine3DSegmentRef (Box3D _line, in Point3D _p)
    {
        Point3D result = default(Point3D);

        ProjectOntoLine3D(_line.Min.X, _line.Min.Y, _line.Min.Z, _line.Max.X, _line.Max.Y, _line.Max.Z, _p.X, _p.Y, _p.Z, out result.X, out result.Y, out result.Z);

        return result;
    }

    /// <summary>
    /// Snaps p onto one edge of triangle a, b, c or returns p unchanged. sideA, sideB and, later,
    /// sideC give p's side of the lines from the midpoint of each side to the opposite vertex, the
    /// medians. An edge is taken when AreSidesOpposite puts p and the third vertex on opposite
    /// sides of it and the median results at its two ends multiply to -1. The output is then the
    /// clamped closest point on that edge.
    /// </summary>
    public static void ComputeSegmentIntersection (double _ax, double _ay, double _bx, double _by, double _cx, double _cy, double _px, double _py, out double _x, out double _y)
    {
        int sideA = OrientationOf((_bx + _cx) * 0.5, (_by + _cy) * 0.5, _ax, _ay, _px, _py);
        int sideB = OrientationOf((_ax + _cx) * 0.5, (_ay + _cy) * 0.5, _bx, _by, _px, _py);

        if (AreSidesOpposite(_ax, _ay, _bx, _by, _px, _py, _cx, _cy) && sideA * sideB == -1) {
            ClosestPointOnSegment(_ax, _ay, _bx, _by, _px, _py, out _x, out _y);

            return;
        }

        // sideC is computed only after edge a-b has been ruled out.
        int sideC = OrientationOf((_ax + _bx) * 0.5, (_ay + _by) * 0.5, _cx, _cy, _px, _py);

        if (AreSidesOpposite(_bx, _by, _cx, _cy, _px, _py, _ax, _ay) && sideB * sideC == -1) {
            ClosestPointOnSegment(_bx, _by, _cx, _cy, _px, _py, out _x, out _y);

            return;
        }

        if (AreSidesOpposite(_cx, _cy, _ax, _ay, _px, _py, _bx, _by) && sideC * sideA == -1) {
            ClosestPointOnSegment(_cx, _cy, _ax, _ay, _px, _py, out _x, out _y);

            return;
        }

        // No edge qualified. A point strictly inside the triangle is on the same side of every
        // edge as the third vertex, so it always ends here and comes back unchanged.
        _x = _px;
        _y = _py;
    }

    public static Point2D GetSegmentIntersection (in Point2D _a, in Point2D _b, in Point2D _c, in Point2D _p)
    {
        Point2D result = default(Point2D);

        ComputeSegmentIntersection(_a.X, _a.Y, _b.X, _b.Y, _c.X, _c.Y, _p.X, _p.Y, out result.X, out result.Y);

        return result;
    }

    /// <summary>
    /// Reads only X and Y; the result's Z stays at its default value.
    /// </summary>
    public static Point3D GetSegmentIntersection3D (in Point3D _a, in Point3D _b, in Point3D _c, in Point3D _p)
    {
        Point3D result = default(Point3D);

        ComputeSegmentIntersection(_a.X, _a.Y, _b.X, _b.Y, _c.X, _c.Y, _p.X, _p.Y, out result.X, out result.Y);

        return result;
    }

    /// <summary>
    /// Clamps each coordinate of p3 independently into the range spanned by the two corners, in
    /// either order. Example: corners (4,0) and (0,3) with p3 (5,-1) give (4,0).
    /// </summary>
    public static void ClampPointToBox (double _p1x, double _p1y, double _p2x, double _p2y, double _p3x, double _p3y, out double _x, out double _y)
    {
        if (_p3x < Math.Min(_p1x, _p2x))
            _x = Math.Min(_p1x, _p2x);
        else if (_p3x > Math.Max(_p1x, _p2x))
            _x = Math.Max(_p1x, _p2x);
        else
            _x = _p3x;

        if (_p3y < Math.Min(_p1y, _p2y))
            _y = Math.Min(_p1y, _p2y);
        else if (_p3y > Math.Max(_p1y, _p2y))
            _y = Math.Max(_p1y, _p2y);
        else
            _y = _p3y;
    }

    public static Point2D GetClampedPoint (in Point2D _p1, in Point2D _p2, in Point2D _p3)
    {
        Point2D result = default(Point2D);

        ClampPointToBox(_p1.X, _p1.Y, _p2.X, _p2.Y, _p3.X, _p3.Y, out result.X, out result.Y);

        return result;
    }

    /// <summary>
    /// Passes Left, Bottom as one corner and Right, Top as the other; since each axis is clamped
    /// with Min and Max, either orientation of Top and Bottom works.
    /// </summary>
    public static Point2D GetClampedPointToBounds (in RectangleD _rectangle, in Point2D _point)
    {
        Point2D result = default(Point2D);

        ClampPointToBox(_rectangle.Left, _rectangle.Bottom, _rectangle.Right, _rectangle.Top, _point.X, _point.Y, out result.X, out result.Y);

        return result;
    }

    /// <summary>
    /// Nearest point on or in the quad a, b, c, d. If AreOrientationsConsistent accepts p, p itself
    /// is returned. Otherwise each of the edges a-b, b-c, c-d and d-a yields its clamped closest
    /// point, and the nearest one wins.
    /// </summary>
    public static void ClosestPointOnTriangle (double _ax, double _ay, double _bx, double _by, double _cx, double _cy, double _dx, double _dy, double _px, double _py, out double _x, out double _y)
    {
        _x = _px;
        _y = _py;

        // The outputs already hold p, so returning here yields p unchanged.
        if (AreOrientationsConsistent(_ax, _ay, _bx, _by, _cx, _cy, _dx, _dy, _px, _py))
            return;

        ClosestPointOnSegment(_ax, _ay, _bx, _by, _px, _py, out _x, out _y);
        double minDistance = GeometryMath.Distance2D(_x, _y, _px, _py);

        ClosestPointOnSegment(_bx, _by, _cx, _cy, _px, _py, out double candidateX, out double candidateY);
        double candidateDistance = GeometryMath.Distance2D(candidateX, candidateY, _px, _py);

        // The strict comparison keeps the earlier edge on ties, so a point equidistant from two
        // edges snaps to the one listed first.
        if (minDistance > candidateDistance) {
            minDistance = candidateDistance;
            _x = candidateX;
            _y = candidateY;
        }

        ClosestPointOnSegment(_cx, _cy, _dx, _dy, _px, _py, out candidateX, out candidateY);
        candidateDistance = GeometryMath.Distance2D(candidateX, candidateY, _px, _py);

        if (minDistance > candidateDistance) {
            minDistance = candidateDistance;
            _x = candidateX;
            _y = candidateY;
        }

        ClosestPointOnSegment(_dx, _dy, _ax, _ay, _px, _py, out candidateX, out candidateY);
        candidateDistance = GeometryMath.Distance2D(candidateX, candidateY, _px, _py);

        if (minDistance > candidateDistance) {
            _x = candidateX;
            _y = candidateY;
        }
    }

    public static Point2D GetClosestPointOnTriangle (in Point2D _a, in Point2D _b, in Point2D _c, in Point2D _d, in Point2D _p)
    {
        Point2D result = default(Point2D);

        ClosestPointOnTriangle(_a.X, _a.Y, _b.X, _b.Y, _c.X, _c.Y, _d.X, _d.Y, _p.X, _p.Y, out result.X, out result.Y);

        return result;
    }

    /// <summary>
    /// Leaves points inside or on the circle untouched and pulls the others onto it along the ray
    /// from the centre. Example: centre (0,0), radius 5 and p (6,8) at distance 10 give scale 0.5
    /// and (3,4).
    /// </summary>
    public static void ClampToCircle (double _cx, double _cy, double _radius, double _px, double _py, out double _x, out double _y)
    {
        double deltaX = _px - _cx;
        double deltaY = _py - _cy;

        double lengthSquared = deltaX * deltaX + deltaY * deltaY;
        double radiusSquared = _radius * _radius;

        // The squared comparison avoids a square root in the inside case; the boundary counts as
        // inside.
        if (lengthSquared <= radiusSquared) {
            _x = _px;
            _y = _py;

            return;
        }

        // p is strictly outside here, so the length under the square root is positive and the
        // division is defined.
        double scale = _radius / Math.Sqrt(deltaX * deltaX + deltaY * deltaY);

        _x = _cx + scale * deltaX;
        _y = _cy + scale * deltaY;
    }

    public static Point2D GetClampToCircle (in Point2D _center, double _radius, in Point2D _point)
    {
        Point2D result = default(Point2D);

        ClampToCircle(_center.X, _center.Y, _radius, _point.X, _point.Y, out result.X, out result.Y);

        return result;
    }

    /// <summary>
    /// Finds the nearest point on the closed outline, edges included. Each edge, from the previous
    /// vertex to the current one and starting with the closing edge into vertex 0, gives its
    /// clamped closest point; the smallest squared distance wins, and ties keep the earlier edge.
    /// Returns true in every case: an empty list leaves Point2D.NaN, and a single vertex yields
    /// that vertex.
    /// </summary>
    public static bool FindNearestVertex (IList<Point2D> _vertices, in Point2D _point, out Point2D _result)
    {
        int lastIndex = _vertices.Count - 1;
        double minDistance = double.MaxValue;
        Point2D minPoint = Point2D.NaN;

        for (int i = 0; i < _vertices.Count; i++) {
            // The edge ends go in as (current, previous); the clamped foot does not depend on that
            // order.
            Point2D candidate = GetClosestPointOnSegment(_vertices[i], _vertices[lastIndex], _point);
            double candidateDistance = Point2D.SquaredDistance(_point, candidate);

            if (candidateDistance < minDistance) {
                minPoint = candidate;
                minDistance = candidateDistance;
            }

            lastIndex = i;
        }

        _result = minPoint;

        return true;
    }

    /// <summary>
    /// Same search as FindNearestVertex, but it returns false without searching when there are
    /// fewer than three vertices, leaving _result untouched. It also returns false when
    /// IsPointInPolygonPoint says the point is inside, setting _result to the point. Only an
    /// outside point gets the nearest boundary point and true.
    /// </summary>
    public static bool FindNearestBoundaryPoint (IList<Point2D> _vertices, in Point2D _point, ref Point2D _result)
    {
        if (_vertices.Count < 3)
            return false;

        // Containment uses the even-odd rule, so for self-intersecting outlines "inside" follows
        // that rule.
        if (IsPointInPolygonPoint(_vertices, _point)) {
            _result = _point;

            return false;
        }

        int lastIndex = _vertices.Count - 1;
        double minDistance = double.MaxValue;
        Point2D minPoint = Point2D.NaN;

        for (int i = 0; i < _vertices.Count; i++) {
            Point2D candidate = GetClosestPointOnSegment(_vertices[i], _vertices[lastIndex], _point);
            double candidateDistance = Point2D.SquaredDistance(_point, candidate);

            if (candidateDistance < minDistance) {
                minPoint = candidate;
                minDistance = candidateDistance;
            }

            lastIndex = i;
        }

        _result = minPoint;

        return true;
    }

    /// <summary>
    /// Projects the point onto the triangle's plane and returns the projection when
    /// IsPointInTetrahedronPoints places it inside the triangle. Otherwise it returns the nearest
    /// of the three clamped edge points, measured from the original point; ties prefer edge p1-p2,
    /// then p2-p3.
    /// </summary>
    public static Point3D GetNearestPointOnTriangle3D (in Point3D _p1, in Point3D _p2, in Point3D _p3, in Point3D _point)
    {
        Point3D projected = ProjectPointOntoPlane(_p1, _p2, _p3, _point);

        if (IsPointInTetrahedronPoints(_p1, _p2, _p3, projected))
            return projected;

        Point3D closest1 = GetClosestPointOnSegment3DRef(_p1, _p2, _point);
        double distance1 = Point3D.SquaredDistance(closest1, _point);
        Point3D closest2 = GetClosestPointOnSegment3DRef(_p2, _p3, _point);
        double distance2 = Point3D.SquaredDistance(closest2, _point);
        Point3D closest3 = GetClosestPointOnSegment3DRef(_p3, _p1, _point);
        double distance3 = Point3D.SquaredDistance(closest3, _point);

        if (distance1 <= distance2 && distance1 <= distance3)
            return closest1;

        if (distance2 <= distance3 && distance2 <= distance1)
            return closest2;

        return closest3;
    }

    /// <summary>
    /// Takes the normal from the cross product of two edge vectors, makes it unit length, then
    /// finds the signed distance of _p4 from the plane along it; subtracting normal times that
    /// distance drops _p4 onto the plane. Example: the plane through (0,0,0), (1,0,0), (0,1,0) with
    /// _p4 (3,4,5) gives normal (0,0,1), distance 5 and result (3,4,0).
    /// </summary>
    public static Point3D ProjectPointOntoPlane (in Point3D _planePoint1, in Point3D _planePoint2, in Point3D _planePoint3, in Point3D _p4)
    {
        Point3D normal = Point3D.Cross(_planePoint2 - _planePoint1, _planePoint3 - _planePoint1);

        // Normalizing makes distance a true length, so the subtraction below moves the point by
        // exactly its offset from the plane.
        normal.Normalize();

        double distance = Point3D.Dot(normal, _p4) - Point3D.Dot(normal, _planePoint1);

        // Points already on the plane within tolerance are returned as given, free of rounding
        // from the subtraction.
        if (GeometryMath.IsZero(distance)) {
            return _p4;
        }

        return _p4 - normal * distance;
    }

    /// <summary>
    /// 3D form of ClampPointToBox, clamping X, Y and Z independently into the corners' ranges.
    /// </summary>
    public static void ClampPointToBox3D (double _px1, double _py1, double _pz1, double _px2, double _py2, double _pz2, double _p3x, double _p3y, double _p3z, out double _x, out double _y, out double _z)
    {
        if (_p3x < Math.Min(_px1, _px2))
            _x = Math.Min(_px1, _px2);
        else if (_p3x > Math.Max(_px1, _px2))
            _x = Math.Max(_px1, _px2);
        else
            _x = _p3x;

        if (_p3y < Math.Min(_py1, _py2))
            _y = Math.Min(_py1, _py2);
        else if (_p3y > Math.Max(_py1, _py2))
            _y = Math.Max(_py1, _py2);
        else
            _y = _p3y;

        if (_p3z < Math.Min(_pz1, _pz2))
            _z = Math.Min(_pz1, _pz2);
        else if (_p3z > Math.Max(_pz1, _pz2))
            _z = Math.Max(_pz1, _pz2);
        else
            _z = _p3z;
    }

    public static Point3D GetClampPointToBox3D (in Point3D _p1, in Point3D _p2, in Point3D _p3)
    {
        Point3D result = default(Point3D);

        ClampPointToBox3D(_p1.X, _p1.Y, _p1.Z, _p2.X, _p2.Y, _p2.Z, _p3.X, _p3.Y, _p3.Z, out result.X, out result.Y, out result.Z);

        return result;
    }

    /// <summary>
    /// Distance from p to the segment through the clamped closest point; the on-segment flag is
    /// ignored. Example: (0,0)-(4,0) and p (6,3) clamp to (4,0), giving sqrt 13.
    /// </summary>
    public static double DistanceToSegment (double _x1, double _y1, double _x2, double _y2, double _px, double _py)
    {
        ClosestPointOnSegment(_x1, _y1, _x2, _y2, _px, _py, out double closestX, out double closestY);

        return GeometryMath.Distance2D(_px, _py, closestX, closestY);
    }

    public static double DistanceToSegmentPoints (in Point2D _p1, in Point2D _p2, in Point2D _p)
    {
        return DistanceToSegment(_p1.X, _p1.Y, _p2.X, _p2.Y, _p.X, _p.Y);
    }

    public static double DistanceToSegmentOfSegment (Box2D _line, in Point2D _p)
    {
        return DistanceToSegment(_line.Min.X, _line.Min.Y, _line.Max.X, _line.Max.Y, _p.X, _p.Y);
    }

    /// <summary>
    /// These Point3D overloads measure in the XY plane only.
    /// </summary>
    public static double DistanceToSegment3D (in Point3D _p1, in Point3D _p2, in Point3D _p)
    {
        return DistanceToSegment(_p1.X, _p1.Y, _p2.X, _p2.Y, _p.X, _p.Y);
    }

    public static double DistanceToSegment3DOfSegment (Box3D _line, in Point3D _p)
    {
        return DistanceToSegment(_line.Min.X, _line.Min.Y, _line.Max.X, _line.Max.Y, _p.X, _p.Y);
    }

    /// <summary>
    /// The first two point triples are the ends of a segment, and the result is the 3D distance
    /// from p to its clamped closest point on that segment.
    /// </summary>
    public static double DistanceToTriangle3D (double _x1, double _y1, double _z1, double _x2, double _y2, double _z2, double _px, double _py, double _pz)
    {
        ClosestPointOnSegment3D(_x1, _y1, _z1, _x2, _y2, _z2, _px, _py, _pz, out double closestX, out double closestY, out double closestZ);

        return GeometryMath.Distance3D(_px, _py, _pz, closestX, closestY, closestZ);
    }

    public static double DistanceToTriangle3DPoints (in Point3D _p1, in Point3D _p2, in Point3D _p)
    {
        return DistanceToTriangle3D(_p1.X, _p1.Y, _p1.Z, _p2.X, _p2.Y, _p2.Z, _p.X, _p.Y, _p.Z);
    }

    public static double DistanceToTriangle3DOfSegment (Box3D _line, in Point3D _p)
    {
        return DistanceToTriangle3D(_line.Min.X, _line.Min.Y, _line.Min.Z, _line.Max.X, _line.Max.Y, _line.Max.Z, _p.X, _p.Y, _p.Z);
    }

    /// <summary>
    /// Perpendicular distance from p to the infinite line through p1 and p2: the magnitude of the
    /// cross product divided by the line's length. Example: the line (0,0)-(4,0) and p (1,3) give
    /// |4·3 - 0·1| / 4 = 3.
    /// </summary>
    public static double DistanceToLine (double _x1, double _y1, double _x2, double _y2, double _px, double _py)
    {
        double deltaX = _x2 - _x1;
        double deltaY = _y2 - _y1;
        double lengthSquared = deltaX * deltaX + deltaY * deltaY;

        // Coincident or nearly coincident p1 and p2 fall back to the distance from p1, so there is
        // no division by a near-zero length.
        if (GeometryMath.IsZero(lengthSquared))
            return GeometryMath.Distance2D(_x1, _y1, _px, _py);

        double offsetX = _px - _x1;
        double offsetY = _py - _y1;

        return Math.Abs(deltaX * offsetY - deltaY * offsetX) / Math.Sqrt(lengthSquared);
    }

    public static double DistanceToLinePoints (in Point2D _p1, in Point2D _p2, in Point2D _p)
    {
        return DistanceToLine(_p1.X, _p1.Y, _p2.X, _p2.Y, _p.X, _p.Y);
    }

    public static double DistanceToLineOfSegment (Box2D _line, in Point2D _p)
    {
        return DistanceToLine(_line.Min.X, _line.Min.Y, _line.Max.X, _line.Max.Y, _p.X, _p.Y);
    }

    public static double DistanceToLine3D (in Point3D _p1, in Point3D _p2, in Point3D _p)
    {
        return DistanceToLine(_p1.X, _p1.Y, _p2.X, _p2.Y, _p.X, _p.Y);
    }

    public static double DistanceToLine3DOfSegment (Box3D _line, in Point3D _p)
    {
        return DistanceToLine(_line.Min.X, _line.Min.Y, _line.Max.X, _line.Max.Y, _p.X, _p.Y);
    }

    /// <summary>
    /// Distance from p to the infinite 3D line through p1 and p2, using the unclamped projection;
    /// coincident p1 and p2 give NaN.
    /// </summary>
    public static double DistanceToFace3D (double _x1, double _y1, double _z1, double _x2, double _y2, double _z2, double _px, double _py, double _pz)
    {
        ProjectOntoLine3D(_x1, _y1, _z1, _x2, _y2, _z2, _px, _py, _pz, out double projectionX, out double projectionY, out double projectionZ);

        return GeometryMath.Distance3D(_px, _py, _pz, projectionX, projectionY, projectionZ);
    }

    public static double DistanceToFace3DPoints (in Point3D _p1, in Point3D _p2, in Point3D _p)
    {
        return DistanceToFace3D(_p1.X, _p1.Y, _p1.Z, _p2.X, _p2.Y, _p2.Z, _p.X, _p.Y, _p.Z);
    }

    public static double DistanceToFace3DOfSegment (Box3D _line, in Point3D _p)
    {
        return DistanceToFace3D(_line.Min.X, _line.Min.Y, _line.Min.Z, _line.Max.X, _line.Max.Y, _line.Max.Z, _p.X, _p.Y, _p.Z);
    }

    /// <summary>
    /// Distance from p to the point that ComputeSegmentIntersection picks; it is 0 whenever that
    /// call returns p unchanged, as for a point inside the triangle.
    /// </summary>
    public static double DistanceToSegmentPairLine (double _ax, double _ay, double _bx, double _by, double _cx, double _cy, double _px, double _py)
    {
        ComputeSegmentIntersection(_ax, _ay, _bx, _by, _cx, _cy, _px, _py, out double closestX, out double closestY);

        return GeometryMath.Distance2D(_px, _py, closestX, closestY);
    }

    public static double DistanceToSegmentPairLinePoints (in Point2D _a, in Point2D _b, in Point2D _c, in Point2D _p)
    {
        return DistanceToSegmentPairLine(_a.X, _a.Y, _b.X, _b.Y, _c.X, _c.Y, _p.X, _p.Y);
    }

    public static double DistanceToSegmentPairLine3D (in Point3D _a, in Point3D _b, in Point3D _c, in Point3D _p)
    {
        return DistanceToSegmentPairLine(_a.X, _a.Y, _b.X, _b.Y, _c.X, _c.Y, _p.X, _p.Y);
    }

    /// <summary>
    /// Square root of the clamped segment-to-segment squared distance computed below.
    /// </summary>
    public static double DistanceBetweenSegments (double _x1, double _y1, double _x2, double _y2, double _x3, double _y3, double _x4, double _y4)
    {
        return Math.Sqrt(SquaredDistanceBetweenSegments(_x1, _y1, _x2, _y2, _x3, _y3, _x4, _y4));
    }

    public static double DistanceBetweenSegmentsPoints (in Point2D _p1, in Point2D _p2, in Point2D _p3, in Point2D _p4)
    {
        return DistanceBetweenSegments(_p1.X, _p1.Y, _p2.X, _p2.Y, _p3.X, _p3.Y, _p4.X, _p4.Y);
    }

    public static double DistanceBetweenSegmentsOfSegments (Box2D _line1, Box2D _line2)
    {
        return DistanceBetweenSegments(_line1.Min.X, _line1.Min.Y, _line1.Max.X, _line1.Max.Y, _line2.Min.X, _line2.Min.Y, _line2.Max.X, _line2.Max.Y);
    }

    /// <summary>
    /// Closest approach of two finite segments, with s along the first (p1 + s·u) and t along the
    /// second (p3 + t·v), each limited to [0,1]. a and c are the squared lengths, b = u·v, d = u·w
    /// and e = v·w with w = p1 - p3. The unclamped solution is s = (be - cd)/(ac - b²) and t = (ae
    /// - bd)/(ac - b²), and the result is the squared length of w + s·u - t·v.
    /// </summary>
    public static double SquaredDistanceBetweenSegments (double _x1, double _y1, double _x2, double _y2, double _x3, double _y3, double _x4, double _y4)
    {
        double ux = _x2 - _x1;
        double uy = _y2 - _y1;
        double vx = _x4 - _x3;
        double vy = _y4 - _y3;
        double wx = _x1 - _x3;
        double wy = _y1 - _y3;

        double a = ux * ux + uy * uy;
        double b = ux * vx + uy * vy;
        double c = vx * vx + vy * vy;
        double d = ux * wx + uy * wy;
        double e = vx * wx + vy * wy;
        // denominator is |u|²|v|² - (u·v)², zero exactly when the directions are parallel or a
        // segment has zero length.
        double denominator = a * c - b * b;

        double sNumerator, tNumerator;
        double sDenominator = denominator;
        double tDenominator = denominator;

        // In the parallel case s is fixed at the first segment's start and t is the projection of
        // p1 onto the second line, which the t clamp below finishes. Example: (0,0)-(1,0) and
        // (0,1)-(1,1) give s 0, t 0 and a squared distance of 1.
        if (GeometryMath.IsZero(denominator)) {
            sNumerator = 0d;
            sDenominator = 1d;
            tNumerator = e;
            tDenominator = c;
        }
        else {
            sNumerator = b * e - c * d;
            tNumerator = a * e - b * d;

            // An s outside [0,1] is pinned to the nearer end, and t is recomputed as the best
            // parameter on the second line for that end: e/c for s 0 and (e + b)/c for s 1.
            if (sNumerator < 0d) {
                sNumerator = 0d;
                tNumerator = e;
                tDenominator = c;
            }
            else if (sNumerator > sDenominator) {
                sNumerator = sDenominator;
                tNumerator = e + b;
                tDenominator = c;
            }
        }

        // A t outside [0,1] is pinned as well, and s is recomputed from the pinned end of the
        // second segment: -d/a for t 0 and (b - d)/a for t 1, each clamped to [0,1] by comparing
        // the numerator with a.
        if (tNumerator < 0d) {
            tNumerator = 0d;

            if (-d < 0d)
                sNumerator = 0d;
            else if (-d > a)
                sNumerator = sDenominator;
            else {
                sNumerator = -d;
                sDenominator = a;
            }
        }
        else if (tNumerator > tDenominator) {
            tNumerator = tDenominator;

            if (-d + b < 0d)
                sNumerator = 0d;
            else if (-d + b > a)
                sNumerator = sDenominator;
            else {
                sNumerator = -d + b;
                sDenominator = a;
            }
        }

        // A numerator that is zero within tolerance gives a parameter of exactly 0, which also
        // stops a zero-length segment from producing 0/0. Example: the crossing segments
        // (0,0)-(2,2) and (0,2)-(2,0) give s = t = 32/64 = 0.5 and distance 0.
        double s = GeometryMath.IsZero(sNumerator) ? 0d : sNumerator / sDenominator;
        double t = GeometryMath.IsZero(tNumerator) ? 0d : tNumerator / tDenominator;

        // dx, dy is the vector from the closest point on the second segment to the closest point
        // on the first.
        double dx = wx + s * ux - t * vx;
        double dy = wy + s * uy - t * vy;

        return dx * dx + dy * dy;
    }

    public static double SquaredDistanceBetweenSegmentsPoints (in Point2D _p1, in Point2D _p2, in Point2D _p3, in Point2D _p4)
    {
        return SquaredDistanceBetweenSegments(_p1.X, _p1.Y, _p2.X, _p2.Y, _p3.X, _p3.Y, _p4.X, _p4.Y);
    }

    public static double SquaredDistanceBetweenSegmentsOfSegments (Box2D _line1, Box2D _line2)
    {
        return SquaredDistanceBetweenSegments(_line1.Min.X, _line1.Min.Y, _line1.Max.X, _line1.Max.Y, _line2.Min.X, _line2.Min.Y, _line2.Max.X, _line2.Max.Y);
    }

    public static double DistanceBetweenSegments3D (double _x1, double _y1, double _z1, double _x2, double _y2, double _z2, double _x3, double _y3, double _z3, double _x4, double _y4, double _z4)
    {
        return Math.Sqrt(SquaredDistanceBetweenSegments3D(_x1, _y1, _z1, _x2, _y2, _z2, _x3, _y3, _z3, _x4, _y4, _z4));
    }

    public static double DistanceBetweenSegments3DPoints (in Point3D _p1, in Point3D _p2, in Point3D _p3, in Point3D _p4)
    {
        return DistanceBetweenSegments3D(_p1.X, _p1.Y, _p1.Z, _p2.X, _p2.Y, _p2.Z, _p3.X, _p3.Y, _p3.Z, _p4.X, _p4.Y, _p4.Z);
    }

    public static double DistanceBetweenSegments3DOfSegments (Box3D _line1, Box3D _line2)
    {
        return DistanceBetweenSegments3D(_line1.Min.X, _line1.Min.Y, _line1.Min.Z, _line1.Max.X, _line1.Max.Y, _line1.Max.Z, _line2.Min.X, _line2.Min.Y, _line2.Min.Z, _line2.Max.X, _line2.Max.Y, _line2.Max.Z);
    }

    /// <summary>
    /// Same clamped s, t scheme as SquaredDistanceBetweenSegments with a Z term in every dot
    /// product, so the notes there on parallel and zero-length input apply here too.
    /// </summary>
    public static double SquaredDistanceBetweenSegments3D (double _x1, double _y1, double _z1, double _x2, double _y2, double _z2, double _x3, double _y3, double _z3, double _x4, double _y4, double _z4)
    {
        double ux = _x2 - _x1;
        double uy = _y2 - _y1;
        double uz = _z2 - _z1;
        double vx = _x4 - _x3;
        double vy = _y4 - _y3;
        double vz = _z4 - _z3;
        double wx = _x1 - _x3;
        double wy = _y1 - _y3;
        double wz = _z1 - _z3;

        double a = ux * ux + uy * uy + uz * uz;
        double b = ux * vx + uy * vy + uz * vz;
        double c = vx * vx + vy * vy + vz * vz;
        double d = ux * wx + uy * wy + uz * wz;
        double e = vx * wx + vy * wy + vz * wz;
        double denominator = a * c - b * b;

        double sNumerator, tNumerator;
        double sDenominator = denominator;
        double tDenominator = denominator;

        if (GeometryMath.IsZero(denominator)) {
            sNumerator = 0d;
            sDenominator = 1d;
            tNumerator = e;
            tDenominator = c;
        }
        else {
            sNumerator = b * e - c * d;
            tNumerator = a * e - b * d;

            if (sNumerator < 0d) {
                sNumerator = 0d;
                tNumerator = e;
                tDenominator = c;
            }
            else if (sNumerator > sDenominator) {
                sNumerator = sDenominator;
                tNumerator = e + b;
                tDenominator = c;
            }
        }

        if (tNumerator < 0d) {
            tNumerator = 0d;

            if (-d < 0d)
                sNumerator = 0d;
            else if (-d > a)
                sNumerator = sDenominator;
            else {
                sNumerator = -d;
                sDenominator = a;
            }
        }
        else if (tNumerator > tDenominator) {
            tNumerator = tDenominator;

            if (-d + b < 0d)
                sNumerator = 0d;
            else if (-d + b > a)
                sNumerator = sDenominator;
            else {
                sNumerator = -d + b;
                sDenominator = a;
            }
        }

        double s = GeometryMath.IsZero(sNumerator) ? 0d : sNumerator / sDenominator;
        double t = GeometryMath.IsZero(tNumerator) ? 0d : tNumerator / tDenominator;

        double dx = wx + s * ux - t * vx;
        double dy = wy + s * uy - t * vy;
        double dz = wz + s * uz - t * vz;

        return dx * dx + dy * dy + dz * dz;
    }

    public static double SquaredDistanceBetweenSegments3DPoints (in Point3D _p1, in Point3D _p2, in Point3D _p3, in Point3D _p4)
    {
        return SquaredDistanceBetweenSegments3D(_p1.X, _p1.Y, _p1.Z, _p2.X, _p2.Y, _p2.Z, _p3.X, _p3.Y, _p3.Z, _p4.X, _p4.Y, _p4.Z);
    }

    public static double SquaredDistanceBetweenSegments3DOfSegments (Box3D _line1, Box3D _line2)
    {
        return SquaredDistanceBetweenSegments3D(_line1.Min.X, _line1.Min.Y, _line1.Min.Z, _line1.Max.X, _line1.Max.Y, _line1.Max.Z, _line2.Min.X, _line2.Min.Y, _line2.Min.Z, _line2.Max.X, _line2.Max.Y, _line2.Max.Z);
    }

    /// <summary>
    /// Squared distance between the infinite lines through p1-p2 and p3-p4, with no clamping.
    /// Non-parallel lines in a plane meet, so a pair whose cross products differ beyond
    /// GeometryMath.AlmostEqual returns 0 at once. Example: (0,0)-(1,0) and (0,3)-(5,3) are
    /// parallel; a 1, b 5, c 25, d 0 and e 0 give denominator 0, s 0, t 0/25 = 0 and result 9.
    /// </summary>
    public static double SquaredDistanceToSegment (double _x1, double _y1, double _x2, double _y2, double _x3, double _y3, double _x4, double _y4)
    {
        double ux = _x2 - _x1;
        double uy = _y2 - _y1;
        double vx = _x4 - _x3;
        double vy = _y4 - _y3;

        if (!GeometryMath.AlmostEqual(ux * vy, uy * vx))
            return 0d;

        double wx = _x1 - _x3;
        double wy = _y1 - _y3;

        double a = ux * ux + uy * uy;
        double b = ux * vx + uy * vy;
        double c = vx * vx + vy * vy;
        double d = ux * wx + uy * wy;
        double e = vx * wx + vy * wy;
        double denominator = a * c - b * b;

        double s, t;

        // For parallel lines s is fixed at 0 and t is the projection of p1 onto the second line.
        // That is e/c, computed as d/b when b exceeds c, since the two ratios are equal for
        // parallel directions.
        if (GeometryMath.IsZero(denominator)) {
            s = 0d;
            t = b > c ? d / b : e / c;
        }
        else {
            s = (b * e - c * d) / denominator;
            t = (a * e - b * d) / denominator;
        }

        double dx = wx + s * ux - t * vx;
        double dy = wy + s * uy - t * vy;

        return dx * dx + dy * dy;
    }

    public static double SquaredDistanceToSegmentPoints (in Point2D _p1, in Point2D _p2, in Point2D _p3, in Point2D _p4)
    {
        return SquaredDistanceToSegment(_p1.X, _p1.Y, _p2.X, _p2.Y, _p3.X, _p3.Y, _p4.X, _p4.Y);
    }

    public static double SquaredDistanceToSegmentOfSegments (Box2D _line1, Box2D _line2)
    {
        return SquaredDistanceToSegment(_line1.Min.X, _line1.Min.Y, _line1.Max.X, _line1.Max.Y, _line2.Min.X, _line2.Min.Y, _line2.Max.X, _line2.Max.Y);
    }

    /// <summary>
    /// 3D form without the parallel early exit: s and t are the unclamped closest-point parameters
    /// on the two infinite lines, so skew lines return the square of the length of their common
    /// perpendicular.
    /// </summary>
    public static double SquaredDistanceToSegment3D (double _x1, double _y1, double _z1, double _x2, double _y2, double _z2, double _x3, double _y3, double _z3, double _x4, double _y4, double _z4)
    {
        double ux = _x2 - _x1;
        double uy = _y2 - _y1;
        double uz = _z2 - _z1;
        double vx = _x4 - _x3;
        double vy = _y4 - _y3;
        double vz = _z4 - _z3;
        double wx = _x1 - _x3;
        double wy = _y1 - _y3;
        double wz = _z1 - _z3;

        double a = ux * ux + uy * uy + uz * uz;
        double b = ux * vx + uy * vy + uz * vz;
        double c = vx * vx + vy * vy + vz * vz;
        double d = ux * wx + uy * wy + uz * wz;
        double e = vx * wx + vy * wy + vz * wz;
        double denominator = a * c - b * b;

        double s, t;

        if (GeometryMath.IsZero(denominator)) {
            s = 0d;
            t = b > c ? d / b : e / c;
        }
        else {
            s = (b * e - c * d) / denominator;
            t = (a * e - b * d) / denominator;
        }

        double dx = wx + s * ux - t * vx;
        double dy = wy + s * uy - t * vy;
        double dz = wz + s * uz - t * vz;

        return dx * dx + dy * dy + dz * dz;
    }

    public static double SquaredDistanceToSegment3DPoints (in Point3D _p1, in Point3D _p2, in Point3D _p3, in Point3D _p4)
    {
        return SquaredDistanceToSegment3D(_p1.X, _p1.Y, _p1.Z, _p2.X, _p2.Y, _p2.Z, _p3.X, _p3.Y, _p3.Z, _p4.X, _p4.Y, _p4.Z);
    }

    public static double SquaredDistanceToSegment3DOfSegments (Box3D _line1, Box3D _line2)
    {
        return SquaredDistanceToSegment3D(_line1.Min.X, _line1.Min.Y, _line1.Min.Z, _line1.Max.X, _line1.Max.Y, _line1.Max.Z, _line2.Min.X, _line2.Min.Y, _line2.Min.Z, _line2.Max.X, _line2.Max.Y, _line2.Max.Z);
    }

    /// <summary>
    /// Compares the two products of the cross product (p2 - p1) × (p3 - p1) with an absolute
    /// tolerance, so the test grows stricter relative to size as the points spread apart. Example:
    /// (0,0), (2,1), (4,2) give 2·2 and 4·1, which are equal, so true.
    /// </summary>
    public static bool IsCollinear (double _x1, double _y1, double _x2, double _y2, double _x3, double _y3, double _tolerance = Epsilon)
    {
        return GeometryMath.AlmostEqualWithin((_x2 - _x1) * (_y3 - _y1), (_x3 - _x1) * (_y2 - _y1), _tolerance);
    }

    public static bool IsCollinearPoints (in Point2D _p1, in Point2D _p2, in Point2D _p3, double _tolerance = Epsilon)
    {
        return IsCollinear(_p1.X, _p1.Y, _p2.X, _p2.Y, _p3.X, _p3.Y, _tolerance);
    }

    public static bool IsCollinearSegment (Box2D _line, in Point2D _p, double _tolerance = Epsilon)
    {
        return IsCollinear(_line.Min.X, _line.Min.Y, _line.Max.X, _line.Max.Y, _p.X, _p.Y, _tolerance);
    }

    public static bool IsCollinear3D (in Point3D _p1, in Point3D _p2, in Point3D _p3, double _tolerance = Epsilon)
    {
        return IsCollinear(_p1.X, _p1.Y, _p2.X, _p2.Y, _p3.X, _p3.Y, _tolerance);
    }

    public static bool IsCollinear3DSegment (Box3D _line, in Point3D _p, double _tolerance = Epsilon)
    {
        return IsCollinear(_line.Min.X, _line.Min.Y, _line.Max.X, _line.Max.Y, _p.X, _p.Y, _tolerance);
    }

    /// <summary>
    /// Builds the full cross product of p2 - p1 and p3 - p1 and passes its squared length, not its
    /// length, to GeometryMath.IsWithin, so _tolerance is compared with the square of twice the
    /// triangle's area.
    /// </summary>
    public static bool IsCollinear3DCross (double _x1, double _y1, double _z1, double _x2, double _y2, double _z2, double _x3, double _y3, double _z3, double _tolerance = Epsilon)
    {
        double ux = _x2 - _x1;
        double uy = _y2 - _y1;
        double uz = _z2 - _z1;
        double vx = _x3 - _x1;
        double vy = _y3 - _y1;
        double vz = _z3 - _z1;

        double cx = uy * vz - vy * uz;
        double cy = vx * uz - ux * vz;
        double cz = ux * vy - vx * uy;

        return GeometryMath.IsWithin(cx * cx + cy * cy + cz * cz, _tolerance);
    }

    public static bool IsCollinear3DCrossPoints (in Point3D _p1, in Point3D _p2, in Point3D _p3, double _tolerance = Epsilon)
    {
        return IsCollinear3DCross(_p1.X, _p1.Y, _p1.Z, _p2.X, _p2.Y, _p2.Z, _p3.X, _p3.Y, _p3.Z, _tolerance);
    }

    public static bool IsCollinear3DCrossSegment (Box3D _line, in Point3D _p, double _tolerance = Epsilon)
    {
        return IsCollinear3DCross(_line.Min.X, _line.Min.Y, _line.Min.Z, _line.Max.X, _line.Max.Y, _line.Max.Z, _p.X, _p.Y, _p.Z, _tolerance);
    }

    /// <summary>
    /// Picks the longest of the three sides and measures the distance from the remaining vertex to
    /// the line through it. Using the longest side keeps DistanceToLine's divisor as large as
    /// possible and makes the result independent of vertex order. Example: (0,0), (1,0), (2,0) have
    /// c-a longest (squared 4), so b is measured against line c-a and lies at distance 0.
    /// </summary>
    public static bool IsPointNearTriangleEdge (double _ax, double _ay, double _bx, double _by, double _cx, double _cy, double _tolerance = Epsilon)
    {
        double ab = GeometryMath.SquaredDistance2D(_ax, _ay, _bx, _by);
        double bc = GeometryMath.SquaredDistance2D(_bx, _by, _cx, _cy);
        double ca = GeometryMath.SquaredDistance2D(_cx, _cy, _ax, _ay);

        // Branch table: with a-b longest, c is tested against a-b; with c-a longest, b is tested
        // against c-a (reached from both outer branches); with b-c longest, a is tested against
        // b-c. Ties fall to the first branch that accepts them.
        if (ab >= bc) {
            if (ab >= ca)
                return GeometryMath.IsWithin(DistanceToLine(_ax, _ay, _bx, _by, _cx, _cy), _tolerance);

            return GeometryMath.IsWithin(DistanceToLine(_cx, _cy, _ax, _ay, _bx, _by), _tolerance);
        }

        if (bc >= ca)
            return GeometryMath.IsWithin(DistanceToLine(_bx, _by, _cx, _cy, _ax, _ay), _tolerance);

        return GeometryMath.IsWithin(DistanceToLine(_cx, _cy, _ax, _ay, _bx, _by), _tolerance);
    }

    public static bool IsPointNearTriangleEdgePoints (in Point2D _a, in Point2D _b, in Point2D _c, double _tolerance = Epsilon)
    {
        return IsPointNearTriangleEdge(_a.X, _a.Y, _b.X, _b.Y, _c.X, _c.Y, _tolerance);
    }

    public static bool IsPointNearTriangleEdgeSegment (Box2D _line, in Point2D _p, double _tolerance = Epsilon)
    {
        return IsPointNearTriangleEdge(_line.Min.X, _line.Min.Y, _line.Max.X, _line.Max.Y, _p.X, _p.Y, _tolerance);
    }

    public static bool IsPointNearTriangleEdge3D (in Point3D _a, in Point3D _b, in Point3D _c, double _tolerance = Epsilon)
    {
        return IsPointNearTriangleEdge(_a.X, _a.Y, _b.X, _b.Y, _c.X, _c.Y, _tolerance);
    }

    public static bool IsPointNearTriangleEdge3DSegment (Box3D _line, in Point3D _p, double _tolerance = Epsilon)
    {
        return IsPointNearTriangleEdge(_line.Min.X, _line.Min.Y, _line.Max.X, _line.Max.Y, _p.X, _p.Y, _tolerance);
    }

    /// <summary>
    /// Same longest-side choice as IsPointNearTriangleEdge, measured with DistanceToFace3D, the
    /// distance to the infinite 3D line through the two chosen vertices.
    /// </summary>
    public static bool IsPointNearTriangle3D (double _ax, double _ay, double _az, double _bx, double _by, double _bz, double _cx, double _cy, double _cz, double _tolerance = Epsilon)
    {
        double ab = GeometryMath.SquaredDistance3D(_ax, _ay, _az, _bx, _by, _bz);
        double bc = GeometryMath.SquaredDistance3D(_bx, _by, _bz, _cx, _cy, _cz);
        double ca = GeometryMath.SquaredDistance3D(_cx, _cy, _cz, _ax, _ay, _az);

        if (ab >= bc) {
            if (ab >= ca)
                return GeometryMath.IsWithin(DistanceToFace3D(_ax, _ay, _az, _bx, _by, _bz, _cx, _cy, _cz), _tolerance);

            return GeometryMath.IsWithin(DistanceToFace3D(_cx, _cy, _cz, _ax, _ay, _az, _bx, _by, _bz), _tolerance);
        }

        if (bc >= ca)
            return GeometryMath.IsWithin(DistanceToFace3D(_bx, _by, _bz, _cx, _cy, _cz, _ax, _ay, _az), _tolerance);

        return GeometryMath.IsWithin(DistanceToFace3D(_cx, _cy, _cz, _ax, _ay, _az, _bx, _by, _bz), _tolerance);
    }

    public static bool IsPointNearTriangle3DPoints (in Point3D _a, in Point3D _b, in Point3D _c, double _tolerance = Epsilon)
    {
        return IsPointNearTriangle3D(_a.X, _a.Y, _a.Z, _b.X, _b.Y, _b.Z, _c.X, _c.Y, _c.Z, _tolerance);
    }

    public static bool IsPointNearTriangle3DSegment (Box3D _line, in Point3D _p, double _tolerance = Epsilon)
    {
        return IsPointNearTriangle3D(_line.Min.X, _line.Min.Y, _line.Min.Z, _line.Max.X, _line.Max.Y, _line.Max.Z, _p.X, _p.Y, _p.Z, _tolerance);
    }

    /// <summary>
    /// Runs a bounding-box check on each axis, loosened by Epsilon through IsLessOrEqual and
    /// indifferent to which end is smaller, then a collinearity check. The box check limits the
    /// line test to the segment. Example: (0,0)-(4,4) and p (5,5) fail the X check even though p is
    /// collinear.
    /// </summary>
    public static bool IsPointOnLineSegment (double _x1, double _y1, double _x2, double _y2, double _px, double _py, bool _useDistance = false)
    {
        bool insideX = (IsLessOrEqual(_x1, _px) && IsLessOrEqual(_px, _x2)) || (IsLessOrEqual(_x2, _px) && IsLessOrEqual(_px, _x1));

        if (!insideX)
            return false;

        bool insideY = (IsLessOrEqual(_y1, _py) && IsLessOrEqual(_py, _y2)) || (IsLessOrEqual(_y2, _py) && IsLessOrEqual(_py, _y1));

        if (!insideY)
            return false;

        // _useDistance picks IsPointNearTriangleEdge, a perpendicular distance within Epsilon,
        // over IsCollinear, which bounds the raw cross product and so scales with the segment's
        // length.
        if (_useDistance)
            return IsPointNearTriangleEdge(_x1, _y1, _x2, _y2, _px, _py, Epsilon);

        return IsCollinear(_x1, _y1, _x2, _y2, _px, _py, Epsilon);
    }

    /// <summary>
    /// The point and segment overloads default _useDistance to true, unlike the core method, so
    /// calls through them use the distance test unless told otherwise.
    /// </summary>
    public static bool IsPointOnLineSegmentPoints (in Point2D _p1, in Point2D _p2, in Point2D _p, bool _useDistance = true)
    {
        return IsPointOnLineSegment(_p1.X, _p1.Y, _p2.X, _p2.Y, _p.X, _p.Y, _useDistance);
    }

    public static bool IsPointOnLineSegmentOfSegment (Box2D _line, in Point2D _p, bool _useDistance = true)
    {
        return IsPointOnLineSegment(_line.Min.X, _line.Min.Y, _line.Max.X, _line.Max.Y, _p.X, _p.Y, _useDistance);
    }

    public static bool IsPointOnLineSegment3D (in Point3D _p1, in Point3D _p2, in Point3D _p, bool _useDistance = true)
    {
        return IsPointOnLineSegment(_p1.X, _p1.Y, _p2.X, _p2.Y, _p.X, _p.Y, _useDistance);
    }

    public static bool IsPointOnLineSegment3DOfSegment (Box3D _line, in Point3D _p, bool _useDistance = true)
    {
        return IsPointOnLineSegment(_line.Min.X, _line.Min.Y, _line.Max.X, _line.Max.Y, _p.X, _p.Y, _useDistance);
    }

    /// <summary>
    /// 3D segment test built like IsPointOnLineSegment: per-axis range checks on X, Y and Z with
    /// Epsilon slack, then IsPointNearTriangle3D or IsCollinear3DCross. Example: (0,0,0)-(2,2,2)
    /// with p (1,1,1) passes all three ranges and has a zero cross product.
    /// </summary>
    public static bool IsPointOnTriangle (double _x1, double _y1, double _z1, double _x2, double _y2, double _z2, double _px, double _py, double _pz, bool _useDistance = false)
    {
        bool insideX = (IsLessOrEqual(_x1, _px) && IsLessOrEqual(_px, _x2)) || (IsLessOrEqual(_x2, _px) && IsLessOrEqual(_px, _x1));

        if (!insideX)
            return false;

        bool insideY = (IsLessOrEqual(_y1, _py) && IsLessOrEqual(_py, _y2)) || (IsLessOrEqual(_y2, _py) && IsLessOrEqual(_py, _y1));

        if (!insideY)
            return false;

        bool insideZ = (IsLessOrEqual(_z1, _pz) && IsLessOrEqual(_pz, _z2)) || (IsLessOrEqual(_z2, _pz) && IsLessOrEqual(_pz, _z1));

        if (!insideZ)
            return false;

        if (_useDistance)
            return IsPointNearTriangle3D(_x1, _y1, _z1, _x2, _y2, _z2, _px, _py, _pz, Epsilon);

        return IsCollinear3DCross(_x1, _y1, _z1, _x2, _y2, _z2, _px, _py, _pz, Epsilon);
    }

    public static bool IsPointOnTriangle3D (in Point3D _p1, in Point3D _p2, in Point3D _p, bool _useDistance = false)
    {
        return IsPointOnTriangle(_p1.X, _p1.Y, _p1.Z, _p2.X, _p2.Y, _p2.Z, _p.X, _p.Y, _p.Z, _useDistance);
    }

    public static bool IsPointOnTriangle3DOfSegment (Box3D _line, in Point3D _p, bool _useDistance = false)
    {
        return IsPointOnTriangle(_line.Min.X, _line.Min.Y, _line.Min.Z, _line.Max.X, _line.Max.Y, _line.Max.Z, _p.X, _p.Y, _p.Z, _useDistance);
    }

    /// <summary>
    /// Builds a frame matrix for each origin, axis and plane triple with CreateFrame, inverts the
    /// target frame in place and multiplies the source frame by it, returning the source matrix.
    /// </summary>
    public static Matrix4 ComposeFrames (in Point3D _sourceOrigin, in Point3D _sourceAxis, in Point3D _sourcePlane, in Point3D _targetOrigin, in Point3D _targetAxis, in Point3D _targetPlane)
    {
        Matrix4 source = CreateFrame(_sourceOrigin, _sourceAxis, _sourcePlane);
        Matrix4 target = CreateFrame(_targetOrigin, _targetAxis, _targetPlane);

        // The bool from TryInvertFull is not checked, so the multiplication uses target in
        // whatever state that call leaves it.
        target.TryInvertFull();
        source.Multiply(target);

        return source;
    }

    /// <summary>
    /// Assembles one Matrix4 step by step: a translation that moves _origin to zero, rotations
    /// measured from the transformed _axis and _plane, an optional shear, and two scales. After
    /// each step the code transforms _axis or _plane again through the frame built so far and takes
    /// the next parameter from that result. The calls must therefore stay in this order; moving one
    /// changes every later angle.
    /// </summary>
    public static Matrix4 CreateFrame (in Point3D _origin, in Point3D _axis, in Point3D _plane)
    {
        Matrix4 frame = new Matrix4();

        // The translation by the negated origin comes first, so every later measurement is
        // relative to _origin.
        frame.SetTranslation(-_origin.X, -_origin.Y, -_origin.Z);

        // The first angle is Point3D.Angle of the translated axis, passed to SetRotation with the
        // direction (0, 0, -1).
        Point3D axis = frame.TransformPoint3D(_axis);
        MAngle angle = axis.Angle;

        frame.SetRotation(angle, 0d, 0d, -1d);

        axis = frame.TransformPoint3D(_axis);
        // The second angle comes from the axis's X and Z after the first rotation and is used with
        // the direction (0, 1, 0).
        angle = MAngle.FromComponents(axis.X, axis.Z);

        frame.SetRotation(angle, 0d, 1d, 0d);

        Point3D plane = frame.TransformPoint3D(_plane);

        // The shear by -(x / y) is applied only when both plane components are nonzero, which also
        // keeps the division defined; the plane point is then transformed again for the next
        // angle.
        if (plane.X != 0d && plane.Y != 0d) {
            frame.SetShear(-(plane.X / plane.Y));
            plane = frame.TransformPoint3D(_plane);
        }

        // The last angle comes from the plane's Y and Z and is used with the direction (-1, 0, 0).
        angle = MAngle.FromComponents(plane.Y, plane.Z);

        frame.SetRotation(angle, -1d, 0d, 0d);

        axis = frame.TransformPoint3D(_axis);
        plane = frame.TransformPoint3D(_plane);

        // A uniform scale of 1 / axis.X follows only when that component is nonzero, and the plane
        // point is measured again because the scale moves it.
        if (axis.X != 0d) {
            double scale = 1d / axis.X;

            frame.SetScale(scale, scale, scale);
            plane = frame.TransformPoint3D(_plane);
        }

        // Finally Y and Z are scaled by 1 / plane.Y when that is nonzero, with X given a scale of
        // 1.
        if (plane.Y != 0d) {
            double scaleY = 1d / plane.Y;

            frame.SetScale(1d, scaleY, scaleY);
        }

        return frame;
    }

    /// <summary>
    /// Side of p relative to the directed line p1 to p2, from the sign of (p2 - p1) × (p - p1)
    /// compared exactly with zero: positive gives Corner0Y, negative Corner0X and exactly zero
    /// Corner1X. Example: (0,0) to (1,0) with p (0,1) gives cross 1, so Corner0Y.
    /// </summary>
    public static int OrientationOf (double _x1, double _y1, double _x2, double _y2, double _px, double _py)
    {
        double cross = (_x2 - _x1) * (_py - _y1) - (_px - _x1) * (_y2 - _y1);

        if (cross > 0d)
            return CornerDirections.Corner0Y;

        if (cross < 0d)
            return CornerDirections.Corner0X;

        return CornerDirections.Corner1X;
    }

    public static int OrientationOfPoint (in Point2D _p1, in Point2D _p2, double _px, double _py)
    {
        return OrientationOf(_p1.X, _p1.Y, _p2.X, _p2.Y, _px, _py);
    }

    public static int OrientationOfPoints (in Point2D _p1, in Point2D _p2, in Point2D _p)
    {
        return OrientationOf(_p1.X, _p1.Y, _p2.X, _p2.Y, _p.X, _p.Y);
    }

    public static int OrientationOfSegment (Box2D _line, in Point2D _p)
    {
        return OrientationOf(_line.Min.X, _line.Min.Y, _line.Max.X, _line.Max.Y, _p.X, _p.Y);
    }

    /// <summary>
    /// The Point3D overloads below read only X and Y, giving the side in the XY projection.
    /// </summary>
    public static int OrientationOf3D (in Point3D _p1, in Point3D _p2, double _px, double _py)
    {
        return OrientationOf(_p1.X, _p1.Y, _p2.X, _p2.Y, _px, _py);
    }

    public static int OrientationOf3DPoints (in Point3D _p1, in Point3D _p2, in Point3D _p)
    {
        return OrientationOf(_p1.X, _p1.Y, _p2.X, _p2.Y, _p.X, _p.Y);
    }

    public static int OrientationOfSegment3D (Box3D _line, in Point3D _p)
    {
        return OrientationOf(_line.Min.X, _line.Min.Y, _line.Max.X, _line.Max.Y, _p.X, _p.Y);
    }

    /// <summary>
    /// Same as OrientationOf except that a cross product GeometryMath.IsZero accepts maps to
    /// Corner1X, so nearly collinear points count as collinear.
    /// </summary>
    public static int OrientationWithTolerance (double _x1, double _y1, double _x2, double _y2, double _px, double _py)
    {
        double cross = (_x2 - _x1) * (_py - _y1) - (_px - _x1) * (_y2 - _y1);

        if (GeometryMath.IsZero(cross))
            return CornerDirections.Corner1X;

        if (cross > 0d)
            return CornerDirections.Corner0Y;

        return CornerDirections.Corner0X;
    }

    public static int OrientationWithTolerancePoint (in Point2D _p1, in Point2D _p2, double _px, double _py)
    {
        return OrientationWithTolerance(_p1.X, _p1.Y, _p2.X, _p2.Y, _px, _py);
    }

    public static int OrientationWithTolerancePoints (in Point2D _p1, in Point2D _p2, in Point2D _p)
    {
        return OrientationWithTolerance(_p1.X, _p1.Y, _p2.X, _p2.Y, _p.X, _p.Y);
    }

    public static int OrientationWithToleranceOfSegment (Box2D _line, in Point2D _p)
    {
        return OrientationWithTolerance(_line.Min.X, _line.Min.Y, _line.Max.X, _line.Max.Y, _p.X, _p.Y);
    }

    public static int OrientationWithTolerance3D (in Point3D _p1, in Point3D _p2, double _px, double _py)
    {
        return OrientationWithTolerance(_p1.X, _p1.Y, _p2.X, _p2.Y, _px, _py);
    }

    public static int OrientationWithTolerance3DPoints (in Point3D _p1, in Point3D _p2, in Point3D _p)
    {
        return OrientationWithTolerance(_p1.X, _p1.Y, _p2.X, _p2.Y, _p.X, _p.Y);
    }

    public static int OrientationWithTolerance3DOfSegment (Box3D _line, in Point3D _p)
    {
        return OrientationWithTolerance(_line.Min.X, _line.Min.Y, _line.Max.X, _line.Max.Y, _p.X, _p.Y);
    }

    /// <summary>
    /// Sign of the 3x3 determinant whose rows are p1 - p, p2 - p and p3 - p, six times the signed
    /// volume of the tetrahedron: negative gives Corner1Y, positive Corner2X and exactly zero
    /// Corner2Y. Example: p1 (1,0,0), p2 (0,1,0), p3 (0,0,1) and p at the origin give the identity
    /// determinant 1, so Corner2X.
    /// </summary>
    public static int Orientation4Points (double _x1, double _y1, double _z1, double _x2, double _y2, double _z2, double _x3, double _y3, double _z3, double _px, double _py, double _pz)
    {
        double ay = _y1 - _py;
        double by = _y2 - _py;
        double cy = _y3 - _py;
        double az = _z1 - _pz;
        double bz = _z2 - _pz;
        double cz = _z3 - _pz;

        double determinant = (_x1 - _px) * (by * cz - bz * cy) + (_x2 - _px) * (cy * az - cz * ay) + (_x3 - _px) * (ay * bz - az * by);

        if (determinant < 0d)
            return CornerDirections.Corner1Y;

        if (determinant > 0d)
            return CornerDirections.Corner2X;

        return CornerDirections.Corner2Y;
    }

    public static int Orientation4PointsRef (in Point3D _p1, in Point3D _p2, in Point3D _p3, in Point3D _p)
    {
        return Orientation4Points(_p1.X, _p1.Y, _p1.Z, _p2.X, _p2.Y, _p2.Z, _p3.X, _p3.Y, _p3.Z, _p.X, _p.Y, _p.Z);
    }

    /// <summary>
    /// Tolerant variant: a determinant that GeometryMath.IsZero accepts maps to Corner2Y before the
    /// sign is read, so nearly coplanar points count as coplanar.
    /// </summary>
    public static int Orientation4PointsTolerant (double _x1, double _y1, double _z1, double _x2, double _y2, double _z2, double _x3, double _y3, double _z3, double _px, double _py, double _pz)
    {
        double ay = _y1 - _py;
        double by = _y2 - _py;
        double cy = _y3 - _py;
        double az = _z1 - _pz;
        double bz = _z2 - _pz;
        double cz = _z3 - _pz;

        double determinant = (_x1 - _px) * (by * cz - bz * cy) + (_x2 - _px) * (cy * az - cz * ay) + (_x3 - _px) * (ay * bz - az * by);

        if (GeometryMath.IsZero(determinant))
            return CornerDirections.Corner2Y;

        if (determinant < 0d)
            return CornerDirections.Corner1Y;

        return CornerDirections.Corner2X;
    }

    public static int Orientation4PointsTolerantRef (in Point3D _p1, in Point3D _p2, in Point3D _p3, in Point3D _p)
    {
        return Orientation4PointsTolerant(_p1.X, _p1.Y, _p1.Z, _p2.X, _p2.Y, _p2.Z, _p3.X, _p3.Y, _p3.Z, _p.X, _p.Y, _p.Z);
    }

    /// <summary>
    /// True when the OrientationOf results for the two points against line p1 to p2 multiply to -1.
    /// Two equal integers cannot multiply to -1, so points on the same side are never reported as
    /// opposite.
    /// </summary>
    public static bool AreSidesOpposite (double _x1, double _y1, double _x2, double _y2, double _p1x, double _p1y, double _p2x, double _p2y)
    {
        return OrientationOf(_x1, _y1, _x2, _y2, _p1x, _p1y) * OrientationOf(_x1, _y1, _x2, _y2, _p2x, _p2y) == -1;
    }

    /// <summary>
    /// In-circle determinant of a, b, c with p moved to the origin; for a, b, c in
    /// counter-clockwise order a positive value means p lies inside their circumcircle, and
    /// clockwise input flips the sign. A near-zero value maps to Corner1X, a positive one to
    /// Corner3Y and a negative one to Corner3X. Example: a (1,0), b (0,1), c (-1,0) and p (0,0)
    /// give 1 + 0 + 1 = 2, so Corner3Y.
    /// </summary>
    public static int InCirclePosition (double _ax, double _ay, double _bx, double _by, double _cx, double _cy, double _px, double _py)
    {
        double adx = _ax - _px;
        double ady = _ay - _py;
        double bdx = _bx - _px;
        double bdy = _by - _py;
        double cdx = _cx - _px;
        double cdy = _cy - _py;

        double determinant = (adx * adx + ady * ady) * (bdx * cdy - cdx * bdy) + (bdx * bdx + bdy * bdy) * (cdx * ady - adx * cdy) + (cdx * cdx + cdy * cdy) * (adx * bdy - bdx * ady);

        // The tolerance is absolute while the determinant grows with the fourth power of the
        // coordinate scale, so the share of cases treated as cocircular shrinks as coordinates
        // grow.
        if (GeometryMath.IsZero(determinant))
            return CornerDirections.Corner1X;

        if (determinant > 0d)
            return CornerDirections.Corner3Y;

        return CornerDirections.Corner3X;
    }

    public static int InCirclePositionPoints (in Point2D _a, in Point2D _b, in Point2D _c, in Point2D _p)
    {
        return InCirclePosition(_a.X, _a.Y, _b.X, _b.Y, _c.X, _c.Y, _p.X, _p.Y);
    }

    public static int InCirclePosition3D (in Point3D _a, in Point3D _b, in Point3D _c, in Point3D _p)
    {
        return InCirclePosition(_a.X, _a.Y, _b.X, _b.Y, _c.X, _c.Y, _p.X, _p.Y);
    }

    /// <summary>
    /// Tests p against the directed edges a-b, b-c and c-a with OrientationOf; either winding works
    /// because only agreement between the edge results is checked.
    /// </summary>
    public static bool IsPointInTriangle (double _ax, double _ay, double _bx, double _by, double _cx, double _cy, double _px, double _py)
    {
        int sideAB = OrientationOf(_ax, _ay, _bx, _by, _px, _py);
        int sideBC = OrientationOf(_bx, _by, _cx, _cy, _px, _py);

        // Exits before computing the c-a side when the a-b and b-c results multiply to -1, the
        // same opposite-side rule that AreSidesOpposite uses.
        if (sideAB * sideBC == -1)
            return false;

        int sideCA = OrientationOf(_cx, _cy, _ax, _ay, _px, _py);

        // Accepts when the c-a result matches a-b or is the exactly-collinear Corner1X; the last
        // two checks handle an a-b or b-c result of Corner1X by testing the product of the other
        // two results against zero.
        if (sideAB == sideCA || sideCA == CornerDirections.Corner1X)
            return true;

        if (sideAB == CornerDirections.Corner1X)
            return sideBC * sideCA >= 0;

        if (sideBC == CornerDirections.Corner1X)
            return sideAB * sideCA >= 0;

        return false;
    }

    public static bool IsPointInTrianglePoints (in Point2D _a, in Point2D _b, in Point2D _c, in Point2D _p)
    {
        return IsPointInTriangle(_a.X, _a.Y, _b.X, _b.Y, _c.X, _c.Y, _p.X, _p.Y);
    }

    public static bool IsPointInTriangleArray (Point2D[] _triangle, in Point2D _p)
    {
        return IsPointInTriangle(_triangle[0].X, _triangle[0].Y, _triangle[1].X, _triangle[1].Y, _triangle[2].X, _triangle[2].Y, _p.X, _p.Y);
    }

    public static bool IsPointInTriangle3D (in Point3D _a, in Point3D _b, in Point3D _c, in Point3D _p)
    {
        return IsPointInTriangle(_a.X, _a.Y, _b.X, _b.Y, _c.X, _c.Y, _p.X, _p.Y);
    }

    public static bool IsPointInTriangle3DArray (Point3D[] _triangle, in Point3D _p)
    {
        return IsPointInTriangle(_triangle[0].X, _triangle[0].Y, _triangle[1].X, _triangle[1].Y, _triangle[2].X, _triangle[2].Y, _p.X, _p.Y);
    }

    /// <summary>
    /// Inclusive box test that accepts corners in either diagonal order but needs both coordinates
    /// ordered the same way. (0,0)-(4,3) and (4,3)-(0,0) both work, while (4,0)-(0,3) matches
    /// neither branch and rejects every point. Example: corners (0,0), (4,3) and p (4,3) return
    /// true because the edges are included.
    /// </summary>
    public static bool IsPointInRectangle (double _x1, double _y1, double _x2, double _y2, double _px, double _py)
    {
        if (_x1 <= _px && _px <= _x2 && _y1 <= _py && _py <= _y2)
            return true;

        return _x2 <= _px && _px <= _x1 && _y2 <= _py && _py <= _y1;
    }

    /// <summary>
    /// The corners are (X, Y) and (X + Width, Y + Height), so a rectangle with exactly one negative
    /// dimension falls under the mixed-order case above.
    /// </summary>
    public static bool IsPointInBounds (in RectangleD _rectangle, in Point2D _point)
    {
        return IsPointInRectangle(_rectangle.X, _rectangle.Y, _rectangle.X + _rectangle.Width, _rectangle.Y + _rectangle.Height, _point.X, _point.Y);
    }

    public static bool IsPointInBounds3D (in RectangleD _rectangle, in Point3D _point)
    {
        return IsPointInRectangle(_rectangle.X, _rectangle.Y, _rectangle.X + _rectangle.Width, _rectangle.Y + _rectangle.Height, _point.X, _point.Y);
    }

    /// <summary>
    /// Quad version of the side test: p is checked against the directed edges a-b, b-c, c-d and d-a
    /// and accepted when all four results match. The fallbacks compare a result with the literal 0
    /// and then accept when the product of the two neighbouring edges' results is also 0.
    /// </summary>
    public static bool AreOrientationsConsistent (double _ax, double _ay, double _bx, double _by, double _cx, double _cy, double _dx, double _dy, double _px, double _py)
    {
        int sideAB = OrientationOf(_ax, _ay, _bx, _by, _px, _py);
        int sideBC = OrientationOf(_bx, _by, _cx, _cy, _px, _py);
        int sideCD = OrientationOf(_cx, _cy, _dx, _dy, _px, _py);
        int sideDA = OrientationOf(_dx, _dy, _ax, _ay, _px, _py);

        if (sideAB == sideBC && sideBC == sideCD && sideCD == sideDA)
            return true;

        // Only the first of these four checks that finds a 0 decides the result; the later ones
        // are not reached.
        if (sideAB == 0)
            return sideBC * sideDA == 0;

        if (sideBC == 0)
            return sideAB * sideCD == 0;

        if (sideCD == 0)
            return sideBC * sideDA == 0;

        if (sideDA == 0)
            return sideAB * sideCD == 0;

        return false;
    }

    public static bool AreOrientationsConsistentPoints (in Point2D _a, in Point2D _b, in Point2D _c, in Point2D _d, in Point2D _p)
    {
        return AreOrientationsConsistent(_a.X, _a.Y, _b.X, _b.Y, _c.X, _c.Y, _d.X, _d.Y, _p.X, _p.Y);
    }

    public static bool AreOrientationsConsistent3D (in Point3D _a, in Point3D _b, in Point3D _c, in Point3D _d, in Point3D _p)
    {
        return AreOrientationsConsistent(_a.X, _a.Y, _b.X, _b.Y, _c.X, _c.Y, _d.X, _d.Y, _p.X, _p.Y);
    }

    /// <summary>
    /// Inclusive comparison of the squared distance with the squared radius, so no square root is
    /// taken; a negative radius behaves like its absolute value.
    /// </summary>
    public static bool IsWithinRadius (double _cx, double _cy, double _radius, double _px, double _py)
    {
        return GeometryMath.SquaredDistance2D(_px, _py, _cx, _cy) <= _radius * _radius;
    }

    public static bool IsWithinRadiusPoint (in Point2D _center, double _radius, in Point2D _point)
    {
        return Point2D.SquaredDistance(_point, _center) <= _radius * _radius;
    }

    /// <summary>
    /// Uses Point3D.DistanceSquared rather than the Point2D overload's SquaredDistance, compared
    /// with the squared radius.
    /// </summary>
    public static bool IsWithinRadius3D (in Point3D _center, double _radius, in Point3D _point)
    {
        return Point3D.DistanceSquared(_point, _center) <= _radius * _radius;
    }

    /// <summary>
    /// Containment test for convex outlines: every edge, taken from vertex i back to vertex i - 1
    /// and starting with vertex 0 to the last vertex, must put the point on the same side as the
    /// first edge. Either winding works because only agreement is tested, and a point exactly on an
    /// edge line passes only if every edge gives Corner1X. Example: the square (0,0), (1,0), (1,1),
    /// (0,1) with (0.5,0.5) gives Corner0X on every edge, so true.
    /// </summary>
    public static bool IsPointInConvexPolygon (IList<Point2D> _vertices, double _x, double _y)
    {
        if (_vertices.Count < 3)
            return false;

        // The first edge's side is the reference; the loop then walks the edges (1,0), (2,1) and
        // so on up to (n-1, n-2).
        int orientation = OrientationOfPoint(_vertices[0], _vertices[_vertices.Count - 1], _x, _y);
        int previous = 0;

        for (int i = 1; i < _vertices.Count; i++) {
            if (OrientationOfPoint(_vertices[i], _vertices[previous], _x, _y) != orientation)
                return false;

            previous = i;
        }

        return true;
    }

    public static bool IsPointInConvexPolygonPoint (IList<Point2D> _vertices, in Point2D _point)
    {
        return IsPointInConvexPolygon(_vertices, _point.X, _point.Y);
    }

    public static bool IsPointInConvexPolygonPoint3D (IList<Point2D> _vertices, in Point3D _point)
    {
        return IsPointInConvexPolygon(_vertices, _point.X, _point.Y);
    }

    public static bool IsPointInConvexPolygonXY (IList<Point3D> _vertices, double _x, double _y)
    {
        if (_vertices.Count < 3)
            return false;

        int orientation = OrientationOf3D(_vertices[0], _vertices[_vertices.Count - 1], _x, _y);
        int previous = 0;

        for (int i = 1; i < _vertices.Count; i++) {
            if (OrientationOf3D(_vertices[i], _vertices[previous], _x, _y) != orientation)
                return false;

            previous = i;
        }

        return true;
    }

    public static bool IsPointInConvexPolygonXYPoint (IList<Point3D> _vertices, in Point2D _point)
    {
        return IsPointInConvexPolygonXY(_vertices, _point.X, _point.Y);
    }

    public static bool IsPointInConvexPolygonXYPoint3D (IList<Point3D> _vertices, in Point3D _point)
    {
        return IsPointInConvexPolygonXY(_vertices, _point.X, _point.Y);
    }

    /// <summary>
    /// Even-odd ray cast: for each edge j to i that straddles the horizontal line through p, the X
    /// of the crossing is compared with p's X, and inside flips for every crossing to the right of
    /// p. Example: the square (0,0), (2,0), (2,2), (0,2) and p (1,1) flip only on the edge at x 2,
    /// so true.
    /// </summary>
    public static bool IsPointInPolygon (IList<Point2D> _vertices, double _x, double _y)
    {
        if (_vertices.Count < 3)
            return false;

        bool inside = false;
        int j = _vertices.Count - 1;

        for (int i = 0; i < _vertices.Count; i++) {
            // The half-open Y test (lower end included, upper excluded) counts a vertex lying
            // exactly on the ray once, and it rejects horizontal edges, so the division below
            // never sees equal Y values.
            if ((_vertices[i].Y <= _y && _y < _vertices[j].Y) || (_vertices[j].Y <= _y && _y < _vertices[i].Y)) {
                // Written as _x - xi < dx·(y - yi)/dy, this compares p with the X at which the
                // edge crosses height y.
                if (_x - _vertices[i].X < (_vertices[j].X - _vertices[i].X) * (_y - _vertices[i].Y) / (_vertices[j].Y - _vertices[i].Y))
                    inside = !inside;
            }

            j = i;
        }

        return inside;
    }

    public static bool IsPointInPolygonPoint (IList<Point2D> _vertices, in Point2D _point)
    {
        return IsPointInPolygon(_vertices, _point.X, _point.Y);
    }

    public static bool IsPointInPolygonPoint3D (IList<Point2D> _vertices, in Point3D _point)
    {
        return IsPointInPolygon(_vertices, _point.X, _point.Y);
    }

    public static bool IsPointInPolygonXY (IList<Point3D> _vertices, double _x, double _y)
    {
        if (_vertices.Count < 3)
            return false;

        bool inside = false;
        int j = _vertices.Count - 1;

        for (int i = 0; i < _vertices.Count; i++) {
            if ((_vertices[i].Y <= _y && _y < _vertices[j].Y) || (_vertices[j].Y <= _y && _y < _vertices[i].Y)) {
                if (_x - _vertices[i].X < (_vertices[j].X - _vertices[i].X) * (_y - _vertices[i].Y) / (_vertices[j].Y - _vertices[i].Y))
                    inside = !inside;
            }

            j = i;
        }

        return inside;
    }

    public static bool IsPointInPolygonXYPoint (IList<Point3D> _vertices, in Point2D _point)
    {
        return IsPointInPolygonXY(_vertices, _point.X, _point.Y);
    }

    public static bool IsPointInPolygonXYPoint3D (IList<Point3D> _vertices, in Point3D _point)
    {
        return IsPointInPolygonXY(_vertices, _point.X, _point.Y);
    }

    /// <summary>
    /// Arrays implement IList&lt;T&gt;, so these forward directly.
    /// </summary>
    public static bool IsPointInPolygonArray (Point2D[] _vertices, double _x, double _y)
    {
        return IsPointInPolygon(_vertices, _x, _y);
    }

    public static bool IsPointInPolygonArray3D (Point3D[] _vertices, double _x, double _y)
    {
        return IsPointInPolygonXY(_vertices, _x, _y);
    }

    /// <summary>
    /// With p moved to the origin, b × c, c × a and a × b are the normals of the sub-triangles
    /// p-b-c, p-c-a and p-a-b. For a point in the triangle's plane they all face the same way
    /// exactly when the point is inside or on the triangle, which the two nonnegative dot products
    /// check. Example: (0,0,0), (2,0,0), (0,2,0) with p (0.5,0.5,0) give three normals along +Z, so
    /// true.
    /// </summary>
    public static bool IsPointInTetrahedron (double _x1, double _y1, double _z1, double _x2, double _y2, double _z2, double _x3, double _y3, double _z3, double _px, double _py, double _pz)
    {
        double ax = _x1 - _px;
        double ay = _y1 - _py;
        double az = _z1 - _pz;
        double bx = _x2 - _px;
        double by = _y2 - _py;
        double bz = _z2 - _pz;
        double cx = _x3 - _px;
        double cy = _y3 - _py;
        double cz = _z3 - _pz;

        double bcx = by * cz - bz * cy;
        double bcy = bz * cx - bx * cz;
        double bcz = bx * cy - by * cx;

        double cax = cy * az - cz * ay;
        double cay = cz * ax - cx * az;
        double caz = cx * ay - cy * ax;

        // A negative dot product ends the test before the third normal is computed.
        if (bcx * cax + bcy * cay + bcz * caz < 0d)
            return false;

        double abx = ay * bz - az * by;
        double aby = az * bx - ax * bz;
        double abz = ax * by - ay * bx;

        return bcx * abx + bcy * aby + bcz * abz >= 0d;
    }

    public static bool IsPointInTetrahedronPoints (in Point3D _p1, in Point3D _p2, in Point3D _p3, in Point3D _p)
    {
        return IsPointInTetrahedron(_p1.X, _p1.Y, _p1.Z, _p2.X, _p2.Y, _p2.Z, _p3.X, _p3.Y, _p3.Z, _p.X, _p.Y, _p.Z);
    }

    /// <summary>
    /// Inclusive 3D box test with the same corner-order rule as IsPointInRectangle: all three
    /// coordinates of one corner must be the smaller ones.
    /// </summary>
    public static bool IsPointInBox3D (double _x1, double _y1, double _z1, double _x2, double _y2, double _z2, double _px, double _py, double _pz)
    {
        if (_x1 <= _px && _px <= _x2 && _y1 <= _py && _py <= _y2 && _z1 <= _pz && _pz <= _z2)
            return true;

        return _x2 <= _px && _px <= _x1 && _y2 <= _py && _py <= _y1 && _z2 <= _pz && _pz <= _z1;
    }

    /// <summary>
    /// A rectangle is convex, so both end points lying inside means the whole segment does.
    /// </summary>
    public static bool IsSegmentInRectangle (double _x1, double _y1, double _x2, double _y2, double _p1x, double _p1y, double _p2x, double _p2y)
    {
        return IsPointInRectangle(_x1, _y1, _x2, _y2, _p1x, _p1y) && IsPointInRectangle(_x1, _y1, _x2, _y2, _p2x, _p2y);
    }

    public static bool IsSegmentInRectanglePoints (in Point2D _corner1, in Point2D _corner2, in Point2D _p1, in Point2D _p2)
    {
        return IsSegmentInRectangle(_corner1.X, _corner1.Y, _corner2.X, _corner2.Y, _p1.X, _p1.Y, _p2.X, _p2.Y);
    }

    public static bool IsSegmentInBounds (in RectangleD _rectangle, in Point2D _p1, in Point2D _p2)
    {
        return IsSegmentInRectangle(_rectangle.Left, _rectangle.Bottom, _rectangle.Right, _rectangle.Top, _p1.X, _p1.Y, _p2.X, _p2.Y);
    }

    public static bool IsSegmentInBoundsOfSegment (in RectangleD _rectangle, Box2D _line)
    {
        return IsSegmentInRectangle(_rectangle.Left, _rectangle.Bottom, _rectangle.Right, _rectangle.Top, _line.Min.X, _line.Min.Y, _line.Max.X, _line.Max.Y);
    }

    /// <summary>
    /// Three inclusive point checks that stop at the first vertex outside; because the box is
    /// convex, the whole triangle is inside when its vertices are.
    /// </summary>
    public static bool IsTriangleInBox (double _x1, double _y1, double _x2, double _y2, double _p1x, double _p1y, double _p2x, double _p2y, double _p3x, double _p3y)
    {
        if (!IsPointInRectangle(_x1, _y1, _x2, _y2, _p1x, _p1y))
            return false;

        if (!IsPointInRectangle(_x1, _y1, _x2, _y2, _p2x, _p2y))
            return false;

        return IsPointInRectangle(_x1, _y1, _x2, _y2, _p3x, _p3y);
    }

    public static bool IsTriangleInBoxPoints (in Point2D _corner1, in Point2D _corner2, in Point2D _p1, in Point2D _p2, in Point2D _p3)
    {
        return IsTriangleInBox(_corner1.X, _corner1.Y, _corner2.X, _corner2.Y, _p1.X, _p1.Y, _p2.X, _p2.Y, _p3.X, _p3.Y);
    }

    public static bool IsTriangleInBounds (in RectangleD _rectangle, in Point2D _p1, in Point2D _p2, in Point2D _p3)
    {
        return IsTriangleInBox(_rectangle.Left, _rectangle.Bottom, _rectangle.Right, _rectangle.Top, _p1.X, _p1.Y, _p2.X, _p2.Y, _p3.X, _p3.Y);
    }

    /// <summary>
    /// Same test as IsSegmentInRectangle: both end points inside the inclusive box.
    /// </summary>
    public static bool IsSegmentWithinRectangle (double _x1, double _y1, double _x2, double _y2, double _p1x, double _p1y, double _p2x, double _p2y)
    {
        return IsPointInRectangle(_x1, _y1, _x2, _y2, _p1x, _p1y) && IsPointInRectangle(_x1, _y1, _x2, _y2, _p2x, _p2y);
    }

    public static bool IsSegmentWithinRectanglePoints (in Point2D _corner1, in Point2D _corner2, in Point2D _p1, in Point2D _p2)
    {
        return IsSegmentWithinRectangle(_corner1.X, _corner1.Y, _corner2.X, _corner2.Y, _p1.X, _p1.Y, _p2.X, _p2.Y);
    }

    /// <summary>
    /// True when _inner's BottomLeft and TopRight corners both lie inside the box spanned by
    /// _outer's corners, edges included, so an inner rectangle sharing an edge with the outer one
    /// still passes.
    /// </summary>
    public static bool AreBoundsTouching (in RectangleD _outer, in RectangleD _inner)
    {
        Point2D outerBottomLeft = _outer.BottomLeft;
        Point2D outerTopRight = _outer.TopRight;
        Point2D innerBottomLeft = _inner.BottomLeft;
        Point2D innerTopRight = _inner.TopRight;

        return IsSegmentWithinRectanglePoints(outerBottomLeft, outerTopRight, innerBottomLeft, innerTopRight);
    }

    /// <summary>
    /// Four inclusive point checks in order, stopping at the first point outside.
    /// </summary>
    public static bool IsTriangleWithinRectangle (double _x1, double _y1, double _x2, double _y2, double _p1x, double _p1y, double _p2x, double _p2y, double _p3x, double _p3y, double _p4x, double _p4y)
    {
        if (!IsPointInRectangle(_x1, _y1, _x2, _y2, _p1x, _p1y))
            return false;

        if (!IsPointInRectangle(_x1, _y1, _x2, _y2, _p2x, _p2y))
            return false;

        if (!IsPointInRectangle(_x1, _y1, _x2, _y2, _p3x, _p3y))
            return false;

        return IsPointInRectangle(_x1, _y1, _x2, _y2, _p4x, _p4y);
    }

    public static bool IsTriangleWithinRectanglePoints (in Point2D _corner1, in Point2D _corner2, in Point2D _p1, in Point2D _p2, in Point2D _p3, in Point2D _p4)
    {
        return IsTriangleWithinRectangle(_corner1.X, _corner1.Y, _corner2.X, _corner2.Y, _p1.X, _p1.Y, _p2.X, _p2.Y, _p3.X, _p3.Y, _p4.X, _p4.Y);
    }

    public static bool IsTriangleWithinBounds (in RectangleD _rectangle, in Point2D _p1, in Point2D _p2, in Point2D _p3, in Point2D _p4)
    {
        return IsTriangleWithinRectangle(_rectangle.Left, _rectangle.Bottom, _rectangle.Right, _rectangle.Top, _p1.X, _p1.Y, _p2.X, _p2.Y, _p3.X, _p3.Y, _p4.X, _p4.Y);
    }

    /// <summary>
    /// Tests the circle's axis-aligned bounding square as a segment from (cx - r, cy - r) to (cx +
    /// r, cy + r); with inclusive edges, a circle touching the rectangle still passes. Example: the
    /// rectangle (0,0)-(10,10) with centre (5,5) and radius 5 gives the square (0,0)-(10,10), so
    /// true.
    /// </summary>
    public static bool IsCircleInRectangle (double _x1, double _y1, double _x2, double _y2, double _cx, double _cy, double _radius)
    {
        return IsSegmentWithinRectangle(_x1, _y1, _x2, _y2, _cx - _radius, _cy - _radius, _cx + _radius, _cy + _radius);
    }

    public static bool IsCircleInRectanglePoints (in Point2D _corner1, in Point2D _corner2, in Point2D _center, double _radius)
    {
        return IsCircleInRectangle(_corner1.X, _corner1.Y, _corner2.X, _corner2.Y, _center.X, _center.Y, _radius);
    }

    public static bool IsCircleInBounds (in RectangleD _rectangle, in Point2D _center, double _radius)
    {
        return IsCircleInRectangle(_rectangle.Left, _rectangle.Bottom, _rectangle.Right, _rectangle.Top, _center.X, _center.Y, _radius);
    }

    /// <summary>
    /// Enumerable.All stops at the first point outside and returns true for an empty collection.
    /// </summary>
    public static bool AreAllInBounds (RectangleD _rectangle, ICollection<Point2D> _points)
    {
        return _points.All(point => IsPointInBounds(_rectangle, point));
    }

    /// <summary>
    /// True when the radius minus (centre distance plus _otherRadius) is at least 0 within Epsilon,
    /// which means the circle of _otherRadius around p fits inside the circle around c, touching
    /// allowed. Example: c (0,0), radius 5, p (2,0) and other radius 3 give 5 - (2 + 3) = 0, so
    /// true.
    /// </summary>
    public static bool IsDistanceEqualToRadius (double _cx, double _cy, double _radius, double _px, double _py, double _otherRadius)
    {
        return IsGreaterOrEqual(_radius - (GeometryMath.Distance2D(_cx, _cy, _px, _py) + _otherRadius), 0d);
    }

    public static bool IsDistanceEqualToRadiusPoints (in Point2D _center, double _radius, in Point2D _point, double _otherRadius)
    {
        return IsDistanceEqualToRadius(_center.X, _center.Y, _radius, _point.X, _point.Y, _otherRadius);
    }
}

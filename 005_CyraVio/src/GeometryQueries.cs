/*
 * Tests closeness and intersection among 3D segments, lines, triangles, planes and axis-aligned
 * boxes, with no shared state between calls. Each method that takes raw coordinates has wrappers
 * that take Point3D values or Box3D values. A Box3D's Min and Max are passed in as the two
 * endpoints of a segment. The segment distance test hands its work to PlanarGeometry. The midpoint
 * methods solve for the closest parameters s and t themselves, check the gap against the
 * tolerance, and return either the midpoint of the two closest points or NaN.
 */
using System;
using CyraVio;

public static class GeometryQueries
{
    /// <summary>
    /// The first six values are one endpoint pair and the last six are the other, in the order that
    /// PlanarGeometry.SquaredDistanceBetweenSegments3D receives them.
    /// </summary>
    public static bool IsDistanceBelowTolerance(double x1, double y1, double z1, double x2, double y2, double z2, double x3, double y3, double z3, double x4, double y4, double z4, double tolerance = 1E-09)
    {
        // The result is a squared distance, so its square root is taken before it is compared
        // with the tolerance.
        double distance = Math.Sqrt(PlanarGeometry.SquaredDistanceBetweenSegments3D(x1, y1, z1, x2, y2, z2, x3, y3, z3, x4, y4, z4));
        if (distance < tolerance)
        {
            return true;
        }
        // Also accepts a distance that equals the tolerance within 1E-09, so a value just
        // above the tolerance by rounding still counts as below.
        return GeometryMath.AlmostEqualWithin(distance, tolerance, 1E-09);
    }

    public static bool IsPointDistanceBelowTolerance(in Point3D start1, in Point3D end1, in Point3D start2, in Point3D end2, double tolerance = 1E-09)
    {
        return GeometryQueries.IsDistanceBelowTolerance(start1.X, start1.Y, start1.Z, end1.X, end1.Y, end1.Z, start2.X, start2.Y, start2.Z, end2.X, end2.Y, end2.Z, tolerance);
    }

    /// <summary>
    /// The two corners of each box act as the ends of a segment, so this measures the distance
    /// between the boxes' Min-to-Max diagonals, not between the box volumes.
    /// </summary>
    public static bool IsSegmentDistanceBelowTolerance(Box3D first, Box3D second, double tolerance = 1E-09)
    {
        return GeometryQueries.IsDistanceBelowTolerance(first.Min.X, first.Min.Y, first.Min.Z, first.Max.X, first.Max.Y, first.Max.Z, second.Min.X, second.Min.Y, second.Min.Z, second.Max.X, second.Max.Y, second.Max.Z, tolerance);
    }

    /// <summary>
    /// Points on the first segment are P1 + s·dirA and points on the second are P3 + t·dirB, with s
    /// and t clamped to [0,1]. Each parameter is kept as a numerator and a denominator until the
    /// end, so clamping needs no division. Example: (0,0,0)-(2,0,0) against (1,-1,0)-(1,1,0) gives
    /// dotAA 4, dotAB 0, dotBB 4, dotAW -2 and dotBW 2. The denominator is 16 and both numerators
    /// are 8, so s = t = 0.5, the gap is 0 and the midpoint is (1,0,0).
    /// </summary>
    public static bool TryGetClosestSegmentMidpoint(double x1, double y1, double z1, double x2, double y2, double z2, double x3, double y3, double z3, double x4, double y4, double z4, out double midX, out double midY, out double midZ, double tolerance = 1E-09)
    {
        double dirAX = x2 - x1;
        double dirAY = y2 - y1;
        double dirAZ = z2 - z1;
        double dirBX = x4 - x3;
        double dirBY = y4 - y3;
        double dirBZ = z4 - z3;
        double offsetX = x1 - x3;
        double offsetY = y1 - y3;
        double offsetZ = z1 - z3;
        double dotAA = dirAX * dirAX + dirAY * dirAY + dirAZ * dirAZ;
        double dotAB = dirAX * dirBX + dirAY * dirBY + dirAZ * dirBZ;
        double dotBB = dirBX * dirBX + dirBY * dirBY + dirBZ * dirBZ;
        double dotAW = dirAX * offsetX + dirAY * offsetY + dirAZ * offsetZ;
        double dotBW = dirBX * offsetX + dirBY * offsetY + dirBZ * offsetZ;
        double denominator = dotAA * dotBB - dotAB * dotAB;
        double sDenominator = denominator;
        double tDenominator = denominator;
        double sNumerator;
        double tNumerator;
        // The segments are parallel or one has zero length, so s is fixed at 0 and t projects P1
        // onto the second segment: t = (dirB·w)/(dirB·dirB), where w = P1 − P3.
        if (GeometryMath.IsZero(denominator))
        {
            sNumerator = 0.0;
            sDenominator = 1.0;
            tNumerator = dotBW;
            tDenominator = dotBB;
        }
        else
        {
            // These are the unclamped solutions of the 2×2 system for the two mutually closest
            // points, both still over the same denominator.
            sNumerator = dotAB * dotBW - dotBB * dotAW;
            tNumerator = dotAA * dotBW - dotAB * dotAW;
            // If s falls below 0, the first segment's start is used, and t is recomputed as the
            // projection of P1 onto the second segment.
            if (sNumerator < 0.0)
            {
                sNumerator = 0.0;
                tNumerator = dotBW;
                tDenominator = dotBB;
            }
            else if (sNumerator > sDenominator)
            {
                sNumerator = sDenominator;
                tNumerator = dotBW + dotAB;
                tDenominator = dotBB;
            }
        }
        // If t falls below 0, P3 is projected onto the first segment and the result is clamped.
        // Setting sNumerator to sDenominator gives s = 1 whichever denominator is in effect at
        // that point.
        if (tNumerator < 0.0)
        {
            tNumerator = 0.0;
            if (-dotAW < 0.0)
            {
                sNumerator = 0.0;
            }
            else if (-dotAW > dotAA)
            {
                sNumerator = sDenominator;
            }
            else
            {
                sNumerator = -dotAW;
                sDenominator = dotAA;
            }
        }
        else if (tNumerator > tDenominator)
        {
            tNumerator = tDenominator;
            if (-dotAW + dotAB < 0.0)
            {
                sNumerator = 0.0;
            }
            else if (-dotAW + dotAB > dotAA)
            {
                sNumerator = sDenominator;
            }
            else
            {
                sNumerator = -dotAW + dotAB;
                sDenominator = dotAA;
            }
        }
        double s;
        // A numerator that GeometryMath.IsZero accepts gives a parameter of 0 without any
        // division. A near-zero numerator over a near-zero denominator therefore cannot turn into
        // NaN.
        if (GeometryMath.IsZero(sNumerator))
        {
            s = 0.0;
        }
        else
        {
            s = sNumerator / sDenominator;
        }
        double t;
        if (GeometryMath.IsZero(tNumerator))
        {
            t = 0.0;
        }
        else
        {
            t = tNumerator / tDenominator;
        }
        // The gap is the vector from the closest point on the second segment to the closest point
        // on the first.
        double gapX = offsetX + s * dirAX - t * dirBX;
        double gapY = offsetY + s * dirAY - t * dirBY;
        double gapZ = offsetZ + s * dirAZ - t * dirBZ;
        // Comparing squared lengths avoids a square root. Because the test is negated, a NaN gap
        // also takes the failure path.
        if (!(gapX * gapX + gapY * gapY + gapZ * gapZ <= tolerance * tolerance))
        {
            midX = Double.NaN;
            midY = Double.NaN;
            midZ = Double.NaN;
            return false;
        }
        // Each coordinate is the average of the two closest points, P1 + s·dirA and P3 + t·dirB.
        midX = (x1 + s * dirAX + (x3 + t * dirBX)) * 0.5;
        midY = (y1 + s * dirAY + (y3 + t * dirBY)) * 0.5;
        midZ = (z1 + s * dirAZ + (z3 + t * dirBZ)) * 0.5;
        return true;
    }

    public static bool TryGetClosestSegmentMidpointPoint(in Point3D start1, in Point3D end1, in Point3D start2, in Point3D end2, ref Point3D midpoint, double tolerance = 1E-09)
    {
        return GeometryQueries.TryGetClosestSegmentMidpoint(start1.X, start1.Y, start1.Z, end1.X, end1.Y, end1.Z, start2.X, start2.Y, start2.Z, end2.X, end2.Y, end2.Z, out midpoint.X, out midpoint.Y, out midpoint.Z, tolerance);
    }

    public static bool TryGetClosestSegmentMidpointOfSegments(Box3D first, Box3D second, ref Point3D midpoint, double tolerance = 1E-09)
    {
        return GeometryQueries.TryGetClosestSegmentMidpoint(first.Min.X, first.Min.Y, first.Min.Z, first.Max.X, first.Max.Y, first.Max.Z, second.Min.X, second.Min.Y, second.Min.Z, second.Max.X, second.Max.Y, second.Max.Z, out midpoint.X, out midpoint.Y, out midpoint.Z, tolerance);
    }

    /// <summary>
    /// Uses the same setup as the segment version, but s and t are never clamped. The inputs are
    /// treated as infinite lines through the given points, and the closest points may lie outside
    /// either pair.
    /// </summary>
    public static bool TryGetClosestLinesMidpoint(double x1, double y1, double z1, double x2, double y2, double z2, double x3, double y3, double z3, double x4, double y4, double z4, out double midX, out double midY, out double midZ, double tolerance = 1E-09)
    {
        double dirAX = x2 - x1;
        double dirAY = y2 - y1;
        double dirAZ = z2 - z1;
        double dirBX = x4 - x3;
        double dirBY = y4 - y3;
        double dirBZ = z4 - z3;
        double offsetX = x1 - x3;
        double offsetY = y1 - y3;
        double offsetZ = z1 - z3;
        double dotAA = dirAX * dirAX + dirAY * dirAY + dirAZ * dirAZ;
        double dotAB = dirAX * dirBX + dirAY * dirBY + dirAZ * dirBZ;
        double dotBB = dirBX * dirBX + dirBY * dirBY + dirBZ * dirBZ;
        double dotAW = dirAX * offsetX + dirAY * offsetY + dirAZ * offsetZ;
        double dotBW = dirBX * offsetX + dirBY * offsetY + dirBZ * offsetZ;
        double denominator = dotAA * dotBB - dotAB * dotAB;
        double s;
        double t;
        // For parallel lines any t that projects P1 works. When dirA = k·dirB, dotAW/dotAB and
        // dotBW/dotBB are equal, so the code divides by whichever of dotAB and dotBB is larger.
        // Example: dirA (2,0,0) and dirB (1,0,0) give dotAB 2 and dotBB 1, so dotAW/2 is used.
        if (GeometryMath.IsZero(denominator))
        {
            s = 0.0;
            if (dotAB > dotBB)
            {
                t = dotAW / dotAB;
            }
            else
            {
                t = dotBW / dotBB;
            }
        }
        else
        {
            // This is the closed-form solution of the 2×2 system for the mutually closest points
            // on the two lines.
            s = (dotAB * dotBW - dotBB * dotAW) / denominator;
            t = (dotAA * dotBW - dotAB * dotAW) / denominator;
        }
        double gapX = offsetX + s * dirAX - t * dirBX;
        double gapY = offsetY + s * dirAY - t * dirBY;
        double gapZ = offsetZ + s * dirAZ - t * dirBZ;
        // The result is accepted only if the lines pass within the tolerance of each other. NaN
        // parameters from a degenerate input also fail here.
        if (!(gapX * gapX + gapY * gapY + gapZ * gapZ <= tolerance * tolerance))
        {
            midX = Double.NaN;
            midY = Double.NaN;
            midZ = Double.NaN;
            return false;
        }
        midX = (x1 + s * dirAX + (x3 + t * dirBX)) * 0.5;
        midY = (y1 + s * dirAY + (y3 + t * dirBY)) * 0.5;
        midZ = (z1 + s * dirAZ + (z3 + t * dirBZ)) * 0.5;
        return true;
    }

    public static bool TryGetClosestLinesMidpointPoint(in Point3D start1, in Point3D end1, in Point3D start2, in Point3D end2, ref Point3D midpoint, double tolerance = 1E-09)
    {
        return GeometryQueries.TryGetClosestLinesMidpoint(start1.X, start1.Y, start1.Z, end1.X, end1.Y, end1.Z, start2.X, start2.Y, start2.Z, end2.X, end2.Y, end2.Z, out midpoint.X, out midpoint.Y, out midpoint.Z, tolerance);
    }

    public static bool TryGetClosestLinesMidpointOfSegments(Box3D first, Box3D second, ref Point3D midpoint, double tolerance = 1E-09)
    {
        return GeometryQueries.TryGetClosestLinesMidpoint(first.Min.X, first.Min.Y, first.Min.Z, first.Max.X, first.Max.Y, first.Max.Z, second.Min.X, second.Min.Y, second.Min.Z, second.Max.X, second.Max.Y, second.Max.Z, out midpoint.X, out midpoint.Y, out midpoint.Z, tolerance);
    }

    /// <summary>
    /// Computes scaled barycentric weights u and v, for vertices b and c, over a determinant that
    /// has been made positive. The hit test is u ≥ 0, v ≥ 0 and u + v ≤ determinant, with near-zero
    /// weights counting as on an edge. No distance along the direction is computed. The test
    /// therefore covers the whole line through start and end, on either side of start.
    /// </summary>
    public static bool IsRayIntersectingTriangle(in Point3D start, in Point3D end, in Point3D a, in Point3D b, in Point3D c)
    {
        Point3D toStart = start - a;
        Point3D direction = end - start;
        Point3D edge1 = b - a;
        Point3D edge2 = c - a;
        Point3D normal = Point3D.Cross(edge1, edge2);
        double determinant = Point3D.Dot(ref normal, ref direction);
        double sign;
        // A zero determinant means the direction lies in the triangle's plane or the triangle has
        // no area, and either case is reported as no hit. Otherwise the sign is folded into u and
        // v so one set of comparisons works for both facing directions.
        if (determinant > 0.0)
        {
            sign = 1.0;
        }
        else if (determinant < 0.0)
        {
            sign = -1.0;
            determinant = -determinant;
        }
        else
        {
            return false;
        }
        Point3D cross = Point3D.Cross(toStart, edge2);
        double u = sign * Point3D.Dot(ref direction, ref cross);
        if (!(u > 0.0) && !GeometryMath.IsZero(u))
        {
            return false;
        }
        cross = Point3D.Cross(edge1, toStart);
        double v = sign * Point3D.Dot(ref direction, ref cross);
        if (!(v > 0.0) && !GeometryMath.IsZero(v))
        {
            return false;
        }
        return u + v <= determinant;
    }

    public static bool IsSegmentIntersectingTriangle(Box3D segment, in Point3D a, in Point3D b, in Point3D c)
    {
        return GeometryQueries.IsRayIntersectingTriangle(in segment.Min, in segment.Max, in a, in b, in c);
    }

    /// <summary>
    /// The plane is the one through p1, p2 and p3. factor is not limited to [0,1], so the point may
    /// lie beyond either end. Example: start (0,0,1), end (0,0,2) and the plane z = 0 give a factor
    /// of −1 and an intersection of (0,0,0). When the line is parallel to the plane, intersection
    /// is left unchanged.
    /// </summary>
    public static bool TryGetRayPlaneIntersection(in Point3D start, in Point3D end, in Point3D p1, in Point3D p2, in Point3D p3, ref Point3D intersection)
    {
        Point3D direction = end - start;
        Point3D normal = Point3D.Cross(p2 - p1, p3 - p1);
        double denominator = Point3D.Dot(ref normal, ref direction);
        if (GeometryMath.IsZero(denominator))
        {
            return false;
        }
        Point3D toStart = start - p1;
        double factor = -Point3D.Dot(ref normal, ref toStart) / denominator;
        intersection = start + direction * factor;
        return true;
    }

    public static bool TryGetSegmentPlaneIntersection(Box3D segment, in Point3D p1, in Point3D p2, in Point3D p3, ref Point3D intersection)
    {
        return GeometryQueries.TryGetRayPlaneIntersection(in segment.Min, in segment.Max, in p1, in p2, in p3, ref intersection);
    }

    /// <summary>
    /// The intervals are closed on every axis, so boxes that only touch still overlap. For example,
    /// x ranges [0,1] and [1,2] pass because 1 ≤ 1 and 1 ≥ 1. Each min is expected to be no greater
    /// than its max.
    /// </summary>
    public static bool AreBoxesOverlapping(double minX1, double minY1, double minZ1, double maxX1, double maxY1, double maxZ1, double minX2, double minY2, double minZ2, double maxX2, double maxY2, double maxZ2)
    {
        return minX1 <= maxX2 && maxX1 >= minX2 && minY1 <= maxY2 && maxY1 >= minY2 && minZ1 <= maxZ2 && maxZ1 >= minZ2;
    }

    public static bool AreBoxCornersOverlapping(in Point3D min1, in Point3D max1, in Point3D min2, in Point3D max2)
    {
        return GeometryQueries.AreBoxesOverlapping(min1.X, min1.Y, min1.Z, max1.X, max1.Y, max1.Z, min2.X, min2.Y, min2.Z, max2.X, max2.Y, max2.Z);
    }
}

/*
 * Maintains a triangle mesh under point insertion, vertex removal and forced edges, using darts
 * (oriented edge handles moved by Flip, RotateNext and RotatePrev) and the shared Mesh for the
 * actual splits, merges and flips. A point is first located by a walk or a locator, then its
 * triangle is split and the surrounding edges are legalized by recursive flips. A forced edge
 * between two vertices is made by collecting every edge that crosses the segment and flipping them
 * away one by one. Edges whose IsSelected flag is set are never flipped, and a segment that would
 * cross one is refused. All geometry reduces to orientation, dot and cross products on double
 * coordinates.
 */
using System;
using System.Collections.Generic;
using System.Linq;

class ConstrainedTriangulator
{
    /// <summary>
    /// The mesh every split, merge and flip is applied to; the class holds no other state, so all
    /// the static helpers work only through darts.
    /// </summary>
    private readonly Mesh mesh;

    internal ConstrainedTriangulator(Mesh g)
    {
        mesh = g;
    }

    /// <summary>
    /// Moves dart onto the triangle holding point and returns false if it cannot be reached or the
    /// final containment test fails. If point is a TriangleLocator, its own LocateFaceSimplest does
    /// the search; otherwise WalkToPoint walks the mesh. IsInsideTriangle then confirms the result.
    /// </summary>
    internal static bool TryLocateEdge(ref Dart dart, Point2 point)
    {
        var locator = (object)point as TriangleLocator;
        var hasLocator = (locator != null);
        if (hasLocator)
        {
            var located = locator.LocateFaceSimplest(ref dart);
            if (!located)
            {
                return false;
            }
        }
        else
        {
            var walked = WalkToPoint(ref dart, point);
            if (!walked)
            {
                return false;
            }
        }
        var inside = IsInsideTriangle(point, dart);
        if (!inside)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Inserts point by splitting its located triangle into three, then legalizes the outer edge of
    /// each new triangle unless it is a boundary edge. Returns false, with the mesh untouched, if
    /// the point cannot be located.
    /// </summary>
    internal bool InsertSegment(ref Dart dart, Point2 point)
    {
        if (!TryLocateEdge(ref dart, point))
        {
            return false;
        }
        // SplitTriangle returns a new edge incident to the inserted point; the dart is re-aimed at
        // it in reversed orientation so the rotations below start from that vertex.
        var newEdge = mesh.SplitTriangle(dart.Edge, point);
        dart.Edge = newEdge;
        dart.Reversed = true;
        // Each of first, second and third is steered by its own rotation sequence onto one side of
        // the split triangle opposite the new point, which are the only edges the split can make
        // illegal.
        var first = dart;
        first.RotatePrev();
        first.RotateNext();
        first.RotatePrev();
        first.Flip();
        first.RotateNext();
        var second = dart;
        second.RotateNext();
        second.Flip();
        second.RotateNext();
        var third = dart;
        third.RotatePrev();
        // The caller's dart is left based on third before third is moved on, and gets one more
        // RotatePrev at the end, so it is returned at a fixed position relative to the new vertex.
        dart = third;
        third.Flip();
        third.RotateNext();
        var firstOnBoundary = IsBoundary(first);
        if (!firstOnBoundary)
        {
            first.RotatePrev();
            Legalize(ref first);
        }
        var secondOnBoundary = IsBoundary(second);
        if (!secondOnBoundary)
        {
            second.RotatePrev();
            Legalize(ref second);
        }
        var thirdOnBoundary = IsBoundary(third);
        if (!thirdOnBoundary)
        {
            third.RotatePrev();
            Legalize(ref third);
        }
        dart.RotatePrev();
        return true;
    }

    /// <summary>
    /// Removes the vertex at dart's origin unless its fan reaches the boundary, in which case
    /// nothing changes.
    /// </summary>
    internal void FixEdge(ref Dart dart)
    {
        var touchesBoundary = TouchesBoundary(dart);
        if (touchesBoundary)
        {
            return;
        }
        RemoveVertex(ref dart);
    }

    /// <summary>
    /// Returns the dart that ends up joining the vertices of start and end after every crossing
    /// edge has been flipped away, or null when a selected edge lies across the path. With
    /// legalize, every recovered edge except the last one is made Delaunay again. For example, with
    /// four crossed edges, indices 0 to 2 are legalized and crossed[3], the edge joining the
    /// endpoints, is returned unchanged.
    /// </summary>
    internal Dart? FindCrossingEdge(ref Dart start, ref Dart end, bool legalize)
    {
        var crossed = new List<Dart>();
        var current = CollectCrossings(start, end, crossed);
        var hitsLockedEdge = crossed.Exists(d => d.Edge.IsSelected);
        if (hitsLockedEdge)
        {
            return null;
        }
        // When the crossing walk stops at a vertex that is not a neighbour of end, the segment
        // passes through that vertex, so the remainder from current to end is handled by a
        // recursive call.
        var adjacent = IsAdjacent(current, end);
        if (!adjacent)
        {
            FindCrossingEdge(ref current, ref end, legalize);
        }
        if (crossed.Count > 0)
        {
            RestoreCrossings(start, current, crossed);
        }
        if (crossed.Count == 0)
        {
            return new Dart?(current);
        }
        var count = crossed.Count;
        if (legalize)
        {
            count--;
            LegalizeRange(crossed, count);
        }
        count = crossed.Count - 1;
        return new Dart?(crossed[count]);
    }

    /// <summary>
    /// Walks the edges of the current triangle, using Orient to test the point against each one.
    /// While it lies on the non-negative side, the dart moves to the next edge, and reaching stop
    /// again means all three tests passed. Otherwise the walk steps across the failing edge into
    /// the neighbouring triangle and resets stop. It returns false when that edge has no Previous,
    /// which is the code's boundary test.
    /// </summary>
    private static bool WalkToPoint(ref Dart dart, Point2 point)
    {
        var stop = dart;
        while (true)
        {
            var other = dart;
            other.Flip();
            if (Orient(dart.Target, other.Target, point) >= 0.0)
            {
                dart.Flip();
                dart.RotateNext();
                if (dart == stop)
                {
                    return true;
                }
            }
            else
            {
                if (dart.Edge.Previous == null)
                {
                    return false;
                }
                dart.RotatePrev();
                stop = dart;
                stop.Flip();
                dart.RotateNext();
            }
        }
    }

    /// <summary>
    /// Containment with ties counted as inside. Any negative edge cross product rejects the point,
    /// and any non-zero one, once all three are non-negative, accepts it. When all three are zero
    /// the triangle is degenerate, so the point is accepted if it lies within the extent of any
    /// side. For example, on side (0,0)-(2,0) the point (1,0) gives dot 2 from each end.
    /// </summary>
    private static bool IsInsideTriangle(Point2 point, Dart dart)
    {
        var first = CrossToPoint(dart, point);
        if (first < 0.0)
        {
            return false;
        }
        dart.Flip();
        dart.RotateNext();
        var second = CrossToPoint(dart, point);
        if (second < 0.0)
        {
            return false;
        }
        dart.Flip();
        dart.RotateNext();
        var third = CrossToPoint(dart, point);
        if (third < 0.0)
        {
            return false;
        }
        // At least one strictly positive cross product means a real triangle with the point inside
        // or on an edge.
        if (first != 0.0 || second != 0.0 || third != 0.0)
        {
            return true;
        }
        // From here every cross product is zero; DotToPoint is taken from both ends of each side,
        // and the point lies within that side's span only when both are non-negative and not both
        // zero.
        var side = dart;
        var fromStart = DotToPoint(side, point);
        side.Flip();
        var fromEnd = DotToPoint(side, point);
        if (fromStart >= 0.0 && fromEnd >= 0.0)
        {
            if (fromStart != 0.0 || fromEnd != 0.0)
            {
                return true;
            }
        }
        side = dart;
        side.Flip();
        side.RotateNext();
        fromStart = DotToPoint(side, point);
        side.Flip();
        fromEnd = DotToPoint(side, point);
        if (fromStart >= 0.0 && fromEnd >= 0.0)
        {
            if (fromStart != 0.0 || fromEnd != 0.0)
            {
                return true;
            }
        }
        side = dart;
        side.RotateNext();
        fromStart = DotToPoint(side, point);
        side.Flip();
        fromEnd = DotToPoint(side, point);
        if (fromStart >= 0.0 && fromEnd >= 0.0)
        {
            if (fromStart != 0.0 || fromEnd != 0.0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// IsBoundary is true only when Edge.Previous is null; every boundary check in this class goes
    /// through this test.
    /// </summary>
    private static bool IsBoundary(Dart dart)
    {
        return dart.Edge.Previous == null;
    }

    /// <summary>
    /// Steps around dart's vertex and reports a boundary as soon as a RotatePrev leaves the dart
    /// where it was. If it comes back to the starting dart without that happening, the fan is
    /// closed.
    /// </summary>
    private static bool TouchesBoundary(Dart dart)
    {
        var current = dart;
        do
        {
            current.RotateNext();
            var before = current;
            current.RotatePrev();
            if (current == before)
            {
                return true;
            }
        }
        while (current != dart);
        return false;
    }

    /// <summary>
    /// True when both angles at the ends of dart, each between dart and its neighbouring edge, turn
    /// strictly left. With allowCollinear, a straight angle (cross product zero) also passes.
    /// Boundary darts are never convex corners.
    /// </summary>
    private static bool IsConvexCorner(Dart dart, bool allowCollinear)
    {
        var onBoundary = IsBoundary(dart);
        if (onBoundary)
        {
            return false;
        }
        var incoming = dart;
        incoming.RotatePrev();
        incoming.RotateNext();
        var outgoing = dart;
        outgoing.RotateNext();
        if (allowCollinear)
        {
            if (CrossDirections(incoming, outgoing) < 0.0)
            {
                return false;
            }
        }
        else if (CrossDirections(incoming, outgoing) <= 0.0)
        {
            return false;
        }
        incoming = dart;
        incoming.Flip();
        outgoing = incoming;
        incoming.RotateNext();
        outgoing.RotatePrev();
        outgoing.RotateNext();
        if (allowCollinear)
        {
            if (CrossDirections(incoming, outgoing) < 0.0)
            {
                return false;
            }
        }
        else if (CrossDirections(incoming, outgoing) <= 0.0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Counts the edges around the vertex. A closed fan returns the number of steps taken to get
    /// back to dart. An open fan adds one at the first boundary hit and restarts from dart in the
    /// other direction, then returns at the second hit.
    /// </summary>
    private static int CountNeighbours(Dart dart)
    {
        var current = dart;
        var count = 0;
        var wrapped = false;
        do
        {
            current.RotateNext();
            count++;
            var before = current;
            current.RotatePrev();
            if (current == before)
            {
                if (wrapped)
                {
                    return count;
                }
                wrapped = true;
                count++;
                current = dart;
                current.RotatePrev();
            }
        }
        while (current != dart);
        return count;
    }

    /// <summary>
    /// Searches the fan around dart's vertex for target. On an open fan the search starts at one
    /// boundary end and stops at the other, so it never needs to wrap past the boundary.
    /// </summary>
    private static bool IsAdjacent(Dart target, Dart dart)
    {
        var current = dart;
        var stop = dart;
        var touchesBoundary = TouchesBoundary(current);
        if (touchesBoundary)
        {
            RotateToBoundary(ref current);
            stop.RotateNext();
            RotateToBoundary(ref stop);
        }
        do
        {
            if (current == target)
            {
                return true;
            }
            current.RotateNext();
            if (current == target)
            {
                return true;
            }
            current.RotatePrev();
        }
        while (current != stop);
        return false;
    }

    /// <summary>
    /// Precondition: the fan must touch the boundary, or the loop never ends. It rotates until a
    /// RotatePrev no longer moves the dart.
    /// </summary>
    private static void RotateToBoundary(ref Dart dart)
    {
        Dart before;
        do
        {
            dart.RotateNext();
            before = dart;
            dart.RotatePrev();
        }
        while (dart != before);
    }

    /// <summary>
    /// Angle-sum swap test on the quad around dart. The expression leftCross*rightDot +
    /// leftDot*rightCross has the sign of sin(α+β) for the two opposite angles, so a negative value
    /// means their sum exceeds 180 degrees and the edge should flip. Two right or acute angles
    /// never flip, and two obtuse ones always do. With checkReverse, the flip is refused when the
    /// other diagonal would fail the same test, which stops two diagonals from flipping back and
    /// forth.
    /// </summary>
    private static bool ShouldFlip(Dart dart, bool checkReverse)
    {
        var onBoundary = IsBoundary(dart);
        if (onBoundary)
        {
            return false;
        }
        var leftOut = dart;
        leftOut.RotateNext();
        leftOut.Flip();
        var leftIn = leftOut;
        leftIn.RotateNext();
        var rightIn = dart;
        rightIn.RotatePrev();
        rightIn.RotateNext();
        rightIn.Flip();
        var rightOut = rightIn;
        rightOut.RotateNext();
        var leftDot = DotDirections(leftOut, leftIn);
        var rightDot = DotDirections(rightOut, rightIn);
        if (leftDot >= 0.0 && rightDot >= 0.0)
        {
            return false;
        }
        if (leftDot < 0.0 && rightDot < 0.0)
        {
            return true;
        }
        var leftCross = CrossDirections(leftOut, leftIn);
        var rightCross = CrossDirections(rightOut, rightIn);
        if (leftCross * rightDot + leftDot * rightCross >= 0.0)
        {
            return false;
        }
        if (!checkReverse)
        {
            return true;
        }
        leftOut.Flip();
        leftIn.Flip();
        rightOut.Flip();
        rightIn.Flip();
        leftDot = DotDirections(rightIn, leftOut);
        rightDot = DotDirections(leftIn, rightOut);
        var reverseCross = CrossDirections(rightIn, leftOut);
        rightCross = CrossDirections(leftIn, rightOut);
        if (reverseCross * rightDot + leftDot * rightCross < 0.0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Walks from the vertex of start toward the vertex of end and adds each edge the segment
    /// crosses to crossed. When the segment passes exactly through a vertex (orientation zero), it
    /// returns a dart at that vertex. When it reaches the wedge found around end, it returns end.
    /// </summary>
    private static Dart CollectCrossings(Dart start, Dart end, List<Dart> crossed)
    {
        var first = FindStartingEdge(start, end);
        var last = FindStartingEdge(end, start);
        var current = first;
        current.Flip();
        current.RotatePrev();
        if (current == last)
        {
            return current;
        }
        last.RotateNext();
        current = first;
        current.Flip();
        current.RotateNext();
        var side = OrientDarts(ref start, ref current, ref end);
        if (side == 0.0)
        {
            return current;
        }
        crossed.Add(current);
        while (true)
        {
            current.RotatePrev();
            current.RotateNext();
            var opposite = current;
            opposite.Flip();
            // Reaching last means the next triangle is the one at end's vertex, so every crossing
            // has been collected.
            if (opposite == last)
            {
                return end;
            }
            side = OrientDarts(ref start, ref opposite, ref end);
            if (side == 0.0)
            {
                opposite.RotateNext();
                return opposite;
            }
            // The sign of the opposite vertex relative to the segment decides which of the two
            // remaining sides of the triangle the segment leaves through.
            if (side > 0.0)
            {
                opposite.RotateNext();
                current = opposite;
            }
            crossed.Add(current);
        }
    }

    /// <summary>
    /// Finds the dart in the fan around from whose wedge contains the direction to to. On an open
    /// fan the search first rotates to the boundary. An initial orientation of zero means to lies
    /// on the first edge's line, which is then split into the same-direction and opposite cases.
    /// </summary>
    private static Dart FindStartingEdge(Dart from, Dart to)
    {
        var current = from;
        var touchesBoundary = TouchesBoundary(current);
        if (touchesBoundary)
        {
            current.RotateNext();
            RotateToBoundary(ref current);
        }
        var other = current;
        other.Flip();
        var positive = true;
        var side = OrientDarts(ref current, ref other, ref to);
        if (side == 0.0)
        {
            other.RotateNext();
            other.Flip();
            if (OrientDarts(ref from, ref to, ref other) > 0.0)
            {
                return current;
            }
            current.RotateNext();
            current.RotatePrev();
        }
        else if (side < 0.0)
        {
            current.RotateNext();
            positive = false;
        }
        var probe = current;
        while (true)
        {
            probe.RotateNext();
            other = probe;
            other.Flip();
            var turn = OrientDarts(ref from, ref other, ref to);
            // The sign of turn flips once the probe passes the direction to to; which of current
            // and probe is returned depends on the side the search started on.
            if (positive && turn < 0.0)
            {
                return current;
            }
            if (!positive && turn > 0.0)
            {
                return probe;
            }
            if (turn == 0.0)
            {
                if (positive)
                {
                    probe.RotatePrev();
                }
                return probe;
            }
            probe.RotatePrev();
            current = probe;
        }
    }

    /// <summary>
    /// True only when first and second lie strictly on opposite sides of the line through start and
    /// end. For example, sides +1 and -2 give true, while 0 and -2 give false.
    /// </summary>
    private static bool Straddles(Dart start, Dart end, Dart first, Dart second)
    {
        var firstSide = OrientDarts(ref start, ref first, ref end);
        var secondSide = OrientDarts(ref start, ref second, ref end);
        if (firstSide <= 0.0 && secondSide <= 0.0)
        {
            return false;
        }
        if (firstSide >= 0.0 && secondSide >= 0.0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// True when dart joins the vertices of start and end in either direction.
    /// </summary>
    private static bool ConnectsEndpoints(Dart dart, Dart start, Dart end)
    {
        var twin = dart;
        twin.Flip();
        if (IsAdjacent(start, dart) && IsAdjacent(end, twin))
        {
            return true;
        }
        if (IsAdjacent(start, twin) && IsAdjacent(end, dart))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Dot product of the two darts' direction vectors, each taken from a dart's X,Y to its flipped
    /// twin's X,Y.
    /// </summary>
    private static double DotDirections(Dart first, Dart second)
    {
        var firstEnd = first;
        firstEnd.Flip();
        var secondEnd = second;
        secondEnd.Flip();
        return Dot(firstEnd.X - first.X, firstEnd.Y - first.Y, secondEnd.X - second.X, secondEnd.Y - second.Y);
    }

    private static double DotToPoint(Dart dart, Point2 point)
    {
        var end = dart;
        end.Flip();
        return Dot(end.X - dart.X, end.Y - dart.Y, point.TmX - dart.X, point.TmY - dart.Y);
    }

    private static double CrossDirections(Dart first, Dart second)
    {
        var firstEnd = first;
        firstEnd.Flip();
        var secondEnd = second;
        secondEnd.Flip();
        return Cross(firstEnd.X - first.X, firstEnd.Y - first.Y, secondEnd.X - second.X, secondEnd.Y - second.Y);
    }

    private static double CrossToPoint(Dart dart, Point2 point)
    {
        var end = dart;
        end.Flip();
        return Cross(end.X - dart.X, end.Y - dart.Y, point.TmX - dart.X, point.TmY - dart.Y);
    }

    /// <summary>
    /// Twice the signed area of a, b, c; positive when they turn counterclockwise. For example,
    /// (0,0), (1,0), (0,1) give 1.
    /// </summary>
    private static double Orient(Point2 a, Point2 b, Point2 c)
    {
        return (a.TmX - c.TmX) * (b.TmY - c.TmY) - (a.TmY - c.TmY) * (b.TmX - c.TmX);
    }

    /// <summary>
    /// Same determinant as Orient, taken on the darts' X,Y instead of the points' TmX,TmY.
    /// </summary>
    private static double OrientDarts(ref Dart a, ref Dart b, ref Dart c)
    {
        return (a.X - c.X) * (b.Y - c.Y) - (a.Y - c.Y) * (b.X - c.X);
    }

    private static double Dot(double ax, double ay, double bx, double by)
    {
        return ax * bx + ay * by;
    }

    private static double Cross(double ax, double ay, double bx, double by)
    {
        return ax * by - ay * bx;
    }

    private void LegalizeAll(List<Dart> darts)
    {
        LegalizeRange(darts, darts.Count);
    }

    /// <summary>
    /// Repeats passes over the first count darts until a whole pass makes no flip. FlipAt keeps the
    /// list entries pointing at the same edges after each flip, so later passes still test the
    /// intended edges.
    /// </summary>
    private void LegalizeRange(List<Dart> darts, int count)
    {
        var stable = false;
        while (!stable)
        {
            stable = true;
            for (var index = 0; index < count; index++)
            {
                var flip = ShouldFlip(darts[index], true);
                if (flip)
                {
                    FlipAt(index, darts);
                    stable = false;
                }
            }
        }
    }

    /// <summary>
    /// Reduces the hole around the vertex to three edges, merges the vertex out through MergeSplit,
    /// and then legalizes only the edges created on the way.
    /// </summary>
    private void RemoveVertex(ref Dart dart)
    {
        var created = new List<Dart>();
        RetriangulateHole(ref dart, created);
        mesh.MergeSplit(dart.Edge);
        LegalizeAll(created);
    }

    /// <summary>
    /// Recursive Lawson legalization. Before flipping, it records the two outer edges that the flip
    /// can make illegal, skipping either one that is a boundary edge. It then flips dart (unless
    /// selected) and recurses into the recorded edges.
    /// </summary>
    private void Legalize(ref Dart dart)
    {
        if (!ShouldFlip(dart, false))
        {
            return;
        }
        var next = dart;
        next.RotateNext();
        bool nextOnBoundary;
        if (IsBoundary(next))
        {
            nextOnBoundary = true;
        }
        else
        {
            nextOnBoundary = false;
            next.RotatePrev();
        }
        var opposite = dart;
        opposite.Flip();
        opposite.RotateNext();
        opposite.Flip();
        bool oppositeOnBoundary;
        if (IsBoundary(opposite))
        {
            oppositeOnBoundary = true;
        }
        else
        {
            oppositeOnBoundary = false;
            opposite.RotatePrev();
        }
        if (!dart.Edge.IsSelected)
        {
            mesh.FlipEdge(dart.Edge);
        }
        if (!nextOnBoundary)
        {
            Legalize(ref next);
        }
        if (!oppositeOnBoundary)
        {
            Legalize(ref opposite);
        }
    }

    /// <summary>
    /// Ear clipping around the vertex: it cycles through the fan, and each convex corner (collinear
    /// allowed) has its edge flipped off the vertex. Each flip adds one new dart to created and
    /// lowers the count, stopping at three so MergeSplit receives a triangle fan.
    /// </summary>
    private void RetriangulateHole(ref Dart dart, List<Dart> created)
    {
        var current = dart;
        var remaining = CountNeighbours(dart);
        while (remaining > 3)
        {
            var candidate = current;
            current.RotateNext();
            current.RotatePrev();
            if (!IsConvexCorner(candidate, true))
            {
                // Non-convex corners are skipped; current has already advanced, so the next corner
                // is tried instead.
                continue;
            }
            if (!candidate.Edge.IsSelected)
            {
                mesh.FlipEdge(candidate.Edge);
            }
            var added = candidate;
            added.RotatePrev();
            added.Flip();
            created.Add(added);
            remaining--;
        }
        dart = current;
    }

    /// <summary>
    /// Flips the edge at darts[index] and rewrites every list entry that referred to one of the
    /// four quad edges around it. Indices are looked up before the flip because the old dart values
    /// no longer match afterwards, and -1 means that edge was not in the list.
    /// </summary>
    private void FlipAt(int index, List<Dart> darts)
    {
        var dart = darts[index];
        var originEdge = dart;
        originEdge.RotatePrev();
        originEdge.RotateNext();
        var nextEdge = originEdge;
        nextEdge.Flip();
        nextEdge.RotateNext();
        var prevEdge = dart;
        prevEdge.Flip();
        prevEdge.RotateNext();
        var twinEdge = prevEdge;
        twinEdge.Flip();
        twinEdge.RotateNext();
        var originIndex = darts.FindIndex(d => d == originEdge);
        var nextIndex = darts.FindIndex(d => d == nextEdge);
        var prevIndex = darts.FindIndex(d => d == prevEdge);
        var twinIndex = darts.FindIndex(d => d == twinEdge);
        if (!dart.Edge.IsSelected)
        {
            mesh.FlipEdge(dart.Edge);
        }
        darts[index] = dart;
        if (originIndex != -1)
        {
            originEdge = dart;
            originEdge.RotateNext();
            originEdge.Flip();
            darts[originIndex] = originEdge;
        }
        if (nextIndex != -1)
        {
            nextEdge = dart;
            nextEdge.RotatePrev();
            nextEdge.RotateNext();
            darts[nextIndex] = nextEdge;
        }
        if (prevIndex != -1)
        {
            prevEdge = dart;
            prevEdge.RotatePrev();
            prevEdge.RotateNext();
            prevEdge.Flip();
            prevEdge.RotateNext();
            darts[prevIndex] = prevEdge;
        }
        if (twinIndex != -1)
        {
            twinEdge = dart;
            twinEdge.Flip();
            twinEdge.RotateNext();
            darts[twinIndex] = twinEdge;
        }
    }

    /// <summary>
    /// Flips crossing edges until one joins the two endpoints. A flip counts as resolving when its
    /// quad is convex, the old diagonal straddles the segment and the new one does not. Resolved
    /// edges move to the back of the list and lower remaining. If a whole pass resolves nothing,
    /// force mode then flips any convex quad so the crossings keep changing. The edge that joins
    /// the endpoints is left last in the list before returning.
    /// </summary>
    private void RestoreCrossings(Dart start, Dart end, List<Dart> crossed)
    {
        var remaining = crossed.Count;
        if (remaining == 0)
        {
            return;
        }
        var force = false;
        do
        {
            var flipped = 0;
            var index = 0;
            var visited = 1;
            while (index < crossed.Count)
            {
                var moved = false;
                if (visited > remaining)
                {
                    break;
                }
                if (IsConvexCorner(crossed[index], true))
                {
                    var after = crossed[index];
                    var before = after;
                    after.RotateNext();
                    after.Flip();
                    before.RotatePrev();
                    before.RotateNext();
                    before.Flip();
                    var twin = crossed[index];
                    twin.Flip();
                    var resolves = Straddles(start, end, crossed[index], twin) && !Straddles(start, end, after, before);
                    if (resolves || force)
                    {
                        var touchesStart = false;
                        var touchesEnd = false;
                        var probe = crossed[index];
                        probe.RotateNext();
                        probe.Flip();
                        // If start or end is one of the quad edges the flip rewires, it is
                        // re-derived from the flipped dart, so the endpoint tests that follow
                        // still see the right vertices.
                        if (probe == start)
                        {
                            touchesStart = true;
                        }
                        probe = crossed[index];
                        probe.RotatePrev();
                        probe.RotateNext();
                        probe.Flip();
                        probe.RotateNext();
                        if (probe == end)
                        {
                            touchesEnd = true;
                        }
                        FlipAt(index, crossed);
                        if (touchesEnd)
                        {
                            end = crossed[index];
                        }
                        if (touchesStart)
                        {
                            start = crossed[index];
                            start.Flip();
                            start.RotatePrev();
                        }
                        if (resolves)
                        {
                            flipped++;
                            moved = true;
                        }
                        if (ConnectsEndpoints(crossed[index], start, end))
                        {
                            var done = crossed[index];
                            crossed.RemoveAt(index);
                            crossed.Add(done);
                            return;
                        }
                    }
                }
                if (moved)
                {
                    // The resolved edge is appended and the old slot is removed. Because index has
                    // already been advanced, the scan continues at the entry that shifted into
                    // that slot.
                    var oldIndex = index;
                    crossed.Add(crossed[index]);
                    index++;
                    crossed.RemoveAt(oldIndex);
                    remaining--;
                }
                else
                {
                    index++;
                    visited++;
                }
            }
            // A pass without a single resolving flip switches to forced flips for every later
            // pass.
            if (flipped == 0)
            {
                force = true;
            }
        }
        while (remaining != 0);
    }
}

using System.Collections.Generic;

/// <summary>
/// The half-edge triangulation ConstrainedTriangulator edits. Each edge starts at Vertex, Next is
/// the next edge of its triangle and Previous the twin edge (null on the boundary). One edge of
/// each triangle is marked and listed in MarkedEdges. While Journal is set, every change is
/// recorded there first, so Journal.Invert undoes them.
/// </summary>
internal class Mesh
{
    internal List<HalfEdge> MarkedEdges { get; } = new List<HalfEdge>();

    internal EditJournal Journal { get; set; }

    /// <summary>
    /// Splits the triangle of edge into three at point; returns the new edge that starts at point
    /// and runs to the start of edge.
    /// </summary>
    internal HalfEdge SplitTriangle(HalfEdge edge, Point2 point)
    {
        HalfEdge e1 = edge;
        HalfEdge e2 = e1.Next;
        HalfEdge e3 = e2.Next;
        Unmark(HalfEdge.FindMarked(e1));
        HalfEdge e1n = NewEdge(e1.Vertex), e11n = NewEdge(point);
        HalfEdge e2n = NewEdge(e2.Vertex), e22n = NewEdge(point);
        HalfEdge e3n = NewEdge(e3.Vertex), e33n = NewEdge(point);
        Twin(e1n, e11n);
        Twin(e2n, e22n);
        Twin(e3n, e33n);
        e1n.Next = e33n;
        e2n.Next = e11n;
        e3n.Next = e22n;
        e11n.Next = e1;
        e22n.Next = e2;
        e33n.Next = e3;
        SetNext(e1, e2n);
        SetNext(e2, e3n);
        SetNext(e3, e1n);
        Mark(e1);
        Mark(e2);
        Mark(e3);
        return e11n;
    }

    /// <summary>
    /// Undoes a split: the vertex where edge starts has three neighbours left; its three triangles
    /// become one.
    /// </summary>
    internal void MergeSplit(HalfEdge edge)
    {
        HalfEdge e1 = edge.Next;
        HalfEdge e2 = e1.Next.Previous.Next;
        HalfEdge e3 = edge.Previous.Next.Next;
        Unmark(HalfEdge.FindMarked(e1));
        Unmark(HalfEdge.FindMarked(e2));
        Unmark(HalfEdge.FindMarked(e3));
        SetNext(e1, e2);
        SetNext(e2, e3);
        SetNext(e3, e1);
        Mark(e1);
    }

    /// <summary>
    /// Swaps the diagonal of the two triangles beside edge, turning it counterclockwise; the same
    /// edge objects are kept.
    /// </summary>
    internal void FlipEdge(HalfEdge edge)
    {
        HalfEdge eL = edge;
        HalfEdge eR = eL.Previous;
        HalfEdge eL1 = eL.Next, eL2 = eL1.Next;
        HalfEdge eR1 = eR.Next, eR2 = eR1.Next;
        Unmark(HalfEdge.FindMarked(eL));
        Unmark(HalfEdge.FindMarked(eR));
        SetVertex(eL, eR2.Vertex);
        SetVertex(eR, eL2.Vertex);
        SetNext(eL, eL2);
        SetNext(eR, eR2);
        SetNext(eL1, eR);
        SetNext(eL2, eR1);
        SetNext(eR1, eL);
        SetNext(eR2, eL1);
        Mark(eL);
        Mark(eR);
    }

    private static HalfEdge NewEdge(Point2 vertex)
    {
        return new HalfEdge { Vertex = vertex };
    }

    private static void Twin(HalfEdge a, HalfEdge b)
    {
        a.Previous = b;
        b.Previous = a;
    }

    private void SetNext(HalfEdge edge, HalfEdge next)
    {
        Journal?.RecordNextChange(edge);
        edge.Next = next;
    }

    private void SetVertex(HalfEdge edge, Point2 vertex)
    {
        Journal?.RecordPointChange(edge);
        edge.Vertex = vertex;
    }

    private void Mark(HalfEdge edge)
    {
        Journal?.RecordUnmark(edge);
        edge.IsMarked = true;
        MarkedEdges.Add(edge);
    }

    private void Unmark(HalfEdge edge)
    {
        if (edge == null)
        {
            return;
        }
        Journal?.RecordMark(edge);
        edge.IsMarked = false;
        MarkedEdges.Remove(edge);
    }
}

/// <summary>A point that finds its own triangle, starting from dart.</summary>
internal interface TriangleLocator
{
    bool LocateFaceSimplest(ref Dart dart);
}

/*
 * Rebuilds the document's Segments list with one Edge per Index vertex. Each edge is a short cross
 * line through the vertex along heading plus 90 degrees, reaching Inset to one side and Gap to the
 * other, and it stores both lengths.
 */
using System;
using System.Collections.Generic;
using CyraVio;

/// <summary>生成指向控制显示的坐标链</summary>
internal static class BoundaryBuilder
{
    /// <summary>生成掌控显示的坐标链</summary>
    /// <param name="entry">
    ///     <para>输入型记录。输出型的记录除了引用的setting对象之外，其它不变</para>
    /// </param>
    public static void BuildBoundary(Document entry)
    {
        List<Edge> add = entry.Segments;
        double prox = entry.Settings.Inset, plen = entry.Settings.Gap;
        add.Clear();

        // Segments is cleared before this test, so when both lengths are zero the list stays
        // empty.
        if (GeometryMath.IsZero(prox) && GeometryMath.IsZero(plen))
        {
            return;
        }

        foreach (Vertex ap in entry.Index)
        {
            MAngle s1 = ap.Heading + 90.0;
            Edge np = new Edge()
            {
                Thickness = prox,
                StartX = ap.X + s1.DeltaX * prox,
                StartY = ap.Y + s1.DeltaY * prox,
                Bulge = plen,
                EndX = ap.X - s1.DeltaX * plen,
                EndY = ap.Y - s1.DeltaY * plen
            };
            entry.Segments.Add(np);
        }
    }
}

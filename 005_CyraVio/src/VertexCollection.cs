/*
 * A Collection of vertices backed by an explicit List, so it can sort itself in place by priority.
 * It also builds and adds vertices from their parts and finds the first vertex whose offset nearly
 * equals a given one.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System;
using CyraVio;

public class VertexCollection : Collection<Vertex>
{
    /// <summary>
    /// Passing a List makes Items a List&lt;Vertex&gt;, which the cast in SortByPriority relies on.
    /// </summary>
    public VertexCollection()
    : base(new List<Vertex>()){}

    public void AddVertex(string name, double priority, double offset, in Point2D location, in MAngle heading, AreaKind kind, int groupIndex)
    {
        var vertex = new Vertex
        {
            Name = name,
            Priority = priority,
            Offset = offset,
            Location = location,
            Heading = heading,
            Kind = kind,
            GroupIndex = groupIndex
        };

        this.Add(vertex);
    }

    /// <summary>
    /// Returns the first match in list order, or null when none match.
    /// </summary>
    public Vertex FindByOffset(double offset)
    {
        foreach (Vertex vertex in this)
        {
            if (GeometryMath.AlmostEqual(vertex.Offset, offset))
            {
                return vertex;
            }
        }
        return null;
    }

    /// <summary>
    /// List.Sort is not stable, so vertices with equal priority may change their relative order.
    /// </summary>
    public void SortByPriority()
    {
        ((List<Vertex>)this.Items).Sort((first, second) => first.Priority.CompareTo(second.Priority));
    }
}

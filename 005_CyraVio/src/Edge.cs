/*
 * Stores a straight piece by start and end points plus thickness and bulge. The X and Y properties
 * read and write the components of the stored point fields directly.
 */
using System;
using CyraVio;

public class Edge
{
    private Point2D start;
    private Point2D end;

    public Edge()
    {}

    /// <summary>
    /// Throws ArgumentNullException on a null source. Otherwise it copies the two points straight
    /// from the other instance's fields.
    /// </summary>
    public Edge(Edge source)
    {
        if (source == null)
        {
            throw new ArgumentNullException("e");
        }

        this.Thickness = source.Thickness;
        this.start = source.start;
        this.Bulge = source.Bulge;
        this.end = source.end;
    }

    public double Thickness { get; set; }
    public Point2D Start { get { return this.start; } set { this.start = value; } }
    public double StartX { get { return this.start.X; } set { this.start.X = value; } }
    public double StartY { get { return this.start.Y; } set { this.start.Y = value; } }
    public Point2D End { get { return this.end; } set { this.end = value; } }
    public double Bulge { get; set; }
    public double EndX { get { return this.end.X; } set { this.end.X = value; } }
    public double EndY { get { return this.end.Y; } set { this.end.Y = value; } }
}

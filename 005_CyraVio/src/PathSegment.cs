/*
 * Describes one piece of a drawn path by its kind, group, end points and angles. It also holds the
 * direction, center, radius, spacing and step that arcs and curves use. The copy constructor
 * rejects null and copies every property.
 */
using System;
using CyraVio;

public class PathSegment
{
    public PathSegment()
    {}

    public PathSegment(PathSegment source)
    {
        if (source == null)
        {
            throw new ArgumentNullException("e");
        }

        this.Kind = source.Kind;
        this.GroupIndex = source.GroupIndex;
        this.Start = source.Start;
        this.End = source.End;
        this.StartAngle = source.StartAngle;
        this.EndAngle = source.EndAngle;
        this.Weight = source.Weight;
        this.Direction = source.Direction;
        this.Center = source.Center;
        this.Spacing = source.Spacing;
        this.Radius = source.Radius;
        this.Step = source.Step;
    }

    public SegmentKind Kind { get; set; }
    /// <summary>
    /// When the path is drawn, consecutive segments sharing this value reuse one slope correction.
    /// </summary>
    public int GroupIndex { get; set; }
    public Point2D Start { get; set; }
    public Point2D End { get; set; }
    public MAngle StartAngle { get; set; }
    public MAngle EndAngle { get; set; }
    public double Weight { get; set; }
    public TurnDirection Direction { get; set; }
    /// <summary>
    /// In the drawing code, Center is read only for arcs, and Spacing and Step only for curves.
    /// </summary>
    public Point2D Center { get; set; }
    public double Spacing { get; set; }
    public double Radius { get; set; }
    public double Step { get; set; }
}

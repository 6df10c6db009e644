/*
 * A named marker position with priority, offset, heading, area kind and group index. X and Y edit
 * the stored location field in place.
 */
using System;
using CyraVio;

public class Vertex
{
    private Point2D location;

    public Vertex()
    { }

    /// <summary>
    /// A null source throws ArgumentNullException; otherwise all seven properties are copied.
    /// </summary>
    public Vertex(Vertex source)
    {
        if (source == null)
        {
            throw new ArgumentNullException("e");
        }

        this.Name = source.Name;
        this.Priority = source.Priority;
        this.Offset = source.Offset;
        this.Location = source.Location;
        this.Heading = source.Heading;
        this.Kind = source.Kind;
        this.GroupIndex = source.GroupIndex;
    }

    public string Name { get; set; }
    /// <summary>
    /// Priority is the sort key for VertexCollection.SortByPriority, and Offset the lookup key for
    /// FindByOffset.
    /// </summary>
    public double Priority { get; set; }
    public double Offset { get; set; }
    public Point2D Location { get { return this.location; } set { this.location = value; } }
    public double X { get { return this.location.X; } set { this.location.X = value; } }
    public double Y { get { return this.location.Y; } set { this.location.Y = value; } }
    public MAngle Heading { get; set; }
    public AreaKind Kind { get; set; }
    public int GroupIndex { get; set; }
}

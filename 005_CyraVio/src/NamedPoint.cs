/*
 * A labeled 3D point carrying three extra doubles. The X, Y and Z properties read and write the
 * components of the stored position field directly.
 */
using System;
using CyraVio;

public class NamedPoint
{
    private Point3D position;

    public NamedPoint()
    { }

    /// <summary>
    /// A null source throws ArgumentNullException. The position is taken from the other instance's
    /// field, and the label and three values from its properties.
    /// </summary>
    public NamedPoint(NamedPoint source)
    {
        if (source == null)
        {
            throw new ArgumentNullException("e");
        }

        this.Label = source.Label;
        this.position = source.position;
        this.FirstValue = source.FirstValue;
        this.SecondValue = source.SecondValue;
        this.ThirdValue = source.ThirdValue;
    }

    /// <summary>
    /// Sets every member from the arguments; the position arrives as an in parameter and is stored
    /// in the field.
    /// </summary>
    public NamedPoint(string label, in Point3D position, double firstValue, double secondValue, double thirdValue)
    {
        this.Label = label;
        this.position = position;
        this.FirstValue = firstValue;
        this.SecondValue = secondValue;
        this.ThirdValue = thirdValue;
    }

    public string Label { get; set; }
    public Point3D Position { get { return this.position; } set { this.position = value; } }
    public double X { get { return this.position.X; } set { this.position.X = value; } }
    public double Y { get { return this.position.Y; } set { this.position.Y = value; } }
    public double Z { get { return this.position.Z; } set { this.position.Z = value; } }
    public double FirstValue { get; set; }
    public double SecondValue { get; set; }
    public double ThirdValue { get; set; }
}

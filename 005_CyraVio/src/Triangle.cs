using System.Drawing;
using CyraVio;

/// <summary>
/// A mesh face for MeshRenderer: three coloured vertices, the face normal and the face colour that
/// is used where the vertices carry no colours of their own.
/// </summary>
public class Triangle
{
    public ColoredVertex Vertex1 = new ColoredVertex();

    public ColoredVertex Vertex2 = new ColoredVertex();

    public ColoredVertex Vertex3 = new ColoredVertex();

    public Point3D Normal;

    public bool HasVertexColors;

    public Color Color;
}

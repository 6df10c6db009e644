/// <summary>
/// Mutable three-component float value whose X, Y and Z properties read and write the fields r, g
/// and b directly.
/// </summary>
public struct FloatVector
{
    float r, g, b;

    public float X
    {
        get { return r; }
        set { r = value; }
    }

    public float Y
    {
        get { return g; }
        set { g = value; }
    }

    public float Z
    {
        get { return b; }
        set { b = value; }
    }
}

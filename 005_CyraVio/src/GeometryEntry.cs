/*
 * Holds one Style together with one Geometry, exposed as Key and Value; both are stored exactly as
 * given, with no null check, and either one can be swapped later through its setter.
 */
using CyraVio;

/// <summary>
/// Geometry entry, pairs a style with a geometry.
/// </summary>
public class GeometryEntry : Entity
{
    private Style _entry;
    private Geometry _sketch;

    public GeometryEntry(Style entryset, Geometry sketch)
    {
        this._entry = entryset;
        this._sketch = sketch;
    }

    public Style Key
    {
        get
        {
            return this._entry;
        }
        set
        {
            this._entry = value;
        }
    }

    public Geometry Value
    {
        get
        {
            return this._sketch;
        }
        set
        {
            this._sketch = value;
        }
    }

    public override string ToString()
    {
        return Formatter.PropertiesToString(this);
    }
}

/// <summary>
/// Pairs a string key with a Bounds2D value; the constructor assigns both through the public Key
/// and Value setters.
/// </summary>
public class ItemEntry
{
    string begin;

    Bounds2D end;

    public ItemEntry(string begin, Bounds2D end)
    {
        this.Key = begin;
        this.Value = end;
    }

    public string Key
    {
        get { return begin; }
        set { begin = value; }
    }

    public Bounds2D Value
    {
        get { return end; }
        set { end = value; }
    }
}

/// <summary>
/// A plain settable record of a named value with unit, order and enabled flag.
/// </summary>
public class ChannelInfo
{
    public string Name { get; set; }
    public double Value { get; set; }
    public MarkerKind Unit { get; set; }
    public int Order { get; set; }
    public bool Enabled { get; set; }
}

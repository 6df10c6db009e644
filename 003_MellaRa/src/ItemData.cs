/// <summary>
/// An item picked in the viewer, handed on in a ValueEventArgs: the point it was picked at.
/// </summary>
internal class ItemData
{
    internal ItemData(in MXYZ position)
    {
        Position = position;
    }

    internal MXYZ Position { get; }
}

using System;

/// <summary>An event's one value, read as Item.</summary>
internal class ValueEventArgs<T> : EventArgs
{
    internal ValueEventArgs(T item)
    {
        Item = item;
    }

    internal T Item { get; }
}

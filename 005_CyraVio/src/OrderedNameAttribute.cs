using System;

/// <summary>
/// The text form of an enum value, with an order number beside it.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
internal sealed class OrderedNameAttribute : Attribute
{
    public OrderedNameAttribute(string name, int order)
    {
        Name = name;
        Order = order;
    }

    public string Name { get; }

    public int Order { get; }

    internal string knf => Name;
}

using System;

namespace MsfBlendCommon
{
    /// <summary>
    /// Base of the settings faces shown in the layer's property grid with English texts.
    /// </summary>
    internal class GlobalViewSettingsFaceEn
    {
    }

    /// <summary>
    /// Base of the settings faces shown in the layer's property grid with Japanese texts.
    /// </summary>
    internal class GlobalViewSettingsFaceJa
    {
    }

    /// <summary>
    /// Puts a face property under a named group; groups are shown by Order.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    internal sealed class PropertyGroupAttribute : Attribute
    {
        public PropertyGroupAttribute(string name, ushort order)
        {
            Name = name;
            Order = order;
        }

        public string Name { get; }
        public ushort Order { get; }
    }

    /// <summary>
    /// Marks a face property the user may change in the grid.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    internal sealed class EditableAttribute : Attribute
    {
    }

    /// <summary>
    /// The texts shown for true and false of a bool face property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    internal sealed class BooleanChoicesAttribute : Attribute
    {
        public BooleanChoicesAttribute(string trueText, string falseText)
        {
            TrueText = trueText;
            FalseText = falseText;
        }

        public string TrueText { get; }
        public string FalseText { get; }
    }
}

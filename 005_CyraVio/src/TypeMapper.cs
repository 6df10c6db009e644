using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

/// <summary>
/// The settable public properties of a placemark node type: those of a node type take child nodes
/// (NodeMembers), the others take the text of the element named like them in lower camel case (FindTextMember).
/// </summary>
internal sealed class TypeMapper
{
    private static readonly Dictionary<Type, TypeMapper> Maps = new Dictionary<Type, TypeMapper>();
    private readonly List<MemberBinding> textMembers = new List<MemberBinding>();

    internal sealed class MemberBinding
    {
        private readonly PropertyInfo property;

        internal MemberBinding(PropertyInfo property)
        {
            this.property = property;
        }

        internal string Name => char.ToLowerInvariant(property.Name[0]) + property.Name.Substring(1);

        internal Type PropertyType => property.PropertyType;

        internal void SetValue(object target, object value)
        {
            property.SetValue(target, value);
        }
    }

    private TypeMapper(Type type)
    {
        foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanWrite))
        {
            MemberBinding binding = new MemberBinding(property);
            if (typeof(KmlObject).IsAssignableFrom(property.PropertyType))
            {
                NodeMembers.Add(binding);
            }
            else
            {
                textMembers.Add(binding);
            }
        }
    }

    internal List<MemberBinding> NodeMembers { get; } = new List<MemberBinding>();

    internal static TypeMapper ForType(Type type)
    {
        lock (Maps)
        {
            TypeMapper map;
            if (!Maps.TryGetValue(type, out map))
            {
                map = new TypeMapper(type);
                Maps.Add(type, map);
            }
            return map;
        }
    }

    internal MemberBinding FindTextMember(QualifiedName name)
    {
        return textMembers.FirstOrDefault(m => string.Equals(m.Name, name.LocalName, StringComparison.Ordinal));
    }

    internal static OrderedNameAttribute GetOrderedName(FieldInfo field)
    {
        return field.GetCustomAttribute<OrderedNameAttribute>();
    }
}

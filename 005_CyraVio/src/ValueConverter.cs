/*
 * Converts element text into a value of a requested CLR type. The static constructor fills a
 * parser table keyed by type. TryParseValue looks a type up in that table and falls back to enums,
 * whose name-to-value maps are built lazily and cached. The return value reports whether the type
 * is supported at all. A supported type whose text fails to parse still returns true, but with a
 * null value, which callers must check separately.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

internal static class ValueConverter
{
    /// <summary>
    /// Written only in the static constructor and read-only afterwards.
    /// </summary>
    private static readonly Dictionary<Type, Func<string, object>> parsers;
    /// <summary>
    /// Shared cache of enum maps, guarded by a lock on itself.
    /// </summary>
    private static readonly Dictionary<Type, Dictionary<string, object>> enumValues;

    /// <summary>
    /// Matches the standard TryParse(string, NumberStyles, IFormatProvider, out T) overloads, so
    /// they can be passed as method groups.
    /// </summary>
    private delegate bool TryParseHandler<T>(string text, NumberStyles styles, IFormatProvider provider, out T result);

    static ValueConverter()
    {
        parsers = new Dictionary<Type, Func<string, object>>();
        enumValues = new Dictionary<Type, Dictionary<string, object>>();
        parsers.Add(typeof(bool), ParseBoolean);
        // Strings pass through unchanged, whitespace included.
        parsers.Add(typeof(string), text => text);
        RegisterNumeric<byte>(byte.TryParse);
        RegisterNumeric<decimal>(decimal.TryParse);
        RegisterNumeric<double>(double.TryParse);
        RegisterNumeric<float>(float.TryParse);
        RegisterNumeric<int>(int.TryParse);
        RegisterNumeric<long>(long.TryParse);
        RegisterNumeric<sbyte>(sbyte.TryParse);
        RegisterNumeric<short>(short.TryParse);
        RegisterNumeric<uint>(uint.TryParse);
        RegisterNumeric<ulong>(ulong.TryParse);
        RegisterNumeric<ushort>(ushort.TryParse);
        // char.TryParse succeeds only for exactly one character, so "ab" yields null.
        parsers.Add(typeof(char), text =>
        {
            char ch;
            if (!char.TryParse(text, out ch))
            {
                return null;
            }
            return ch;
        });
        parsers.Add(typeof(Uri), text =>
        {
            Uri uri;
            // On failure uri stays null, so the parser returns null.
            Uri.TryCreate(text, UriKind.RelativeOrAbsolute, out uri);
            return uri;
        });
    }

    internal static bool TryParseValue(Type type, string text, out object value)
    {
        Func<string, object> parser;
        if (!parsers.TryGetValue(type, out parser))
        {
            if (type.GetTypeInfo().IsEnum)
            {
                // Enums always count as supported, even when the text names no constant.
                value = ParseEnum(type, text);
                return true;
            }
            value = null;
            return false;
        }
        value = parser(text);
        return true;
    }

    private static void RegisterNumeric<T>(TryParseHandler<T> parser)
    {
        parsers.Add(typeof(T), text =>
        {
            T result;
            // NumberStyles.Any with the invariant culture accepts surrounding whitespace, a sign,
            // thousands separators and exponents. For example, "1,234.5" becomes the double
            // 1234.5.
            if (!parser(text, NumberStyles.Any, CultureInfo.InvariantCulture, out result))
            {
                return null;
            }
            return result;
        });
    }

    private static object ParseBoolean(string text)
    {
        if (text == null)
        {
            return null;
        }
        // After trimming, the comparisons are ordinal and so case-sensitive; any other text yields
        // null.
        text = text.Trim();
        if (text.Equals(StringTable.jau(20726), StringComparison.Ordinal) || text.Equals(StringTable.jau(19484), StringComparison.Ordinal))
        {
            return true;
        }
        if (text.Equals(StringTable.jau(20450), StringComparison.Ordinal) || text.Equals(StringTable.jau(20452), StringComparison.Ordinal))
        {
            return false;
        }
        return null;
    }

    private static Dictionary<string, object> BuildEnumMap(TypeInfo type)
    {
        Dictionary<string, object> dictionary = new Dictionary<string, object>(StringComparer.Ordinal);
        // Enum constants are static fields. Only those carrying OrderedNameAttribute are mapped,
        // keyed by its knf value, and a duplicate key makes Add throw.
        foreach (FieldInfo info in type.DeclaredFields.Where(f => f.IsStatic))
        {
            OrderedNameAttribute attribute = TypeMapper.GetOrderedName(info);
            if (attribute != null)
            {
                dictionary.Add(attribute.knf, info.GetValue(null));
            }
        }
        return dictionary;
    }

    private static object ParseEnum(Type type, string text)
    {
        Dictionary<string, object> dictionary;
        object value;
        // The lookup and the insert share one lock, so concurrent first uses build and store a map
        // once. The map is only read after it is published.
        lock (enumValues)
        {
            if (!enumValues.TryGetValue(type, out dictionary))
            {
                dictionary = BuildEnumMap(type.GetTypeInfo());
                enumValues.Add(type, dictionary);
            }
        }
        // Unknown names leave value null, and the match is ordinal after trimming.
        dictionary.TryGetValue(text.Trim(), out value);
        return value;
    }
}

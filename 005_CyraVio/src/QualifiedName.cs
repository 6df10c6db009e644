/*
 * Holds an XML name, split into a prefix and a local name, together with a text value. It is built
 * either from the reader's current node or from plain strings. Equality and hashing use only
 * LocalName, compared ordinally, so "a:x" and "b:x" are equal.
 */
using System;
using System.Diagnostics;
using System.Xml;

[DebuggerDisplay("{Prefix,nq}:{Name,nq}")]
internal class QualifiedName : IEquatable<QualifiedName>
{
    private string localName;
    private string prefix;
    private string value;

    /// <summary>
    /// Prefix is set before SetName, because a colon inside LocalName may replace it.
    /// </summary>
    internal QualifiedName(XmlReader reader)
    {
        this.Prefix = reader.Prefix;
        this.SetName(reader.LocalName);
        this.Value = reader.Value;
    }

    /// <summary>
    /// A null prefix becomes empty, and Value starts empty.
    /// </summary>
    internal QualifiedName(string prefix, string name)
    {
        this.Prefix = prefix ?? string.Empty;
        this.SetName(name);
        this.Value = string.Empty;
    }

    public bool Equals(QualifiedName other)
    {
        return ((other != null) && string.Equals(this.LocalName, other.LocalName, StringComparison.Ordinal));
    }

    public override bool Equals(object obj)
    {
        return this.Equals(obj as QualifiedName);
    }

    public override int GetHashCode()
    {
        return this.LocalName.GetHashCode();
    }

    /// <summary>
    /// Only the first colon splits the name. For example, "p:Point" gives Prefix "p" and LocalName
    /// "Point". A name with no colon leaves Prefix as it was, and a null name becomes empty.
    /// </summary>
    private void SetName(string name)
    {
        name = name ?? string.Empty;
        int index = name.IndexOf(':');
        if (index < 0)
        {
            this.LocalName = name;
            return;
        }
        this.LocalName = name.Substring(index + 1);
        this.Prefix = name.Substring(0, index);
    }

    internal string LocalName
    {
        get
        {
            return this.localName;
        }
        private set
        {
            this.localName = value;
        }
    }

    internal string Prefix
    {
        get
        {
            return this.prefix;
        }
        private set
        {
            this.prefix = value;
        }
    }

    internal string Value
    {
        get
        {
            return this.value;
        }
        set
        {
            this.value = value;
        }
    }
}

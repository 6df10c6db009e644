/*
 * Parses XML text into a tree of KmlObject nodes. LoadFromStream wraps the stream in a reader, and
 * LoadFromReader builds a loader whose Root is whatever the nested ElementReader produces.
 * ElementReader walks one shared XmlReader recursively. Each element becomes a node from
 * NodeFactory, or a PlainObject when the factory returns null. Text and CDATA are appended to the
 * enclosing node. A child element is stored in a matching member of its parent: typed nodes go to
 * node members, and plain elements are converted into text members through ValueConverter.
 * Anything left over is passed to the parent's OnParentChanged.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;

internal sealed class DocumentLoader
{
    /// <summary>
    /// Assigned once, by Load, while the factory method builds the instance.
    /// </summary>
    private KmlObject root;

    /// <summary>
    /// Private so that instances exist only through the static factory methods, which always run
    /// Load.
    /// </summary>
    private DocumentLoader()
    {
    }

    internal static DocumentLoader LoadFromStream(Stream stream)
    {
        // Disposing the StreamReader also closes the stream the caller passed in.
        using (StreamReader reader = new StreamReader(stream))
        {
            return LoadFromReader(reader);
        }
    }

    internal static DocumentLoader LoadFromReader(TextReader reader)
    {
        DocumentLoader loader = new DocumentLoader();
        loader.Load(reader);
        return loader;
    }

    private void Load(TextReader reader)
    {
        ElementReader elementReader = new ElementReader();
        elementReader.ReadDocument(reader);
        // Root stays null when the document has no element or when its root element is not
        // recognised.
        this.Root = elementReader.Result;
    }

    internal KmlObject Root
    {
        get
        {
            return this.root;
        }
        private set
        {
            this.root = value;
        }
    }

    private sealed class ElementReader
    {
        /// <summary>
        /// XmlReader.Depth is 0 at the root element, so any element nested more than 100 levels
        /// below it aborts the whole load.
        /// </summary>
        private const int MaxDepth = 100;
        /// <summary>
        /// Captured when a node is created, before the reader moves on, and read by the
        /// ReadChildren call that immediately follows; the two calls must stay in that order.
        /// </summary>
        private bool isEmptyElement;
        private XmlReader reader;
        private KmlObject result;

        internal KmlObject Result
        {
            get
            {
                return this.result;
            }
            private set
            {
                this.result = value;
            }
        }

        public void ReadDocument(TextReader textReader)
        {
            this.Result = null;
            // Kept in a field so the recursive helpers all advance the same reader; it is disposed
            // once the root element has been read.
            using (this.reader = XmlReader.Create(textReader))
            {
                // MoveToContent skips the declaration, comments and whitespace; a document with no
                // element leaves Result null.
                if (this.reader.MoveToContent() == XmlNodeType.Element)
                {
                    KmlObject node = this.CreateCurrentNode();
                    this.ReadChildren(node);
                    // An unrecognised root element is read fully but then discarded.
                    if (!(node is PlainObject))
                    {
                        this.Result = node;
                    }
                }
            }
        }

        private KmlObject CreateCurrentNode()
        {
            if (this.reader.Depth > MaxDepth)
            {
                throw new InvalidOperationException(StringTable.jau(20458));
            }
            if (this.reader.NodeType != XmlNodeType.Element)
            {
                return null;
            }
            this.isEmptyElement = this.reader.IsEmptyElement;
            // The name is taken from the reader's current element, before ReadChildren advances
            // it.
            return (NodeFactory.Create(new QualifiedName(this.reader)) ?? new PlainObject());
        }

        private void ReadChildren(KmlObject parent)
        {
            if (parent == null)
            {
                return;
            }
            // An element such as <a/> has no EndElement, so reading on would consume its siblings
            // as if they were children.
            if (!this.isEmptyElement)
            {
                // Nested elements are consumed by recursion, so the EndElement reached here closes
                // this parent. Comments, whitespace and other node types are skipped.
                while (this.reader.Read())
                {
                    switch (this.reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            this.ReadChildElement(parent);
                            break;

                        case XmlNodeType.Text:
                        case XmlNodeType.CDATA:
                            // Text split by a comment or CDATA section arrives as several pieces,
                            // and all of them are appended.
                            parent.AppendText(this.reader.Value);
                            break;

                        case XmlNodeType.EndElement:
                            return;
                    }
                }
            }
        }

        private void ReadChildElement(KmlObject parent)
        {
            KmlObject child = this.CreateCurrentNode();
            bool addToParent;
            // An unrecognised element may still hold a scalar, if the parent's type has a text
            // member with the same local name.
            if (child is PlainObject)
            {
                TypeMapper.MemberBinding binding = TypeMapper.ForType(parent.GetType()).FindTextMember(new QualifiedName(this.reader));
                if (binding != null)
                {
                    // The element's content is gathered into the PlainObject first, so its Text is
                    // complete before it is converted.
                    this.ReadChildren(child);
                    SetMemberValue(parent, binding, child.Text);
                    return;
                }
                addToParent = true;
            }
            else
            {
                // A typed child is stored in the first compatible node member; only when none fits
                // is it handed to OnParentChanged.
                addToParent = !TryAddChild(parent, child);
            }
            // The child is filled after it has been attached to a member, but before
            // OnParentChanged sees it.
            this.ReadChildren(child);
            if (addToParent)
            {
                parent.OnParentChanged(child);
            }
        }

        private static bool TryAddChild(KmlObject parent, KmlObject child)
        {
            TypeInfo typeInfo = child.GetType().GetTypeInfo();
            // The first binding in NodeMembers order whose property type accepts the child wins.
            // For example, a member typed as a base class takes any subclass.
            foreach (TypeMapper.MemberBinding binding in TypeMapper.ForType(parent.GetType()).NodeMembers)
            {
                if (binding.PropertyType.GetTypeInfo().IsAssignableFrom(typeInfo))
                {
                    binding.SetValue(parent, child);
                    return true;
                }
            }
            return false;
        }

        private static void SetMemberValue(object target, TypeMapper.MemberBinding binding, string text)
        {
            Type type = binding.PropertyType;
            // For int?, the parser lookup must use int, because ValueConverter registers only
            // non-nullable types.
            Type underlyingType = Nullable.GetUnderlyingType(type);
            if (underlyingType != null)
            {
                type = underlyingType;
            }
            object value;
            // Types with no parser, that are not enums, leave the member unchanged.
            if (!ValueConverter.TryParseValue(type, text, out value))
            {
                return;
            }
            if (value != null)
            {
                binding.SetValue(target, value);
                return;
            }
            // A null result is written only to nullable or reference-type members. For example,
            // the text "abc" sets an int? member to null but leaves an int member unchanged.
            if ((underlyingType != null) || !type.GetTypeInfo().IsValueType)
            {
                binding.SetValue(target, null);
            }
        }
    }
}

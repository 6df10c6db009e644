/*
 * A Hashtable that can be written to and read from XML through IXmlSerializable. Each entry is
 * stored as an Item element with Key and Value children, and each child carries a Type attribute
 * naming the runtime type. Keys and values are serialized with an XmlSerializer for their own
 * type. Color values are the exception: they are written as their ARGB integer and tagged "Color".
 * On reading, ResolveType turns the stored type names back into types. An entry whose value cannot
 * be rebuilt is dropped.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;
using System.Collections;
using System.Xml.Serialization;

#region --- Hash table ---	

/// <summary>ハッシュテーブル</summary>
public class	SerializableHashtable	:	Hashtable, IXmlSerializable
{
	#region --- IXmlSerializable ---	

	/// <summary>XMLスキーマを生成する</summary>
	public XmlSchema	GetSchema()
	{
		return(null);
	}

	/// <summary>読み込む</summary>
	public void	ReadXml( XmlReader reader)
	{
		// IsEmptyElement must be read before Read moves past the wrapper element; an empty wrapper
		// leaves the table unchanged.
		bool	b_empty	=	reader.IsEmptyElement;
		reader.Read();
		if(b_empty)	return;

		reader.ReadStartElement("XmlHashTable");
		if(reader.NodeType==XmlNodeType.None)	return;

		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.ReadStartElement("Item");

			// --- Key ---
			Type	k_type	=	ResolveType( reader.GetAttribute("Type") );
			// The Type attribute was read while the reader still sat on the Key element; this call
			// then steps inside it.
			reader.ReadStartElement("Key");		
			XmlSerializer	k_serializer	=	new XmlSerializer(k_type);
			object	key	=	k_serializer.Deserialize(reader);
			reader.ReadEndElement();

			// --- Value ---
			string	v_type_str	=	reader.GetAttribute("Type");
			reader.ReadStartElement("Value");		
			object	v	=	null;
			// "Color" marks a value written as an ARGB int by WriteXml, rebuilt here with
			// Color.FromArgb.
			if(v_type_str=="Color")
			{	XmlSerializer	v_serializer	=	new XmlSerializer( typeof(int) );
				v	=	Color.FromArgb((int)v_serializer.Deserialize(reader));
			}
			else
			{	Type	v_type	=	ResolveType( v_type_str );
				// If the value type cannot be resolved, its content is skipped and v stays null,
				// so the entry is not added.
				if(v_type!=null)
				{	XmlSerializer	v_serializer	=	new XmlSerializer(v_type);
					v	=	v_serializer.Deserialize(reader);
				}
				else
				{	while(reader.NodeType!=XmlNodeType.EndElement && reader.NodeType!=XmlNodeType.None)	reader.Skip();
				}
			}
			reader.ReadEndElement();
			
			reader.ReadEndElement();
			// Hashtable.Add throws if the key is already present.
			if(v!=null)	Add( key, v );
			// Skips whitespace so the loop test sees either the next Item or the closing element.
			reader.MoveToContent();
		}
		reader.ReadEndElement();
	}

	/// <summary>型名を解決する（読み込み済みアセンブリのみ）</summary>
	private static Type	ResolveType(string name)
	{
		if(string.IsNullOrEmpty(name))	return(null);
		// The assembly resolver searches only assemblies already loaded in the current AppDomain.
		// The type resolver falls back to Type.GetType for a name with no assembly part. With
		// throwOnError false, an unknown name gives null.
		return Type.GetType( name,
			an => Array.Find( AppDomain.CurrentDomain.GetAssemblies(), a => AssemblyName.ReferenceMatchesDefinition(an, a.GetName()) ),
			// Without a type resolver Mono looks a name without assembly up in no assembly at all (and throws).
			(a, n, ic) => a != null ? a.GetType(n, false, ic) : Type.GetType(n, false, ic), false );
	}

	/// <summary>書き込む</summary>
	public void	WriteXml(XmlWriter	writer)
	{
		writer.WriteStartElement("XmlHashTable");
		foreach (object	key in Keys)
		{
			if(this[key]==null)	continue;
			writer.WriteStartElement("Item");

			// --- Key ---
			writer.WriteStartElement("Key");
			Type	k_type	=	key.GetType();
			// FullName omits the assembly, so ReadXml looks the name up without an assembly part.
			writer.WriteAttributeString("Type",	k_type.FullName);
			XmlSerializer	k_serializer	=	new XmlSerializer(k_type);
			k_serializer.Serialize(writer, key);	// <Key Type=""></Key>
			writer.WriteEndElement();

			// --- Value ---
			writer.WriteStartElement("Value");
			object	m_value	=	this[key];
			// Items with a null value are skipped above, so m_value is non-null here.
			Type	v_type	=	m_value.GetType();
			// Color is written as its ToArgb integer with the marker "Color", matching the special
			// case in ReadXml.
			if( v_type==typeof(Color) )
			{	writer.WriteAttributeString("Type", "Color");
			    XmlSerializer	colorXML	=	new XmlSerializer(typeof(int));
				colorXML.Serialize(writer, ((Color)m_value).ToArgb() );	// <Value Type=""></Value>
			}
			else
			{	writer.WriteAttributeString("Type", v_type.FullName);
			    XmlSerializer	valueXML	=	new XmlSerializer(v_type);
				valueXML.Serialize(writer, m_value);		// <Value Type=""></Value>
			}
			writer.WriteEndElement();

			writer.WriteEndElement();

		}
		writer.WriteEndElement();
	}
	#endregion
}
#endregion

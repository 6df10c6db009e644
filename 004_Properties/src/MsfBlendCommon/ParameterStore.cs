/*
 * Keeps settings as flat text pairs keyed "key.PropertyName". SaveProperty and LoadProperty copy
 * an object's writable properties through their type converters in the invariant culture. Save and
 * Load move the whole dictionary to and from an XML file of "p" elements under a "params" root.
 * Load replaces the dictionary, so values gathered before it are lost.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Xml;

namespace MsfBlendCommon.Layer
{
    /// <summary>
    /// A layer's saved settings: SaveProperty keeps an object's public read/write properties under
    /// a key, LoadProperty sets them back; Save/Load keep them in an XML file.
    /// </summary>
    public class ParameterStore
    {
        /// <summary>
        /// One map serves every object; the key prefix keeps different objects' properties apart,
        /// and saving the same key again overwrites the earlier values.
        /// </summary>
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public void SaveProperty(string key, object source)
        {
            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(source))
            {
                // Only properties whose converter goes both to and from text are kept, so every
                // stored value can be turned back by LoadProperty.
                if (!property.IsReadOnly && property.Converter.CanConvertTo(typeof(string)) && property.Converter.CanConvertFrom(typeof(string)))
                {
                    values[key + "." + property.Name] = property.Converter.ConvertToInvariantString(property.GetValue(source));
                }
            }
        }

        public void LoadProperty(string key, object target)
        {
            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(target))
            {
                // A property with no stored value keeps its current value.
                if (!property.IsReadOnly && values.TryGetValue(key + "." + property.Name, out string text))
                {
                    property.SetValue(target, property.Converter.ConvertFromInvariantString(text));
                }
            }
        }

        internal void Save(string path)
        {
            XmlDocument document = new XmlDocument();
            XmlElement root = document.CreateElement("params");
            document.AppendChild(root);
            foreach (KeyValuePair<string, string> pair in values)
            {
                XmlElement element = document.CreateElement("p");
                element.SetAttribute("name", pair.Key);
                element.SetAttribute("value", pair.Value);
                root.AppendChild(element);
            }
            document.Save(path);
        }

        internal void Load(string path)
        {
            // Cleared first, so a missing file leaves the store empty rather than holding earlier
            // values.
            values.Clear();
            if (!File.Exists(path))
            {
                return;
            }
            XmlDocument document = new XmlDocument();
            document.Load(path);
            foreach (XmlElement element in document.DocumentElement.ChildNodes)
            {
                values[element.GetAttribute("name")] = element.GetAttribute("value");
            }
        }
    }
}

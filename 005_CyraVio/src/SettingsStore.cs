/*
 * Keeps named settings in a serializable hashtable, reads and writes it as XML, and remembers an
 * optional file path for Save. Typed getters return the caller's default when a key is missing.
 * The attribute-driven property copying and the window-bounds helpers build keys on top of the
 * same getters and SetValue. Window keys are the form name, an optional suffix or index and an
 * underscore, followed by maximized, screen, x, y, width or height, so save and restore calls must
 * use matching suffixes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

public class SettingsStore
{
    private string filePath;
    private readonly SerializableHashtable data = new SerializableHashtable();

    public SettingsStore()
    {
    }

    public SettingsStore(string filePath)
    {
        FilePath = filePath;
    }

    public string FilePath
    {
        get
        {
            return filePath;
        }
        set
        {
            filePath = value;
        }
    }
    public SerializableHashtable Data => data;

    /// <summary>
    /// A missing file is not an error: the result is an empty store already pointing at that path,
    /// so a later Save creates the file.
    /// </summary>
    public static SettingsStore Load(string filePath)
    {
        if (File.Exists(filePath))
        {
            using (Stream input = File.OpenRead(filePath))
            {
                return ReadFrom(input, filePath);
            }
        }
        return new SettingsStore(filePath);
    }

    /// <summary>
    /// XmlReader leaves the caller's stream open here. With the default empty path, Save on the
    /// returned store writes nothing.
    /// </summary>
    public static SettingsStore ReadFrom(Stream stream, string filePath = "")
    {
        XmlReaderSettings settings = new XmlReaderSettings
        {
            IgnoreWhitespace = true,
            IgnoreComments = true
        };
        using (XmlReader xrd = XmlReader.Create(stream, settings))
        {
            SettingsStore configuration = new SettingsStore(filePath);
            configuration.Data.ReadXml(xrd);
            return configuration;
        }
    }

    public object GetObject(string key, object defaultValue)
    {
        if (data.ContainsKey(key))
        {
            return data[key];
        }
        return defaultValue;
    }

    /// <summary>
    /// Each typed getter unboxes the stored value directly, so its boxed type must match exactly.
    /// An int stored under the key makes GetFloat or GetDouble throw InvalidCastException.
    /// </summary>
    public bool GetBool(string key, bool defaultValue)
    {
        if (data.ContainsKey(key))
        {
            return (bool)data[key];
        }
        return defaultValue;
    }

    public int GetInt(string key, int defaultValue)
    {
        if (data.ContainsKey(key))
        {
            return (int)data[key];
        }
        return defaultValue;
    }

    public float GetFloat(string key, float defaultValue)
    {
        if (data.ContainsKey(key))
        {
            return (float)data[key];
        }
        return defaultValue;
    }

    public double GetDouble(string key, double defaultValue)
    {
        if (data.ContainsKey(key))
        {
            return (double)data[key];
        }
        return defaultValue;
    }

    public string GetString(string key, string defaultValue)
    {
        if (data.ContainsKey(key))
        {
            return (string)data[key];
        }
        return defaultValue;
    }

    /// <summary>
    /// Keys are the prefix, an underscore and the attribute's kas value. Enum properties go through
    /// GetInt as ints, and a missing key assigns the property its own current value.
    /// </summary>
    public void RestoreProperties(string prefix, object source)
    {
        Type atype = typeof(SettingKeyAttribute);
        foreach (PropertyInfo i in source.GetType().GetProperties())
        {
            Attribute[] myAttributes = Attribute.GetCustomAttributes(i, atype);
            if (myAttributes.Length > 0)
            {
                SettingKeyAttribute attr = (SettingKeyAttribute)myAttributes[0];
                string key = prefix + "_" + attr.kas;
                if (i.PropertyType.BaseType == typeof(Enum))
                {
                    i.SetValue(source, GetInt(key, (int)i.GetValue(source, null)), null);
                }
                else
                {
                    i.SetValue(source, GetObject(key, i.GetValue(source, null)), null);
                }
            }
        }
    }

    public void SetValue(string key, object value)
    {
        data[key] = value;
    }

    /// <summary>
    /// Enum properties are stored as ints so that RestoreProperties can read them back with GetInt.
    /// </summary>
    public void StoreProperties(string prefix, object value)
    {
        Type atype = typeof(SettingKeyAttribute);
        foreach (PropertyInfo i in value.GetType().GetProperties())
        {
            Attribute[] myAttributes = Attribute.GetCustomAttributes(i, atype);
            if (myAttributes.Length > 0)
            {
                SettingKeyAttribute attr = (SettingKeyAttribute)myAttributes[0];
                string key = prefix + "_" + attr.kas;
                if (i.PropertyType.BaseType == typeof(Enum))
                {
                    SetValue(key, (int)i.GetValue(value, null));
                }
                else
                {
                    SetValue(key, i.GetValue(value, null));
                }
            }
        }
    }

    public void Remove(string key)
    {
        data.Remove(key);
    }

    public void Clear()
    {
        data.Clear();
    }

    /// <summary>
    /// The index joins the prefix only when it is not 1. For form "Main", index 2 uses keys like
    /// "Main2_x" and index 1 uses "Main_x", matching SaveWindowBounds with suffix "2" or with no
    /// suffix.
    /// </summary>
    public void RestoreWindowBoundsWithDefaults(Form form, bool defaultWidnowMaximized, Point defaultPosition, Size defaultClientSize, int mdiIndex = 1)
    {
        string prefix = form.Name;
        if (mdiIndex != 1)
        {
            prefix = prefix + mdiIndex;
        }
        prefix += "_";
        if (GetBool(prefix + "maximized", defaultWidnowMaximized))
        {
            // Moving the form to the saved screen's working-area origin before maximizing makes it
            // maximize on that screen. An unknown or empty device name leaves the location as it
            // is.
            string screenDeviceName = GetString(prefix + "screen", string.Empty);
            Screen screen = Screen.AllScreens.FirstOrDefault((Screen x) => x.DeviceName == screenDeviceName);
            if (screen != null)
            {
                form.Location = screen.WorkingArea.Location;
            }
            form.WindowState = FormWindowState.Maximized;
        }
        else
        {
            int initialLocationX = GetInt(prefix + "x", defaultPosition.X);
            int initialLocationY = GetInt(prefix + "y", defaultPosition.Y);
            // The saved point is applied only when it lies inside some screen's working area;
            // otherwise the form keeps its current location. The size is applied in either case.
            if (Screen.AllScreens.Any((Screen x) => x.WorkingArea.Contains(initialLocationX, initialLocationY)))
            {
                form.Location = new Point(initialLocationX, initialLocationY);
            }
            int initialSizeWidth = GetInt(prefix + "width", defaultClientSize.Width);
            int initialSizeHeight = GetInt(prefix + "height", defaultClientSize.Height);
            form.Size = new Size(initialSizeWidth, initialSizeHeight);
        }
    }

    public void RestoreWindowBoundsBySuffix(Form form, bool windowMaximizedDefaultValue, string suffix = "")
    {
        string prefix = form.Name + suffix + "_";
        if (GetBool(prefix + "maximized", windowMaximizedDefaultValue))
        {
            var s = GetString(prefix + "screen", string.Empty);
            Screen screen = Screen.AllScreens.FirstOrDefault((Screen x) => x.DeviceName == s);
            if (screen != null)
            {
                form.Location = screen.WorkingArea.Location;
            }
            form.WindowState = FormWindowState.Maximized;
        }
        else
        {
            // Defaults come from the form itself, so missing keys leave its location and size
            // unchanged.
            int initialLocationX = GetInt(prefix + "x", form.Location.X);
            int initialLocationY = GetInt(prefix + "y", form.Location.Y);
            if (Screen.AllScreens.Any((Screen x) => x.WorkingArea.Contains(initialLocationX, initialLocationY)))
            {
                form.Location = new Point(initialLocationX, initialLocationY);
            }
            int initialSizeWidth = GetInt(prefix + "width", form.Size.Width);
            int initialSizeHeight = GetInt(prefix + "height", form.Size.Height);
            form.Size = new Size(initialSizeWidth, initialSizeHeight);
        }
    }

    /// <summary>
    /// A minimized form writes nothing. A maximized form stores only the flag and the screen name,
    /// leaving earlier x, y, width and height keys in place for the next normal restore.
    /// </summary>
    public void SaveWindowBounds(Form form, string suffix = "")
    {
        string prefix = form.Name + suffix + "_";
        switch (form.WindowState)
        {
            case FormWindowState.Normal:
                SetValue(prefix + "maximized", false);
                SetValue(prefix + "x", form.Location.X);
                SetValue(prefix + "y", form.Location.Y);
                SetValue(prefix + "width", form.Size.Width);
                SetValue(prefix + "height", form.Size.Height);
                break;
            case FormWindowState.Maximized:
                SetValue(prefix + "maximized", true);
                SetValue(prefix + "screen", Screen.FromControl(form).DeviceName);
                break;
        }
    }

    public void SaveAs(string filePath)
    {
        FilePath = filePath;
        Save();
    }

    /// <summary>
    /// Without a path nothing is written; File.Create replaces any existing file.
    /// </summary>
    public void Save()
    {
        if (!string.IsNullOrEmpty(FilePath))
        {
            using (FileStream fs = File.Create(FilePath))
            {
                WriteTo(fs);
            }
        }
    }

    /// <summary>
    /// Output is tab-indented. Disposing the XmlWriter flushes it but leaves the passed stream
    /// open, because CloseOutput defaults to false.
    /// </summary>
    public void WriteTo(Stream stream)
    {
        XmlWriterSettings settings = new XmlWriterSettings
        {
            Indent = true,
            IndentChars = "\t"
        };
        using (XmlWriter wrt = XmlWriter.Create(stream, settings))
        {
            data.WriteXml(wrt);
        }
    }
}

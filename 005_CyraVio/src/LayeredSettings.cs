/*
 * Looks up settings in two layers: every read checks an overlay store first and falls back to the
 * defaults store given at construction. SetValue and Remove act on both layers, while Clear, Load
 * and SaveAs touch only the overlay, so a saved file holds only the overlay's entries.
 * RestoreProperties and StoreProperties map properties marked with SettingKeyAttribute onto keys
 * through these same read and write paths.
 */
using System;
using System.Reflection;

public class LayeredSettings
{
    private readonly SettingsStore defaults;

    /// <summary>
    /// This field is not readonly because Load replaces the whole store. A reference taken from
    /// Overlay before a Load still points at the old store.
    /// </summary>
    private SettingsStore overlay = new SettingsStore();

    public LayeredSettings(SettingsStore deflt)
    {
        defaults = deflt;
    }

    public SettingsStore Overlay => overlay;
    public object GetObject(string key, object defaultValue)
    {
        if (overlay.Data.ContainsKey(key))
        {
            return overlay.Data[key];
        }
        return defaults.GetObject(key, defaultValue);
    }

    /// <summary>
    /// The typed getters unbox the overlay value directly, so an int stored under a key and read
    /// through GetDouble throws InvalidCastException instead of converting. The defaults store is
    /// asked only when the overlay lacks the key.
    /// </summary>
    public bool GetBool(string key, bool defaultValue)
    {
        if (overlay.Data.ContainsKey(key))
        {
            return (bool)overlay.Data[key];
        }
        return defaults.GetBool(key, defaultValue);
    }

    public int GetInt(string key, int defaultValue)
    {
        if (overlay.Data.ContainsKey(key))
        {
            return (int)overlay.Data[key];
        }
        return defaults.GetInt(key, defaultValue);
    }

    public float GetFloat(string key, float defaultValue)
    {
        if (overlay.Data.ContainsKey(key))
        {
            return (float)overlay.Data[key];
        }
        return defaults.GetFloat(key, defaultValue);
    }

    public double GetDouble(string key, double defaultValue)
    {
        if (overlay.Data.ContainsKey(key))
        {
            return (double)overlay.Data[key];
        }
        return defaults.GetDouble(key, defaultValue);
    }

    public string GetString(string key, string defaultValue)
    {
        if (overlay.Data.ContainsKey(key))
        {
            return (string)overlay.Data[key];
        }
        return defaults.GetString(key, defaultValue);
    }

    /// <summary>
    /// Keys are the prefix, an underscore and the attribute's kas value, so prefix "Main" with kas
    /// "Zoom" gives "Main_Zoom". Only the first SettingKeyAttribute on a property counts. Enum
    /// properties are read through GetInt and others through GetObject; when the key is missing,
    /// the property's current value is written back.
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

    /// <summary>
    /// Because both layers get the value, later reads still return it after the overlay is cleared
    /// or replaced by Load.
    /// </summary>
    public void SetValue(string key, object value)
    {
        overlay.SetValue(key, value);
        defaults.SetValue(key, value);
    }

    /// <summary>
    /// Enum values are stored as ints so that RestoreProperties can read them back through GetInt.
    /// </summary>
    public void StoreProperties(string prefix, object value)
    {
        Type atype = typeof(SettingKeyAttribute);
        foreach (var i in value.GetType().GetProperties())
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
        overlay.Remove(key);
        defaults.Remove(key);
    }

    /// <summary>
    /// Clear drops only the overrides; values that SetValue already wrote into defaults stay
    /// visible.
    /// </summary>
    public void Clear()
    {
        overlay.Clear();
    }

    /// <summary>
    /// A missing file yields an empty overlay bound to that path, as SettingsStore.Load returns.
    /// </summary>
    public void Load(string filePath)
    {
        overlay = SettingsStore.Load(filePath);
    }

    public void SaveAs(string filePath)
    {
        overlay.SaveAs(filePath);
    }
}

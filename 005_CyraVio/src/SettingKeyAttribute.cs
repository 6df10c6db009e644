// One attribute under several names: [SettingName] is SettingKeyAttribute; [ValueRange], [IntRange]
// and [Range] are the TrackBarRangeAttribute that TrackBarEditor reads.
global using SettingNameAttribute = SettingKeyAttribute;
global using ValueRangeAttribute = TrackBarRangeAttribute;
global using IntRangeAttribute = TrackBarRangeAttribute;
global using RangeAttribute = TrackBarRangeAttribute;
using System;

/// <summary>
/// Names the key a property is stored under by SettingsStore and LayeredSettings (prefix + "_" + kas).
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public sealed class SettingKeyAttribute : Attribute
{
    public SettingKeyAttribute(string key)
    {
        kas = key;
    }

    public string kas { get; }
}

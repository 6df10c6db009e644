/*
 * Property attribute that holds the minimum and maximum TrackBarEditor applies as the track bar's
 * range; the values are stored as given.
 */
using System;

[System.AttributeUsage(System.AttributeTargets.Property)]
public sealed class TrackBarRangeAttribute : Attribute
{
private readonly int minimum;
private readonly int maximum;

public TrackBarRangeAttribute(int min, int max)
{
minimum = min;
maximum = max;
}

public int Minimum { get { return minimum; } }
public int Maximum { get { return maximum; } }
}

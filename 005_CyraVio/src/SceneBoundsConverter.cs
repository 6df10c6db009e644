/*
 * Type converter that lets a property grid show SceneBounds as an expandable object and edit it as
 * text. Converting to string uses SceneBounds.ToString. Converting from string feeds the parsed
 * values, in MinX, MinY, MaxX, MaxY, Elevation order, to the five-argument constructor. Every
 * other conversion is passed to ExpandableObjectConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

public class SceneBoundsConverter : ExpandableObjectConverter
{
	public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
	{
		if (destinationType == typeof(SceneBounds))
		{
			return true;
		}
		return base.CanConvertTo(context, destinationType);
	}

	public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
	{
		if (destinationType == typeof(string) && value is SceneBounds)
		{
			SceneBounds bounds = (SceneBounds)value;
			return bounds.ToString();
		}

		return base.ConvertTo(context, culture, value, destinationType);
	}

	public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
	{
		if (sourceType == typeof(string))
		{
			return true;
		}
		return base.CanConvertFrom(context, sourceType);
	}

	/// <summary>
	/// Parses five separated numbers with the invariant culture; any parse or count failure is
	/// rethrown as one ArgumentException.
	/// </summary>
	public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
	{
		string text = value as string;
		// Parsing happens only when the edited property's type is SceneBounds. Anything else goes
		// to the base converter.
		if (text != null && context.PropertyDescriptor.PropertyType == typeof(SceneBounds))
		{
			try
			{
				// Each character of the separator string acts as a delimiter. Parts after the
				// fifth are ignored.
				string[] array = text.Split(StringTable.Get(22792).ToCharArray());
				return new SceneBounds(double.Parse(array[0], CultureInfo.InvariantCulture), double.Parse(array[1], CultureInfo.InvariantCulture), double.Parse(array[2], CultureInfo.InvariantCulture), double.Parse(array[3], CultureInfo.InvariantCulture), double.Parse(array[4], CultureInfo.InvariantCulture));
			}
			catch
			{
				throw new ArgumentException(StringTable.Get(24560));
			}
		}

		return base.ConvertFrom(context, culture, value);
	}
}

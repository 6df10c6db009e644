/*
 * Collapses equal styles to one shared instance. A dictionary keyed by field-by-field equality
 * maps each distinct style to the first instance interned, and RegisterStyles feeds it every style
 * used by a document's entries.
 */
using System.Collections.Generic;

public class StyleRegistry
{
	private sealed class StyleComparer : IEqualityComparer<Style>
	{
		public bool Equals(Style x, Style y)
		{
			if (x.Layer != y.Layer)
			{
				return false;
			}
			if (x.IsVisible != y.IsVisible)
			{
				return false;
			}
			if (!x.Color.Equals(y.Color))
			{
				return false;
			}
			if (x.IsLineTypeByLayer != y.IsLineTypeByLayer || x.LineCap != y.LineCap)
			{
				return false;
			}
			if (x.IsWeightByLayer != y.IsWeightByLayer || !(x.LineWeight == y.LineWeight))
			{
				return false;
			}
			if (x.LineType != y.LineType)
			{
				return false;
			}
			if (x.Description != y.Description)
			{
				return false;
			}
			return true;
		}

		public int GetHashCode(Style o)
		{
			// Mixes the same fields Equals compares, each step multiplying by 397 and xoring in
			// the next hash; a null Layer adds 0, and Index is never included.
			int result = (((((((((((o.Layer != null) ? o.Layer.GetHashCode() : 0) * 397) ^ o.IsVisible.GetHashCode()) * 397) ^ o.Color.GetHashCode()) * 397) ^ o.IsLineTypeByLayer.GetHashCode()) * 397) ^ o.LineCap.GetHashCode()) * 397) ^ o.IsWeightByLayer.GetHashCode();
			return ((((((result * 397) ^ o.LineWeight.GetHashCode()) * 397) ^ o.LineType.GetHashCode()) * 397) ^ o.Description.GetHashCode());
		}
	}

	private readonly Dictionary<Style, Style> styles;

	public StyleRegistry()
	{
		styles = new Dictionary<Style, Style>(new StyleComparer());
	}

	public void RegisterStyles(Document4 fileData)
	{
		foreach (ShapeCollection group in fileData.Layers)
		{
			foreach (Entity geo in group.Shapes)
			{
				var entry = geo as GeometryEntry;
				if (entry == null)
				{
					continue;
				}
				// The returned instance is discarded; the call only records the style.
				Intern(entry.Key);
			}
		}
	}

	public Style Intern(Style pen)
	{
		// Only the first of several equal styles is stored, so interning a second equal instance
		// returns the first one.
		if (!styles.ContainsKey(pen))
		{
			this.styles.Add(pen, pen);
		}
		return styles[pen];
	}
}

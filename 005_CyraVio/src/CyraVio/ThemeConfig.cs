/*
 * Holds theme colors, a selection, weights, two flag sets, a range, a count and a rotation, all
 * set once by the constructor. The three colors are converted to RgbColor on entry.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace CyraVio {
	/// <summary>
	/// Pack = 1 places fields with no padding between them, so the marshaled size is the sum of the
	/// field sizes.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public class ThemeConfig {
		private Selection selection;
		private RgbColor foreColor;
		private RgbColor backColor;
		private RgbColor accentColor;
		private Weight2 weight;
		private Bool8 primaryFlags;
		private Bool8 secondaryFlags;
		private Range range;
		private int count;
		private Rotation2 rotation;
		public ThemeConfig(Selection selection, Color foreColor, Color backColor, Color accentColor, Weight2 weight, Bool8 primaryFlags, Bool8 secondaryFlags, Range range, int count, Rotation2 rotation) {
			this.selection = selection;
			this.foreColor = new RgbColor(foreColor);
			this.backColor = new RgbColor(backColor);
			this.accentColor = new RgbColor(accentColor);
			this.weight = weight;
			this.primaryFlags = primaryFlags;
			this.secondaryFlags = secondaryFlags;
			this.range = range;
			this.count = count;
			this.rotation = rotation;
		}
	}
}

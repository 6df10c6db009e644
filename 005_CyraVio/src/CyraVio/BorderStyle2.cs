/*
 * Describes how an item's border, fill and shadow are drawn, as a value type. Each color is stored
 * as an RgbColor converted from System.Drawing.Color. Only the fill color can change after
 * construction, through FillColor. The copy constructor copies every field across.
 */
using System.Drawing;
using System.Runtime.InteropServices;

namespace CyraVio {
	public struct BorderStyle2 {
		/// <summary>
		/// MarshalAs I1 makes each bool marshal as a single byte instead of the default four-byte
		/// Win32 BOOL.
		/// </summary>
		[MarshalAs(UnmanagedType.I1)]
		private readonly bool drawBorder;
		private readonly RgbColor borderColor;
		[MarshalAs(UnmanagedType.I1)]
		private readonly bool drawFill;
		/// <summary>
		/// Not readonly, unlike the other fields, because the FillColor setter replaces it.
		/// </summary>
		private RgbColor fillColor;
		[MarshalAs(UnmanagedType.I1)]
		private readonly bool drawShadow;
		private readonly RgbColor shadowColor;
		private readonly Snap snap;
		private readonly float lineWidth;
		private readonly float spacing;
		/// <summary>
		/// Each read converts back with ToColor, and each write wraps the new Color in a fresh
		/// RgbColor.
		/// </summary>
		public Color FillColor {
			get {
				return this.fillColor.ToColor();
			}
			set {
				this.fillColor = new RgbColor(value);
			}
		}
		public BorderStyle2(bool drawBorder, Color borderColor, bool drawFill, Color fillColor, bool drawShadow, Color shadowColor, Snap snap, float lineWidth, float spacing) {
			this.drawBorder = drawBorder;
			this.borderColor = new RgbColor(borderColor);
			this.drawFill = drawFill;
			this.fillColor = new RgbColor(fillColor);
			this.drawShadow = drawShadow;
			this.shadowColor = new RgbColor(shadowColor);
			this.snap = snap;
			this.lineWidth = lineWidth;
			this.spacing = spacing;
		}
		public BorderStyle2(BorderStyle2 other) {
			this.drawBorder = other.drawBorder;
			this.borderColor = other.borderColor;
			this.drawFill = other.drawFill;
			this.fillColor = other.fillColor;
			this.drawShadow = other.drawShadow;
			this.shadowColor = other.shadowColor;
			this.snap = other.snap;
			this.lineWidth = other.lineWidth;
			this.spacing = other.spacing;
		}
	}
}

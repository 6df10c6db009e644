/*
 * Describes one render entry with an anchor, flags, a frame range, an index, a native record, a
 * color, a brush and enabled and visible switches. Anchor, Frame and Brush can be replaced through
 * properties. Every other field is readonly and set only by a constructor. The color arrives as
 * System.Drawing.Color and is stored as RgbColor.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace CyraVio {
	[StructLayout(LayoutKind.Sequential)]
	public class RenderItem {
		private Weight2 anchor;
		private readonly Bool8 flags;
		private Range frame;
		private readonly int index;
		private readonly NativeRecord record;
		private readonly RgbColor color;
		private Rotation2 brush;
		/// <summary>
		/// Both bools marshal as one byte each, as set by MarshalAs I1.
		/// </summary>
		[MarshalAs(UnmanagedType.I1)]
		private readonly bool enabled;
		[MarshalAs(UnmanagedType.I1)]
		private readonly bool visible;
		public Weight2 Anchor {
			get {
				return this.anchor;
			}
			set {
				this.anchor = value;
			}
		}
		public Range Frame {
			get {
				return this.frame;
			}
			set {
				this.frame = value;
			}
		}
		public Rotation2 Brush {
			get {
				return this.brush;
			}
			set {
				this.brush = value;
			}
		}
		public RenderItem(Weight2 anchor, Bool8 flags, Range frame, int index, NativeRecord record, Color color, Rotation2 brush, bool enabled, bool visible) {
			this.anchor = anchor;
			this.flags = flags;
			this.frame = frame;
			this.index = index;
			this.record = record;
			this.color = new RgbColor(color);
			this.brush = brush;
			this.enabled = enabled;
			this.visible = visible;
		}
		/// <summary>
		/// Copies the stored RgbColor directly instead of converting it through Color again.
		/// </summary>
		public RenderItem(RenderItem other) {
			this.anchor = other.anchor;
			this.flags = other.flags;
			this.frame = other.frame;
			this.index = other.index;
			this.record = other.record;
			this.color = other.color;
			this.brush = other.brush;
			this.enabled = other.enabled;
			this.visible = other.visible;
		}
	}
}

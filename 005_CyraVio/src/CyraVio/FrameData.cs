/*
 * Carries per-frame numbers: dimensions, origin and size points, scale and weighting factors, a
 * serial, a rank and a tick range. Sequential layout fixes the field order for marshaling. Every
 * property has a public getter and an internal setter, so only code in the same assembly can fill
 * the record; other callers read it only.
 */
using System.Runtime.InteropServices;

using OpenTK;

namespace CyraVio {
	/// <summary>
	/// Sequential layout keeps fields in declaration order when marshaled, so reordering, adding or
	/// removing a field changes the native layout.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public class FrameData {
		private ulong timestamp;
		private int width;
		private int height;
		private int depth;
		private Point3D origin;
		private Point3D size;
		private double scale;
		/// <summary>
		/// A byte, so opacity is limited to 0–255.
		/// </summary>
		private byte opacity;
		private double weight;
		private double offset;
		private double ratio;
		private ulong serial;
		private int rank;
		/// <summary>
		/// StartTicks and EndTicks are plain longs that are never checked against each other, so
		/// nothing here stops EndTicks from being below StartTicks.
		/// </summary>
		private long startTicks;
		private long endTicks;
		public ulong Timestamp {
			get {
				return this.timestamp;
			}
			internal set {
				this.timestamp = value;
			}
		}
		public int Width {
			get {
				return this.width;
			}
			internal set {
				this.width = value;
			}
		}
		public int Height {
			get {
				return this.height;
			}
			internal set {
				this.height = value;
			}
		}
		public int Depth {
			get {
				return this.depth;
			}
			internal set {
				this.depth = value;
			}
		}
		public Point3D Origin {
			get {
				return this.origin;
			}
			internal set {
				this.origin = value;
			}
		}
		public Point3D Size {
			get {
				return this.size;
			}
			internal set {
				this.size = value;
			}
		}
		public double Scale {
			get {
				return this.scale;
			}
			internal set {
				this.scale = value;
			}
		}
		public byte Opacity {
			get {
				return this.opacity;
			}
			internal set {
				this.opacity = value;
			}
		}
		public double Weight {
			get {
				return this.weight;
			}
			internal set {
				this.weight = value;
			}
		}
		public double Offset {
			get {
				return this.offset;
			}
			internal set {
				this.offset = value;
			}
		}
		public double Ratio {
			get {
				return this.ratio;
			}
			internal set {
				this.ratio = value;
			}
		}
		public ulong Serial {
			get {
				return this.serial;
			}
			internal set {
				this.serial = value;
			}
		}
		public int Rank {
			get {
				return this.rank;
			}
			internal set {
				this.rank = value;
			}
		}
		public long StartTicks {
			get {
				return this.startTicks;
			}
			internal set {
				this.startTicks = value;
			}
		}
		public long EndTicks {
			get {
				return this.endTicks;
			}
			internal set {
				this.endTicks = value;
			}
		}
	}
}

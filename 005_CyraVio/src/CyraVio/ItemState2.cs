/*
 * Bundles an item's color, packed status bits, signature and position; IsVisible reads the packed
 * bit.
 */
using OpenTK;

namespace CyraVio {
    public struct ItemState2 {
		private RgbColor color;
		private StatusFlags flags;
		public Signature appearance;
		private Point3D position;
		public Point3D Position {
			get {
				return this.position;
			}
			set {
				this.position = value;
			}
		}
		public bool IsVisible {
			get {
				return this.flags.IsVisible;
			}
		}
	}
}

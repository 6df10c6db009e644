/*
 * Packs one byte. The high nibble holds four flags: visible (128), locked (64), selected (32) and
 * hidden (16). The low nibble holds a Mode3 kind.
 */
namespace CyraVio {
	public struct StatusFlags {
		private const byte HiddenBit = 16;
		private const byte SelectedBit = 32;
		private const byte LockedBit = 64;
		private const byte VisibleBit = 128;
		private const byte AllBits = 255;
		private const byte FlagsMask = 240;
		private const byte KindMask = 15;
		private byte bits;
		/// <summary>
		/// bits must be zeroed first, because a struct constructor cannot call property setters
		/// until every field is assigned.
		/// </summary>
		public StatusFlags(bool isVisible, bool isLocked, bool isSelected, bool isHidden, Mode3 kind) {
			bits = 0;
			IsVisible = isVisible;
			IsLocked = isLocked;
			IsSelected = isSelected;
			IsHidden = isHidden;
			Kind = kind;
		}
		public bool IsVisible {
			get {
				return (bits & 128) != 0;
			}
			set {
				if (value) {
					bits |= 128;
					return;
				}
				bits &= 127;
			}
		}
		public bool IsLocked {
			get {
				return (bits & 64) != 0;
			}
			set {
				if (value) {
					bits |= 64;
					return;
				}
				bits &= 191;
			}
		}
		public bool IsSelected {
			get {
				return (bits & 32) != 0;
			}
			set {
				if (value) {
					bits |= 32;
					return;
				}
				bits &= 223;
			}
		}
		public bool IsHidden {
			get {
				return (bits & 16) != 0;
			}
			set {
				if (value) {
					bits |= 16;
					return;
				}
				bits &= 239;
			}
		}
		public Mode3 Kind {
			get {
				return (Mode3)(bits & 15);
			}
			set {
				// Keeps the flag nibble and replaces the kind nibble. For example, bits 179 with
				// value 5 gives 176 | 5 = 181. Values above 15 lose their upper bits.
				bits = (byte)(bits & 240 | 15 & (byte)value);
			}
		}
		public static StatusFlags CreateDefault() {
			// Visible and locked with kind zero, so bits equals 192.
			return new StatusFlags(true, true, false, false, default(Mode3));
		}
	}
}

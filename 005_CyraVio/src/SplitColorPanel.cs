/*
 * Draws a bordered control whose client area is split into left and right halves, each filled with
 * a write-only color that starts transparent and repaints when set.
 */
using System.Drawing;
using System.Windows.Forms;

internal sealed class SplitColorPanel : UserControl {
	private Color rightColor = Color.Transparent;
	private Color leftColor = Color.Transparent;
	public SplitColorPanel() : base() {
		this.BorderStyle = BorderStyle.FixedSingle;
	}
	public Color RightColor {
		set {
			this.rightColor = value;
			this.Invalidate();
		}
	}
	public Color LeftColor {
		set {
			this.leftColor = value;
			this.Invalidate();
		}
	}
	protected override void OnPaint(PaintEventArgs e) {
		base.OnPaint(e);
		Rectangle bounds = this.ClientRectangle;
		using (SolidBrush leftBrush = new SolidBrush(this.leftColor)) {
			e.Graphics.FillRectangle(leftBrush, 0, 0, bounds.Width / 2, bounds.Height);
		}
		using (SolidBrush rightBrush = new SolidBrush(this.rightColor)) {
			// Starting at Width/2 and taking the remainder covers odd widths with no gap: width
			// 101 gives left 50 and right 51.
			e.Graphics.FillRectangle(rightBrush, bounds.Width / 2, 0, bounds.Width - bounds.Width / 2, bounds.Height);
		}
	}
}

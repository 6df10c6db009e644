/*
 * A button that paints itself as a swatch of its chosen color. On click it opens a picker dialog
 * set to that color. It raises ColorChanged only when the user confirms a color different from the
 * current one.
 */
using System;
using System.Windows.Forms;

public class ColorPickerButton : Button
{
    private System.Drawing.Color color = System.Drawing.Color.Black;

    public event EventHandler ColorChanged;

    public System.Drawing.Color Color
    {
        get { return color; }
        set { color = value; }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        var g = e.Graphics;
        var r = this.ClientRectangle;
        // When disabled, the swatch is filled with the parent's background color instead, so this
        // needs a non-null Parent at that point.
        using (var brush = new System.Drawing.SolidBrush(this.Enabled ? Color : this.Parent.BackColor)) {
            g.FillRectangle(brush, r);
        }
        // DrawRectangle covers one pixel more than its width and height, so shrinking keeps the
        // right and bottom edges of the border visible.
        r.Width--;
        r.Height--;
        g.DrawRectangle(this.Enabled ? System.Drawing.Pens.Black : System.Drawing.SystemPens.ControlDark, r);
    }

    protected override void OnClick(EventArgs e)
    {
        this.Refresh();
        using (var dialog = new ColorPickerDialog()) {
            dialog.SelectedColor = this.Color;
            if (dialog.ShowDialog() == DialogResult.OK) {
                if (Color != dialog.SelectedColor) {
                    Color = dialog.SelectedColor;
                    EventHandler handler = ColorChanged;
                    if (handler != null) {
                        handler(this, EventArgs.Empty);
                    }
                }
            }
        }
    }
}

using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The swatch of ColorPickerDialog: shows Color. It is also a screen dropper: press the mouse on it,
/// release it anywhere on the screen, and the colour under the pointer becomes Color and ColorChanged is raised.
/// </summary>
internal sealed class ColorPreview : Control {
   /// <summary>The swatch's size.</summary>
   public static readonly Size SwatchSize = new Size(24, 24);

   private Color color;

   /// <summary>Raised when the user picks a colour from the screen.</summary>
   public event EventHandler ColorChanged;

   public ColorPreview() {
      SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw, true);
   }

   public Color Color {
      get { return color; }
      set { color = value; Invalidate(); }
   }

   protected override void OnPaint(PaintEventArgs e) {
      base.OnPaint(e);
      if (!color.IsEmpty) {
         using (SolidBrush brush = new SolidBrush(color)) e.Graphics.FillRectangle(brush, ClientRectangle);
      }
      e.Graphics.DrawRectangle(SystemPens.ControlDark, 0, 0, Width - 1, Height - 1);
   }

   protected override void OnMouseDown(MouseEventArgs e) {
      base.OnMouseDown(e);
      Capture = true;
      Cursor = Cursors.Cross;
   }

   protected override void OnMouseUp(MouseEventArgs e) {
      base.OnMouseUp(e);
      Capture = false;
      Cursor = Cursors.Default;
      using (Bitmap pixel = new Bitmap(1, 1)) {
         using (Graphics g = Graphics.FromImage(pixel)) g.CopyFromScreen(PointToScreen(e.Location), Point.Empty, new Size(1, 1));
         Color = Color.FromArgb(255, pixel.GetPixel(0, 0));
      }
      ColorChanged?.Invoke(this, EventArgs.Empty);
   }
}

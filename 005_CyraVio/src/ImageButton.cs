/*
 * A button drawn from a horizontal strip image with one button-sized frame per state. Mouse and
 * Space-key events set the state and invalidate, and OnPaint copies the matching frame.
 * isMouseEnter records whether the pointer is inside, so a release returns the button to Hovered
 * rather than Normal.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

public class ImageButton : Button
{
    private ButtonState isActivated;
    private bool isMouseEnter;

    public ImageButton()
    {
        this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);
        if (this.Image == null) {
            return;
        }

        Graphics gr = e.Graphics;

        // The frame index is the state's enum value. For example, a 40-pixel-wide button in the
        // Hovered state (2) reads from x = 80.
        int offsetX = this.Size.Width * (int)(isActivated);

        // If the image is not wider than the offset, for example an 80-pixel strip with only two
        // frames, frame 0 is drawn instead.
        gr.DrawImage(this.Image, 0, 0, this.Image.Width > offsetX ?
            new Rectangle(offsetX, 0, this.Size.Width, this.Size.Height) :
            new Rectangle(0, 0, this.Size.Width, this.Size.Height), GraphicsUnit.Pixel);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        base.OnMouseDown(e);
        isActivated = ButtonState.Pressed;
        this.Invalidate();
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
        base.OnMouseUp(e);
        isActivated = isMouseEnter ? ButtonState.Hovered : ButtonState.Normal;
        this.Invalidate();
    }

    protected override void OnMouseEnter(EventArgs e)
    {
        base.OnMouseEnter(e);
        // Entering while still pressed keeps the Pressed frame.
        if (isActivated == ButtonState.Normal) {
            isActivated = ButtonState.Hovered;
        }
        isMouseEnter = true;
        this.Invalidate();
    }

    protected override void OnMouseLeave(EventArgs e)
    {
        base.OnMouseLeave(e);
        if (isActivated == ButtonState.Hovered) {
            isActivated = ButtonState.Normal;
        }
        isMouseEnter = false;
        this.Invalidate();
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        base.OnKeyDown(e);
        // KeyData includes modifiers, so Shift+Space and similar combinations do not press the
        // button.
        if (e.KeyData == Keys.Space) {
            isActivated = ButtonState.Pressed;
            this.Invalidate();
        }
    }

    protected override void OnKeyUp(KeyEventArgs e)
    {
        base.OnKeyUp(e);
        if (e.KeyData == Keys.Space) {
            isActivated = isMouseEnter ? ButtonState.Hovered : ButtonState.Normal;
            this.Invalidate();
        }
    }

    /// <summary>
    /// The values are frame positions in the strip, in the order Normal, Pressed, Hovered.
    /// </summary>
    private enum ButtonState
    {
        Normal = 0,
        Pressed = 1,
        Hovered = 2,
    }
}

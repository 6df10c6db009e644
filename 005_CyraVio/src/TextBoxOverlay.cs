/*
 * A label that stands in for a TextBox while the box is read-only: it mirrors the box's text and,
 * once ReadOnly is set, is placed over the box and shown while the box is hidden. Assigning
 * TargetTextBox moves the event subscriptions from the old box to the new one and syncs text and
 * visibility at once.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

public sealed class TextBoxOverlay : Label {
    private TextBox targetTextBox;
    public TextBoxOverlay() {
        base.AutoSize = false;
        base.Text = string.Empty;
    }
    public TextBox TargetTextBox {
        get {
            return targetTextBox;
        }
        set {
            AttachTextBox(value);
        }
    }
    /// <summary>
    /// AutoSize always reads false and ignores writes, because the overlay's size comes from the
    /// target box.
    /// </summary>
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public override bool AutoSize {
        get {
            return false;
        }
        set {
        }
    }
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public override string Text {
        get {
            return base.Text;
        }
        set {
            base.Text = value;
        }
    }
    protected override void OnPaintBackground(PaintEventArgs pevent) {
        base.OnPaintBackground(pevent);
        if (this.DesignMode) {
            // Yellow marks the otherwise empty label in the designer so it can be found and
            // placed.
            pevent.Graphics.Clear(Color.Yellow);
        }
    }
    private void AttachTextBox(TextBox textBox) {
        if (targetTextBox == textBox) {
            return;
        }
        if (targetTextBox != null) {
            targetTextBox.TextChanged -= new EventHandler(OnTargetTextChanged);
            targetTextBox.ReadOnlyChanged -= new EventHandler(OnTargetReadOnlyChanged);
        }
        if (textBox != null) {
            textBox.TextChanged += new EventHandler(OnTargetTextChanged);
            textBox.ReadOnlyChanged += new EventHandler(OnTargetReadOnlyChanged);
            if (this.DesignMode) {
                // In the designer the overlay is parked as a 12-pixel strip just right of the box
                // instead of covering it.
                this.Location = new Point(textBox.Right + 1, textBox.Top);
                this.Size = new Size(12, textBox.Height);
            }
        }
        targetTextBox = textBox;
        // Text is copied when the box is first attached and whenever the box's text changes.
        if (targetTextBox != null) {
            OnTargetTextChanged(null, null);
        }
        // Called even when the new box is null, but the handler then returns, so the overlay keeps
        // its current visibility.
        OnTargetReadOnlyChanged(null, null);
    }
    private void OnTargetTextChanged(object sender, EventArgs e) {
        Text = targetTextBox.Text;
    }
    private void OnTargetReadOnlyChanged(object sender, EventArgs e) {
        if (this.DesignMode || targetTextBox == null) {
            return;
        }
        if (targetTextBox.ReadOnly) {
            // Covers the box inset by one pixel on each side: a 100 by 20 box at (10, 10) gives a
            // 98 by 18 label at (11, 11). The coordinates are relative to the box's parent, so the
            // two controls line up only if they share that parent.
            this.Location = new Point(targetTextBox.Left + 1, targetTextBox.Top + 1);
            this.Size = new Size(targetTextBox.Size.Width - 2, targetTextBox.Size.Height - 2);
            targetTextBox.Visible = false;
            this.Visible = true;
            return;
        }
        this.Visible = false;
        targetTextBox.Visible = true;
    }
}

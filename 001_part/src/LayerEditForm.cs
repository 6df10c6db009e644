/*
 * A small tool window for picking a colour and stepping through undo and redo. The colour button
 * opens a ColorDialog seeded with the current colour, and choosing OK goes through the Color
 * setter, which repaints the button and raises ValueChanged. The undo and redo buttons keep no
 * history of their own: they only raise UndoClicked and RedoClicked, with this form as the sender.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The form of LayerStartupHost: the colour for the entities of the picked layer (ValueChanged when
/// it is chosen), and undo/redo of the layer's edits.
/// </summary>
internal class LayerEditForm : Form, ICommandForm
{
    private readonly Button m_colorButton = new Button { Dock = DockStyle.Top, Height = 32 };

    private readonly Button m_undoButton = new Button { Dock = DockStyle.Left, Text = "<" };

    private readonly Button m_redoButton = new Button { Dock = DockStyle.Right, Text = ">" };

    private Color color = Color.Black;

    public LayerEditForm()
    {
        FormBorderStyle = FormBorderStyle.FixedToolWindow;
        ClientSize = new Size(180, 64);
        Panel history = new Panel { Dock = DockStyle.Fill };
        history.Controls.Add(m_undoButton);
        history.Controls.Add(m_redoButton);
        Controls.Add(history);
        Controls.Add(m_colorButton);
        // This sets the field directly rather than going through Color, so building the form
        // raises no ValueChanged.
        m_colorButton.BackColor = color;
        m_colorButton.Click += OnColorClick;
        m_undoButton.Click += (s, e) => UndoClicked?.Invoke(this, EventArgs.Empty);
        m_redoButton.Click += (s, e) => RedoClicked?.Invoke(this, EventArgs.Empty);
    }

    internal event EventHandler ValueChanged;

    internal event EventHandler UndoClicked;

    internal event EventHandler RedoClicked;

    public CommandBase Command { get; set; }

    internal Color Color
    {
        get { return color; }
        set
        {
            // Every assignment raises ValueChanged, even one that repeats the current colour.
            color = value;
            m_colorButton.BackColor = value;
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    private void OnColorClick(object sender, EventArgs e)
    {
        using (ColorDialog dialog = new ColorDialog { Color = color })
        {
            // Cancelling the dialog leaves both the colour and the event untouched.
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                Color = dialog.Color;
            }
        }
    }
}

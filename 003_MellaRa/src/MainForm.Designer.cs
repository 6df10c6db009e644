using System.Drawing;
using System.Windows.Forms;

internal partial class MainForm
{
    private System.ComponentModel.IContainer components = null;
    private Button actionControl;
    private Button cancelControl;
    private PanelModeSwitch modeSwitch;
    private NumericUpDown valueControl;

    internal Button ActionControl => actionControl;
    internal Button CancelControl => cancelControl;
    internal PanelModeSwitch ModeSwitch => modeSwitch;

    private void InitializeComponent()
    {
        this.modeSwitch = new PanelModeSwitch { Text = "Panel", Location = new Point(12, 12), AutoSize = true };
        this.valueControl = new NumericUpDown { Location = new Point(12, 40), Width = 160 };
        this.actionControl = new Button { Text = "Execute", Location = new Point(12, 72), Width = 75 };
        this.cancelControl = new Button { Text = "Cancel", Location = new Point(97, 72), Width = 75 };
        this.valueControl.ValueChanged += new System.EventHandler(this.RaiseStatusChanged);
        this.SuspendLayout();
        this.ClientSize = new Size(186, 108);
        this.Controls.AddRange(new Control[] { this.modeSwitch, this.valueControl, this.actionControl, this.cancelControl });
        this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
        this.Name = "MainForm";
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}

/// <summary>The main form's panel-mode switch.</summary>
internal class PanelModeSwitch : CheckBox
{
    internal bool IsChecked => Checked;
}

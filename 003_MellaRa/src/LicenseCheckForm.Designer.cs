using System.Drawing;
using System.Windows.Forms;

internal partial class LicenseCheckForm
{
    private System.ComponentModel.IContainer components = null;

    private void InitializeComponent()
    {
        this.SuspendLayout();
        this.ClientSize = new Size(320, 120);
        this.FormBorderStyle = FormBorderStyle.FixedDialog;
        this.Name = "LicenseCheckForm";
        this.ResumeLayout(false);
    }
}

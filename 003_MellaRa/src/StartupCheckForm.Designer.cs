using System.Drawing;
using System.Windows.Forms;

internal partial class StartupCheckForm
{
    private System.ComponentModel.IContainer components = null;
    private Button btnOK;

    private void InitializeComponent()
    {
        this.btnOK = new Button { Text = "OK", Location = new Point(233, 85), Width = 75 };
        this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
        this.SuspendLayout();
        this.ClientSize = new Size(320, 120);
        this.Controls.Add(this.btnOK);
        this.AcceptButton = this.btnOK;
        this.FormBorderStyle = FormBorderStyle.FixedDialog;
        this.Name = "StartupCheckForm";
        this.ResumeLayout(false);
    }
}

using System.Drawing;
using System.Windows.Forms;
using C1.Win.C1Input;
using C1.Win.C1Themes;

internal partial class InputDialog
{
    private C1NumericEdit firstInput;
    private C1NumericEdit secondInput;
    private C1NumericEdit thirdInput;

    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.firstLabel = new Label { Text = "X", Location = new Point(12, 15), AutoSize = true };
        this.secondLabel = new Label { Text = "Y", Location = new Point(12, 44), AutoSize = true };
        this.thirdLabel = new Label { Text = "Z", Location = new Point(12, 73), AutoSize = true };
        this.firstInput = new C1NumericEdit { Location = new Point(40, 12), Width = 140 };
        this.secondInput = new C1NumericEdit { Location = new Point(40, 41), Width = 140 };
        this.thirdInput = new C1NumericEdit { Location = new Point(40, 70), Width = 140 };
        this.acceptButton = new C1Button { Text = "OK", Location = new Point(105, 102), Width = 75 };
        this.themeController = new C1ThemeController();
        this.components.Add(this.themeController);
        this.acceptButton.Click += new System.EventHandler(this.AcceptClick);
        this.SuspendLayout();
        this.ClientSize = new Size(196, 136);
        this.Controls.AddRange(new Control[] { this.firstLabel, this.secondLabel, this.thirdLabel, this.firstInput, this.secondInput, this.thirdInput, this.acceptButton });
        this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
        this.AcceptButton = this.acceptButton;
        this.Name = "InputDialog";
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}

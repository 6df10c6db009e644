using System.Drawing;
using System.Windows.Forms;
using C1.Win.C1Input;

public partial class OptionsForm
{
    private System.ComponentModel.IContainer components = null;
    private C1NumericEdit PhotorefractiveBinding;
    private C1NumericEdit SpeedFactorBinding;
    private C1NumericEdit WaterSurfaceThicknessBinding;

    private void InitializeComponent()
    {
        this.PhotorefractiveBinding = new C1NumericEdit { Location = new Point(12, 12), Width = 120 };
        this.SpeedFactorBinding = new C1NumericEdit { Location = new Point(12, 41), Width = 120 };
        this.WaterSurfaceThicknessBinding = new C1NumericEdit { Location = new Point(12, 70), Width = 120 };
        this.SuspendLayout();
        this.ClientSize = new Size(146, 104);
        this.Controls.AddRange(new Control[] { this.PhotorefractiveBinding, this.SpeedFactorBinding, this.WaterSurfaceThicknessBinding });
        this.Name = "OptionsForm";
        this.ResumeLayout(false);
    }
}

using System.Drawing;
using System.Windows.Forms;
using C1.Win.C1Input;

public partial class OptionsForm2
{
    private System.ComponentModel.IContainer components = null;
    private C1NumericEdit nudBufferSize;
    private CheckBox nudLimitPointCount;
    private C1NumericEdit nudPointCountMax;
    private CheckBox nudLimitPointCountDraft;
    private C1NumericEdit nudPointCountMaxDraft;
    private TrackBar nudZoomCoefficient;

    private void InitializeComponent()
    {
        this.nudBufferSize = new C1NumericEdit { Location = new Point(12, 12), Width = 120, DecimalPlaces = 0 };
        this.nudLimitPointCount = new CheckBox { Location = new Point(12, 41), AutoSize = true };
        this.nudPointCountMax = new C1NumericEdit { Location = new Point(40, 41), Width = 120, DecimalPlaces = 0 };
        this.nudLimitPointCountDraft = new CheckBox { Location = new Point(12, 70), AutoSize = true };
        this.nudPointCountMaxDraft = new C1NumericEdit { Location = new Point(40, 70), Width = 120, DecimalPlaces = 0 };
        this.nudZoomCoefficient = new TrackBar { Location = new Point(12, 99), Width = 148, Minimum = 1, Maximum = 100 };
        this.SuspendLayout();
        this.ClientSize = new Size(176, 150);
        this.Controls.AddRange(new Control[] { this.nudBufferSize, this.nudLimitPointCount, this.nudPointCountMax, this.nudLimitPointCountDraft, this.nudPointCountMaxDraft, this.nudZoomCoefficient });
        this.Name = "OptionsForm2";
        this.ResumeLayout(false);
    }
}

/*
 * An options dialog. It ties each maximum-count control to its matching limit control, writes the
 * control values into the application settings, and then applies the buffer size to the viewer.
 * SaveOptions persists the settings before pushing the buffer size and refreshing the view
 * buffers, so the values applied are the ones just saved.
 */
using C1.Win.C1Input;
using MsfCommon;
using CyraVio.DB;
using System.Windows.Forms;

public partial class OptionsForm2 : Form, IOptionsHost
{
    public OptionsForm2()
    {
        InitializeComponent();
        // Binds a property of each maximum-count field to a property of its limit control. The
        // draft pair is bound the same way as the main pair.
        this.nudPointCountMax.DataBindings.Add(LookupKeys.GetString(21795), this.nudLimitPointCount, LookupKeys.GetString(21803));
        this.nudPointCountMaxDraft.DataBindings.Add(LookupKeys.GetString(21795), this.nudLimitPointCountDraft, LookupKeys.GetString(21803));
    }

    public void SaveOptions()
    {
        var s = MellaRa.Properties.Settings.Default;
        s.BufferSize = this.nudBufferSize.IntValue;
        s.LimitPointCount1 = this.nudLimitPointCount.Checked;
        s.PointCountMax1 = this.nudPointCountMax.IntValue;
        s.LimitPointCountDraft1 = this.nudLimitPointCountDraft.Checked;
        s.PointCountMaxDraft1 = this.nudPointCountMaxDraft.IntValue;
        s.ZoomCoefficient1 = this.nudZoomCoefficient.Value;
        s.Save();
        // The setting is in megabytes and is converted to bytes as a long. For example, 4096
        // becomes 4294967296, which would overflow an int product.
        PointCloudApi.SetViewerBufferSize3(s.BufferSize * 1024L * 1024L);
        ViewCallbacks.UpdateBuffers();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
            components.Dispose();
        base.Dispose(disposing);
    }
}

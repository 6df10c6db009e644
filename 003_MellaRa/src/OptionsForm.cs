/*
 * An options dialog that moves three values between MellaRa.Properties.Settings.Default and its
 * binding controls. LoadOptions copies the photorefractive value, speed factor and water-surface
 * thickness into the bindings. SaveOptions copies them back and then persists the settings.
 */
using System.Windows.Forms;

/// <summary>
/// オプション設定画面です。
/// </summary>
public partial class OptionsForm : Form, IOptionsHost
{
    /// <summary>
    /// 新しいインスタンスを作成します。
    /// </summary>
    public OptionsForm()
    {
        InitializeComponent();
    }

    /// <summary>
    /// 保存されている設定値を画面に読み込みます。
    /// </summary>
    public void LoadOptions()
    {
        MellaRa.Properties.Settings settings = MellaRa.Properties.Settings.Default;
        PhotorefractiveBinding.Value = settings.Photorefractive;
        SpeedFactorBinding.Value = settings.SpeedFactor;
        WaterSurfaceThicknessBinding.Value = settings.RejectWaterSurfacePointsThickness;
    }

    /// <summary>
    /// 画面の設定値を保存します。
    /// </summary>
    public void SaveOptions()
    {
        MellaRa.Properties.Settings settings = MellaRa.Properties.Settings.Default;
        settings.Photorefractive = PhotorefractiveBinding.Value;
        settings.SpeedFactor = SpeedFactorBinding.Value;
        settings.RejectWaterSurfacePointsThickness = WaterSurfaceThicknessBinding.Value;
        // Without Save the new values would last only for the current run of the application.
        settings.Save();
    }

    /// <summary>
    /// リソースのクリーンアップを行います。
    /// </summary>
    /// <param name="disposing"></param>
    protected override void Dispose(bool disposing)
    {
        // Managed components are disposed only on an explicit Dispose, not during finalization.
        if (disposing)
        {
            if (this.components != null)
            {
                this.components.Dispose();
            }
        }
        base.Dispose(disposing);
    }
}

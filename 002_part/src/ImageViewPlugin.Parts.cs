using System.Collections.Generic;

/// <summary>
/// 対象:Image
/// 機能:画像レイヤーのデータと設定
/// </summary>
public partial class ImageViewPlugin
{
    private ImageDocument document;

    /// <summary>The image's corners (ImageDocument.AddViewData); they make the layer's view range.</summary>
    private readonly List<MXYZ> viewData = new List<MXYZ>();

    private readonly ImageViewSettings settings = new ImageViewSettings();

    private readonly ImageViewSettingsFace settingsFace;

    public ImageViewPlugin()
    {
        settingsFace = new ImageViewSettingsFace(settings);
    }

    /// <summary>The settings are kept as attributes of the layer's parameter file.</summary>
    private ParameterStore xmlNodeFace => CommandParams;

    public override void CheckViewRange(ViewRange minmax)
    {
        base.CheckViewRange(minmax);

        foreach (MXYZ point in viewData)
        {
            minmax.CheckViewRange(in point);
        }
    }
}

/// <summary>
/// 画像の表示設定: Transparency 0 is opaque, 1 fully see-through.
/// </summary>
public class ImageViewSettings
{
    public bool Visible { get; set; } = true;

    public bool UseTransparency { get; set; } = true;

    public double Transparency { get; set; }
}

/// <summary>
/// 画像の表示設定の画面: what the settings grid shows and changes.
/// </summary>
public class ImageViewSettingsFace
{
    private readonly ImageViewSettings settings;

    public ImageViewSettingsFace(ImageViewSettings settings)
    {
        this.settings = settings;
    }

    public bool Visible
    {
        get => settings.Visible;
        set => settings.Visible = value;
    }

    public bool UseTransparency
    {
        get => settings.UseTransparency;
        set => settings.UseTransparency = value;
    }

    public double Transparency
    {
        get => settings.Transparency;
        set => settings.Transparency = value;
    }
}

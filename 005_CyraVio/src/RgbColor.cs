using System.Drawing;

/// <summary>
/// 不透明の色
/// </summary>
public struct RgbColor
{
    /// <summary>
    /// 色情報の取り出し
    /// </summary>
    public byte Red
    {
        get
        {
            return this.red;
        }
    }

    /// <summary>
    /// 色情報の取り出し
    /// </summary>
    public byte Green
    {
        get
        {
            return this.green;
        }
    }

    /// <summary>
    /// 色情報の取り出し
    /// </summary>
    public byte Blue
    {
        get
        {
            return this.blue;
        }
    }

    /// <summary>
    /// インスタンスのコンストラクタ
    /// </summary>
    public RgbColor(Color lv_cColor)
    {
        this.red = lv_cColor.R;
        this.green = lv_cColor.G;
        this.blue = lv_cColor.B;
    }

    public Color ToColor()
    {
        // Alpha is always rebuilt as 255, so converting to RgbColor and back makes any colour
        // opaque.
        return Color.FromArgb(255, (int)this.red, (int)this.green, (int)this.blue);
    }

    /// <summary>
    /// 無透明の場合の赤
    /// </summary>
    private readonly byte red;

    /// <summary>
    /// 無透明の場合の緑
    /// </summary>
    private readonly byte green;

    /// <summary>
    /// 無透明の場合の青
    /// </summary>
    private readonly byte blue;
}

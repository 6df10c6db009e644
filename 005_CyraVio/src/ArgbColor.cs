using System.Drawing;

/// <summary>
/// 透明度付き色
/// </summary>
public struct ArgbColor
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
    /// 色情報の取り出し
    /// </summary>
    public byte Alpha
    {
        get
        {
            return this.alpha;
        }
    }

    /// <summary>
    /// インスタンスのコンストラクタ
    /// </summary>
    public ArgbColor(Color lv_cColor)
    {
        this.red = lv_cColor.R;
        this.green = lv_cColor.G;
        this.blue = lv_cColor.B;
        this.alpha = lv_cColor.A;
    }

    /// <summary>
    /// 色 構造体を取り出すメソッド
    /// </summary>
    public Color ToColor()
    {
        return Color.FromArgb((int)this.alpha, (int)this.red, (int)this.green, (int)this.blue);
    }

    /// <summary>
    /// 赤
    /// </summary>
    private readonly byte red;

    /// <summary>
    /// 緑
    /// </summary>
    private readonly byte green;

    /// <summary>
    /// 青
    /// </summary>
    private readonly byte blue;

    /// <summary>
    /// 透明度
    /// </summary>
    private readonly byte alpha;
}

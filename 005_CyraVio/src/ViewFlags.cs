/// <summary>
/// プロジェクト用オプションクラス
/// </summary>
public class ViewFlags
{
    /// <summary>
    /// The default constructor sets only primary to true and leaves the other two false.
    /// </summary>
    private bool primary;
    private bool secondary;
    private bool tertiary;

    /// <summary>既定のコンストラクター</summary>
    public ViewFlags() => this.Primary = true;

    /// <summary>引数付きのコンストラクター</summary>
    /// <param name="showWind3D">Primaryに設定する値</param>
    /// <param name="showEye3D">Secondaryに設定する値</param>
    /// <param name="showLight">Tertiaryに設定する値</param>
    public ViewFlags(bool showWind3D, bool showEye3D, bool showLight)
    {
        // Each argument is stored as given, and the three flags do not depend on one another.
        Primary = showWind3D;
        Secondary = showEye3D;
        Tertiary = showLight;
    }

    /// <summary>三次元ビューを表示する場合に指定する</summary>
    public bool Primary { get => primary; set => primary = value; }
    /// <summary>フライビューを表示する場合に指定する</summary>
    public bool Secondary { get => secondary; set => secondary = value; }
    /// <summary>ライティング設定を表示する場合に指定する</summary>
    public bool Tertiary { get => tertiary; set => tertiary = value; }
}

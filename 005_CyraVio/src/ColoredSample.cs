using System.Drawing;
using System.Runtime.InteropServices;

/// <summary>
/// 軌跡コンテンツ情報（グラフィックパイプライン渡し用）
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct ColoredSample
{
	/// <summary>
	/// 色
	/// </summary>
	private RgbColor color;

	/// <summary>
	/// 種別
	/// </summary>
	private Orientation kind;

	/// <summary>
	/// 値
	/// </summary>
	private double offset;

	/// <summary>
	/// インスタンスのコンストラクタ
	/// </summary>
	public ColoredSample(double lv_dblLevel, Color lv_cColor, Orientation lv_eWire)
	{
		// The colour is stored without alpha; any transparency in the input is dropped here.
		color = new RgbColor(lv_cColor);
		kind = lv_eWire;
		offset = lv_dblLevel;
	}

	/// <summary>
	/// 設定されている色を取得する
	/// </summary>
	public Color Color => color.ToColor();

	/// <summary>
	/// 情報の取り出し
	/// </summary>
	public Orientation Kind => kind;

	/// <summary>
	/// 情報の取り出し
	/// </summary>
	public double Offset => offset;
}

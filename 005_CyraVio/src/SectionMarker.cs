/// <summary>
/// 目印情報
/// </summary>
public struct SectionMarker
{
	/// <summary>
	/// 種別
	/// </summary>
	public TextFlags Kind;

	/// <summary>
	/// オフセット
	/// </summary>
	public double Offset;

	/// <summary>
	/// 番号
	/// </summary>
	public int Index;

	/// <summary>
	/// インスタンスのコンストラクタ
	/// </summary>
	public SectionMarker(TextFlags lv_xyFlow, double lv_dblLevel, int lv_nCoef)
	{
		Kind = lv_xyFlow;
		Offset = lv_dblLevel;
		Index = lv_nCoef;
	}
}

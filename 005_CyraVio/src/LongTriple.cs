/// <summary>
/// long 値の三つ組
/// </summary>
public struct LongTriple
{
	/// <summary>
	/// 第1の値
	/// </summary>
	public long First;

	/// <summary>
	/// 第2の値
	/// </summary>
	public long Second;

	/// <summary>
	/// 第3の値
	/// </summary>
	public long Third;

	/// <summary>
	/// インスタンスのコンストラクタ
	/// </summary>
	public LongTriple(long lv_lngFirst, long lv_lngSecond, long lv_lngThird)
	{
		First = lv_lngFirst;
		Second = lv_lngSecond;
		Third = lv_lngThird;
	}
}

/// <summary>
/// long 値の組
/// </summary>
public struct LongPair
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
	/// インスタンスのコンストラクタ
	/// </summary>
	public LongPair(long lv_lngIJToAnchor, long lv_lngIJKToAnchor)
	{
		First = lv_lngIJToAnchor;
		Second = lv_lngIJKToAnchor;
	}
}

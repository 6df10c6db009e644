/// <summary>
/// 換算メソッド郡
/// </summary>
public static class PercentUnits
{
	/// <summary>
	/// 値を 100 倍して返す
	/// </summary>
	public static double ToPercent(double lv_dblKisi)
	{
		return lv_dblKisi * 100.0;
	}

	/// <summary>
	/// 第1の値と、第2・第3の値の積を、それぞれ 100 倍して合計する
	/// </summary>
	public static double ToPercentCombined(double lv_dblI, double lv_dblIJLength, double lv_dblIJ2DLength)
	{
		return lv_dblI * 100.0 + lv_dblIJLength * lv_dblIJ2DLength * 100.0;
	}
}

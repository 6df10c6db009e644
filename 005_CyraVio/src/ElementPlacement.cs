using System.Runtime.InteropServices;
using CyraVio;

/// <summary>
/// 配置情報
/// </summary>
public struct ElementPlacement
{
	/// <summary>
	/// 優先度
	/// </summary>
	private Priority priority;

	/// <summary>
	/// 状態
	/// </summary>
	private ItemState state;

	/// <summary>
	/// 大きさ
	/// </summary>
	private Point3D size;

	/// <summary>
	/// オフセット
	/// </summary>
	private Point3D offset;

	/// <summary>
	/// インスタンスのコンストラクタ
	/// </summary>
	public ElementPlacement(Priority lv_nModel, ItemState lv_nVisible, in Point3D lv_pos1Size, in Point3D lv_pos5Offset)
	{
		priority = lv_nModel;
		state = lv_nVisible;
		size = lv_pos1Size;
		offset = lv_pos5Offset;
	}

	/// <summary>
	/// 既定の配置情報
	/// </summary>
	public static ElementPlacement Default
	{
		get
		{
			int nModel = 2;
			int nVisible = 0;
			Point3D size = new Point3D(0.01, 0.01, 0.01);
			// The numeric codes are cast to the enums, so their meaning depends on how Priority
			// and ItemState are declared.
			return new ElementPlacement((Priority)nModel, (ItemState)nVisible, ref size, ref Point3D.Empty);
		}
	}
}

/// <summary>
/// 断面コンパイルメンバのクラス
/// </summary>
public class DrawElement
{
	/// <summary>
	/// 名称
	/// </summary>
	public string Name
	{
		get
		{
			return name;
		}
		set
		{
			name = value;
		}
	}

	/// <summary>
	/// 文字列表現
	/// </summary>
	public string Description
	{
		get
		{
			return description;
		}
		set
		{
			description = value;
		}
	}

	/// <summary>
	/// 距離。メンバのプロパティ類を、断面線の始点から垂直に落とした位置（位置ベクトルのＸ成分と同じ）
	/// </summary>
	public virtual double ElementDistance => 0.0;

	/// <summary>
	/// 名称
	/// </summary>
	private string name = string.Empty;

	/// <summary>
	/// 文字列表現
	/// </summary>
	private string description = string.Empty;
}

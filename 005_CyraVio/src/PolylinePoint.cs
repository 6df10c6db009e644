using CyraVio;

/// <summary>
/// 等値線を構成する１点
/// </summary>
public class PolylinePoint
{
	/// <summary>
	/// インスタンスの既定のコンストラクタ
	/// </summary>
	public PolylinePoint()
	{
	}

	/// <summary>
	/// インスタンスの複写コンストラクタ
	/// </summary>
	public PolylinePoint(PolylinePoint lv_pointSource)
	{
		Label = lv_pointSource.Label;
		Position = lv_pointSource.Position;
		Value = lv_pointSource.Value;
		Tag = lv_pointSource.Tag;
	}

	/// <summary>
	/// 任意の文字列
	/// </summary>
	public string Label
	{
		get
		{
			return label;
		}
		set
		{
			label = value;
		}
	}

	/// <summary>
	/// 点
	/// </summary>
	public Point3D Position
	{
		get
		{
			return position;
		}
		set
		{
			position = value;
		}
	}

	/// <summary>
	/// 値
	/// </summary>
	public double Value
	{
		get
		{
			return value;
		}
		set
		{
			this.value = value;
		}
	}

	/// <summary>
	/// 付加情報
	/// </summary>
	public object Tag
	{
		get
		{
			return tag;
		}
		set
		{
			tag = value;
		}
	}

	/// <summary>
	/// 任意の文字列
	/// </summary>
	private string label = string.Empty;

	/// <summary>
	/// 点
	/// </summary>
	private Point3D position;

	/// <summary>
	/// 値
	/// </summary>
	private double value;

	/// <summary>
	/// 付加情報
	/// </summary>
	private object tag;
}

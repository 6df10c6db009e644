using System.Runtime.InteropServices;
using CyraVio;

/// <summary>
/// 断面コンパイルメンバ（点）のクラス
/// </summary>
public class PointElement : DrawElement
{
	/// <summary>
	/// 点の位置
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
	/// 点の距離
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
	/// 付加情報（ボーリング孔など）
	/// </summary>
	public object Payload
	{
		get
		{
			return payload;
		}
		set
		{
			payload = value;
		}
	}

	/// <summary>
	/// 距離。メンバのプロパティ類を、断面線の始点から垂直に落とした位置（位置ベクトルのＸ成分と同じ）
	/// </summary>
	public override double ElementDistance => Value;

	/// <summary>
	/// インスタンスの既定のコンストラクタ
	/// </summary>
	public PointElement()
	{
	}

	/// <summary>
	/// インスタンスのコンストラクタ
	/// </summary>
	public PointElement(in Point3D lv_pos1Pos, double lv_dblMem1Level, object lv_objInfo)
	{
		Position = lv_pos1Pos;
		Value = lv_dblMem1Level;
		Payload = lv_objInfo;
	}

	/// <summary>
	/// インスタンスの複写コンストラクタ
	/// </summary>
	public PointElement(PointElement lv_membSource)
	{
		Position = lv_membSource.Position;
		Value = lv_membSource.Value;
		Payload = lv_membSource.Payload;
	}

	/// <summary>
	/// インスタンスの文字列化
	/// </summary>
	/// <returns>インスタンスの文字列表現</returns>
	public override string ToString()
	{
		return Formatter.Format(this);
	}

	/// <summary>
	/// 点の位置
	/// </summary>
	private Point3D position;

	/// <summary>
	/// 点の距離
	/// </summary>
	private double value;

	/// <summary>
	/// 付加情報（ボーリング孔など）
	/// </summary>
	private object payload;
}

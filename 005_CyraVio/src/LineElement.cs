using System.Runtime.InteropServices;
using CyraVio;

/// <summary>
/// 断面コンパイルメンバ（線分）のクラス
/// </summary>
public class LineElement : DrawElement
{
	/// <summary>
	/// 始点の位置
	/// </summary>
	public Point3D StartPoint
	{
		get
		{
			return startPoint;
		}
		set
		{
			startPoint = value;
		}
	}

	/// <summary>
	/// 始点の距離
	/// </summary>
	public double StartValue
	{
		get
		{
			return startValue;
		}
		set
		{
			startValue = value;
		}
	}

	/// <summary>
	/// 終点の位置
	/// </summary>
	public Point3D EndPoint
	{
		get
		{
			return endPoint;
		}
		set
		{
			endPoint = value;
		}
	}

	/// <summary>
	/// 終点の距離
	/// </summary>
	public double EndValue
	{
		get
		{
			return endValue;
		}
		set
		{
			endValue = value;
		}
	}

	/// <summary>
	/// 付加情報（ボーリング孔など）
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
	/// 距離。メンバのプロパティ類を、断面線の始点から垂直に落とした位置（位置ベクトルのＸ成分と同じ）
	/// </summary>
	public override double ElementDistance
	{
		get
		{
			// This is the midpoint of the two distances. For example, start 10 and end 30 give 20.
			return (StartValue + EndValue) / 2.0;
		}
	}

	/// <summary>
	/// インスタンスの既定のコンストラクタ
	/// </summary>
	public LineElement()
	{
	}

	/// <summary>
	/// インスタンスのコンストラクタ
	/// </summary>
	public LineElement(in Point3D lv_pos1Pos, double lv_dblMem1Level, in Point3D lv_pos2Pos, double lv_dblMem2Level, object lv_objInfo)
	{
		StartPoint = lv_pos1Pos;
		StartValue = lv_dblMem1Level;
		EndPoint = lv_pos2Pos;
		EndValue = lv_dblMem2Level;
		Tag = lv_objInfo;
	}

	/// <summary>
	/// インスタンスの複写コンストラクタ
	/// </summary>
	public LineElement(LineElement lv_membSource)
	{
		StartPoint = lv_membSource.StartPoint;
		StartValue = lv_membSource.StartValue;
		EndPoint = lv_membSource.EndPoint;
		EndValue = lv_membSource.EndValue;
		Tag = lv_membSource.Tag;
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
	/// 線分断面コンパイルメンバ始点の位置
	/// </summary>
	private Point3D startPoint;

	/// <summary>
	/// 線分断面コンパイルメンバ始点の距離
	/// </summary>
	private double startValue;

	/// <summary>
	/// 線分断面コンパイルメンバ終点の位置
	/// </summary>
	private Point3D endPoint;

	/// <summary>
	/// 線分断面コンパイルメンバ終点の距離
	/// </summary>
	private double endValue;

	/// <summary>
	/// 付加情報（ボーリング孔など）
	/// </summary>
	private object tag;
}

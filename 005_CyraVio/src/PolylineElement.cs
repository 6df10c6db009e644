using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CyraVio;

/// <summary>
/// 断面コンパイルメンバ（等値線）のクラス
/// </summary>
public class PolylineElement : DrawElement, IEnumerable<PolylinePoint>, IEnumerable
{
	/// <summary>
	/// 折れ線を形成する位置と値の配列
	/// </summary>
	public List<PolylinePoint> Points => points;

	/// <summary>
	/// 距離。メンバのプロパティ類を、断面線の始点から垂直に落とした位置（位置ベクトルのＸ成分と同じ）
	/// </summary>
	public override double ElementDistance
	{
		get
		{
			// This is the mean of the point distances. For example, 0, 10 and 50 give 20.
			// Average() throws InvalidOperationException when there are no points.
			return (from mlev in Points
				select mlev.Value).Average();
		}
	}

	/// <summary>
	/// インスタンスの既定のコンストラクタ
	/// </summary>
	public PolylineElement()
	{
	}

	/// <summary>
	/// インスタンスのコンストラクタ
	/// </summary>
	public PolylineElement(IEnumerable<PolylinePoint> lv_membLevels)
	{
		Points.AddRange(lv_membLevels);
	}

	/// <summary>
	/// インスタンスの複写コンストラクタ
	/// </summary>
	public PolylineElement(PolylineElement lv_membesSource)
	{
		Points.AddRange(lv_membesSource.Points);
	}

	/// <summary>
	/// インスタンスの既定の反復子を返す
	/// </summary>
	/// <returns>インスタンスの既定の反復子</returns>
	IEnumerator IEnumerable.GetEnumerator()
	{
		return Points.GetEnumerator();
	}

	/// <summary>
	/// インスタンスの既定の反復子を返す
	/// </summary>
	/// <returns>インスタンスの既定の反復子</returns>
	IEnumerator<PolylinePoint> IEnumerable<PolylinePoint>.GetEnumerator()
	{
		return Points.GetEnumerator();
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
	/// 折れ線を形成する位置と値の配列
	/// </summary>
	private readonly List<PolylinePoint> points = new List<PolylinePoint>();
}

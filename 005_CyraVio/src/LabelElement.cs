using System.Runtime.InteropServices;
using CyraVio;

/// <summary>
/// 断面コンパイルメンバ（ラベル）のクラス
/// </summary>
public class LabelElement : DrawElement
{
	/// <summary>
	/// 点の位置
	/// </summary>
	public Point2D Point
	{
		get
		{
			return point;
		}
		set
		{
			point = value;
		}
	}

	/// <summary>
	/// メンバに反映されるラベル文字列
	/// </summary>
	public string Text
	{
		get
		{
			return text;
		}
		set
		{
			text = value;
		}
	}

	/// <summary>
	/// 距離。メンバのプロパティ類を、断面線の始点から垂直に落とした位置（位置ベクトルのＸ成分と同じ）
	/// </summary>
	public override double ElementDistance => Point.X;

	/// <summary>
	/// インスタンスの既定のコンストラクタ
	/// </summary>
	public LabelElement()
	{
	}

	/// <summary>
	/// インスタンスのコンストラクタ
	/// </summary>
	public LabelElement(in Point2D lv_pos1Pos, string lv_sLabel)
	{
		// Text is not initialised by the default constructor, so it stays null until set; saving a
		// null Text throws.
		Point = lv_pos1Pos;
		Text = lv_sLabel;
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
	/// ラベル断面コンパイルメンバの位置
	/// </summary>
	private Point2D point;

	/// <summary>
	/// メンバに反映されるラベル文字列
	/// </summary>
	private string text;
}

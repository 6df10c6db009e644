using System;


/// <summary>
/// 组成网格的半边
/// </summary>
public class HalfEdge
{
	#region 常规属性
	/// <summary>
	/// 获取或设置起点
	/// </summary>
	public Point2 Vertex
	{
		get { return _vertex; }
		set { _vertex = value; }
	}
	/// <summary>
	/// 获取终点，即下一条半边的起点
	/// </summary>
	public Point2 NextVertex
	{
		// Throws when Next is null, so an edge must be linked before its end vertex is read.
		get { return Next.Vertex; }
	}
	/// <summary>
	/// 获取或设置前一条半边
	/// </summary>
	public HalfEdge Previous
	{
		get { return _previous; }
		set { _previous = value; }
	}
	/// <summary>
	/// 获取或设置后一条半边
	/// </summary>
	public HalfEdge Next
	{
		get { return _next; }
		set { _next = value; }
	}
	/// <summary>
	/// 获取或设置标记
	/// </summary>
	public bool IsMarked
	{
		get { return _marked; }
		set { _marked = value; }
	}
	/// <summary>
	/// 获取或设置选中状态
	/// </summary>
	public bool IsSelected
	{
		get { return _selected; }
		set { _selected = value; }
	}
	/// <summary>
	/// 获取或设置可见状态
	/// </summary>
	public bool IsVisible
	{
		get { return _visible; }
		set { _visible = value; }
	}
	/// <summary>
	/// 获取或设置序号
	/// </summary>
	public int Index
	{
		get { return _index; }
		set { _index = value; }
	}
	#endregion

	/// <summary>
	/// 从给定半边开始，在它及其后两条半边中查找已标记的半边
	/// </summary>
	/// <returns>找不到时返回 null</returns>
	public static HalfEdge FindMarked(HalfEdge start)
	{
		// Looks at most three edges: the start and its next two. Past the third edge nothing is
		// checked, whatever the chain length.
		HalfEdge edge = start;
		if (!edge.IsMarked)
		{
			// Needs Next links on the start and its successor, or this throws.
			edge = edge.Next;
			if (!edge.IsMarked)
			{
				edge = edge.Next;
			}
		}
		if (!edge.IsMarked)
		{
			return null;
		}
		return edge;
	}

	#region  重载

	/// <summary>
	/// 以字符串形式表示
	/// </summary>
	/// <returns>起点的字符串</returns>
	public override string ToString()
	{
		return Vertex.ToString();
	}
	#endregion

	#region private var

	private Point2 _vertex;
	private HalfEdge _previous;
	private HalfEdge _next;
	private bool _marked;
	private bool _selected;
	/// <summary>
	/// New edges start visible, while marked and selected start false.
	/// </summary>
	private bool _visible = true;
	private int _index;

	#endregion
}

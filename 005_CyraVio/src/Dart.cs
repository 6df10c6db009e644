/// <summary>
/// 表示半边上的有向子边
/// </summary>
public struct Dart
{
	#region 构造函数
	/// <summary>
	/// 用一条半边及指示方向的值构造
	/// </summary>
	/// <param name="edge"></param>
	/// <param name="reversed"></param>
	public Dart(HalfEdge edge, bool reversed)
	{
		_edge = edge;
		_reversed = reversed;
	}

	/// <summary>
	/// 拷贝构造函数
	/// </summary>
	/// <param name="dart"></param>
	public Dart(Dart dart)
	{
		_edge = dart._edge;
		_reversed = dart._reversed;
	}
	#endregion

	#region 属性
	/// <summary>
	/// 获取指向的顶点
	/// </summary>
	public Point2 Target
	{
		// Reversed means the dart points back to the edge's own start vertex; otherwise it points
		// to the next edge's start.
		get { return _reversed ? _edge.Vertex : _edge.NextVertex; }
	}

	/// <summary>
	/// 获取或设置所依附的半边
	/// </summary>
	public HalfEdge Edge
	{
		get { return _edge; }
		set { _edge = value; }
	}

	/// <summary>
	/// 获取或设置方向
	/// </summary>
	public bool Reversed
	{
		get { return _reversed; }
		set { _reversed = value; }
	}

	/// <summary>
	/// 获取指向顶点的 X 坐标
	/// </summary>
	public double X
	{
		get { return Target.TmX; }
	}

	/// <summary>
	/// 获取指向顶点的 Y 坐标
	/// </summary>
	public double Y
	{
		get { return Target.TmY; }
	}
	#endregion

	#region 操作符
	/// <summary>
	/// 判断两子边是否相同
	/// </summary>
	/// <param name="dart1"></param>
	/// <param name="dart2"></param>
	/// <returns></returns>
	public static bool operator ==(Dart dart1, Dart dart2)
	{
		// Equality is by edge reference plus direction, so two darts on the same edge with
		// opposite directions differ.
		return ((dart1._edge == dart2._edge) && (dart1._reversed == dart2._reversed));
	}

	/// <summary>
	/// 判断两子边是否不同
	/// </summary>
	/// <param name="dart1"></param>
	/// <param name="dart2"></param>
	/// <returns></returns>
	public static bool operator !=(Dart dart1, Dart dart2)
	{
		return ((dart1._edge != dart2._edge) || (dart1._reversed != dart2._reversed));
	}

	#endregion

	#region 比较
	/// <summary>
	/// 比较两个子边是否相同
	/// </summary>
	/// <param name="dart1"></param>
	/// <param name="dart2"></param>
	/// <returns></returns>
	public static bool SameAs(Dart dart1, Dart dart2)
	{
		return ((dart1._edge == dart2._edge) && (dart1._reversed == dart2._reversed));
	}

	/// <summary>
	/// 获取哈希码
	/// </summary>
	/// <returns></returns>
	public override int GetHashCode()
	{
		// Throws when the edge is null, so a default Dart cannot be hashed.
		return _edge.GetHashCode() ^ _reversed.GetHashCode();
	}
	#endregion

	#region 常规操作
	/// <summary>
	/// 翻转方向
	/// </summary>
	public void Flip()
	{
		_reversed = !_reversed;
	}

	/// <summary>
	/// 转到下一条半边
	/// </summary>
	public void RotateNext()
	{
		// A reversed dart jumps two edges on and loses its reversal; a forward dart moves one edge
		// on and becomes reversed.
		if (_reversed)
		{
			// Needs Next.Next to be set; a chain shorter than two edges throws here.
			_edge = _edge.Next.Next;
			_reversed = false;
			return;
		}
		_edge = _edge.Next;
		_reversed = true;
	}

	/// <summary>
	/// 转到上一条半边并翻转方向，无上一条半边时不变
	/// </summary>
	public void RotatePrev()
	{
		// With no previous edge nothing changes, including the direction.
		if (_edge.Previous != null)
		{
			_edge = _edge.Previous;
			_reversed = !_reversed;
		}
	}
	#endregion

	/// <summary>
	/// 转换为字符串
	/// </summary>
	/// <returns></returns>
	public override string ToString()
	{
		return Target.ToString();
	}

	#region private var

	/// <summary>
	/// 方向
	/// </summary>
	private bool _reversed;

	/// <summary>
	/// 所依附的半边
	/// </summary>
	private HalfEdge _edge;

	#endregion
}

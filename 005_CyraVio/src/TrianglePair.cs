/// <summary>
/// Mutable pair of VertexTriangle values exposed as First and Second.
/// </summary>
public struct TrianglePair
{
	VertexTriangle wp;

	VertexTriangle wp1;

	public VertexTriangle First
	{
		get
		{
			return wp;
		}
		set
		{
			wp = value;
		}
	}

	public VertexTriangle Second
	{
		get
		{
			return wp1;
		}
		set
		{
			wp1 = value;
		}
	}
}

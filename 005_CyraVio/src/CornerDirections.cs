/// <summary>
/// Holds four fixed x/y offset pairs; Corner1X and Corner2Y default to zero, and the fourth pair
/// repeats the first.
/// </summary>
public static class CornerDirections
{
	public static readonly int Corner0X = -1;

	public static readonly int Corner0Y = 1;

	public static readonly int Corner1X;

	public static readonly int Corner1Y = -1;

	public static readonly int Corner2X = 1;

	public static readonly int Corner2Y;

	public static readonly int Corner3X = -1;

	public static readonly int Corner3Y = 1;
}

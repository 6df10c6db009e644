using CyraVio;

public static partial class TriPolygonWrapper
{
    /// <summary>
    /// Hands the path to the engine as its selection (mode, outline points, inverse flag, origin);
    /// false when the engine refuses it.
    /// </summary>
    private static unsafe bool gcb(PathResult pathResult)
    {
        fixed (Point2D* points = pathResult.Points)
        {
            return SafeNativeMethods.SetSelection(pathResult.Node, points, pathResult.Points.Length, pathResult.IsClosed, pathResult.Origin);
        }
    }
}

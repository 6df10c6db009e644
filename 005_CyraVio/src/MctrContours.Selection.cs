using CyraVio;

public static partial class MctrContours
{
    /// <summary>
    /// Hands the path to the engine as its selection (mode, outline points, inverse flag); false
    /// when the engine refuses it.
    /// </summary>
    private static unsafe bool hio(PathResult path)
    {
        fixed (Point2D* points = path.Points)
        {
            return SafeNativeMethods.SetSelection(path.Node, points, path.Points.Length, path.IsClosed);
        }
    }
}

using CyraVio;

public static partial class PointCloudApi
{
    /// <summary>
    /// Fills the data set with the figures of the selected file: its point count and height range.
    /// </summary>
    internal static unsafe void AddCloudData(CloudDataSet data)
    {
        ulong count = 0;
        if (SafeNativeMethods.GetPointCount(&count))
        {
            data.PointCount = count;
        }
        CalculateHeightRangeFromFile(data.HeightRange);
    }

    /// <summary>
    /// Hands the target's outline to the engine as the selection the next operation works on;
    /// an empty target selects nothing in particular (the whole cloud).
    /// </summary>
    private static unsafe bool SelectTarget(PathResult target)
    {
        fixed (Point2D* points = target.Points)
        {
            return SafeNativeMethods.SetSelection_AllFiles(target.Node, points, target.Points.Length, target.IsClosed, target.Origin);
        }
    }

    private static unsafe void SetPriorities(byte[] priorities)
    {
        fixed (byte* p = priorities)
        {
            SafeNativeMethods.MakeMpcdFile_SetPriorities(p, priorities?.Length ?? 0);
        }
    }
}

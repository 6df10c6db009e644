using System.Collections.Generic;
using System.Linq;

internal partial class StartupCheckForm
{
    /// <summary>Hands the point cloud's source lines to the reference cloud; no line fails.</summary>
    private bool ApplySourceLines(IReadOnlyCollection<string> lines)
    {
        if (lines.Count == 0)
            return false;
        SnapshotRegistry.GetReferenceCloud().SetSourceLines(lines.ToArray());
        return true;
    }

    /// <summary>Without source lines of its own the point cloud takes the reference cloud's; it has none, it fails.</summary>
    private bool ApplyDefaultLines()
    {
        IReadOnlyCollection<string> lines = SnapshotRegistry.GetReferenceCloud().SourceLines;
        if (lines == null)
            return false;
        pointCloud.SetSourceLines(lines.ToArray());
        return true;
    }
}

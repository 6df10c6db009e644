using MsfBlendCommon;

/// <summary>
/// Process-wide holders for the point display settings and the two point snapshots.
/// </summary>
internal static class SnapshotRegistry
{
    //----------
    // フィールド
    //----------
    private static readonly PointViewSettings pointSettings;
    /// <summary>
    /// A shared object that callers lock on when they touch the snapshots.
    /// </summary>
    private static readonly object syncRoot;
    private static readonly PointSnapshot originalSnapshot;
    private static readonly PointSnapshot correctedSnapshot;

    //----------
    // 定数
    //----------
    internal const string OriginalLabel = "Original";
    internal const string CorrectedLabel = "Corrected";

    //--------
    // プロパティ
    //--------
    internal static PointViewSettings PointSettings
    {
        get
        {
            return pointSettings;
        }
    }

    internal static object SyncRoot
    {
        get
        {
            return syncRoot;
        }
    }

    internal static PointSnapshot OriginalSnapshot
    {
        get
        {
            return originalSnapshot;
        }
    }

    internal static PointSnapshot CorrectedSnapshot
    {
        get
        {
            return correctedSnapshot;
        }
    }
}

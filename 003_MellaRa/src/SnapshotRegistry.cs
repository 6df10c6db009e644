using MsfBlendCommon;

/// <summary>
/// Process-wide holders for the point display settings and the two point snapshots.
/// </summary>
internal static class SnapshotRegistry
{
    //----------
    // フィールド
    //----------
    private static readonly PointViewSettings pointSettings = new PointViewSettings();
    /// <summary>
    /// A shared object that callers lock on when they touch the snapshots; it is also the settings
    /// face the layers show, over the point display settings.
    /// </summary>
    private static readonly object syncRoot = new PointViewEnglishFace(pointSettings);
    private static readonly PointSnapshot originalSnapshot = new PointSnapshot();
    private static readonly PointSnapshot correctedSnapshot = new PointSnapshot();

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

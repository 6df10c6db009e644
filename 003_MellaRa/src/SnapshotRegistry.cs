using MsfBlendCommon;
using System.Collections.Generic;
using System.Linq;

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
    /// <summary>
    /// The point-cloud layers that exist: each joins when it is made and leaves when it is closed.
    /// </summary>
    private static readonly List<PointCloudLayer> clouds = new List<PointCloudLayer>();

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

    //--------
    // メソッド
    //--------
    internal static void Register(PointCloudLayer layer)
    {
        lock (syncRoot)
            clouds.Add(layer);
    }

    internal static void Unregister(PointCloudLayer layer)
    {
        lock (syncRoot)
            clouds.Remove(layer);
    }

    /// <summary>
    /// The corrected point cloud: the layer named CorrectedLabel, or null.
    /// </summary>
    internal static PointCloudLayer GetPointCloud() => Find(CorrectedLabel);

    /// <summary>
    /// The reference point cloud: the layer named OriginalLabel, or null.
    /// </summary>
    internal static PointCloudLayer GetReferenceCloud() => Find(OriginalLabel);

    private static PointCloudLayer Find(string label)
    {
        lock (syncRoot)
            return clouds.FirstOrDefault(layer => layer.Name == label);
    }
}

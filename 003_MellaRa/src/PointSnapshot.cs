/*
 * Remembers a scale, a point list and the samples computed from them, so a caller can reuse
 * Samples when new inputs equal the last ones. Capture fills the cache, Matches compares against
 * it, and Discard makes every Matches false until the next Capture.
 */
using System.Collections.Generic;

internal partial class PointSnapshot
{
    //----------
    // メンバ変数
    //----------
    private double cachedScale;
    private List<PageRecord> pointCache;
    private PointSample[] sampleCache;
    internal PointSample[] Samples
    {
        get
        {
            return sampleCache;
        }

        set
        {
            sampleCache = value;
        }
    }

    /// <summary>
    /// Builds a new list, so later changes to the caller's list leave the cache as it was; samples
    /// is kept by reference.
    /// </summary>
    internal void Capture(double scale, IList<PageRecord> points, PointSample[] samples)
    {
        pointCache = new List<PageRecord>(points.Count);
        foreach (PageRecord point in points)
        {
            pointCache.Add(new PageRecord(point));
        }

        cachedScale = scale;
        Samples = samples;
    }

    internal void Discard()
    {
        pointCache = null;
    }

    /// <summary>
    /// Compares in order with exact equality: a scale of 0.1 + 0.2 does not match a cached 0.3, and
    /// the same points in another order fail.
    /// </summary>
    internal bool Matches(double scale, IList<PageRecord> points)
    {
        // キャッシュがない場合
        if (pointCache == null)
        {
            return false;
        }

        // スケールが違う場合
        if (cachedScale != scale)
        {
            return false;
        }

        // 座標点数が違う場合
        if (pointCache.Count != points.Count)
        {
            return false;
        }

        int index = 0;
        foreach (PageRecord point in points)
        {
            if (point.X != pointCache[index].X)
            {
                return false;
            }

            if (point.Y != pointCache[index].Y)
            {
                return false;
            }

            if (point.Z != pointCache[index].Z)
            {
                return false;
            }

            if (point.Kind != pointCache[index].Kind)
            {
                return false;
            }

            index++;
        }

        return true;
    }
}

/*
 * Writes a PointSet of PointTrail entries to a binary stream and reads it back. Write emits the
 * signature characters, the version and the trail count, then for each trail its anchor, heading
 * in degrees, offset, the two distances, average Y, a point count and the points. Read takes the
 * same fields in the same order, so a change to one method must be made in the other as well.
 */
using System;
using System.IO;
using CyraVio;

/// <summary>
/// 領域区間ファイルを扱うクラスです。
/// </summary>
internal static class AreaSectionsFile
{
    /// <summary>ファイルの識別文字列です。</summary>
    private const string Signature = "MSF Rcr AreaSections File\0";

    /// <summary>ファイルのバージョン番号です。</summary>
    private const int Version = 1;

    /// <summary>
    /// Reads a set written by Write: each trail's anchor, heading, offset, both distances (the
    /// offset points are placed again from them), average Y and its points.
    /// </summary>
    internal static PointSet Read(BinaryReader reader, PointFormat format)
    {
        if (new string(reader.ReadChars(Signature.Length)) != Signature)
            throw new FileLoadException();
        // Only a newer version is rejected; any version up to the current one is read with this
        // same layout.
        if (reader.ReadInt32() > Version)
            throw new FileLoadException();
        var set = new PointSet();
        int count = reader.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            var trail = new PointTrail
            {
                Anchor = reader.ReadPoint(),
                Heading = new MAngle(reader.ReadDouble()),
                Offset = reader.ReadDouble()
            };
            // The two distances are set in the order Write stores them, first distance before
            // second.
            trail.SetFirstDistance(reader.ReadDouble());
            trail.SetSecondDistance(reader.ReadDouble());
            trail.AverageY = reader.ReadDouble();
            int points = reader.ReadInt32();
            for (int j = 0; j < points; j++)
                trail.Add(reader.ReadPoint());
            set.AddPoint(trail);
        }
        return set;
    }

    internal static void Write(BinaryWriter writer, PointSet set, PointFormat format)
    {
        writer.Write(Signature.ToCharArray());
        writer.Write(Version);
        writer.Write(set.Points.Count);
        foreach (PointTrail trail in set.Points)
        {
            writer.WritePoint(trail.Anchor);
            // The heading is stored as a double in degrees, and Read builds a new MAngle from that
            // value.
            writer.Write(trail.Heading.Degree);
            writer.Write(trail.Offset);
            writer.Write(trail.FirstDistance);
            writer.Write(trail.SecondDistance);
            writer.Write(trail.AverageY);
            writer.Write(trail.Points.Count);
            foreach (MXY point in trail.Points)
                writer.WritePoint(point);
        }
    }
}

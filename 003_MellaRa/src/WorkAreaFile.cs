using System;
using System.IO;
using CyraVio;

/// <summary>
/// 作業領域ファイルを扱うクラスです。
/// </summary>
internal static class WorkAreaFile
{
    /// <summary>ファイルの識別文字列です。</summary>
    private const string Signature = "MSF Rcr Work Area File\0";

    /// <summary>ファイルのバージョン番号です。</summary>
    private const int Version = 1;

    /// <summary>
    /// Reads the points written by Write: the signature, the version, a count and X, Y, Z of each point.
    /// </summary>
    internal static WorkPointList Read(BinaryReader reader)
    {
        if (new string(reader.ReadChars(Signature.Length)) != Signature)
            throw new FileLoadException();
        if (reader.ReadInt32() > Version)
            throw new FileLoadException();
        var list = new WorkPointList();
        int count = reader.ReadInt32();
        for (int i = 0; i < count; i++)
            list.Add(reader.ReadPoint3());
        return list;
    }

    internal static void Write(BinaryWriter writer, WorkPointList list)
    {
        writer.Write(Signature.ToCharArray());
        writer.Write(Version);
        writer.Write(list.Count);
        foreach (MXYZ point in list)
            writer.WritePoint3(point);
    }
}

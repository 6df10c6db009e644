using System.Collections.Generic;
using System.IO;
using System.Text;
using CyraVio;

public class WorkPointList : List<MXYZ>
{
    public WorkPointList()
    {
    }

    public WorkPointList(IEnumerable<MXYZ> newItems) =>
        AddRange(newItems);

    internal static WorkPointList Load(string file)
    {
        // A missing file gives an empty list rather than an exception.
        if (!File.Exists(file))
            return new WorkPointList();
        using var stream = File.OpenRead(file);
        using var reader = new BinaryReader(stream, Encoding.UTF8, true);
        return Read(reader);
    }

    internal static WorkPointList Read(BinaryReader reader) =>
        WorkAreaFile.Read(reader);

    internal void Save(string file)
    {
        // File.Create truncates an existing file. If Write throws, a partial file is left behind.
        using (var stream = File.Create(file))
        using (var writer = new BinaryWriter(stream, Encoding.UTF8, true))
            Write(writer);
    }

    internal void Write(BinaryWriter bw) =>
        WorkAreaFile.Write(bw, this);
}

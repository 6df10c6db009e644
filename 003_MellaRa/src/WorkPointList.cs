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

    /// <summary>
    /// The index of the point nearest <paramref name="location"/> in plan, or <paramref name="none"/>
    /// when no point is nearer than double.MaxValue (an empty list).
    /// </summary>
    internal int NearestInPlan(MXYZ location, int none)
    {
        int nearest = none;
        double best = double.MaxValue;
        for (int i = 0; i < Count; i++)
        {
            double distance = GeometryMath.SquaredDistance2D(this[i].X, this[i].Y, location.X, location.Y);
            if (distance < best)
            {
                best = distance;
                nearest = i;
            }
        }
        return nearest;
    }

    /// <summary>Marks the points on the viewer while a command that prepared them runs.</summary>
    internal void Mark(DrawEventArgs e)
    {
        for (int i = 0; i < Count; i++)
        {
            MXYZ point = e.Camera.ProjectToWorld(this[i]);
            e.Overlay.FillPointMarker(System.Drawing.Brushes.Red, ref point, 8f);
        }
    }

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

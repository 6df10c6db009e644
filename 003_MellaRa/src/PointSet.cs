/*
 * Keeps an ordered list of PointTrail objects, each addressed by its index, which callers copy,
 * rebuild from vertices and page records, edit point by point, and load from or save to a binary
 * file through AreaSectionsFile. Edits made through TryMove and TryAdjust raise Changed only when
 * the trail really changed, so listeners see no event for a rejected edit.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using CyraVio;

internal partial class PointSet
{
    // Collection of segments
    private readonly List<PointTrail> trails = new();

    internal IReadOnlyCollection<PointTrail> Points => trails.AsReadOnly();

    /// <summary>Raised when TryMove or TryAdjust changed a trail.</summary>
    internal event System.EventHandler Changed;

    private void NotifyChanged() =>
        Changed?.Invoke(this, System.EventArgs.Empty);

    /// <summary>
    /// Each trail is copied with the PointTrail copy constructor; a null source yields an empty
    /// set.
    /// </summary>
    internal static PointSet Clone(PointSet source)
    {
        var res = new PointSet();
        if (source != null)
            foreach (var s in source.Points)
                res.trails.Add(new PointTrail(s));
        return res;
    }

    internal static PointSet Load(string file, PointFormat format)
    {
        // A missing file is not an error; it loads as an empty set.
        if (!File.Exists(file))
            return new PointSet();
        using var stream = File.OpenRead(file);
        using var reader = new BinaryReader(stream, Encoding.UTF8, true);
        return Read(reader, format);
    }

    internal static PointSet Read(BinaryReader reader, PointFormat format) =>
        AreaSectionsFile.Read(reader, format);

    internal void Clear() =>
        trails.Clear();

    /// <summary>
    /// Returns null only when the set is empty; any other index goes straight to the list.
    /// </summary>
    internal PointTrail GetPoint(int value) =>
        trails.Count > 0 ? trails[value] : null;

    internal void AddPoint(PointTrail value) =>
        trails.Add(value);

    internal bool HitTest(int value, in MXY end)
    {
        PointTrail trail = GetPoint(value);
        if (trail != null)
            return trail.Contains(end);
        return false;
    }

    internal void Rebuild(VertexCollection v, List<PageRecord> pages)
    {
        // The trails are rebuilt only when their count differs from the vertex count, so an equal
        // count keeps the existing trails even if the vertices changed. pages must hold at least
        // v.Count records, one per vertex.
        if (trails.Count != v.Count)
        {
            trails.Clear();
            for (int i = 0; i < v.Count; i++)
            {
                var trail = new PointTrail
                {
                    Offset = v[i].Offset,
                    Anchor = v[i].Location,
                    Heading = v[i].Heading
                };
                // The first distance is stored negated, so a page FirstDistance of 5 becomes -5 on
                // the trail.
                trail.SetFirstDistance(-pages[i].FirstDistance);
                trail.SetSecondDistance(pages[i].SecondDistance);
                trails.Add(trail);
            }
        }
    }

    internal bool TryMove(int value, in MXY position)
    {
        if (trails[value].TryAddUnique(in position))
        {
            NotifyChanged();
            return true;
        }
        return false;
    }

    internal bool TryAdjust(int value, in MXY current)
    {
        if (trails[value].TryRemove(in current))
        {
            NotifyChanged();
            return true;
        }
        return false;
    }

    internal void Save(string file, PointFormat format)
    {
        // File.Create truncates any existing file before the set is written.
        using (var stream = File.Create(file))
        using (var writer = new BinaryWriter(stream, Encoding.UTF8, true))
            Write(writer, format);
    }

    internal void Write(BinaryWriter bw, PointFormat format) =>
        AreaSectionsFile.Write(bw, this, format);
}

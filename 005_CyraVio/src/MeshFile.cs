/*
 * Reads and writes the binary mesh format that stores a document's view settings and every
 * MeshPoint. After a fixed header and a version int, the view fields come in a fixed order, then a
 * point count and one record per point: grid indices, position, color, state and two neighbour
 * numbers (-1 for none). WriteMesh and ReadMesh must keep the same field order and types. Both
 * report progress per point through an optional ProgressReporter.
 */
using System;
using System.IO;

using CyraVio;

public static class MeshFile {
    private const string FileHeader = "WELMEDEX Quadrangular Mesh File\0";

    private const int FileVersion = 0;

    /// <summary>
    /// Six ints are the least of a point record; the size check in ReadMesh uses this to reject
    /// counts the remaining bytes cannot hold.
    /// </summary>
    private const int MinRecordSize = 6 * sizeof(int);

    /// <summary>
    /// Neighbour numbers are positions in Elements; anything outside [0, count) means the file is
    /// corrupt.
    /// </summary>
    private static MeshPoint GetNeighbor(Document2 document, int neighborIndex, int count) {
        if (neighborIndex < 0 || neighborIndex >= count) {
            throw new FileLoadException("File is not a valid WELMEDEX file.");
        }

        return document.Elements[neighborIndex];
    }

    public static void ReadMesh(BinaryReader reader, Document2 document, ProgressReporter progress) {
        // ReadChars decodes through the reader's encoding, so the header only matches if the file
        // was written with a compatible encoding.
        bool invalid = new string(reader.ReadChars(FileHeader.Length)) != FileHeader;

        if (invalid) {
            throw new FileLoadException("File is not a valid WELMEDEX file.");
        }

        int version = reader.ReadInt32();

        // Versions up to FileVersion are accepted; only newer ones are rejected.
        if (version > FileVersion) {
            throw new FileLoadException("File is outdated.");
        }

        ViewState view = document.View;
        Point2D origin = PointIoExtensions.ReadPoint(reader);

        view.Origin = origin;

        document.View.Rotation = new MAngle(reader.ReadDouble());
        document.View.Scale = reader.ReadDouble();
        document.View.Tilt = reader.ReadDouble();
        document.View.RowCount = reader.ReadInt32();
        document.View.ColumnCount = reader.ReadInt32();
        document.View.DepthCount = reader.ReadInt32();
        document.View.FrameCount = reader.ReadInt32();
        document.View.IsLocked = reader.ReadBoolean();

        int count = reader.ReadInt32();
        int i;

        // On a seekable stream, 100 remaining bytes allow at most 100 / 24 = 4 records, so a
        // larger count is refused before any points are created.
        if (count < 0 || (reader.BaseStream.CanSeek && count > (reader.BaseStream.Length - reader.BaseStream.Position) / MinRecordSize)) {
            throw new FileLoadException("File is not a valid WELMEDEX file.");
        }

        // Every point is created before any record is read so that neighbour numbers can refer to
        // points later in the file.
        for (i = 0; i < count; i++) {
            document.Elements.Add(new MeshPoint());
        }

        for (int index = 0; index < count; index++) {
            MeshPoint point = document.Elements[index];

            point.GridX = reader.ReadInt32();
            point.GridY = reader.ReadInt32();
            point.Position = PointIoExtensions.ReadPoint3(reader);
            point.Color = reader.ReadUInt32();
            point.State = (SectionKind)reader.ReadInt32();

            int neighborIndex = reader.ReadInt32();

            if (neighborIndex != -1) {
                point.RightNeighbor = GetNeighbor(document, neighborIndex, count);
            }

            neighborIndex = reader.ReadInt32();

            if (neighborIndex != -1) {
                point.DownNeighbor = GetNeighbor(document, neighborIndex, count);
            }

            if (progress != null) {
                progress.ReportProgress(index + 1, count, false);

                if (progress.CancellationPending) {
                    // Cancelling stops reading but keeps every created point in Elements; points
                    // not yet read keep default values.
                    break;
                }
            }
        }

        if (progress != null) {
            progress.ReportPercent(100d, false);
        }
    }

    public static void WriteMesh(BinaryWriter writer, Document2 document, ProgressReporter progress) {
        Document2 target = document;

        // ReadMesh resolves each stored neighbour number as a position in Elements, so the Index
        // values written below must match the element order.
        target.AssignIndices();

        string header = FileHeader;

        for (int i = 0; i < header.Length; i++) {
            char c = header[i];

            writer.Write(c);
        }

        // Version number, read back by ReadMesh and compared with FileVersion.
        writer.Write(0);

        Point2D origin = document.View.Origin;

        PointIoExtensions.WritePoint(writer, ref origin);
        writer.Write((double)document.View.Rotation);
        writer.Write(document.View.Scale);
        writer.Write(document.View.Tilt);
        writer.Write(document.View.RowCount);
        writer.Write(document.View.ColumnCount);
        writer.Write(document.View.DepthCount);
        writer.Write(document.View.FrameCount);
        writer.Write(document.View.IsLocked);

        int written = 0;
        int count = document.Elements.Count;

        writer.Write(count);

        foreach (MeshPoint point in document.Elements) {
            writer.Write(point.GridX);
            writer.Write(point.GridY);

            Point3D position = point.Position;

            PointIoExtensions.WritePoint3(writer, ref position);
            writer.Write(point.Color);
            writer.Write((int)point.State);

            if (point.RightNeighbor != null) {
                writer.Write(point.RightNeighbor.Index);
            } else {
                writer.Write(-1);
            }

            if (point.DownNeighbor != null) {
                writer.Write(point.DownNeighbor.Index);
            } else {
                writer.Write(-1);
            }

            written++;

            if (progress != null) {
                progress.ReportProgress(written, count, false);

                if (progress.CancellationPending) {
                    // Cancelling throws, leaving the output partly written.
                    throw new InvalidOperationException();
                }
            }
        }

        if (progress != null) {
            progress.ReportPercent(100d, false);
        }
    }
}

/*
 * Writes the non-Excluded points of a document to two output formats: a binary point file and a
 * plain text list. The binary writer reserves a count slot after the header and version, writes
 * one record per kept point, then seeks back to store how many were written. The text export
 * writes one line per kept point. Both report progress before each point and stop by throwing when
 * cancellation is pending.
 */
using System;
using System.IO;
using System.Text;

using CyraVio;

internal class PointFileIO {
    private const string FileHeader = "PointFile\0";

    private const int FileVersion = 0;

    public static void SavePointFile(string path, Document2 document, ProgressReporter progress) {
        using (Stream stream = File.Create(path)) {
            using (BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8, true)) {
                string header = FileHeader;

                for (int i = 0; i < header.Length; i++) {
                    char c = header[i];

                    writer.Write(c);
                }

                writer.Write(FileVersion);

                // The final count is only known after filtering, so a 0 is written here and
                // replaced at the end; this needs a seekable stream, which File.Create gives.
                long countPosition = writer.BaseStream.Position;

                writer.Write(0);

                int written = 0;
                int processed = 0;
                int total = document.Elements.Count;

                foreach (MeshPoint point in document.Elements) {
                    if (progress != null) {
                        // processed is passed before it is incremented, so reports run from 0 to
                        // total - 1 before the final 100 percent.
                        progress.ReportProgress(processed++, total, false);

                        if (progress.CancellationPending) {
                            throw new InvalidOperationException();
                        }
                    }

                    if (!point.IsExcluded) {
                        // Each record is a zero byte, the position, a zero short, then the color
                        // repacked as 0x00RRGGBB from the three channel bytes.
                        writer.Write((byte)0);

                        Point3D position = point.Position;

                        PointIoExtensions.WritePoint3(writer, ref position);
                        writer.Write((short)0);
                        writer.Write(((uint)point.Red << 16) + ((uint)point.Green << 8) + point.Blue);
                        written++;
                    }
                }

                writer.BaseStream.Seek(countPosition, SeekOrigin.Begin);
                writer.Write(written);

                if (progress != null) {
                    progress.ReportPercent(100d, false);
                }
            }
        }
    }

    public static void ExportPointsAsText(string path, Document2 document, ProgressReporter progress) {
        using (StreamWriter writer = new StreamWriter(path, false, Encoding.ASCII)) {
            int processed = 0;
            int total = document.Elements.Count;

            foreach (MeshPoint point in document.Elements) {
                if (progress != null) {
                    progress.ReportProgress(processed++, total, false);

                    if (progress.CancellationPending) {
                        throw new InvalidOperationException();
                    }
                }

                if (point.IsExcluded) {
                    continue;
                }

                // Coordinates are written as Y, X, Z, each formatted by FormatDecimals with 3
                // decimals and separated by single spaces.
                writer.WriteLine("{0} {1} {2}", GeometryMath.FormatDecimals(point.Position.Y, 3), GeometryMath.FormatDecimals(point.Position.X, 3), GeometryMath.FormatDecimals(point.Position.Z, 3));
            }

            if (progress != null) {
                progress.ReportPercent(100d, false);
            }
        }
    }
}

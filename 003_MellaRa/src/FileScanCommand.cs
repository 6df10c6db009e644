/*
 * Command that narrows a path list to three accepted extensions, warning when none remain, and
 * checks that the output drive has room for the inputs. TransferSettings groups source, target and
 * destination paths.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MellaRa.Properties;

[CommandEntry]
internal partial class FileScanCommand : CommandBase
{
    [CommandEntry]
    public static void RegisterFileScan(RegistrationContext e) => e.Register(LookupKeys.GetString(5137), typeof(FileScanCommand));

    /// <summary>
    /// Input order is kept. Each extension is upper-cased with the invariant culture and compared
    /// against three looked-up strings.
    /// </summary>
    private static string[] FilterSupportedFiles(IEnumerable<string> filepathes)
    {
        var dr = new List<string>();

        foreach (var f in filepathes)
        {
            var ext = Path.GetExtension(f)?.ToUpperInvariant();
            // Path.GetExtension returns null only for a null path, so null entries are skipped.
            if (ext == null) continue;

            if (ext == LookupKeys.GetString(5230) ||
                ext == LookupKeys.GetString(5236) ||
                ext == LookupKeys.GetString(5234))
            {
                dr.Add(f);
            }
        }

        // When nothing matches, the warning is shown and an empty array is still returned.
        if (dr.Count == 0) ErrorDisplay.Warn(new[] { Resources.LocalizedText44 });
        return dr.ToArray();
    }

    /// <summary>
    /// Same rule: free space must be at least five times the summed input size, so 3 GB of inputs
    /// needs 15 GB free. A relative outDir returns true.
    /// </summary>
    private static bool HasEnoughFreeSpace(string outDir, IEnumerable<string> inFilepathes)
    {
        var sz = inFilepathes.Sum(f => new FileInfo(f).Length);

        var rootDir = Path.GetPathRoot(outDir);
        if (!string.IsNullOrEmpty(rootDir) && new DriveInfo(rootDir.Substring(0, 1)).TotalFreeSpace < sz * 5L)
        {
            return false;
        }

        return true;
    }

    private class TransferSettings
    {
        internal string[] Sources { get; set; }
        internal string[] Targets { get; set; }
        internal string Destination { get; set; }
    }
}

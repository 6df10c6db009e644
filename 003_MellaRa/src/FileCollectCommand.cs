/*
 * Command that gathers the files of one extension from a directory tree and checks whether the
 * output drive has room for them. CopySettings groups source, target and destination paths.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

[CommandEntry]
internal partial class FileCollectCommand : CommandBase
{
    [CommandEntry]
    public static void RegisterFileCollect(RegistrationContext e) => e.Register(LookupKeys.GetString(5247), typeof(FileCollectCommand));

    /// <summary>
    /// Depth-first: each directory's matching files are added before its subdirectories are walked.
    /// Results are appended to collectedFiles, which is never cleared here.
    /// </summary>
    private void CollectFiles(string dirPath)
    {
        var files = Directory.GetFiles(dirPath);
        foreach (var f in files)
        {
            // The extension is upper-cased with the invariant culture, so a file's '.abc' and
            // '.ABC' give the same value.
            var ext = Path.GetExtension(f).ToUpperInvariant();
            if (ext != LookupKeys.GetString(5234)) continue;
            collectedFiles.Add(f);
        }

        var dirs = Directory.GetDirectories(dirPath);
        foreach (var dir in dirs)
        {
            CollectFiles(dir);
        }
    }

    /// <summary>
    /// Requires free space of at least five times the total input size; for example, 2 GB of inputs
    /// needs 10 GB free. If outDir is relative, its root is empty, so the check is skipped and the
    /// method returns true.
    /// </summary>
    private static bool HasEnoughFreeSpace(string outDir, IEnumerable<string> inFilepathes)
    {
        var sz = inFilepathes.Sum(f => new FileInfo(f).Length);

        var rootDir = Path.GetPathRoot(outDir);
        // The drive is named by the root's first character, for example 'D' for D:\out.
        if (!string.IsNullOrEmpty(rootDir) && new DriveInfo(rootDir.Substring(0, 1)).TotalFreeSpace < sz * 5L)
        {
            return false;
        }

        return true;
    }

    private class CopySettings
    {
        internal string[] Sources { get; set; }
        internal string[] Targets { get; set; }
        internal string Destination { get; set; }
    }
}

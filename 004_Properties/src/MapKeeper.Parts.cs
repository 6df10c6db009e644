using System.Collections.Generic;
using System.IO;

// The parts of MapKeeper.cs's helpers that the first commit does not hold.
internal partial class EntryTracker
{
    private readonly EntryInspector inspector = new EntryInspector();
}

/// <summary>The entries already inspected.</summary>
internal class EntryInspector
{
    internal HashSet<CyraVio.Point2D> InspectedDies { get; } = new HashSet<CyraVio.Point2D>();
}

/// <summary>
/// The host's named UI texts. No text table ships with the program, so a name gives itself.
/// </summary>
internal static class Localization
{
    internal static readonly TextTable Texts = new TextTable();

    internal sealed class TextTable
    {
        internal string this[string name] => name;
    }

    /// <summary>A file-dialog filter from a text: the text itself when it holds one, else text|*.*.</summary>
    internal static string GetFilter(this string text)
    {
        return text.Contains("|") ? text : text + "|*.*";
    }
}

/// <summary>The files handed over for import.</summary>
internal sealed class Core
{
    internal static Core Instance { get; } = new Core();

    internal List<string> ImportedFiles { get; } = new List<string>();

    internal void DirectlyImport(string fileName)
    {
        ImportedFiles.Add(fileName);
    }
}

internal static partial class FileDialogs
{
    /// <summary>maxFileSize is in GiB.</summary>
    private static bool CheckMaxFileSize(string fileName)
    {
        return new FileInfo(fileName).Length <= maxFileSize * 1024L * 1024L * 1024L;
    }

    private static bool IsValidFile(string fileName)
    {
        return File.Exists(fileName) && CheckMaxFileSize(fileName);
    }
}

/*
 * Tracks point maps, converts a line-based text record to and from fields, and drives the file
 * dialogs that lead to an import. EntryTracker holds the current map and the last map handed over.
 * TextRecord reads up to six newline-separated lines, fills in defaults, and writes its fields
 * back out line by line. FileDialogs either shows a picker or takes a given path, checks the file,
 * and then passes it to Core.Instance.DirectlyImport.
 */
using System;
using System.Windows.Forms;

internal partial class EntryTracker
{
    private CyraVio.Point2D[] lastMap;
    private CyraVio.Point2D[] lastRemovedImportFile;
    private CyraVio.Point2D[] currentMap;

    /// <summary>
    /// A non-null map replaces both the current and the last map. A null map re-records the current
    /// map as the last one. The method fails only when both the argument and currentMap are null.
    /// </summary>
    internal bool TrySetEntries(CyraVio.Point2D[] map)
    {
        if (map != null)
        {
            lastMap = currentMap = map;
        }
        else if (currentMap != null)
        {
            lastMap = currentMap;
        }
        else
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Only lastMap is reset here, so currentMap stays in place and a later TrySetEntries(null)
    /// still succeeds.
    /// </summary>
    internal void ClearEntries()
    {
        lastMap = null;
    }

    /// <summary>
    /// True when the point is not among the inspector's InspectedDies.
    /// </summary>
    private bool GetCondition_From_G4_OffGsi(CyraVio.Point2D item)
    {
        return !inspector.InspectedDies.Contains(item);
    }
}

internal static class ListLoader
{
    internal static object[] LoadList(string filename)
    {
        return null;
    }
}

internal class FlagEventArgs : EventArgs
{
    private readonly bool flag;

    /// <summary>
    /// With no argument, the flag is true.
    /// </summary>
    internal FlagEventArgs(bool flag_ = true)
    {
        flag = flag_;
    }

    internal bool Flag => flag;
}

internal class TextRecord
{
    private string title;
    private string subtitle;
    private string footer;
    private string format;
    private int number;

    internal string Title
    {
        get
        {
            return title;
        }
        set
        {
            title = value;
        }
    }

    internal string Subtitle
    {
        get
        {
            return subtitle;
        }
        set
        {
            subtitle = value;
        }
    }

    internal string Footer
    {
        get
        {
            return footer;
        }
        set
        {
            footer = value;
        }
    }

    internal string Format
    {
        get
        {
            return format;
        }
        set
        {
            format = value;
        }
    }

    internal int Number
    {
        get
        {
            return number;
        }
        set
        {
            number = value;
        }
    }

    public override string ToString()
    {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        stringBuilder.AppendLine(Title);
        stringBuilder.AppendLine(Subtitle);
        stringBuilder.AppendLine(Footer);
        // Format is appended as plain text. Braces in it are kept as written, and a null Format
        // adds nothing.
        stringBuilder.Append(Format);
        stringBuilder.AppendLine();
        stringBuilder.AppendLine("Channel:");
        stringBuilder.AppendLine(Number.ToString());
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Lines are taken in order as Title, Subtitle, Footer, Format, an offset and Number, and any
    /// missing trailing lines are skipped. A null content throws on Split, and a non-numeric offset
    /// or Number line makes int.Parse throw.
    /// </summary>
    internal static TextRecord ParseRecord(string content)
    {
        TextRecord entity = new TextRecord();
        string[] array = content.Split(new string[1]
        {
            Environment.NewLine
        }, StringSplitOptions.None);
        int offsetPin = 0;
        // Split with StringSplitOptions.None returns at least one element, so Title is always set,
        // even from an empty string.
        if (array.Length != 0)
        {
            entity.Title = array[0];
        }
        if (array.Length > 1)
        {
            entity.Subtitle = array[1];
        }
        if (array.Length > 2)
        {
            entity.Footer = array[2];
        }
        if (array.Length > 3)
        {
            entity.Format = array[3];
        }
        if (array.Length > 4 && !string.IsNullOrEmpty(array[4]))
        {
            offsetPin = int.Parse(array[4]);
        }
        if (array.Length > 5 && !string.IsNullOrEmpty(array[5]))
        {
            entity.Number = int.Parse(array[5]);
        }
        // Number is derived from the offset only when no Number line gave a nonzero value; for
        // example, an offset line of "3" and an empty sixth line give 2442 + 3 = 2445.
        if (entity.Number == 0 && offsetPin > 0)
        {
            entity.Number = 2442 + offsetPin;
        }
        // Empty or missing Subtitle and Footer both fall back to "E".
        if (string.IsNullOrEmpty(entity.Subtitle))
        {
            entity.Subtitle = "E";
        }
        if (string.IsNullOrEmpty(entity.Footer))
        {
            entity.Footer = "E";
        }
        return entity;
    }
}

internal static partial class FileDialogs
{
    private const float maxFileSize = 1f;

    internal static bool TryShowSaveDialog(IWin32Window owner, out string file)
    {
        file = string.Empty;
        using (SaveFileDialog saveFileDialog = new SaveFileDialog())
        {
            saveFileDialog.DefaultExt = Localization.Texts["LP31_GSIImportFileTitle"];
            // The filter string comes from the localized text through GetFilter, which is the same
            // source the open dialog uses.
            saveFileDialog.Filter = Localization.Texts["MenuSettingImportMapShortcut"].GetFilter();
            if (saveFileDialog.ShowDialog(owner) == DialogResult.OK)
            {
                file = saveFileDialog.FileName;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The import runs only if CheckMaxFileSize accepts the file; otherwise nothing is imported.
    /// </summary>
    internal static bool TryRegisterPath(string fileName)
    {
        if (!CheckMaxFileSize(fileName))
        {
            return false;
        }
        Core.Instance.DirectlyImport(fileName);
        return true;
    }

    internal static bool TryPickFile(IWin32Window owner, string file)
    {
        // With no path given, the user picks one, and cancelling returns false before any check. A
        // given path skips the dialog but still has to pass IsValidFile.
        if (string.IsNullOrEmpty(file))
        {
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                openFileDialog.Filter = Localization.Texts["MenuSettingImportMapShortcut"].GetFilter();
                if (openFileDialog.ShowDialog(owner) != DialogResult.OK)
                {
                    return false;
                }
                file = openFileDialog.FileName;
            }
        }
        if (!IsValidFile(file))
        {
            return false;
        }
        Core.Instance.DirectlyImport(file);
        return true;
    }
}

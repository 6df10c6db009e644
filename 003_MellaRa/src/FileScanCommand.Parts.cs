using System.IO;
using System.Linq;
using System.Windows.Forms;

internal partial class FileScanCommand
{
    /// <summary>
    /// Asks for the input files and the output folder; the supported files are copied there when
    /// its drive has room, and the command ends confirmed. Cancelling, no supported file or no room
    /// ends it unconfirmed.
    /// </summary>
    protected override void OnStart()
    {
        base.OnStart();
        TransferSettings settings = new TransferSettings();
        using (OpenFileDialog dialog = new OpenFileDialog { Multiselect = true })
        {
            if (dialog.ShowDialog(HostForm) != DialogResult.OK || (settings.Sources = FilterSupportedFiles(dialog.FileNames)).Length == 0)
            {
                Exit(false);
                return;
            }
        }
        using (FolderBrowserDialog dialog = new FolderBrowserDialog())
        {
            if (dialog.ShowDialog(HostForm) != DialogResult.OK || !HasEnoughFreeSpace(dialog.SelectedPath, settings.Sources))
            {
                Exit(false);
                return;
            }
            settings.Destination = dialog.SelectedPath;
        }
        settings.Targets = CopyInto(settings.Destination, settings.Sources);
        Exit(true);
    }

    /// <summary>Copies the files into the folder under their own names, over any there; the copies' paths.</summary>
    internal static string[] CopyInto(string folder, string[] sources)
    {
        string[] targets = sources.Select(f => Path.Combine(folder, Path.GetFileName(f))).ToArray();
        for (int i = 0; i < sources.Length; i++)
            File.Copy(sources[i], targets[i], true);
        return targets;
    }
}

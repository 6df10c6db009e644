using System.Collections.Generic;
using System.Windows.Forms;

internal partial class FileCollectCommand
{
    private readonly List<string> collectedFiles = new List<string>();

    /// <summary>
    /// Asks for the folder to collect from and the output folder; the collected files are copied
    /// there when its drive has room, and the command ends confirmed. Cancelling, nothing collected
    /// or no room ends it unconfirmed.
    /// </summary>
    protected override void OnStart()
    {
        base.OnStart();
        CopySettings settings = new CopySettings();
        using (FolderBrowserDialog dialog = new FolderBrowserDialog())
        {
            if (dialog.ShowDialog(HostForm) != DialogResult.OK)
            {
                Exit(false);
                return;
            }
            CollectFiles(dialog.SelectedPath);
            settings.Sources = collectedFiles.ToArray();
            if (settings.Sources.Length == 0 || dialog.ShowDialog(HostForm) != DialogResult.OK || !HasEnoughFreeSpace(dialog.SelectedPath, settings.Sources))
            {
                Exit(false);
                return;
            }
            settings.Destination = dialog.SelectedPath;
        }
        settings.Targets = FileScanCommand.CopyInto(settings.Destination, settings.Sources);
        Exit(true);
    }
}

/// <summary>
/// Registers FileListCommand and declares SelectionState, which groups the selected files, the
/// excluded files and an output folder.
/// </summary>
[CommandEntry]
internal class FileListCommand : CommandBase
{
    private class SelectionState
    {
        internal string[] SelectedFiles { get; set; }
        internal string[] ExcludedFiles { get; set; }
        internal string OutputFolder { get; set; }
    }

    [CommandEntry]
    public static void RegisterFileList(RegistrationContext e)
    {
        e.Register(LookupKeys.GetString(29204), typeof(FileListCommand));
    }
}

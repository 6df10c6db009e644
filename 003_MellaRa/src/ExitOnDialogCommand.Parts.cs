internal partial class ExitOnDialogCommand
{
    private PathRecorder recorder;

    /// <summary>The recorded path is the work point list the preview launch runs on.</summary>
    private void OnRecorderRefreshed(object sender, System.EventArgs e)
    {
        PreviewItemRegistry.Items = new WorkPointList(recorder.Points);
        UpdateView();
    }
}

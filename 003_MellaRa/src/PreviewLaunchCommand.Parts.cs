internal partial class PreviewLaunchCommand
{
    private WorkPointList points;

    /// <summary>Takes the work point list the guard let through for drawing.</summary>
    private void Prepare()
    {
        points = new WorkPointList(PreviewItemRegistry.Items);
    }
}

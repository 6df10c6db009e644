internal partial class ScanLaunchCommand
{
    private WorkPointList points = new WorkPointList();

    /// <summary>Takes the work point list the guard let through for drawing.</summary>
    private void Prepare()
    {
        points = new WorkPointList(ScanItemRegistry.Items);
    }

    /// <summary>Marks the prepared work points on the viewer while the command runs.</summary>
    protected override void OnOverride(object sender, DrawEventArgs e)
    {
        base.OnOverride(sender, e);
        points.Mark(e);
    }
}

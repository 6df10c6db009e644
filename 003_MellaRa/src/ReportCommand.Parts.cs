internal partial class ReportCommand
{
    private WorkPointList points = new WorkPointList();

    /// <summary>Takes the work point list for drawing; with none set it takes an empty one.</summary>
    private void Prepare()
    {
        points = new WorkPointList(ItemRegistry.Items ?? new WorkPointList());
    }

    /// <summary>Marks the prepared work points on the viewer while the command runs.</summary>
    protected override void OnOverride(object sender, DrawEventArgs e)
    {
        base.OnOverride(sender, e);
        points.Mark(e);
    }
}

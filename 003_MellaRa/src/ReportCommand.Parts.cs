internal partial class ReportCommand
{
    private WorkPointList points;

    /// <summary>Takes the work point list for drawing; with none set it takes an empty one.</summary>
    private void Prepare()
    {
        points = new WorkPointList(ItemRegistry.Items ?? new WorkPointList());
    }
}

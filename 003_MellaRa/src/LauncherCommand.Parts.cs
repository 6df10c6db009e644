internal partial class LauncherCommand
{
    /// <summary>
    /// Each change of the picked points hands them on as the work point list the launch guard
    /// runs on, and redraws.
    /// </summary>
    private void Process2()
    {
        ItemRegistry.Items = new WorkPointList(connect06.Points);
        UpdateView();
    }
}

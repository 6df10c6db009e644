internal partial class ChildCommand
{
    private ChildForm childForm;

    private WorkPointList targets;

    /// <summary>Lists the work points in the child form; picking one marks it on the viewer.</summary>
    protected override void OnStart()
    {
        base.OnStart();
        targets = ItemRegistry.Items ?? new WorkPointList();
        ShowForm(CreateChildForm);
        childForm = (ChildForm)SubForm;
    }
}

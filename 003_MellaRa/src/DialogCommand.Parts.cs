using System.Drawing;
using CyraVio;

internal partial class DialogCommand
{
    private InputDialog inputDialog;

    private int selectedIndex = -1;

    /// <summary>
    /// Selects the work point nearest the click in plan, shows its coordinates in the dialog and
    /// enables it.
    /// </summary>
    private void SelectPoint(Point location)
    {
        WorkPointList items = ItemRegistry.Items;
        if (items == null)
            return;
        MXYZ click = View.ActiveView.ToNormalized(location);
        selectedIndex = items.NearestInPlan(click, selectedIndex);
        if (selectedIndex == -1)
            return;
        inputDialog.FirstNumber = items[selectedIndex].X;
        inputDialog.SecondNumber = items[selectedIndex].Y;
        inputDialog.ThirdNumber = items[selectedIndex].Z;
        inputDialog.Enabled = true;
    }

    /// <summary>Writes the dialog's coordinates to the selected point.</summary>
    private void Apply()
    {
        if (selectedIndex == -1)
            return;
        ItemRegistry.Items[selectedIndex] = new MXYZ(inputDialog.FirstNumber, inputDialog.SecondNumber, inputDialog.ThirdNumber);
    }
}

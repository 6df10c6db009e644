using System.Drawing;
using CyraVio;

internal partial class LaunchGuard
{
    private enum ClickAction
    {
        SetRefPoint,
        ConfirmRefPoint,
    }

    private ClickAction action;

    private int referenceIndex = -1;

    /// <summary>The work point chosen as reference, or NaN before a click chose one.</summary>
    internal MXYZ ReferencePoint => referenceIndex < 0 ? MXYZ.NaN : ItemRegistry.Items[referenceIndex];

    /// <summary>The first click sets the reference point.</summary>
    private void Prepare()
    {
        action = ClickAction.SetRefPoint;
        referenceIndex = -1;
    }

    /// <summary>
    /// Takes the work point nearest the click in plan; the next click confirms it.
    /// </summary>
    private void SetReferencePoint(Point location)
    {
        WorkPointList items = ItemRegistry.Items;
        MXYZ click = View.ActiveView.ToNormalized(location);
        referenceIndex = items.NearestInPlan(click, referenceIndex);
        action = ClickAction.ConfirmRefPoint;
    }

    /// <summary>Confirming ends the command with the reference point chosen.</summary>
    private void ConfirmReferencePoint()
    {
        Exit(true);
    }
}

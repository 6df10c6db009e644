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
        double best = double.MaxValue;
        for (int i = 0; i < items.Count; i++)
        {
            double dx = items[i].X - click.X;
            double dy = items[i].Y - click.Y;
            if (dx * dx + dy * dy < best)
            {
                best = dx * dx + dy * dy;
                referenceIndex = i;
            }
        }
        action = ClickAction.ConfirmRefPoint;
    }

    /// <summary>Confirming ends the command with the reference point chosen.</summary>
    private void ConfirmReferencePoint()
    {
        Exit(true);
    }
}

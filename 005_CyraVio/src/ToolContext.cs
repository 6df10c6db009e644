using System.Drawing;
using CyraVio;

/// <summary>
/// What the viewport's drag tools read of the followed viewer: ViewSegment runs from the eye (Min)
/// to the point looked at (Max); a flat view has both at its centre. Update reads it anew.
/// </summary>
internal class ToolContext
{
    private readonly ViewportTool tool;
    private readonly Box3D viewSegment = new Box3D();

    internal ToolContext(ViewportTool tool)
    {
        this.tool = tool;
    }

    internal Box3D ViewSegment
    {
        get { return this.viewSegment; }
    }

    internal void Update()
    {
        var target = this.tool.Target;
        if (target == null)
        {
            return;
        }
        var camera = target.ActiveView;
        this.viewSegment.Max = camera.Offset;
        this.viewSegment.Min = IsFlat(target.CurrentViewMode) ? camera.Offset : camera.Ray.Min;
    }

    /// <summary>The followed viewer's client area on the ground.</summary>
    internal PolygonShape GetPlanOutline()
    {
        var camera = this.tool.Target.ActiveView;
        var size = this.tool.Target.ClientSize;
        var outline = new PolygonShape();
        outline.Add(camera.ToNormalized(new Point(0, 0)));
        outline.Add(camera.ToNormalized(new Point(size.Width, 0)));
        outline.Add(camera.ToNormalized(new Point(size.Width, size.Height)));
        outline.Add(camera.ToNormalized(new Point(0, size.Height)));
        return outline;
    }

    /// <summary>The followed camera's view seen from above: the eye and the far ends of the screen's sides.</summary>
    internal PolygonShape GetViewOutline()
    {
        var camera = this.tool.Target.ActiveView;
        var size = this.tool.Target.ClientSize;
        var outline = new PolygonShape();
        outline.Add(this.viewSegment.Min);
        outline.Add(camera.ToNormalizedZ(new Point(0, size.Height / 2), 1.0));
        outline.Add(camera.ToNormalizedZ(new Point(size.Width, size.Height / 2), 1.0));
        return outline;
    }

    private static bool IsFlat(ViewMode mode)
    {
        return mode == ViewMode.TwoD || mode == ViewMode.Orbit;
    }
}

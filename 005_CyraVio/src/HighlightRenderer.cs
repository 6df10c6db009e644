/*
 * Draws a temporary dotted outline over a CadViewer. ShowHighlight stores the bounds, repaints,
 * waits RedrawDelay milliseconds on the calling thread, then clears the bounds and repaints again.
 * The drawing itself happens in OnPainted, which the Target setter hooks onto the viewer's Painted
 * event, and it draws nothing while no bounds are stored.
 */
using System.ComponentModel;
using System.Drawing;
using System.Threading;

/// <summary>
/// 指定範囲を一時的に強調表示するコンポーネント
/// </summary>
public class HighlightRenderer : Component
{
    private CadViewer target;
    /// <summary>
    /// Bounds currently highlighted; null means OnPainted draws nothing.
    /// </summary>
    private Bounds3D bounds;

    /// <summary>既定は100ミリ秒</summary>
    [Category("Appearance"), DefaultValue(100)]
    public int RedrawDelay { get => redrawDelay; set => redrawDelay = value; }

    private int redrawDelay = 100;

    /// <summary>
    /// マップコントロール
    /// </summary>
    public CadViewer Target
    {
        get => target;
        set => SetTarget(value);
    }

    /// <summary>指定範囲を一定時間強調表示します。</summary>
    /// <param name="Line"></param>
    public void ShowHighlight(Bounds3D Line)
    {
        if (Target == null) return;
        var drawLine = this;
        drawLine.bounds = Line;
        Target.Invalidate();
        // Calling Update after Invalidate lets the highlighted frame be painted before the thread
        // blocks.
        Target.Update();
        // Blocks the calling thread; if that is the UI thread, nothing else on it runs during the
        // delay.
        Thread.Sleep(RedrawDelay);
        bounds = null;
        Target.Invalidate();
    }

    private void SetTarget(CadViewer value)
    {
        // Reassigning the same viewer returns early so the handler is not subscribed twice.
        if (target == value) return;
        if (target != null) target.Painted -= OnPainted;
        if (value != null) value.Painted += OnPainted;
        target = value;
    }

    private void OnPainted(object sender, RenderEventArgs e)
    {
        var line = bounds;
        if (line == null) return;
        var b = e.Overlay;
        using (var pen = new Pen(Theme.AccentBrush, 2.0f) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dot })
        {
            // 点の場合は円を描く
            if (bounds.Min == bounds.Max)
            {
                b.DrawCircleOutlineXY(pen, bounds.Min.X, bounds.Min.Y, 12);
                return;
            }
            var z = bounds.Min.Z;
            // The outline is four edges of the box at Min.Z, then four at Max.Z, then four
            // vertical edges joining them, twelve in all.
            b.DrawProjectedLineXYZ(pen, bounds.Min.X, bounds.Min.Y, z, bounds.Max.X, bounds.Min.Y, z);
            b.DrawProjectedLineXYZ(pen, bounds.Max.X, bounds.Min.Y, z, bounds.Max.X, bounds.Max.Y, z);
            b.DrawProjectedLineXYZ(pen, bounds.Max.X, bounds.Max.Y, z, bounds.Min.X, bounds.Max.Y, z);
            b.DrawProjectedLineXYZ(pen, bounds.Min.X, bounds.Max.Y, z, bounds.Min.X, bounds.Min.Y, z);
            z = bounds.Max.Z;
            b.DrawProjectedLineXYZ(pen, bounds.Min.X, bounds.Min.Y, z, bounds.Max.X, bounds.Min.Y, z);
            b.DrawProjectedLineXYZ(pen, bounds.Max.X, bounds.Min.Y, z, bounds.Max.X, bounds.Max.Y, z);
            b.DrawProjectedLineXYZ(pen, bounds.Max.X, bounds.Max.Y, z, bounds.Min.X, bounds.Max.Y, z);
            b.DrawProjectedLineXYZ(pen, bounds.Min.X, bounds.Max.Y, z, bounds.Min.X, bounds.Min.Y, z);
            b.DrawProjectedLineXYZ(pen, bounds.Min.X, bounds.Min.Y, bounds.Min.Z, bounds.Min.X, bounds.Min.Y, z);
            b.DrawProjectedLineXYZ(pen, bounds.Max.X, bounds.Min.Y, bounds.Min.Z, bounds.Max.X, bounds.Min.Y, z);
            b.DrawProjectedLineXYZ(pen, bounds.Max.X, bounds.Max.Y, bounds.Min.Z, bounds.Max.X, bounds.Max.Y, z);
            b.DrawProjectedLineXYZ(pen, bounds.Min.X, bounds.Max.Y, bounds.Min.Z, bounds.Min.X, bounds.Max.Y, z);
        }
    }
}

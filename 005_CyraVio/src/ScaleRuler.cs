/*
 * Draws a scale bar with distance labels into a chosen corner of a CadViewer after each render.
 * Setting Plot hooks PostRendering. The handler needs a MapCamera: it picks a round map distance
 * with FindStep and converts it to pixels with the camera's Factor. It then draws the ticks and
 * stroked labels in black or white, depending on the background. With Side left at None, nothing
 * is drawn.
 */
using System.Drawing;

/// <summary>
/// スケールバーレンダラを作ります
/// </summary>
public class ScaleRuler : System.ComponentModel.Component
{
    public ScaleRuler()
    {
    }

    /// <summary>
    /// スケールバーのサイズを取得、設定します
    /// </summary>
    [System.ComponentModel.Category("Appearance"),System.ComponentModel.DefaultValue(5)]
    public int Gap
    {
        get
        {
            return this.gap;
        }
        set
        {
            this.gap = value;
        }
    }

    /// <summary>
    /// スケールバーの位置を取得、設定します
    /// </summary>
    [System.ComponentModel.Category("Appearance"),System.ComponentModel.DefaultValue(Corner.None)]
    public Corner Side
    {
        get
        {
            return this.side;
        }
        set
        {
            this.side = value;
        }
    }

    /// <summary>
    /// 描画するx方向のオフセットを取得、設定します
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    public int OffsetX
    {
        get
        {
            return this.offsetX;
        }
        set
        {
            this.offsetX = value;
        }
    }

    /// <summary>
    /// 描画するy方向のオフセットを取得、設定します
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    public int OffsetY
    {
        get
        {
            return this.offsetY;
        }
        set
        {
            this.offsetY = value;
        }
    }

    /// <summary>
    /// スケールバーの高さを返します
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    public int Extent
    {
        get
        {
            // Default Gap 5 gives (5 + 5) * 3 = 30.
            return (this.Gap + 5) * 3;
        }
    }

    /// <summary>
    /// コンポーネントが描画を行う<see cref="CadViewer" />を取得、設定します
    /// </summary>
    public CadViewer Plot
    {
        get
        {
            return this.plot;
        }
        set
        {
            this.SetPlot(value);
        }
    }

    private void OnPostRendering(object sender, RenderEventArgs e)
    {
        // Cameras that are not a MapCamera skip the bar.
        var camera = e.Camera as MapCamera;
        if (camera != null)
        {
            var drawer = e.DrawSurface;
            var mapCamera = camera;
            if (this.Side != Corner.None)
            {
                // All sizes derive from Gap: the default 5 gives a target length of 100 pixels, a
                // tick height of 10, a label size of 14 and a right-side margin of 28.
                var num = (this.Gap + 5) * 10;
                var num2 = num;
                var num3 = num2 / 10;
                var num4 = num3;
                var num5 = num4;
                var num6 = num5 * 1.4;
                var num7 = (int)(num6 * 2.0);
                // The step returned spans more than twice the target length, so more than 200
                // pixels by default; num8 is that span in whole pixels.
                var width = this.FindStep(mapCamera, num2);
                // Example: Factor 0.5 gives a width of 200 map units and num8 = 400 pixels.
                var num8 = (int)(width / mapCamera.Factor);
                Point point;
                switch (this.Side)
                {
                    // Here y grows downward. Top corners are lowered by the tick height so the
                    // raised ticks stay on screen, and bottom corners sit 20 pixels above the
                    // bottom edge.
                    case Corner.TopLeft:
                        point = new Point(30 + this.OffsetX, 20 + num5 + this.OffsetY);
                        break;
                    case Corner.BottomLeft:
                        point = new Point(30 + this.OffsetX, this.plot.ClientSize.Height - 20 - this.OffsetY);
                        break;
                    case Corner.TopRight:
                        // Right corners start num7 plus the bar length in from the right edge, so
                        // the bar and its right-hand label end before the border.
                        point = new Point(this.plot.ClientSize.Width - num7 - num8 - this.OffsetX, 20 + num5 + this.OffsetY);
                        break;
                    case Corner.BottomRight:
                        point = new Point(this.plot.ClientSize.Width - num7 - num8 - this.OffsetX, this.plot.ClientSize.Height - 20 - this.OffsetY);
                        break;
                    // Any Side value other than the four corners throws.
                    default:
                    {
                        throw new System.ArgumentOutOfRangeException();
                    }
                }
                // Light backgrounds, with luminance above 0.5, get black ink; darker ones get
                // white.
                var flag = ColorExtensions.GetLuminance(this.plot.BackColor) > 0.5f;
                var pen = flag ? Pens.Black : Pens.White;
                var brush = flag ? Brushes.Black : Brushes.White;
                // Draws the full-height left tick, the baseline and the full-height right tick,
                // then a half-height tick at the midpoint.
                drawer.DrawLine(pen, point.X, point.Y - num5, point.X, point.Y);
                drawer.DrawLine(pen, point.X, point.Y, point.X + num8, point.Y);
                drawer.DrawLine(pen, point.X + num8, point.Y, point.X + num8, point.Y - num5);
                var num9 = point.X + num8 / 2;
                drawer.DrawLine(pen, num9, point.Y, num9, point.Y - num5 / 2);
                var pen2 = Theme.PickPen(pen.Color);
                // Both labels are centred above the tick tops and outlined with a pen picked from
                // the ink color. The left one is a fixed StringTable string; the right one is the
                // distance followed by a suffix string.
                e.Overlay.DrawStrokedLabelXY(brush, pen2, point.X, point.Y - num5, StringTable.Get(22620), num6, 0.0, TextAlignment.BottomCenter);
                e.Overlay.DrawStrokedLabelXY(brush, pen2, point.X + num8, point.Y - num5, InvariantStringExtensions.DoubleToString(width) + StringTable.Get(22561), num6, 0.0, TextAlignment.BottomCenter);
            }
        }
    }

    private void SetPlot(CadViewer viewer)
    {
        var current = this.plot;
        var flag = current == viewer;
        if (!flag)
        {
            // Reassigning the same viewer does nothing; otherwise the old viewer is unhooked
            // before the new one is hooked.
            if (this.plot != null)
            {
                this.plot.PostRendering -= this.OnPostRendering;
            }
            if (viewer != null)
            {
                viewer.PostRendering += this.OnPostRendering;
            }
            this.plot = viewer;
        }
    }

    private double FindStep(MapCamera camera, int distance)
    {
        var num = 0.0;
        // Tries the magnitudes 0.1, 1, 10 and so on, each with the multipliers 2, 4, 6, 8 and 10.
        // It returns the first product whose pixel length, product / Factor, exceeds twice the
        // distance. Example: with Factor 0.5 and a distance of 100, 10 * 10 gives exactly 200
        // pixels and fails, so the result is 100 * 2 = 200.
        for (var i = 0.1; i != 0.0; i *= 10.0)
        {
            var array = this.steps;
            for (var j = 0; j < array.Length; j++)
            {
                var num2 = array[j];
                var num3 = i * num2;
                if (num3 / camera.Factor > distance * 2.0)
                {
                    num = num3;
                    break;
                }
            }
            bool flag = num != 0.0;
            if (flag)
            {
                break;
            }
        }
        return num;
    }

    private readonly int[] steps = new int[]
    {
        2,
        4,
        6,
        8,
        10
    };

    private int gap = 5;

    private Corner side = Corner.None;

    private CadViewer plot;

    private int offsetX;

    private int offsetY;
}

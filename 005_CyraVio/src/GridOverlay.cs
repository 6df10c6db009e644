/*
 * Draws a map grid of dashed minor lines and solid major lines, with axis labels, for a CadViewer.
 * Setting Plot hooks PreRendering, so the grid is drawn before the scene whenever ShowGrid is on;
 * Render instead draws onto a given GdiRenderer on request. RenderCore picks one spacing per axis
 * from the step list against the camera's zoom, then either emits OpenGL lines or draws lines and
 * labels through GDI+. Only MapCamera projections get a grid, and GetVisibleRange reads the client
 * size of Plot, so the line-drawing paths need Plot assigned.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Text;
using CyraVio;
using OpenTK.Graphics.OpenGL;

/// <summary>
/// 緯線経線グリッドレンダラを作ります
/// </summary>
public class GridOverlay : System.ComponentModel.Component
{
    /// <summary>
    /// デフォルト値で<see cref="GridOverlay" />を初期化します
    /// </summary>
    public GridOverlay()
    {
        // Candidate spacings in map units, in ascending order because RenderCore takes the first
        // one that is wide enough on screen.
        var collection = new double[]
        {
            0.1,
            0.2,
            0.5,
            1.0,
            2.0,
            5.0,
            10.0,
            20.0,
            50.0,
            100.0,
            500.0,
            1000.0
        };
        // stepList is readonly and is only cleared and refilled in place, never replaced.
        this.stepList = new List<double>(collection);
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

    /// <summary>
    /// 跨線経線距離を取得、設定します
    /// </summary>
    [Category("Behavior")]
    public string StepList
    {
        get
        {
            var stringBuilder = new StringBuilder();
            // Every entry but the last is followed by a separator string from StringTable; the
            // last one is appended alone after the loop.
            for (var i = 0; i < this.stepList.Count - 1; i++)
            {
                stringBuilder.Append(InvariantStringExtensions.DoubleToString(this.stepList[i]));
                stringBuilder.Append(StringTable.Get(22574));
            }
            // The list is never empty here, because the constructor fills it and the setter falls
            // back to 1.0, so Last always finds an element.
            stringBuilder.Append(InvariantStringExtensions.DoubleToString(this.stepList.Last<double>()));
            return stringBuilder.ToString();
        }
        set
        {
            // Clearing first makes the new text replace the old steps rather than add to them.
            this.stepList.Clear();
            // Entries are split on commas and parsed with the invariant culture; any entry that does
            // not parse is skipped.
            var array = value.Split(new char[]
            {
                ','
            });
            for (var i = 0; i < array.Length; i++)
            {
                double item;
                var flag = double.TryParse(array[i], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out item);
                if (flag)
                {
                    this.stepList.Add(item);
                }
            }
            // Entries are kept in the order given, not sorted, and that is the order RenderCore
            // searches. Example: "abc" parses to nothing, so the list becomes the single step 1.0.
            if (this.stepList.Count == 0)
            {
                this.stepList.Add(1.0);
            }
        }
    }

    /// <summary>
    /// 緯線経線の表示の有無を取得、設定します
    /// </summary>
    [Category("Behavior"),DefaultValue(true)]
    public bool ShowGrid
    {
        get
        {
            return this.showGrid;
        }
        set
        {
            this.showGrid = value;
        }
    }

    /// <summary>
    /// 線間の最小ピクセル数を取得、設定します
    /// </summary>
    [Category("Appearance"),DefaultValue(24)]
    public int MinSpacing
    {
        get
        {
            return this.minSpacing;
        }
        set
        {
            this.minSpacing = value;
        }
    }

    /// <summary>
    /// 経線の表示の有無を取得、設定します
    /// </summary>
    [Category("Appearance"),DefaultValue(true)]
    public bool ShowVerticalLines
    {
        get
        {
            return this.showVerticalLines;
        }
        set
        {
            this.showVerticalLines = value;
        }
    }

    /// <summary>
    /// 緯線の表示の有無を取得、設定します
    /// </summary>
    [Category("Appearance"),DefaultValue(true)]
    public bool ShowHorizontalLines
    {
        get
        {
            return this.showHorizontalLines;
        }
        set
        {
            this.showHorizontalLines = value;
        }
    }

    /// <summary>
    /// 経線のラベルの表示の有無を取得、設定します
    /// </summary>
    [Category("Appearance"),DefaultValue(true)]
    public bool ShowXLabels
    {
        get
        {
            return this.showXLabels;
        }
        set
        {
            this.showXLabels = value;
        }
    }

    /// <summary>
    /// 緯線のラベルの表示の有無を取得、設定します
    /// </summary>
    [Category("Appearance"),DefaultValue(true)]
    public bool ShowYLabels
    {
        get
        {
            return this.showYLabels;
        }
        set
        {
            this.showYLabels = value;
        }
    }

    /// <summary>
    /// ラベルに記述する値の乗数を取得、設定します
    /// </summary>
    [Category("Appearance"),DefaultValue(1.0)]
    public double Scale
    {
        get
        {
            return this.scale;
        }
        set
        {
            this.scale = value;
        }
    }

    /// <summary>
    /// 緯線経線の色を取得、設定します
    /// </summary>
    [Category("Appearance"),DefaultValue(typeof(Color), "LightGray")]
    public Color LineColor
    {
        get
        {
            return this.lineColor;
        }
        set
        {
            this.lineColor = value;
        }
    }

    /// <summary>
    /// ラベルの文字色を取得、設定します
    /// </summary>
    [Category("Appearance"),DefaultValue(typeof(Color), "DimGray")]
    public Color LabelColor
    {
        get
        {
            return this.labelColor;
        }
        set
        {
            this.labelColor = value;
        }
    }

    /// <summary>
    /// ラベルのフォントを取得、設定します
    /// </summary>
    [Category("Appearance"),DefaultValue(typeof(Font), "Segoe UI, 9pt")]
    public Font LabelFont
    {
        get
        {
            return this.labelFont;
        }
        set
        {
            this.labelFont = value;
        }
    }

    /// <summary>
    /// 黒背景用のデフォルト値を設定します
    /// </summary>
    public void ApplyTheme(bool isForTwoDim)
    {
        this.LabelColor = Color.DimGray;
        // The label color is the same in both cases; only the line color changes, to light gray
        // when isForTwoDim is true and to RGB(40, 40, 40) otherwise.
        this.LineColor = (isForTwoDim ? Color.LightGray : Color.FromArgb(40, 40, 40));
    }

    /// <summary>
    /// 自身を描画します
    /// </summary>
    public void Render(GdiRenderer g, bool graticule, bool labels, bool useOpenGL)
    {
        // Draws whatever the flags request regardless of ShowGrid, which is checked only in the
        // PreRendering handler.
        this.RenderCore(g, graticule, labels, useOpenGL);
    }

    private static string FormatLabel(double value)
    {
        // Whole numbers print as integers, e.g. 5.0 becomes "5"; values with a fractional part use
        // a numeric format string from StringTable.
        return (!GeometryMath.IsZero(value % 1.0)) ? value.ToString(StringTable.Get(22579)) : InvariantStringExtensions.IntToString((int)value);
    }

    private void OnPreRendering(object sender, RenderEventArgs e)
    {
        bool flag = this.showGrid;
        if (flag)
        {
            // OpenGL is used when the plot is a CadViewport, and any other CadViewer is drawn
            // through GDI+; labels only appear on the GDI+ path.
            this.RenderCore(e.Overlay, true, true, this.plot is CadViewport);
        }
    }

    private void SetPlot(CadViewer viewer)
    {
        var current = this.plot;
        // Reassigning the same viewer does nothing; otherwise the old viewer is unhooked before
        // the new one is hooked, so one viewer at a time drives the grid.
        var flag = current == viewer;
        if (!flag)
        {
            if (this.plot != null)
            {
                this.plot.PreRendering -= this.OnPreRendering;
            }
            if (viewer != null)
            {
                viewer.PreRendering += this.OnPreRendering;
            }
            this.plot = viewer;
        }
    }

    private void RenderCore(GdiRenderer g, bool graticule, bool labels, bool useOpenGL)
    {
        // Projectors that are not a MapCamera skip the grid entirely.
        var camera = g.Projector as MapCamera;
        if (camera != null)
        {
            double num = double.NaN;
            // Takes the first step whose on-screen length, step / Factor, exceeds MinSpacing.
            // Example: with Factor 0.1 and MinSpacing 24, step 2 gives 20 pixels and fails, step 5
            // gives 50, so stepX is 5. If even the last step is too narrow, it stays NaN and
            // nothing is drawn.
            using (var enumerator = this.stepList.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    var item = enumerator.Current;
                    if (item / camera.Factor > this.MinSpacing)
                    {
                        num = item;
                        break;
                    }
                }
            }
            bool flag = !double.IsNaN(num);
            if (flag)
            {
                double num2 = double.NaN;
                // Same search for the horizontal-line spacing, but each step is multiplied by
                // Scale and the scaled value is kept. Example: Scale 2 and Factor 0.1 give 1 → 20
                // pixels, then 2 → 40 pixels, so stepY is 4.
                using (var enumerator2 = this.stepList.GetEnumerator())
                {
                    while (enumerator2.MoveNext())
                    {
                        var item2 = enumerator2.Current;
                        bool flag2 = item2 * this.Scale / camera.Factor > this.MinSpacing;
                        if (flag2)
                        {
                            num2 = item2 * this.Scale;
                            break;
                        }
                    }
                }
                bool flag3 = !double.IsNaN(num2);
                if (flag3)
                {
                    // In OpenGL mode only lines are drawn, and the labels flag is ignored.
                    bool flag4 = useOpenGL;
                    if (flag4)
                    {
                        bool flag5 = graticule;
                        if (flag5)
                        {
                            this.RenderGL(num, num2, camera);
                        }
                    }
                    else
                    {
                        bool flag5 = graticule;
                        if (flag5)
                        {
                            this.RenderLines(g, num, num2, camera);
                        }
                        bool flag6 = labels;
                        if (flag6)
                        {
                            this.RenderLabels(g, num, num2, camera);
                        }
                    }
                }
            }
        }
    }

    private void RenderGL(double stepX, double stepY, MapCamera camera)
    {
        // Map-space box around the whole view, so a rotated view is still filled edge to edge.
        var screenRange = this.GetVisibleRange(camera);
        // Every fifth minor line is also a major line.
        var majorX = stepX * 5.0;
        var majorY = stepY * 5.0;
        // Truncates the visible edge toward zero to a multiple of the major spacing, then steps
        // back one major interval. Drawing therefore starts at or before the edge, and minor lines
        // fall on the major ones. Example: Left 23 with majorX 25 gives 0 - 25 = -25, and Left -23
        // gives -25 too.
        var startX = (int)(screenRange.Left / majorX) * majorX - majorX;
        var startY = (int)(screenRange.Bottom / majorY) * majorY - majorY;
        GL.LineWidth(1f);
        GL.LineStipple(1, 21845);
        // Line width, stipple pattern and color are set once for both passes; stippling is enabled
        // only during the minor-line pass.
        GL.Color3(this.LineColor);
        bool flag = this.ShowHorizontalLines;
        if (flag)
        {
            GL.Enable(EnableCap.LineStipple);
            GL.Begin(BeginMode.Lines);
            // Minor pass: a stippled line at every stepY across the full visible width.
            for (var num = startY; num < screenRange.Top; num += stepY)
            {
                camera.EmitVertex2(screenRange.Left, num);
                camera.EmitVertex2(screenRange.Right, num);
            }
            GL.End();
            GL.Disable(EnableCap.LineStipple);
            // Major pass over the same range, drawn solid at every fifth minor position, on top of
            // the stippled lines.
            GL.Begin(BeginMode.Lines);
            for (var num = startY; num < screenRange.Top; num += majorY)
            {
                camera.EmitVertex2(screenRange.Left, num);
                camera.EmitVertex2(screenRange.Right, num);
            }
            GL.End();
        }
        bool flag2 = this.ShowVerticalLines;
        if (flag2)
        {
            GL.Enable(EnableCap.LineStipple);
            GL.Begin(BeginMode.Lines);
            // Vertical lines use the same two passes along x, from the top to the bottom of the
            // visible range.
            for (var num = startX; num < screenRange.Right; num += stepX)
            {
                camera.EmitVertex2(num, screenRange.Top);
                camera.EmitVertex2(num, screenRange.Bottom);
            }
            GL.End();
            GL.Disable(EnableCap.LineStipple);
            GL.Begin(BeginMode.Lines);
            for (var num = startX; num < screenRange.Right; num += majorX)
            {
                camera.EmitVertex2(num, screenRange.Top);
                camera.EmitVertex2(num, screenRange.Bottom);
            }
            GL.End();
        }
    }

    private void RenderLines(GdiRenderer g, double stepX, double stepY, MapCamera camera)
    {
        // Same layout as RenderGL, but drawn with GDI+ pens through the renderer's projection.
        var screenRange = this.GetVisibleRange(camera);
        var majorX = stepX * 5.0;
        var majorY = stepY * 5.0;
        var startX = (int)(screenRange.Left / majorX) * majorX - majorX;
        var startY = (int)(screenRange.Bottom / majorY) * majorY - majorY;
        using (
            var pen = new Pen(this.LineColor))
        {
            // pen draws the solid major lines and pen2 the dotted minor lines; both are disposed
            // when the method returns.
            using (var pen2 = new Pen(this.LineColor))
            {
                pen2.DashStyle = DashStyle.Dot;
                bool flag = this.ShowHorizontalLines;
                if (flag)
                {
                    for (var num = startY; num < screenRange.Top; num += stepY)
                    {
                        g.DrawProjectedLineXY(pen2, screenRange.Left, num, screenRange.Right, num);
                    }
                    // Major lines are drawn after the dotted pass so they overwrite the minor
                    // lines where the two share a position.
                    for (var num = startY; num < screenRange.Top; num += majorY)
                    {
                        g.DrawProjectedLineXY(pen, screenRange.Left, num, screenRange.Right, num);
                    }
                }
                bool flag2 = this.ShowVerticalLines;
                if (flag2)
                {
                    for (var num = startX; num < screenRange.Right; num += stepX)
                    {
                        g.DrawProjectedLineXY(pen2, num, screenRange.Top, num, screenRange.Bottom);
                    }
                    for (var num = startX; num < screenRange.Right; num += majorX)
                    {
                        g.DrawProjectedLineXY(pen, num, screenRange.Top, num, screenRange.Bottom);
                    }
                }
            }
        }
    }

    private void RenderLabels(GdiRenderer g, double stepX, double stepY, MapCamera camera)
    {
        var rotation = camera.Angle;
        // Labels are only drawn when the camera is unrotated, so the grid lines run parallel to
        // the screen edges and the labels can sit at fixed margins.
        bool flag = !GeometryMath.IsZero(rotation.Degree);
        if (!flag)
        {
            // Uses the camera's own Bounds rather than GetVisibleRange, so this path does not read
            // Plot.
            var screenRange = camera.Bounds;
            var screenSize = camera.ScreenSize;
            var majorX = stepX * 5.0;
            var startX = (int)(screenRange.Left / majorX) * majorX - majorX;
            // Y labels follow every stepY line, so their start aligns to stepY rather than to the
            // major interval; X labels use only major lines.
            var startY = (int)(screenRange.Bottom / stepY) * stepY - stepY;
            var screenPoint = new Point3D();
            var mapPoint = new Point2D();
            using (
                var solidBrush = new SolidBrush(this.LabelColor))
            {
                bool flag2 = this.ShowYLabels;
                if (flag2)
                {
                    using (
                        var stringFormat = new StringFormat())
                    {
                        stringFormat.Alignment = StringAlignment.Near;
                        stringFormat.LineAlignment = StringAlignment.Far;
                        for (mapPoint.Y = startY; mapPoint.Y < screenRange.Top; mapPoint.Y += stepY)
                        {
                            camera.SetVertexFromXY(ref mapPoint, ref screenPoint);
                            // Each label position is projected to the screen and dropped if it
                            // falls outside the screen height.
                            bool flag3 = screenPoint.Y >= 0.0 && screenPoint.Y < screenSize.Y;
                            if (flag3)
                            {
                                // Y labels sit 2 pixels from the left edge, bottom-aligned to
                                // their line, and show the value divided by Scale. Example: stepY
                                // 4 with Scale 2 labels the line at 4 as 2.
                                g.Graphics.DrawString(FormatLabel(mapPoint.Y / this.Scale), this.LabelFont, solidBrush, 2f, (float)screenPoint.Y, stringFormat);
                            }
                        }
                    }
                }
                bool flag4 = this.ShowXLabels;
                if (flag4)
                {
                    using (var stringFormat = new StringFormat())
                    {
                        stringFormat.Alignment = StringAlignment.Center;
                        stringFormat.LineAlignment = StringAlignment.Near;
                        // X labels are placed only at major lines and centred horizontally on each
                        // one.
                        for (mapPoint.X = startX; mapPoint.X < screenRange.Right; mapPoint.X += majorX)
                        {
                            camera.SetVertexFromXY(ref mapPoint, ref screenPoint);
                            bool flag5 = screenPoint.X >= 0.0 && screenPoint.X < screenSize.X;
                            if (flag5)
                            {
                                // X labels sit 2 pixels below the top edge and show the map x
                                // value without applying Scale.
                                g.Graphics.DrawString(FormatLabel(mapPoint.X), this.LabelFont, solidBrush, (float)screenPoint.X, 2f, stringFormat);
                            }
                        }
                    }
                }
            }
        }
    }

    private RectangleD GetVisibleRange(MapCamera camera)
    {
        // Converts each corner of the plot's client area to map coordinates and grows one box
        // around all four, giving the axis-aligned bounds of the view even when it is rotated.
        var bounds = new Bounds3D();
        var point = camera.ToNormalizedInts(0, 0);
        bounds.IncludePoint(ref point);
        point = camera.ToNormalizedInts(this.plot.ClientSize.Width, 0);
        bounds.IncludePoint(ref point);
        point = camera.ToNormalizedInts(this.plot.ClientSize.Width, this.plot.ClientSize.Height);
        bounds.IncludePoint(ref point);
        point = camera.ToNormalizedInts(0, this.plot.ClientSize.Height);
        bounds.IncludePoint(ref point);
        return new RectangleD(bounds);
    }

    /// <summary>
    /// Spacings searched in list order by RenderCore; the list always holds at least one value.
    /// </summary>
    private readonly System.Collections.Generic.List<double> stepList;

    private CadViewer plot;

    private bool showGrid = true;

    /// <summary>
    /// Minimum gap in pixels between neighbouring lines that a chosen step must exceed.
    /// </summary>
    private int minSpacing = 24;

    private bool showVerticalLines = true;

    private bool showHorizontalLines = true;

    private bool showXLabels = true;

    private bool showYLabels = true;

    /// <summary>
    /// Multiplies the y-axis step before it is tested and divides the y label values; the x axis
    /// ignores it.
    /// </summary>
    private double scale = 1.0;

    private Color lineColor = Color.LightGray;

    private Color labelColor = Color.DimGray;

    private Font labelFont = new Font(StringTable.Get(22567), 9f, GraphicsUnit.Point);
}

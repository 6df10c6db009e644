/*
 * Turns a host CadViewer into a navigator for a separate target viewer. Host mouse events go to a
 * drag tool chosen from the target's view mode, and that tool moves the target's cameras; wheel
 * events are forwarded to the target. On each host paint, a gray overlay covers everything outside
 * the working view outline taken from a ToolContext. A view-direction arrow and the tool's own
 * overlay are then drawn on top. SetTarget moves event subscriptions between targets, and a
 * one-shot timer refits the host view after a pause.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

[SuppressMessage("ReSharper", "ArrangeAccessorOwnerBody")]
[SuppressMessage("ReSharper", "ClassTooBig")]
internal class ViewportTool : IDisposable
{
    /// <summary>背景グレー化の不透明度。0～255。</summary>
    private const byte BackgroundAlpha = 128;
    private readonly Color backgroundColor = Color.DimGray; // 背景を灰色にして作業ビューの範囲を表現してみる。
    private readonly CadViewer hostView;
    private readonly ToolContext context;
    /// <summary>
    /// A new instance replaces this on every view mode change, so drag state does not carry across
    /// modes.
    /// </summary>
    private DragToolBase currentTool;
    /// <summary>
    /// Setting the Target property directly bypasses SetTarget, so no events are hooked and no tool
    /// is chosen.
    /// </summary>
    private CadViewer target;
    /// <summary>
    /// Used as a one-shot delay: the tick handler stops it, so ZoomToFit runs once, 500 ms after
    /// the last RestartRefreshTimer call.
    /// </summary>
    private readonly Timer refreshTimer = new Timer {Interval = 500};

    /// <summary>作業ビュー外を灰色にして塗りつぶすイメージ。
    /// このイメージは仕上がりを示すためのもので、ビューではない。</summary>
    private Bitmap overlayImage = new Bitmap(1, 1, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

    internal ViewportTool(CadViewer view)
    {
        this.hostView = view;

        // Host resizes are handled by OnHostSizeChanged, which refits the view with ZoomToFit.
        view.RedrawOnResize = false;

        view.SizeChanged += this.OnHostSizeChanged;
        view.Painted += this.OnHostPainted;
        view.MouseDown += this.OnHostMouseDown;
        view.MouseUp += this.OnHostMouseUp;
        view.MouseMove += this.OnHostMouseMove;
        view.MouseWheel += this.OnHostMouseWheel;

        this.refreshTimer.Tick += this.OnRefreshTimerTick;

        // The context receives this tool and supplies the view segment and outlines used when
        // painting.
        this.context = new ToolContext(this);
    }

    internal CadViewer Target
    {
        get { return this.target; }
        set { this.target = value; }
    }

    public void Dispose()
    {
        // Target handlers are detached through SetTarget(null) before the host is unhooked; the
        // overlay bitmap and timer are freed last.
        this.SetTarget(null);
        this.hostView.SizeChanged -= this.OnHostSizeChanged;
        this.hostView.Painted -= this.OnHostPainted;
        this.hostView.MouseDown -= this.OnHostMouseDown;
        this.hostView.MouseUp -= this.OnHostMouseUp;
        this.hostView.MouseMove -= this.OnHostMouseMove;
        this.hostView.MouseWheel -= this.OnHostMouseWheel;
        this.refreshTimer.Tick -= this.OnRefreshTimerTick;
        this.overlayImage.Dispose();
        this.refreshTimer.Dispose();
    }

    internal void SetTarget(CadViewer view)
    {
        // Passing the same view again does nothing, so handlers are never subscribed twice to one
        // target.
        if (this.Target != view)
        {
            if (this.Target != null)
            {
                this.Target.BackColorChanged -= this.OnTargetBackColorChanged;
                this.Target.ViewModeChanged -= this.OnTargetViewModeChanged;
                this.Target.PostRendering -= this.OnTargetPostRendering;
            }

            if (view != null)
            {
                view.BackColorChanged += this.OnTargetBackColorChanged;
                view.ViewModeChanged += this.OnTargetViewModeChanged;
                // The host takes the target's background so the overlay sits on a matching color.
                this.hostView.BackColor = view.BackColor;

                view.PostRendering += this.OnTargetPostRendering;
            }

            this.Target = view;
            // Picks the tool for the new target. This reads target.CurrentViewMode, so it is only
            // called for a non-null view.
            if (view != null)
            {
                // Picks the tool as if the mode had just changed; the handler ignores its sender
                // and arguments.
                this.OnTargetViewModeChanged(null, null);
            }
        }
    }

    internal void ZoomToFit()
    {
        if (this.Target != null)
        {
            // The host copies the target's active action before fitting; with no target, only the
            // fit runs.
            this.hostView.ActiveAction = this.Target.ActiveAction;
        }

        // ZoomAll followed by ZoomOutLittle leaves a margin around the content.
        this.hostView.TwoDView.ZoomAll();
        this.hostView.TwoDView.ZoomOutLittle();
        this.hostView.InvalidateView();
    }

    internal void RestartRefreshTimer()
    {
        this.refreshTimer.Stop(); // Timerは止めて再度始めないとTickは発生しない。
        this.refreshTimer.Start();
    }

    private void OnHostPainted(object sender, RenderEventArgs e)
    {
        if (this.target != null)
        {
            // Views smaller than 16 by 16 get no overlay, arrow or tool drawing.
            if (this.hostView.Width >= 16 && this.hostView.Height >= 16)
            {
                // The bitmap is reallocated only when its size differs from the host's. It starts
                // at 1 by 1, so the first paint of a larger view always allocates.
                if (this.overlayImage.Width != this.hostView.Width || this.overlayImage.Height != this.hostView.Height)
                {
                    // ビューサイズが変わったときだけイメージを再生成する。
                    this.overlayImage.Dispose();
                    this.overlayImage = new Bitmap(this.hostView.Width, this.hostView.Height,
                        System.Drawing.Imaging.PixelFormat.Format32bppArgb
                    );
                }

                // The context is refreshed before the outline and arrow are read from it.
                this.context.Update();
                var graphics = Graphics.FromImage(this.overlayImage);
                // The whole bitmap starts as half-opaque gray (alpha 128 of 255).
                graphics.Clear(Color.FromArgb(BackgroundAlpha, this.backgroundColor));
                var outline = this.GetWorkingViewOutline();
                graphics.CompositingMode = CompositingMode.SourceCopy; // アルファブレンドをしない。
                // Under SourceCopy, the transparent brush replaces the pixels inside the outline
                // with alpha 0 and cuts a clear hole. Under SourceOver, a transparent fill would
                // change nothing.
                graphics.FillPolygon(Brushes.Transparent, outline);
                graphics.CompositingMode = CompositingMode.SourceOver; // アルファブレンドをする。
                graphics.SmoothingMode = SmoothingMode.AntiAlias; // 枠線を滑らかにする。
                // The border is drawn after switching back to SourceOver so that its anti-aliased
                // edges blend.
                graphics.DrawPolygon(Theme.ThickPen, outline);
                graphics.Dispose();
                // The overlay is drawn at the host's origin, matching the screen coordinates the
                // outline was converted to.
                e.DrawSurface.DrawImage(this.overlayImage, 0, 0);

                // 後続の描画が正常になるように戻しておく。
                e.DrawSurface.SmoothingMode = SmoothingMode.AntiAlias;

                this.DrawVirtualCursor(e.Overlay);

                e.DrawSurface.SmoothingMode = SmoothingMode.Default;
                // The tool paints last, so a selection box appears above both the gray overlay and
                // the arrow.
                this.currentTool.OnPaint(e);
            }
        }
    }

    /// <summary>Virtual Cursor を描画する。</summary>
    /// <remarks>
    /// はっきり言って、ビュー位置がずれたときも何も考慮していないし、
    /// 今後作業ビューを複数にしたときはどうするのか、みたいな話も考えていないから、作業ビュー1つ用の応急処置にすぎない。</remarks>
    private void DrawVirtualCursor(GdiRenderer renderer)
    {
        // The arrow is only drawn in the modes served by MoveTool, TiltTool and SelectionTool.
        if (target.CurrentViewMode == ViewMode.Rotate || target.CurrentViewMode == ViewMode.SequentialZoom
            || target.CurrentViewMode == ViewMode.ZoomWindow)
        {
            // A segment with zero projected length gives no direction for the arrow head, so
            // nothing is drawn.
            if (!GeometryMath.IsZero(context.ViewSegment.ProjectedDiagonalLengthSquared))
            {
                // A 3px line in the thin theme color, with a filled 4 by 4 arrow cap at the
                // segment's end.
                using (var pen = new System.Drawing.Pen(Theme.ThinPen.Color, 3f))
                using (var cap = new AdjustableArrowCap(4f, 4f, true))
                {
                    pen.CustomEndCap = cap;
                    renderer.DrawProjectedEdge3D(pen, context.ViewSegment);
                }
            }
        }
    }

    private void OnHostSizeChanged(object sender, EventArgs e)
    {
        // Every host resize refits the host's 2D view to the content.
        this.ZoomToFit();
    }

    private void OnHostMouseDown(object sender, MouseEventArgs e)
    {
        if (this.currentTool != null)
        {
            // Left and right go to the tool; the middle button and any other button are ignored.
            switch (e.Button)
            {
                case MouseButtons.Left:
                    this.currentTool.OnLeftButtonDown(e);
                    return;

                case MouseButtons.Middle:
                    break;

                case MouseButtons.Right:
                    this.currentTool.OnRightButtonDown(e);
                    break;
            }
        }
    }

    private void OnHostMouseUp(object sender, MouseEventArgs e)
    {
        if (this.currentTool != null)
        {
            switch (e.Button)
            {
                case MouseButtons.Left:
                    this.currentTool.OnLeftButtonUp(e);
                    return;

                case MouseButtons.Middle:
                    break;

                case MouseButtons.Right:
                    this.currentTool.OnRightButtonUp(e);
                    break;
            }
        }
    }

    private void OnHostMouseMove(object sender, MouseEventArgs e)
    {
        // Moves are forwarded even with no button held; DragToolBase ignores them until a button
        // is down.
        this.currentTool?.OnMouseMoved(e);
    }

    private void OnHostMouseWheel(object sender, MouseEventArgs e)
    {
        var view = this.target;
        // The delta goes in wParam and lParam is zero, so no cursor position travels with the
        // message.
        const int message = 522; // WM_MOUSEWHEEL
        var wParam = (IntPtr) e.Delta;
        Formatter.SendMessage(view, message, wParam, IntPtr.Zero);
    }

    private void OnTargetBackColorChanged(object sender, EventArgs e)
    {
        // BackColorを器から継承させるためBackColorChangedを監視している。
        this.hostView.BackColor = this.target.BackColor;
        // The host is invalidated so the new background shows.
        this.hostView.InvalidateView();
    }

    private void OnTargetViewModeChanged(object sender, EventArgs e)
    {
        // A mode outside the five listed throws before any assignment, so the previous tool stays
        // in place.
        switch (this.target.CurrentViewMode)
        {
            case ViewMode.PanZoom:
                this.currentTool = new ZoomBoxTool(this.hostView, this.target, this.context);
                break;

            case ViewMode.Rotate:
                this.currentTool = new MoveTool(this.hostView, this.target, this.context);
                break;

            case ViewMode.SequentialZoom:
                this.currentTool = new TiltTool(this.hostView, this.target, this.context);
                break;

            case ViewMode.ZoomWindow:
                this.currentTool = new SelectionTool(this.hostView, this.target, this.context);
                break;

            case ViewMode.Scroll:
                this.currentTool = new RotateTool(this.hostView, this.target, this.context);
                break;

            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    private void OnTargetPostRendering(object sender, EventArgs e)
    {
        // Refresh repaints the host right after the target renders, so the overlay follows the
        // target's new camera.
        this.hostView.Refresh();
    }

    /// <summary>背景グレー化で作業ビューの境界として使う頂点を得る。</summary>
    private PointF[] GetWorkingViewOutline()
    {
        PolygonShape outline;
        // PanZoom and ZoomWindow frame the plan outline, and the other three modes frame the view
        // outline. The shape is then mapped into host screen points.
        switch (this.target.CurrentViewMode)
        {
            case ViewMode.PanZoom:
            case ViewMode.ZoomWindow:
                outline = this.context.GetPlanOutline();
                break;

            case ViewMode.Rotate:
            case ViewMode.SequentialZoom:
            case ViewMode.Scroll:
                outline = this.context.GetViewOutline();
                break;

            default:
                throw new ArgumentOutOfRangeException();
        }

        outline = outline.ToScreen(this.hostView);
        return outline.ToPointFArray();
    }

    private void OnRefreshTimerTick(object sender, EventArgs e)
    {
        // The timer is stopped first so the tick fires once per restart.
        this.refreshTimer.Stop();
        this.ZoomToFit();
    }
}

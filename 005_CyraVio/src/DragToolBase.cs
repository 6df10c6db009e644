/*
 * Tracks left and right mouse button state for the view tools and decides when a press turns into
 * a drag. Subclasses override the button and move handlers and call the base handler so that
 * LeftPressed, RightPressed, IsDragging and PressLocation stay current. They then read those flags
 * to choose between click and drag behaviour. A drag starts once the cursor leaves a square around
 * the press point, and the flag stays set until the next press or release. A shared helper draws a
 * two-tone rectangle for tools that show a box on the overlay.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

/// <summary>右ドラッグと左ドラッグをこなす基底クラス。</summary>
[SuppressMessage("ReSharper", "MemberCanBeProtected.Global")]
[SuppressMessage("ReSharper", "MemberCanBePrivate.Global")]
internal class DragToolBase
{
    /// <summary>
    /// Dash and gap lengths for the black line in DrawSelectionBox. GDI+ scales DashPattern entries
    /// by the pen width, so the 2px pen gives 4px dashes and 4px gaps.
    /// </summary>
    private const float DashLength = 2f;
    private const float GapLength = 2f;

    /// <summary>
    /// View that receives the mouse input; subclasses convert its screen points through ActiveView.
    /// </summary>
    private readonly CadViewer hostView;

    /// <summary>
    /// View whose cameras the subclasses move.
    /// </summary>
    private readonly CadViewer targetView;
    private readonly ToolContext toolContext;
    private bool leftPressed;
    private bool rightPressed;
    private bool isDragging;
    private Point pressLocation;

    protected DragToolBase(CadViewer hostView, CadViewer targetView, ToolContext toolContext)
    {
        this.hostView = hostView;
        this.targetView = targetView;
        this.toolContext = toolContext;
    }

    protected CadViewer HostView
    {
        get { return this.hostView; }
    }

    protected CadViewer TargetView
    {
        get { return this.targetView; }
    }

    protected ToolContext ToolContext
    {
        get { return this.toolContext; }
    }

    protected bool LeftPressed
    {
        get { return this.leftPressed; }
        private set { this.leftPressed = value; }
    }

    protected bool RightPressed
    {
        get { return this.rightPressed; }
        private set { this.rightPressed = value; }
    }

    protected bool IsDragging
    {
        get { return this.isDragging; }
        private set { this.isDragging = value; }
    }

    protected Point PressLocation
    {
        get { return this.pressLocation; }
        private set { this.pressLocation = value; }
    }

    /// <summary>
    /// Each press clears IsDragging and overwrites PressLocation, so pressing the other button
    /// mid-drag restarts the drag test from the new point.
    /// </summary>
    internal virtual void OnLeftButtonDown(MouseEventArgs e)
    {
        this.LeftPressed = true;
        this.IsDragging = false;
        this.PressLocation = e.Location;
    }

    /// <summary>
    /// Releasing clears IsDragging even if the other button is still held, so that button must
    /// leave the dead zone again before it counts as a drag.
    /// </summary>
    internal virtual void OnLeftButtonUp(MouseEventArgs e)
    {
        this.LeftPressed = false;
        this.IsDragging = false;
    }

    internal virtual void OnRightButtonDown(MouseEventArgs e)
    {
        this.RightPressed = true;
        this.IsDragging = false;
        this.PressLocation = e.Location;
    }

    internal virtual void OnRightButtonUp(MouseEventArgs e)
    {
        this.RightPressed = false;
        this.IsDragging = false;
    }

    /// <summary>
    /// IsDragging is only ever set here, never cleared, so a drag stays a drag even if the cursor
    /// comes back near the press point.
    /// </summary>
    internal virtual void OnMouseMoved(MouseEventArgs e)
    {
        if (this.LeftPressed || this.RightPressed)
        {
            if (!this.IsDragging)
            {
                this.IsDragging = !this.IsNearPressLocation(e.Location);
            }
        }
    }

    /// <summary>
    /// Draws nothing by default; tools that show something on the overlay override this.
    /// </summary>
    internal virtual void OnPaint(RenderEventArgs e)
    {
        // do nothing
    }

    /// <summary>2Dビューで使われる枠線を描画する。</summary>
    protected static void DrawSelectionBox(GdiRenderer renderer, Box3D box)
    {
        // A solid white line is drawn first and the dashed black line goes over it, so the box
        // stays visible on both light and dark backgrounds.
        using (var whitePen = new Pen(Color.White, 2f))
        {
            renderer.DrawProjectedLineXY(whitePen, box.Min.X, box.Min.Y, box.Min.X, box.Max.Y); // 左
            renderer.DrawProjectedLineXY(whitePen, box.Min.X, box.Max.Y, box.Max.X, box.Max.Y); // 下
            renderer.DrawProjectedLineXY(whitePen, box.Max.X, box.Max.Y, box.Max.X, box.Min.Y); // 右
            renderer.DrawProjectedLineXY(whitePen, box.Max.X, box.Min.Y, box.Min.X, box.Min.Y); // 上
        }

        using (var blackPen = new Pen(Color.Black, 2f))
        {
            blackPen.DashStyle = DashStyle.Dash; // なぜか一度終了(セット/取得/セット)しないと点線にならない

            // The Custom style takes its lengths from DashPattern, which alternates dash and gap.
            blackPen.DashStyle = DashStyle.Custom;
            blackPen.DashPattern = new[] {DashLength, GapLength};
            renderer.DrawProjectedLineXY(blackPen, box.Min.X, box.Min.Y, box.Min.X, box.Max.Y); // 左
            renderer.DrawProjectedLineXY(blackPen, box.Min.X, box.Max.Y, box.Max.X, box.Max.Y); // 下
            renderer.DrawProjectedLineXY(blackPen, box.Max.X, box.Max.Y, box.Max.X, box.Min.Y); // 右
            renderer.DrawProjectedLineXY(blackPen, box.Max.X, box.Min.Y, box.Min.X, box.Min.Y); // 上
        }
    }

    /// <summary>ドラッグ元の座標を、指定座標の前後16[dot]で同一座標と見なす。</summary>
    protected bool IsNearPressLocation(Point location)
    {
        var press = this.PressLocation;
        // The test is a strict comparison on each axis. With a press at (100,100), the point
        // (115,100) is still near, while (116,100) or (100,84) counts as a drag.
        if (Math.Abs(press.X - location.X) < 16 && Math.Abs(press.Y - location.Y) < 16)
        {
            return true;
        }

        return false;
    }
}

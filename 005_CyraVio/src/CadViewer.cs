/*
 * Hosts a WinForms control with five camera objects and five matching mouse tools, one pair per
 * ViewMode; ActiveView and ActiveInteractor pick the pair for the current mode. CadRendering draws
 * into a bitmap cached at the client size by running the virtual hooks and render events in a
 * fixed order. OnPaint then copies that bitmap to the screen, unless a Painting handler draws
 * instead. Camera commands call InvalidateView, which renders and then invalidates, while
 * tool-driven zooms only repaint the existing bitmap. Switching mode copies the 2D camera's angle,
 * bounds or center into the target camera, so the 2D camera is the source all other views start
 * from.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using CyraVio;
using CyraVio.Properties;

// ReSharper disable InconsistentNaming
// ReSharper disable MemberCanBePrivate.Global
// ReSharper disable MemberCanBeProtected.Global
// ReSharper disable ConvertToAutoPropertyWhenPossible

/// <summary>
/// 空間データの表示コントロール
/// </summary>
public class CadViewer : UserControl
{
    /// <summary>
    /// Stored as the mouse position when the pointer leaves the control; its extreme coordinates
    /// lie far outside any client area.
    /// </summary>
    public static readonly Point OutsideLocation = new Point(int.MaxValue, int.MinValue);

    /// <summary>
    /// One camera per ViewMode; ActiveView returns the one matching _viewMode, while ZoomToAll and
    /// OnResize update all five.
    /// </summary>
    private readonly MapCamera _twoDView = new MapCamera();
    private readonly OrbitCamera _planView = new OrbitCamera();
    private readonly PanCamera _perspectiveView = new PanCamera();
    private readonly MapCamera2 _orbitView = new MapCamera2();
    private readonly PerspectiveCamera _sectionView = new PerspectiveCamera();

    // フォーム上でのマウスドラック処理用コントロール（TOOL）
    private readonly RectZoomTool _twoDInteraction;
    private readonly PanTool _planInteraction;
    private readonly PointerZoomTool _perspectiveInteraction;
    private readonly MouseNavigationController _orbitInteraction;
    private readonly RectangleZoomTool _sectionInteraction;

    /// <summary>
    /// Gets the first look at every window message in WndProc and raises mouse events that are
    /// passed on to OnMouseDown, OnMouseUp and OnMouseMove.
    /// </summary>
    private readonly MouseNavigator _mouseNavigator;

    /// <summary>
    /// Started by each mouse wheel event; its tick stops it and re-renders once, 750 ms after it
    /// was started.
    /// </summary>
    private readonly Timer _timer = new Timer();

    /// <summary>
    /// Seeded from the 2D camera in the constructor; setting ActiveAction replaces it and pushes
    /// its box into all five cameras.
    /// </summary>
    private SceneBounds _sceneBounds;
    private ViewMode _viewMode;
    private Point _mouseLocation = Point.Empty;
    private bool _showWatermark;
    private bool _redrawOnResize = true;
    private bool _suppressRendering;
    private bool _cursorEnabled = true;
    private bool _selectionEnabled = true;
    /// <summary>
    /// Cached render target sized to the client area, reused until the size changes, disposed on
    /// resize and in Dispose.
    /// </summary>
    private Bitmap _renderedImage;
    /// <summary>
    /// True only during a full render, so that OnPaint can overlay the watermark on the synchronous
    /// repaint CadRendering triggers.
    /// </summary>
    private bool _isRendering;
    private IContainer _components;

    public CadViewer()
    {
        // Runs first so the layout settings below are not overwritten; BackColor is then set to
        // match the property's White default.
        InitializeComponent();
        BackColor = Color.White;
        // Every tool reports state changes to ActionChanged, which sets the cursor from the active
        // mode's tool only, whichever tool fired.
        _twoDInteraction = new RectZoomTool(this);
        _twoDInteraction.StateChanged += ActionChanged;
        _planInteraction = new PanTool(this);
        _planInteraction.StateChanged += ActionChanged;
        _perspectiveInteraction = new PointerZoomTool(this);
        _perspectiveInteraction.StateChanged += ActionChanged;
        _orbitInteraction = new MouseNavigationController(this);
        _orbitInteraction.StateChanged += ActionChanged;
        _sectionInteraction = new RectangleZoomTool(this);
        _sectionInteraction.StateChanged += ActionChanged;
        _mouseNavigator = new MouseNavigator(this);
        _mouseNavigator.MouseDown += ActionMouseDown;
        _mouseNavigator.MouseUp += ActionMouseUp;
        _mouseNavigator.MouseMove += ActionMouseMove;

        _timer.Interval = 750;
        _timer.Tick += TimerTick;

        // Only the 2D camera's settings feed this value; the other cameras are not touched until
        // ActiveAction is set.
        _sceneBounds = new SceneBounds(TwoDView.Settings);
    }

    #region Event Declaration

    public event EventHandler ViewModeChanged;

    public event EventHandler<RenderEventArgs> PreRendering;

    public event EventHandler<RenderEventArgs> CadRendered;

    public event EventHandler<RenderEventArgs> PostRendering;

    public event EventHandler<RenderEventArgs> Painting;

    public event EventHandler<RenderEventArgs> Painted;
    #endregion

    #region Misc

    [Category("Appearance")]
    [DefaultValue(typeof(Color), "White")]
    public sealed override Color BackColor
    {
        get { return base.BackColor; }
        set { base.BackColor = value; }
    }

    [Category("Appearance")]
    public SceneBounds ActiveAction
    {
        get { return _sceneBounds; }
        set
        {
            // ToBox3D runs once for the 2D camera, and the other four receive that same Settings
            // value, so TwoDView must be assigned first.
            _sceneBounds = value;
            // 地図範囲を変更する際に、それぞれのマップのデータ範囲も変更します。
            TwoDView.Settings = _sceneBounds.ToBox3D();
            PlanView.Settings = TwoDView.Settings;
            PerspectiveView.Settings = TwoDView.Settings;
            OrbitView.Settings = TwoDView.Settings;
            SectionView.Settings = TwoDView.Settings;
        }
    }

    [Category("Appearance")]
    [DefaultValue(false)]
    public bool ShowWatermark
    {
        get { return _showWatermark; }
        set { _showWatermark = value; }
    }

    /// <summary>
    /// Read-only; the mode changes only through SetViewMode or ChangeViewMode, which also sync the
    /// cameras.
    /// </summary>
    [Category("Appearance")]
    [DefaultValue(typeof(ViewMode), "TwoD")]
    public ViewMode CurrentViewMode
    {
        get { return _viewMode; }
    }

    [Category("Behavior")]
    [DefaultValue(false)]
    public bool AllowMouseNavigation
    {
        get { return _mouseNavigator.IsEnabled; }
        set { _mouseNavigator.IsEnabled = value; }
    }

    [Browsable(false)]
    public bool RedrawOnResize
    {
        get { return _redrawOnResize; }
        set { _redrawOnResize = value; }
    }

    [Browsable(false)]
    public bool SuppressRendering
    {
        get { return _suppressRendering; }
        set { _suppressRendering = value; }
    }
    #endregion

    #region 空間データの属性

    [Browsable(false)]
    public MapCamera TwoDView
    {
        get { return _twoDView; }
    }

    [Browsable(false)]
    public OrbitCamera PlanView
    {
        get { return _planView; }
    }

    [Browsable(false)]
    public PanCamera PerspectiveView
    {
        get { return _perspectiveView; }
    }

    [Browsable(false)]
    public MapCamera2 OrbitView
    {
        get { return _orbitView; }
    }

    [Browsable(false)]
    public PerspectiveCamera SectionView
    {
        get { return _sectionView; }
    }

    /// <summary>
    /// Returns null for any ViewMode value outside the five handled cases.
    /// </summary>
    [Browsable(false)]
    public CameraBase ActiveView
    {
        get
        {
            switch (_viewMode)
            {
                case ViewMode.TwoD:
                    return _twoDView;
                case ViewMode.Plan:
                    return _planView;
                case ViewMode.Perspective:
                    return _perspectiveView;
                case ViewMode.Orbit:
                    return _orbitView;
                case ViewMode.Section:
                    return _sectionView;

                default:
                    return null;
            }
        }
    }
    #endregion

    #region マップ操作

    [Browsable(false)]
    public RectZoomTool TwoDInteraction
    {
        get { return _twoDInteraction; }
    }

    [Browsable(false)]
    public PanTool PlanInteraction
    {
        get { return _planInteraction; }
    }

    [Browsable(false)]
    public PointerZoomTool PerspectiveInteraction
    {
        get { return _perspectiveInteraction; }
    }

    [Browsable(false)]
    public MouseNavigationController OrbitInteraction
    {
        get { return _orbitInteraction; }
    }

    [Browsable(false)]
    public RectangleZoomTool SectionInteraction
    {
        get { return _sectionInteraction; }
    }

    [Browsable(false)]
    public ViewTool ActiveInteractor
    {
        get
        {
            switch (_viewMode)
            {
                case ViewMode.TwoD:
                    return _twoDInteraction;
                case ViewMode.Plan:
                    return _planInteraction;
                case ViewMode.Perspective:
                    return _perspectiveInteraction;
                case ViewMode.Orbit:
                    return _orbitInteraction;
                case ViewMode.Section:
                    return _sectionInteraction;

                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// Goes through ActiveInteractor, so it reflects the tool of the current mode.
    /// </summary>
    [Browsable(false)]
    public HoverTarget CurrentHover
    {
        get { return ActiveInteractor.State; }
    }
    #endregion

    [Browsable(false)]
    public bool CursorEnabled
    {
        get { return _cursorEnabled; }
        set { _cursorEnabled = value; }
    }

    [Browsable(false)]
    public bool SelectionEnabled
    {
        get { return _selectionEnabled; }
        set { _selectionEnabled = value; }
    }

    // マウスがコントロール内の位置
    [Browsable(false)]
    public Point LastMousePosition
    {
        get { return _mouseLocation; }
    }

    [Browsable(false)]
    public bool InteractionEnabled
    {
        // The getter reads only the 2D tool; the setter writes four tools and leaves the section
        // tool as it is.
        get { return _twoDInteraction.IsSticky; }
        set
        {
            _twoDInteraction.IsSticky = value;
            _planInteraction.IsSticky = value;
            _perspectiveInteraction.IsSticky = value;
            _orbitInteraction.IsSticky = value;
        }
    }

    protected Bitmap RenderedImage
    {
        get { return _renderedImage; }
        set { _renderedImage = value; }
    }

    protected bool IsRendering
    {
        get { return _isRendering; }
        set { _isRendering = value; }
    }

    /// <summary>
    /// Always renders after switching; use ChangeViewMode with false to switch without rendering.
    /// </summary>
    public void SetViewMode(ViewMode viewMode)
    {
        ChangeViewMode(viewMode, true);
    }

    public void ChangeViewMode(ViewMode viewMode, bool isUpdateData)
    {
        // Cancels the action on the outgoing mode's tool, since ActiveInteractor still resolves
        // from the old _viewMode at this point.
        ActiveInteractor.CancelAction();
        RectangleD bounds;
        if (viewMode == ViewMode.Plan)
        {
            // Plan takes the 2D heading, fits the 2D bounds, then resets its zoom scale to 1;
            // switching to TwoD copies nothing.
            _planView.Heading = _twoDView.Angle;
            bounds = _twoDView.Bounds;
            _planView.ZoomRange(ref bounds);
            _planView.SetZoomScale(1d);
        }
        else if (viewMode == ViewMode.Perspective)
        {
            _perspectiveView.Heading = _twoDView.Angle;
            bounds = _twoDView.Bounds;
            _perspectiveView.ZoomRange(ref bounds);
            _perspectiveView.SetZoomScale(1d);
        }
        else if (viewMode == ViewMode.Orbit)
        {
            // Orbit copies center, zoom factor and angle directly instead of fitting bounds, so
            // its matrices must be rebuilt afterwards.
            _orbitView.Center = _twoDView.Center;
            _orbitView.Zoom = _twoDView.Factor;
            _orbitView.Rotation2 = _twoDView.Angle;
            _orbitView.UpdateMatrices();
        }
        else if (viewMode == ViewMode.Section)
        {
            // Section fits the 2D bounds but, unlike Plan and Perspective, keeps its current zoom
            // scale.
            _sectionView.Heading = _twoDView.Angle;
            bounds = _twoDView.Bounds;
            _sectionView.ZoomRange(ref bounds);
        }
        _viewMode = viewMode;
        // Subscribers are notified before any render, so they see the new mode while the bitmap
        // still shows the old one.
        EventHandler handler = this.ViewModeChanged;
        if (handler != null)
            handler(this, EventArgs.Empty);
        if (isUpdateData == false)
            return;
        this.InvalidateView();
    }

    /// <summary>
    /// Performs a full render (isDraft false) and queues a paint that shows the new bitmap.
    /// </summary>
    public void InvalidateView()
    {
        CadRendering(false);
        Invalidate();
    }

    /// <summary>
    /// Renders a draft and paints at once with Refresh instead of waiting for the message loop.
    /// </summary>
    public void RedrawView()
    {
        CadRendering(true);
        Refresh();
    }

    /// <summary>
    /// Repaints the cached bitmap without rendering again.
    /// </summary>
    public void InvalidateCanvas()
    {
        Invalidate();
    }

    #region Zooming Methods

    public void ZoomIn()
    {
        ActiveView.ZoomIn();
        InvalidateView();
    }

    public void ZoomOut()
    {
        ActiveView.ZoomOut();
        InvalidateView();
    }

    public void ZoomInLarge()
    {
        ActiveView.ZoomInLarge();
        InvalidateView();
    }

    public void ZoomOutLarge()
    {
        ActiveView.ZoomOutLarge();
        InvalidateView();
    }

    public void ZoomInLittle()
    {
        ActiveView.ZoomInLittle();
        InvalidateView();
    }

    public void ZoomOutLittle()
    {
        ActiveView.ZoomOutLittle();
        InvalidateView();
    }

    public void ZoomInAtPoint(in Point3D center)
    {
        ActiveView.ZoomInPoint(in center);
        InvalidateView();
    }

    /// <summary>
    /// The tool acts on the camera itself; only the canvas is repainted, with no new render.
    /// </summary>
    public void ZoomToPoint()
    {
        ActiveInteractor.ZoomPoint();
        InvalidateCanvas();
    }

    public void ZoomToRect()
    {
        ActiveInteractor.ZoomRect();
        InvalidateCanvas();
    }

    /// <summary>
    /// Resets all five cameras, not only the active one, so a later mode switch also starts from
    /// the full extent.
    /// </summary>
    public void ZoomToAll()
    {
        TwoDView.ZoomAll();
        PlanView.ZoomAll();
        PerspectiveView.ZoomAll();
        OrbitView.ZoomAll();
        SectionView.ZoomAll();
        InvalidateView();
    }

    public void ZoomByMove()
    {
        //画像移動
        ActiveInteractor.ZoomMove();
        InvalidateCanvas();
    }
    #endregion

    #region  Rotate Methods
    public void RotateViewLeft()
    {
        ActiveView.RotateLeft();
        InvalidateView();
    }

    public void RotateViewRight()
    {
        ActiveView.RotateRight();
        InvalidateView();
    }

    public void RotateViewUp()
    {
        ActiveView.RotateUp();
        InvalidateView();
    }

    public void RotateViewDown()
    {
        ActiveView.RotateDown();
        InvalidateView();
    }

    public void SetNorthUp()
    {
        ActiveView.NorthUp();
        InvalidateView();
    }

    public void PanLeft()
    {
        ActiveView.MoveLeft();
        InvalidateView();
    }

    public void PanRight()
    {
        ActiveView.MoveRight();
        InvalidateView();
    }

    public void PanUp()
    {
        ActiveView.MoveUp();
        InvalidateView();
    }

    public void PanDown()
    {
        ActiveView.MoveDown();
        InvalidateView();
    }
    #endregion

    /// <summary>
    /// Returns a copy that the caller owns and must dispose; the cached bitmap stays with the
    /// control.
    /// </summary>
    public Bitmap CaptureImage()
    {
        CadRendering(false);
        return new Bitmap(RenderedImage);
    }

    public void SaveImage(string path)
    {
        // Path.GetExtension yields null only for a null path; a path with no extension gives an
        // empty string and falls to Bmp.
        var ext = System.IO.Path.GetExtension(path);
        if (ext == null)
            return;
        ImageFormat format;
        // Case-insensitive match: "map.Jpeg" becomes ".JPEG" and saves as Jpeg, while ".gif" or no
        // extension saves as Bmp.
        switch (ext.ToUpperInvariant())
        {
            case ".JPG":
            case ".JPEG":
                format = ImageFormat.Jpeg;
                    break;
            case ".PNG":
                format = ImageFormat.Png;
                    break;
            case ".TIF":
            case ".TIFF":
                format = ImageFormat.Tiff;
                    break;
            default:
                format = ImageFormat.Bmp;
                    break;
        }
        CaptureImage().Save(path, format);
    }

    #region Overriding
    protected override void WndProc(ref Message m)
    {
        // The navigator may consume a message; base handling runs only when it reports the message
        // as not processed.
        if (_mouseNavigator.ProcessWindowMessage(ref m) == false)
        {
            base.WndProc(ref m);
        }
    }

    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
        // Double buffering lets OnPaint copy the bitmap without flicker; the cursor is set only at
        // run time, not in the designer.
        DoubleBuffered = true;
        if (DesignMode == false)
        {
            Cursor = Theme.ZoomInCursor;
        }
    }

    protected override void OnHandleDestroyed(EventArgs e)
    {
        // タイマを停止する。
        _timer.Stop();
        base.OnHandleDestroyed(e);
    }

    protected virtual void CadRendering(bool isDraft)
    {
        // デザイン画面では何の描画もしない
        if (DesignMode)
            return;

        // A zero-sized client area cannot back a Bitmap, so rendering is skipped and the cached
        // bitmap stays as it was.
        if (ClientSize.Width == 0 || ClientSize.Height == 0 || SuppressRendering)
        {
            return;
        }

        if (isDraft == false)
        {
            // For a full render the flag is raised and Refresh paints the old bitmap at once, with
            // the watermark if ShowWatermark is set, before the slower drawing begins.
            IsRendering = true;
            Refresh();
        }

        // The bitmap is reused while the client size is unchanged. On a resize a new one is made;
        // the old one is disposed first.
        if (RenderedImage == null || RenderedImage.Width != ClientSize.Width || RenderedImage.Height != ClientSize.Height)
        {
            if (RenderedImage != null)
                RenderedImage.Dispose();
            RenderedImage = new Bitmap(ClientSize.Width, ClientSize.Height);
        }
        // Draws into the cached bitmap that OnPaint later blits and that CaptureImage copies. The
        // Graphics object is disposed once the render steps have run.
        Graphics graphics = Graphics.FromImage(RenderedImage);
        // Clearing first keeps nothing from the previous frame when the bitmap is reused.
        graphics.Clear(BackColor);
        //Mapにデータをレンダリングする前に処理
        RenderEventArgs args = new RenderEventArgs(this, CurrentViewMode, ActiveView, graphics, RenderedImage, isDraft);
        // Pre-render calls the override before the event, the main render raises its event after
        // the override, and post-render raises the event before the override, so subclasses wrap
        // the event handlers.
        OnPreRendering(args);
        RaisePreRendering(args);
        //Mapの内容を描画処理する
        OnCadRendering(args);
        RaiseCadRendered(args);
        //Mapにデータをレンダリングした後に処理
        RaisePostRendering(args);
        OnPostRendering(args);
        graphics.Dispose();
        // No repaint happens here; callers invalidate or refresh after rendering.
        IsRendering = false;
    }

    protected void RaisePreRendering(RenderEventArgs e)
    {
        // Copying the delegate to a local keeps the null check and the call on the same handler
        // list.
        EventHandler<RenderEventArgs> handler = PreRendering;
        if (handler != null)
            handler(this, e);
    }

    protected void RaiseCadRendered(RenderEventArgs e)
    {
        EventHandler<RenderEventArgs> handler = CadRendered;
        if (handler != null)
            handler(this, e);
    }

    protected void RaisePostRendering(RenderEventArgs e)
    {
        EventHandler<RenderEventArgs> handler = PostRendering;
        if (handler != null)
            handler(this, e);
    }

    //Mapにデータをレンダリングする前に処理
    protected virtual void OnPreRendering(RenderEventArgs e)
    {
    }

    //Mapの内容を描画処理する
    protected virtual void OnCadRendering(RenderEventArgs e)
    {
    }

    //Mapにデータをレンダリングした後に処理
    protected virtual void OnPostRendering(RenderEventArgs e)
    {
    }

    /// <summary>
    /// All five cameras receive the new size, not just the active one, so a mode switch uses the
    /// right screen size.
    /// </summary>
    protected override void OnResize(EventArgs e)
    {
        base.OnResize(e);
        // Keeps the cameras' screen size in step with the client area that CadRendering uses for
        // the bitmap size.
        TwoDView.SetScreenSize(ClientSize.Width, ClientSize.Height);
        PlanView.SetScreenSize(ClientSize.Width, ClientSize.Height);
        PerspectiveView.SetScreenSize(ClientSize.Width, ClientSize.Height);
        OrbitView.SetScreenSize(ClientSize.Width, ClientSize.Height);
        SectionView.SetScreenSize(ClientSize.Width, ClientSize.Height);
        // With RedrawOnResize off, the old bitmap stays until some later render rebuilds it at the
        // new size.
        if (RedrawOnResize)
        {
            InvalidateView();
        }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        if (DesignMode == false)
        {
            RenderEventArgs args = new RenderEventArgs(this, CurrentViewMode, ActiveView, e.Graphics, RenderedImage, false);
            // A Painting handler replaces the default copy of the bitmap; Painted runs after
            // either path.
            if (Painting != null)
                Painting(this, args);
            else if (RenderedImage != null)
                e.Graphics.DrawImage(RenderedImage, 0, 0);
            if (Painted != null)
                Painted(this, args);
            // IsRendering is true only while CadRendering's Refresh runs, so the watermark shows
            // just during a full render.
            if (IsRendering)
            {
                if (ShowWatermark)
                {
                    // Centers the image: an 800x600 client with a 200x100 image draws it at (300,
                    // 250).
                    e.Graphics.DrawImage(Resources.ResourceBitmap2, (ClientSize.Width - Resources.ResourceBitmap2.Width) / 2, (ClientSize.Height - Resources.ResourceBitmap2.Height) / 2);
                }
            }
        }
        base.OnPaint(e);
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
        // Kept for LastMousePosition; navigator moves reach here too through ActionMouseMove.
        _mouseLocation = e.Location;
        base.OnMouseMove(e);
    }

    protected override void OnMouseLeave(EventArgs e)
    {
        _mouseLocation = OutsideLocation;
        base.OnMouseLeave(e);
    }

    protected override void OnMouseWheel(MouseEventArgs e)
    {
        base.OnMouseWheel(e);
        // The render is delayed until the timer ticks instead of running on each wheel event.
        _timer.Start();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // The cached bitmap is created outside the components container, so it is disposed on
            // its own.
            if (RenderedImage != null)
                RenderedImage.Dispose();
            if (_components != null)
                _components.Dispose();
        }
        base.Dispose(disposing);
    }
    #endregion

    #region Misc Methods
    void ActionChanged(object sender, EventArgs e)
    {
        if (DesignMode)
            return;
        // Reads the active tool's state: ZoomIn, ZoomOut and BoxZoomIn show the zoom-out cursor,
        // the move states show the pan cursor, and any other state leaves the cursor as it is.
        switch (CurrentHover)
        {
            case HoverTarget.Default:
                Cursor = Theme.ZoomInCursor;
                break;

            case HoverTarget.ZoomIn:
            case HoverTarget.ZoomOut:
            case HoverTarget.BoxZoomIn:
                Cursor = Theme.ZoomOutCursor;
                break;

            case HoverTarget.RotateMove:
            case HoverTarget.Pan:
            case HoverTarget.Tilt:
            case HoverTarget.Orbit:
            case HoverTarget.Walk:
                Cursor = Theme.PanCursor;
                break;
        }
    }

    void TimerTick(object sender, EventArgs e)
    {
        // Stopped first so that one wheel burst leads to one render.
        _timer.Stop();
        InvalidateView();
    }

    void ActionMouseDown(object sender, MouseEventArgs e)
    {
        // Passing navigator events through the control's own handlers raises its public mouse
        // events and, for moves, updates the last mouse position.
        OnMouseDown(e);
    }

    void ActionMouseUp(object sender, MouseEventArgs e)
    {
        OnMouseUp(e);
    }

    void ActionMouseMove(object sender, MouseEventArgs e)
    {
        OnMouseMove(e);
    }
    #endregion

    /// <summary>
    /// Layout settings for the control; its Name comes from the string table.
    /// </summary>
    private void InitializeComponent()
    {
        SuspendLayout();
        AutoScaleDimensions = new SizeF(6F, 12F);
        AutoScaleMode = AutoScaleMode.Font;
        Name = StringTable.Get(23436);
        ResumeLayout(false);
    }
}

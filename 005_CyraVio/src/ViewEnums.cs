// Enums of the viewer (CadViewer, its cameras and mouse tools). Each tool file spells the states in
// its own words; a second name is an alias of the value the tools share.

/// <summary>
/// The five views of CadViewer: each has its camera (TwoDView, PlanView, PerspectiveView, OrbitView,
/// SectionView) and its tool, and the viewport tools pick their drag tool by it.
/// </summary>
public enum ViewMode
{
    TwoD = 0,
    Plan = 1,
    Perspective = 2,
    Orbit = 3,
    Section = 4,
    Map2D = TwoD,
    PanZoom = TwoD,
    Rotate = Plan,
    Pan = Perspective,
    SequentialZoom = Perspective,
    Rotated = Orbit,
    Three = Orbit,
    ZoomWindow = Orbit,
    Scroll = Section,
}

/// <summary>
/// State of a view tool: 1 to 3 are the modes armed from a menu (zoom at a point, zoom to a
/// rectangle, move), 4 and up a drag in progress. CadViewer sets its cursor by it.
/// </summary>
public enum HoverTarget
{
    Neutral = 0,
    ZoomPoint = 1,
    ZoomRect = 2,
    ZoomMove = 3,
    /// <summary>The zoom rectangle is being dragged.</summary>
    ZoomRectClip = 4,
    /// <summary>A drag in move mode (or with Ctrl).</summary>
    ZoomMoveMove = 5,
    /// <summary>A vertical drag that zooms (Shift).</summary>
    ZoomActionPress = 6,
    /// <summary>A plain drag of the 2D view, or a drag with Shift in the 3D tools: pan.</summary>
    ZoomGestureMove = 7,
    /// <summary>A plain drag of the 3D tools: rotate.</summary>
    ZoomGestureWheel = 8,
    /// <summary>A right-button drag: pan.</summary>
    ZoomMotionMove = 9,
    None = Neutral,
    Normal = Neutral,
    Default = Neutral,
    Point = ZoomPoint,
    ZoomingPoint = ZoomPoint,
    ZoomIn = ZoomPoint,
    Zoom = ZoomRect,
    ZoomingRectangle = ZoomRect,
    BoxZoomIn = ZoomRect,
    ZoomingMove = ZoomMove,
    ZoomOut = ZoomMove,
    ZoomX = ZoomRectClip,
    DraggingRectangle = ZoomRectClip,
    Move = ZoomMoveMove,
    ZoomMoving = ZoomMoveMove,
    RotateMove = ZoomMoveMove,
    ZoomY = ZoomActionPress,
    DragZooming = ZoomActionPress,
    Tilt = ZoomActionPress,
    ShiftPanning = ZoomGestureMove,
    Walk = ZoomGestureMove,
    Rotate = ZoomGestureWheel,
    Rotating = ZoomGestureWheel,
    Orbit = ZoomGestureWheel,
    Pan = ZoomMotionMove,
    RightPanning = ZoomMotionMove,
}

/// <summary>Colouring of a route drawing (DrawSettings.Scheme, stored as an int).</summary>
public enum ColorScheme
{
    Normal = 0,
}

/// <summary>Layout of a route drawing (DrawSettings.Layout, stored as an int); 0 is the working one.</summary>
public enum LayoutOptions
{
    Final = 1,
}

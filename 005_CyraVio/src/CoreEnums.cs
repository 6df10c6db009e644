using System;

// Enums that the geometry, route and viewer files use; values follow what their readers, writers and
// switches fix. Where two names stand for one value, the second is an alias that a caller spells so.

/// <summary>Anchor of a text against its insertion point: one horizontal and one vertical flag.</summary>
[Flags]
public enum TextAlignment
{
    Left = 1,
    Center = 2,
    Right = 4,
    Top = 8,
    Middle = 16,
    Bottom = 32,
    Baseline = 64,
    TopLeft = Top | Left,
    TopCenter = Top | Center,
    TopRight = Top | Right,
    MiddleLeft = Middle | Left,
    MiddleCenter = Middle | Center,
    MiddleRight = Middle | Right,
    BottomLeft = Bottom | Left,
    BottomCenter = Bottom | Center,
    BottomRight = Bottom | Right,
}

/// <summary>Point marker shapes; 0 to 6 are the codes the drawing files store.</summary>
public enum ShapeKind
{
    Dot = 0,
    Circle = 1,
    Square = 2,
    Cross = 3,
    Plus = 4,
    Triangle = 5,
    Diamond = 6,
    Asterisk = 7,
    DiagonalCross = 8,
    Z = 9,
    Point = Dot,
    Star = Asterisk,
}

/// <summary>Turn of a curve; 1 is counterclockwise, -1 clockwise (MAngle.GetTurnDirection).</summary>
public enum TurnDirection
{
    Counterclockwise = 1,
    Clockwise = -1,
    CounterClockwise = Counterclockwise,
    Right = Counterclockwise,
    Left = Clockwise,
}

public enum AreaKind
{
    Generate,
    Start,
    Middle,
    End,
    Plug,
    Corner,
    Crext,
    Reference,
}

/// <summary>How a station off the ends of an alignment is extended.</summary>
public enum BisectorMode
{
    Both,
    MileagePlus,
    TwoSidesAverage,
}

/// <summary>How a number is cut to a number of decimals.</summary>
public enum CoordinateFormat
{
    Round,
    RoundUp,
    Truncate,
}

public enum Corner
{
    None,
    TopLeft,
    TopRight,
    BottomLeft,
    BottomRight,
}

/// <summary>
/// The kind of bend at a route point (CurveGeometry.ClassifyCurve): straight, plain arc, spirals
/// only, or spiral-arc-spiral. The builders, ClassifyCurve and RouteFile each name the four kinds
/// in their own words.
/// </summary>
public enum CurveKind
{
    Line,
    Arc,
    SpiralSpiral,
    SpiralArcSpiral,
    StraightLine = Line,
    Invalid = Line,
    ArcLine = Arc,
    Corner = Arc,
    LineArc = SpiralSpiral,
    LaneChange = SpiralSpiral,
    Spiral = SpiralArcSpiral,
    Switching = SpiralArcSpiral,
}

public enum HorizontalMode
{
    None,
    LeftToRight,
    RightToLeft,
}

public enum VerticalMode
{
    None,
    TopToBottom,
    BottomToTop,
}

public enum LineMarkerKind
{
    Circle,
    FilledCircle,
    DoubleCircle,
    CircleCross,
    Square,
    FilledSquare,
    DoubleSquare,
    TriangleUp,
    FilledTriangleUp,
    TriangleDown,
    FilledTriangleDown,
    Cross,
    Plus,
}

/// <summary>What a station entry of an alignment marks.</summary>
public enum MarkerKind
{
    Start,
    End,
    Join,
    Node,
    CurveStart,
    CenterCurve,
    CenterOrtLn,
    SprStart,
    SprEnd,
    SprArc,
    SprArcSp,
    SprSpr,
}

public enum SegmentKind
{
    Line,
    Arc,
    Spiral,
    Curve,
    Ln = Line,
    Spr = Spiral,
}

/// <summary>The viewer events a command may take over.</summary>
public enum ViewAction
{
    MouseDown,
    MouseUp,
    MouseClick,
    MouseDoubleClick,
    MouseMove,
    MouseHover,
    MouseEnter,
    MouseLeave,
    Rendering,
    GLRendering,
    Override,
}

/*
 * Declares the program's shared value types: plain data structs for geometry records and drawing
 * styles, enums for options, flags, codes and modes, unsafe callback delegates, and constant
 * tables. The only behaviour here is Metrics' two read-through properties; code elsewhere gives
 * every other value its meaning. Many enums reuse their numbers under a second set of names for
 * another subsystem, so a stored number means something only together with its enum and the code
 * that wrote it. Flag enums combine with bitwise OR and are tested with AND or HasFlag.
 */
using System;
using System.Drawing;

/// <summary>
/// Fourteen doubles held inline, 112 bytes per copy. Because this is a struct, assigning a Metrics
/// or passing it by value copies every field. SpiralLength and SpiralAngle read Value3 and Value4
/// each time they are called, so writing those fields changes what the properties return.
/// </summary>
internal struct Metrics
{
    internal double Value1;
    internal double Value2;
    internal double Value3;
    internal double Value4;
    internal double Value5;
    internal double Value6;
    internal double Value7;
    internal double Value8;
    internal double Value9;
    internal double Value10;
    internal double Value11;
    internal double Value12;
    internal double Value13;
    internal double Value14;

    /// <summary>Spiral length L (Value3), as the station builders read it.</summary>
    internal double SpiralLength => Value3;
    /// <summary>Angle the spiral turns, in degrees (Value4).</summary>
    internal double SpiralAngle => Value4;
}

/// <summary>
/// A value-type record of points, a weight, a TurnDirection and a CurveTangentData. Copying it
/// copies every field, so changing a copy leaves the stored record as it was.
/// </summary>
internal struct LayerInfo 
{
    internal Point2D StartPoint;
    internal Point2D EndPoint;
    internal Point2D ControlPoint;
    internal double Weight;
    internal TurnDirection Style;
    internal Point2D BoundsMin;
    internal Point2D BoundsMax;
    internal Point2D Origin;
    internal CurveTangentData Extra;
}

/// <summary>
/// Embeds two whole Metrics, Header and Footer, besides its points and doubles. One ShapeRecord
/// copy therefore moves 224 bytes for those two fields alone. Pass it by ref where a method must
/// change the stored record rather than a copy.
/// </summary>
internal struct ShapeRecord
{
    internal Point2D Anchor;
    internal Point2D Pivot;
    internal Point2D Offset;

    internal double Scale;
    internal double Rotation;
    internal double Skew;

    internal TurnDirection Fill;

    internal Point2D Corner1;
    internal Point2D Corner2;
    internal Point2D Corner3;
    internal Point2D Corner4;
    internal Point2D Center;

    internal double Width;
    internal double Height;

    internal CurveTangentData Detail;
    internal Metrics Header;
    internal Metrics Footer;
}

public enum SectionKind
{
    /// <summary>
    /// The second group of names reuses 0 to 3. ToString on such a value may print either name of
    /// its pair, for example 2 as Body or Boundary. Compare by number, not by name.
    /// </summary>
    Unknown =0,
    Header = 1,
    Body = 2,
    Footer = 3,
    // State of a mesh grid point (MeshPoint, GridBuilder), stored as the same numbers.
    Unassigned = 0,
    Active = 1,
    Boundary = 2,
    Excluded = 3,
}
/// <summary>
/// Single-bit flags that combine with OR, so Visible|Printable is 0x5. The clipper outcodes reuse
/// the same four bits: Left equals Visible and Top equals Selectable. A point beyond both the left
/// and top sides therefore gives 0x9, which also reads as Visible|Selectable.
/// </summary>
[Flags]
public enum LayerFlags
{
    Visible = 0x00000001,
    Locked = 0x00000002,
    Printable = 0x00000004,
    Selectable = 0x00000008,
    // Outcodes of the line clipper, one bit a side.
    Left = 0x00000001,
    Right = 0x00000002,
    Bottom = 0x00000004,
    Top = 0x00000008,
}
public interface IIdentifiable
{
    int ID { get; set; }
}
/// <summary>
/// Invoke returns a bool, while Undo and Redo return nothing and so report no outcome to their
/// caller.
/// </summary>
public interface IUndoableCommand
{
    bool Invoke();
    void Undo();
    void Redo();
}
public enum DrawMode : uint
{
    None  = 0,
    Outline = 1,
    Filled = 2,
    Hatched = 3,
}
public enum Alignment : uint
{
    Left = 0,
    Right = 1,
}
public enum Direction
{
    North = 0,
    East = 1,
    South = 2,
}
/// <summary>
/// Values fall into ranges. Negative values are the three stop cases, 0 is Ok, 1 to 23 are steps,
/// 100 to 106 are warnings, and 200 and above are fatal. A test such as code &lt; 0 picks out
/// exactly Cancelled, Timeout and AccessDenied.
/// </summary>
public enum ErrorCode
{
    Cancelled = -1,
    Timeout = -2,
    AccessDenied = -3,
    Ok = 0,
    Step1 = 1,
    Step2 = 2,
    Step3 = 3,
    Step4 = 4,
    Step5 = 5,
    Step6 = 6,
    Step7 = 7,
    Step8 = 8,
    Step9 = 9,
    Step10 = 10,
    Step11 = 11,
    Step12 = 12,
    Step13 = 13,
    Step14 = 14,
    Step15 = 15,
    Step16 = 16,
    Step17 = 17,
    Step18 = 18,
    Step19 = 19,
    Step20 = 20,
    Step21 = 21,
    Step22 = 22,
    Step23 = 23,
    Warning100 = 100,
    Warning101 = 101,
    Warning102 = 102,
    Warning103 = 103,
    Warning104 = 104,
    Warning105 = 105,
    Warning106 = 106,
    Fatal200 = 200,
    Fatal201 = 201,
}
public struct Point3I
{
    public int X;
    public int Y;
    public int Z;
}
public struct Radius
{
    public double Value;
}
/// <summary>
/// Each style struct from here to TableStyle starts with int Index and int Color. Structs default
/// to sequential layout, so the fields keep their declared order when the struct is handed to
/// unmanaged code.
/// </summary>
public struct PenStyle
{
    public int Index;
    public int Color;
    public double Thickness;
    public double DashLength;
    public int Cap;
    public double Miter;
    public double Opacity;
}
public struct BrushStyle
{
    public int Index;
    public int Color;
    public int Type;
    public int Pattern;
    public double Red;
    public double Green;
    public double Blue;
    public double Alpha;
}
public struct TextStyle
{
    public int Index;
    public int Color;
    public int Type;
    public int FontIndex;
    public int FontSize;
}
public struct LineStyle
{
    public int Index;
    public int Color;
    public int Type;
    public int Weight;
    public double Length;
    public double Gap;
    public double Phase;
}
public struct HatchStyle
{
    public int Index;
    public int Color;
    public int Type;
    public int Density;
    public double Angle;
    public double SpacingX;
    public double SpacingY;
    public int Flags;
    public double OffsetX;
    public double OffsetY;
}
public struct MarkerStyle
{
    public int Index;
    public int Color;
    public int Type;
    public int Shape;
    public double SizeX;
    public double SizeY;
    public double Rotation;
    public double Spacing;
    public double Margin;
}
public struct SymbolStyle
{
    public int Index;
    public int Color;
    public int Type;
    public int Symbol;
    public double Width;
    public double Height;
    public double Depth;
    public double Scale;
    public int Anchor;
    public double OffsetX;
    public double OffsetY;
    public double Tilt;
}
public struct DimensionStyle
{
    public int Index;
    public int Color;
    public int Type;
    public int Precision;
    public int TextPlacement;
    public int ArrowType;
}
public struct TableStyle
{
    public int Index;
    public int Color;
    public int Type;
    public int Columns;
    public double RowHeight;
    public double ColumnWidth;
    public double Padding;
    public int Borders;
    public double BorderWidth;
    public double Shading;
    public double Spacing;
}

/// <summary>
/// Every parameter here that is a pointer needs an unsafe context wherever these delegates are
/// created or invoked. Managed data passed through those pointers must stay fixed, for example with
/// a fixed statement, for as long as the callee may use it.
/// </summary>
public static unsafe class DrawingCallbacks
{
    public delegate void DrawLineCallback(byte* group, RgbColor formIndex, int index, Point3D* maxPos, ArgbColor* param);
    public delegate void DrawTextCallback(byte* group, RgbColor formIndex, int index, Point3D* maxPos, ArgbColor* param, Point3D* hairou, Point2D* fuBottom, int tubetop, LongTriple* hitInfo, ArgbColor* info, byte* bu, Size map, int kazan);
    public delegate void DrawSymbolCallback(byte* group, RgbColor formIndex, int index, Point3D* maxPos, ArgbColor* param, int shodan, LongPair* shochou);
    /// <summary>
    /// Unlike the other three callbacks, this one takes the point and colour by value, along with
    /// the byte-sized Quality and Smoothing enums, plus three raw byte pointers and a count.
    /// </summary>
    public delegate void DrawHatchCallback(byte* p1, byte* p2, byte* p3, int n, Point3D img, ArgbColor color, double zoom, Quality quality, Smoothing smoothing);
}

public enum Justification :byte
{
     Start =0,
     Center =1,
     End =2,
}
public enum Stroke : byte
{
     Solid =0,
     Dashed =1,
     Dotted =2,
     DashDot =3,
}
/// <summary>
/// None is the empty set. Antialias|Glow is 0x05, and HasFlag(Shadow) is false for that value.
/// </summary>
[Flags]
public enum RenderOptions : byte
{
     None =0x00,
     Antialias =0x01,
     Shadow =0x02,
     Glow =0x04,
}
public enum Quality : byte
{
     Draft =0,
     Normal =1,
     High =2,
}
public enum Smoothing : byte
{
     Off =0,
     Linear =1,
     Cubic =2,
}
public enum Priority : byte
{
     Lowest = 0,
     Low = 1,
     Medium = 2,
     High = 3,
     Highest = 4,
}
public enum ItemState : uint
{
     Inactive = 0,
     Active = 1,
}
[Flags]
public enum TextFlags : byte
{
     None =0x00,
     Bold =0x01,
     Italic =0x02,
     Underline =0x04,
     Strikeout =0x08,
}
public enum Orientation : byte
{
     Portrait =0,
     Landscape =1,
}

/// <summary>
/// The visitor's answer is a Visibility. Hidden is declared second but holds 0, so
/// default(Visibility) and an uninitialised result both mean Hidden.
/// </summary>
public delegate Visibility ShapeVisitor(ObjectKind flag, long jtime, int selectid, int dimcolor, double circlearc, double outside, double sikimi);
public enum Visibility :int
{
    Shown =1,
    Hidden =0,
}
/// <summary>
/// 64-bit flags, and the high kinds need the full width: Region is bit 42 and Wipeout bit 40.
/// Casting a mask to int drops both of them. For example, Line|Circle is 0x5, while Region|Line is
/// 0x40000000001.
/// </summary>
[Flags]
public enum ObjectKind :ulong
{
    Line = 0x0000000000000001,
    Arc = 0x0000000000000002,
    Circle = 0x0000000000000004,
    Ellipse = 0x0000000000000008,
    Polyline = 0x0000000000000010,
    Polygon = 0x0000000000000020,
    Spline = 0x0000000000000040,
    Text = 0x0000000000000080,
    Dimension = 0x0000000000000100,
    Hatch = 0x0000000000000200,
    Symbol = 0x0000000000010000,
    Image = 0x0000000000040000,
    Group = 0x0000000000080000,
    Block = 0x0000000000100000,
    Table = 0x0000000000200000,
    Leader = 0x0000000000400000,
    Viewport = 0x0000000000800000,
    Solid = 0x0000000004000000,
    Region = 0x0000040000000000,
    Wipeout = 0x0000010000000000,
}
[Flags]
public enum PaletteFlags:byte
{
    None =0x00,
    Red =0x01,
    Green =0x02,
    Blue =0x04,
    Gray =0x08,
    Custom =0x10,
}
/// <summary>
/// Holds one private byte and exposes no members, so its size is one byte.
/// </summary>
public struct Fingerprint
{
    byte value;
}
public enum Visibility2 : byte
{
    Hidden = 0,
    Shown = 1,
}
public enum Tolerance :byte
{
    Coarse =0,
    Medium =1,
    Fine =2,
    // Triangle selection modes of the mesh engine.
    Active = Coarse,
    ActiveAndShow = Medium,
    All = Fine,
}
public enum Scope :byte
{
    Local =0,
    Global =1,
}
public enum Access :byte
{
    ReadOnly =0,
    ReadWrite =1,
}
public enum Mode3 :int
{
    Mode0 =0,
    Mode1 =1,
    Mode2 =2,
}
[Flags]
public enum Permissions2 :ushort
{
    Read =0x0001,
    Write =0x0002,
    Execute =0x0004,
}
/// <summary>
/// Four private sbyte fields in declared order make up a 4-byte value. No members expose them.
/// </summary>
public struct Signature
{
    sbyte part1;
    sbyte part2;
    sbyte part3;
    sbyte part4;
}
public enum Snap :byte
{
    Grid =0x01,
    Endpoint =0x02,
    Midpoint =0x04,
}
public enum Selection :byte
{
    Single =0x01,
    Multiple =0x02,
    Lasso =0x04,
}
/// <summary>
/// All is only another name for Detail2. Both are 2, so code comparing against All also matches
/// Detail2.
/// </summary>
public enum Layout : int
{
    Model = 0,
    Paper = 1,
    Detail2 = 2,
    All = Detail2,
}
/// <summary>
/// These are const, so the compiler copies their values into each use. Changing one takes effect
/// only in assemblies that are rebuilt against it.
/// </summary>
public static class Limits
{
    public const int MaxLevels = 16;
    public const int MaxNodes = 17;
    public const int MaxDepth = 18;
}
/// <summary>
/// HeigtRangeRightTop follows Points as 3, so it does not collide with the three unit values.
/// </summary>
public enum Units : int
{
    Millimeters = 0,
    Inches = 1,
    Points = 2,
    // The point-cloud engine's height range corner (PointCloudApi).
    HeigtRangeRightTop = 3,
}
/// <summary>
/// OFF and Custom continue after Heavy as 4 and 5, so no two members of this enum share a number.
/// </summary>
public enum Weight2:byte
{
    Thin =0,
    Light =1,
    Regular =2,
    Heavy =3,
    // The point-cloud engine's colouring kinds (SurfaceStyle.Fill): off and custom colour.
    OFF =4,
    Custom =5,
}
/// <summary>
/// OFF has the same value as No, which is 0. A test for Bool8.No also matches OFF, and Normal and
/// Marked follow as 2 and 3.
/// </summary>
public enum Bool8:byte
{
    No =0,
    Yes =1,
    // SurfaceStyle.Line: the point-cloud engine's draw modes.
    OFF =No,
    Normal =2,
    Marked =3,
}
/// <summary>
/// OFF and Palette continue after BottomLeft as 3 and 4. This leaves a TopRight corner and an OFF
/// source with distinct numbers.
/// </summary>
public enum Corner2 : byte
{
    TopLeft = 0x00,
    TopRight = 0x01,
    BottomLeft = 0x02,
    // SurfaceStyle colour source of the point-cloud engine.
    OFF = 0x03,
    Palette = 0x04,
}
/// <summary>
/// NANAME_HISHOU is 4, the first number after the four edges 0 to 3.
/// </summary>
public enum Edge2 :byte
{
    Top =0x00,
    Right =0x01,
    Bottom =0x02,
    Left =0x03,
    // The point-cloud engine's default buffer form.
    NANAME_HISHOU =0x04,
}
public enum Rotation2 :byte
{
    None = 0,
    Quarter = 1,
    Half = 2,
}
/// <summary>
/// DefaultValue only informs designers and serializers. default(Snap2) and a zeroed field still
/// hold 0, which is Off, not Unset.
/// </summary>
[System.ComponentModel.DefaultValue(Snap2.Unset)]
public enum Snap2 :int
{
    Unset =-1,
    Off = 0,
    Level1 = 1,
    Level2 = 2,
    Level3 = 3,
    Level4 = 4,
    Level5 = 5,
    Level6 = 6,
    Level7 = 7,
    Level8 = 8,
    Level9 = 9,
    // Field types of the point-cloud engine's additional fields (ItemDefinition.Kind).
    None = 10,
    /// <summary>
    /// Snap levels use 1 to 9 and field types use 10 to 21. The two ranges never overlap, so each
    /// number from -1 to 21 names exactly one member.
    /// </summary>
    Int8 = 11,
    Int16 = 12,
    Int32 = 13,
    Int64 = 14,
    UInt8 = 15,
    UInt16 = 16,
    UInt32 = 17,
    UInt64 = 18,
    Float = 19,
    Double = 20,
    CHIDORI_ASHI = 21,
}
/// <summary>
/// TILE_DEFAULTE shares 0 with Undo, so a stored 0 may print as either name, and a switch cannot
/// have cases for both.
/// </summary>
public enum CommandId :int
{
    Undo =0,
    Redo =1,
    Cut =2,
    Copy =3,
    Paste =4,
    Delete =5,
    SelectAll =6,
    Group2 =7,
    Ungroup =8,
    Rotate =9,
    Mirror =10,
    Color =11,
    Scale2 =12,
    Move =13,
    Zoom =14,
    Pan =15,
    Print =16,
    /// <summary>The priority a new state starts with.</summary>
    TILE_DEFAULTE =0,
}
/// <summary>
/// The sixteen named bits fill the ushort, and All is 0xffff. Any single-flag test, such as (value
/// &amp; Wireframe) != 0, is true for All and for its aliases.
/// </summary>
[Flags]
public enum ViewFlags2 :ushort
{
    Grid2 =0x0001,
    Rulers =0x0002,
    Axes =0x0004,
    Labels =0x0008,
    Hidden2 =0x0010,
    Wireframe =0x0020,
    Shaded =0x0040,
    Transparent =0x0080,
    Highlight =0x0100,
    Selected =0x0200,
    Locked2 =0x0400,
    Color =0x0800,
    Annotations =0x1000,
    Dimensions =0x2000,
    Hatches =0x4000,
    Images =0x8000,
    All =0xffff,
    // Every point kind drawn (the point layer's style).
    Solid = All,
    // The startup check's two point styles; like Solid they draw in every view.
    LongDash = All,
    Sparse = All,
}
/// <summary>
/// This enum and the five that follow it number their members from 1. Their default value, 0,
/// matches no declared member.
/// </summary>
public enum Precision2 :int
{
    Low2 =1,
    Mid =2,
    High2 =3,
}
public enum Axis :int
{
    X2 =1,
    Y2 =2,
}
public enum Level3D :int
{
    Near =1,
    Far =2,
    Max =3,
}
public enum Corner2D :int
{
    One =1,
    Two =2,
    Three =3,
    Four =4,
}
public enum Handedness :int
{
    Left2 =1,
    Right2 =2,
    Center2 =3,
}
public enum Flow :int
{
    Forward =1,
    Backward =2,
}
/// <summary>
/// Const doubles that are copied into each use at compile time, like the Limits constants.
/// </summary>
public static class Factors
{
    public const double Double = 2;
    public const double Triple = 3;
}
public enum Quality2 :byte
{
    Fast =0,
    Best =1,
}
/// <summary>
/// NONE, CREATE_DETAIL and PROJECTION continue as 3 to 5 after the fill kinds, so the two groups
/// never share a number.
/// </summary>
public enum Fill2 :byte
{
    Solid2 =0,
    Gradient =1,
    Pattern2 =2,
    // Selection modes of the point-cloud engine (PathResult).
    NONE =3,
    CREATE_DETAIL =4,
    PROJECTION =5,
}
[Flags]
public enum Effects :byte
{
    None2 =0,
    Blur =1,
    Sharpen =2,
    Emboss =4,
}
/// <summary>
/// The enum holds only three distinct values. Begin, Initial, View and Original are all 0; Process,
/// Middle, Edit and Corrected are all 1; End2 and Final are 2.
/// </summary>
public enum Stage :int
{
    Begin =0,
    Process =1,
    End2 =2,
    Initial = Begin,
    Middle = Process,
    Final = End2,
    View = Begin,
    Edit = Process,
    Original = View,
    Corrected = Edit,
}
/// <summary>
/// The point is passed by ref, so a predicate may rewrite it, and the caller sees the changed
/// coordinates.
/// </summary>
public delegate bool PointPredicate(ref Point3D pos);
[Flags]
public enum Markers :byte
{
    Visible2 =0x01,
    Highlighted =0x02,
}
public enum Phase2 :byte
{
    Idle =0x00,
    Running =0x01,
    Done =0x02,
}
[Flags]
public enum Alignment2 :byte
{
    Horizontal =0x01,
    Vertical =0x02,
    Diagonal =0x04,
}

/// <summary>
/// Single bits in a ulong. Share is 0x20, and Display|Export is 0x5.
/// </summary>
[Flags]
public enum Capabilities:ulong
{
    Display =0x0000000000000001,
    Plot =0x0000000000000002,
    Export =0x0000000000000004,
    Import =0x0000000000000008,
    Share =0x0000000000000020,
}
public enum Encoding2 : byte
{
    Ascii = 0,
    Utf8 = 1,
    Utf16 = 2,
    Ansi = 3,
}
public enum Cursor2: byte
{
    Arrow = 0,
    Cross = 1,
    Hand = 2,
}
/// <summary>
/// Takes a raw SurfacePoint pointer along with an index, a 64-bit flag word and value-type
/// arguments. Creating or invoking it needs an unsafe context.
/// </summary>
public unsafe delegate void VisitCallback(SurfacePoint *p, int pos, ulong flag, Point v0, Bounds3D n, Cursor2 type);
public enum Priority2 :byte
{
    Low3 = 0,
    Normal2 = 1,
    High3 = 2,
}
public enum Id64 :ulong
{
    Zero =0,
    One2 = 1,
    Two2 = 2,
}
[Flags]
public enum Tags :byte
{
    None3 = 0x00,
    Tagged = 0x01,
}
public enum Toggle :byte
{
    Off2 = 0,
    On = 1,
}
[Flags]
public enum Roles :byte
{
    None4 =0x00,
    Reader =0x01,
    Writer =0x02,
}
[Flags]
public enum Options :byte
{
    None5 =0x00,
    Verbose =0x01,
    Quiet =0x02,
}
/// <summary>
/// Center takes its own bit, so First|Center is 0x05 and can be split back with AND.
/// </summary>
[Flags]
public enum Flags2 :byte
{
    None6 = 0x00,
    First = 0x01,
    Second = 0x02,
    // The point-cloud engine's export origin flag.
    Center = 0x04,
}
/// <summary>
/// Normal and High follow Level6b as 7 and 8, so they never equal a level value.
/// </summary>
public enum Level7 :byte
{
    Level0 = 0,
    Level1b = 1,
    Level2b = 2,
    Level3b = 3,
    Level4b = 4     ,
    Level5b = 5,
    Level6b = 6     ,
    // Fill-gap qualities of the point-cloud engine.
    Normal = 7,
    High = 8,
}
public enum Stage2 : byte
{
    Step0 = 0,
    Step1b = 1,
    Step2b = 2,
    Step3b = 3,
    Step4b = 4,
}
public enum Mode :byte
{
    Default =0,
    Custom2 =1,
    Auto =2,
}
public enum Region2 :byte
{
    North2 =0,
    South2 =1,
    East2 =2,
    West2 = 3,
}
public enum Sort :byte
{
    Name = 0,
    Date = 1,
    Size = 2,
    Kind = 3,
}
/// <summary>
/// Each base member carries a Description holding its display text. The alias names further down
/// carry no Description, so looking up the attribute through an alias's field finds none.
/// CustomSize takes 51, after JB4.
/// </summary>
public enum PaperSize :int
{
    [System.ComponentModel.Description("A4")]
    A4 = 0,
    [System.ComponentModel.Description("B5")]
    B5 = 1,
    [System.ComponentModel.Description("Letter")]
    Letter = 2,
    [System.ComponentModel.Description("Legal")]
    Legal = 3,
    [System.ComponentModel.Description("Executive")]
    Executive = 4,
    [System.ComponentModel.Description("A0")]
    A0 = 5,
    [System.ComponentModel.Description("A1")]
    A1 = 6,
    [System.ComponentModel.Description("A2")]
    A2 = 7,
    [System.ComponentModel.Description("A3")]
    A3 = 8,
    [System.ComponentModel.Description("A5")]
    A5 = 9,
    [System.ComponentModel.Description("A6")]
    A6 = 10,
    [System.ComponentModel.Description("A7")]
    A7 = 11,
    [System.ComponentModel.Description("A8")]
    A8 = 12,
    [System.ComponentModel.Description("A9")]
    A9 = 13,
    [System.ComponentModel.Description("A10")]
    A10 = 14,
    [System.ComponentModel.Description("B0")]
    B0 = 15,
    [System.ComponentModel.Description("B1")]
    B1 = 16,
    [System.ComponentModel.Description("B10")]
    B10 = 17,
    [System.ComponentModel.Description("B2")]
    B2 = 18,
    [System.ComponentModel.Description("B3")]
    B3 = 19,
    [System.ComponentModel.Description("B4")]
    B4 = 20,
    [System.ComponentModel.Description("B6")]
    B6 = 21,
    [System.ComponentModel.Description("B7")]
    B7 = 22,
    [System.ComponentModel.Description("B8")]
    B8 = 23,
    [System.ComponentModel.Description("B9")]
    B9 = 24,
    [System.ComponentModel.Description("C5E")]
    C5E = 25,
    [System.ComponentModel.Description("Comm10E")]
    Comm10E = 26,
    [System.ComponentModel.Description("DLE")]
    DLE = 27,
    [System.ComponentModel.Description("Folio")]
    Folio = 28,
    [System.ComponentModel.Description("Ledger")]
    Ledger = 29,
    [System.ComponentModel.Description("Tabloid")]
    Tabloid = 30,
    [System.ComponentModel.Description("PowerPoint")]
    PowerPoint = 31,
    [System.ComponentModel.Description("Imperial")]
    Imperial = 32,
    [System.ComponentModel.Description("QuadElephant")]
    QuadElephant = 33,
    [System.ComponentModel.Description("Stockwell")]
    Stockwell = 34,
    [System.ComponentModel.Description("Origami")]
    Origami = 35,
    [System.ComponentModel.Description("Foolscap")]
    Foolscap = 36,
    [System.ComponentModel.Description("A3plus")]
    A3Plus = 37,
    [System.ComponentModel.Description("C0")]
    C0 = 38,
    [System.ComponentModel.Description("C1")]
    C1 = 39,
    [System.ComponentModel.Description("C2")]
    C2 = 40,
    [System.ComponentModel.Description("C3")]
    C3 = 41,
    [System.ComponentModel.Description("C4")]
    C4 = 42,
    [System.ComponentModel.Description("C5")]
    C5 = 43,
    [System.ComponentModel.Description("C6")]
    C6 = 44,
    [System.ComponentModel.Description("C7")]
    C7 = 45,
    [System.ComponentModel.Description("C8")]
    C8 = 46,
    [System.ComponentModel.Description("C9")]
    C9 = 47,
    [System.ComponentModel.Description("C10")]
    C10 = 48,
    [System.ComponentModel.Description("JB3")]
    JB3 = 49,
    [System.ComponentModel.Description("JB4")]
    JB4 = 50,
    // The names PaperSizes gives the same sizes.
    Size840x633 = PowerPoint,
    /// <summary>
    /// Each alias shares its target's number, for example Size840x633 and PowerPoint are both 31.
    /// ToString on 31 may therefore give either name.
    /// </summary>
    Size1584x2158 = Imperial,
    Size3888x2881 = QuadElephant,
    Size4320x3456 = Stockwell,
    Size212x213 = Origami,
    Size1008x1351 = Foolscap,
    Size932x1370 = A3Plus,
    JisB3 = JB3,
    JisB4 = JB4,
    [System.ComponentModel.Description("Custom")]
    CustomSize = 51,
}
/// <summary>
/// Portrait and Landscape are aliases of No2 and Yes2. Their values, 0 and 1, match Orientation's,
/// but this enum is int-sized.
/// </summary>
public enum Binary :int
{
    No2 = 0,
    Yes2 = 1,
    Portrait = No2,
    Landscape = Yes2,
}
/// <summary>
/// Numbered 0 to 4 with 0 meaning no side. The Description attributes hold the display labels,
/// written in Japanese.
/// </summary>
public enum Side :int
{
    [System.ComponentModel.Description("なし")]
    NoneSide =0,
    [System.ComponentModel.Description("下")]
    Bottom2 =1,
    [System.ComponentModel.Description("上")]
    Top2 =2,
    [System.ComponentModel.Description("左")]
    Left3 =3,
    [System.ComponentModel.Description("右")]
    Right3 =4,
}
public enum Stroke2 :byte
{
   Type0 = 0,
   Type1 = 1,
   Type2 = 2,
   Type3 = 3,
}
public enum Cap2 :byte
{
   Flat = 0,
   Round = 1,
   Square = 2,
}
public enum Switch :byte
{
    Off3 = 0,
    On2 = 1,
}
/// <summary>
/// None, Regular and Emphasized are aliases of the three modes, 0 to 2, so a contour class can be
/// cast to Mode2D and back unchanged.
/// </summary>
public enum Mode2D :int
{
    Mode2DA = 0,
    Mode2DB = 1,
    Mode2DC = 2,
    // Contour line classes (MctrContours.ClassifyValue).
    None = Mode2DA,
    Regular = Mode2DB,
    Emphasized = Mode2DC,
}
public enum Join:byte
{
   Miter2 = 0,
   Round2 = 1,
   Bevel = 2,
}
/// <summary>
/// The Step names equal indices 0 to 8. For example, (Kind2)4 is Step5, which is also Kind4, so an
/// index into the table and a member convert directly.
/// </summary>
public enum Kind2 :byte
{
    Kind0 = 0x00,
    Kind1 = 0x01,
    Kind2b = 0x02,
    Kind3 = 0x03,
    Kind4 = 0x04,
    Kind5 = 0x05,
    Kind6 = 0x06,
    Kind7 = 0x07,
    Kind8= 0x08,
    // Contour intervals, in the order of MctrContours.StepTable.
    Step0_2 = Kind0,
    Step0_5 = Kind1,
    Step1 = Kind2b,
    Step2 = Kind3,
    Step5 = Kind4,
    Step10 = Kind5,
    Step20 = Kind6,
    Step50 = Kind7,
    Step100 = Kind8,
}
/// <summary>
/// HourHand is the same bit as MaskA, 0x4. Combining either with NoMask leaves it unchanged.
/// </summary>
[Flags]
public enum Masks :ulong
{
    NoMask = 0x0000000000000000,
    MaskA = 0x0000000000000004,
    HourHand = MaskA,
}
[Flags]
public enum Masks2 :ulong
{
    NoMask2 = 0x0000000000000000,
    MaskB = 0x0000000000000001,
}
/// <summary>
/// The transform names alias the level numbers, with Identity as 0 through Bilinear as 5. Bezier is
/// also 5, so it cannot be told apart from Bilinear once stored.
/// </summary>
public enum Level :int
{
    Level0b = 0x00,
    Level1c = 0x01,
    Level2c = 0x02,
    Level3c = 0x03,
    Level4c = 0x04,
    Level5c = 0x05,
    Identity = 0,
    Similarity = 1,
    SimilarityFit = 2,
    Affine = 3,
    AffineFit = 4,
    Bilinear = 5,
    Bezier = Bilinear,
}

/// <summary>
/// Line-pattern names reuse the rank numbers 0 to 4, and Dashed and Dotted are further aliases of
/// Dash and Dot.
/// </summary>
public enum Rank :int
{
    First2 = 0,
    Second2 = 1,
    Third = 2,
    Fourth = 3,
    Fifth = 4,
    Solid = 0,
    Dash = 1,
    Dot = 2,
    DashDot = 3,
    DashDotDot = 4,
    Dashed = Dash,
    Dotted = Dot,
}

/// <summary>
/// Each signature string ends in a NUL character that counts toward its 22-character length. A
/// comparison against header text read from a file must include that terminator.
/// </summary>
internal static class FileSignatures
{
    internal const string CadBookSignature = "WELMEDEX CadBook File\0";
    internal const string CadDataSignature = "WELMEDEX CadData File\0";
    internal const int SignatureVersion0 = 0;
    internal const int SignatureVersion1 = 1;
    /// <summary>
    /// Block codes fit in one byte. Empty is 0, and EndMarker uses 255, the largest byte value,
    /// apart from the 1 to 12 kinds.
    /// </summary>
    internal enum BlockType : byte
    {
        Empty = 0,
        Line2 = 1,
        Arc2 = 2,
        Circle2 = 3,
        Text2 = 4,
        Dimension2 = 5,
        Hatch2 = 6,
        Symbol2 = 7,
        Image2 = 8,
        Group2 = 9,
        Block2 = 10,
        Table2 = 11,
        Leader2 = 12,
        EndMarker = 255
    }
}

/// <summary>
/// Each member pairs with a lower camel-case text form of its name through OrderedName. The second
/// argument is 0 for every member of this enum and of DepthMode.
/// </summary>
internal enum AltitudeMode
{
    [OrderedName("clampToGround", 0)]            
    ClampToGround = 0,
    [OrderedName("relativeToGround", 0)]
    RelativeToGround = 1,
    [OrderedName("absolute", 0)]
    Absolute = 2,
}
internal enum DepthMode
{
    [OrderedName("clampToSeaFloor", 0)]
    ClampToSeaFloor = 0,
    [OrderedName("relativeToSeaFloor", 0)]
    RelativeToSeaFloor = 1,
}

internal interface IHasFlag
{
    bool Flag { get; }
}

/// <summary>
/// Two integer coordinates with public fields and no members beyond them.
/// </summary>
internal struct Point2I
{
    public int X2;
    public int Y2;
}

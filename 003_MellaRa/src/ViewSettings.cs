/*
 * Keeps the point view's display options in one mutable PointViewSettings object and shows them
 * through two faces, one with English labels and one with Japanese labels. Each face keeps a
 * reference to the settings object it was built with and reads and writes its properties directly,
 * so a change made through one face is seen through the other and through the object itself. The
 * faces tag each property with a group name and order value, a display label and, for sizes and
 * thicknesses, a 1 to 10 range, while the settings object itself checks nothing it is given.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using MsfBlendCommon;

/// <summary>
/// The field initializers below are the defaults every new instance starts from, and each public
/// property pairs a field with a SettingName string equal to its property name.
/// </summary>
internal class PointViewSettings
{
    //----------
    // メンバ変数
    //----------
    private bool viewPoints = true;
    /// <summary>
    /// Default 1, the low end of the 1 to 10 range the faces attach to point size; the same range
    /// tag is on every width and marker size, and each of their defaults (1, 2, 6 or 7) lies inside
    /// it.
    /// </summary>
    private int pointPixelSize = 1;
    private bool enlargeNearestPoint = true;
    /// <summary>
    /// No initializer, so it starts as the zero value of ColorMode2, whichever member that is.
    /// </summary>
    private ColorMode2 pointColorMode;
    private Color pointColor = Color.Gray;
    private bool drawRemovedPoint = true;
    /// <summary>
    /// Three-argument FromArgb sets alpha to 255, so this is opaque red 255, green 0, blue 255,
    /// which is magenta.
    /// </summary>
    private Color removedPointColor = Color.FromArgb(255, 0, 255);
    /// <summary>
    /// Opaque pure blue built from numbers; System.Drawing.Color equality also compares whether a
    /// color is named, so this value is not Equal to Color.Blue even though ToArgb gives the same
    /// number for both.
    /// </summary>
    private Color waterSurfacePointColor = Color.FromArgb(0, 0, 255);
    private Color ipLineColor = Color.Gray;
    private int ipLineWidth = 1;
    private int ipMarkerSize = 6;
    private Color centerLineColor = Color.DarkRed;
    private int centerLineWidth = 2;
    private int routePointMarkerSize = 7;
    /// <summary>
    /// Same default color as the center line; both faces show this pair as the cross line.
    /// </summary>
    private Color sideLineColor = Color.DarkRed;
    private int sideLineWidth = 1;
    private bool viewAreas = true;
    private Color areaColor = Color.DodgerBlue;
    private Color areaLineColor = Color.Blue;
    private int areaLineWidth = 2;
    /// <summary>
    /// Of the two faces, only the Japanese one exposes this color and its width.
    /// </summary>
    private Color calcAreaLineColor = Color.LimeGreen;
    private int calcAreaLineWidth = 2;
    /// <summary>
    /// Starts false and, unlike the fields above, has no public property with a SettingName; only
    /// the internal Highlighted accessor below reaches it.
    /// </summary>
    private bool highlighted;

    //------------
    // プロパティ
    //------------
    [SettingName("ViewPoints")]
    public bool ViewPoints
    {
        // Neither face has a property for ViewPoints, so it is changed only through this class.
        get
        {
            return viewPoints;
        }

        set
        {
            viewPoints = value;
        }
    }

    /// <summary>
    /// Stores any int as given, such as 0 or 50; the 1 to 10 range exists only as a tag on the
    /// faces' properties.
    /// </summary>
    [SettingName("PointPixelSize")]
    public int PointPixelSize
    {
        get
        {
            return pointPixelSize;
        }

        set
        {
            pointPixelSize = value;
        }
    }

    /// <summary>
    /// Both faces show this as AutoSize.
    /// </summary>
    [SettingName("EnlargeNearestPoint")]
    public bool EnlargeNearestPoint
    {
        get
        {
            return enlargeNearestPoint;
        }

        set
        {
            enlargeNearestPoint = value;
        }
    }

    [SettingName("PointColorMode")]
    public ColorMode2 PointColorMode
    {
        get
        {
            return pointColorMode;
        }

        set
        {
            pointColorMode = value;
        }
    }

    /// <summary>
    /// Both faces expose this under the property name Color.
    /// </summary>
    [SettingName("PointColor")]
    public Color PointColor
    {
        get
        {
            return pointColor;
        }

        set
        {
            pointColor = value;
        }
    }

    /// <summary>
    /// Faces show this flag as RejectedPoint and the color below as RejectedPointColor.
    /// </summary>
    [SettingName("DrawRemovedPoint")]
    public bool DrawRemovedPoint
    {
        get
        {
            return drawRemovedPoint;
        }

        set
        {
            drawRemovedPoint = value;
        }
    }

    [SettingName("RemovedPointColor")]
    public Color RemovedPointColor
    {
        get
        {
            return removedPointColor;
        }

        set
        {
            removedPointColor = value;
        }
    }

    [SettingName("WaterSurfacePointColor")]
    public Color WaterSurfacePointColor
    {
        get
        {
            return waterSurfacePointColor;
        }

        set
        {
            waterSurfacePointColor = value;
        }
    }

    /// <summary>
    /// Property names IPLineColor, IpLineWidth and IPMarkerSize differ in casing, and each
    /// SettingName string repeats its own property's casing exactly; the strings are literals, so
    /// renaming a property leaves them as they are.
    /// </summary>
    [SettingName("IPLineColor")]
    public Color IPLineColor
    {
        get
        {
            return ipLineColor;
        }

        set
        {
            ipLineColor = value;
        }
    }

    [SettingName("IpLineWidth")]
    public int IpLineWidth
    {
        get
        {
            return ipLineWidth;
        }

        set
        {
            ipLineWidth = value;
        }
    }

    [SettingName("IPMarkerSize")]
    public int IPMarkerSize
    {
        get
        {
            return ipMarkerSize;
        }

        set
        {
            ipMarkerSize = value;
        }
    }

    [SettingName("CenterLineColor")]
    public Color CenterLineColor
    {
        get
        {
            return centerLineColor;
        }

        set
        {
            centerLineColor = value;
        }
    }

    [SettingName("CenterLineWidth")]
    public int CenterLineWidth
    {
        get
        {
            return centerLineWidth;
        }

        set
        {
            centerLineWidth = value;
        }
    }

    /// <summary>
    /// Faces show this as RoutePointSize, a separate value from PointPixelSize.
    /// </summary>
    [SettingName("RoutePointMarkerSize")]
    public int RoutePointMarkerSize
    {
        get
        {
            return routePointMarkerSize;
        }

        set
        {
            routePointMarkerSize = value;
        }
    }

    /// <summary>
    /// Faces show this as CrossLineColor and the width below as CrossLineThickness.
    /// </summary>
    [SettingName("SideLineColor")]
    public Color SideLineColor
    {
        get
        {
            return sideLineColor;
        }

        set
        {
            sideLineColor = value;
        }
    }

    [SettingName("SideLineWidth")]
    public int SideLineWidth
    {
        get
        {
            return sideLineWidth;
        }

        set
        {
            sideLineWidth = value;
        }
    }

    /// <summary>
    /// Both faces show this as AreaVisible.
    /// </summary>
    [SettingName("ViewAreas")]
    public bool ViewAreas
    {
        get
        {
            return viewAreas;
        }

        set
        {
            viewAreas = value;
        }
    }

    [SettingName("AreaColor")]
    public Color AreaColor
    {
        get
        {
            return areaColor;
        }

        set
        {
            areaColor = value;
        }
    }

    [SettingName("AreaLineColor")]
    public Color AreaLineColor
    {
        get
        {
            return areaLineColor;
        }

        set
        {
            areaLineColor = value;
        }
    }

    [SettingName("AreaLineWidth")]
    public int AreaLineWidth
    {
        get
        {
            return areaLineWidth;
        }

        set
        {
            areaLineWidth = value;
        }
    }

    /// <summary>
    /// Reached from the Japanese face only, together with the width below.
    /// </summary>
    [SettingName("CalcAreaLineColor")]
    public Color CalcAreaLineColor
    {
        get
        {
            return calcAreaLineColor;
        }

        set
        {
            calcAreaLineColor = value;
        }
    }

    [SettingName("CalcAreaLineWidth")]
    public int CalcAreaLineWidth
    {
        get
        {
            return calcAreaLineWidth;
        }

        set
        {
            calcAreaLineWidth = value;
        }
    }

    /// <summary>
    /// Internal and without SettingName, unlike every property above; neither face reads or writes
    /// it.
    /// </summary>
    internal bool Highlighted
    {
        get
        {
            return highlighted;
        }
        set
        {
            highlighted = value;
        }
    }
}

/// <summary>
/// English face over a PointViewSettings, derived from GlobalViewSettingsFaceEn; SnapshotRegistry
/// builds one over its shared settings and uses that same object as its lock.
/// </summary>
internal class PointViewEnglishFace : GlobalViewSettingsFaceEn
{
    //----------
    // 定数
    //----------
    private const ushort PointsOrder = 2;
    /// <summary>
    /// The three order values 2, 1 and 0 are passed with each group name to PropertyGroup; the
    /// Japanese face uses the same numbers for its matching groups.
    /// </summary>
    private const ushort RouteOrder = 1;
    private const ushort AreaOrder = 0;

    //------------
    // メンバ変数
    //------------
    private readonly PointViewSettings settings;

    //--------
    // 生成関数
    //--------
    internal PointViewEnglishFace(PointViewSettings viewSettings)
    {
        // Keeps the reference, not a copy, so every property below reads and writes the passed
        // object directly; a null argument is not checked here and would make each later property
        // access throw NullReferenceException.
        settings = viewSettings;
    }

    //--------
    // プロパティ
    //--------
    [PropertyGroup("Points", PointViewEnglishFace.PointsOrder)]
    [DisplayName("Size")]
    [Description("1-10")]
    [ValueRange(1, 10)]
    [Editable]
    public int PointSize
    {
        // Reads PointPixelSize; the attributes put it in the Points group with label Size, and the
        // Description text 1-10 restates the ValueRange bounds.
        get
        {
            return settings.PointPixelSize;
        }
    }

    /// <summary>
    /// Backed by EnlargeNearestPoint, which starts true.
    /// </summary>
    [PropertyGroup("Points", PointViewEnglishFace.PointsOrder)]
    [DisplayName("Auto Size")]
    [BooleanChoices("On", "Off")]
    [Editable]
    public bool AutoSize
    {
        get
        {
            return settings.EnlargeNearestPoint;
        }
        set
        {
            settings.EnlargeNearestPoint = value;
        }
    }

    /// <summary>
    /// Passes the ColorMode2 value through unchanged in both directions.
    /// </summary>
    [PropertyGroup("Points", PointViewEnglishFace.PointsOrder)]
    [DisplayName("Color Type")]
    [Editable]
    public ColorMode2 ColorType
    {
        get
        {
            return settings.PointColorMode;
        }
        set
        {
            settings.PointColorMode = value;
        }
    }

    /// <summary>
    /// The point color, default gray.
    /// </summary>
    [PropertyGroup("Points", PointViewEnglishFace.PointsOrder)]
    [DisplayName("Color")]
    [Editable]
    public Color Color
    {
        get
        {
            return settings.PointColor;
        }
        set
        {
            settings.PointColor = value;
        }
    }

    /// <summary>
    /// Backed by DrawRemovedPoint, default true; BooleanChoices gives the two labels Show and Hide.
    /// </summary>
    [PropertyGroup("Points", PointViewEnglishFace.PointsOrder)]
    [DisplayName("Rejected Point")]
    [BooleanChoices("Show", "Hide")]
    [Editable]
    public bool RejectedPoint
    {
        get
        {
            return settings.DrawRemovedPoint;
        }
        set
        {
            settings.DrawRemovedPoint = value;
        }
    }

    /// <summary>
    /// Backed by RemovedPointColor, default opaque magenta.
    /// </summary>
    [PropertyGroup("Points", PointViewEnglishFace.PointsOrder)]
    [DisplayName("Rejected Point Color")]
    [Editable]
    public Color RejectedPointColor
    {
        get
        {
            return settings.RemovedPointColor;
        }
        set
        {
            settings.RemovedPointColor = value;
        }
    }

    /// <summary>
    /// Default is the opaque blue built with FromArgb in the settings class.
    /// </summary>
    [PropertyGroup("Points", PointViewEnglishFace.PointsOrder)]
    [DisplayName("Water Surface Point Color")]
    [Editable]
    public Color WaterSurfacePointColor
    {
        get
        {
            return settings.WaterSurfacePointColor;
        }
        set
        {
            settings.WaterSurfacePointColor = value;
        }
    }

    /// <summary>
    /// First property of the Water Area Route group, which is passed RouteOrder, 1.
    /// </summary>
    [PropertyGroup("Water Area Route", PointViewEnglishFace.RouteOrder)]
    [DisplayName("IP Line Color")]
    [Editable]
    public Color IPLineColor
    {
        get
        {
            return settings.IPLineColor;
        }
        set
        {
            settings.IPLineColor = value;
        }
    }

    /// <summary>
    /// Reads IpLineWidth, default 1.
    /// </summary>
    [PropertyGroup("Water Area Route", PointViewEnglishFace.RouteOrder)]
    [DisplayName("IP Line Thickness")]
    [Description("1-10")]
    [ValueRange(1, 10)]
    [Editable]
    public int IPLineThickness
    {
        get
        {
            return settings.IpLineWidth;
        }
    }

    /// <summary>
    /// Backed by IPMarkerSize, default 6, which lies inside the tagged 1 to 10 range.
    /// </summary>
    [PropertyGroup("Water Area Route", PointViewEnglishFace.RouteOrder)]
    [DisplayName("IP Point Size")]
    [Description("1-10")]
    [ValueRange(1, 10)]
    [Editable]
    public int IPPointSize
    {
        get
        {
            return settings.IPMarkerSize;
        }
        set
        {
            settings.IPMarkerSize = value;
        }
    }

    /// <summary>
    /// Center line color, default DarkRed, the same as the cross line default.
    /// </summary>
    [PropertyGroup("Water Area Route", PointViewEnglishFace.RouteOrder)]
    [DisplayName("Center Line Color")]
    [Editable]
    public Color CenterLineColor
    {
        get
        {
            return settings.CenterLineColor;
        }
        set
        {
            settings.CenterLineColor = value;
        }
    }

    /// <summary>
    /// Reads CenterLineWidth, default 2.
    /// </summary>
    [PropertyGroup("Water Area Route", PointViewEnglishFace.RouteOrder)]
    [DisplayName("Center Line Thickness")]
    [Description("1-10")]
    [ValueRange(1, 10)]
    [Editable]
    public int CenterLineThickness
    {
        get
        {
            return settings.CenterLineWidth;
        }
    }

    /// <summary>
    /// Labelled just Point Size, but it reads RoutePointMarkerSize (default 7) in the route group,
    /// not PointPixelSize from the Points group.
    /// </summary>
    [PropertyGroup("Water Area Route", PointViewEnglishFace.RouteOrder)]
    [DisplayName("Point Size")]
    [Description("1-10")]
    [ValueRange(1, 10)]
    [Editable]
    public int RoutePointSize
    {
        get
        {
            return settings.RoutePointMarkerSize;
        }
    }

    /// <summary>
    /// Backed by SideLineColor.
    /// </summary>
    [PropertyGroup("Water Area Route", PointViewEnglishFace.RouteOrder)]
    [DisplayName("Cross Line Color")]
    [Editable]
    public Color CrossLineColor
    {
        get
        {
            return settings.SideLineColor;
        }
        set
        {
            settings.SideLineColor = value;
        }
    }

    /// <summary>
    /// Reads SideLineWidth, default 1.
    /// </summary>
    [PropertyGroup("Water Area Route", PointViewEnglishFace.RouteOrder)]
    [DisplayName("Cross Line Thickness")]
    [Description("1-10")]
    [ValueRange(1, 10)]
    [Editable]
    public int CrossLineThickness
    {
        get
        {
            return settings.SideLineWidth;
        }
    }

    /// <summary>
    /// Opens the Water Area group with AreaOrder, 0; backed by ViewAreas, default true.
    /// </summary>
    [PropertyGroup("Water Area", PointViewEnglishFace.AreaOrder)]
    [DisplayName("Visible")]
    [BooleanChoices("On", "Off")]
    [Editable]
    public bool AreaVisible
    {
        get
        {
            return settings.ViewAreas;
        }
        set
        {
            settings.ViewAreas = value;
        }
    }

    /// <summary>
    /// Default DodgerBlue.
    /// </summary>
    [PropertyGroup("Water Area", PointViewEnglishFace.AreaOrder)]
    [DisplayName("Color")]
    [Editable]
    public Color AreaColor
    {
        get
        {
            return settings.AreaColor;
        }
        set
        {
            settings.AreaColor = value;
        }
    }

    /// <summary>
    /// Default is the named Color.Blue, which is not Equal to the FromArgb(0, 0, 255) water surface
    /// default even though both are opaque blue.
    /// </summary>
    [PropertyGroup("Water Area", PointViewEnglishFace.AreaOrder)]
    [DisplayName("Line Color")]
    [Editable]
    public Color AreaLineColor
    {
        get
        {
            return settings.AreaLineColor;
        }
        set
        {
            settings.AreaLineColor = value;
        }
    }

    /// <summary>
    /// Last property of this face; it reads AreaLineWidth, default 2, and no CalcArea property
    /// follows here.
    /// </summary>
    [PropertyGroup("Water Area", PointViewEnglishFace.AreaOrder)]
    [DisplayName("Thickness")]
    [Description("1-10")]
    [ValueRange(1, 10)]
    [Editable]
    public int AreaLineThickness
    {
        get
        {
            return settings.AreaLineWidth;
        }
    }
}

/// <summary>
/// Japanese face with the same order values and backing fields as the English one, plus two
/// properties over CalcAreaLineColor and CalcAreaLineWidth that the English face does not have.
/// </summary>
internal class PointViewJapaneseFace : GlobalViewSettingsFaceJa
{
    //----------
    // 定数
    //----------
    private const ushort PointsOrder = 2;
    /// <summary>
    /// Same numbers as in the English face, so each matching group is passed the same value in
    /// either language.
    /// </summary>
    private const ushort RouteOrder = 1;
    private const ushort AreaOrder = 0;

    //------------
    // メンバ変数
    //------------
    private readonly PointViewSettings settings;

    //--------
    // 生成関数
    //--------
    internal PointViewJapaneseFace(PointViewSettings viewSettings)
    {
        // Keeps the reference as the English face does, so both faces over one settings object
        // share every value.
        settings = viewSettings;
    }

    //--------
    // プロパティ
    //--------
    [PropertyGroup("座標点", PointViewJapaneseFace.PointsOrder)]
    [DisplayName("サイズ")]
    [Description("1-10")]
    [ValueRange(1, 10)]
    [Editable]
    public int PointSize
    {
        // Reads PointPixelSize, like PointSize on the English face.
        get
        {
            return settings.PointPixelSize;
        }
    }

    /// <summary>
    /// Backed by EnlargeNearestPoint; the BooleanChoices labels here are the Japanese pair.
    /// </summary>
    [PropertyGroup("座標点", PointViewJapaneseFace.PointsOrder)]
    [DisplayName("自動サイズ調整")]
    [BooleanChoices("する", "しない")]
    [Editable]
    public bool AutoSize
    {
        get
        {
            return settings.EnlargeNearestPoint;
        }
        set
        {
            settings.EnlargeNearestPoint = value;
        }
    }

    [PropertyGroup("座標点", PointViewJapaneseFace.PointsOrder)]
    [DisplayName("色タイプ")]
    [Editable]
    public ColorMode2 ColorType
    {
        get
        {
            return settings.PointColorMode;
        }
        set
        {
            settings.PointColorMode = value;
        }
    }

    [PropertyGroup("座標点", PointViewJapaneseFace.PointsOrder)]
    [DisplayName("色")]
    [Editable]
    public Color Color
    {
        get
        {
            return settings.PointColor;
        }
        set
        {
            settings.PointColor = value;
        }
    }

    /// <summary>
    /// Backed by DrawRemovedPoint.
    /// </summary>
    [PropertyGroup("座標点", PointViewJapaneseFace.PointsOrder)]
    [DisplayName("除外点表示")]
    [BooleanChoices("表示", "非表示")]
    [Editable]
    public bool RejectedPoint
    {
        get
        {
            return settings.DrawRemovedPoint;
        }
        set
        {
            settings.DrawRemovedPoint = value;
        }
    }

    [PropertyGroup("座標点", PointViewJapaneseFace.PointsOrder)]
    [DisplayName("除外点色")]
    [Editable]
    public Color RejectedPointColor
    {
        get
        {
            return settings.RemovedPointColor;
        }
        set
        {
            settings.RemovedPointColor = value;
        }
    }

    [PropertyGroup("座標点", PointViewJapaneseFace.PointsOrder)]
    [DisplayName("水面点色")]
    [Editable]
    public Color WaterSurfacePointColor
    {
        get
        {
            return settings.WaterSurfacePointColor;
        }
        set
        {
            settings.WaterSurfacePointColor = value;
        }
    }

    [PropertyGroup("水域ルート", PointViewJapaneseFace.RouteOrder)]
    [DisplayName("IP線色")]
    [Editable]
    public Color IPLineColor
    {
        get
        {
            return settings.IPLineColor;
        }
        set
        {
            settings.IPLineColor = value;
        }
    }

    [PropertyGroup("水域ルート", PointViewJapaneseFace.RouteOrder)]
    [DisplayName("IP線太さ")]
    [Description("1-10")]
    [ValueRange(1, 10)]
    [Editable]
    public int IPLineThickness
    {
        get
        {
            return settings.IpLineWidth;
        }
    }

    /// <summary>
    /// Backed by IPMarkerSize, default 6.
    /// </summary>
    [PropertyGroup("水域ルート", PointViewJapaneseFace.RouteOrder)]
    [DisplayName("IP点サイズ")]
    [Description("1-10")]
    [ValueRange(1, 10)]
    [Editable]
    public int IPPointSize
    {
        get
        {
            return settings.IPMarkerSize;
        }
        set
        {
            settings.IPMarkerSize = value;
        }
    }

    [PropertyGroup("水域ルート", PointViewJapaneseFace.RouteOrder)]
    [DisplayName("センター線色")]
    [Editable]
    public Color CenterLineColor
    {
        get
        {
            return settings.CenterLineColor;
        }
        set
        {
            settings.CenterLineColor = value;
        }
    }

    [PropertyGroup("水域ルート", PointViewJapaneseFace.RouteOrder)]
    [DisplayName("センター線太さ")]
    [Description("1-10")]
    [ValueRange(1, 10)]
    [Editable]
    public int CenterLineThickness
    {
        get
        {
            return settings.CenterLineWidth;
        }
    }

    /// <summary>
    /// Reads RoutePointMarkerSize, default 7, not PointPixelSize.
    /// </summary>
    [PropertyGroup("水域ルート", PointViewJapaneseFace.RouteOrder)]
    [DisplayName("測点サイズ")]
    [Description("1-10")]
    [ValueRange(1, 10)]
    [Editable]
    public int RoutePointSize
    {
        get
        {
            return settings.RoutePointMarkerSize;
        }
    }

    [PropertyGroup("水域ルート", PointViewJapaneseFace.RouteOrder)]
    [DisplayName("横断線色")]
    [Editable]
    public Color CrossLineColor
    {
        get
        {
            return settings.SideLineColor;
        }
        set
        {
            settings.SideLineColor = value;
        }
    }

    [PropertyGroup("水域ルート", PointViewJapaneseFace.RouteOrder)]
    [DisplayName("横断線太さ")]
    [Description("1-10")]
    [ValueRange(1, 10)]
    [Editable]
    public int CrossLineThickness
    {
        get
        {
            return settings.SideLineWidth;
        }
    }

    /// <summary>
    /// Only this face exposes CalcAreaLineColor, default LimeGreen; it sits in the route group
    /// rather than the area group.
    /// </summary>
    [PropertyGroup("水域ルート", PointViewJapaneseFace.RouteOrder)]
    [DisplayName("計算範囲線色")]
    [Editable]
    public Color CalcAreaLineColor
    {
        get
        {
            return settings.CalcAreaLineColor;
        }
        set
        {
            settings.CalcAreaLineColor = value;
        }
    }

    /// <summary>
    /// Reads CalcAreaLineWidth, default 2, the last route-group property.
    /// </summary>
    [PropertyGroup("水域ルート", PointViewJapaneseFace.RouteOrder)]
    [DisplayName("計算範囲線太さ")]
    [Description("1-10")]
    [ValueRange(1, 10)]
    [Editable]
    public int CalcAreaLineThickness
    {
        get
        {
            return settings.CalcAreaLineWidth;
        }
    }

    /// <summary>
    /// Opens the area group with AreaOrder, 0, over ViewAreas.
    /// </summary>
    [PropertyGroup("水域範囲", PointViewJapaneseFace.AreaOrder)]
    [DisplayName("表示")]
    [BooleanChoices("する", "しない")]
    [Editable]
    public bool AreaVisible
    {
        get
        {
            return settings.ViewAreas;
        }
        set
        {
            settings.ViewAreas = value;
        }
    }

    [PropertyGroup("水域範囲", PointViewJapaneseFace.AreaOrder)]
    [DisplayName("色")]
    [Editable]
    public Color AreaColor
    {
        get
        {
            return settings.AreaColor;
        }
        set
        {
            settings.AreaColor = value;
        }
    }

    [PropertyGroup("水域範囲", PointViewJapaneseFace.AreaOrder)]
    [DisplayName("線色")]
    [Editable]
    public Color AreaLineColor
    {
        get
        {
            return settings.AreaLineColor;
        }
        set
        {
            settings.AreaLineColor = value;
        }
    }

    /// <summary>
    /// Reads AreaLineWidth, default 2.
    /// </summary>
    [PropertyGroup("水域範囲", PointViewJapaneseFace.AreaOrder)]
    [DisplayName("線太さ")]
    [Description("1-10")]
    [ValueRange(1, 10)]
    [Editable]
    public int AreaLineThickness
    {
        get
        {
            return settings.AreaLineWidth;
        }
    }
}

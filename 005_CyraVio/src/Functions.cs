/*
 * Exposes a native tri-polygons library to managed code. Most public static methods hand their
 * arguments straight to P/Invoke declarations in a nested class, and the classes and structs after
 * it are laid out sequentially so the runtime can marshal them into those calls. The wrapper keeps
 * one piece of shared state, the selected file ID. SelectFile sets it only after the native
 * selection succeeds, and CloseFile clears it when that same file is closed. Several operations
 * first hand an optional path result to gcb and skip the native call when gcb returns false.
 * Callers open a file to get an ID, then select, view or query it by that ID.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Drawing;
using System.Security;
using CyraVio;

/// <summary>
/// Functions from the WelmedexTriPolygon.dll library.
/// </summary>
public static partial class TriPolygonWrapper
{
    /// <summary>
    /// Invalid file ID.
    /// </summary>
    public const int NoFileId = -1;

    /// <summary>
    /// Backing field for SelectedFileId. It starts at NoFileId, so nothing counts as selected until
    /// SelectFile succeeds, and it is one static value shared by every caller in the process.
    /// </summary>
    private static int selectedFileId = NoFileId;

    /// <summary>
    /// Selected tri-polygons file.
    /// </summary>
    public static int SelectedFileId
    {
        get { return selectedFileId; }
        // Assigning here makes no native call, so this value can differ from the native selection;
        // SelectFile is the path that updates both together.
        set { selectedFileId = value; }
    }

    #region TriPolygons.dll
    /// <summary>
    /// Function: SetAsMainThread
    /// </summary>
    public static void SetMainThread()
    {
        SafeNativeMethods.SetAsMainThread();
    }

    /// <summary>
    /// Function: GetDllVersion
    /// </summary>
    public static void GetDllVersion2(out int majorVersion, out int minorVersion, out int buildNumber)
    {
        SafeNativeMethods.GetDllVersion(out majorVersion, out minorVersion, out buildNumber);
    }

    /// <summary>
    /// Function: OpenTriPolygonsFile
    /// </summary>
    public static int OpenFile(string filePath)
    {
        // Returns the native ID unchanged and does not store it, so the caller must pass it to
        // SelectFile to make it current.
        return SafeNativeMethods.OpenTriPolygonsFile(filePath);
    }

    /// <summary>
    /// Function: CloseTriPolygonsFile
    /// </summary>
    public static bool CloseFile(int fileID)
    {
        // The shared selection is cleared before the native close, so SelectedFileId never keeps
        // naming a closed file, even when the native close then returns false. Closing any other
        // ID leaves the selection alone.
        int selectedFile = SelectedFileId;
        if (fileID == selectedFile)
        {
            SelectedFileId = NoFileId;
        }
        return SafeNativeMethods.CloseTriPolygonsFile(fileID);
    }

    /// <summary>
    /// Function: SelectTriPolygonsFile
    /// </summary>
    public static bool SelectFile(int fileID)
    {
        // The sentinel is rejected without a native call, so NoFileId can never become the
        // selected ID through this method.
        if (fileID == NoFileId)
        {
            return false;
        }
        // The stored selection changes only when the native side reports success; on failure the
        // previous selection stays in place.
        if (SafeNativeMethods.SelectTriPolygonsFile(fileID))
        {
            SelectedFileId = fileID;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Function: GetTriPolygonsConstants
    /// </summary>
    public static void GetConstants(TriPolygonConstants constants)
    {
        // Takes an object the caller has already created rather than returning a new one.
        SafeNativeMethods.GetTriPolygonsConstants(constants);
    }

    /// <summary>
    /// Function: SetViewParameters
    /// </summary>
    public static bool SetViewParameters2(ViewParameters viewParameters)
    {
        return SafeNativeMethods.SetViewParameters(viewParameters);
    }

    /// <summary>
    /// Function: View
    /// </summary>
    public static bool View2(int fileID, in Point3D offset, PaletteFlags viewFlags)
    {
        return SafeNativeMethods.View(fileID, offset, viewFlags);
    }

    /// <summary>
    /// Function: InitializeMatrixes
    /// </summary>
    public static void InitializeMatrices(int fileID, in Point3D offset)
    {
        SafeNativeMethods.InitializeMatrixes(fileID, offset);
    }

    /// <summary>
    /// Function: SelectPointFromScreen
    /// </summary>
    public static bool SelectPointFromScreen2(Point screenCoord, in Point3D offset, Visibility2 selectPointMethod, ref PickedPoint result)
    {
        // Always passes true for the native viewingHiddenTriangles flag. result is passed by ref,
        // so the native side writes into the caller's PickedPoint.
        return SafeNativeMethods.SelectPointFromScreen(screenCoord, true, offset, selectPointMethod, ref result);
    }

    /// <summary>
    /// Function: SelectPointFromCoords
    /// </summary>
    public static bool SelectPointFromCoords2(in Point2D coord, Visibility2 selectPointMethod, ref PickedPoint result)
    {
        // Uses the same fixed true flag as SelectPointFromScreen2, but starts from a 2D coordinate
        // and takes no offset.
        return SafeNativeMethods.SelectPointFromCoords(coord, true, selectPointMethod, ref result);
    }

    /// <summary>
    /// Function: CalculateCrossSection
    /// </summary>
    public static bool CalculateCrossSection2(int id, Box2D section, bool processHiddenTriangles, ShapeVisitor callback)
    {
        return SafeNativeMethods.CalculateCrossSection(id, section, processHiddenTriangles, callback);
    }

    /// <summary>
    /// Function: CallbackMtplData
    /// </summary>
    public static bool ProcessMtplData(PathResult pathResult, DrawingCallbacks.DrawTextCallback meshCallback, DrawingCallbacks.DrawLineCallback removedPointsCallback, MtrmToMgeParameters mtrmToMgeParameters, bool processHiddenTriangles, Tolerance triangleSelectionMode, ShapeVisitor callback)
    {
        // gcb runs only when a path result is supplied. A null pathResult goes straight to the
        // native call, and a false from gcb returns false with no native call. pathResult itself
        // is never forwarded, so gcb is its only effect.
        if (pathResult != null && !gcb(pathResult))
        {
            return false;
        }

        // The remaining arguments are forwarded in the same order as this method's parameters,
        // minus pathResult.
        return SafeNativeMethods.CallbackMtplData(meshCallback, removedPointsCallback, mtrmToMgeParameters,
            processHiddenTriangles, triangleSelectionMode, callback);
    }

    /// <summary>
    /// Function: CalculatePointCount
    /// </summary>
    public static bool CalculatePointCount2(PathResult pathResult, bool includeHiddenTriangles, out long count)
    {
        if (pathResult != null && !gcb(pathResult))
        {
            // An out parameter must be assigned before returning, so the gcb failure path reports
            // a count of 0 together with false.
            count = 0;
            return false;
        }
        // The native count is unsigned 64-bit, and UInt64.MaxValue is treated as the failure value
        // by the check below.
        UInt64 result = SafeNativeMethods.CalculatePointCount(includeHiddenTriangles);
        // In an unchecked context this cast keeps the bits: 42 becomes 42 and the method returns
        // true, while UInt64.MaxValue becomes -1 and the method returns false.
        count = (long)result;
        return !(result == UInt64.MaxValue);
    }

    /// <summary>
    /// Function: GeometryExporter_AddMtplData
    /// </summary>
    public static bool AddMtplDataToExporter(string layerName, PathResult pathResult, MtrmToMgeParameters mtrmToMgeParameters, bool processHiddenTriangles, Tolerance triangleSelectionMode, ShapeVisitor callback)
    {
        // Applies the same gcb gate as ProcessMtplData. layerName goes out as UTF-16 because the
        // declaration uses CharSet.Unicode.
        if (pathResult != null && !gcb(pathResult))
        {
            return false;
        }

        return SafeNativeMethods.GeometryExporter_AddMtplData(layerName, mtrmToMgeParameters, processHiddenTriangles,
            triangleSelectionMode, callback);
    }

    /// <summary>
    /// Function: GetCrossSection
    /// </summary>
    public static bool GetCrossSectionCount(int id, ref int resultPointCount, Bounds2D range)
    {
        unsafe
        {
            // Starts from a null pointer so the caller needs no unsafe code. Only resultPointCount
            // reaches the caller, and any pointer written into this local is dropped when the
            // method returns.
            byte* unsafePointer = null;
            return SafeNativeMethods.GetCrossSection(id, ref unsafePointer, ref resultPointCount, range);
        }
    }

    /// <summary>
    /// Function: GetCrossSection
    /// </summary>
    public static unsafe bool GetCrossSection2(int id, ref byte* resultPointer, ref int resultPointCount, Bounds2D range)
    {
        // Returns the raw pointer the native side writes. The wrapper neither reads nor releases
        // the memory behind it; that is left to the caller, who must be in an unsafe context.
        return SafeNativeMethods.GetCrossSection(id, ref resultPointer, ref resultPointCount, range);
    }

    /// <summary>
    /// Function: ViewCrossSection
    /// </summary>
    public static bool ViewCrossSection2(int id, in Point3D offset, ViewParameters viewParameters, float lineWidth)
    {
        // The order changes at this point. The wrapper takes viewParameters before lineWidth,
        // while the native declaration takes lineWidth first.
        return SafeNativeMethods.ViewCrossSection(id, offset, lineWidth, viewParameters);
    }

    /// <summary>
    /// Function: ClearCrossSection
    /// </summary>
    public static bool ClearCrossSection2(int id)
    {
        return SafeNativeMethods.ClearCrossSection(id);
    }

    /// <summary>
    /// Function: ClearAllCrossSections
    /// </summary>
    public static bool ClearAllCrossSections2()
    {
        return SafeNativeMethods.ClearAllCrossSections();
    }

    /// <summary>
    /// Function: GetViewStatistics
    /// </summary>
    public static String GetViewStatistics2()
    {
        const int ARRAY_SIZE = 10000;
        // Capacity is at least 10001 characters (ARRAY_SIZE plus one) and is passed as the length,
        // so the native side knows how far it may write into the buffer.
        StringBuilder result = new StringBuilder(ARRAY_SIZE + 1);
        if (!SafeNativeMethods.GetViewStatistics(result, result.Capacity))
            return String.Empty;
        return result.ToString();
    }

    /// <summary>
    /// Function: CalculateContours
    /// </summary>
    public static bool CalculateContours2(String outputFilePath, Kind2 distancePair, bool oneLevel, double height, bool processHiddenTriangles, PointKey filteringParams, Alignment2 contourCalculateMode, ShapeVisitor callback)
    {
        // Always passes Tolerance.ActiveAndShow as the native selectionMode, so contour
        // calculation through this wrapper never takes a caller-chosen selection mode.
        // outputFilePath goes out as UTF-16.
        return SafeNativeMethods.CalculateContours(outputFilePath, distancePair, oneLevel, height, processHiddenTriangles, Tolerance.ActiveAndShow, filteringParams, contourCalculateMode, callback);
    }

    /// <summary>
    /// Function: CalculateContours_GetDefaults
    /// </summary>
    public static bool CalculateContoursDefaults(Stage2 quality, out double angleMin, out double angleMax, out double minRouteLength, out double minLengthDifference)
    {
        return SafeNativeMethods.CalculateContours_GetDefaults(quality, out angleMin, out angleMax, out minRouteLength, out minLengthDifference);
    }

    /// <summary>
    /// Function: HideOrShowTriangles
    /// </summary>
    public static bool HideOrShowTriangles2(PathResult pathResult, bool hide, Tolerance selectionMode, ShapeVisitor callback)
    {
        // Applies the same gcb gate as the other path-result operations. hide chooses between
        // hiding and showing the triangles picked by selectionMode.
        if (pathResult != null && !gcb(pathResult))
        {
            return false;
        }

        return SafeNativeMethods.HideOrShowTriangles(hide, selectionMode, callback);
    }

    /// <summary>
    /// Function: ColorTriangles
    /// </summary>
    public static bool ColorTriangles2(PathResult pathResult, bool active, Tolerance selectionMode, Color color, ShapeVisitor callback)
    {
        if (pathResult != null && !gcb(pathResult))
        {
            return false;
        }

        // The native signature takes RgbColor, so the System.Drawing.Color is converted at this
        // point; the other arguments pass unchanged.
        return SafeNativeMethods.ColorTriangles(active, selectionMode, new RgbColor(color), callback);
    }

    /// <summary>
    /// Function: RemoveHiddenTriangles
    /// </summary>
    public static bool RemoveHiddenTriangles2(ShapeVisitor callback)
    {
        return SafeNativeMethods.RemoveHiddenTriangles(callback);
    }
    #endregion TriPolygons.dll

    #region Private marshalled wrappers.
    /// <summary>
    /// Suppresses the runtime's unmanaged-code permission stack walk on each call into these
    /// declarations, an effect that applies under .NET Framework code access security.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    private static class SafeNativeMethods
    {
        /// <summary>
        /// Every declaration below loads from this one library name.
        /// </summary>
        private const string WelmedexTriPolygonsDllName = "WelmedexTriPolygon.dll";

        [DllImport(WelmedexTriPolygonsDllName)]
        internal static extern void SetAsMainThread();

        [DllImport(WelmedexTriPolygonsDllName)]
        internal static extern void GetDllVersion(out int majorVersion, out int minorVersion, out int buildNumber);

        /// <summary>
        /// CharSet.Unicode marshals filePath as a UTF-16 string.
        /// </summary>
        [DllImport(WelmedexTriPolygonsDllName, CharSet = CharSet.Unicode)]
        internal static extern int OpenTriPolygonsFile(string filePath);

        /// <summary>
        /// U1 reads the native result as a one-byte boolean instead of the default four-byte Win32
        /// BOOL; the same attribute appears on each bool return below.
        /// </summary>
        [DllImport(WelmedexTriPolygonsDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool CloseTriPolygonsFile(int fileID);

        [DllImport(WelmedexTriPolygonsDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool SelectTriPolygonsFile(int fileID);

        [DllImport(WelmedexTriPolygonsDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool GetTriPolygonsConstants(TriPolygonConstants constants);

        [DllImport(WelmedexTriPolygonsDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool SetViewParameters(ViewParameters viewParameters);

        [DllImport(WelmedexTriPolygonsDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool View(int fileID, Point3D offset, PaletteFlags viewFlags);

        [DllImport(WelmedexTriPolygonsDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool InitializeMatrixes(int fileID, Point3D offset);

        [DllImport(WelmedexTriPolygonsDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern unsafe bool SetSelection(Fill2 selectMode, Point2D* selectionPoints, int selectionPointCount, [MarshalAs(UnmanagedType.U1)] bool inverse, Point3D offset);

        [DllImport(WelmedexTriPolygonsDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool SelectPointFromScreen(Point screenCoord, [MarshalAs(UnmanagedType.U1)]bool viewingHiddenTriangles, Point3D offset, Visibility2 selectPointMethod, ref PickedPoint result);

        [DllImport(WelmedexTriPolygonsDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool SelectPointFromCoords(Point2D coord, [MarshalAs(UnmanagedType.U1)]bool viewingHiddenTriangles, Visibility2 selectPointMethod, ref PickedPoint result);

        [DllImport(WelmedexTriPolygonsDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool CalculateCrossSection(int id, Box2D section, [MarshalAs(UnmanagedType.U1)]bool processHiddenTriangles, ShapeVisitor callback);

        /// <summary>
        /// Both ref parameters are written by the native side: a pointer to the section data and
        /// its count.
        /// </summary>
        [DllImport(WelmedexTriPolygonsDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern unsafe bool GetCrossSection(int id, ref byte* resultPointer, ref int resultPointCount, Bounds2D range);

        [DllImport(WelmedexTriPolygonsDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool ViewCrossSection(int id, Point3D offset, float lineWidth, ViewParameters viewParameters);

        [DllImport(WelmedexTriPolygonsDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool ClearCrossSection(int id);

        [DllImport(WelmedexTriPolygonsDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool ClearAllCrossSections();

        [DllImport(WelmedexTriPolygonsDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern unsafe bool PickHeights(Point3D* coordPoiner, int count, bool processHiddenTriangles, ShapeVisitor callback);

        [DllImport(WelmedexTriPolygonsDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern unsafe bool SetColorRamp(int fieldIndex, WeightedSample* rampColorsPointer, int rampColorCount);

        /// <summary>
        /// length carries the StringBuilder capacity, and the marshaller copies the native text
        /// back into the builder after the call.
        /// </summary>
        [DllImport(WelmedexTriPolygonsDllName, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool GetViewStatistics(StringBuilder text, int length);

        [DllImport(WelmedexTriPolygonsDllName, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool CalculateContours(String outputFilePath, Kind2 distancePair, [MarshalAs(UnmanagedType.U1)]bool oneLevel, Double height, [MarshalAs(UnmanagedType.U1)]bool processHiddenTriangles, Tolerance selectionMode, PointKey filteringParams, Alignment2 contourCalculateMode, ShapeVisitor callback);

        [DllImport(WelmedexTriPolygonsDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool CalculateContours_GetDefaults(Stage2 quality, out double angleMin, out double angleMax, out double minRouteLength, out double minLengthDifference);

        [DllImport(WelmedexTriPolygonsDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool HideOrShowTriangles([MarshalAs(UnmanagedType.U1)]bool hide, Tolerance selectionMode, ShapeVisitor callback);

        [DllImport(WelmedexTriPolygonsDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool ColorTriangles([MarshalAs(UnmanagedType.U1)]bool active, Tolerance selectionMode, RgbColor color, ShapeVisitor callback);

        [DllImport(WelmedexTriPolygonsDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern unsafe bool ApplyRememberedBlocksByRegion(int fileID, Point2D* coordPoiner, int coordCount);

        [DllImport(WelmedexTriPolygonsDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool RemoveHiddenTriangles(ShapeVisitor callback);

        [DllImport(WelmedexTriPolygonsDllName, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool GeometryExporter_AddMtplData(string layerName, MtrmToMgeParameters mtrmToMgeParameters, [MarshalAs(UnmanagedType.U1)]bool processHiddenTriangles, Tolerance triangleSelectionMode, ShapeVisitor callback);

        [DllImport(WelmedexTriPolygonsDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool CallbackMtplData(DrawingCallbacks.DrawTextCallback meshCallback, DrawingCallbacks.DrawLineCallback removedPointsCallback, MtrmToMgeParameters mtrmToMgeParameters, [MarshalAs(UnmanagedType.U1)]bool processHiddenTriangles, Tolerance triangleSelectionMode, ShapeVisitor callback);

        /// <summary>
        /// Has no return marshalling attribute because the result is an unsigned 64-bit integer
        /// rather than a bool.
        /// </summary>
        [DllImport(WelmedexTriPolygonsDllName)]
        internal static extern UInt64 CalculatePointCount([MarshalAs(UnmanagedType.U1)]bool includeHiddenTriangles);

        [DllImport(WelmedexTriPolygonsDllName, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool SetLanguage(string name);
    }
    #endregion Private marshalled wrappers.

    /// <summary>
    /// The only public entry to the native SetLanguage. It sits outside the TriPolygons.dll region
    /// and forwards name unchanged as UTF-16.
    /// </summary>
    public static bool SetLanguage2(string name)
    {
        return SafeNativeMethods.SetLanguage(name);
    }
}

/// <summary>
/// Sequential layout makes the runtime marshal the five private fields in declaration order. Their
/// order and types must therefore match the native structure, and adding, removing or reordering
/// them changes what native code sees.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public class TriPolygonConstants
{
    private long m_lCountOfElem;
    private long m_nCountOfPoints;
    private Point3D m_pntMinCoord;
    private Point3D m_pntMaxCoord;
    private byte m_bFlags;

    /// <summary>
    /// Exposes m_lCountOfElem under the name TriangleCount. Like every setter in this class it is
    /// internal, so code outside this assembly can only read the values.
    /// </summary>
    public long TriangleCount
    {
        get
        {
            return m_lCountOfElem;
        }
        internal set
        {
            m_lCountOfElem = value;
        }
    }

    public long PointCount
    {
        get
        {
            return m_nCountOfPoints;
        }
        internal set
        {
            m_nCountOfPoints = value;
        }
    }

    public Point3D MinCorner
    {
        get
        {
            return m_pntMinCoord;
        }
        internal set
        {
            m_pntMinCoord = value;
        }
    }

    public Point3D MaxCorner
    {
        get
        {
            return m_pntMaxCoord;
        }
        internal set
        {
            m_pntMaxCoord = value;
        }
    }

    public byte Flags
    {
        get
        {
            return m_bFlags;
        }
        internal set
        {
            m_bFlags = value;
        }
    }
}

/// <summary>
/// The picked point structure.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct PickedPoint
{
    /// <summary>
    /// The intersection point.
    /// </summary>
    private Point3D coord;

    /// <summary>
    /// Pack = 1 removes padding, so color follows coord directly and triangleID follows color,
    /// matching a byte-packed native layout.
    /// </summary>
    private RgbColor color;

    /// <summary>
    /// Readonly with no property, but it stays in the layout so the struct's size and the offsets
    /// of the other fields match what the native side writes.
    /// </summary>
    private readonly Fingerprint triangleID;

    /// <summary>
    /// Property: Position
    ///
    /// The intersection point.
    /// </summary>
    public Point3D Position
    {
        get
        {
            return coord;
        }
        set
        {
            coord = value;
        }
    }

    public Color Color
    {
        get
        {
            // Converts on every read. A Color assigned through the setter is stored as a new
            // RgbColor, so reading it back goes through that conversion.
            return color.ToColor();
        }
        set
        {
            color = new RgbColor(value);
        }
    }
}

/// <summary>
/// A byte-packed sequential class with no getters, filled only through its constructor. Once built,
/// its six fields are read only by the native calls it is passed to.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public class MtrmToMgeParameters
{
    private RgbColor activeTriangleColor;
    private RgbColor hiddenTriangleColor;
    private Weight2 divisionProjection;
    private Bool8 simplification;
    private Range geom3DLayerType;
    private Rotation2 divideParams;

    public MtrmToMgeParameters(Color activeColor, Color hiddenColor, Weight2 divisionProjection, Bool8 simplification, Range geom3DLayerType, Rotation2 divideParams)
    {
        // Both colors are converted to RgbColor when the object is built, since the native layout
        // stores RgbColor.
        activeTriangleColor = new RgbColor(activeColor);
        hiddenTriangleColor = new RgbColor(hiddenColor);
        this.divisionProjection = divisionProjection;
        this.simplification = simplification;
        this.geom3DLayerType = geom3DLayerType;
        this.divideParams = divideParams;
    }
}

/// <summary>
/// Sequential layout without Pack, so default alignment padding applies, and field order must match
/// the native view parameters structure.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public class ViewParameters
{
    private Weight2 viewFacing;

    private readonly Bool8 projMatrix;

    private readonly Range viewMatrix;

    private RgbColor m_Ambient;

    private readonly RgbColor m_Diffuse;

    private readonly Rotation2 triangleLighting;

    /// <summary>
    /// Marshals depthTest as a one-byte signed integer instead of the default four-byte BOOL.
    /// </summary>
    [MarshalAs(UnmanagedType.I1)]
    private readonly bool depthTest;

    public ViewParameters(Weight2 viewFacing, Bool8 projectionMatrix, Range viewMatrix, Color ambient,
        Color diffuse, Rotation2 primitiveLighting, bool depthTest)
    {
        this.viewFacing = viewFacing;
        this.projMatrix = projectionMatrix;
        this.viewMatrix = viewMatrix;
        this.m_Ambient = new RgbColor(ambient);
        this.m_Diffuse = new RgbColor(diffuse);
        this.triangleLighting = primitiveLighting;
        this.depthTest = depthTest;
    }

    public ViewParameters(ViewParameters source)
    {
        // Assigns each of the seven fields from source, including the readonly ones that no
        // property exposes.
        this.viewFacing = source.viewFacing;
        this.projMatrix = source.projMatrix;
        this.viewMatrix = source.viewMatrix;
        this.m_Ambient = source.m_Ambient;
        this.m_Diffuse = source.m_Diffuse;
        this.triangleLighting = source.triangleLighting;
        this.depthTest = source.depthTest;
    }

    /// <summary>
    /// Reads and writes viewFacing, the only field besides the ambient color that can change after
    /// construction.
    /// </summary>
    public Weight2 DisplayMode
    {
        get
        {
            return viewFacing;
        }
        set
        {
            viewFacing = value;
        }
    }

    /// <summary>
    /// Maps to the ambient color field m_Ambient. The diffuse color has no accessor and keeps its
    /// constructor value.
    /// </summary>
    public Color FirstColor
    {
        get
        {
            return m_Ambient.ToColor();
        }
        set
        {
            m_Ambient = new RgbColor(value);
        }
    }
}

/*
 * Wraps the native contours library for opening, selecting and closing contour files, setting view
 * parameters, rendering, reading statistics, counting and sampling points, and adding contour
 * layers to the geometry exporter. Files are identified by plain int IDs. Apart from its public
 * setter, CurrentFileId changes only in SelectFile, and only after the native selection succeeds;
 * OpenFile and CloseFile leave it untouched. Alongside the native calls, StepTable drives managed
 * grid math: GetGridLevels lists the levels inside a range, and ClassifyValue marks a value as
 * emphasized, regular or neither.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using CyraVio;

using System.Resources;

public static partial class MctrContours
{
    /// <summary>
    /// Item1 is the regular step, used for grid spacing and by GetMajorStep; Item2 is the divisor
    /// ClassifyValue uses to find emphasized values. For Step0_2, Item2 is 1, so every whole number
    /// counts as emphasized. For Step0_5, Item2 is 0, so value / 0 is infinite or NaN, the
    /// emphasized test fails, and multiples of 0.5 fall through to Regular. A Kind2 missing from
    /// the table makes any lookup throw KeyNotFoundException.
    /// </summary>
    static readonly Dictionary<Kind2, Tuple<double, double>> StepTable = new Dictionary<Kind2, Tuple<double, double>>
    {
		{Kind2.Step0_2, new Tuple<double, double>(0.2,1)						},	//0.2
		{Kind2.Step0_5, new Tuple<double, double>(0.5,  0)						},	//0.5
		{Kind2.Step1, new Tuple<double, double>(      1,   5)				},	//1
		{Kind2.Step2, new Tuple<double, double>(      2,  10)				},	//2
		{Kind2.Step5, new Tuple<double, double>(      5,  25)				},	//5
		{Kind2.Step10, new Tuple<double, double>(     10,  50)				},	//10
		{Kind2.Step20, new Tuple<double, double>(     20, 100)				},	//20
		{Kind2.Step50, new Tuple<double, double>(     50, 200)				},	//50
		{Kind2.Step100, new Tuple<double, double>(    100, 500)				},	//100
	};

    /// <summary>
    /// Sentinel meaning that no file has been selected.
    /// </summary>
    public const int InvalidFileId = -1;

    static int currentFileId = InvalidFileId;

    /// <summary>
    /// The setter stores an ID without telling the native library, so the two can disagree; only
    /// SelectFile updates both together.
    /// </summary>
    public static int CurrentFileId
    {
        get { return currentFileId; }
        set { currentFileId = value; }
    }

    [SuppressUnmanagedCodeSecurity]
    static class SafeNativeMethods
    {
        const string WelmedexContoursDllName = "WelmedexContours.dll";
        #region Exported Methods

        [DllImport(WelmedexContoursDllName)]
        internal extern static void SetAsMainThread();

        [DllImport(WelmedexContoursDllName)]
        internal extern static void GetDllVersion(out int majorVersion, out int minorVersion, out int buildNumber, out int fileVersion);
        [DllImport(WelmedexContoursDllName, CharSet = CharSet.Unicode)]
        internal extern static int OpenMctrFile(string filePath);
        [DllImport(WelmedexContoursDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal extern static bool CloseMctrFile(int mctrFileID);
        [DllImport(WelmedexContoursDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal extern static bool SelectMctrFile(int mctrFileID);

        [DllImport(WelmedexContoursDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal extern static bool GetMctrConstants(MrasHeader constants);

        [DllImport(WelmedexContoursDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal extern static bool SetViewParameters(ContourStyle mctrViewParameters, NativeRecord viewParametersCommon);
        [DllImport(WelmedexContoursDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal extern static bool View(int mctrFileID, Point3D offset, Point3D pointOfView, PaletteFlags viewFlags);
        [DllImport(WelmedexContoursDllName)]
        internal extern static void SetViewTestParameters(SectionMarker viewTestParameters);
        [DllImport(WelmedexContoursDllName)]
        internal extern static void ViewerRemoveRedundantData();
        [DllImport(WelmedexContoursDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        unsafe internal extern static bool ApplyRememberedBlocksByRegion(int mctrFileID, Point2D* coordPoiner, int coordCount);

        [DllImport(WelmedexContoursDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        unsafe internal extern static bool GetContours(int* levelIndexPtr, int levelIndexCount, Join splineType, ContourCallback contourExportCallback, ShapeVisitor callback);
        /// <summary>
        /// The inverse argument has no MarshalAs attribute, so it is passed as the default
        /// four-byte BOOL, unlike the one-byte boolean returns in this class.
        /// </summary>
        [DllImport(WelmedexContoursDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        unsafe internal extern static bool SetSelection(Fill2 selectMode, Point2D* selectionPoints, int selectionPointCount, bool inverse);
        [DllImport(WelmedexContoursDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        static internal extern bool CallbackMctrData(DrawingCallbacks.DrawSymbolCallback linesCallback, RgbColor colorBase, RgbColor colorExtra, float widthBase, float widthExtra, Join splineType, Stroke quality, Switch modelTreeFolders, ShapeVisitor callback);

        [DllImport(WelmedexContoursDllName, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal extern static bool GetViewStatistics(StringBuilder text, int length);

        [DllImport(WelmedexContoursDllName)]
        internal extern static ulong CalculatePointCountInLevel(int zoomLevel);

        [DllImport(WelmedexContoursDllName)]
        unsafe internal extern static bool CalculateCrossedPoints(Box2D segments, ref Point3D* crossedPointPointer, ref int crossedPointCount, ShapeVisitor callback);
        [DllImport(WelmedexContoursDllName)]
        unsafe internal extern static void GetViewFlagsCrossedPoints(int mctrFileID, Point3D* crossedPointPointer, int crossedPointCount, byte* resultFlags);

        [DllImport(WelmedexContoursDllName, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.U1)]
        static internal extern bool GeometryExporter_AddMctrData(string mctrLayerName, RgbColor colorBase, RgbColor colorExtra, float widthBase, float widthExtra, Join splineType, int zoomLevel, Switch modelTreeFolders, ShapeVisitor callback);
        [DllImport(WelmedexContoursDllName, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal extern static bool SetLanguage(string name);
        #endregion
    }

    /// <summary>
    /// Native code calls this with a pointer to pointCount points and an integer z; a delegate
    /// handed to native code must stay referenced for as long as native code may call it.
    /// </summary>
    unsafe public delegate void ContourCallback(Point2D* points, int pointCount, int z);

    #region C# helpers

    public static void InitializeThread()
    {
        SafeNativeMethods.SetAsMainThread();
    }

    public static void ReadDllVersion(out int majorVersion, out int minorVersion, out int buildNumber, out int fileVersion)
    {
        SafeNativeMethods.GetDllVersion(out majorVersion, out minorVersion, out buildNumber, out fileVersion);
    }

    /// <summary>
    /// Returns the native file ID without selecting it; CurrentFileId does not change until
    /// SelectFile succeeds.
    /// </summary>
    public static int OpenFile(string filePath)
    {
        return SafeNativeMethods.OpenMctrFile(filePath);
    }

    /// <summary>
    /// CurrentFileId is not reset here, so after the selected file is closed it still holds the
    /// closed ID.
    /// </summary>
    public static bool CloseFile(int mctrFileID)
    {
        return SafeNativeMethods.CloseMctrFile(mctrFileID);
    }
    public static bool SelectFile(int mctrFileID)
    {

        // A failed native selection leaves CurrentFileId holding the previous ID.
        if (SafeNativeMethods.SelectMctrFile(mctrFileID))
        {
            CurrentFileId = mctrFileID;
            return true;
        }
        return false;
    }

    public static void ReadConstants(MrasHeader constants)
    {
        SafeNativeMethods.GetMctrConstants(constants);
    }
    public static bool ApplyViewParameters(ContourStyle viewParameters, NativeRecord viewParametersCommon)
    {
        return SafeNativeMethods.SetViewParameters(viewParameters, viewParametersCommon);
    }
    public static bool RenderView(int mctrFileID, in Point3D offset, in Point3D pointOfView, PaletteFlags viewFlags)
    {
        return SafeNativeMethods.View(mctrFileID, offset, pointOfView, viewFlags);
    }



    public static void SetTestParameters(SectionMarker viewTestParameters)
    {
        SafeNativeMethods.SetViewTestParameters(viewTestParameters);
    }
    public static void RemoveRedundantData()
    {
        SafeNativeMethods.ViewerRemoveRedundantData();
    }
    public static string GetStatistics()
    {
        // The buffer's capacity of 10001 characters is passed as the length limit; on a false
        // return the method gives an empty string, not partial text.
        var sb = new StringBuilder(10001);
        if (!SafeNativeMethods.GetViewStatistics(sb, sb.Capacity))
        {
            return string.Empty;
        }
        return sb.ToString();
    }

    public static bool TryGetPointCount(PathResult path, int zoomLevel, out long pointCount)
    {
        // A null path skips the hio check; for a non-null path the count is fetched only when
        // hio(path) is true, and otherwise pointCount is 0 and the result is false.
        if (path == null || hio(path))
        {
            var count = SafeNativeMethods.CalculatePointCountInLevel(zoomLevel);
            // Native code signals failure with ulong.MaxValue, which the default unchecked cast
            // turns into -1; a failed call therefore leaves pointCount at -1 and returns false.
            pointCount = (long)count;
            return count != ulong.MaxValue;
        }
        pointCount = 0;
        return false;
    }

    public static Point3D[] GetCrossedPoints(Point2D leftBottom, Point2D rightTop, ShapeVisitor callback)
    {
        var result = new List<Point3D>();
        unsafe
        {
            Point3D* pointsPointer = null;
            int pointCount = 0;
            // The box is built from the two corners; if the native call fails, nothing is copied
            // and an empty array is returned.
            if (SafeNativeMethods.CalculateCrossedPoints(new Box2D(ref leftBottom, ref rightTop), ref pointsPointer, ref pointCount, callback))
            {
                for (var i = 0; i < pointCount; i++)
                {
                    result.Add(pointsPointer[i]);
                }
            }
        }

        return result.ToArray();
    }

    #endregion

    #region C++ helpers

    public static bool AddContourLayer(PathResult path, string layerName, System.Drawing.Color color, System.Drawing.Color secondaryColor, float widthBase, float widthExtra, Join splineType, int zoomLevel, Switch modelTreeFolders, ShapeVisitor callback)
    {
        // This is the same gate as in TryGetPointCount: a non-null path that fails hio returns
        // false without reaching native code, while a null path goes straight through.
        if (path != null && !hio(path))
        {
            return false;
        }
        return SafeNativeMethods.GeometryExporter_AddMctrData(layerName, new RgbColor(color), new RgbColor(secondaryColor), widthBase, widthExtra, splineType, zoomLevel, modelTreeFolders, callback);
    }

    #endregion
    public static bool ChangeLanguage(string name)
    {
        return SafeNativeMethods.SetLanguage(name);
    }
    public static double GetMajorStep(Kind2 kind)
    {
        return StepTable[kind].Item1;
    }
    public static double[] GetGridLevels(Kind2 kind, Range range, bool inRadioLevel)
    {
        var levels = new LinkedList<double>();
        // When inRadioLevel is set, kind and range are ignored and the only level is 0.
        if (inRadioLevel)
        {
            levels.AddLast(0);
        }
        else
        {
            var step = StepTable[kind].Item1;
            // The int cast truncates toward zero, so each bound is padded by one extra step and
            // the results are then filtered. For Step5 and a range from 3 to 17, left is 0 - 5 =
            // -5 and top is 15 + 5 = 20. The loop visits -5, 0, 5, 10, 15 and 20, and keeps those
            // range.Contains accepts, such as 5, 10 and 15.
            var left = (int)(range.Min / step) * step - step;
            var top = (int)(range.Max / step) * step + step;
            var point = left;
            while (point <= top)
            {
                if (range.Contains(point))
                {
                    levels.AddLast(point);
                }
                // Each level comes from repeated addition, so fractional steps such as 0.2 can
                // carry a small floating-point error.
                point += step;
            }
        }
        return levels.ToArray();
    }


    public static Mode2D ClassifyValue(double value, Kind2 kind)
    {
        var stepRatio = value / StepTable[kind].Item1;
        var extraRatio = value / StepTable[kind].Item2;
        // The emphasized test runs first, so a value on both grids is Emphasized; the 1e-7
        // tolerance on each ratio absorbs floating-point error. For Step10, 100 gives a ratio of 2
        // and is Emphasized, 30 gives 0.6 and then 3 and is Regular, and 35 is None.
        if (Math.Abs(Math.Round(extraRatio) - extraRatio) < 0.0000001)
        {
            return Mode2D.Emphasized;
        }
        if (Math.Abs(Math.Round(stepRatio) - stepRatio) < 0.0000001)
        {
            return Mode2D.Regular;
        }
        return Mode2D.None;
    }
}

/*
 * Wraps a native triangulated-mesh library behind static methods: export, mesh building, file
 * handling, viewing, selection, cross sections and contours. The nested SafeNativeMethods class
 * holds the P/Invoke entry points, and the public methods forward to them. Many wrappers first
 * call CheckPath when a path is given and return a failure value without touching the library if
 * it fails. Export and mesh-building are multi-step: a reset call, then setter calls that leave
 * settings in the library, then one run call that uses them. The call order matters. CurrentFileId
 * tracks the file last selected through SelectMeshFile, and CloseMeshFile clears it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using CyraVio;

public static partial class TriMeshApi
{
    /// <summary>
    /// Holds the id of the selected mesh file, or -1 when there is none, the same value as
    /// NoFileId. SelectMeshFile sets it only after the library accepts the id. CloseMeshFile resets
    /// it when the current file is closed.
    /// </summary>
    private static int currentFileId = -1;
    /// <summary>
    /// This attribute skips the runtime's security stack walk on each transition into native code,
    /// so every call declared in this class avoids that check.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    private static class SafeNativeMethods
    {
        /// <summary>
        /// Every import in this class binds to this library name. The loader resolves it the first
        /// time any of these methods is called, not when the class is loaded.
        /// </summary>
        private const string WelmedexTriMeshDllName = "WelmedexTriMesh.dll";
        [DllImport(WelmedexTriMeshDllName)]
        internal static extern void SetAsMainThread();
        [DllImport(WelmedexTriMeshDllName)]
        internal static extern void GetDllVersion(out int majorVersion, out int minorVersion, out int buildNumber);
        /// <summary>
        /// MarshalAs I1 makes the marshaler read a one-byte bool. Without it, the default bool
        /// marshaling reads a four-byte value.
        /// </summary>
        [DllImport(WelmedexTriMeshDllName)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool IsDataCorrect();


        /// <summary>
        /// CharSet.Unicode passes strings as UTF-16. The fileNamesString argument is the single
        /// string built by JoinFileNames, not a list.
        /// </summary>
        [DllImport(WelmedexTriMeshDllName, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool MakeTriMeshFile(string fileNamesString, string outputFileName, double maxLength, ShapeVisitor callback);
        /// <summary>
        /// The MakeTriMeshFile_ calls store settings inside the library for the next
        /// MakeTriMeshFile call. ConvertToTriMeshFile sets them just before the run and clears them
        /// in its finally block.
        /// </summary>
        [DllImport(WelmedexTriMeshDllName)]
        internal static extern void MakeTriMeshFile_ClearDataTypes();
        [DllImport(WelmedexTriMeshDllName, CharSet = CharSet.Unicode)]
        internal static extern void MakeTriMeshFile_AddDataType(string name, Snap2 addFieldType);
        [DllImport(WelmedexTriMeshDllName)]
        internal static extern void MakeTriMeshFile_SetTxtReader(ItemRange txtReader);
        [DllImport(WelmedexTriMeshDllName)]
        internal static extern void MakeTriMeshFile_SetActivePointQualifier(RenderFlags activePointQualifier);
        [DllImport(WelmedexTriMeshDllName)]
        internal static extern void MakeTriMeshFile_SetBlockConversionParameters(SurfaceStyle blockConversionParameters);
        [DllImport(WelmedexTriMeshDllName)]
        internal static extern void MakeTriMeshFile_SetTransformMatrix(MatrixBuffer transformMatrix);
        [DllImport(WelmedexTriMeshDllName)]
        internal static extern void MakeTriMeshFile_SetViewMatrix(MatrixBuffer viewMatrix);
        [DllImport(WelmedexTriMeshDllName)]
        internal static extern void MakeTriMeshFile_ResetParameters();

        /// <summary>
        /// Returns the id that the other file-based calls take. Opening does not select the file or
        /// change CurrentFileId.
        /// </summary>
        [DllImport(WelmedexTriMeshDllName, CharSet = CharSet.Unicode)]
        internal static extern int OpenTriMeshFile(string filePath);
        [DllImport(WelmedexTriMeshDllName)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool CloseTriMeshFile(int fileID);
        [DllImport(WelmedexTriMeshDllName)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool SelectTriMeshFile(int fileID);
        [DllImport(WelmedexTriMeshDllName)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool GetTriMeshConstants(FrameData constants);
        [DllImport(WelmedexTriMeshDllName)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool GetTriMeshMatrix(ref MatrixBuffer matrix);
        [DllImport(WelmedexTriMeshDllName)]
        internal static extern int GetAddFieldCount();
        [DllImport(WelmedexTriMeshDllName)]
        internal static extern int GetAddFieldNameLength(int addFieldIndex);
        /// <summary>
        /// The library writes the name into the StringBuilder. The length argument is the buffer
        /// capacity the caller allocated.
        /// </summary>
        [DllImport(WelmedexTriMeshDllName, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool GetAddFieldName(int addFieldIndex, StringBuilder name, int length);
        /// <summary>
        /// The two Range arguments are filled by the library, and GetAddFields stores them as
        /// given. isConstant is a one-byte out bool.
        /// </summary>
        [DllImport(WelmedexTriMeshDllName)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool GetAddFieldParameters(int addFieldIndex, out Snap2 addFieldType, out Edge2 colorRampType, Range abcoluteRange, Range ffferRange, [MarshalAs(UnmanagedType.I1)] out bool isConstant);
        [DllImport(WelmedexTriMeshDllName)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool SetTriMeshViewParameters(BorderStyle2 meshViewParameters, RenderItem viewParameters);
        [DllImport(WelmedexTriMeshDllName)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool View(int fileID, Point3D offset, Point3D pointOfView, PaletteFlags viewFlags);
        [DllImport(WelmedexTriMeshDllName)]
        internal static extern void SetViewTestParameters(SectionMarker viewTestParameters);
        [DllImport(WelmedexTriMeshDllName)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool InitializeMatrixes(int fileID, Point3D offset);
        [DllImport(WelmedexTriMeshDllName)]
        internal static extern void SetViewerBufferSize(long bytes);
        [DllImport(WelmedexTriMeshDllName)]
        internal static extern void ViewerRemoveRedundantData();


        /// <summary>
        /// selectionPoints must point to selectionPointCount Point2D values, and that memory must
        /// stay pinned until the call returns.
        /// </summary>
        [DllImport(WelmedexTriMeshDllName)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal unsafe static extern bool SetSelection(Fill2 selectMode, Point2D* selectionPoints, int selectionPointCount, [MarshalAs(UnmanagedType.I1)] bool inverse, Point3D offset);
        [DllImport(WelmedexTriMeshDllName)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool RemoveOrRetrievePoints(Region2 excludePointsMode, ShapeVisitor callback);
        [DllImport(WelmedexTriMeshDllName)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool RemoveOrRetrievePointFromScreen(Point screenCoord, Region2 rejectPointsMode, Point3D offset, ShapeVisitor callback);
        [DllImport(WelmedexTriMeshDllName)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool HideOrShowTriangles(bool hide, Layout selectionMode, ShapeVisitor callback);
        [DllImport(WelmedexTriMeshDllName)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool FilterConvex(double maxAngle, int maxDepth, Options targetDirections, ShapeVisitor callback);
        [DllImport(WelmedexTriMeshDllName)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal unsafe static extern bool ApplyRememberedBlocksByRegion(int fileID, Point2D* coordPoiner, int coordCount);
        [DllImport(WelmedexTriMeshDllName)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool SelectPointFromScreen(Point screenCoord, 
                                                   [MarshalAs(UnmanagedType.I1)] bool viewingHiddenTriangles, Point3D offset, Access selectPointMethod,
                                                   ref ItemState2 result);
        [DllImport(WelmedexTriMeshDllName)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool SelectPointFromCoords(Point2D coord,
                                                   [MarshalAs(UnmanagedType.I1)] bool viewingHiddenTriangles, Access selectPointMethod,
                                                   ref ItemState2 result);
        [DllImport(WelmedexTriMeshDllName)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool CalculateCrossSection(int id, Box2D section, ShapeVisitor callback);
        /// <summary>
        /// resultPointer is passed by reference so the library can return a buffer address as well
        /// as the point count.
        /// </summary>
        [DllImport(WelmedexTriMeshDllName)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal unsafe static extern bool GetCrossSection(int id, ref byte* resultPointer,
                                                   ref int resultPointCount, Bounds2D range);
        [DllImport(WelmedexTriMeshDllName)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool ViewCrossSection(int id, Point3D offset, float lineWidth, BorderStyle2 meshViewParameters, RenderItem triMeshViewParameters);
        [DllImport(WelmedexTriMeshDllName)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool ClearCrossSection(int id);
        [DllImport(WelmedexTriMeshDllName)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool ClearAllCrossSections();
        /// <summary>
        /// coordPoiner must address count Point3D values that stay fixed for the duration of the
        /// call.
        /// </summary>
        [DllImport(WelmedexTriMeshDllName)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal unsafe static extern bool PickHeights(Point3D* coordPoiner, int count,
                                               bool processHiddenTriangles, ShapeVisitor callback);

        [DllImport(WelmedexTriMeshDllName, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool CheckBlocksInRange(StringBuilder text, int length, ShapeVisitor callback);

        /// <summary>
        /// rampColorsPointer must address rampColorCount WeightedSample entries for the field at
        /// fieldIndex.
        /// </summary>
        [DllImport(WelmedexTriMeshDllName)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal unsafe static extern bool SetColorRamp(int fieldIndex, WeightedSample* rampColorsPointer, int rampColorCount);


        [DllImport(WelmedexTriMeshDllName, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool GetViewStatistics(StringBuilder text, int length);


        /// <summary>
        /// CalculateContourLines always passes Layout.All as selectionMode.
        /// </summary>
        [DllImport(WelmedexTriMeshDllName, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool CalculateContours(string outputFilePath, Kind2 distancePair, [MarshalAs(UnmanagedType.I1)] bool oneLevel, double height, [MarshalAs(UnmanagedType.I1)] bool processHiddenTriangles, 
            Layout selectionMode, PointKey filteringParams, Alignment2 contourCalculateMode, ShapeVisitor callback);
        [DllImport(WelmedexTriMeshDllName)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool CalculateContours_GetDefaults(Stage2 quality, out double angleMin, out double angleMax, out double minRouteLength, out double minLengthDifference);


        /// <summary>
        /// ExportData and ExportDataFromXyList use whatever the ExportData_ setters last stored.
        /// The public export methods reset those settings first and then set them again.
        /// </summary>
        [DllImport(WelmedexTriMeshDllName)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool ExportData([MarshalAs(UnmanagedType.I1)] bool exportActivePoints, [MarshalAs(UnmanagedType.I1)] bool exportRemovedPoints, ShapeVisitor callback);
        [DllImport(WelmedexTriMeshDllName, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool ExportDataFromXyList(string xyCoordFilePath, ShapeVisitor callback);
        [DllImport(WelmedexTriMeshDllName)]
        internal static extern void ExportData_ClearDataTypes();
        [DllImport(WelmedexTriMeshDllName, CharSet = CharSet.Unicode)]
        internal static extern void ExportData_AddDataType(string name, Snap2 dataType);
        [DllImport(WelmedexTriMeshDllName, CharSet = CharSet.Unicode)]
        internal static extern void ExportData_SetExportBlocks(string fileNames, string selectionBlocks, int count);
        [DllImport(WelmedexTriMeshDllName, CharSet = CharSet.Unicode)]
        internal static extern void ExportData_SetOutputFileName(string fileName);
        [DllImport(WelmedexTriMeshDllName)]
        internal static extern void ExportData_SetTxtReader(ItemRange txtReader);
        [DllImport(WelmedexTriMeshDllName)]
        internal static extern void ExportData_SetTransformMatrix(MatrixBuffer transformMatrix);
        /// <summary>
        /// The marshaler keeps a delegate alive only for the length of the call. If the library
        /// keeps this function pointer until a later export, the caller must hold a reference to
        /// the delegate until then.
        /// </summary>
        [DllImport(WelmedexTriMeshDllName)]
        internal static extern void ExportData_SetTransformFunction(PointPredicate transformFunction);
        [DllImport(WelmedexTriMeshDllName)]
        internal static extern void ExportData_SetLasProperties(ElementPlacement lasProperties);
        [DllImport(WelmedexTriMeshDllName)]
        internal static extern void ExportData_ResetParameters();

        [DllImport(WelmedexTriMeshDllName)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool CallbackMtrmData(DrawingCallbacks.DrawTextCallback meshCallback, DrawingCallbacks.DrawLineCallback removedPointsCallback, ThemeConfig mtrmToMgeParameters, int zoomLevel, int textureZoomLevel, ShapeVisitor callback);
        [DllImport(WelmedexTriMeshDllName, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool Compare(int fileID1, int fileID2, string outputFilePath, ShapeVisitor callback);
        /// <summary>
        /// TryGetPointCount treats the ulong.MaxValue return as failure.
        /// </summary>
        [DllImport(WelmedexTriMeshDllName)]
        internal static extern ulong CalculatePointCountInLevel(int zoomLevel, Scope dataType);

        [DllImport(WelmedexTriMeshDllName, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool GeometryExporter_AddMtrmData(
            string layerName, ThemeConfig mtrmToMgeParameters, int zoomLevel,
            int textureZoomLevel, ShapeVisitor callback);

        [DllImport(WelmedexTriMeshDllName, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool SetLanguage(string name);

        [DllImport(WelmedexTriMeshDllName, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal unsafe static extern bool CalculateSlicedAreaVolume(
            string tempFilePath, string header, double* heights,
            int heightCount, double adjust, double waterLevel, int outputType, ShapeVisitor callback);
    }


    /// <summary>
    /// Public form of the "no file" id. SelectMeshFile refuses this value, and CloseMeshFile writes
    /// it into CurrentFileId.
    /// </summary>
    public const int NoFileId = -1;
    /// <summary>
    /// Runs a point export. The order is: check the path, reset the export settings, set the output
    /// file, set the data types, set the LAS properties, then run. The reset goes first so that
    /// blocks, transforms or types from an earlier export are not carried into this one.
    /// </summary>
    public static bool ExportPointData(string outputFileName, PathResult path, bool exportActivePoints, bool exportRemovedPoints, ItemSet dataTypes, ElementPlacement lasProperties, ShapeVisitor callback)
    {
        // A null path skips the check entirely. Only a non-null path that CheckPath rejects stops
        // the export, and then the method returns false without any native call.
        if (path != null && !CheckPath(path))
        {
            return false;
        }

        TriMeshApi.SafeNativeMethods.ExportData_ResetParameters();
        TriMeshApi.SafeNativeMethods.ExportData_SetOutputFileName(outputFileName);
        SetExportDataTypes(dataTypes);
        SafeNativeMethods.ExportData_SetLasProperties(lasProperties);
        return TriMeshApi.SafeNativeMethods.ExportData(exportActivePoints, exportRemovedPoints, callback);
    }

    /// <summary>
    /// Uses the same setup sequence as ExportPointData, but the last call reads coordinates from
    /// xyCoordFilePath instead of exporting active or removed points.
    /// </summary>
    public static bool ExportXyList(string outputFileName, PathResult path, string xyCoordFilePath, ItemSet dataTypes, ElementPlacement lasProperties, ShapeVisitor callback)
    {
        if (path != null && !CheckPath(path))
        {
            return false;
        }

        TriMeshApi.SafeNativeMethods.ExportData_ResetParameters();
        TriMeshApi.SafeNativeMethods.ExportData_SetOutputFileName(outputFileName);
        SetExportDataTypes(dataTypes);
        SafeNativeMethods.ExportData_SetLasProperties(lasProperties);
        return TriMeshApi.SafeNativeMethods.ExportDataFromXyList(xyCoordFilePath, callback);
    }

    /// <summary>
    /// Exports only the blocks in the group. There is no path check, and no output file name is set
    /// after the reset. blocks must not be null, because SetExportBlocks reads its Entries without
    /// checking.
    /// </summary>
    public static bool ExportSelectedBlocks(bool exportActivePoints, bool exportRemovedPoints, ItemGroup blocks, ItemSet dataTypes, ElementPlacement lasProperties, ShapeVisitor callback)
    {
        TriMeshApi.SafeNativeMethods.ExportData_ResetParameters();
        SetExportBlocks(blocks);
        SetExportDataTypes(dataTypes);
        SafeNativeMethods.ExportData_SetLasProperties(lasProperties);
        return TriMeshApi.SafeNativeMethods.ExportData(exportActivePoints, exportRemovedPoints, callback);
    }

    /// <summary>
    /// A null dataTypes returns early and leaves the reader and type list as the preceding reset
    /// left them. Otherwise the list is cleared before the types are added, so each call builds it
    /// from scratch in Items order.
    /// </summary>
    private static void SetExportDataTypes(ItemSet dataTypes)
    {
        if (dataTypes == null) return;
        ItemRange txtReader = dataTypes.Range;
        SafeNativeMethods.ExportData_SetTxtReader(txtReader);
        SafeNativeMethods.ExportData_ClearDataTypes();
        foreach (ItemDefinition field in dataTypes.Items)
        {
            TriMeshApi.SafeNativeMethods.ExportData_AddDataType(field.Label, field.Kind);
        }
    }

    /// <summary>
    /// Builds one flat string for the library. For each entry it writes the key, then Min.X, Min.Y,
    /// Max.X and Max.Y, each followed by the separator from StringTable.Get(22786). For two entries
    /// that gives ten values and ten separators, and the count passed is 2. Numbers are appended
    /// through StringBuilder.Append, so floating-point values use the current culture's decimal
    /// separator.
    /// </summary>
    private static void SetExportBlocks(ItemGroup blocks)
    {
        StringBuilder stringBuilder = new StringBuilder();
        foreach (ItemEntry entry in blocks.Entries)
        {
            stringBuilder.Append(entry.Key);
            stringBuilder.Append(StringTable.Get(22786));
            stringBuilder.Append(entry.Value.Min.X);
            stringBuilder.Append(StringTable.Get(22786));
            stringBuilder.Append(entry.Value.Min.Y);
            stringBuilder.Append(StringTable.Get(22786));
            stringBuilder.Append(entry.Value.Max.X);
            stringBuilder.Append(StringTable.Get(22786));
            stringBuilder.Append(entry.Value.Max.Y);
            stringBuilder.Append(StringTable.Get(22786));
        }
        // blocks.Name goes in the fileNames argument. The entry count lets the library know how
        // many five-value groups to read from the string.
        TriMeshApi.SafeNativeMethods.ExportData_SetExportBlocks(blocks.Name, stringBuilder.ToString(), blocks.Entries.Count);
    }

    /// <summary>
    /// Reports the point count at a zoom level. A rejected path gives 0 and false.
    /// </summary>
    public static bool TryGetPointCount(PathResult path, int zoomLevel, Scope dataType, out long pointCount)
    {
        if (path != null && !CheckPath(path))
        {
            pointCount = 0L;
            return false;
        }
        ulong count = TriMeshApi.SafeNativeMethods.CalculatePointCountInLevel(zoomLevel, dataType);
        // The cast is unchecked by default, so the ulong.MaxValue failure value becomes -1 in
        // pointCount, and the method returns false on the next line.
        pointCount = (long)count;
        return count != ulong.MaxValue;
    }

    public static bool AddMtrmGeometry(string layerName, PathResult path, ThemeConfig parameters, int zoomLevel, int textureZoomLevel, ShapeVisitor callback)
    {
        if (path != null && !CheckPath(path))
        {
            return false;
        }

        return TriMeshApi.SafeNativeMethods.GeometryExporter_AddMtrmData(layerName, parameters, zoomLevel, textureZoomLevel, callback);
    }

    /// <summary>
    /// Builds a mesh file from the input files. It sets the data types, the active-point qualifier
    /// and the block conversion parameters, and the transform only if one is given. It then runs
    /// MakeTriMeshFile. The finally block resets the settings even if a setter or the run throws,
    /// so nothing is carried into the next conversion.
    /// </summary>
    public static bool ConvertToTriMeshFile(string[] fileNames, string outputFileName, double maxLength, ItemSet dataTypes, int mode, Matrix4 transform, bool activePointsOnly, ShapeVisitor callback)
    {
        // Assigned only inside try. If the try throws, the exception passes through after the
        // reset and this value is never read.
        bool result;
        try
        {
            SetMakeDataTypes(dataTypes);
            if (activePointsOnly)
            {
                // When activePointsOnly is true, RenderFlags.Default is passed. Otherwise a
                // default-constructed RenderFlags is passed.
                SafeNativeMethods.MakeTriMeshFile_SetActivePointQualifier(RenderFlags.Default);
            }
            else
            {
                SafeNativeMethods.MakeTriMeshFile_SetActivePointQualifier(new RenderFlags());
            }
            SafeNativeMethods.MakeTriMeshFile_SetBlockConversionParameters(new SurfaceStyle());
            // A null transform sets no matrix, so the library uses the state left by the last
            // reset.
            if (transform != null)
            {
                SafeNativeMethods.MakeTriMeshFile_SetTransformMatrix(new MatrixBuffer(transform));
            }
            result = TriMeshApi.SafeNativeMethods.MakeTriMeshFile(JoinFileNames(fileNames), outputFileName, maxLength, callback);
        }
        finally
        {
            SafeNativeMethods.MakeTriMeshFile_ResetParameters();
        }
        return result;
    }

    /// <summary>
    /// Does the same as SetExportDataTypes but feeds the MakeTriMeshFile_ settings. A null
    /// dataTypes returns early, and otherwise the list is cleared before the Items are added in
    /// order.
    /// </summary>
    private static void SetMakeDataTypes(ItemSet dataTypes)
    {
        if (dataTypes == null) return;
        ItemRange txtReader = dataTypes.Range;
        SafeNativeMethods.MakeTriMeshFile_SetTxtReader(txtReader);
        SafeNativeMethods.MakeTriMeshFile_ClearDataTypes();
        foreach (ItemDefinition field in dataTypes.Items)
        {
            TriMeshApi.SafeNativeMethods.MakeTriMeshFile_AddDataType(field.Label, field.Kind);
        }
    }

    /// <summary>
    /// Formats each name with the template from StringTable.Get(18889) and joins the results with
    /// nothing between them. Any separator must come from the template. An empty array gives an
    /// empty string, and a null array throws.
    /// </summary>
    private static string JoinFileNames(string[] fileNames)
    {
        StringBuilder stringBuilder = new StringBuilder();
        foreach (string fileName in fileNames)
        {
            stringBuilder.AppendFormat(StringTable.Get(18889), fileName);
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// The public setter changes the tracked id without telling the library. Only SelectMeshFile
    /// keeps the two in step.
    /// </summary>
    public static int CurrentFileId
    {
        get { return TriMeshApi.currentFileId; }
        set { TriMeshApi.currentFileId = value; }
    }

    public static void MarkAsMainThread()
    {
        TriMeshApi.SafeNativeMethods.SetAsMainThread();
    }


    public static void GetVersion(out int majorVersion, out int minorVersion, out int buildNumber)
    {
        TriMeshApi.SafeNativeMethods.GetDllVersion(out majorVersion, out minorVersion, out buildNumber);
    }
    public static bool IsDataValid()
    {
        return TriMeshApi.SafeNativeMethods.IsDataCorrect();
    }


    /// <summary>
    /// Returns the library's id for the opened file. Callers must still call SelectMeshFile before
    /// that file becomes CurrentFileId.
    /// </summary>
    public static int OpenMeshFile(string filePath)
    {
        return TriMeshApi.SafeNativeMethods.OpenTriMeshFile(filePath);
    }

    /// <summary>
    /// Clears CurrentFileId before the native close and regardless of its result. If the library
    /// refuses to close the selected file, the id is still reset to -1.
    /// </summary>
    public static bool CloseMeshFile(int fileId)
    {
        if (fileId == TriMeshApi.CurrentFileId)
        {
            TriMeshApi.CurrentFileId = -1;
        }
        return TriMeshApi.SafeNativeMethods.CloseTriMeshFile(fileId);
    }

    /// <summary>
    /// Refuses -1 without calling the library. CurrentFileId changes only after the library reports
    /// that the selection succeeded, so a failed select keeps the previous file current.
    /// </summary>
    public static bool SelectMeshFile(int fileId)
    {
        if (fileId == -1)
        {
            return false;
        }
        if (TriMeshApi.SafeNativeMethods.SelectTriMeshFile(fileId))
        {
            TriMeshApi.CurrentFileId = fileId;
            return true;
        }
        return false;
    }

    public static void GetMeshConstants(FrameData constants)
    {
        TriMeshApi.SafeNativeMethods.GetTriMeshConstants(constants);
    }

    /// <summary>
    /// The buffer starts zeroed and the library fills it through ref. The result of the native call
    /// is not checked before ToMatrix converts the buffer.
    /// </summary>
    public static Matrix4 GetMeshMatrix()
    {
        MatrixBuffer matrix = default(MatrixBuffer);
        TriMeshApi.SafeNativeMethods.GetTriMeshMatrix(ref matrix);
        return matrix.ToMatrix();
    }

    /// <summary>
    /// Returns one ItemDefinition per additional field, with Priority set to its index. A count of
    /// zero or less gives an empty array. Parameters are read only when the name length is positive
    /// and the name read succeeds. Entries that fail either step stay in the array with only
    /// Priority set. For example, with count 3 and field 1 reporting length 0, the second entry has
    /// no Label or Kind.
    /// </summary>
    public static ItemDefinition[] GetAddFields()
    {
        int count = TriMeshApi.SafeNativeMethods.GetAddFieldCount();
        if (count <= 0)
        {
            return new ItemDefinition[0];
        }
        ItemDefinition[] array = new ItemDefinition[count];
        for (int j = 0; j < count; j++)
        {
            array[j] = new ItemDefinition
            {
                Priority = j
            };
            int num = TriMeshApi.SafeNativeMethods.GetAddFieldNameLength(j);
            if (num > 0)
            {
                // The extra character leaves room for the terminating null, and the full capacity
                // is passed as the length.
                StringBuilder stringBuilder = new StringBuilder(num + 1);
                if (TriMeshApi.SafeNativeMethods.GetAddFieldName(j, stringBuilder, stringBuilder.Capacity))
                {
                    array[j].Label = stringBuilder.ToString();
                    Range absoluteRange = new Range();
                    Range bufferRange = new Range();
                    Snap2 fieldType;
                    Edge2 colorRampType;
                    bool isConstant;
                    if (TriMeshApi.SafeNativeMethods.GetAddFieldParameters(j, out fieldType, out colorRampType, absoluteRange, bufferRange, out isConstant))
                    {
                        array[j].Kind = fieldType;
                        array[j].Style = colorRampType;
                        array[j].Size = absoluteRange;
                        array[j].Offset = bufferRange;
                        // IsVisible receives the library's isConstant flag. ComputeAddFieldSize
                        // counts only fields where this is false.
                        array[j].IsVisible = isConstant;
                    }
                }
            }
        }
        return array;
    }

    public static bool SetViewParameters(BorderStyle2 meshViewParameters, RenderItem viewParameters)
    {
        return TriMeshApi.SafeNativeMethods.SetTriMeshViewParameters(meshViewParameters, viewParameters);
    }

    /// <summary>
    /// The in parameters avoid a copy on the managed side. The marshaler still passes offset and
    /// pointOfView to the library by value.
    /// </summary>
    public static bool ViewMesh(int fileId, in Point3D offset, in Point3D pointOfView, PaletteFlags viewFlags)
    {
        return TriMeshApi.SafeNativeMethods.View(fileId, offset, pointOfView, viewFlags);
    }

    public static void SetViewTestParameters2(SectionMarker viewTestParameters)
    {
        TriMeshApi.SafeNativeMethods.SetViewTestParameters(viewTestParameters);
    }

    public static void InitializeMatrices(int fileId, in Point3D offset)
    {
        TriMeshApi.SafeNativeMethods.InitializeMatrixes(fileId, offset);
    }

    public static void SetViewerBufferSize2(long bytes)
    {
        TriMeshApi.SafeNativeMethods.SetViewerBufferSize(bytes);
    }

    public static void RemoveRedundantViewData()
    {
        TriMeshApi.SafeNativeMethods.ViewerRemoveRedundantData();
    }

    /// <summary>
    /// A null path skips the check. excludePointsMode is passed as given to the library's
    /// remove-or-retrieve call.
    /// </summary>
    public static bool RemovePoints(PathResult path, Region2 excludePointsMode, ShapeVisitor callback)
    {
        if (path != null && !CheckPath(path))
        {
            return false;
        }

        return TriMeshApi.SafeNativeMethods.RemoveOrRetrievePoints(excludePointsMode, callback);
    }

    public static bool RemovePointAtScreen(Point screenCoord, Region2 rejectPointsMode, Point3D offset, ShapeVisitor callback)
    {
        return TriMeshApi.SafeNativeMethods.RemoveOrRetrievePointFromScreen(screenCoord, rejectPointsMode, offset, callback);
    }

    public static bool HideOrShowTriangleSet(PathResult path, bool hide, Layout selectionMode, ShapeVisitor callback)
    {
        if (path != null && !CheckPath(path))
        {
            return false;
        }

        return TriMeshApi.SafeNativeMethods.HideOrShowTriangles(hide, selectionMode, callback);
    }

    public static bool FilterConvexPoints(PathResult path, double maxAngle, int maxDepth, Options targetDirections, ShapeVisitor callback)
    {
        if (path != null && !CheckPath(path))
        {
            return false;
        }

        return TriMeshApi.SafeNativeMethods.FilterConvex(maxAngle, maxDepth, targetDirections, callback);
    }

    /// <summary>
    /// The two point-selection wrappers always pass false for viewingHiddenTriangles. The library
    /// fills result in place.
    /// </summary>
    public static bool SelectPointAtScreen(Point screenCoord, in Point3D offset, Access selectPointMethod, ref ItemState2 result)
    {
        return TriMeshApi.SafeNativeMethods.SelectPointFromScreen(screenCoord, false, offset, selectPointMethod, ref result);
    }

    public static bool SelectPointAtCoords(in Point2D coord, Access selectPointMethod, ref ItemState2 result)
    {
        return TriMeshApi.SafeNativeMethods.SelectPointFromCoords(coord, false, selectPointMethod, ref result);
    }

    /// <summary>
    /// Unlike the other path-checked methods, this one always runs CheckPath, using
    /// PathResult.Empty, and returns false if it fails.
    /// </summary>
    public static bool CalculateSection(int id, Box2D section, ShapeVisitor callback)
    {
        if (!CheckPath(PathResult.Empty))
        {
            return false;
        }
        return TriMeshApi.SafeNativeMethods.CalculateCrossSection(id, section, callback);
    }

    /// <summary>
    /// Only the point count reaches the caller. The buffer address the library returns stays in ptr
    /// and is dropped when the method returns. Use GetSectionPointsRaw to get the address.
    /// </summary>
    public unsafe static bool GetSectionPoints(int id, ref int resultPointCount, Bounds2D range)
    {
        byte* ptr = null;
        return TriMeshApi.SafeNativeMethods.GetCrossSection(id, ref ptr, ref resultPointCount, range);
    }

    public unsafe static bool GetSectionPointsRaw(int id, ref byte* resultPointer, ref int resultPointCount, Bounds2D range)
    {
        return TriMeshApi.SafeNativeMethods.GetCrossSection(id, ref resultPointer, ref resultPointCount, range);
    }

    public static bool ViewSection(int id, in Point3D offset, BorderStyle2 meshViewParameters, RenderItem viewParameters, float lineWidth)
    {
        return TriMeshApi.SafeNativeMethods.ViewCrossSection(id, offset, lineWidth, meshViewParameters, viewParameters);
    }

    public static bool ClearSection(int id)
    {
        return TriMeshApi.SafeNativeMethods.ClearCrossSection(id);
    }

    public static bool ClearAllSections()
    {
        return TriMeshApi.SafeNativeMethods.ClearAllCrossSections();
    }

    /// <summary>
    /// A rejected path and a failed native call both return an empty string, so callers cannot tell
    /// them apart from a result with no text.
    /// </summary>
    public static string GetBlocksInRange(PathResult path, ShapeVisitor callback)
    {
        if (path != null && !CheckPath(path))
        {
            return string.Empty;
        }

        // The full capacity is passed as the buffer length the library may write into.
        var text = new StringBuilder(1001);
        if (!TriMeshApi.SafeNativeMethods.CheckBlocksInRange(text, text.Capacity, callback))
        {
            return string.Empty;
        }
        return text.ToString();
    }

    public static string GetViewStatistics3()
    {
        // Same pattern as GetBlocksInRange, with a larger buffer. A failed call returns an empty
        // string.
        var text = new StringBuilder(10001);
        if (!TriMeshApi.SafeNativeMethods.GetViewStatistics(text, text.Capacity))
        {
            return string.Empty;
        }
        return text.ToString();
    }

    /// <summary>
    /// Forwards to CalculateContours with the selection mode fixed to Layout.All, so every triangle
    /// is selected whatever processHiddenTriangles says about hidden ones.
    /// </summary>
    public static bool CalculateContourLines(
        string outputFilePath, Kind2 distancePair, bool oneLevel,
        double height, bool processHiddenTriangles, PointKey filteringParams,
        Alignment2 contourCalculateMode, ShapeVisitor callback)
    {
        return TriMeshApi.SafeNativeMethods.CalculateContours(
            outputFilePath, distancePair, oneLevel, height, processHiddenTriangles,
            Layout.All, filteringParams, contourCalculateMode, callback);
    }

    /// <summary>
    /// Fills the four out values with the library's defaults for the given quality. They are the
    /// filtering values a caller may use before calling CalculateContourLines.
    /// </summary>
    public static bool GetContourDefaults(Stage2 quality, out double angleMin, out double angleMax, out double minRouteLength, out double minLengthDifference)
    {
        return TriMeshApi.SafeNativeMethods.CalculateContours_GetDefaults(quality, out angleMin, out angleMax, out minRouteLength, out minLengthDifference);
    }

    /// <summary>
    /// A null path skips the check. The two drawing delegates are passed to the library for this
    /// call only, and they stay alive at least until it returns.
    /// </summary>
    public static bool CallMtrmData(PathResult path, DrawingCallbacks.DrawTextCallback meshCallback, DrawingCallbacks.DrawLineCallback removedPointsCallback, ThemeConfig parameters, int zoomLevel, int textureZoomLevel, ShapeVisitor callback)
    {
        if (path != null && !CheckPath(path))
        {
            return false;
        }

        return TriMeshApi.SafeNativeMethods.CallbackMtrmData(meshCallback, removedPointsCallback, parameters, zoomLevel, textureZoomLevel, callback);
    }

    public static bool CompareFiles(int fileId1, int fileId2, string outputFilePath, ShapeVisitor callback)
    {
        return TriMeshApi.SafeNativeMethods.Compare(fileId1, fileId2, outputFilePath, callback);
    }

    /// <summary>
    /// Starts from the marshaled size of SurfacePoint and adds the byte width of every field whose
    /// IsVisible flag is false. For example, a 2-byte Int16 field and a 4-byte Float field with the
    /// flag false, plus a Double with it true, add 6 bytes. A Kind missing from the table throws
    /// KeyNotFoundException.
    /// </summary>
    public static int ComputeAddFieldSize()
    {
        var dic = new Dictionary<Snap2, int>
        {
            { Snap2.None   , 0 },
            { Snap2.Int8   , 1 },
            { Snap2.Int16  , 2 },
            { Snap2.Int32  , 4 },
            { Snap2.Int64  , 8 },
            { Snap2.UInt8  , 1 },
            { Snap2.UInt16 , 2 },
            { Snap2.UInt32 , 4 },
            { Snap2.UInt64 , 8 },
            { Snap2.Float  , 4 },
            { Snap2.Double , 8 }
        };
        // Goes through GetAddFields, so fields whose parameters could not be read count with their
        // default Kind and a false IsVisible.
        ItemDefinition[] array = GetAddFields();
        int num = System.Runtime.InteropServices.Marshal.SizeOf(typeof(SurfacePoint));
        foreach (ItemDefinition field in array)
        {
            if (!field.IsVisible)
            {
                num += dic[field.Kind];
            }
        }
        return num;
    }

    /// <summary>
    /// Returns the library's result for the given language name, with no check on the managed side.
    /// </summary>
    public static bool ChangeLanguage(string name)
    {
        return SafeNativeMethods.SetLanguage(name);
    }
}

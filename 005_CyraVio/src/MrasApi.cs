using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Security;
using System.Drawing;
using CyraVio;

using UInt32 = System.UInt32;

/// <summary>
/// This class provides the public method wrappers for the Welmedex Big Raster DLL.
/// </summary>
public static class MrasApi
{
    /// <summary>
    /// This constant indicates an invalid file id.
    /// </summary>
    public const Int32 InvalidFileId = -1;

    /// <summary>
    /// Sets the main thread.
    /// </summary>
    public static void InitializeThread()
    {
        // Forwards directly to the native call; the wrappers below add no checks, so failures
        // surface only through the native return values.
        SafeNativeMethods.SetAsMainThread();
    }

    /// <summary>
    /// Gets the version of this dll.
    /// </summary>
    /// <param name="majorVersion">Major version number.</param>
    /// <param name="minorVersion">Minor version number.</param>
    /// <param name="buildNumber">Build number.</param>
    /// <param name="fileVersion">File version.</param>
    public static void GetDllVersion3(out Int32 majorVersion, out Int32 minorVersion,
        out Int32 buildNumber, out Int32 fileVersion)
    {
        SafeNativeMethods.GetDllVersion(out majorVersion, out minorVersion, out buildNumber, out fileVersion);
    }

    // ########################################
    // ########## MakeMrasFile
    // ########################################

    /// <summary> 
    /// Creates an MrasFile from the input files.
    /// </summary>
    /// <param name="inputFileNames">Name of one or more input files.</param>
    /// <param name="outputFileName">Name of the MrasFile to create.</param>
    /// <param name="callback">The callback.</param>
    /// <param name="makeMode">indicates what kind of processing to do.</param>
    /// <param name="transparentColor">The transparent color.</param>
    /// <param name="colorDifference">color similarity difference.</param>
    /// <returns>false unless operation succeeded.</returns>
    public static bool MakeMrasFile2(string inputFileNames, string outputFileName, ShapeVisitor callback,
        Masks2 makeMode, Color transparentColor, byte colorDifference)
    {
        // The transparent color is converted to RgbColor before the call because the native
        // signature takes that type, not System.Drawing.Color.
        return SafeNativeMethods.MakeMrasFile(inputFileNames, outputFileName, callback, 
            makeMode, new RgbColor(transparentColor), colorDifference);
    }

    // ########################################
    // ########## OPEN AND CLOSE MRAS FILE
    // ########################################

    /// <summary>
    /// Sets up the argument MRAS file for usage.
    /// </summary>
    /// <param name="fileName">Path of the file to open.</param>
    /// <returns>The Mras file ID.</returns>
    public static Int32 OpenMras2(string fileName)
    {
        // The returned ID is passed to SelectMras2, View3 and CloseMras2; InvalidFileId is the
        // value declared for an invalid ID.
        return SafeNativeMethods.OpenMras(fileName);
    }

    /// <summary>
    /// Closes an Mras file that was opened with OpenMras2.
    /// </summary>
    /// <param name="mrasFileID">The Mras file ID returned from OpenMras2</param>
    /// <returns>Returns false on failure.</returns>
    public static bool CloseMras2(Int32 mrasFileID)
    {
        return SafeNativeMethods.CloseMras(mrasFileID);
    }

    // ########################################
    // ########## SELECT & GET MODIFIABLE PARAMETERS AND SET VIEW PARAMETERS
    // ########################################

    /// <summary>Selects the file in the Mras library to use in the next View call.</summary>
    /// <param name="mrasFileID">The Mras file ID returned from OpenMras2</param>
    /// <returns>Indicates if selection successful or not</returns>        
    public static bool SelectMras2(Int32 mrasFileID)
    {
        return SafeNativeMethods.SelectMras(mrasFileID);
    }

    /// <summary>
    /// Retrieves the Mras constants.
    /// </summary>
    /// <param name="constants">The Mras constants.</param>
    public static void GetMrasConstants2(MrasConstants constants)
    {
        // The native call returns a bool, but it is discarded here, so a failure leaves the object
        // holding whatever values it had before.
        SafeNativeMethods.GetMrasConstants(constants);
    }

    /// <summary>
    /// Sets the view parameters used by View3.
    /// </summary>
    /// <param name="viewParameters">The parameters used to set the view.</param>
    /// <returns>Returns true if successful; otherwise false.</returns>
    public static bool SetViewParameters3(ViewParameters2 viewParameters)
    {
        return SafeNativeMethods.SetViewParameters(viewParameters);
    }

    /// <summary>
    /// Renders an Mras file.
    /// </summary>
    /// <param name="fileID">The Mras file ID</param>
    /// <param name="offset">Offset of the view.</param>
    /// <param name="pointOfView">observer's location in space</param>
    /// <param name="viewFlags">specifies what we are viewing</param>
    /// <returns>Indicates success or failure.</returns>
    public static bool View3(Int32 fileID, in Point3D offset, in Point3D pointOfView, PaletteFlags viewFlags)
    {
        // Offset and pointOfView come in by reference but are passed on by value, so the native
        // call cannot change the caller's points.
        return SafeNativeMethods.View(fileID, offset, pointOfView, viewFlags);
    }

    /// <summary>
    /// Removes redundant data held by the viewer.
    /// </summary>
    public static void RemoveRedundantData()
    {
        SafeNativeMethods.ViewerRemoveRedundantData();
    }

    /// <summary>
    /// Sets the maximum number of buffer bytes that the library can use.
    /// </summary>
    /// <param name="maxBufferBytes">The maximum number of buffer bytes.</param>
    /// <returns>Indicates success or failure.</returns>
    public static bool SetMaxBufferBytes2(UInt64 maxBufferBytes)
    { 
        return SafeNativeMethods.SetMaxBufferBytes(maxBufferBytes);
    }

    public static string GetViewStatistics5()
    {
        // Capacity 10001 sets the buffer size passed to the native call; text longer than the
        // buffer does not fit.
        var statistics = new System.Text.StringBuilder(10001);
        var has = SafeNativeMethods.GetViewStatistics(statistics, statistics.Capacity);
        // On failure an empty string is returned rather than any partial buffer content.
        if (!has) return String.Empty;
        return statistics.ToString();
    }

    /// <summary>
    /// Provides P/Invoke signatures for the native library.
    /// </summary>
    [SuppressUnmanagedCodeSecurity()]
    private static class SafeNativeMethods
    {
        /// <summary>
        /// Every import names this DLL without a path, so it is looked up by the normal DLL search
        /// at the first call.
        /// </summary>
        private const string WelmedexBigRasterDllName = @"WelmedexBigRaster.dll";

        [DllImport(SafeNativeMethods.WelmedexBigRasterDllName)]
        internal static extern void SetAsMainThread();

        [DllImport(SafeNativeMethods.WelmedexBigRasterDllName)]
        internal static extern void GetDllVersion(out Int32 majorVersion, out Int32 minorVersion,
            out Int32 buildNumber, out Int32 fileVersion);

        /// <summary>
        /// Unicode marshalling sends the path strings as UTF-16; the imports without CharSet take
        /// no string arguments.
        /// </summary>
        [DllImport(SafeNativeMethods.WelmedexBigRasterDllName, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool MakeMrasFile(string inputFileNames, string outputFileName,
            ShapeVisitor callback, Masks2 makeMode, RgbColor transparentColor, byte colorDifference);

        [DllImport(SafeNativeMethods.WelmedexBigRasterDllName, CharSet = CharSet.Unicode)]
        internal static extern Int32 OpenMras(string fileName);

        [DllImport(SafeNativeMethods.WelmedexBigRasterDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool CloseMras(Int32 mrasFileID);

        [DllImport(SafeNativeMethods.WelmedexBigRasterDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool SelectMras(Int32 mrasFileID);

        [DllImport(SafeNativeMethods.WelmedexBigRasterDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool GetMrasConstants(MrasConstants constants);

        [DllImport(SafeNativeMethods.WelmedexBigRasterDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool SetViewParameters(ViewParameters2 viewParameters);

        [DllImport(SafeNativeMethods.WelmedexBigRasterDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool View(Int32 fileID, Point3D offset, Point3D pointOfView, PaletteFlags viewFlags);

        [DllImport(SafeNativeMethods.WelmedexBigRasterDllName)]
        internal static extern void ViewerRemoveRedundantData();

        [DllImport(SafeNativeMethods.WelmedexBigRasterDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool SetMaxBufferBytes(UInt64 maxBufferBytes);

        [DllImport(SafeNativeMethods.WelmedexBigRasterDllName, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool GetViewStatistics(System.Text.StringBuilder text, Int32 length);
    }
}

/*
 * Exposes the native geometry exporter library to managed code as static P/Invoke entry points.
 * They create point-cloud, mesh and line layers, add vertices with optional color, normal and
 * texture coordinate, join them into lines and triangles, and write the result with ExportToPDF3D.
 * The class keeps no state of its own, and each call goes straight to the native library. Where a
 * native import takes the library's RgbColor or ArgbColor, a public overload of the same name
 * accepts System.Drawing.Color, converts it and forwards.
 */
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security;
using CyraVio;
namespace CyraVio.Cpp.PdfExporter
{
    /// <summary>
    /// Skips the runtime security stack walk on each call into the native library, a cost that
    /// would otherwise be paid on every per-vertex call.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    unsafe public static class MPdf3dExporter
    {
        /// <summary>
        /// Every import in this class binds to this file name, which the platform's normal library
        /// search locates on the first call.
        /// </summary>
        const string WelmedexGeometryExporterDllName = "WelmedexGeometryExporter.dll";
        #region Exported Methods

        [DllImport(WelmedexGeometryExporterDllName)]
        public extern static void GetDllVersion(ref int majorVersion, ref int minorVersion, ref int buildNumber);
        /// <summary>
        /// U1 marshals the native return as a one-byte boolean rather than the default four-byte
        /// Win32 BOOL; the other imports with this attribute work the same way.
        /// </summary>
        [DllImport(WelmedexGeometryExporterDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        public extern static bool Begin();
        [DllImport(WelmedexGeometryExporterDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        public extern static bool CloseLayer();
        [DllImport(WelmedexGeometryExporterDllName)]
        public extern static void AddCoord(Point3D coord);
        [DllImport(WelmedexGeometryExporterDllName)]
        public extern static void AddCoordNormal(Point3D coord, Point3D normal);
        [DllImport(WelmedexGeometryExporterDllName)]
        public extern static void AddCoordTexcoord(Point3D coord, Point2D texcoord);
        [DllImport(WelmedexGeometryExporterDllName)]
        public extern static void AddCoordNormalTexcoord(Point3D coord, Point3D normal, Point2D texcoord);
        [DllImport(WelmedexGeometryExporterDllName)]
        public extern static void AddCoordColorNormalTexcoord(Point3D coord, ArgbColor color, Point3D normal, Point2D texcoord);

        [DllImport(WelmedexGeometryExporterDllName)]
        public extern static void AddLine(long p1, long p2);
        [DllImport(WelmedexGeometryExporterDllName)]
        public extern static void AddTriangle(long p1, long p2, long p3);
        [DllImport(WelmedexGeometryExporterDllName)]
        public extern static void AddTriangleColor(long p1, long p2, long p3, ArgbColor color);
        [DllImport(WelmedexGeometryExporterDllName)]
        public extern static void RefreshNormal(long index, Point3D normal);

        [DllImport(WelmedexGeometryExporterDllName)]
        public extern static void Clear();
        /// <summary>
        /// CharSet.Unicode passes filePath as UTF-16, and ExportParameters goes by value in its
        /// declared field order; if native code keeps the ShapeVisitor after returning, the caller
        /// must hold a reference to it.
        /// </summary>
        [DllImport(WelmedexGeometryExporterDllName, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.U1)]
        public extern static bool ExportToPDF3D(string filePath, ExportParameters exportParameters, ShapeVisitor callback);
        #endregion

        #region C# helpers
        /// <summary>
        /// These private imports share their names with the public Color overloads below; the
        /// RgbColor and ArgbColor parameter types keep the overloads apart, so each wrapper
        /// resolves to the native import instead of calling itself.
        /// </summary>
        [DllImport(WelmedexGeometryExporterDllName, CharSet = CharSet.Unicode)]
        private extern static void CreateLayerPointCloud(string name, Stroke2 coloringMode, RgbColor singleColor);
        [DllImport(WelmedexGeometryExporterDllName, CharSet = CharSet.Unicode)]
        private extern static void CreateLayerMesh(string name, Cap2 squareMeshNormalMode, Stroke2 meshColoringMode, RgbColor singleColor);
        [DllImport(WelmedexGeometryExporterDllName, CharSet = CharSet.Unicode)]
        private extern static void CreateLayerLines(string name, Stroke2 coloringMode, RgbColor singleColor);
        [DllImport(WelmedexGeometryExporterDllName)]
        private extern static void AddCoordColor(Point3D coord, ArgbColor color);
        [DllImport(WelmedexGeometryExporterDllName)]
        private extern static void AddCoordColorNormal(Point3D coord, ArgbColor color, Point3D normal);
        [DllImport(WelmedexGeometryExporterDllName)]
        private extern static void AddCoordColorTexcoord(Point3D coord, ArgbColor color, Point2D texcoord);
        /// <summary>
        /// The raw pointer is passed straight through, so the buffer must stay pinned or unmanaged
        /// for the whole call; AddRaster below has the same requirement.
        /// </summary>
        [DllImport(WelmedexGeometryExporterDllName)]
        private static extern void AddTexture(byte* data, Size imageSizes, int bytesPerPixel);
        [DllImport(WelmedexGeometryExporterDllName)]
        private static extern void AddRaster(byte* data, Size imageSizes, Bounds2D location);

        [DllImport(WelmedexGeometryExporterDllName)]
        public static extern void SetDemoMode([MarshalAs(UnmanagedType.U1)] bool demoMode);

        [DllImport(WelmedexGeometryExporterDllName)]
        private static extern void SetDemoBlocks(Segment* pointer, int count);

        /// <summary>
        /// Builds an RgbColor from the Color and forwards it to the private import of the same
        /// name; the mesh and line overloads below follow the same pattern.
        /// </summary>
        public static void CreateLayerPointCloud(string name, Stroke2 coloringMode, Color singleColor)
        {
            CreateLayerPointCloud(name, coloringMode, new RgbColor(singleColor));
        }

        public static void CreateLayerMesh(string name, Cap2 squareMeshNormalMode, Stroke2 meshColoringMode, Color singleColor)
        {
            CreateLayerMesh(name, squareMeshNormalMode, meshColoringMode, new RgbColor(singleColor));
        }

        public static void CreateLayerLines(string name, Stroke2 coloringMode, Color singleColor)
        {
            CreateLayerLines(name, coloringMode, new RgbColor(singleColor));
        }

        /// <summary>
        /// Per-vertex colors go through ArgbColor, while the layer creators above take RgbColor.
        /// </summary>
        public static void AddCoordColor(Point3D coord, Color color)
        {
            AddCoordColor(coord, new ArgbColor(color));
        }

        public static void AddCoordColorNormal(Point3D coord, Color color, Point3D normal)
        {
            AddCoordColorNormal(coord, new ArgbColor(color), normal);
        }

        public static void AddCoordColorTexcoord(Point3D coord, Color color, Point2D texcoord)
        {
            AddCoordColorTexcoord(coord, new ArgbColor(color), texcoord);
        }

        /// <summary>
        /// Flattens the bitmap row by row, so pixel (i, j) lands at index j * Width + i; in a
        /// 3-pixel-wide bitmap, column 2 of row 1 goes to index 5.
        /// </summary>
        private static RgbColor[] ConvertBitmapToRgbArray(Bitmap bitmap)
        {
            var result = new RgbColor[bitmap.Width * bitmap.Height];
            for (int j = 0; j < bitmap.Height; j++)
            {
                for (int i = 0; i < bitmap.Width; i++)
                {
                    result[j * bitmap.Width + i] = new RgbColor(bitmap.GetPixel(i, j));
                }
            }

            return result;
        }

        #endregion
    }
}

using System.Collections.Generic;

namespace MsfBlendCommon.Interface
{
    // What a layer offers beyond the base; the host asks only IPdfExport (File > Export 3D PDF).
    public interface IExcelExport
    {
    }

    public interface IExportData
    {
    }

    public interface ILayerCrud
    {
    }

    /// <summary>Told how far a layer's export has come.</summary>
    public delegate void ExportCallback(int done, int total);

    /// <summary>A layer that hands its geometry to the 3D PDF exporter (MPdf3dExporter).</summary>
    public interface IPdfExport
    {
        bool ExportToPdf(string subLayerType, int level, int textureLevel, IEnumerable<MXYZ> area, ExportCallback callback);

        void ExitPdfExportCommand();
    }
}

namespace MsfBlendCommon.GridViewFunctions
{
}

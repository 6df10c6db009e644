namespace MsfBlendCommon.Interface
{
    // What a layer offers beyond the base; the host asks for none of them yet.
    public interface IExcelExport
    {
    }

    public interface IExportData
    {
    }

    public interface ILayerCrud
    {
    }

    public interface IPdfExport
    {
    }
}

namespace MsfBlendCommon.GridViewFunctions
{
}

/*
 * Bundles page and view settings for a PDF 3D export into one value type, which ExportToPDF3D
 * receives by value. A C# struct defaults to sequential layout, so native code reads the fields in
 * declaration order; reordering, adding or retyping fields changes that layout.
 */
using System.Drawing;

public struct ExportParameters
{
    private RgbColor backgroundColor;
    private PaperSize paperSize;
    private Binary orientation;
    private System.Double marginLeft;
    private System.Double marginTop;
    private System.Double marginRight;
    private System.Double marginBottom;
    private System.Boolean useViewSize;
    private Size viewSize;
    private CyraVio.Point3D viewCenter;
    private System.Double viewScale;
    private System.Double viewAngle;
    /// <summary>
    /// Copies every argument into its field unchanged; no value is checked here.
    /// </summary>
    public ExportParameters(RgbColor backgroundColor, PaperSize paperSize, Binary orientation, System.Double marginLeft, System.Double marginTop, System.Double marginRight, System.Double marginBottom, System.Boolean useViewSize, Size viewSize, CyraVio.Point3D viewCenter, System.Double viewScale, System.Double viewAngle)
    {
        this.backgroundColor = backgroundColor;
        this.paperSize = paperSize;
        this.orientation = orientation;
        this.marginLeft = marginLeft;
        this.marginTop = marginTop;
        this.marginRight = marginRight;
        this.marginBottom = marginBottom;
        this.useViewSize = useViewSize;
        this.viewSize = viewSize;
        this.viewCenter = viewCenter;
        this.viewScale = viewScale;
        this.viewAngle = viewAngle;
    }
}

/*
 * Shows a loaded image document as a view layer, supplying an icon, property grid rows, file
 * persistence and OpenGL drawing for the main and mini views. A document is set by SetDocument or
 * LoadFromFiles, and each time it is replaced or its view options change, viewData is cleared and
 * refilled from the document. Property display and rendering do nothing while no document is set,
 * and drawing happens only on turn 10 with the Visible setting on. Settings are read and written
 * through xmlNodeFace under one key.
 */
using C1.Win.C1FlexGrid;
using OpenTK.Graphics.OpenGL;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

/// <summary>
/// 対象:Image
/// 機能:Image読込
/// </summary>
[LocalizedName("Image", ":Image|ja:画像")]
public partial class ImageViewPlugin : ViewPluginBase, IIconProvider
{
    public Image Icon
    {
        get
        {
            return MbpImage.Properties.Resources.iy;
        }
    }

    /// <summary>
    /// 画像の基本設定
    /// </summary>
    public override object GetViewSettingsFace()
    {
        return settingsFace;
    }

    /// <summary>
    /// Gridのプロパティ表示
    /// </summary>
    /// <param name="grid"></param>
    public override void ViewProperties(C1FlexGrid grid)
    {
        base.ViewProperties(grid);

        if (document == null)
            return;

        // Rows 0 and 1 are left to the base class; rows 2 to 4 hold label and value pairs for file
        // name, path and dimensions, so Rows.Count of 5 gives indices 0 to 4.
        grid.Rows.Count = 5;
        grid[2, 0] = MbpImage.Properties.Resources.jh;
        grid[2, 1] = document.fileName + n.es(31579);
        grid[3, 0] = MbpImage.Properties.Resources.iq;
        grid[3, 1] = document.path + n.es(31579);
        grid[4, 0] = MbpImage.Properties.Resources.jg;
        grid[4, 1] = document.imageInfo.dimension.ToString();
    }

    /// <summary>
    /// ファイル成果物の読み込み
    /// 読込派生クラス以外で呼びません。
    /// </summary>
    /// <param name="dataFolder"></param>
    /// <param name="filePathHeader"></param>
    public override void LoadFromFiles(string dataFolder, string filePathHeader)
    {
        base.LoadFromFiles(dataFolder, filePathHeader);

        string path = filePathHeader + n.es(31583);

        // When the file is missing, the current document and view data stay unchanged.
        if (!File.Exists(path))
            return;

        document = ImageDocument.CreateNewData(path, null);
        viewData.Clear();
        document.AddViewData(viewData);
    }

    /// <summary>
    /// ファイル成果物の保存
    /// 保存派生クラス以外で呼びません。
    /// </summary>
    /// <param name="dataFolder"></param>
    /// <param name="filePathHeader"></param>
    public override void SaveToFiles(string dataFolder, string filePathHeader, string option)
    {
        base.SaveToFiles(dataFolder, filePathHeader, option);

        // Nothing is written when no document is set; the suffix matches the one in LoadFromFiles,
        // so a saved file is found again on load.
        document?.SaveToFile(filePathHeader + n.es(31583), null);
    }

    /// <summary>
    /// 設定の読込
    /// データ読込後に呼び出し
    /// </summary>
    public override void LoadSettings()
    {
        base.LoadSettings();

        xmlNodeFace.LoadProperty(n.es(31604), settings);
    }

    /// <summary>
    /// 設定の変更(編集モードでのみ選択時）
    /// </summary>
    public override void SaveSettings()
    {
        base.SaveSettings();

        xmlNodeFace.SaveProperty(n.es(31604), settings);
    }

    /// <summary>
    /// OpenGLの描画
    /// 初期化→ターン毎に呼ばれます。
    /// </summary>
    public override void CadGLRendering(int turn, RenderArgs e)
    {
        base.CadGLRendering(turn, e);

        if (document == null)
            return;

        // Only turn 10 draws; other turns just run the base rendering.
        if (turn == 10)
        {
            if (!settings.Visible)
                return;

            if (e.isFlat)
            {
                // Grayscale mode draws at transparency 0 and is checked before UseTransparency, so
                // the image still appears in that mode when transparency is off.
                if (e.shaderCode == RenderMode.cGrayscale)
                {
                    ImageRenderer.DrawFlat(e.gl, document, 0d);
                    return;
                }

                // Outside grayscale mode, the image is drawn only when UseTransparency is on.
                if (!settings.UseTransparency)
                    return;

                ImageRenderer.DrawFlat(e.gl, document, settings.Transparency);
                return;
            }

            if (e.shaderCode == RenderMode.cGrayscale)
            {
                ImageRenderer.Draw(e.gl, document, 0d);
                return;
            }

            if (!settings.UseTransparency)
                return;

            // Depth testing is enabled only around this non-flat draw and disabled right after, so
            // later drawing does not inherit it; the grayscale branch draws without enabling it.
            GL.Enable(EnableCap.DepthTest);

            ImageRenderer.Draw(e.gl, document, settings.Transparency);

            GL.Disable(EnableCap.DepthTest);
        }
    }

    /// <summary>
    /// MiniViewの表示時に呼ばれるOpenGL
    /// </summary>
    public override void NaviViewGLRendering(int turn, RenderArgs e)
    {
        base.NaviViewGLRendering(turn, e);

        if (document == null)
            return;

        if (turn != 10)
            return;

        if (!settings.Visible)
            return;

        // The mini view always draws flat at transparency 0 and ignores the transparency settings.
        ImageRenderer.DrawFlat(e.gl, document, 0d);
    }

    internal void SetDocument(ImageDocument e)
    {
        // e must not be null, since AddViewData is called on it right after.
        document = e;
        viewData.Clear();
        document.AddViewData(viewData);
    }

    internal void SetViewOptions(ViewOptions e)
    {
        // Requires a document to have been set; the new options replace its view info and viewData
        // is rebuilt from it.
        document.imageInfo = e;
        viewData.Clear();
        document.AddViewData(viewData);
    }

    internal Bitmap GetThumbnail()
    {
        // Returns null while no document is loaded.
        return document?.GetRasterBitmap();
    }
}

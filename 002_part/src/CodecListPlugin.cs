/*
 * Lets the user pick an image file in an open dialog whose filter is built from the installed GDI+
 * image decoders, then adds an image view layer to the main window and loads the chosen file into
 * it. OnStart ends the plugin with Exit(false) on cancel and Exit(true) after loading.
 * GetFilterString first joins every decoder's extension pattern into one list, then writes a
 * combined entry followed by one entry per decoder.
 */
using System.Drawing.Imaging;
using System.Text;
using System.Windows.Forms;

/// <summary>
/// 対象:Image
/// 机能:Image読込
/// </summary>
[Plugin]
public class CodecListPlugin : PluginBase
{
    [Plugin]
    static public void RegisterCodecs(PluginRegistry reg)
    {
        reg.Register(n.es(31625), typeof(CodecListPlugin));
    }

    /// <summary>
    /// 画像ファイルを選び、画像レイヤーとして追加
    /// </summary>
    protected override void OnStart()
    {
        base.OnStart();

        using (var dialog = new OpenFileDialog { Filter = GetFilterString() })
        {
            // Cancelling returns before any layer is created, so the window is left unchanged.
            if (dialog.ShowDialog(HostForm) != DialogResult.OK)
            {
                Exit(false);
                return;
            }
            // The cast throws InvalidCastException if HostForm is not a MainWindow.
            var layer = (ImageViewPlugin)((MsfBlend.MainWindow)HostForm).AddLayer(typeof(ImageViewPlugin));
            layer.SetDocument(ImageDocument.CreateNewData(dialog.FileName, null));
            layer.UpdateView();
        }
        Exit(true);
    }

    /// <summary>
    /// support file open format string
    /// </summary>
    /// <returns></returns>
    private string GetFilterString()
    {
        var decoders = ImageCodecInfo.GetImageDecoders();

        var sb = new StringBuilder();
        foreach (var decoder in decoders)
        {
            sb.Append(decoder.FilenameExtension + n.es(30823));
        }
        // Removes the last character appended after the final extension, so the joined list has no
        // trailing separator; this relies on at least one decoder having been appended.
        sb.Remove(sb.Length - 1, 1);
        var globalExtensions = sb.ToString();

        sb.Clear();
        sb.Append(MbpImage.Properties.Resources.it + n.es(30825));
        sb.Append(globalExtensions);
        sb.Append(n.es(30828));
        sb.Append(globalExtensions);

        
        // Each decoder then adds its own entry, with its description and a resource text as the
        // label and its extension pattern as the filter, so the combined entry is listed first in
        // the dialog.
        foreach (var decoder in decoders)
        {
            sb.Append(n.es(30831));
            sb.Append(decoder.FormatDescription);
            sb.Append(MbpImage.Properties.Resources.ip + n.es(30825));
            sb.Append(decoder.FilenameExtension);
            sb.Append(n.es(30828));
            sb.Append(decoder.FilenameExtension);
        }

        // A closing entry follows all the per-decoder entries.
        sb.Append(n.es(30831) + MbpImage.Properties.Resources.ik + n.es(30833));

        return sb.ToString();
    }
}

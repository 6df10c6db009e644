using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

/// <summary>
/// 対象:Image
/// 機能:画像のポップアップ(別窓)パネル: the image layers' pictures in a window of their own.
/// Starting the command opens it; while the command runs, its toolbar button and menu item toggle
/// the window.
/// </summary>
internal partial class ImagePanelPlugin
{
    private Form popupForm;

    private FlowLayoutPanel pictures;

    protected override void OnStart()
    {
        base.OnStart();

        pictures = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true };
        ToolStrip tools = new ToolStrip();
        tools.Items.Add(null, MbpImage.Properties.Resources.iy, OnRefreshClick);
        popupForm = new Form { Text = Name, Width = 420, Height = 360, ShowInTaskbar = false };
        popupForm.Controls.Add(pictures);
        popupForm.Controls.Add(tools);
        popupForm.VisibleChanged += OnPopupVisibleChanged;
        RefreshPopup();
        // Shown as the command's form: closing it by hand ends the command.
        ShowForm(() => popupForm);
    }

    /// <summary>The toolbar button or menu item of this command, clicked while it runs.</summary>
    protected override bool OnMessage(string messageName, object param)
    {
        if (messageName == n.es(30853) || messageName == n.es(30867))
        {
            OnToggleClick(this, EventArgs.Empty);
            return true;
        }

        return false;
    }

    private void RefreshPopup()
    {
        // Each refresh makes new thumbnails: the old ones and their boxes are let go.
        foreach (PictureBox old in pictures.Controls.OfType<PictureBox>().ToList())
        {
            old.Image.Dispose();
            old.Dispose();
        }
        if (!(HostForm is MsfBlend.MainWindow window))
            return;

        foreach (ImageViewPlugin layer in window.Layers.OfType<ImageViewPlugin>())
        {
            Bitmap thumbnail = layer.GetThumbnail();
            if (thumbnail == null)
                continue;

            pictures.Controls.Add(new PictureBox { Image = thumbnail, SizeMode = PictureBoxSizeMode.Zoom, Width = 192, Height = 192 });
        }
    }
}

[Plugin]
internal partial class ImagePanelPlugin : PluginBase
{
    [Plugin]
    static public void RegisterCommands(PluginRegistry e)
    {
        // The same plugin type is registered twice, once as a toolbar entry and once as a menu
        // entry.
        e.Register(n.es(30853), typeof(ImagePanelPlugin), RegistrationKind.Toolbar);
        e.Register(n.es(30867), typeof(ImagePanelPlugin), RegistrationKind.Menu);
    }

    /// <summary>
    /// 終了
    /// </summary>
    /// <param name="isExit">アプリケーション終了が来ます。</param>
    protected override void OnEnd(bool isExit)
    {
        base.OnEnd(isExit);

        // The null-conditional call skips closing when no popup form was created.
        popupForm?.Close();
    }

    private void OnToggleClick(object e, System.EventArgs m)
    {
        popupForm.Visible = !popupForm.Visible;
    }

    private void OnPopupVisibleChanged(object e, System.EventArgs m)
    {
        // The command icon follows the popup's visibility and switches between two resource images
        // each time the popup is shown or hidden.
        commandItem.IconChange(popupForm.Visible ? MbpImage.Properties.Resources.ir : MbpImage.Properties.Resources.je);
    }

    private void OnRefreshClick(object e, System.EventArgs m)
    {
        RefreshPopup();
    }
}

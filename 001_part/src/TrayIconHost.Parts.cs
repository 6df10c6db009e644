using System;
using System.Drawing;
using System.Windows.Forms;
using MbpCad.Properties;

/// <summary>Puts an icon in the notification area while it runs; its menu's one item ends the command.</summary>
internal partial class TrayIconHost
{
    private TrayWindow m_window;

    protected override void OnStart()
    {
        base.OnStart();
        m_window = new TrayWindow(OnExitClick);
    }

    private sealed class TrayWindow : IDisposable
    {
        private readonly NotifyIcon m_icon = new NotifyIcon { Icon = SystemIcons.Application, ContextMenuStrip = new ContextMenuStrip() };

        internal TrayWindow(EventHandler onExit)
        {
            m_icon.ContextMenuStrip.Items.Add(Resources.TrayExit, null, onExit);
            m_icon.Visible = true;
        }

        /// <summary>Takes the icon out of the notification area.</summary>
        internal void Detach()
        {
            m_icon.Visible = false;
        }

        public void Dispose()
        {
            m_icon.ContextMenuStrip.Dispose();
            m_icon.Dispose();
        }
    }
}

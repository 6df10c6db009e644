using System;
using System.Windows.Forms;

namespace MsfBlend
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            // Must run before any window is created; SetCompatibleTextRenderingDefault throws
            // afterwards.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Settings of an earlier version are taken over once.
            if (!Properties.Settings.Default.IsUpgrated)
            {
                Properties.Settings.Default.Upgrade();
                // Saved at once, so later starts skip the upgrade.
                Properties.Settings.Default.IsUpgrated = true;
                Properties.Settings.Default.Save();
            }
            Application.Run(new MainWindow());
        }
    }
}

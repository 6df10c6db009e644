using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using MsfBlend;
using Xunit;
using MXYZ = CyraVio.Point3D;

namespace MsfBlend.Tests
{
    public class MellaRaCommandTests
    {
        private static void Raise(Control control, string handler, MouseButtons button, int x, int y)
        {
            typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(control, new object[] { new MouseEventArgs(button, 1, x, y, 0) });
        }

        [Fact]
        public void FileCollectWalksSubfoldersButTheHiddenExtensionMatchesNothing()
        {
            string folder = Path.Combine(Path.GetTempPath(), "msfblend-collect-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            try
            {
                File.WriteAllText(Path.Combine(folder, "a.txt"), "1");
                File.WriteAllText(Path.Combine(folder, "sub", "b." + LookupKeys.GetString(5234)), "2");
                var command = new FileCollectCommand();
                typeof(FileCollectCommand).GetMethod("CollectFiles", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(command, new object[] { folder });
                var collected = (List<string>)typeof(FileCollectCommand).GetField("collectedFiles", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(command);
                Assert.Empty(collected);
                MethodInfo space = typeof(FileScanCommand).GetMethod("HasEnoughFreeSpace", BindingFlags.NonPublic | BindingFlags.Static);
                Assert.True((bool)space.Invoke(null, new object[] { folder, Directory.GetFiles(folder, "*", SearchOption.AllDirectories) }));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void LauncherRecorderCollectsMouseMovesAndARightClickClearsAndEndsIt()
        {
            using (var window = new MainWindow())
            {
                window.StartCommand(LookupKeys.GetString(29819));
                var command = Assert.IsType<LauncherCommand>(window.Running);
                Raise(window.Viewer, "OnMouseMove", MouseButtons.None, 10, 20);
                Raise(window.Viewer, "OnMouseMove", MouseButtons.None, 10, 20);
                Raise(window.Viewer, "OnMouseMove", MouseButtons.None, 30, 40);
                var camera = window.Viewer.ActiveView;
                Assert.Equal(new[] { camera.ScreenToWorld(10, 20), camera.ScreenToWorld(30, 40) }, ItemRegistry.Items);
                bool? result = null;
                command.Exited += (s, e) => result = e.Result;
                Raise(window.Viewer, "OnMouseClick", MouseButtons.Right, 30, 40);
                var recorder = (ThresholdRecorder)typeof(LauncherCommand).GetField("connect06", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(command);
                Assert.Empty(recorder.Points);
                Assert.False(result);
                Assert.Null(window.Running);
            }
        }

        [Fact]
        public void LaunchGuardSetsTheNearestReferencePointThenConfirms()
        {
            ItemRegistry.Items = new WorkPointList(new[] { new MXYZ(0, 0) });
            using (var window = new MainWindow())
            {
                window.StartCommand(LookupKeys.GetString(29432));
                var command = Assert.IsType<LaunchGuard>(window.Running);
                var camera = window.Viewer.ActiveView;
                ItemRegistry.Items = new WorkPointList(new[] { camera.ScreenToWorld(10, 10), camera.ScreenToWorld(100, 100) });
                bool? result = null;
                command.Exited += (s, e) => result = e.Result;
                Raise(window.Viewer, "OnMouseUp", MouseButtons.Left, 95, 98);
                Assert.True(command.IsRunning);
                Assert.Equal(ItemRegistry.Items[1], command.ReferencePoint);
                Raise(window.Viewer, "OnMouseUp", MouseButtons.Left, 0, 0);
                Assert.True(result);
            }
        }
    }
}

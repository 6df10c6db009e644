/*
 * Exercises commands started from a MainWindow by looked-up name. These are a licence check and a
 * startup check that refuse without the expected point cloud layers, a dialog command, file
 * collection and free-space checks, a recorder of pointer moves, and a guard that picks the
 * nearest reference point. Input reaches the viewer either through the protected mouse handlers or
 * as raw window messages. Message boxes opened during a call are closed by a timer that records
 * their texts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MsfBlend;
using MsfBlendCommon.Command;
using Xunit;
using MXYZ = CyraVio.Point3D;

namespace MsfBlend.Tests
{
    public class MellaRaCommandTests
    {
        /// <summary>
        /// Calls the protected Control handler by name with a single-click MouseEventArgs for the
        /// given button and position.
        /// </summary>
        private static void Raise(Control control, string handler, MouseButtons button, int x, int y)
        {
            typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(control, new object[] { new MouseEventArgs(button, 1, x, y, 0) });
        }

        /// <summary>Hands the control a pointer message with the buttons held (MK_ flags), as the windowing system does.</summary>
        private static void Send(Control control, int message, int held, int x, int y)
        {
            // The low word of lParam carries x and the high word carries y, so (10, 20) packs to
            // 0x0014000A. wParam carries the held-button flags, and the window target handles the
            // message as one the system sent.
            Message m = Message.Create(control.Handle, message, (IntPtr)held, (IntPtr)((y << 16) | x));
            control.WindowTarget.OnMessage(ref m);
        }

        /// <summary>Runs start with a timer that closes the message boxes it opens (Mono's MessageBoxForm); returns their texts.</summary>
        private static List<string> CloseMessages(Action start)
        {
            var texts = new List<string>();
            // A Windows Forms timer ticks on the UI thread only while messages are pumped, so it
            // fires while start is blocked in a modal message box loop.
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    // Copied with ToList before closing, since closing a form changes
                    // Application.OpenForms during the loop; each text is read from a private
                    // field.
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name.Contains("MessageBox")).ToList())
                    {
                        texts.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                        box.Close();
                    }
                };
                timer.Start();
                start();
            }
            return texts;
        }

        [Fact]
        public void LicenceCheckRefusesWithoutAReferenceCloudAndOpensWithIt()
        {
            using (var window = new MainWindow())
            {
                // Without a layer named SnapshotRegistry.OriginalLabel, the command must show the
                // refusal text and not start.
                List<string> shown = CloseMessages(() => window.StartCommand(LookupKeys.GetString(30380)));
                Assert.Contains(shown, t => t.Contains(MellaRa.Properties.Resources.LocalizedText55));
                Assert.Null(window.Running);
                // Creating the layer with that name is all the test does; the second start then
                // expects the command to find it and open its form.
                var reference = new PointCloudLayer { Name = SnapshotRegistry.OriginalLabel };
                try
                {
                    window.StartCommand(LookupKeys.GetString(30380));
                    Assert.IsType<LicenseCheckForm>(((CommandBase)window.Running).CommandForm);
                }
                finally
                {
                    reference.Close();
                }
            }
        }

        [Fact]
        public void AFailedProjectOpenLeavesNoReferenceCloudForTheLicenceCheck()
        {
            string folder = Path.Combine(Path.GetTempPath(), "msfblend-cut-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                // Each project line is tab separated: a point cloud named with OriginalLabel, then
                // a route whose file holds a single byte.
                File.WriteAllLines(Path.Combine(folder, Project.FileName), new[] { "RcrPointCloud\tlayer0\t" + SnapshotRegistry.OriginalLabel, "RcrRoute\tlayer1\tRoute" });
                File.WriteAllBytes(Path.Combine(folder, "layer1") + LookupKeys.GetString(30551), new byte[] { 1 });
                using (var window = new MainWindow())
                {
                    // The open must fail, and the licence check afterwards must still refuse, so a
                    // cloud read before the failure is not left behind.
                    Assert.ThrowsAny<Exception>(() => window.OpenProject(folder));
                    List<string> shown = CloseMessages(() => window.StartCommand(LookupKeys.GetString(30380)));
                    Assert.Contains(shown, t => t.Contains(MellaRa.Properties.Resources.LocalizedText55));
                    Assert.Null(window.Running);
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void DialogEndedBeforeAPickLeavesNoWindow()
        {
            using (var window = new MainWindow())
            {
                window.StartCommand(LookupKeys.GetString(5545));
                Form dialog = Assert.IsType<DialogCommand>(window.Running).CommandForm;
                // The dialog stays disabled until a pick. Ending the command at that point must
                // still remove the form from the open forms.
                Assert.False(dialog.Enabled);
                window.Running.Exit(false);
                Assert.DoesNotContain(dialog, Application.OpenForms.Cast<Form>());
            }
        }

        [Fact]
        public void StartupCheckNeedsBothCloudsThenHandsTheReferenceLinesOn()
        {
            var reference = new PointCloudLayer { Name = SnapshotRegistry.OriginalLabel };
            try
            {
                using (var window = new MainWindow())
                {
                    // With only the reference cloud present, the command must refuse with its
                    // message and leave nothing running.
                    List<string> shown = CloseMessages(() => window.StartCommand(LookupKeys.GetString(30106)));
                    Assert.Contains(shown, t => t.Contains(MellaRa.Properties.Resources.LocalizedText31));
                    Assert.Null(window.Running);
                    var cloud = new PointCloudLayer { Name = SnapshotRegistry.CorrectedLabel };
                    try
                    {
                        // The reference layer's source lines are set before the command starts;
                        // after OK, the corrected cloud must carry the same lines.
                        reference.SetSourceLines(new[] { "a", "b" });
                        window.StartCommand(LookupKeys.GetString(30106));
                        var command = (CommandBase)window.Running;
                        bool? result = null;
                        command.Exited += (s, e) => result = e.Result;
                        var form = Assert.IsType<StartupCheckForm>(command.CommandForm);
                        // Calls the private OK handler directly; the timer closes its confirmation
                        // box, and the box's text is then checked.
                        shown = CloseMessages(() => typeof(StartupCheckForm).GetMethod("btnOK_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { form, EventArgs.Empty }));
                        Assert.Contains(shown, t => t.Contains(MellaRa.Properties.Resources.LocalizedText29));
                        Assert.True(result);
                        Assert.Equal(new[] { "a", "b" }, cloud.SourceLines);
                    }
                    finally
                    {
                        cloud.Close();
                    }
                }
            }
            finally
            {
                reference.Close();
            }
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
                // Private members are reached by reflection. The test expects the collected list
                // to stay empty even though a file exists at each folder level.
                typeof(FileCollectCommand).GetMethod("CollectFiles", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(command, new object[] { folder });
                var collected = (List<string>)typeof(FileCollectCommand).GetField("collectedFiles", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(command);
                Assert.Empty(collected);
                MethodInfo space = typeof(FileScanCommand).GetMethod("HasEnoughFreeSpace", BindingFlags.NonPublic | BindingFlags.Static);
                // The free-space check gets the folder and every file under it; for two one-byte
                // files it must answer true.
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
                // 0x200 is WM_MOUSEMOVE with no buttons held. The same position is sent twice, and
                // the test expects it to be recorded once.
                Send(window.Viewer, 0x200, 0, 10, 20);
                Send(window.Viewer, 0x200, 0, 10, 20);
                Send(window.Viewer, 0x200, 0, 30, 40);
                var camera = window.Viewer.ActiveView;
                // Each recorded point is the active camera's normalized position of the pointer,
                // cut to its 2D part.
                Assert.Equal(new MXYZ[] { (CyraVio.Point2D)camera.ToNormalized(new System.Drawing.Point(10, 20)), (CyraVio.Point2D)camera.ToNormalized(new System.Drawing.Point(30, 40)) }, ItemRegistry.Items);
                bool? result = null;
                command.Exited += (s, e) => result = e.Result;
                // The right button pressed and released without a drag (WM_RBUTTONDOWN, WM_RBUTTONUP).
                Send(window.Viewer, 0x204, 2, 30, 40);
                Send(window.Viewer, 0x205, 0, 30, 40);
                // The recorder is read from a private field; after the right click its points must
                // be cleared and the command must have ended with false.
                var recorder = (ThresholdRecorder)typeof(LauncherCommand).GetField("connect06", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(command);
                Assert.Empty(recorder.Points);
                Assert.False(result);
                Assert.Null(window.Running);
            }
        }

        [Fact]
        public void LaunchGuardSetsTheNearestReferencePointThenConfirms()
        {
            // A one-point list is in place before the command starts. Once the command runs, the
            // list is replaced by two points at the normalized positions of (10, 10) and (100,
            // 100).
            ItemRegistry.Items = new WorkPointList(new[] { new MXYZ(0, 0) });
            using (var window = new MainWindow())
            {
                window.StartCommand(LookupKeys.GetString(29432));
                var command = Assert.IsType<LaunchGuard>(window.Running);
                var camera = window.Viewer.ActiveView;
                ItemRegistry.Items = new WorkPointList(new[] { camera.ToNormalized(new System.Drawing.Point(10, 10)), camera.ToNormalized(new System.Drawing.Point(100, 100)) });
                bool? result = null;
                command.Exited += (s, e) => result = e.Result;
                // A left release at (95, 98) lies nearest the (100, 100) point, so that point
                // becomes the reference and the command keeps running. A second release confirms
                // and ends it with true.
                Raise(window.Viewer, "OnMouseUp", MouseButtons.Left, 95, 98);
                Assert.True(command.IsRunning);
                Assert.Equal(ItemRegistry.Items[1], command.ReferencePoint);
                Raise(window.Viewer, "OnMouseUp", MouseButtons.Left, 0, 0);
                Assert.True(result);
            }
        }
    }
}

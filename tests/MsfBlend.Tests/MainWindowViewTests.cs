using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CyraVio;
using MsfBlend;
using Xunit;

namespace MsfBlend.Tests
{
    /// <summary>The main window's viewer as a user meets it: navigation, cameras, what an opened project shows.</summary>
    public class MainWindowViewTests
    {
        private static void Raise(Control control, string handler, EventArgs e) =>
            typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });

        [Fact]
        public void RightDragPansTheViewerAndThePointerGivesItTheWheel()
        {
            using (var window = new MainWindow())
            {
                window.Show();
                MapCamera camera = window.Viewer.TwoDView;
                Point3D expected = (Point3D)camera.Center + camera.ToNormalized(new Point(100, 100)) - camera.ToNormalized(new Point(160, 140));
                Raise(window.Viewer, "OnMouseEnter", EventArgs.Empty);
                Raise(window.Viewer, "OnMouseDown", new MouseEventArgs(MouseButtons.Right, 1, 100, 100, 0));
                Raise(window.Viewer, "OnMouseMove", new MouseEventArgs(MouseButtons.Right, 0, 160, 140, 0));
                Raise(window.Viewer, "OnMouseUp", new MouseEventArgs(MouseButtons.Right, 1, 160, 140, 0));
                Assert.Equal(expected.X, camera.Center.X, 6);
                Assert.Equal(expected.Y, camera.Center.Y, 6);
                // Mono hands the wheel to the focused control.
                Assert.True(window.Viewer.Focused);
            }
        }

        [Fact]
        public void ViewMenuSwitchesTheViewerBetweenItsCameras()
        {
            using (var window = new MainWindow())
            {
                var view = window.MainMenuStrip.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "&View");
                ToolStripMenuItem Item(string text) => view.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == text);
                Item("&3D orbit").PerformClick();
                Assert.Equal(ViewMode.Orbit, window.Viewer.CurrentViewMode);
                Assert.True(Item("&3D orbit").Checked);
                Item("&2D").PerformClick();
                Assert.Equal(ViewMode.TwoD, window.Viewer.CurrentViewMode);
                Assert.False(Item("&3D orbit").Checked);
            }
        }

        /// <summary>
        /// A project with a CAD line and point far from the origin and a route with a bend is saved, then
        /// opened in a shown main window and the view captured; answers whether a pixel near the
        /// line's middle, one near a CAD point and one near a station's cross line (off the centre line) are drawn (not
        /// white), then the view's centre. OpenTK needs the domain named after this assembly (see
        /// ImagePluginTests).
        /// </summary>
        [Fact]
        public void OpenedProjectIsFittedAndShowsTheCadLineAndPointAndTheRoutesCrossLines()
        {
            string folder = Path.Combine(Path.GetTempPath(), "msfblend-view-" + Guid.NewGuid().ToString("N"));
            var setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory };
            AppDomain domain = AppDomain.CreateDomain(typeof(MainWindowViewTests).Assembly.ManifestModule.Name, null, setup);
            try
            {
                using (var window = new MainWindow())
                {
                    var drawing = new Document4(true);
                    var walls = new LineStyle2("walls") { Color = Color.Blue, Visible = true };
                    drawing.AddStyle(walls);
                    drawing.Layers[0].AddLine(new Style(walls) { Color = Color.Blue }, 1000, 2060, 0, 1100, 2060, 0);
                    drawing.Layers[0].AddPoint(new Style(walls) { Color = Color.Blue }, 1020, 2080, 0, ShapeKind.Dot);
                    ((CadDocumentView)window.AddLayer(typeof(CadDocumentView))).SetDocument(new CadDocument(drawing));
                    var route = new Document();
                    route.Labels.Add(new NamedPoint("a", new Point3D(1000, 2000, 0), 0, 0, 0));
                    route.Labels.Add(new NamedPoint("b", new Point3D(1100, 2000, 0), 0, 0, 0));
                    route.Labels.Add(new NamedPoint("c", new Point3D(1100, 2100, 0), 0, 0, 0));
                    route.Rebuild();
                    ((RouteLayer)window.AddLayer(typeof(RouteLayer))).SetRoute(route);
                    Edge cross = route.Segments[1];
                    domain.SetData("points", new[] { 1050, 2060, 1020, 2080, cross.Start.X * 0.8 + cross.End.X * 0.2, cross.Start.Y * 0.8 + cross.End.Y * 0.2 });
                    window.SaveProject(folder);
                }
                domain.SetData("folder", folder);
                domain.DoCallBack(Look);
                Assert.Equal(new[] { 1.0, 1.0, 1.0, 1050, 2050 }, (double[])domain.GetData("seen"));
            }
            finally
            {
                // The domain is left to the end of the run: unloading it crashed Mono (a GDI+ read
                // from a stream the unload had closed).
                Directory.Delete(folder, true);
            }
        }

        private static void Look()
        {
            using (var window = new MainWindow())
            {
                window.Show();
                window.OpenProject((string)AppDomain.CurrentDomain.GetData("folder"));
                using (Bitmap image = window.Viewer.CaptureImage())
                {
                    CameraBase camera = window.Viewer.ActiveView;
                    double[] xy = (double[])AppDomain.CurrentDomain.GetData("points");
                    double[] seen = Enumerable.Range(0, xy.Length / 2).Select(i => camera.ProjectToWorld(new Point3D(xy[2 * i], xy[2 * i + 1], 0))).Select(s =>
                        Enumerable.Range(-1, 3).Any(dx => Enumerable.Range(-1, 3).Any(dy =>
                            image.GetPixel((int)s.X + dx, (int)s.Y + dy).ToArgb() != Color.White.ToArgb())) ? 1.0 : 0.0)
                        .Concat(new[] { window.Viewer.TwoDView.Center.X, window.Viewer.TwoDView.Center.Y }).ToArray();
                    AppDomain.CurrentDomain.SetData("seen", seen);
                }
            }
        }
    }
}

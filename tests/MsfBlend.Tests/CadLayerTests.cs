/*
 * Exercises the CAD layer, CadDocumentView, on one small drawing: saving and reloading it in the
 * CAB format, picking and snapping at screen points, undoing a recolour made through the layer
 * command's form, exporting to PDF and handing the drawing to the outside tool. The last three
 * tests run inside a MainWindow, which owns the viewer and the running command; the first two use
 * the layer alone. Screen points are worked out by hand from a ViewportInfo, or taken from the
 * layer's viewport, so that each pick lands at a known distance from an entity.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using CyraVio;
using MsfBlend;
using MsfBlendCommon.Command;
using MsfBlendCommon.Layer;
using MXY = CyraVio.Point2D;
using MXYZ = CyraVio.Point3D;
using Xunit;

namespace MsfBlend.Tests
{
    /// <summary>
    /// The base class supplies dir, the folder each test saves into.
    /// </summary>
    public class CadLayerTests : TempFolderTests
    {
        /// <summary>One layer (line style) "walls" holding a line (0,0)-(10,0) and a triangle.</summary>
        private static CadDocument Drawing()
        {
            var drawing = new Document4(true);
            var walls = new LineStyle2("walls") { Color = Color.Blue, Visible = true };
            drawing.AddStyle(walls);
            var style = new Style(walls) { Color = Color.Blue };
            // Six numbers are the two ends in x, y and z: a line from (0,0,0) to (10,0,0).
            drawing.Layers[0].AddLine(style, 0, 0, 0, 10, 0, 0);
            // Nine numbers are three corners, (20,0,0), (30,0,0) and (20,10,0); the largest x and
            // y among them, 30 and 10, are what the view range check expects.
            drawing.Layers[0].AddCurve(style, 20, 0, 0, 30, 0, 0, 20, 10, 0);
            return new CadDocument(drawing);
        }

        [Fact]
        public void CabSavedByTheLayerLoadsAgainWithItsEntities()
        {
            var layer = new CadDocumentView();
            layer.SetDocument(Drawing());
            // The third argument names the format to write; the load below is handed the same
            // folder and base path.
            layer.SaveToFiles(dir, Path.Combine(dir, "cad"), "CAD_CAB形式保存");

            var loaded = new CadDocumentView();
            loaded.LoadFromFiles(dir, Path.Combine(dir, "cad"));
            var grid = new C1FlexGrid();
            loaded.ViewProperties(grid);
            // Assert.Equal compares boxed values here, so the cell must hold the int 2; a string
            // "2" or a double 2.0 would fail.
            Assert.Equal(2, grid[2, 1]);
            // The index is 1, not 0: in the loaded document walls is the second layer.
            Assert.Equal("walls", loaded.Document.Layers[1].Name);
            // Points[1] of the first entity is the line's far end, so both entity order and point
            // order survive the round trip.
            Assert.Equal(new MXYZ(10, 0, 0), loaded.Document.Layers[1].Data[0].Points[1]);
            var range = new ViewRange();
            loaded.CheckViewRange(range);
            Assert.Equal(new MXYZ(30, 10, 0), range.Max);
        }

        [Fact]
        public void PickAndSnapFindTheEntityUnderTheMouse()
        {
            var layer = new CadDocumentView();
            layer.SetDocument(Drawing());
            // 10 pixels a unit, (15, 0) in the middle of a 300 x 200 view: x = 150 + 10 (X - 15), y = 100 - 10 Y.
            var view = new ViewportInfo(new Size(300, 200), new MXY(15, 0), 10);
            // (80,102) is X = 15 + (80 - 150)/10 = 8 and Y = (100 - 102)/10 = -0.2, which is 2
            // pixels below the middle part of the line.
            CADData line = layer.PickEntity(view, new Point(80, 102));
            Assert.IsType<LineShape>(line.Holder.Entry.Value);
            // (210,90) is (21,1), inside the triangle, since 21 - 20 + 1 = 2 ≤ 10, and 10 pixels
            // above its bottom edge; the same point gives null when isKoutiku is false.
            Assert.IsType<Triangle2>(layer.PickEntity(view, new Point(210, 90)).Holder.Entry.Value);
            Assert.Null(layer.PickEntity(view, new Point(210, 90), isKoutiku: false));
            // (150,150) is (15,-5), 50 pixels below the line and to the left of the triangle, so
            // nothing is picked.
            Assert.Null(layer.PickEntity(view, new Point(150, 150)));
            // (103,98) is (10.3,0.2), 3 pixels from the line's end, and the snap returns that end
            // point itself, not the mouse position.
            Assert.Equal(new MXYZ(10, 0, 0), layer.SnapPoint(view, new Point(103, 98)));
            // (120,60) is (12,4), about 45 pixels from the nearest end (10,0), which is too far to
            // snap.
            Assert.Null(layer.SnapPoint(view, new Point(120, 60)));
        }

        [Fact]
        public void ColourChangeOfALayerIsUndoneAndRedone()
        {
            using (var window = new MainWindow())
            {
                var layer = (CadDocumentView)window.AddLayer(typeof(CadDocumentView));
                layer.SetDocument(Drawing());
                // Starts the layer command; window.Running holds it afterwards.
                window.StartCommand("LayerStartupHost");
                // (5,0,0) is the middle of the line, turned into pixels by the layer's own
                // viewport of the window's viewer.
                PointF onLine = layer.GetViewport(window.Viewer).ToScreen(new MXYZ(5, 0, 0));
                var command = window.Running;
                // A click on the line picks it: its layer becomes the one to colour.
                command.GetType().GetMethod("OnLButtonUp", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(command, new object[] { window.Viewer, new MouseEventArgs(MouseButtons.Left, 1, (int)onLine.X, (int)onLine.Y, 0) });
                // The cast fails unless the running command derives from CommandBase and its form
                // is a LayerEditForm.
                var form = Assert.IsType<LayerEditForm>(((CommandBase)command).CommandForm);
                Assert.True(form.Enabled);

                // Setting Color on the form recolours both entities of the picked layer.
                form.Color = Color.Red;
                Func<Color[]> colours = () => layer.Document.Layers[1].Data.Select(d => ((ColoredEntity)d.Holder.Entity).Color).ToArray();
                Assert.Equal(new[] { Color.Red, Color.Red }, colours());
                // It takes two undos to get back to blue, because each entity's colour change is
                // its own undo step.
                Assert.True(layer.Undo());
                Assert.True(layer.Undo());
                Assert.Equal(new[] { Color.Blue, Color.Blue }, colours());
                // One redo replays only the first entity's change, so the steps are redone in the
                // order they were first made.
                Assert.True(layer.Redo());
                Assert.Equal(Color.Red, colours()[0]);
                Assert.Equal(Color.Blue, colours()[1]);
                // Ends the command before the window is disposed.
                command.Exit(true);
            }
        }

        [Fact]
        public void PdfExportWritesTheLayersLinesInDemoMode()
        {
            using (var window = new MainWindow())
            {
                var layer = (CadDocumentView)window.AddLayer(typeof(CadDocumentView));
                layer.SetDocument(Drawing());
                string path = Path.Combine(dir, "cad.pdf");
                // ExportPdf returns true, and the file is then read back as text lines.
                Assert.True(window.ExportPdf(path));
                string[] lines = File.ReadAllLines(path);
                Assert.Contains("demo 1", lines);
                // The line and the triangle's three sides share no corner: 2 + 3 coordinates, 4 lines.
                Assert.Equal(5, lines.Count(l => l.StartsWith("coord ")));
                // Coordinates are numbered from 0 in the order they are written: the line's ends
                // are 0 and 1, the triangle's corners are 2 to 4, and its last side closes back to
                // 2.
                Assert.Equal(new[] { "line 0 1", "line 2 3", "line 3 4", "line 4 2" }, lines.Where(l => l.StartsWith("line ")));
            }
        }

        [Theory]
        [InlineData("LineOutput")]
        [InlineData("RoutePath")]
        public void LauncherHandsTheToolAPathWithQuotesAndATrailingBackslash(string name)
        {
            using (var window = new MainWindow())
            {
                var layer = (CadDocumentView)window.AddLayer(typeof(CadDocumentView));
                layer.SetDocument(Drawing());
                // The name has quotes inside and a backslash at the end. On a Windows command
                // line, a backslash before a closing quote escapes that quote unless it is
                // doubled, so the name only comes back whole if the launcher escapes both.
                layer.Name = "a \"b\" c\\";
                string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MbpCadTool.log");
                // Removes the log of an earlier run so that it cannot pass this test; File.Delete
                // does nothing when the file is absent.
                File.Delete(log);
                window.StartCommand(name);
                // The log is read as soon as StartCommand returns, so the test needs the launcher
                // to wait for the tool to end.
                string[] args = File.ReadAllLines(log);
                // MbpCadTool writes one argument a line, and three arguments are expected.
                Assert.Equal(3, args.Length);
                Assert.True(File.Exists(args[0]));
                Assert.Equal(layer.Name, args[1]);
                Assert.Equal("04", args[2]);
                // The command is no longer running once the tool has been launched.
                Assert.Null(window.Running);
            }
        }
    }
}

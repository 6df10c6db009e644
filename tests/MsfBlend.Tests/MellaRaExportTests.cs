/*
 * Builds a two-label route inside a main window, pages it against a rectangular outline and widens
 * the first trail point's distance to 3 units past the first page's minimum deviation. It then
 * starts a command whose form exports the pages to a temporary file. The test reads the file back
 * as one comma-separated line per page and checks the fourth field.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using CyraVio;
using MsfBlend;
using MsfBlendCommon.Command;
using Xunit;

namespace MsfBlend.Tests
{
    public class MellaRaExportTests
    {
        [Fact]
        public void ExportWritesTheRoutePagesWithTheWiderTrailDistance()
        {
            // The GUID in the name keeps repeated or parallel runs from writing the same file.
            string file = Path.Combine(Path.GetTempPath(), "msfblend-export-" + System.Guid.NewGuid().ToString("N") + ".txt");
            List<PageRecord> pages;
            using (var window = new MainWindow())
            {
                var layer = (RouteLayer)window.AddLayer(typeof(RouteLayer));
                var route = new Document();
                route.Labels.Add(new NamedPoint("a", new Point3D(0, 0, 0), 0, 0, 0));
                route.Labels.Add(new NamedPoint("b", new Point3D(100, 0, 0), 0, 0, 0));
                route.Rebuild();
                layer.SetRoute(route);
                // The outline spans x -50 to 150 and y -5 to 10, so it encloses the route from
                // (0,0) to (100,0).
                layer.SetWaypoints(new List<Point3D> { new Point3D(-50, -5, 0), new Point3D(150, -5, 0), new Point3D(150, 10, 0), new Point3D(-50, 10, 0), new Point3D(-50, -5, 0) });
                layer.UpdateRoute(false);
                pages = layer.Pages;
                // Trails are rebuilt from the options and pages first, so that GetPoint(0) has a
                // point to return.
                layer.Trails.Rebuild(layer.RouteOptions, pages);
                layer.Trails.GetPoint(0).SetFirstDistance(-(pages[0].MinDeviation + 3));

                window.StartCommand(LookupKeys.GetString(7173));
                var form = Assert.IsType<CachePanelForm>(((CommandBase)window.Running).CommandForm);
                form.Export(file);
            }
            // The file is read only after the window is disposed, once the export has finished.
            string[] lines = File.ReadAllLines(file);
            File.Delete(file);

            Assert.True(pages.Count > 1);
            Assert.Equal(pages.Count, lines.Length);
            Assert.Equal(pages[0].MinDeviation + 3, double.Parse(lines[0].Split(',')[3], CultureInfo.InvariantCulture), 6);
            Assert.Equal(pages[1].MinDeviation, double.Parse(lines[1].Split(',')[3], CultureInfo.InvariantCulture), 6);
        }
    }
}

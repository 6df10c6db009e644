/*
 * Tests RouteLayer in two ways. The first saves a three-label Document under a header plus a
 * looked-up suffix, and loads it back through LoadFromFiles given the folder and the header. It
 * then checks the point count, the last position and the segment and option counts. The second
 * sets a straight route inside a rectangular outline, updates it and checks each leg's two
 * clearances.
 */
using System.Collections.Generic;
using System.IO;
using CyraVio;
using Xunit;

namespace MsfBlend.Tests
{
    public class MellaRaRouteTests
    {
        [Fact]
        public void RouteLayerLoadsARouteWrittenBy005sWriter()
        {
            string folder = Path.Combine(Path.GetTempPath(), "mellara-route-test");
            Directory.CreateDirectory(folder);
            string header = Path.Combine(folder, "route");
            var route = new Document();
            route.Labels.Add(new NamedPoint("a", new Point3D(0, 0, 1), 0, 0, 0));
            route.Labels.Add(new NamedPoint("b", new Point3D(100, 0, 2), 0, 0, 0));
            route.Labels.Add(new NamedPoint("c", new Point3D(100, 100, 3), 0, 0, 0));
            route.Rebuild();
            route.SaveFile(header + LookupKeys.GetString(30551));

            var layer = new RouteLayer();
            layer.LoadFromFiles(folder, header);
            Directory.Delete(folder, true);

            Assert.Equal(3, layer.RoutePoints.Count);
            // The z value 3 must survive the round trip, not just x and y.
            Assert.Equal(new Point3D(100, 100, 3), layer.RoutePoints[2].Position);
            Assert.Equal(route.Contours.Count, layer.RouteSegments.Count);
            Assert.Equal(route.Index.Count, layer.RouteOptions.Count);
        }

        [Fact]
        public void DeselectingMeasuresEachStationsClearanceToTheWaterArea()
        {
            var route = new Document();
            route.Labels.Add(new NamedPoint("a", new Point3D(0, 0, 0), 0, 0, 0));
            route.Labels.Add(new NamedPoint("b", new Point3D(100, 0, 0), 0, 0, 0));
            route.Rebuild();
            var layer = new RouteLayer();
            layer.SetRoute(route);
            // The outline is not closed by the layer, so its last point repeats the first.
            layer.SetWaypoints(new List<Point3D> { new Point3D(-50, -5, 0), new Point3D(150, -5, 0), new Point3D(150, 10, 0), new Point3D(-50, 10, 0), new Point3D(-50, -5, 0) });

            // The route runs along y = 0 and the outline's long edges lie at y = -5 and y = 10, so
            // each station is 5 from one edge and 10 from the other.
            layer.UpdateRoute(false);

            Assert.NotEmpty(layer.RouteLegs);
            // Each route option yields one leg.
            Assert.Equal(layer.RouteOptions.Count, layer.RouteLegs.Count);
            foreach (Edge leg in layer.RouteLegs)
            {
                // The sum and minimum are checked, not each field alone, so the test does not fix
                // which of Thickness or Bulge holds the 5 and which holds the 10.
                Assert.Equal(15.0, leg.Thickness + leg.Bulge, 6);
                Assert.Equal(5.0, System.Math.Min(leg.Thickness, leg.Bulge), 6);
            }
        }
    }
}

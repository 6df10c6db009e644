/*
 * Checks the route and drawing documents. The route tests build one alignment of four labelled
 * points, whose bends come from RouteOffsetBuilder. They compare stations, positions, headings and
 * projections with values worked out from circle and clothoid geometry, then save and reload the
 * route and feed the loaders bad files. The drawing tests build a Document4 with each kind of
 * shape and a placed block, reload it from the binary format, from a collection file and from the
 * CAD export, and check that the placements are applied on export. The last test reads the light
 * CAD export field by field.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using CyraVio;
using Xunit;

namespace MsfBlend.Tests
{
    /// <summary>Routes and drawings: stations along an alignment, round trips, damaged files.</summary>
    public class DocsRouteTests : TempFolderTests
    {
        /// <summary>
        /// A bend of radius 50 at B, then a spiral (A=30) - arc (R=50) - spiral (A=30) at C, both
        /// 90 degrees: the spirals are L = A²/R = 18 long and turn θ = L/2R = 0.18 rad.
        /// </summary>
        private static Document Alignment()
        {
            var d = new Document();
            // The three numbers after the position are the entry spiral, the radius and the exit
            // spiral of the bend at that point, matching the A and R values above: a plain bend of
            // 50 at B, spirals of 30 around an arc of 50 at C, and none at the ends.
            d.Labels.Add(new NamedPoint("A", new Point3D(0, 0, 0), 0, 0, 0));
            d.Labels.Add(new NamedPoint("B", new Point3D(100, 0, 0), 0, 50, 0));
            d.Labels.Add(new NamedPoint("C", new Point3D(100, 300, 0), 30, 50, 30));
            d.Labels.Add(new NamedPoint("D", new Point3D(300, 300, 0), 0, 0, 0));
            // Builds the bends from the labels; every test here locates, projects or saves only
            // after this step.
            RouteOffsetBuilder.GenerateOffsets(d);
            return d;
        }

        [Fact]
        public void StationsAndOffsetsAlongCurveAndSpiral()
        {
            Document d = Alignment();
            // Arc: tangent points (50,0) and (100,50); its middle lies at station 50 + 12.5π.
            Assert.True(d.TryLocate(50 + 12.5 * Math.PI, out Point2D mid, out MAngle heading, out _));
            // The arc's centre is (50,50), and its middle lies 45 degrees below the centre, at (50
            // + 50 cos 45°, 50 - 50 sin 45°), where 50 cos 45° = 25√2.
            Assert.Equal(50 + 25 * Math.Sqrt(2), mid.X, 6);
            Assert.Equal(50 - 25 * Math.Sqrt(2), mid.Y, 6);
            // Headings count counter-clockwise from +x: the first leg runs at 0 and the second at
            // 90, so halfway round the bend the heading is 45.
            Assert.Equal(45, heading.Degree, 6);

            // Clothoid end (x, y) for L = 18, θ = 0.18; the entry spiral at C starts
            // T = (R + p)·tan45° + k before C, with shift p and abscissa k of the arc centre.
            double t = 0.18, x = 18 * (1 - t * t / 10 + Math.Pow(t, 4) / 216), y = 18 * (t / 3 - Math.Pow(t, 3) / 42);
            // p = y - R(1 - cos θ) and k = x - R sin θ; with x ≈ 17.942 and y ≈ 1.0775 these give
            // p ≈ 0.270, k ≈ 8.990 and a tangent length of about 59.26.
            double tangent = 50 + (y - 50 * (1 - Math.Cos(t))) + (x - 50 * Math.Sin(t));
            // The arc at B ends at (100,50), at station 50 + 25π ≈ 128.54. The straight from y =
            // 50 to y = 300 - tangent adds 250 - tangent, so the spiral starts near station
            // 319.28.
            double spiralStart = 50 + 25 * Math.PI + (250 - tangent);
            Assert.True(d.TryLocate(spiralStart + 18, out Point2D end, out heading, out _));
            // The bend at C turns right, from +y to +x, so the spiral's offset y is added to x and
            // its run x is measured along +y from 300 - tangent.
            Assert.Equal(100 + y, end.X, 5);
            Assert.Equal(300 - tangent + x, end.Y, 5);
            // Turning right takes θ, in degrees, off the heading of 90.
            Assert.Equal(90 - t * 180 / Math.PI, heading.Degree, 5);

            // Offsets: a point 5 beside the first leg, and one 3 off the spiral on its normal.
            Assert.True(d.TryProject(new Point2D(20, 5), out Point2D foot, out double station, out _));
            Assert.Equal(new Point2D(20, 0), foot);
            Assert.Equal(20, station, 9);
            Assert.True(d.TryLocate(spiralStart + 9, out Point2D onSpiral, out heading, out _));
            // (sin h, -cos h) is the unit normal to the right of heading h; for h = 90 it is
            // (1,0).
            Point2D normal = new Point2D(Math.Sin(heading.Radian), -Math.Cos(heading.Radian)) * 3;
            Assert.True(d.TryProject(onSpiral + normal, out foot, out station, out MAngle projected));
            // Projecting the offset point gives back the station it was made from and the spiral's
            // heading there.
            Assert.Equal(spiralStart + 9, station, 5);
            Assert.Equal(heading.Degree, projected.Degree, 5);

            StationEntryBuilder.Generate(d);
            StationBuilder.GenerateStations(d);
            // Index holds the stations in order; the Priority of the last one is the total length
            // of the route.
            Vertex last = d.Index.Last();
            // The sum is the spiral start, plus two spirals of 18, plus the arc between them,
            // which turns π/2 - 0.36 rad, plus the last straight of 200 - tangent: about 319.28 +
            // 36 + 60.54 + 140.74 = 556.56.
            Assert.Equal(spiralStart + 36 + 50 * (Math.PI / 2 - 0.36) + 200 - tangent, last.Priority, 3);
        }

        [Fact]
        public void RouteRoundTrip()
        {
            Document d = Alignment();
            StationEntryBuilder.Generate(d);
            StationBuilder.GenerateStations(d);
            string path = Path.Combine(dir, "r.route");
            d.SaveFile(path);

            Document back = Document.Load(path);
            Assert.Equal(d.Labels.Select(p => p.Label), back.Labels.Select(p => p.Label));
            // Labels[2] is C, whose FirstValue is the 30 it was made with.
            Assert.Equal(30, back.Labels[2].FirstValue);
            Assert.Equal(d.Contours.Count, back.Contours.Count);
            // Contours are compared by their count and by one centre; using index 4 needs at least
            // five contours.
            Assert.Equal(d.Contours[4].Center, back.Contours[4].Center);
            // The reload keeps as many stations as were generated.
            Assert.Equal(d.Index.Count, back.Index.Count);
            Assert.Equal(d.Index[5].Heading.Degree, back.Index[5].Heading.Degree);
        }

        [Fact]
        public void RouteWithAnotherHeaderIsRejected()
        {
            string path = Path.Combine(dir, "r.route");
            File.WriteAllText(path, "not a route file at all");
            // A file that lacks the route header gives FileLoadException, not some other error.
            Assert.Throws<FileLoadException>(() => Document.Load(path));
        }

        [Fact]
        public void LabelledPointsRoundTripAndNewerVersionIsRejected()
        {
            string path = Path.Combine(dir, "p.pts");
            // The .pts extension chooses the labelled-points format for both saving and loading.
            Alignment().SaveByExtension(path);
            Document back = Document.LoadByExtension(path);
            Assert.Equal(new[] { "A", "B", "C", "D" }, back.Labels.Select(p => p.Label));
            Assert.Equal(new Point3D(100, 300, 0), back.Labels[2].Position);
            // The SecondValue of C is its radius, 50.
            Assert.Equal(50, back.Labels[2].SecondValue);

            byte[] bytes = File.ReadAllBytes(path);
            // Overwrites the first byte, which the test takes as the version, with 5; the loader
            // must refuse such a file with FileLoadException.
            bytes[0] = 5;
            File.WriteAllBytes(path, bytes);
            Assert.Throws<FileLoadException>(() => Document.LoadByExtension(path));
        }

        /// <summary>
        /// A drawing of two layers: the root one (placed at (10,0), scale 2, turned 90 degrees) with
        /// several shapes, and a block placed inside it.
        /// </summary>
        private static Document4 Drawing()
        {
            var doc = new Document4(true) { Name = "n", Title = "t" };
            var red = new LineStyle2("red", Color.Red, Rank.Dash, 2f);
            doc.AddStyle(red);
            ShapeCollection root = doc.Layers[0];
            Style first = doc.GetFirstStyleReference(), second = new Style(red) { IsVisible = false, Color = Color.Blue };
            // Shape 0 is a line from (0,0) to (1,0) on the drawing's first style.
            root.AddLine(first, 0, 0, 1, 0);
            // Shape 1 is a circle on the hidden blue style of the red layer; the round trip checks
            // its style.
            root.AddCircle(second, 5, 5, 2, 0, 90);
            // Shape 2: the round trip reads back radii 4 and 2, angles 10 and 80 and a turn of 30,
            // which are the last five numbers here.
            root.AddArc(second, 1, 2, 4, 2, 10, 80, 30);
            // Shapes 3 and 4 are a square point marker and a three-point spline.
            root.AddPoint(first, 3, 4, ShapeKind.Square, 2.5, 15);
            root.AddSpline(first, new PointList(new[] { new Point3D(0, 0, 0), new Point3D(1, 1, 0), new Point3D(2, 0, 0) }));
            // Shape 5 is the text "abc", of height 2 and width 1.5, centred, at 30 degrees.
            root.AddText(second, 1, 1, "abc", 2, 1.5, TextAlignment.MiddleCenter, 30);
            var block = new ShapeCollection("block");
            block.AddLine(first, 0, 0, 0, 1);
            doc.AddLayer(block);
            // The block is itself a layer of the drawing (Layers[1]), and the root's seventh shape
            // is its placement at (7,8).
            root.AddPlacement(new Placement(block, 7, 8));
            PlacementView view = doc.RootNode;
            // These three lines set the root's transform, which the CAD round trip checks.
            view.Origin = new Point3D(10, 0, 0);
            view.Scale = new Point3D(2, 2, 1);
            view.Rotation = new MAngle(90);
            return doc;
        }

        [Fact]
        public void DrawingRoundTrip()
        {
            string path = Path.Combine(dir, "d.bin");
            Document4 doc = Drawing();
            doc.SaveBinary(path, null);

            Document4 back = Document4.LoadBinary(path, null);
            Assert.Equal(new[] { "n", "t" }, new[] { back.Name, back.Title });
            Assert.Equal(doc.Styles.Select(s => s.Name), back.Styles.Select(s => s.Name));
            // Styles[1] is red; index 0 is the drawing's first style.
            Assert.Equal(Rank.Dash, back.Styles[1].LineType);
            Assert.Equal(2, back.Layers.Count);
            var shapes = back.Layers[0].Shapes;
            // Six shapes plus the placement.
            Assert.Equal(7, shapes.Count);
            var ellipse = (Arc2)((GeometryEntry)shapes[2]).Value;
            Assert.Equal(new[] { 4.0, 2, 10, 80, 30 }, new[] { ellipse.RadiusX, ellipse.RadiusY, ellipse.StartAngle.Degree, ellipse.EndAngle.Degree, ellipse.Rotation.Degree });
            var text = (TextShape)((GeometryEntry)shapes[5]).Value;
            Assert.Equal(new object[] { "abc", 2.0, 1.5, 30.0, TextAlignment.MiddleCenter }, new object[] { text.Text, text.Height, text.Width, text.Angle.Degree, text.Alignment });
            // The Key of a geometry entry is its Style: the red layer's name, with the blue colour
            // and the hidden state set on the style itself.
            var style = ((GeometryEntry)shapes[1]).Key;
            Assert.Equal(new object[] { "red", Color.Blue.ToArgb(), false }, new object[] { style.Layer.Name, style.Color.ToArgb(), style.IsVisible });
            var placed = (Placement)shapes[6];
            // Same, not Equal: the placement refers to the reloaded block layer object itself.
            Assert.Same(back.Layers[1], placed.Owner);
            Assert.Equal(new Point3D(7, 8, 0), placed.Origin);
        }

        [Fact]
        public void DrawingCollectionRoundTripAndDamagedDrawingIsRejected()
        {
            string path = Path.Combine(dir, "c.bin");
            var second = new Document4(true) { Name = "second" };
            second.Layers[0].AddLine(new Style(second.GetFirstStyleReference()) { Color = Color.Green }, 0, 0, 1, 1);
            var all = new RecordCollection { Drawing(), second };
            all.Save(path, null);
            RecordCollection back = RecordCollection.Load(path, null);
            // The drawings come back in the order they were saved.
            Assert.Equal(new[] { "n", "second" }, back.Select(d => d.Name));
            Assert.Equal(7, back[0].Layers[0].Shapes.Count);
            // The second drawing's shape keeps its own style, not the first drawing's style of the same number.
            Assert.Equal(Color.Green.ToArgb(), ((GeometryEntry)back[1].Layers[0].Shapes[0]).Key.Color.ToArgb());

            File.WriteAllText(path, "garbage that is no drawing");
            // Plain text is not a drawing, so LoadBinary gives FileLoadException.
            Assert.Throws<FileLoadException>(() => Document4.LoadBinary(path, null));
        }

        /// <summary>
        /// The CAD export flattens placements through the placement transform: scale, then turn,
        /// then move, as the viewer draws them, so (0,0)-(1,0) lands on (10,0)-(10,2); the block's
        /// (0,0)-(0,1), placed at (7,8) in the root, goes through its own placement first and the
        /// root's after it, to (-6,14)-(-8,14).
        /// </summary>
        [Fact]
        public void CadRoundTripAppliesThePlacement()
        {
            string path = Path.Combine(dir, "d.dxf");
            Drawing().Save(path, null);

            Document4 back = Document4.LoadFromFile(path, null, null);
            Assert.Equal("red", back.Styles[1].Name);
            var shapes = back.Layers[0].Shapes.Cast<GeometryEntry>().ToList();
            // The placement comes back as a seventh plain line: the block's line, flattened into
            // the root.
            Assert.Equal(7, shapes.Count);
            var line = (LineShape)shapes[0].Value;
            Assert.Equal(10, line.Start.X, 9);
            Assert.Equal(0, line.Start.Y, 9);
            Assert.Equal(10, line.End.X, 9);
            Assert.Equal(2, line.End.Y, 9);
            var block = (LineShape)shapes[6].Value;
            // Rounding to 9 places clears the floating-point noise of cos 90°, which is not
            // exactly 0.
            Assert.Equal(new[] { -6.0, 14, -8, 14 }, new[] { block.Start.X, block.Start.Y, block.End.X, block.End.Y }.Select(v => Math.Round(v, 9)));
            // The circle keeps its own blue, not the red of its layer style.
            Assert.Equal(Color.Blue.ToArgb(), shapes[1].Key.Color.ToArgb());
            Assert.Equal("abc", ((TextShape)shapes[5].Value).Text);
        }

        [Fact]
        public void DamagedCadFileIsRejected()
        {
            string path = Path.Combine(dir, "d.dxf");
            // These DXF group pairs open a HEADER section and stop there, with no ENDSEC and no
            // EOF.
            File.WriteAllText(path, "0\nSECTION\n2\nHEADER\n");
            Assert.Throws<FileLoadException>(() => Document4.LoadFromFile(path, null, null));
        }

        [Fact]
        public void LightCadExportCountsItsRecordsAndPlacesThem()
        {
            var doc = new Document4(true);
            // One line from (0,0) to (1,0) under the same root transform as Drawing, so it lands
            // on (10,0)-(10,2).
            doc.Layers[0].AddLine(doc.GetFirstStyleReference(), 0, 0, 1, 0);
            doc.RootNode.Origin = new Point3D(10, 0, 0);
            doc.RootNode.Scale = new Point3D(2, 2, 1);
            doc.RootNode.Rotation = new MAngle(90);
            string path = Path.Combine(dir, "d.lcd");
            doc.Save(path, null);

            using (var reader = new BinaryReader(File.OpenRead(path)))
            {
                // Skips as many chars as the table string has.
                reader.ReadChars(StringTable.jau(19463).Length);
                // Two ints that must read 0 and then 1.
                Assert.Equal(new[] { 0, 1 }, new[] { reader.ReadInt32(), reader.ReadInt32() });
                // Skips a count, then twice that many bytes, then 8 more bytes.
                reader.ReadBytes(reader.ReadInt32() * 2 + 8);
                // Two ints follow, and each must be 1.
                Assert.Equal(1, reader.ReadInt32());
                Assert.Equal(1, reader.ReadInt32());
                // The line's start and end carry the root transform: (10,0) and (10,2).
                Point3D start = reader.ReadPoint3(), end = reader.ReadPoint3();
                Assert.Equal(10, start.X, 9);
                Assert.Equal(10, end.X, 9);
                Assert.Equal(2, end.Y, 9);
            }
        }
    }
}

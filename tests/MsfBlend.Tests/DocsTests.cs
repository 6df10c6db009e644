/*
 * Checks the cross-section, mesh and placemark documents, and the edit journal of the triangle
 * mesh. Each file format is saved into the base class's dir, loaded back and compared field by
 * field. The file is then damaged, by a changed version byte or a cut-off end, and the loader must
 * throw FileLoadException. The placemark test reads a KML file into a drawing through a
 * reprojector set to WGS84, and a nesting test feeds the loader too deep an XML tree. The journal
 * test splits a triangle, inverts the journal to undo and then to redo the split, and merges the
 * split back by hand.
 */
using System;
using System.IO;
using System.Linq;
using CyraVio;
using Xunit;

namespace MsfBlend.Tests
{
    /// <summary>Documents and file formats: round trips, damaged files, undo.</summary>
    public class DocsTests : TempFolderTests
    {
        [Fact]
        public void CrossSectionsRoundTrip()
        {
            var doc = new Document3 { Title = "t", Author = "a" };
            var first = new Shape { Title = "km 1", Radius = 2.5 };
            first.AddPoint(new Point3D(1, 2, 3), 4, null);
            // AddSegment takes two points, each followed by a number; the reload checks the end
            // point (5,0,1).
            first.AddSegment(new Point3D(0, 0, 0), 1, new Point3D(5, 0, 1), 2, null);
            first.AddText(new Point2D(3, 4), "x");
            doc.AddPage(first);
            // The second page is empty, so only its title has to survive.
            doc.AddPage(new Shape { Title = "km 2" });
            string path = Path.Combine(dir, "s.bin");
            doc.Save(path, null);

            Document3 back = Document3.Load(path, null);
            Assert.Equal(new[] { "km 1", "km 2" }, back.Pages.Select(p => p.Title));
            Assert.Equal(2.5, back.Pages[0].Radius);
            // Point, segment and text: three elements in the order they were added, so index 1 is
            // the segment and index 2 the text.
            Assert.Equal(3, back.Pages[0].Elements.Count);
            var line = (LineElement)back.Pages[0].Elements[1];
            Assert.Equal(new Point3D(5, 0, 1), line.EndPoint);
            Assert.Equal("x", ((LabelElement)back.Pages[0].Elements[2]).Text);
        }

        [Fact]
        public void CrossSectionsOfANewerVersionAreRejected()
        {
            string path = Path.Combine(dir, "s.bin");
            new Document3().Save(path, null);
            byte[] bytes = File.ReadAllBytes(path);
            // Sets to 5 the byte at the index given by the length of that table string; the test
            // name treats this byte as the version, which must then be too new to load.
            bytes[StringTable.jau(22050).Length] = 5;
            File.WriteAllBytes(path, bytes);
            Assert.Throws<FileLoadException>(() => Document3.Load(path, null));
        }

        private static Document2 SmallMesh()
        {
            var doc = new Document2();
            // Three mesh points: a at grid (0,0), b to its right at x 1, and c below it at y 1,
            // each in a different state.
            var a = new MeshPoint { GridX = 0, Position = new Point3D(0, 0, 1), State = SectionKind.Active };
            var b = new MeshPoint { GridX = 1, Position = new Point3D(1, 0, 2), State = SectionKind.Boundary };
            var c = new MeshPoint { GridY = 1, Position = new Point3D(0, 1, 3), State = SectionKind.Excluded };
            // Neighbour links are object references, which the reload must rebuild.
            a.RightNeighbor = b;
            a.DownNeighbor = c;
            doc.Elements.AddRange(new[] { a, b, c });
            doc.View.RowCount = 2;
            return doc;
        }

        [Fact]
        public void MeshRoundTrip()
        {
            string path = Path.Combine(dir, "m.bin");
            SmallMesh().SaveToFile(path, null);

            Document2 back = Document2.LoadFile(path, null);
            Assert.Equal(3, back.Elements.Count);
            Assert.Equal(2, back.View.RowCount);
            // Same: the links point at the loaded elements themselves.
            Assert.Same(back.Elements[1], back.Elements[0].RightNeighbor);
            Assert.Same(back.Elements[2], back.Elements[0].DownNeighbor);
            Assert.Equal(new Point3D(0, 1, 3), back.Elements[2].Position);
            // The Boundary and Excluded states come back as the IsBoundary and IsExcluded flags.
            Assert.True(back.Elements[1].IsBoundary);
            Assert.True(back.Elements[2].IsExcluded);
        }

        [Fact]
        public void TruncatedMeshIsRejected()
        {
            string path = Path.Combine(dir, "m.bin");
            SmallMesh().SaveToFile(path, null);
            byte[] bytes = File.ReadAllBytes(path);
            // Cuts off the last 100 bytes; the short read must give FileLoadException.
            File.WriteAllBytes(path, bytes.Take(bytes.Length - 100).ToArray());
            Assert.Throws<FileLoadException>(() => Document2.LoadFile(path, null));
        }

        /// <summary>
        /// Three placemarks: a point; a line string inside a Folder, whose coordinates are split by
        /// a space and a newline; and a polygon with an outer ring of four points and an inner
        /// ring.
        /// </summary>
        private const string Kml = "<kml xmlns='http://www.opengis.net/kml/2.2'><Document><name>d</name>"
            + "<Placemark><name>p</name><Point><coordinates>139.1,35.2,0</coordinates></Point></Placemark>"
            + "<Folder><Placemark><LineString><coordinates>1,2 3,4\n5,6</coordinates></LineString></Placemark></Folder>"
            + "<Placemark><Polygon><outerBoundaryIs><LinearRing><coordinates>0,0 1,0 1,1 0,0</coordinates></LinearRing></outerBoundaryIs>"
            + "<innerBoundaryIs><LinearRing><coordinates>9,9 9,9 9,9</coordinates></LinearRing></innerBoundaryIs></Polygon></Placemark>"
            + "</Document></kml>";

        [Fact]
        public void PlacemarksAreImportedIntoADrawing()
        {
            string path = Path.Combine(dir, "k.map");
            File.WriteAllText(path, Kml);
            var projector = new ScaledReprojector();
            // 4326 is WGS84, the system KML coordinates are given in, so the test expects
            // longitude and latitude to come through unchanged.
            projector.SetTargetProjection(4326);

            Document4 drawing = Document4.LoadFromFile(path, projector, null);
            var shapes = drawing.RootNode.Owner.Shapes.Cast<GeometryEntry>().Select(e => e.Value).ToList();
            // One shape per placemark, the one in the folder included; the inner ring makes no
            // shape of its own.
            Assert.Equal(3, shapes.Count);
            var point = (PointMarker)shapes[0];
            Assert.Equal(139.1, point.Center.X, 6);
            Assert.Equal(35.2, point.Center.Y, 6);
            // A newline separates coordinate tuples just as a space does, giving x values 1, 3 and
            // 5.
            Assert.Equal(new[] { 1.0, 3, 5 }, ((PointList)shapes[1]).Points.Select(p => Math.Round(p.X, 6)));
            // The outer ring's four points, with the closing repeat of (0,0) kept.
            Assert.Equal(4, ((PointList)shapes[2]).Points.Count);
        }

        [Fact]
        public void TooDeepPlacemarkFileIsRejected()
        {
            // 102 nested elements inside kml, 103 levels in all, are too deep for the loader,
            // which throws InvalidOperationException.
            string deep = string.Concat(Enumerable.Repeat("<a>", 102)) + string.Concat(Enumerable.Repeat("</a>", 102));
            Assert.Throws<InvalidOperationException>(() => DocumentLoader.LoadFromReader(new StringReader("<kml>" + deep + "</kml>")));
        }

        [Fact]
        public void JournalUndoesASplitOfATriangle()
        {
            Point2 p1 = new Point2(0, 0), p2 = new Point2(4, 0), p3 = new Point2(0, 4);
            // e1 starts at p1, e2 at p2 and e3 at p3, and Next links them into one loop.
            HalfEdge e1 = new HalfEdge { Vertex = p1 }, e2 = new HalfEdge { Vertex = p2 }, e3 = new HalfEdge { Vertex = p3 };
            e1.Next = e2;
            e2.Next = e3;
            e3.Next = e1;
            var mesh = new Mesh { Journal = new EditJournal() };
            e1.IsMarked = true;
            // e1 is marked both by its flag and by the mesh's list, and undo must restore both.
            mesh.MarkedEdges.Add(e1);

            // Splitting at (1,1), inside the triangle, gives three triangles; the edge returned
            // runs from the new vertex to p1, and e1 gets a new Next.
            HalfEdge inner = mesh.SplitTriangle(e1, new Point2(1, 1));
            Assert.Equal(3, mesh.MarkedEdges.Count);
            Assert.Same(p1, inner.Next.Vertex);
            Assert.NotSame(e2, e1.Next);

            // Invert undoes the recorded steps and returns a journal that redoes them.
            EditJournal redo = mesh.Journal.Invert(mesh);
            Assert.Same(e2, e1.Next);
            Assert.Same(e3, e2.Next);
            Assert.Same(e1, e3.Next);
            Assert.Equal(new[] { e1 }, mesh.MarkedEdges);
            Assert.True(e1.IsMarked && !e2.IsMarked && !e3.IsMarked);

            redo.Invert(mesh);
            // e3 runs from p3 to p1, and its Next leaves p1 for the new vertex, so the edge after
            // that starts at (1,1).
            Assert.Equal(1.0, e3.Next.Next.Vertex.TmX);
            Assert.Equal(3, mesh.MarkedEdges.Count);

            // Removing the inner vertex again joins the three triangles into the first one.
            mesh.Journal = null;
            // The journal was cleared just before, so this merge is not recorded.
            mesh.MergeSplit(inner);
            Assert.True(e1.Next == e2 && e2.Next == e3 && e3.Next == e1);
            // One marked edge again, as before the split.
            Assert.Single(mesh.MarkedEdges);
        }
    }
}

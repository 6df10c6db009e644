/*
 * Each test gets a fresh temporary folder from TempFolderTests. A tiled raster is saved and
 * reopened with its size, tile layout and pixels intact, and a raster file cut short must fail to
 * load. Rows are written to a Database and read back through parameters, inside a transaction. A
 * point is projected to code 3857 by ScaledReprojector and back to degrees by Reprojector.
 */
using System;
using System.Drawing;
using System.IO;
using Xunit;

namespace MsfBlend.Tests
{
    public class RasterDataTests : TempFolderTests
    {
        [Fact]
        public void RasterTilesSurviveSaveAndOpen()
        {
            // 600 x 520 pixels: 2 x 2 tiles, the right and bottom ones partial.
            string image = Path.Combine(dir, "in.png");
            using (var bitmap = new Bitmap(600, 520))
            {
                using (Graphics g = Graphics.FromImage(bitmap)) g.Clear(Color.Blue);
                // One pixel is marked in the first tile and one in the bottom-right partial tile,
                // so the test shows that the edge tiles keep their data.
                bitmap.SetPixel(10, 5, Color.Red);
                bitmap.SetPixel(590, 515, Color.Lime);
                bitmap.Save(image);
            }
            TiledRaster raster = TiledRaster.OpenFile(image);
            string file = Path.Combine(dir, "out.raster");
            raster.Save(file, null);

            TiledRaster read = TiledRaster.OpenFileWithProgress(file, null);
            Assert.Equal(new Size(600, 520), read.Dimensions);
            Assert.Equal(4, read.TileCount);
            // 88 = 600 - 512 and 8 = 520 - 512, so the bottom-right tile covers only the leftover
            // strip beyond 512 pixels in each direction.
            Assert.Equal(new Rectangle(512, 512, 88, 8), read.GetTile(3).Bounds);
            for (int i = 0; i < read.TileCount; i++)
                Assert.Equal(raster.GetTile(i).pixels, read.GetTile(i).pixels);
            Assert.Equal(raster.GetFirstTile().pixels, read.GetFirstTile().pixels);
            using (Bitmap back = read.ToBitmap())
            {
                Assert.Equal(Color.Red.ToArgb(), back.GetPixel(10, 5).ToArgb());
                Assert.Equal(Color.Lime.ToArgb(), back.GetPixel(590, 515).ToArgb());
                // (300, 300) lies in the first tile away from the red mark, so it must still show
                // the fill colour.
                Assert.Equal(Color.Blue.ToArgb(), back.GetPixel(300, 300).ToArgb());
            }
        }

        [Fact]
        public void TruncatedRasterFileIsRejected()
        {
            string file = Path.Combine(dir, "cut.raster");
            var raster = new TiledRaster();
            raster.SetSize(600, 520);
            raster.Save(file, null);
            // File.OpenWrite keeps the file's length, so SetLength is what cuts off the tail. The
            // load must then throw FileLoadException instead of returning a partial raster.
            using (var stream = File.OpenWrite(file)) stream.SetLength(stream.Length - 786432);
            Assert.Throws<FileLoadException>(() => TiledRaster.OpenFileWithProgress(file, null));
        }

        [Fact]
        public void DatabaseStoresAndReadsRowsWithParameters()
        {
            var db = new Database();
            // LastError is passed as the assertion message so that a failed open reports its
            // reason.
            Assert.True(db.TryOpen("Data Source=" + Path.Combine(dir, "test.db")), db.LastError);
            db.OpenConnection();
            db.ExecuteNonQuery2("create table layers (id integer primary key, name text)");
            db.BeginTransaction();
            var insert = db.CreateCommand("insert into layers (name) values (@name)");
            // The apostrophe goes in as a parameter value rather than into the SQL text, so it
            // needs no quoting.
            insert.Parameters.AddWithValue("@name", "it's a layer");
            insert.ExecuteNonQuery();
            db.CommitTransaction();
            var query = db.CreateCommand("select name from layers where id = @id");
            // The table started empty, so id 1 is the key of the single row just inserted.
            query.Parameters.AddWithValue("@id", 1);
            Assert.Equal("it's a layer", query.ExecuteScalar());
            Assert.True(db.TableExists("layers"));
            Assert.False(db.TableExists("missing"));
            Assert.Equal(1, db.ExecuteDataTable("select * from layers").Rows.Count);
            db.CloseConnection();
        }

        [Fact]
        public void KnownPointReprojectsBothWays()
        {
            var forward = new ScaledReprojector();
            forward.SetTargetProjection(3857);
            // The arguments go in as longitude, then latitude. The expected X is π·6378137/2, a
            // quarter of the circumference of a sphere with a 6378137 m radius, which is where 90°
            // of longitude lands.
            CyraVio.Point2D mercator = forward.ProjectPoint(90.0, 45.0);
            Assert.Equal(10018754.171394622, mercator.X, 3);
            Assert.Equal(5621521.486192066, mercator.Y, 3);

            var back = new Reprojector();
            back.SetTargetProjection(3857);
            CyraVio.Point2D degrees = back.ProjectPoint(mercator.X, mercator.Y);
            // The inverse must give back the degrees to 9 decimal places, which is tighter than
            // the 3 places used for the metre values.
            Assert.Equal(90.0, degrees.X, 9);
            Assert.Equal(45.0, degrees.Y, 9);
        }
    }
}

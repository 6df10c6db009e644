using System.Configuration;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using CyraVio;
using Xunit;

namespace MsfBlend.Tests
{
    public class MellaRaDataTests
    {
        [Theory]
        [InlineData(CompressionLevel.NoCompression)]
        [InlineData(CompressionLevel.Optimal)]
        public void InflaterReadsWhatDeflateStreamWrote(CompressionLevel level)
        {
            byte[] data = Encoding.ASCII.GetBytes(string.Concat(Enumerable.Range(0, 3000).Select(i => (i * i % 97).ToString() + "ab")));
            var packed = new MemoryStream();
            using (var deflate = new DeflateStream(packed, level, true))
                deflate.Write(data, 0, data.Length);
            packed.Position = 0;
            var output = new MemoryStream();
            Inflater.Inflate(packed, output);
            Assert.Equal(data, output.ToArray());
        }

        [Fact]
        public void SnapshotRegistryHoldsTwoSnapshots()
        {
            Assert.NotNull(SnapshotRegistry.OriginalSnapshot);
            Assert.NotNull(SnapshotRegistry.CorrectedSnapshot);
            Assert.NotSame(SnapshotRegistry.OriginalSnapshot, SnapshotRegistry.CorrectedSnapshot);
            Assert.NotNull(SnapshotRegistry.PointSettings);
            lock (SnapshotRegistry.SyncRoot)
            {
                var points = new[] { new PageRecord { X = 1, Y = 2, Z = 3 } };
                SnapshotRegistry.OriginalSnapshot.Capture(1.0, points, null);
                Assert.True(SnapshotRegistry.OriginalSnapshot.Matches(1.0, points));
                Assert.False(SnapshotRegistry.CorrectedSnapshot.Matches(1.0, points));
            }
        }

        [Fact]
        public void AreaSectionsFileLoadsWhatWasSaved()
        {
            var set = new PointSet();
            var trail = new PointTrail { Anchor = new Point2D(10, 20), Heading = new MAngle(90), Offset = 4 };
            trail.SetFirstDistance(-2);
            trail.SetSecondDistance(3);
            trail.TryAddUnique(new Point2D(1, 5));
            trail.TryAddUnique(new Point2D(2, 7));
            set.AddPoint(trail);
            string file = Path.Combine(Path.GetTempPath(), "mellara-area-test.bin");
            set.Save(file, null);
            PointTrail read = PointSet.Load(file, null).GetPoint(0);
            File.Delete(file);
            Assert.Equal(trail.SecondPoint, read.SecondPoint);
            Assert.Equal(trail.FirstPoint, read.FirstPoint);
            Assert.Equal(6.0, read.AverageY);
            Assert.Equal(new[] { new Point2D(1, 5), new Point2D(2, 7) }, read.Points);
            Assert.Equal(4.0, read.Offset);
        }

        [Fact]
        public void PointLayerHandsItsPointFileToTheEngineBeforeTheHiddenSettingsStopTheLoad()
        {
            string folder = Path.Combine(Path.GetTempPath(), "mellara-points-test");
            Directory.CreateDirectory(folder);
            string header = Path.Combine(folder, "layer0");
            File.WriteAllText(header + LookupKeys.GetString(30531), "1 2 3\n4 5 6\n7,8,-1\n");
            var layer = new PointCloudLayer();
            // MellaRa.Properties.Settings reads its values under hidden keys, which the token store
            // cannot name (GAPS.md): the layer's render bundle is never built.
            Assert.Throws<SettingsPropertyNotFoundException>(() => layer.LoadFromFiles(folder, header));
            var data = new CloudDataSet();
            PointCloudApi.AddCloudData(data);
            layer.Close();
            Directory.Delete(folder, true);
            Assert.Equal(3UL, data.PointCount);
            Assert.Equal(-1.0, data.HeightRange.Min);
            Assert.Equal(6.0, data.HeightRange.Max);
        }
    }
}

/*
 * Tests for the application's data side: the Inflater against streams written by DeflateStream,
 * the static snapshot registry, a save-and-load round trip of a point set file, and an end-to-end
 * project run through MainWindow. The last test builds a project with two point-cloud layers,
 * writes their point files, opens it, starts two commands, and checks their forms and results. It
 * then saves a copy and repeats the whole check on that copy.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using CyraVio;
using MsfBlend;
using MsfBlendCommon.Command;
using MsfBlendCommon.Layer;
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
            // Noise that does not compress follows the text, so the stream holds stored blocks too.
            var noise = new byte[40000];
            // A fixed seed makes the noise, and so the compressed stream, the same on every run.
            new Random(1).NextBytes(noise);
            // Squares modulo 97 joined by "ab" give repetitive text that compresses well, ahead of
            // the noise.
            byte[] data = Encoding.ASCII.GetBytes(string.Concat(Enumerable.Range(0, 3000).Select(i => (i * i % 97).ToString() + "ab"))).Concat(noise).ToArray();
            var packed = new MemoryStream();
            // leaveOpen is true, so packed stays usable after disposing the deflate stream, which
            // writes the final block.
            using (var deflate = new DeflateStream(packed, level, true))
                deflate.Write(data, 0, data.Length);
            // Rewinding is needed because the write left the position at the end of the stream.
            packed.Position = 0;
            var output = new MemoryStream();
            Inflater.Inflate(packed, output);
            Assert.Equal(data, output.ToArray());

            // A stream that hands out a few bytes a Read gives the same data; one cut short is refused.
            output = new MemoryStream();
            Inflater.Inflate(new TrickleStream(packed.ToArray()), output);
            Assert.Equal(data, output.ToArray());
            // Half the compressed bytes; ThrowsAny accepts any exception type the truncated stream
            // raises.
            byte[] cut = packed.ToArray().Take((int)packed.Length / 2).ToArray();
            Assert.ThrowsAny<Exception>(() => Inflater.Inflate(new TrickleStream(cut), new MemoryStream()));
        }

        private class TrickleStream : MemoryStream
        {
            internal TrickleStream(byte[] data) : base(data) { }

            /// <summary>
            /// Each read returns at most 5 bytes, so the reader must loop instead of assuming a
            /// full buffer.
            /// </summary>
            public override int Read(byte[] buffer, int offset, int count) => base.Read(buffer, offset, Math.Min(count, 5));
        }

        [Fact]
        public void SnapshotRegistryHoldsTwoSnapshots()
        {
            // The registry holds static state shared by every test that uses it.
            Assert.NotNull(SnapshotRegistry.OriginalSnapshot);
            Assert.NotNull(SnapshotRegistry.CorrectedSnapshot);
            Assert.NotSame(SnapshotRegistry.OriginalSnapshot, SnapshotRegistry.CorrectedSnapshot);
            Assert.NotNull(SnapshotRegistry.PointSettings);
            // Capture changes the shared original snapshot, so the check runs under the registry's
            // lock.
            lock (SnapshotRegistry.SyncRoot)
            {
                var points = new[] { new PageRecord { X = 1, Y = 2, Z = 3 } };
                SnapshotRegistry.OriginalSnapshot.Capture(1.0, points, null);
                // Matches compares a value and a point list against the captured ones; the
                // corrected snapshot is not captured here.
                Assert.True(SnapshotRegistry.OriginalSnapshot.Matches(1.0, points));
                Assert.False(SnapshotRegistry.CorrectedSnapshot.Matches(1.0, points));
            }
        }

        [Fact]
        public void AreaSectionsFileLoadsWhatWasSaved()
        {
            var set = new PointSet();
            var trail = new PointTrail { Anchor = new Point2D(10, 20), Heading = new MAngle(90), Offset = 4 };
            // A negative and a positive distance are stored so the round trip covers both signs.
            trail.SetFirstDistance(-2);
            trail.SetSecondDistance(3);
            trail.TryAddUnique(new Point2D(1, 5));
            trail.TryAddUnique(new Point2D(2, 7));
            set.AddPoint(trail);
            // The file has a fixed name in the temp folder and is deleted right after loading.
            string file = Path.Combine(Path.GetTempPath(), "mellara-area-test.bin");
            set.Save(file, null);
            PointTrail read = PointSet.Load(file, null).GetPoint(0);
            File.Delete(file);
            Assert.Equal(trail.SecondPoint, read.SecondPoint);
            Assert.Equal(trail.FirstPoint, read.FirstPoint);
            // The average of the Y values 5 and 7 is 6.
            Assert.Equal(6.0, read.AverageY);
            Assert.Equal(new[] { new Point2D(1, 5), new Point2D(2, 7) }, read.Points);
            Assert.Equal(4.0, read.Offset);
        }

        [Fact]
        public void ProjectWithTwoPointLayersOpensWithTheirPointsAndTheChecksRunOnThem()
        {
            var settings = MellaRa.Properties.Settings.Default;
            // Checks the settings defaults in order: buffer size, point limit flag, maximum
            // points, zoom factor, speed factor.
            Assert.Equal(new object[] { 500, true, 10000000, 15, 0.75 }, new object[] { settings.BufferSize, settings.LimitPointCount1, settings.PointCountMax1, settings.ZoomCoefficient1, settings.SpeedFactor });
            settings.SpeedFactor = 0.5;
            Assert.Equal(0.5, settings.SpeedFactor);
            // Settings.Default is one shared object, so the speed factor is put back to its
            // default after the check.
            settings.SpeedFactor = 0.75;
            // A GUID in the folder name keeps runs from sharing a folder.
            string folder = Path.Combine(Path.GetTempPath(), "mellara-points-" + Guid.NewGuid().ToString("N"));
            string copy = folder + "-copy";
            using (var window = new MainWindow())
            {
                try
                {
                    window.AddLayer(typeof(PointCloudLayer)).Name = SnapshotRegistry.OriginalLabel;
                    window.AddLayer(typeof(PointCloudLayer)).Name = SnapshotRegistry.CorrectedLabel;
                    // Saving first creates the project folder; the point files are then written
                    // next to it for layer0 and layer1.
                    window.SaveProject(folder);
                    // Three lines, one with commas, give layer 0 three points; the next file gives
                    // layer 1 two points.
                    File.WriteAllText(Path.Combine(folder, "layer0") + LookupKeys.GetString(30531), "1 2 3\n4 5 6\n7,8,-1\n");
                    File.WriteAllText(Path.Combine(folder, "layer1") + LookupKeys.GetString(30531), "0 0 9\n1 1 8\n");
                    // The copy is saved at the end of the first pass, so the second pass opens
                    // that saved copy.
                    foreach (string project in new[] { folder, copy })
                    {
                        window.OpenProject(project);
                        Assert.Equal(new[] { SnapshotRegistry.OriginalLabel, SnapshotRegistry.CorrectedLabel }, window.Layers.Select(l => l.Name));
                        Assert.Equal(new[] { 3UL, 2UL }, window.Layers.Cast<PointCloudLayer>().Select(l => l.CloudData.PointCount));
                        window.StartCommand(LookupKeys.GetString(30380));
                        Assert.IsType<LicenseCheckForm>(((CommandBase)window.Running).CommandForm);
                        // Neither loaded cloud has source lines: the startup check opens on both and refuses.
                        window.StartCommand(LookupKeys.GetString(30106));
                        var command = (CommandBase)window.Running;
                        bool? result = null;
                        // The command reports its outcome only through Exited, so the handler
                        // records e.Result.
                        command.Exited += (s, e) => result = e.Result;
                        var form = Assert.IsType<StartupCheckForm>(command.CommandForm);
                        // The OK handler is private, so it is called through reflection to act as
                        // a button press.
                        typeof(StartupCheckForm).GetMethod("btnOK_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { form, EventArgs.Empty });
                        Assert.False(result);
                        window.SaveProject(copy);
                    }
                }
                finally
                {
                    // Layers are closed before their folders are deleted.
                    foreach (MbpData layer in window.Layers)
                        layer.Close();
                    Directory.Delete(folder, true);
                    Directory.Delete(copy, true);
                }
            }
        }
    }
}

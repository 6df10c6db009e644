/*
 * Tests SettingsStore in three ways. Plain values, attributed properties and a RecentList are
 * saved to a temporary file and read back by a new store. A recent list that shrinks between saves
 * must leave no extra entry behind. A LayeredSettings overlay must win over its defaults until it
 * is cleared. The class is IDisposable so that xUnit deletes the file after each test.
 */
using System;
using System.Drawing;
using System.IO;
using Xunit;

namespace MsfBlend.Tests
{
    public class SettingsStoreTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own GUID-named file.
        /// </summary>
        private readonly string file = Path.Combine(Path.GetTempPath(), "settings-" + Guid.NewGuid().ToString("N") + ".xml");

        public void Dispose() { File.Delete(file); }

        public class Options
        {
            [SettingKey("mode")] public DayOfWeek Mode { get; set; }
            [SettingKey("color")] public Color Color { get; set; }
            public int NotStored { get; set; }
        }

        [Fact]
        public void SettingsAndRecentFilesSurviveARestart()
        {
            var settings = SettingsStore.Load(file);
            settings.SetValue("zoom", 2.5);
            // The angle brackets and ampersand check that characters which are special in a markup
            // file survive a save and load.
            settings.SetValue("name", "<project & co>");
            // A null value is left out of the file, and a value of a type the reader cannot
            // resolve is skipped on reading; neither costs the other settings.
            settings.SetValue("none", null);
            settings.SetValue("size", new Size(3, 4));
            settings.StoreProperties("Main", new Options { Mode = DayOfWeek.Friday, Color = Color.FromArgb(10, 20, 30, 40), NotStored = 7 });
            var recent = new RecentList();
            recent.Add("/a.prj");
            recent.Add("/b.prj");
            recent.Add("/a.prj");
            recent.Save(settings, "Recent");
            settings.Save();

            var loaded = SettingsStore.Load(file);
            Assert.Equal(2.5, loaded.GetDouble("zoom", 0));
            Assert.Equal("<project & co>", loaded.GetString("name", null));
            Assert.Null(loaded.GetObject("size", null));
            var options = new Options();
            loaded.RestoreProperties("Main", options);
            Assert.Equal(DayOfWeek.Friday, options.Mode);
            // Colours are compared by ToArgb, because Color equality also compares the name and
            // known-colour state, not only the channel values.
            Assert.Equal(Color.FromArgb(10, 20, 30, 40).ToArgb(), options.Color.ToArgb());
            Assert.Equal(0, options.NotStored);
            var reloaded = new RecentList();
            reloaded.Load(loaded, "Recent");
            Assert.Equal(new[] { "/a.prj", "/b.prj" }, reloaded.Items);
        }

        [Fact]
        public void ShorterRecentListLeavesNoStaleEntries()
        {
            // This store is built without a file and never saved, so all values stay in memory.
            var settings = new SettingsStore();
            // MaxCount 2 means the third Add drops one entry; the result [/2] after removing /3
            // shows that /1 was the one dropped.
            var recent = new RecentList { MaxCount = 2 };
            recent.Add("/1");
            recent.Add("/2");
            recent.Add("/3");
            recent.Save(settings, "R");
            recent.Remove("/3");
            recent.Save(settings, "R");
            var reloaded = new RecentList();
            reloaded.Load(settings, "R");
            Assert.Equal(new[] { "/2" }, reloaded.Items);
            // The store is checked directly: after the one-entry save, nothing may remain under
            // R002.
            Assert.Null(settings.GetObject("R002", null));
        }

        [Fact]
        public void OverlayWinsAndClearFallsBackToDefaults()
        {
            var defaults = new SettingsStore();
            defaults.SetValue("size", 1);
            var layered = new LayeredSettings(defaults);
            layered.Overlay.SetValue("size", 2);
            Assert.Equal(2, layered.GetInt("size", 0));
            // Clear empties the overlay, so the read falls through to the default value of 1.
            layered.Clear();
            Assert.Equal(1, layered.GetInt("size", 0));
        }
    }
}

using System;
using System.IO;
using System.Linq;
using MsfBlend;
using MsfBlendCommon.Command;
using MsfBlendCommon.Layer;
using Xunit;

namespace MsfBlend.Tests
{
    public class HostTests
    {
        [Fact]
        public void RegistrationCallsEveryMarkedMethodOfThreeParts()
        {
            var registry = new RegistrationContext();
            registry.RegisterMarked(typeof(MainWindow).Assembly);
            Assert.Contains(registry.Entries, e => e.Type == typeof(ToolRegistrar));
            Assert.Contains(registry.Entries, e => e.Type == typeof(SimplePlugin));
            Assert.Contains(registry.Entries, e => e.Type == typeof(AboutCommand) && e.Name == LookupKeys.GetString(29590));
            Assert.IsType<CancelCommand>(registry.Create(LookupKeys.GetString(29423)));
        }

        [Fact]
        public void CommandStartsAndEndsWithExit()
        {
            using (var window = new MainWindow())
            {
                string name = LookupKeys.GetString(29590);
                window.StartCommand(name);
                var command = Assert.IsType<AboutCommand>(window.Running);
                Assert.True(command.IsRunning);
                bool? result = null;
                command.Exited += (s, e) => result = e.Result;
                command.Exit(true);
                Assert.False(command.IsRunning);
                Assert.True(result);
                Assert.Null(window.Running);
            }
        }

        [MbpData("HostTestLayer", ":Test|ja:Test")]
        public class SavedLayer : MbpData
        {
            public System.Drawing.Color LineColor { get; set; }

            public override void SaveSettings() => CommandParams.SaveProperty("Display", this);

            public override void LoadSettings() => CommandParams.LoadProperty("Display", this);
        }

        [Fact]
        public void ProjectSaveAndOpenRoundTripsALayer()
        {
            string folder = Path.Combine(Path.GetTempPath(), "msfblend-host-" + Guid.NewGuid().ToString("N"));
            try
            {
                var layer = new SavedLayer { Name = "first", LineColor = System.Drawing.Color.Red };
                Project.Save(folder, new MbpData[] { layer });
                var opened = Assert.IsType<SavedLayer>(Project.Open(folder, new[] { typeof(SavedLayer) }).Single());
                Assert.Equal("first", opened.Name);
                Assert.Equal(System.Drawing.Color.Red.ToArgb(), opened.LineColor.ToArgb());
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void TextRecordParsesGoodLineAndRejectsMalformedOne()
        {
            string nl = Environment.NewLine;
            TextRecord record = TextRecord.ParseRecord("title" + nl + "" + nl + "foot" + nl + "fmt" + nl + "3");
            Assert.Equal(2445, record.Number);
            Assert.Equal("E", record.Subtitle);
            Assert.Throws<FormatException>(() => TextRecord.ParseRecord("title" + nl + "s" + nl + "f" + nl + "fmt" + nl + "x3"));
        }
    }
}

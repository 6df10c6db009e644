using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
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
        public void CommandStartsOnTheViewerAndARightClickExitsIt()
        {
            using (var window = new MainWindow())
            {
                window.StartCommand(LookupKeys.GetString(29594));
                var command = Assert.IsType<ExitOnRightClickCommand>(window.Running);
                Assert.True(command.IsRunning);
                Assert.Same(window.Viewer, command.View);
                bool? result = null;
                command.Exited += (s, e) => result = e.Result;
                typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(window.Viewer, new object[] { new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0) });
                Assert.False(command.IsRunning);
                Assert.False(result);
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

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

        [Fact]
        public void RegisteredFormOpensAsACommandAndClosesWhenItEnds()
        {
            using (var window = new MainWindow())
            {
                window.StartCommand(LookupKeys.GetString(29512));
                var command = Assert.IsType<ComponentRef<CommandForm>>(window.Running);
                var form = Assert.IsType<CommandForm>(command.CommandForm);
                Assert.Same(command, form.Command);
                Assert.True(form.Visible);
                command.Exit(true);
                Assert.True(form.IsDisposed);
                Assert.Null(window.Running);
            }
        }

        [Fact]
        public void ProjectSavedFromTheWindowOpensWithItsLayersInOrder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "msfblend-host-" + Guid.NewGuid().ToString("N"));
            try
            {
                using (var window = new MainWindow())
                {
                    window.AddLayer(typeof(CadDocumentView));
                    window.AddLayer(typeof(ImageViewPlugin)).Name = "photo";
                    window.SaveProject(folder);
                }
                using (var window = new MainWindow())
                {
                    window.OpenProject(folder);
                    Assert.Equal(new[] { typeof(CadDocumentView), typeof(ImageViewPlugin) }, window.Layers.Select(l => l.GetType()));
                    Assert.Equal(new[] { "CAD 1", "photo" }, window.Layers.Select(l => l.Name));
                }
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

/*
 * Drives the host through its public surface: registering marked types from the main assembly,
 * starting commands by looked-up name on a MainWindow, the view settings grid with project save
 * and open, and record parsing. Protected Control and PropertyGrid handlers are invoked by
 * reflection to stand in for user input. Each window is disposed by a using block, so its commands
 * and forms end with the test.
 */
using System;
using System.ComponentModel;
using System.Drawing;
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
            // Scanning the assembly that holds MainWindow fills Entries. The test expects at least
            // the registrar, the plugin and the about command (under its looked-up name) among
            // them, and Create by name to build a CancelCommand.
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
                // Nullable, so the assertion can tell an Exited event carrying false from no event
                // at all.
                bool? result = null;
                command.Exited += (s, e) => result = e.Result;
                // Invokes the protected OnMouseUp directly, as a right-button release at (5, 5) on
                // the viewer. The command must then exit with false, and the window must clear
                // Running.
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
                // Ending the command with true must dispose its form and clear the window's
                // running command.
                command.Exit(true);
                Assert.True(form.IsDisposed);
                Assert.Null(window.Running);
            }
        }

        /// <summary>
        /// A value set in the view settings grid as the grid sets it (descriptor, then PropertyValueChanged)
        /// redraws the layer and is kept by Save project; the layers open in order with their names.
        /// </summary>
        [Fact]
        public void ViewSettingsChangedInTheGridRedrawAndSurviveSaveAndOpen()
        {
            string folder = Path.Combine(Path.GetTempPath(), "msfblend-settings-" + Guid.NewGuid().ToString("N"));
            // Searches the control tree depth-first for the first PropertyGrid, returning null
            // when there is none.
            PropertyGrid Find(Control control) => control as PropertyGrid ?? control.Controls.Cast<Control>().Select(Find).FirstOrDefault(g => g != null);
            int redraws = 0;
            // Does what the grid does on an edit: it writes the value through the selected
            // object's property descriptor, then raises the protected value-changed handler with
            // empty event args.
            void Change(PropertyGrid grid, string property, object value)
            {
                TypeDescriptor.GetProperties(grid.SelectedObject)[property].SetValue(grid.SelectedObject, value);
                typeof(PropertyGrid).GetMethod("OnPropertyValueChanged", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(grid, new object[] { new PropertyValueChangedEventArgs(null, null) });
            }
            try
            {
                using (var window = new MainWindow())
                {
                    PropertyGrid settings = Find(window);
                    // One counter counts the Updated events of both layers, so after the two
                    // changes it must read 2 in total.
                    window.AddLayer(typeof(CadDocumentView)).Updated += (s, e) => redraws++;
                    Change(settings, "LineColor", Color.Red);
                    MbpData image = window.AddLayer(typeof(ImageViewPlugin));
                    image.Name = "photo";
                    image.Updated += (s, e) => redraws++;
                    // Adding the image layer moves the grid to that layer's settings, so the next
                    // change goes to it.
                    Assert.Same(window.Layers[1].GetViewSettingsFace(), settings.SelectedObject);
                    Change(settings, "Transparency", 0.5);
                    Assert.Equal(2, redraws);
                    window.SaveProject(folder);
                }
                using (var window = new MainWindow())
                {
                    window.OpenProject(folder);
                    Assert.Equal(new[] { "CAD 1", "photo" }, window.Layers.Select(l => l.Name));
                    // Compared as ARGB because a named Color such as Color.Red is not Equal to the
                    // unnamed colour read back from the project.
                    Assert.Equal(Color.Red.ToArgb(), ((CadDisplaySettings)window.Layers[0].GetViewSettingsFace()).LineColor.ToArgb());
                    Assert.Equal(0.5, ((ImageViewSettingsFace)window.Layers[1].GetViewSettingsFace()).Transparency);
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
            // A five-line record whose second line is empty must parse to the number and subtitle
            // shown. A record with other lines and a last line that starts with a letter must
            // throw FormatException.
            TextRecord record = TextRecord.ParseRecord("title" + nl + "" + nl + "foot" + nl + "fmt" + nl + "3");
            Assert.Equal(2445, record.Number);
            Assert.Equal("E", record.Subtitle);
            Assert.Throws<FormatException>(() => TextRecord.ParseRecord("title" + nl + "s" + nl + "f" + nl + "fmt" + nl + "x3"));
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;

namespace MsfBlend
{
    /// <summary>
    /// The main window: the viewer, a menu and toolbar of the registered commands, the layer list
    /// with its properties grid, and File > Open/Save of a project folder.
    /// </summary>
    internal class MainWindow : Form, IViewHost, IMapView
    {
        /// <summary>The layers draw in turns 0 to LastTurn of each GL frame.</summary>
        private const int LastTurn = 10;

        private readonly RegistrationContext registry = new RegistrationContext();

        private readonly List<CommandPluginProvider> providers;

        private readonly IReadOnlyList<Type> layerTypes;

        private readonly List<MbpData> layers = new List<MbpData>();

        /// <summary>
        /// IntegralHeight off lets the list fill its panel exactly; DisplayMember shows each
        /// layer's Name.
        /// </summary>
        private readonly ListBox layerList = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false, DisplayMember = "Name" };

        private readonly C1FlexGrid grid = new C1FlexGrid { Dock = DockStyle.Fill, BackgroundColor = System.Drawing.SystemColors.Window };

        /// <summary>The selected layer's view settings (GetViewSettingsFace), beside the properties grid.</summary>
        private readonly PropertyGrid viewSettings = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false };

        private readonly CadViewport viewer = new CadViewport { Dock = DockStyle.Fill };

        private readonly ToolStripStatusLabel status = new ToolStripStatusLabel();

        /// <summary>
        /// The pattern is the exact project file name, so the dialogs list only project files.
        /// </summary>
        private const string ProjectFilter = "MsfBlend project|" + Project.FileName;

        private global::Command running;

        /// <summary>
        /// One CommandItem per command class, shared by its menu item, toolbar button and running
        /// command.
        /// </summary>
        private readonly Dictionary<Type, CommandItem> commandItems = new Dictionary<Type, CommandItem>();

        public MainWindow()
        {
            Text = Application.ProductName;
            Width = 1200;
            Height = 760;
            // The form sees keys before the focused control, so Escape ends a command even while
            // the viewer has focus.
            KeyPreview = true;
            // The registry and layer types are filled here, before BuildToolbar and BuildMenu read
            // them below.
            registry.RegisterMarked(typeof(MainWindow).Assembly);
            layerTypes = Project.LayerTypes(typeof(MainWindow).Assembly);
            // Every concrete provider type is created through its parameterless constructor,
            // public or not; a type without one stops startup.
            providers = typeof(MainWindow).Assembly.GetTypes()
                .Where(t => !t.IsAbstract && !t.IsInterface && typeof(CommandPluginProvider).IsAssignableFrom(t))
                .Select(t => (CommandPluginProvider)Activator.CreateInstance(t, true))
                .ToList();

            SplitContainer side = new SplitContainer { Dock = DockStyle.Fill, Orientation = System.Windows.Forms.Orientation.Horizontal };
            side.Panel1.Controls.Add(layerList);
            SplitContainer properties = new SplitContainer { Dock = DockStyle.Fill, Orientation = System.Windows.Forms.Orientation.Horizontal };
            properties.Panel1.Controls.Add(grid);
            properties.Panel2.Controls.Add(viewSettings);
            side.Panel2.Controls.Add(properties);
            viewSettings.PropertyValueChanged += (s, e) => (layerList.SelectedItem as MbpData)?.UpdateView();
            // Panel1 keeps its width when the window is resized.
            SplitContainer main = new SplitContainer { Dock = DockStyle.Fill, FixedPanel = FixedPanel.Panel1 };
            main.Panel1.Controls.Add(side);
            main.Panel2.Controls.Add(viewer);
            // Fill is added first: WinForms docks the last-added control first, so the menu,
            // toolbar and status strip take their edges and main gets the rest.
            Controls.Add(main);
            // Set on Load, once the split container has its laid-out width.
            Load += (s, e) => main.SplitterDistance = 260;
            Controls.Add(BuildToolbar());
            Controls.Add(new StatusStrip { Items = { status } });
            // Added after the toolbar, so the menu docks above it.
            Controls.Add(BuildMenu());
            layerList.SelectedIndexChanged += (s, e) => OnLayerSelected(layerList.SelectedItem as MbpData);
            viewer.CadRendered2 += OnViewerGLRendering;
            // Drags of any button navigate; the wheel goes to the focused control, so the viewer
            // takes the focus.
            viewer.InteractionEnabled = true;
            viewer.MouseEnter += (s, e) => viewer.Focus();
            // WinForms raises a click before its release, while the press still holds selection
            // off; where the navigation hands the release back to selection (no drag), the
            // running command gets the click.
            MouseEventArgs heldClick = null;
            viewer.MouseClick += (s, e) => heldClick = viewer.SelectionEnabled ? null : e;
            viewer.MouseUp += (s, e) =>
            {
                // A click still held at release with selection off (a drag) is dropped.
                if (heldClick != null && viewer.SelectionEnabled)
                {
                    (running as CommandBase)?.PassClick(heldClick);
                }
                // Cleared on every release, so a held click is passed at most once.
                heldClick = null;
            };
        }

        internal RegistrationContext Registry => registry;

        internal IReadOnlyList<MbpData> Layers => layers;

        internal CadViewer Viewer => viewer;

        /// <summary>
        /// Assignments are ignored; the host keeps its own viewer.
        /// </summary>
        CadViewer IViewHost.View { get => viewer; set { } }

        public bool IsRealtimeRedraw { get; set; }

        public void Reflash() => viewer.ZoomToAll();

        public void Redraw() => viewer.RedrawView();

        public void ForceMapRefresh() => viewer.InvalidateView();

        /// <summary>The command that runs now, or null.</summary>
        internal global::Command Running => running;

        private MenuStrip BuildMenu()
        {
            MenuStrip menu = new MenuStrip();
            ToolStripMenuItem file = new ToolStripMenuItem("&File");
            ToolStripMenuItem newLayer = new ToolStripMenuItem("&New layer");
            foreach (Type type in layerTypes)
            {
                Type layerType = type;
                MbpDataAttribute attribute = (MbpDataAttribute)Attribute.GetCustomAttribute(type, typeof(MbpDataAttribute));
                // LayerTypes keeps only types with MbpDataAttribute, so the attribute is not null
                // here.
                newLayer.DropDownItems.Add(attribute.DisplayName, null, (s, e) => AddLayer(layerType));
            }
            file.DropDownItems.Add(newLayer);
            file.DropDownItems.Add("&Open project...", null, (s, e) => OpenProject());
            file.DropDownItems.Add("&Save project...", null, (s, e) => SaveProject());
            file.DropDownItems.Add("&Export 3D PDF...", null, (s, e) => ExportPdf());
            file.DropDownItems.Add(new ToolStripSeparator());
            file.DropDownItems.Add("E&xit", null, (s, e) => Close());
            menu.Items.Add(file);
            ToolStripMenuItem commands = new ToolStripMenuItem("&Commands");
            // Toolbar entries go to the toolbar only; every other kind goes to this menu.
            foreach (RegistrationContext.Entry entry in registry.Entries.Where(e => e.Kind != RegistrationKind.Toolbar))
            {
                string name = entry.Name;
                // The item also joins its class's CommandItem, so IconChange reaches it.
                ItemOf(entry.Type).Items.Add(commands.DropDownItems.Add(name, null, (s, e) => StartCommand(name)));
            }
            menu.Items.Add(commands);
            menu.Items.Add(BuildViewMenu());
            MainMenuStrip = menu;
            return menu;
        }

        /// <summary>The viewer's zoom, rotation and camera (view mode) items, bound by its ToolStripBinder.</summary>
        private ToolStripMenuItem BuildViewMenu()
        {
            ToolStripMenuItem view = new ToolStripMenuItem("&View");
            ToolStripItem Item(string text) => view.DropDownItems.Add(text);
            new ToolStripBinder
            {
                Model = viewer,
                ZoomInItem = Item("Zoom &in"),
                ZoomOutItem = Item("Zoom &out"),
                ShowAxesItem = Item("Zoom to &rectangle"),
                FitItem = Item("Zoom to &all"),
                ResetItem = Item("Rotate &left"),
                PanItem = Item("Rotate ri&ght"),
                RedoItem = Item("&North up"),
                ModeOffItem = Item("&2D"),
                ModeOneItem = Item("&Plan"),
                ModeTwoItem = Item("P&erspective"),
                ModeThreeItem = Item("&3D orbit"),
                ModeFourItem = Item("&Section"),
            }.EndInit();
            return view;
        }

        private ToolStrip BuildToolbar()
        {
            ToolStrip toolbar = new ToolStrip();
            foreach (RegistrationContext.Entry entry in registry.Entries.Where(e => e.Kind == RegistrationKind.Toolbar))
            {
                string name = entry.Name;
                ItemOf(entry.Type).Items.Add(toolbar.Items.Add(name, null, (s, e) => StartCommand(name)));
            }
            return toolbar;
        }

        private CommandItem ItemOf(Type type)
        {
            // Made on first use, so a class's menu item and toolbar button share one CommandItem.
            if (!commandItems.TryGetValue(type, out CommandItem item))
            {
                commandItems[type] = item = new CommandItem();
            }
            return item;
        }

        /// <summary>
        /// Offers the name to the running command first (a command that takes it, OnMessage
        /// answering true, goes on); else ends it and starts the named one on the viewer; that
        /// runs until it exits (Exit) or is cancelled.
        /// </summary>
        internal void StartCommand(string name)
        {
            // A command that takes the name stays running, and nothing new starts.
            if (running != null && running.SendMessage(name, this))
            {
                return;
            }
            // The old command ends before the new one is made, so only one runs.
            running?.Exit(false);
            global::Command command = (global::Command)registry.Create(name);
            if (command is CommandBase plugin)
            {
                // Set before Start, so the command has its items while starting.
                plugin.commandItem = ItemOf(command.GetType());
            }
            command.Name = name;
            command.Exited += OnCommandEnded;
            command.Broken += OnCommandEnded;
            // Set before Start, so an exit raised during Start matches sender == running and
            // clears it.
            running = command;
            status.Text = name;
            try
            {
                command.Start(viewer, this);
            }
            catch (Exception ex)
            {
                ErrorDisplay.ShowError(ex.Message);
                // Exit is called only if Start left the command running; the direct OnCommandEnded
                // then does nothing if an event already cleared running.
                if (command.IsRunning)
                {
                    command.Exit(false);
                }
                OnCommandEnded(command, null);
            }
        }

        private void OnCommandEnded(object sender, CommandEventArgs e)
        {
            // An event from a command already replaced is ignored, so it cannot clear the new one.
            if (sender == running)
            {
                running = null;
                status.Text = string.Empty;
                viewer.InvalidateView();
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Escape && running != null)
            {
                running.Exit(false);
            }
        }

        internal MbpData AddLayer(Type type)
        {
            MbpData layer = (MbpData)Activator.CreateInstance(type, true);
            // Counts this type's layers before adding, e.g. with two existing ones the name ends
            // in 3.
            layer.Name = layer.LayerAttribute.DisplayName + " " + (layers.Count(l => l.GetType() == type) + 1);
            AddLayer(layer);
            return layer;
        }

        private void AddLayer(MbpData layer)
        {
            // The grid is refilled for the selected layer, which need not be the one that changed.
            layer.Updated += (s, e) => { viewer.InvalidateView(); ShowProperties(layerList.SelectedItem as MbpData); };
            layers.Add(layer);
            layerList.Items.Add(layer);
            // Selecting raises SelectedIndexChanged, which shows the new layer's properties.
            layerList.SelectedItem = layer;
        }

        private void OnLayerSelected(MbpData layer)
        {
            layer?.OnActive();
            ShowProperties(layer);
            viewSettings.SelectedObject = layer?.GetViewSettingsFace();
        }

        private void ShowProperties(MbpData layer)
        {
            // Cleared before the layer fills it; with no layer it stays empty.
            grid.Rows.Count = 0;
            layer?.ViewProperties(grid);
        }

        internal void SaveProject(string folder)
        {
            Project.Save(folder, layers);
        }

        internal void OpenProject(string folder)
        {
            // The running command ends before the layers it may use are closed.
            running?.Exit(false);
            foreach (MbpData layer in layers)
            {
                layer.Close();
            }
            layers.Clear();
            layerList.Items.Clear();
            // If Open throws, the window is left with no layers: the old ones are already closed
            // and Open closes those it made.
            foreach (MbpData layer in Project.Open(folder, layerTypes))
            {
                AddLayer(layer);
            }
            // Providers hear of the folder only after its layers are in place.
            foreach (CommandPluginProvider provider in providers)
            {
                provider.DocumentOpened(folder);
            }
            FitToLayers();
        }

        /// <summary>Sets the viewer's extent to the box the layers cover and shows all of it.</summary>
        private void FitToLayers()
        {
            ViewRange range = new ViewRange();
            foreach (MbpData layer in layers)
            {
                layer.CheckViewRange(range);
            }
            // With no layer extent, the viewer's extent is left as it was and only the zoom
            // changes.
            if (!range.IsEmpty)
            {
                viewer.ActiveAction = new SceneBounds(range.Min.X, range.Min.Y, range.Max.X, range.Max.Y);
            }
            viewer.ZoomToAll();
        }

        private void OnViewerGLRendering(object sender, RenderEventArgs e)
        {
            RenderArgs args = new RenderArgs { gl = e.Camera, isFlat = e.ViewMode == ViewMode.TwoD, overlay = e.Overlay };
            // Turns run outside the layers, so every layer draws turn 0 before any draws turn 1;
            // that is eleven passes, each in list order.
            for (int turn = 0; turn <= LastTurn; turn++)
            {
                foreach (MbpData layer in layers)
                {
                    layer.CadGLRendering(turn, args);
                }
            }
        }

        /// <summary>A project folder is picked by its project file, which Save writes there.</summary>
        private void SaveProject()
        {
            // Only the chosen folder counts; Save always writes Project.FileName there, whatever
            // name was typed.
            using (SaveFileDialog dialog = new SaveFileDialog { FileName = Project.FileName, Filter = ProjectFilter })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    ReportFailure(() => SaveProject(Path.GetDirectoryName(dialog.FileName)));
                }
            }
        }

        private void OpenProject()
        {
            using (OpenFileDialog dialog = new OpenFileDialog { Filter = ProjectFilter })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    ReportFailure(() => OpenProject(Path.GetDirectoryName(dialog.FileName)));
                }
            }
        }

        /// <summary>A project that cannot be read, written or exported is reported, not fatal.</summary>
        private static void ReportFailure(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                ErrorDisplay.ShowError(ex.Message);
            }
        }

        /// <summary>
        /// Writes every layer that offers a 3D PDF export into one file. There is no licence, so
        /// the exporter always runs in demo mode.
        /// </summary>
        internal bool ExportPdf(string path)
        {
            CyraVio.Cpp.PdfExporter.MPdf3dExporter.Begin();
            CyraVio.Cpp.PdfExporter.MPdf3dExporter.SetDemoMode(true);
            try
            {
                // Layers without IPdfExport are skipped; with none, ExportToPDF3D still runs.
                foreach (IPdfExport layer in layers.OfType<IPdfExport>())
                {
                    // A failed export drops the layer's gathered lines too, so the next export gathers them anew.
                    try
                    {
                        layer.ExportToPdf(null, 0, 0, null, null);
                    }
                    finally
                    {
                        layer.ExitPdfExportCommand();
                    }
                }
                return CyraVio.Cpp.PdfExporter.MPdf3dExporter.ExportToPDF3D(path, new ExportParameters(), null);
            }
            finally
            {
                // Runs after success or failure, so the next export starts from an empty exporter.
                CyraVio.Cpp.PdfExporter.MPdf3dExporter.Clear();
            }
        }

        private void ExportPdf()
        {
            using (SaveFileDialog dialog = new SaveFileDialog { Filter = "PDF|*.pdf" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    ReportFailure(() => ExportPdf(dialog.FileName));
                }
            }
        }
    }
}

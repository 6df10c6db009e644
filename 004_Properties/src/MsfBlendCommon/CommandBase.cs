using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace MsfBlendCommon.Command
{
    /// <summary>A command a form can end.</summary>
    public interface IExitableCommand
    {
        void Exit(bool result);
    }

    /// <summary>Input from the host while a command runs.</summary>
    public class HostInputEventArgs : EventArgs
    {
        public HostInputEventArgs(MouseEventArgs mouse)
        {
            Mouse = mouse;
        }

        public MouseEventArgs Mouse { get; }
    }

    /// <summary>The window that holds the map (the viewer and its background).</summary>
    public interface IMapView
    {
        void ForceMapRefresh();
    }

    /// <summary>
    /// What a running command offers the helpers it hands itself to: the viewer's mouse moves and
    /// clicks, and the main window as the viewer's host and as the map.
    /// </summary>
    public interface IAppHost
    {
        event EventHandler<MouseEventArgs> ExternalMouseMove;

        event EventHandler<HostInputEventArgs> InputReceived;

        IViewHost View { get; }

        IMapView Map { get; }
    }

    /// <summary>The toolbar buttons and menu items that start one command class.</summary>
    public class CommandItem
    {
        private readonly List<ToolStripItem> items = new List<ToolStripItem>();

        public IList<ToolStripItem> Items => items;

        public void IconChange(Image icon)
        {
            foreach (ToolStripItem item in items)
            {
                item.Image = icon;
            }
        }
    }

    /// <summary>
    /// Base of the plug-ins' commands. The host starts it with Start(viewer, main window), so
    /// MouseCommand hands it the viewer's mouse events until it ends; it may show one form
    /// (ShowForm/OpenForm), which it closes when it ends.
    /// </summary>
    public class CommandBase : MouseCommand, IExitableCommand, IAppHost
    {
        private Form commandForm;

        /// <summary>The items the host starts this command from (set by the host before Start).</summary>
        public CommandItem commandItem = new CommandItem();

        public event EventHandler<MouseEventArgs> ExternalMouseMove;

        public event EventHandler<HostInputEventArgs> InputReceived;

        /// <summary>The form ShowForm opened, or null.</summary>
        public Form CommandForm => commandForm;

        public Form SubForm => commandForm;

        /// <summary>The main window the command was started from.</summary>
        protected Form HostForm => SecondArgument as Form;

        IViewHost IAppHost.View => SecondArgument as IViewHost;

        IMapView IAppHost.Map => SecondArgument as IMapView;

        protected void ShowForm(Func<Form> create)
        {
            Form form = create();
            if (form is ICommandForm ownForm)
            {
                ownForm.Command = this;
            }
            this.commandForm = form;
            form.FormClosed += OnCommandFormClosed;
            form.Show(HostForm);
        }

        protected void OpenForm(Func<Form> create)
        {
            ShowForm(create);
        }

        /// <summary>Redraws the viewer the command was started on.</summary>
        protected void UpdateView()
        {
            View?.RedrawView();
        }

        protected override void OnEnd(bool isExit)
        {
            base.OnEnd(isExit);
            if (commandForm != null)
            {
                commandForm.FormClosed -= OnCommandFormClosed;
                commandForm.Close();
                // Mono ignores Close on a disabled form (DialogCommand before a pick); Dispose ends it either way.
                commandForm.Dispose();
                commandForm = null;
            }
        }

        protected override void OnMouseMove(object sender, MouseEventArgs e)
        {
            base.OnMouseMove(sender, e);
            ExternalMouseMove?.Invoke(this, e);
        }

        protected override void OnMouseClick(object sender, MouseEventArgs e)
        {
            base.OnMouseClick(sender, e);
            InputReceived?.Invoke(this, new HostInputEventArgs(e));
        }

        /// <summary>Hands the command a click of the viewer that the viewer's navigation held back until the release.</summary>
        internal void PassClick(MouseEventArgs e) => HandleMouseClick(View, e);

        /// <summary>Closing the command's form by hand ends the command unconfirmed.</summary>
        private void OnCommandFormClosed(object sender, FormClosedEventArgs e)
        {
            commandForm = null;
            if (IsRunning)
            {
                Exit(false);
            }
        }
    }
}

// Stand-in for ComponentOne's C1.Win.C1Command (not served by NuGet): commands (C1Command) held by a
// C1CommandHolder and shown on a C1ToolBar through C1CommandLinks, in a C1CommandDock. Each is the
// WinForms counterpart with the members the forms use: a link is a ToolStripButton that raises its
// command's Click (ClickEventArgs) and shows its Checked and Enabled state.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace C1.Win.C1Command
{
    public class ClickEventArgs : EventArgs
    {
        public ClickEventArgs(C1CommandLink callerLink)
        {
            CallerLink = callerLink;
        }

        public C1CommandLink CallerLink { get; }
    }

    public delegate void ClickEventHandler(object sender, ClickEventArgs e);

    public class C1Command : Component
    {
        private bool isChecked;

        public string Text { get; set; }

        public bool Checked
        {
            get { return isChecked; }
            set { isChecked = value; CheckedChanged?.Invoke(this, EventArgs.Empty); }
        }

        private bool enabled = true;

        /// <summary>A disabled command's links are disabled.</summary>
        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; CheckedChanged?.Invoke(this, EventArgs.Empty); }
        }

        public event ClickEventHandler Click;

        internal event EventHandler CheckedChanged;

        internal void Invoke(C1CommandLink link)
        {
            Click?.Invoke(this, new ClickEventArgs(link));
        }
    }

    public class C1CommandLink : ToolStripButton
    {
        private C1Command command;

        public C1Command Command
        {
            get { return command; }
            set
            {
                command = value;
                Text = value?.Text;
                Checked = value != null && value.Checked;
                if (value != null)
                {
                    value.CheckedChanged += (s, e) => { Checked = command.Checked; Enabled = command.Enabled; };
                }
            }
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            command?.Invoke(this);
        }
    }

    public class C1CommandHolder : Component
    {
    }

    public class C1ToolBar : ToolStrip
    {
    }

    public class C1CommandDock : Panel
    {
    }
}

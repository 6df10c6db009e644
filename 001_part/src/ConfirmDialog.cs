/*
 * Form that reports the user's choice only through the Confirmed and Cancelled events. The option
 * panel with its check box is shown only when the constructor gets true, and SetEnabled turns it
 * on or off without hiding it.
 */
using System;
using System.Windows.Forms;

internal partial class ConfirmDialog : Form, IStartupForm
{
	public ConfirmDialog(bool showOption = false)
	{
		InitializeComponent();
		m_optionPanel.Visible = showOption;
	}

	internal event EventHandler Confirmed;

	internal event EventHandler Cancelled;

	public CommandBase Command { get; set; }

	internal bool IsOptionChecked => m_optionCheckBox.Checked;

	public void OnStart()
	{
	}

	internal void SetEnabled(bool enabled)
	{
		m_optionPanel.Enabled = enabled;
	}

	private void OnOkClick(object sender, EventArgs e)
	{
		// The event fires only if a handler is attached, and the form does not close itself here.
		Confirmed?.Invoke(this, EventArgs.Empty);
	}

	private void OnCancelClick(object sender, EventArgs e)
	{
		Cancelled?.Invoke(this, EventArgs.Empty);
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}
}

/*
 * Command registered under its own class name that enables its three linked commands only while
 * m_itemCount is positive, exits on Close, and enables the dialog only while m_state is editable.
 */
using System;

[MethodChecker]
internal partial class CommandPanelHost : CommandBase
{
	[MethodChecker]
	public static void RegisterPanelHost(CommandRegistry registry)
	{
		registry.Register(nameof(CommandPanelHost), typeof(CommandPanelHost), Array.Empty<object>());
	}

	private void UpdateCommandStates()
	{
		// A count of zero or less disables all three links together.
		bool enabled = m_itemCount > 0;
		m_thirdLink.Command.Enabled = enabled;
		m_secondLink.Command.Enabled = enabled;
		m_firstLink.Command.Enabled = enabled;
	}

	private void OnCloseClick(object sender, EventArgs e)
	{
		this.Exit(false);
	}

	private void OnStateChanged(object sender, EventArgs e)
	{
		m_dialog.SetEnabled(m_state.IsEditable);
	}
}

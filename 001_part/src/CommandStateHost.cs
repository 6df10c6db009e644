/*
 * Command registered under its own class name that enables its three linked commands only while
 * m_itemCount is above zero, and calls Exit(false) when Close is clicked.
 */
using System;

[MethodChecker]
internal partial class CommandStateHost : CommandBase
{
	[MethodChecker]
	public static void RegisterCommandHost(CommandRegistry registry)
	{
		registry.Register(nameof(CommandStateHost), typeof(CommandStateHost), Array.Empty<object>());
	}

	private void UpdateCommandStates()
	{
		bool enabled = m_itemCount > 0;
		m_thirdLink.Command.Enabled = enabled;
		m_secondLink.Command.Enabled = enabled;
		m_firstLink.Command.Enabled = enabled;
	}

	private void OnCloseClick(object sender, EventArgs e)
	{
		this.Exit(false);
	}
}

/*
 * Command registered under its own class name. It calls Exit(false) after the base handling of a
 * right-button release, runs Apply on click, and enables its three linked commands only while
 * m_itemCount is positive.
 */
using System;
using System.Windows.Forms;

[MethodChecker]
internal partial class ContextMenuHost : CommandBase
{
	[MethodChecker]
	public static void RegisterContextMenuHost(CommandRegistry registry)
	{
		registry.Register(nameof(ContextMenuHost), typeof(ContextMenuHost), Array.Empty<object>());
	}

	protected override void OnRButtonUp(object sender, MouseEventArgs e)
	{
		base.OnRButtonUp(sender, e);
		this.Exit(false);
	}

	private void UpdateCommandStates()
	{
		bool enabled = m_itemCount > 0;
		m_thirdLink.Command.Enabled = enabled;
		m_secondLink.Command.Enabled = enabled;
		m_firstLink.Command.Enabled = enabled;
	}

	private void OnApplyClick(object sender, EventArgs e)
	{
		Apply();
	}
}

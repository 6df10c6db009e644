/*
 * Command registered under its own class name. A right-button release calls Exit(false), the exit
 * item calls Exit(true), and OnEnd detaches and disposes m_window after the base cleanup.
 */
using System;
using System.Windows.Forms;

[MethodChecker]
internal partial class TrayIconHost : CommandBase
{
	[MethodChecker]
	public static void RegisterTrayHost(CommandRegistry registry)
	{
		registry.Register(nameof(TrayIconHost), typeof(TrayIconHost), Array.Empty<object>());
	}

	protected override void OnEnd(bool isExit)
	{
		base.OnEnd(isExit);
		m_window.Detach();
		m_window.Dispose();
	}

	protected override void OnRButtonUp(object sender, MouseEventArgs e)
	{
		base.OnRButtonUp(sender, e);
		this.Exit(false);
	}

	private void OnExitClick(object sender, EventArgs e)
	{
		this.Exit(true);
	}
}

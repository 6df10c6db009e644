/*
 * Mutable payload MouseCommand reuses for each raised action. It carries the action kind and the
 * original event args, and a subscriber sets Handled to true to stop the command's own hook.
 */
using System;

public class ViewActionEventArgs : EventArgs
{
	private ViewAction action;
	private EventArgs originalArgs;
	private bool handled;

	public ViewAction Action { get { return action; } set { action = value; } }

	public EventArgs OriginalArgs { get { return originalArgs; } set { originalArgs = value; } }

	public bool Handled { get { return handled; } set { handled = value; } }
}

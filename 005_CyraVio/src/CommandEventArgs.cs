/*
 * Event args whose Result is false unless the constructor is given true.
 */
using System;

public class CommandEventArgs : EventArgs
{
	private readonly bool result;

	public CommandEventArgs(bool resultExit = false)
	{
		this.result = resultExit;
	}

	public bool Result { get { return this.result; } }
}

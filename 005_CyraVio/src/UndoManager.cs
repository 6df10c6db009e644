/*
 * Keeps undo and redo stacks of IUndoableCommand objects and raises Changed after each change to
 * them. Execute runs a command and, when it succeeds, pushes it for undo and clears redo. Undo and
 * Redo call the top command's Undo or Redo and move it to the other stack.
 */
using System;
using System.Collections.Generic;

#region --- Command stack ---

/// <summary>Undo/Redo用ストック</summary>
public class	UndoManager
{
	#region --- Private Members  ---
	readonly				Stack<IUndoableCommand>	undoStack	=	new Stack<IUndoableCommand>();
	readonly				Stack<IUndoableCommand>	redoStack	=	new Stack<IUndoableCommand>();
	#endregion

	#region --- Event ---
	public event EventHandler	Changed;
	#endregion

	#region --- Public Properties ---
	/// <summary>undo回数</summary>
	public int	UndoCount
	{	get { return this.undoStack.Count; }
	}

	/// <summary>is undo available</summary>
	public bool	CanUndo
	{	get { return (this.undoStack.Count>0); }
	}

	/// <summary>is redo available</summary>
	public bool	CanRedo
	{	get { return (this.redoStack.Count>0); }
	}
	#endregion

	#region --- Member functions ---

	/// <summary>add command</summary>
	public bool Execute(IUndoableCommand command)
	{
		// A command whose Invoke returns false is not recorded, leaves the redo stack intact and
		// raises no Changed event.
		if(!command.Invoke())	return false;

		// A new command empties the redo stack: after undoing two steps and executing another,
		// those two can no longer be redone.
		this.redoStack.Clear();
		this.undoStack.Push(command);
		this.Changed?.Invoke(this, EventArgs.Empty);
		return(true);
	}
	/// <summary>undo</summary>
	public bool Undo()
	{	if(!this.CanUndo)	return(false);
		// The command is popped before its Undo runs, so if Undo throws it is left in neither
		// stack.
		IUndoableCommand	command	=	this.undoStack.Pop();
		command.Undo();
		this.redoStack.Push( command );		// Redo
		this.Changed?.Invoke(this, EventArgs.Empty);
		return(true);
	}
	/// <summary>redo</summary>
	public bool Redo()
	{
		if(!this.CanRedo)	return(false);
		IUndoableCommand	command	=	this.redoStack.Pop();
		command.Redo();
		this.undoStack.Push( command );		// redo
		this.Changed?.Invoke(this, EventArgs.Empty);
		return(true);
	}
	/// <summary>clear</summary>
	public void Clear()
	{
		this.undoStack.Clear();
		this.redoStack.Clear();
		// Changed is raised even when both stacks were already empty.
		this.Changed?.Invoke(this, EventArgs.Empty);
	}
	#endregion
}
#endregion

// The CAD plug-in's undo commands implement the viewer library's undo interface (GAPS.md "Joins").
global using IUndoCommand = IUndoableCommand;

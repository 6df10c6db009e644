/*
 * Keeps an undo log of half-edge mesh edits. Each Record call adds an operation: mark and unmark
 * are fixed actions, while the Next, Vertex and selection restores copy the edge's current value
 * when they are recorded. Invert replays the operations newest-first against the mesh. Each
 * operation records its own inverse into a new journal, and that journal is returned so the undo
 * can be redone.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 网格编辑回退记录
/// </summary>
public class EditJournal
{
	#region 回退操作类
	/// <summary>
	/// The base Apply does nothing. Each subclass restores one piece of state on its edge.
	/// </summary>
	private class EditOperation
	{
		/// <summary>
		/// 操作相关的半边
		/// </summary>
		protected HalfEdge edge;

		/// <summary>
		/// 执行回退，并把反向操作记入新的记录
		/// </summary>
		/// <param name="mesh"></param>
		/// <param name="journal"></param>
		internal virtual void Apply(Mesh mesh, EditJournal journal) { }
	}

	/// <summary>
	/// 取消半边标记的操作
	/// </summary>
	private class UnmarkOperation : EditOperation
	{
		internal UnmarkOperation(HalfEdge edge)
		{
			this.edge = edge;
		}
		internal override void Apply(Mesh mesh, EditJournal journal)
		{
			// The flag and the mesh's MarkedEdges set are changed together so they stay in step. A
			// mark operation is recorded as the redo.
			edge.IsMarked = false;
			mesh.MarkedEdges.Remove(edge);
			journal.RecordMark(edge);
		}
	}

	/// <summary>
	/// 设置半边标记的操作
	/// </summary>
	private class MarkOperation : EditOperation
	{
		internal MarkOperation(HalfEdge edge)
		{
			this.edge = edge;
		}
		internal override void Apply(Mesh mesh, EditJournal journal)
		{
			edge.IsMarked = true;
			mesh.MarkedEdges.Add(edge);
			journal.RecordUnmark(edge);
		}
	}

	/// <summary>
	/// 恢复后一条半边的操作
	/// </summary>
	private class NextRestoreOperation : EditOperation
	{
		/// <summary>
		/// Next is captured in the constructor, so it keeps the value from when the change was
		/// recorded, not from when it is applied.
		/// </summary>
		private readonly HalfEdge _next;

		internal NextRestoreOperation(HalfEdge edge)
		{
			this.edge = edge;
			_next = edge.Next;
		}
		internal override void Apply(Mesh mesh, EditJournal journal)
		{
			// The current value is recorded before it is overwritten, so the redo journal keeps
			// the state being undone. The same order holds in the Vertex and selection restores.
			journal.RecordNextChange(edge);
			edge.Next = _next;
		}
	}

	/// <summary>
	/// 恢复起点的操作
	/// </summary>
	private class PointRestoreOperation : EditOperation
	{
		private readonly Point2 _vertex;

		internal PointRestoreOperation(HalfEdge edge)
		{
			this.edge = edge;
			_vertex = edge.Vertex;
		}
		internal override void Apply(Mesh mesh, EditJournal journal)
		{
			journal.RecordPointChange(edge);
			edge.Vertex = _vertex;
		}
	}

	/// <summary>
	/// 恢复选中状态的操作
	/// </summary>
	private class SelectionRestoreOperation : EditOperation
	{
		private readonly bool _selected;

		internal SelectionRestoreOperation(HalfEdge edge)
		{
			this.edge = edge;
			_selected = edge.IsSelected;
		}
		internal override void Apply(Mesh mesh, EditJournal journal)
		{
			journal.RecordSelectionChange(edge);
			edge.IsSelected = _selected;
		}
	}

	#endregion

	#region 添加记录
	/// <summary>
	/// 加入一个取消标记的操作
	/// </summary>
	/// <param name="edge"></param>
	internal void RecordUnmark(HalfEdge edge)
	{
		_operations.Add(new UnmarkOperation(edge));
	}

	/// <summary>
	/// 加入一个设置标记的操作
	/// </summary>
	/// <param name="edge"></param>
	internal void RecordMark(HalfEdge edge)
	{
		_operations.Add(new MarkOperation(edge));
	}

	/// <summary>
	/// 记录后一条半边，以便恢复
	/// </summary>
	/// <param name="edge"></param>
	internal void RecordNextChange(HalfEdge edge)
	{
		_operations.Add(new NextRestoreOperation(edge));
	}

	/// <summary>
	/// 记录起点，以便恢复
	/// </summary>
	/// <param name="edge"></param>
	internal void RecordPointChange(HalfEdge edge)
	{
		_operations.Add(new PointRestoreOperation(edge));
	}

	/// <summary>
	/// 记录选中状态，以便恢复
	/// </summary>
	/// <param name="edge"></param>
	internal void RecordSelectionChange(HalfEdge edge)
	{
		_operations.Add(new SelectionRestoreOperation(edge));
	}
	#endregion

	/// <summary>
	/// 按相反顺序执行全部回退操作，返回可重做的记录
	/// </summary>
	/// <param name="mesh"></param>
	/// <returns></returns>
	internal EditJournal Invert(Mesh mesh)
	{
		EditJournal result = new EditJournal();
		// Reversing the list undoes the newest change first. If A and then B were recorded, B' and
		// A' land in the result in that order. Inverting the result later reverses them again, so
		// A is redone before B.
		_operations.Reverse();
		_operations.ForEach(operation => operation.Apply(mesh, result));
		return result;
	}

	private readonly List<EditOperation> _operations = new List<EditOperation>();
}

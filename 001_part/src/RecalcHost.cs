/*
 * Command registered under its own class name that recalculates when its button is clicked. Its
 * nested undo command records a reference, four flags and an array of points, and Undo writes back
 * one saved reference per point.
 */
using System;

[MethodChecker]
internal partial class RecalcHost : CommandBase
{
	[MethodChecker]
	public static void RegisterRecalcHost(CommandRegistry registry)
	{
		registry.Register(nameof(RecalcHost), typeof(RecalcHost), Array.Empty<object>());
	}

	private void OnRecalcClick(object sender, EventArgs e)
	{
		Recalculate();
	}

    private partial class GroupChangeUndo : IUndoCommand
    {
        /// <summary>
        /// The flags are stored in a different order from their parameter names: flag1 is the base
        /// flag, flag2 the fixed flag, flag the coordinate flag and flag3 the corner flag. points
        /// must not be null, because its Length sizes the array of saved references.
        /// </summary>
        internal GroupChangeUndo(EntityReference reference, bool flag1, bool flag2, bool flag, bool flag3, CADData[] points)
        {
            m_Reference = reference;
            m_BaseFlag = flag1;
            m_FixedFlag = flag2;
            m_CoordinateFlag = flag;
            m_CornerFlag = flag3;
            m_Points = points;
            m_UndoReferences = new EntityReference[points.Length];
        }
        public void Undo()
        {
            // The saved references are made the same length as the points array in the
            // constructor, so index i always pairs a point with its own saved reference.
            for (int i = 0; i < m_Points.Length; i++)
            {
                m_Points[i].Holder.Reference = m_UndoReferences[i];
            }
        }
        public void Redo()
        {
            Invoke();
        }
    }
}

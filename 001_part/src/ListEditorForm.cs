/*
 * Nested undo command holding two list snapshots. Undo swaps them and calls Invoke, and Redo just
 * calls Undo, so each call flips which list is applied.
 */
using System.Collections.Generic;
using System.Windows.Forms;

internal partial class ListEditorForm : Form
{
    private partial class UndoListSwap : IUndoCommand
    {
        internal UndoListSwap(List<Entry> advOld, List<Entry> advNew)
        {
            m_AdvOld = advOld;
            m_AdvNew = advNew;
        }
        public void Undo()
        {
            var tempAdvOld = m_AdvOld;
            m_AdvOld = m_AdvNew;
            m_AdvNew = tempAdvOld;
            Invoke();
        }
        public void Redo()
        {
            Undo();
        }
    }
}

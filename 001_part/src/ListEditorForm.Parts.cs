using System.Collections.Generic;
using System.Windows.Forms;

/// <summary>One line of a list edited in ListEditorForm.</summary>
internal class Entry
{
    internal Entry(string name, string value)
    {
        Name = name;
        Value = value;
    }

    internal string Name { get; }

    internal string Value { get; }

    public override string ToString() => Name + " " + Value;
}

/// <summary>Shows a list of entries; an edit replaces the whole list, so undo swaps the lists back.</summary>
internal partial class ListEditorForm
{
    private readonly ListBox m_list = new ListBox { Dock = DockStyle.Fill };

    public ListEditorForm()
    {
        Controls.Add(m_list);
    }

    internal List<Entry> Entries { get; private set; } = new List<Entry>();

    private void ShowEntries(List<Entry> entries)
    {
        Entries = entries;
        m_list.Items.Clear();
        m_list.Items.AddRange(entries.ToArray());
    }

    private partial class UndoListSwap
    {
        private List<Entry> m_AdvOld;

        private List<Entry> m_AdvNew;

        internal ListEditorForm m_Form;

        public bool Invoke()
        {
            m_Form.ShowEntries(m_AdvNew);
            return true;
        }
    }
}

/*
 * Names a list of ItemEntry pairs; the list is stored by reference, so later changes made through
 * the caller's list show up in Entries.
 */
using System.Collections.Generic;

public class ItemGroup
{
    private string lineAndColor;
    private List<ItemEntry> colors;

    public ItemGroup(string ls, List<ItemEntry> colors)
    {
        this.Name = ls;
        this.Entries = colors;
    }

    public string Name
    {
        get { return lineAndColor; }
        set { lineAndColor = value; }
    }

    public List<ItemEntry> Entries
    {
        get { return colors; }
        set { colors = value; }
    }
}

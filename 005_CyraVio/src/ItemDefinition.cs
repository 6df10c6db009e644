/*
 * Holds one item's label, Snap2 kind, Edge2 style, two Range values, visibility and priority.
 * Callers can read them all, but only code in the same assembly can change them, through the
 * internal setters. The three constructors fill the same fields with different defaults, and none
 * of them sets the priority.
 */
using System;
using System.Drawing;

public class ItemDefinition
{
    string label;

    Snap2 kind;

    Edge2 style;

    Range size;

    Range offset;

    /// <summary>
    /// The false initializer lasts only until a constructor runs, because each constructor assigns
    /// isVisible itself.
    /// </summary>
    bool isVisible = false;

    /// <summary>
    /// No constructor assigns this, so it stays 0 until the internal Priority setter is used.
    /// </summary>
    int priority;


    /// <summary>
    /// Defaults are an empty label, CHIDORI_ASHI kind, NANAME_HISHOU style, Range.EmptyRange for
    /// both ranges, and visible.
    /// </summary>
    public ItemDefinition()
    {
        this.label = string.Empty;
        this.kind = Snap2.CHIDORI_ASHI;
        this.style = Edge2.NANAME_HISHOU;
        this.size = Range.EmptyRange;
        this.offset = Range.EmptyRange;
        this.isVisible = true;
    }

        public ItemDefinition(string label, Snap2 kind, Edge2 style, Range size, Range offset, bool isVisible)
    {
        this.label = label;
        this.kind = kind;
        this.style = style;
        this.size = size;
        this.offset = offset;
        this.isVisible = isVisible;
    }

    /// <summary>
    /// Unlike the default constructor, this uses freshly constructed Range values rather than
    /// Range.EmptyRange, and it starts hidden.
    /// </summary>
    public ItemDefinition(string label, Snap2 kind)
    {
        this.label = label;
        this.kind = kind;
        this.style = Edge2.NANAME_HISHOU;
        this.size = new Range();
        this.offset = new Range();
        this.isVisible = false;
    }

    public string Label
    {
        get
        {
            return label; 
        }
        internal set
        {
            label = value; 
        }
    }

    public Snap2 Kind
    {
        get
        {
            return kind; 
        }
        internal set
        {
            kind = value; 
        }
    }

    public Edge2 Style
    {
        get
		{
			return style;
		}
		internal set
		{
			style = value;
		}
	}
	
	public Range Size
	{
		get
		{
			return size;
		}
		internal set
		{
			size = value;
		}
	}
	
	public Range Offset
	{
		get
		{
			return offset;
		}
		internal set
		{
			offset = value;
		}
	}
	
	/// <summary>
	/// IsVisible reads the isVisible field; it is true from the default constructor and false from
	/// the two-argument one.
	/// </summary>
	public bool IsVisible
	{
		get
		{
			return isVisible;
		}
		internal set
		{
			isVisible = value;
		}
	}
	
	public int Priority
	{
		get
		{
			return priority;
		}
		internal set
		{
			priority = value;
		}
	}
}

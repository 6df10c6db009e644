using System;
using System.Drawing;

public class ItemDefinition
{
    string nihongoMozi;

    Snap2 gosei;

    Edge2 taru_itomi;

    Range scl;

    Range bln;

    bool repetation = false;

    int startSerihuFrame;


    /// <summary>
    /// A default item is visible with an empty label and EmptyRange bounds. Priority is left at 0
    /// by every constructor.
    /// </summary>
    public ItemDefinition()
    {
        this.nihongoMozi = string.Empty;
        this.gosei = Snap2.CHIDORI_ASHI;
        this.taru_itomi = Edge2.NANAME_HISHOU;
        this.scl = Range.EmptyRange;
        this.bln = Range.EmptyRange;
        this.repetation = true;
    }

        public ItemDefinition(string nihongoMozi, Snap2 gosei, Edge2 taru_itomi, Range scl, Range bln, bool repetilation)
    {
        this.nihongoMozi = nihongoMozi;
        this.gosei = gosei;
        this.taru_itomi = taru_itomi;
        this.scl = scl;
        this.bln = bln;
        this.repetation = repetilation;
    }

    /// <summary>
    /// Unlike the default constructor, this one leaves the item hidden and uses new Range() rather
    /// than Range.EmptyRange for both ranges.
    /// </summary>
    public ItemDefinition(string nihongoMozi, Snap2 gosei)
    {
        this.nihongoMozi = nihongoMozi;
        this.gosei = gosei;
        this.taru_itomi = Edge2.NANAME_HISHOU;
        this.scl = new Range();
        this.bln = new Range();
        this.repetation = false;
    }

    public string Label
    {
        get
        {
            return nihongoMozi; 
        }
        internal set
        {
            nihongoMozi = value; 
        }
    }

    public Snap2 Kind
    {
        get
        {
            return gosei; 
        }
        internal set
        {
            gosei = value; 
        }
    }

    public Edge2 Style
    {
        get
		{
			return taru_itomi;
		}
		internal set
		{
			taru_itomi = value;
		}
	}
	
	public Range Size
	{
		get
		{
			return scl;
		}
		internal set
		{
			scl = value;
		}
	}
	
	public Range Offset
	{
		get
		{
			return bln;
		}
		internal set
		{
			bln = value;
		}
	}
	
	/// <summary>
	/// IsVisible reads the repetation field; it is true from the default constructor and false from
	/// the two-argument one.
	/// </summary>
	public bool IsVisible
	{
		get
		{
			return repetation;
		}
		internal set
		{
			repetation = value;
		}
	}
	
	/// <summary>
	/// No constructor sets Priority, so it stays 0 until the internal setter is used.
	/// </summary>
	public int Priority
	{
		get
		{
			return startSerihuFrame;
		}
		internal set
		{
			startSerihuFrame = value;
		}
	}
}

/*
 * Describes how lines are drawn: a name, color, line type and width, visibility and edit flags,
 * two free text parameters and an internal list position. The default and four-argument
 * constructors set every field, using black, solid, zero width, visible, editable and empty texts
 * unless told otherwise. CopyFrom moves the public settings from another instance.
 */
using System.ComponentModel;

public class LineStyle2
{
    private string _name;
    private System.Drawing.Color _color;
    private Rank _lineType;
    private float _lineWidth;
    private bool _visible;
    private bool _edit;
    private string _param1;
    private string _param2;
    private int _list_index;

    public LineStyle2()
    {
        this._name = string.Empty;
        this.Color = System.Drawing.Color.Black;
        this._lineType = Rank.Solid;
        this._lineWidth = 0.0f;
        this._visible = true;
        this._edit = true;
        // -1 marks a style that has no position in a list yet; GroupIndex is internal, so only
        // code in this assembly changes it.
        this._list_index = -1;
        this._param1 = string.Empty;
        this._param2 = string.Empty;
    }

    public LineStyle2(string name)
        : this()
    {
        this._name = name;
    }

    /// <summary>
    /// All public settings come from CopyFrom; a null argument ends in a NullReferenceException on
    /// the first property read.
    /// </summary>
    public LineStyle2(LineStyle2 entryset)
    {
        CopyFrom(entryset);
    }

    /// <summary>
    /// Only name, color, line type and width come from the caller; the remaining fields get the
    /// same defaults as the parameterless constructor.
    /// </summary>
    public LineStyle2(string name, System.Drawing.Color color, Rank linesytle, float lineWidth)
    {
        this._name = name;
        this.Color = color;
        this._lineType = linesytle;
        this._lineWidth = lineWidth;
        this._visible = true;
        this._edit = true;
        this._list_index = -1;
        this._param1 = string.Empty;
        this._param2 = string.Empty;
    }

    [DisplayName("Name")]
    public string Name
    {
        get { return this._name; }
        set { this._name = value; }
    }

    [DisplayName("Color")]
    public System.Drawing.Color Color
    {
        get { return this._color; }
        set { this._color = value; }
    }

    [DisplayName("LineType")]
    public Rank LineType
    {
        get { return (Rank)this._lineType; }
        set { this._lineType = (Rank)value; }
    }

    [DisplayName("LineWidth")]
    public float LineWidth
    {
        get { return this._lineWidth; }
        set { this._lineWidth = value; }
    }

    [DisplayName("Visible")]
    public bool Visible
    {
        get { return this._visible; }
        set { this._visible = value; }
    }

    [DisplayName("Edit")]
    public bool Edit
    {
        get { return this._edit; }
        set { this._edit = value; }
    }

    [DisplayName("Param1")]
    public string Parameter1
    {
        get { return this._param1; }
        set { this._param1 = value; }
    }

    [DisplayName("Param2")]
    public string Parameter2
    {
        get { return this._param2; }
        set { this._param2 = value; }
    }

    internal int GroupIndex
    {
        get { return this._list_index; }
        set { this._list_index = value; }
    }

    /// <summary>
    /// Copy the values of the specified line style.
    /// </summary>
    public void CopyFrom(LineStyle2 entryset)
    {
        // Copies through the property setters; GroupIndex is not touched, so the target keeps its
        // own list position.
        Name = entryset.Name;
        Color = entryset.Color;
        LineType = entryset.LineType;
        LineWidth = entryset.LineWidth;
        Visible = entryset.Visible;
        Edit = entryset.Edit;
        Parameter1 = entryset.Parameter1;
        Parameter2 = entryset.Parameter2;
    }

    public override string ToString()
    {
        return Formatter.PropertiesToString(this);
    }
}

/*
 * Holds drawing options as private fields with defaults, each exposed through a plain get/set
 * property, and a copy constructor duplicates them from another instance. A new instance shows the
 * grid, uses both bisector modes, has padding, inset and gap of 20, step 1, three decimals and a
 * max size of 100. Scheme, layout, margin and visibility keep their type defaults.
 */
using CyraVio;

public class DrawSettings
{
    private ColorScheme scheme;
    private string title = "ND_L";
    private bool visible;
    private bool showGrid = true;
    private LayoutOptions layout;
    private BisectorMode mode = BisectorMode.Both;
    private double margin;
    private double padding = 20d;
    private int step = 1;
    private int decimals = 3;
    private double maxSize = 100d;
    private double inset = 20d;
    private double gap = 20d;
    /// <summary>
    /// Format starts as a non-null empty string, so reads of it are non-null until a caller assigns
    /// null.
    /// </summary>
    private string format = string.Empty;

    /// <summary>
    /// Leaves every field at its initializer value.
    /// </summary>
    public DrawSettings()
    { }

    /// <summary>
    /// Copies each property through its setter. There is no null check, so a null source throws
    /// NullReferenceException on the first read. Scheme and Layout are plainly assigned, with no
    /// cloning in this constructor.
    /// </summary>
    public DrawSettings(DrawSettings source)
    {
        this.Scheme = source.Scheme;
        this.Title = source.Title;
        this.Visible = source.Visible;
        this.ShowGrid = source.ShowGrid;
        this.Layout = source.Layout;
        this.Mode = source.Mode;
        this.Margin = source.Margin;
        this.Padding = source.Padding;
        this.Step = source.Step;
        this.Decimals = source.Decimals;
        this.MaxSize = source.MaxSize;
        this.Inset = source.Inset;
        this.Gap = source.Gap;
        this.Format = source.Format;
    }

    public ColorScheme Scheme
    {
        get { return this.scheme; }
        set { this.scheme = value; }
    }

    public string Title
    {
        get { return this.title; }
        set { this.title = value; }
    }

    public bool Visible
    {
        get { return this.visible; }
        set { this.visible = value; }
    }

    public bool ShowGrid
    {
        get { return this.showGrid; }
        set { this.showGrid = value; }
    }

    public LayoutOptions Layout
    {
        get { return this.layout; }
        set { this.layout = value; }
    }

    public BisectorMode Mode
    {
        get { return this.mode; }
        set { this.mode = value; }
    }

    public double Margin
    {
        get { return this.margin; }
        set { this.margin = value; }
    }

    public double Padding
    {
        get { return this.padding; }
        set { this.padding = value; }
    }

    public int Step
    {
        get { return this.step; }
        set { this.step = value; }
    }

    public int Decimals
    {
        get { return this.decimals; }
        set { this.decimals = value; }
    }

    public double MaxSize
    {
        get { return this.maxSize; }
        set { this.maxSize = value; }
    }

    public double Inset
    {
        get { return this.inset; }
        set { this.inset = value; }
    }

    public double Gap
    {
        get { return this.gap; }
        set { this.gap = value; }
    }

    public string Format
    {
        get { return this.format; }
        set { this.format = value; }
    }
}

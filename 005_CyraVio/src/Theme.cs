#region Using Directives

using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

using System.Windows.Forms;
using CyraVio;
using CyraVio.Properties;

#endregion

/// <summary>
/// Enthält statische Eigenschaften, mit denen auf die standardisierten Farben, Werkzeuge etc. des Framworks
/// zugegriffen werden kann.
/// </summary>
public static class Theme
{
    #region Cursor
    
    /// <summary>
    /// The icons are read from resources when the type is first used. The cursors are built from
    /// their handles on first access and then reused for the life of the process.
    /// </summary>
    private static readonly Icon crZoomIn = Resources.ResourceIcon1;
    private static readonly Icon crZoomOut = Resources.ResourceIcon3;
    private static readonly Icon crPan = Resources.ResourceIcon2;
    private static Cursor ciZoomIn = null;
    /// <summary>
    /// Holt den Cursor zum Hereinzoomen.
    /// </summary>
    public static Cursor ZoomInCursor
    {
        get
        {
            if( Theme.ciZoomIn == null )
            {
                Theme.ciZoomIn = new Cursor( Theme.crZoomIn.Handle );
            }
            return Theme.ciZoomIn;
        }
    }

    private static Cursor ciZoomOut = null;
    /// <summary>
    /// Holt den Cursor zum Herauszoomen.
    /// </summary>
    public static Cursor ZoomOutCursor
    {
        get
        {
            if( Theme.ciZoomOut == null )
            {
                Theme.ciZoomOut = new Cursor( Theme.crZoomOut.Handle );
            }
            return Theme.ciZoomOut;
        }
    }

    private static Cursor ciPan = null;
    /// <summary>
    /// Holt den Cursor zum Verschieben.
    /// </summary>
    public static Cursor PanCursor
    {
        get
        {
            if( Theme.ciPan == null )
            {
                Theme.ciPan = new Cursor( Theme.crPan.Handle );
            }
            return Theme.ciPan;
        }
    }
    #endregion
    
    #region Highlighting
    private static Pen pnHighlight = null;
    private static Pen pnHighlightSelect = null;
    private static Brush brHighlight = null;
    /// <summary>
    /// Holt die Standardfarbe der Sichtbarmachung.
    /// </summary>
    public static Color Accent
    {
        get
        {
            // This fixed color is shared by the thin pen, the thick pen and the brush.
            return Color.FromArgb( 227, 114, 0 );
        }
    }

    /// <summary>
    /// Standardstift.
    /// </summary>
    public static Pen ThinPen
    {
        get
        {
            // Created once and shared by all callers, so callers must neither dispose nor modify
            // it.
            return Theme.pnHighlight ?? (Theme.pnHighlight = new Pen( Theme.Accent, 1.0f ));
        }
    }

    /// <summary>
    /// Standardstift der Objektauswahl.
    /// </summary>
    public static Pen ThickPen
    {
        get
        {
            return Theme.pnHighlightSelect ?? (Theme.pnHighlightSelect = new Pen( Theme.Accent, 2.0f ));
        }
    }

    /// <summary>
    /// Standardpinsel.
    /// </summary>
    public static Brush AccentBrush
    {
        get
        {
            return Theme.brHighlight ?? (Theme.brHighlight = new SolidBrush( Theme.Accent ));
        }
    }

    
    private static Pen pnBrightness = null;
    private static Pen pnDarkness = null;
    /// <summary>
    /// Holt den hellen Standardstift, der im Allgemeinen für die Sichtbarmachung
    /// von mehrfarbigen Objekten verwendet wird.
    /// </summary>
    public static Pen LightOutlinePen
    {
        get
        {
            if( Theme.pnBrightness == null )
            {
                // White at alpha 128 and width 3 gives a half-transparent halo behind labels on
                // dark backgrounds.
                Theme.pnBrightness = new Pen( Color.FromArgb( 128, Color.White ), 3.0f );
            }
            return Theme.pnBrightness;
        }
    }

    /// <summary>
    /// Holt den dunklen Standardstift, der im Allgemeinen für die Sichtbarmachung
    /// von mehrfarbigen Objekten verwendet wird.
    /// </summary>
    public static Pen DarkOutlinePen
    {
        get
        {
            if( Theme.pnDarkness == null )
            {
                Theme.pnDarkness = new Pen( Color.FromArgb( 128, Color.Black ), 3.0f );
            }
            return Theme.pnDarkness;
        }
    }
    #endregion

    private static String strTextForBrightness;
    private static String strTextForDarkness;
    private static String strRetrievingText;

    /// <summary>
    /// Holt den ersten Standardtext.
    /// </summary>
    public static String FirstText
    {
        get 
        {
            // Until LoadTexts has run, the value is read from the resource on every access. After
            // that, the cached value is returned.
            return Theme.strTextForBrightness ?? strings0.GetStandardTextForBrightness;
        }
    }
    /// <summary>
    /// Holt den zweiten Standardtext.
    /// </summary>
    public static String SecondText
    {
        get 
        {
            return Theme.strTextForDarkness ?? strings0.GetStandardTextForDarkness;
        }
    }

    /// <summary>
    /// Holt den dritten Standardtext.
    /// </summary>
    public static String ThirdText
    {
        get
        {
            return Theme.strRetrievingText ?? strings0.GetStandardtextForRetrieving;
        }
    }

    /// <summary>
    /// Holt den in Abhängigkeit von <see cref="ColorExtensions.GetLuminance"/> zu verwendenden
    /// Hintergrundstift eines Beschriftungsobjekts.
    /// </summary>
    /// <param name="background">Hintergrundfarbe.</param>
    /// <returns>Stift zur Beschriftungsmalung.</returns>
    public static Pen PickPen( Color background )
    {
        // A luminance of exactly 0.5 still counts as dark and gets the light outline. PickBrush
        // uses the same threshold, so the pen and brush always match.
        if( ColorExtensions.GetLuminance( background ) <= 0.5f )
            return Theme.LightOutlinePen;
        return Theme.DarkOutlinePen;
    }

    /// <summary>
    /// Holt den in Abhängigkeit von <see cref="ColorExtensions.GetLuminance"/> zu verwendenden
    /// Hintergrundpinsel eines Beschriftungsobjekts.
    /// </summary>
    /// <param name="background">Hintergrundfarbe.</param>
    /// <returns>Pinsel zur Beschriftungsmalung.</returns>
    public static Brush PickBrush( Color background )
    {
        if( ColorExtensions.GetLuminance( background ) <= 0.5f )
            return Brushes.White;
        return Brushes.Black;
    }


    /// <summary>
    /// Lädt die Standardtexte.
    /// </summary>
	public static void LoadTexts()
	{
        // Takes a snapshot of the resource values. Later changes to the resources only show up
        // after LoadTexts is called again.
        Theme.strTextForBrightness = strings0.GetStandardTextForBrightness;
        Theme.strTextForDarkness = strings0.GetStandardTextForDarkness;
        Theme.strRetrievingText = strings0.GetStandardtextForRetrieving;
	}
}

#region Using Directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using CyraVio;
#endregion

/// <summary>
/// Bietet einen Scroll-Leiste, die in die Ansichtssteuerung eingefügt werden kann.
/// </summary>
public class ViewScrollBar : HScrollBar
{
	private CadViewer mtPrMap;

	/// <summary>
	/// Erstellt eine neue Scroll-Leiste.
	/// </summary>
	public ViewScrollBar()
	{
		// The bar is not selectable, so clicking it never takes keyboard focus from the view.
		this.SetStyle( ControlStyles.Selectable, false );
	}

	/// <summary>
	/// Ruft die Ansichtssteuerung ab, die mit dieser Leiste verknüpft ist, oder legt diese fest.
	/// </summary>
	public CadViewer Model
	{
		get
		{
			return this.mtPrMap;
		}
		set
		{
			this.SetMap( value );
		}
	}

	/// <summary>
	/// Runs after every render of the linked view, so the range always follows the current pan and
	/// zoom. Only the flat view is supported; in any other mode the range is left as it is.
	/// </summary>
	protected void UpdateScrollRange( Object sender, RenderEventArgs e )
	{
		switch( this.mtPrMap.CurrentViewMode )
		{
			case ViewMode.TwoD:
				// Positions are measured in screen units (world X divided by the view factor), so
				// one scroll step moves the view by about one pixel.
				RectangleD coords = this.mtPrMap.TwoDView.Bounds;
				Bounds3D extent = this.mtPrMap.TwoDView.Settings;
				Double factor = this.mtPrMap.TwoDView.Factor;
				// Pads by one unit on each side so integer truncation never cuts off the visible
				// edges. Example: Left 100, Right 900, factor 2 gives min 49, max 451, LargeChange
				// 402 and SmallChange 40.
				Int32 min = ( Int32 ) ( coords.Left / factor ) - 1;
				Int32 max = ( Int32 ) ( coords.Right / factor ) + 1;
				this.LargeChange = max - min;
				// Mindestens 10 Schritte auf Bildlaufleiste
				this.SmallChange = this.LargeChange / 10;
				// The range covers both the visible window and the full extent of the settings, so
				// the thumb can reach every part of the drawing as well as the current view.
				this.Minimum = Math.Min( min,
					( Int32 ) ( extent.Min.X / factor ) );
				this.Maximum = Math.Max( max,
					( Int32 ) ( extent.Max.X / factor ) );
				// Minimum and Maximum are set before Value, so the thumb lands on the left edge of
				// the visible area inside the new range.
				this.Value = min;
				break;
			default:
				return;
		}
	}

	/// <summary>
	/// Converts the new thumb position back to a world X by multiplying by the factor. The bottom
	/// of the current bounds is passed as Y, so scrolling only pans horizontally.
	/// </summary>
	protected override void OnScroll( ScrollEventArgs se )
	{
		if( this.mtPrMap != null )
		{
			switch( this.mtPrMap.CurrentViewMode )
			{
				case ViewMode.TwoD:
					MapCamera mapView = this.mtPrMap.TwoDView;
					Double x = se.NewValue * mapView.Factor;
					Point2D coordinates = new Point2D( x, mapView.Bounds.Bottom );
					mapView.PanBy( ref coordinates );
					break;
				default:
					// Other modes return here, so the view is not invalidated for them.
					return;
			}
			// The view is redrawn after the pan, which raises the render event and resets the
			// range.
			this.mtPrMap.InvalidateView();
		}
	}

	/// <summary>
	/// Assigning the same view again does nothing. Otherwise the old view is unhooked before the
	/// new one is hooked, so the handler is never attached twice. Null detaches the bar.
	/// </summary>
	private void SetMap( CadViewer map )
	{
		if( this.mtPrMap == map )
			return;
		if( this.mtPrMap != null )
		{
			this.mtPrMap.CadRendered -=this.UpdateScrollRange;
		}
		if( map != null )
		{
			map.CadRendered +=this.UpdateScrollRange;
		}
		this.mtPrMap = map;
	}
}

/// <summary>
/// Implements a control to show a geographical area and interacting with the user.
/// </summary>
public class PlotControl : UserControl
{
	private IContainer components = null;
	/// <summary>
	/// The factor is world units per pixel and is always clamped to this range by CheckFactor.
	/// </summary>
	private const Double MinFactor = 0.001;
	private const Double MaxFactor = 50000.0;
	private Point2D lastPosition;
	private Double lastZoom = 1.0;

	/// <summary>
	/// Creates a new instance of this control.
	/// </summary>
	public PlotControl()
	{
		this.InitializeComponent();
		this.BackColor = Color.White;
	}

	/// <summary>
	/// Returns the map coordinates of the center of the view.
	/// </summary>
	[Browsable( false )]
	public Point2D Center
	{
		get
		{
			return this.lastPosition;
		}
		private set
		{
			this.lastPosition = value;
		}
	}

	/// <summary>
	/// Returns the currently used zoom factor.
	/// </summary>
	[Browsable( false )]
	public Double Factor
	{
		get
		{
			return this.lastZoom;
		}
		private set
		{
			this.lastZoom = value;
		}
	}

	/// <summary>
	/// Legt den Zoomfaktor der Karte fest.
	/// </summary>
	/// <param name="factor">Der Zoomfaktor.</param>
	/// <seealso cref="FitToBounds"/>
	public void SetFactor( Double factor )
	{
		this.Factor = this.CheckFactor( factor );
		this.Invalidate();
	}
	
	/// <summary>
	/// Zeigt die Karte im angegebenen von der Clientgröße unabhängigen maximalen Ausschnitt an.
	/// </summary>
	/// <param name="visiblearea">Der anzuzeigende Kartenausschnitt.</param>
	public void FitToBounds( in RectangleD visiblearea )
	{
		// Client areas under 10 pixels in either direction are ignored, which avoids extreme
		// factors while the control is collapsed or minimized.
		Size size = this.ClientSize;
		if( size.Width < 10 || size.Height < 10 )
			return;
		this.Center = visiblearea.Center;
		Double factorWidth = visiblearea.Width / this.ClientSize.Width;
		Double factorHeight = visiblearea.Height / this.ClientSize.Height;
		// The larger ratio is used so the whole area fits on both axes. Example: an area of 1000
		// by 500 in a 200 by 200 client gives 5 and 2.5, so the factor is 5.
		this.Factor = this.CheckFactor( Math.Max( factorWidth, factorHeight ) );
		this.Invalidate();
	}
	
	/// <summary>
	/// Transformiert die angegebene Kartenkoordinate in die entsprechende Clientkoordinate in Pixel.
	/// </summary>
	/// <param name="coordinates">Die zu transformierende Kartenkoordinate.</param>
	/// <returns>Die korrespondierende Clientkoordinate.</returns>
	public Point WorldToScreen( in Point2D coordinates )
	{
		// The world origin of the view is the client center. Y is flipped because world Y grows
		// upward and screen Y grows downward. Example: with Center (0,0), factor 2 and a 200 by
		// 100 client, the world point (20,10) maps to pixel (110,45).
		return new Point( ( Int32 ) ( ( coordinates.X - this.Center.X ) / this.Factor ) + this.ClientSize.Width / 2,
			this.ClientSize.Height - ( ( Int32 ) ( ( coordinates.Y - this.Center.Y ) / this.Factor ) + this.ClientSize.Height / 2 ) );
	} 

	/// <summary>
	/// Transformiert die in Pixel angegebene Clientkoordinate in die entsprechende Kartenkoordinate.
	/// </summary>
	/// <param name="clientcoordinates">Die zu transformierende Clientkoordinate.</param>
	/// <returns>Die korrespondierende Kartenkoordinate.</returns>
	public Point2D ScreenToWorld( Point clientcoordinates )
	{
		// This is the inverse of WorldToScreen. Round trips can drift by up to one factor step
		// because WorldToScreen truncates to whole pixels.
		return new Point2D( ( clientcoordinates.X - ( this.ClientSize.Width / 2 ) ) * this.Factor + this.Center.X,
			( this.ClientSize.Height - clientcoordinates.Y - ( this.ClientSize.Height / 2 ) ) * this.Factor + this.Center.Y );
	}

	/// <summary>
	/// Wird aufgerufen, wenn die Größe des Steuerelements geändert wird.
	/// </summary>
	/// <param name="e">Die zum Ereignis gehörenden Daten.</param>
	protected override void OnResize( EventArgs e )
	{
		base.OnResize(e);
		// Resizing changes the client center that both transforms depend on, so the control must
		// be redrawn.
		this.Invalidate();
	}

	/// <summary>
	/// Checks for the allowed range of the factor given.
	/// </summary>
	/// <param name="factor">The requested factor to be checked.</param>
	/// <returns>The checked value for the factor.</returns>
	protected virtual Double CheckFactor( Double factor )
	{
		// Any requested factor outside the limits is forced to the nearest limit rather than
		// rejected.
		if( factor < PlotControl.MinFactor )
			factor = PlotControl.MinFactor;
		else if( factor > PlotControl.MaxFactor )
			factor = PlotControl.MaxFactor;
		return factor;
	}
	
	#region Vom Komponenten-Designer generierter Code

	/// <summary>
	/// Verwendete Ressourcen bereinigen.
	/// </summary>
	/// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
	protected override void Dispose( Boolean disposing )
	{
		if( disposing )
		{
			if(components != null)
			{
				components.Dispose();
			}
		}
		base.Dispose(disposing);
	}

	/// <summary> 
	/// Erforderliche Methode für die Designerunterstützung. 
	/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
	/// </summary>
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
	}
	
	#endregion

	/// <summary>
	/// Returns the color of the background of the control. The default value is
	/// white.
	/// </summary>
	[DefaultValue( typeof( Color ), "White" )]
	[Category( "Appearance" )]
	public sealed override Color BackColor
	{
		get
		{
			return base.BackColor;
		}
		set
		{
			base.BackColor = value;
		}
	}
}

/// <summary>
/// Verbindet Elemente einer Werkzeugleiste mit der Ansichtssteuerung und zeigt deren Zustand an.
/// </summary>
public class ToolStripBinder : Component, ISupportInitialize
{
	private CadViewer refMap;

	private ToolStripItem tsPrZoomIn;
	private ToolStripItem tsPrZoomOut;
	private ToolStripItem tsPrShowGrid;
	private ToolStripItem tsPrShowAxes;
	private ToolStripItem tsPrFit;
	private ToolStripItem tsPrToggle;

	private ToolStripItem tsPrModeOff;
	private ToolStripItem tsPrModeOne;
	private ToolStripItem tsPrModeTwo;
	private ToolStripItem tsPrModeThree;
	private ToolStripItem tsPrModeFour;

	private ToolStripItem tsPrReset;
	private ToolStripItem tsPrPan;
	private ToolStripItem tsPrSelect;
	private ToolStripItem tsPrUndo;
	private ToolStripItem tsPrRedo;

	private ToolStripItem tsPrCopy;
	private ToolStripItem tsPrPaste;
	private ToolStripItem tsPrDelete;
	private ToolStripItem tsPrExport;

	/// <summary>
	/// Ruft die Ansicht ab, die von diesem Element kontrolliert werden soll, oder 
	/// legt diese fest.
	/// </summary>
	public CadViewer Model
	{
		get
		{
			return this.refMap;
		}
		set
		{
			this.SetMap( value );
		}
	}
	
	/// <summary>
	/// Holt bzw. setzt das Element, das für "Hereinzoomen" benutzt wird.
	/// </summary>
	public ToolStripItem ZoomInItem
	{
		get
		{
			return this.tsPrZoomIn;
		}
		set
		{
			SetToolStripItem( ref this.tsPrZoomIn, value, new EventHandler( this.OnZoomInButtonClick ) );
		}
	}

	/// <summary>
	/// Holt bzw. setzt das Element, das für "Herauszoomen" benutzt wird.
	/// </summary>
	public ToolStripItem ZoomOutItem
	{
		get
		{
			return this.tsPrZoomOut;
		}
		set
		{
			SetToolStripItem( ref this.tsPrZoomOut, value, new EventHandler( this.OnZoomOutButtonClick ) );
		}
	}
	
	/// <summary>
	/// Holt bzw. setzt das Element, das für "Auf Punkt zoomen" benutzt wird.
	/// </summary>
	public ToolStripItem ShowGridItem
	{
		get
		{
			return this.tsPrShowGrid;
		}
		set
		{
			SetToolStripItem( ref this.tsPrShowGrid, value, new EventHandler( this.OnZoomToPointButtonClick ) );
		}
	}
	
	/// <summary>
	/// Holt bzw. setzt das Element, das für "Auf Rechteck zoomen" benutzt wird.
	/// </summary>
	public ToolStripItem ShowAxesItem
	{
		get
		{
			return this.tsPrShowAxes;
		}
		set
		{
			SetToolStripItem( ref this.tsPrShowAxes, value, new EventHandler( this.OnZoomToRectButtonClick ) );
		}
	}

	/// <summary>
	/// Holt bzw. setzt das Element, das für "Gesamtansicht" benutzt wird.
	/// </summary>
	public ToolStripItem FitItem
	{
		get
		{
			return this.tsPrFit;
		}
		set
		{
			SetToolStripItem( ref this.tsPrFit, value, new EventHandler( this.OnZoomAllButtonClick ) );
		}
	}

	/// <summary>
	/// Holt bzw. setzt das Element, das für "Zoomen durch Mausbewegung" benutzt wird.
	/// </summary>
	public ToolStripItem ToggleItem
	{
		get
		{
			return this.tsPrToggle;
		}
		set
		{
			SetToolStripItem( ref this.tsPrToggle, value, new EventHandler( this.OnZoomByMoveButtonClick ) );
		}
	}
	
	/// <summary>
	/// Holt bzw. setzt das Element, das die ebene Ansicht einschaltet.
	/// </summary>
	public ToolStripItem ModeOffItem
	{
		get
		{
			return this.tsPrModeOff;
		}
		set
		{
			SetToolStripItem( ref this.tsPrModeOff, value, new EventHandler( this.OnModeOffButtonClick ) );
		}
	}

	/// <summary>
	/// Holt bzw. setzt das Element, das die erste weitere Ansichtsart einschaltet.
	/// </summary>
	public ToolStripItem ModeOneItem
	{
		get
		{
			return this.tsPrModeOne;
		}
		set
		{
			SetToolStripItem( ref this.tsPrModeOne, value, new EventHandler( this.OnModeOneButtonClick ) );
		}
	}
	
	/// <summary>
	/// Holt bzw. setzt das Element, das die zweite weitere Ansichtsart einschaltet.
	/// </summary>
	public ToolStripItem ModeTwoItem
	{
		get
		{
			return this.tsPrModeTwo;
		}
		set
		{
			SetToolStripItem( ref this.tsPrModeTwo, value, new EventHandler( this.OnModeTwoButtonClick ) );
		}
	}
	
	/// <summary>
	/// Holt bzw. setzt das Element, das die dritte weitere Ansichtsart einschaltet.
	/// </summary>
	public ToolStripItem ModeThreeItem
	{
		get
		{
			return this.tsPrModeThree;
		}
		set
		{
			SetToolStripItem( ref this.tsPrModeThree, value, new EventHandler( this.OnModeThreeButtonClick ) );
		}
	}

	/// <summary>
	/// Holt bzw. setzt das Element, das die vierte weitere Ansichtsart einschaltet.
	/// </summary>
	public ToolStripItem ModeFourItem
	{
		get
		{
			return this.tsPrModeFour;
		}
		set
		{
			SetToolStripItem( ref this.tsPrModeFour, value, new EventHandler( this.OnModeFourButtonClick ) );
		}
	}

	/// <summary>
	/// Holt bzw. setzt das Element, das für "Ansicht nach links drehen" benutzt wird.
	/// </summary>
	public ToolStripItem ResetItem
	{
		get
		{
			return this.tsPrReset;
		}
		set
		{
			SetToolStripItem( ref this.tsPrReset, value, new EventHandler( this.OnRotateLeftButtonClick ) );
		}
	}
	
	/// <summary>
	/// Holt bzw. setzt das Element, das für "Ansicht nach rechts drehen" benutzt wird.
	/// </summary>
	public ToolStripItem PanItem
	{
		get
		{
			return this.tsPrPan;
		}
		set
		{
			SetToolStripItem( ref this.tsPrPan, value, new EventHandler( this.OnRotateRightButtonClick ) );
		}
	}
	
	/// <summary>
	/// Holt bzw. setzt das Element, das für "Ansicht nach oben drehen" benutzt wird.
	/// </summary>
	public ToolStripItem SelectItem
	{
		get
		{
			return this.tsPrSelect;
		}
		set
		{
			SetToolStripItem( ref this.tsPrSelect, value, new EventHandler( this.OnRotateUpButtonClick ) );
		}
	}

	/// <summary>
	/// Holt bzw. setzt das Element, das für "Ansicht nach unten drehen" benutzt wird.
	/// </summary>
	public ToolStripItem UndoItem
	{
		get
		{
			return this.tsPrUndo;
		}
		set
		{
			SetToolStripItem( ref this.tsPrUndo, value, new EventHandler( this.OnRotateDownButtonClick ) );
		}
	}

	/// <summary>
	/// Holt bzw. setzt das Element, das für "Norden oben" benutzt wird.
	/// </summary>
	public ToolStripItem RedoItem
	{
		get
		{
			return this.tsPrRedo;
		}
		set
		{
			SetToolStripItem( ref this.tsPrRedo, value, new EventHandler( this.OnNorthUpButtonClick ) );
		}
	}

	/// <summary>
	/// Holt bzw. setzt das Element, das für "Nach links verschieben" benutzt wird.
	/// </summary>
	public ToolStripItem CopyItem
	{
		get
		{
			return this.tsPrCopy;
		}
		set
		{
			SetToolStripItem( ref this.tsPrCopy, value, new EventHandler( this.OnPanLeftButtonClick ) );
		}
	}

	/// <summary>
	/// Holt bzw. setzt das Element, das für "Nach rechts verschieben" benutzt wird.
	/// </summary>
	public ToolStripItem PasteItem
	{
		get
		{
			return this.tsPrPaste;
		}
		set
		{
			SetToolStripItem( ref this.tsPrPaste, value, new EventHandler( this.OnPanRightButtonClick ) );
		}
	}

	/// <summary>
	/// Holt bzw. setzt das Element, das für "Nach oben verschieben" benutzt wird.
	/// </summary>
	public ToolStripItem DeleteItem
	{
		get
		{
			return this.tsPrDelete;
		}
		set
		{
			SetToolStripItem( ref this.tsPrDelete, value, new EventHandler( this.OnPanUpButtonClick ) );
		}
	}

	/// <summary>
	/// Holt bzw. setzt das Element, das für "Nach unten verschieben" benutzt wird.
	/// </summary>
	public ToolStripItem ExportItem
	{
		get
		{
			return this.tsPrExport;
		}
		set
		{
			SetToolStripItem( ref this.tsPrExport, value, new EventHandler( this.OnPanDownButtonClick ) );
		}
	}
	
	/// <exclude/>
	public void BeginInit()
	{
		// no implementation
	}

	/// <exclude/>
	public void EndInit()
	{
		// Refreshes the enabled and checked states once the designer has assigned the view and all
		// items.
		this.NotifyStateChanged();
	}
	
	/// <summary>
	/// Aktualisiert die Anzeige der Steuerung.
	/// </summary>
	public void NotifyStateChanged()
	{
		this.OnViewModeChanged( this, EventArgs.Empty );
	}

	/// <summary>
	/// Moves the click handler from the old item to the new one. Assigning the same item again is
	/// ignored, so the handler is never added twice. Null only detaches.
	/// </summary>
	private static void SetToolStripItem( ref ToolStripItem button, ToolStripItem value, EventHandler onClick )
	{
		if( button != value )
		{
			if( button != null )
			{
				button.Click -= onClick;
			}
			if( value != null )
			{
				value.Click += onClick;
			}
			button = value;
		}
	}

	/// <summary>
	/// Only ToolStripButton and ToolStripMenuItem have a Checked state. Other item types and null
	/// are left unchanged.
	/// </summary>
	private static void SetButtonState( ToolStripItem button, Boolean state )
	{
		if( button != null )
		{
			if( button is ToolStripButton )
			{
				((ToolStripButton) button).Checked = state;
			}
			else if( button is ToolStripMenuItem )
			{
				((ToolStripMenuItem) button).Checked = state;
			}
		}
	}

	private void OnZoomInButtonClick( object sender, EventArgs e )
	{
		if( this.Model != null )
			this.Model.ZoomIn();
	}

	private void OnZoomOutButtonClick( object sender, EventArgs e )
	{
		if( this.Model != null )
			this.Model.ZoomOut();
	}

	private void OnZoomToPointButtonClick( object sender, EventArgs e )
	{
		if( this.Model != null )
			this.Model.ZoomToPoint();
	}

	private void OnZoomToRectButtonClick( object sender, EventArgs e )
	{
		if( this.Model != null )
			this.Model.ZoomToRect();
	}

	private void OnZoomAllButtonClick( object sender, EventArgs e )
	{
		if( this.Model != null )
			this.Model.ZoomToAll();
	}
	
	private void OnZoomByMoveButtonClick( object sender, EventArgs e )
	{
		if( this.Model != null )
			this.Model.ZoomByMove();
	}

	private void OnModeOffButtonClick( object sender, EventArgs e )
	{
		if( this.Model != null )
		{
			// The mode is only set when it differs from the current one, so clicking the active
			// mode does nothing.
			if( this.Model.CurrentViewMode != ViewMode.TwoD )
				this.Model.SetViewMode( ViewMode.TwoD );
		}
	}

	private void OnModeOneButtonClick( object sender, EventArgs e )
	{
		if( this.Model != null )
		{
			if( this.Model.CurrentViewMode != ViewMode.Plan )
				this.Model.SetViewMode( ViewMode.Plan );
		}
	}

	private void OnModeTwoButtonClick( object sender, EventArgs e )
	{
		if( this.Model != null )
		{
			if( this.Model.CurrentViewMode != ViewMode.Perspective )
				this.Model.SetViewMode( ViewMode.Perspective );
		}
	}

	private void OnModeThreeButtonClick( object sender, EventArgs e )
	{
		if( this.Model != null )
		{
			if( this.Model.CurrentViewMode != ViewMode.Orbit )
				this.Model.SetViewMode( ViewMode.Orbit );
		}
	}

	private void OnModeFourButtonClick( object sender, EventArgs e )
	{
		if( this.Model != null )
		{
			if( this.Model.CurrentViewMode != ViewMode.Section )
				this.Model.SetViewMode( ViewMode.Section );
		}
	}

	private void OnRotateLeftButtonClick( object sender, EventArgs e )
	{
		if( this.Model != null )
			this.Model.RotateViewLeft();
	}

	private void OnRotateRightButtonClick( object sender, EventArgs e )
	{
		if( this.Model != null )
			this.Model.RotateViewRight();
	}

	private void OnRotateUpButtonClick( object sender, EventArgs e )
	{
		if( this.Model != null )
			this.Model.RotateViewUp();
	}

	private void OnRotateDownButtonClick( object sender, EventArgs e )
	{
		if( this.Model != null )
			this.Model.RotateViewDown();
	}

	private void OnNorthUpButtonClick( object sender, EventArgs e )
	{
		if( this.Model != null )
			this.Model.SetNorthUp();
	}

	private void OnPanLeftButtonClick( object sender, EventArgs e )
	{
		if( this.Model != null )
			this.Model.PanLeft();
	}

	private void OnPanRightButtonClick( object sender, EventArgs e )
	{
		if( this.Model != null )
			this.Model.PanRight();
	}

	private void OnPanUpButtonClick( object sender, EventArgs e )
	{
		if( this.Model != null )
			this.Model.PanUp();
	}

	private void OnPanDownButtonClick( object sender, EventArgs e )
	{
		if( this.Model != null )
			this.Model.PanDown();
	}

	/// <summary>
	/// Enabled states depend on the current mode. Items that were not assigned are skipped.
	/// </summary>
	private void OnViewModeChanged( object sender, EventArgs e )
	{
		if( this.Model == null )
			return;

		if( this.ShowAxesItem != null )
			this.ShowAxesItem.Enabled = this.Model.CurrentViewMode == ViewMode.TwoD
				|| this.Model.CurrentViewMode == ViewMode.Section;
		if( this.SelectItem != null )
			this.SelectItem.Enabled = this.Model.CurrentViewMode != ViewMode.TwoD;
		if( this.UndoItem != null )
			this.UndoItem.Enabled = this.Model.CurrentViewMode != ViewMode.TwoD;

		// Markiert die aktuell gewählte Ansichtsart
		if( this.ModeOffItem != null )
			SetButtonState( this.ModeOffItem, this.Model.CurrentViewMode == ViewMode.TwoD );
		if( this.ModeOneItem != null )
			SetButtonState( this.ModeOneItem, this.Model.CurrentViewMode == ViewMode.Plan );
		if( this.ModeTwoItem != null )
			SetButtonState( this.ModeTwoItem, this.Model.CurrentViewMode == ViewMode.Perspective );
		if( this.ModeThreeItem != null )
			SetButtonState( this.ModeThreeItem, this.Model.CurrentViewMode == ViewMode.Orbit );
		if( this.ModeFourItem != null )
			SetButtonState( this.ModeFourItem, this.Model.CurrentViewMode == ViewMode.Section );
	}

	/// <summary>
	/// None clears all three tool items. The other states only check their own item and leave the
	/// rest as they were.
	/// </summary>
	private void OnHoverChanged( object sender, EventArgs e )
	{
		switch( this.refMap.CurrentHover )
		{
			case HoverTarget.None:
				SetButtonState( this.ShowGridItem, false );
				SetButtonState( this.ShowAxesItem, false );
				SetButtonState( this.ToggleItem, false );
				break;
			case HoverTarget.ZoomPoint:
				SetButtonState( this.ShowGridItem, true );
				break;
			case HoverTarget.ZoomRect:
			case HoverTarget.ZoomRectClip:
				SetButtonState( this.ShowAxesItem, true );
				break;
			// The tools know two move states: armed (ZoomMove) and dragging (ZoomMoveMove).
			case HoverTarget.ZoomMove:
			case HoverTarget.ZoomMoveMove:
				SetButtonState( this.ToggleItem, true );
				break;
		}
	}
	
	/// <summary>
	/// Hooks the hover event of all five interactions, so the check marks follow whichever mode is
	/// active. The old view is unhooked first, so switching views never leaves stale handlers
	/// behind.
	/// </summary>
	private void SetMap( CadViewer map )
	{
		if( this.refMap == map )
			return;
		if( this.refMap != null )
		{
			this.refMap.TwoDInteraction.StateChanged -=this.OnHoverChanged;
			this.refMap.PlanInteraction.StateChanged -=this.OnHoverChanged;
			this.refMap.PerspectiveInteraction.StateChanged -=this.OnHoverChanged;
			this.refMap.OrbitInteraction.StateChanged -=this.OnHoverChanged;
			this.refMap.SectionInteraction.StateChanged -=this.OnHoverChanged;
			this.refMap.ViewModeChanged -=this.OnViewModeChanged;
		}
		if( map != null )
		{
			map.TwoDInteraction.StateChanged +=this.OnHoverChanged;
			map.PlanInteraction.StateChanged +=this.OnHoverChanged;
			map.PerspectiveInteraction.StateChanged +=this.OnHoverChanged;
			map.OrbitInteraction.StateChanged +=this.OnHoverChanged;
			map.SectionInteraction.StateChanged +=this.OnHoverChanged;
			map.ViewModeChanged +=this.OnViewModeChanged;
		}
		this.refMap = map;
	}
	
}

/*
 * A Windows Forms window that steps through the pages of a measurement and redraws point-cloud
 * layers for the current page. Toolbar commands move the page index through ShowPage, and ViewDraw
 * uses that index to select the page depth, its trail and the layer offsets. One DisplaySettings
 * object is shared by the form and the two nested views, so an edit made through either view
 * reaches ApplySettings and ViewDraw. Closing by the user is turned into a CloseRequested
 * notification, and theme changes recolour the panel, dock, status strip and labels.
 */
using C1.Win.C1Command;
using CyraVio;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

internal partial class MainForm2 : Form, C1.Win.C1Themes.IC1ThemeControl
{
	/// <summary>
	/// Exposes the shared display settings under Japanese captions. The DisplayName and Description
	/// attributes supply the text a property grid shows, and each setter writes straight through to
	/// the DisplaySettings passed in.
	/// </summary>
	internal class JapaneseSettingsView
	{
		private readonly DisplaySettings settings;

		[DisplayName("標高縮尺")]
		public string ElevationScale
		{
			get
			{
				return settings.ZScale;
			}
			set
			{
				settings.ZScale = value;
			}
		}

		/// <summary>
		/// Has only a getter, so this view shows the point size but cannot change it, whatever the
		/// Range attribute declares.
		/// </summary>
		[DisplayName("座標点サイズ")]
		[Description("1-10")]
		[Range(1, 10)]
		public int PointSize
		{
			get
			{
				return settings.PointPixelSize;
			}
		}

		[DisplayName("補正後座標点色")]
		public Color CorrectedPointColor
		{
			get
			{
				return settings.MovedColor;
			}
			set
			{
				settings.MovedColor = value;
			}
		}

		[DisplayName("水面色")]
		public Color WaterSurfaceColor
		{
			get
			{
				return settings.WaterColor;
			}
			set
			{
				settings.WaterColor = value;
			}
		}

		internal JapaneseSettingsView(DisplaySettings e)
		{
			settings = e;
		}
	}

	/// <summary>
	/// The English twin of JapaneseSettingsView, bound to the same four settings members. A
	/// property added to or changed in one view has to be mirrored in the other, or the two
	/// languages will show different settings.
	/// </summary>
	internal class EnglishSettingsView
	{
		private readonly DisplaySettings settings;

		[DisplayName("Elevation Scale")]
		public string ElevationScale
		{
			get
			{
				return settings.ZScale;
			}
			set
			{
				settings.ZScale = value;
			}
		}

		[DisplayName("Point Size")]
		[Description("1-10")]
		[Range(1, 10)]
		public int PointSize
		{
			get
			{
				return settings.PointPixelSize;
			}
		}

		[DisplayName("Color of Corrected Point")]
		public Color CorrectedPointColor
		{
			get
			{
				return settings.MovedColor;
			}
			set
			{
				settings.MovedColor = value;
			}
		}

		[DisplayName("Sea/Water Surface Color")]
		public Color WaterSurfaceColor
		{
			get
			{
				return settings.WaterColor;
			}
			set
			{
				settings.WaterColor = value;
			}
		}

		internal EnglishSettingsView(DisplaySettings e)
		{
			settings = e;
		}
	}

	private readonly DisplaySettings settings;

	private readonly object source;

	/// <summary>
	/// The current page. It indexes measurement.Pages, the trails and both cloud layers, and the
	/// navigation handlers keep it between 0 and stations.Length - 1.
	/// </summary>
	private int pageIndex;

	private EventHandler closeRequested;

	private System.ComponentModel.IContainer components;

	private C1CommandHolder commandHolder;

	private C1ToolBar toolBar;

	private StatusStrip statusStrip;

	private ToolStripStatusLabel statusLabel1;

	private ToolStripStatusLabel statusLabel2;

	private ToolStripStatusLabel statusLabel3;

	private ToolStripStatusLabel statusLabel4;

	private ToolStripStatusLabel statusLabel5;

	private C1.Win.C1Themes.C1ThemeController themeController;

	private C1Command command1;

	private C1Command command2;

	private C1Command command3;

	private C1Command command4;

	private C1Command command5;

	private C1Command command6;

	private C1Command command7;

	private C1Command command8;

	private C1Command command9;

	private C1Command command10;

	private C1Command command11;

	private C1CommandLink commandLink1;

	private C1CommandLink commandLink2;

	private C1CommandLink commandLink3;

	private C1CommandLink commandLink4;

	private C1CommandLink commandLink5;

	private C1CommandLink commandLink6;

	private C1CommandLink commandLink7;

	private C1CommandLink commandLink8;

	private C1CommandLink commandLink9;

	private C1CommandLink commandLink10;

	private C1CommandLink commandLink11;

	private C1Command command12;

	private C1CommandLink commandLink12;

	private Panel panel;

	private C1CommandDock commandDock;

	/// <summary>
	/// The add and remove accessors are lock-free: each reads the current delegate and builds the
	/// new list, then swaps it in only if the field is unchanged. Otherwise it retries with the
	/// value just read, so two concurrent subscribers do not overwrite each other.
	/// </summary>
	internal event EventHandler CloseRequested
	{
		add
		{
			EventHandler eventHandler = closeRequested;
			EventHandler eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
				eventHandler = System.Threading.Interlocked.CompareExchange(ref closeRequested, value2, eventHandler2);
			}
			while ((object)eventHandler != eventHandler2);
		}
		remove
		{
			EventHandler eventHandler = closeRequested;
			EventHandler eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
				eventHandler = System.Threading.Interlocked.CompareExchange(ref closeRequested, value2, eventHandler2);
			}
			while ((object)eventHandler != eventHandler2);
		}
	}

	/// <summary>
	/// Same compare-exchange pattern as CloseRequested, applied to the page-change delegate.
	/// </summary>
	internal event EventHandler<ValueEventArgs<int>> PageChanged
	{
		add
		{
			EventHandler<ValueEventArgs<int>> eventHandler = pageChanged;
			EventHandler<ValueEventArgs<int>> eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler<ValueEventArgs<int>> value2 = (EventHandler<ValueEventArgs<int>>)Delegate.Combine(eventHandler2, value);
				eventHandler = System.Threading.Interlocked.CompareExchange(ref pageChanged, value2, eventHandler2);
			}
			while ((object)eventHandler != eventHandler2);
		}
		remove
		{
			EventHandler<ValueEventArgs<int>> eventHandler = pageChanged;
			EventHandler<ValueEventArgs<int>> eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler<ValueEventArgs<int>> value2 = (EventHandler<ValueEventArgs<int>>)Delegate.Remove(eventHandler2, value);
				eventHandler = System.Threading.Interlocked.CompareExchange(ref pageChanged, value2, eventHandler2);
			}
			while ((object)eventHandler != eventHandler2);
		}
	}

	private void ClearCoordinateLabels(object sender, EventArgs args)
	{
		statusLabel3.Text = string.Empty;
		statusLabel5.Text = string.Empty;
	}

	/// <summary>
	/// Nothing is drawn until a measurement is loaded. The model-view matrix is pushed before
	/// scaling only Y by ZScaleValue, so a value of 2 doubles every elevation, and the pop at the
	/// end restores it for later drawing.
	/// </summary>
	private void ViewDraw(object sender, DrawEventArgs args)
	{
		if (measurement == null)
		{
			return;
		}
		OpenTK.Graphics.OpenGL.MatrixMode MODELVIEW = OpenTK.Graphics.OpenGL.MatrixMode.Modelview;
		OpenTK.Graphics.OpenGL.GL.MatrixMode(MODELVIEW);
		OpenTK.Graphics.OpenGL.GL.PushMatrix();
		double num = 1.0;
		double zScale = settings.ZScaleValue;
		double num2 = 1.0;
		OpenTK.Graphics.OpenGL.GL.Scale(num, zScale, num2);
		double num3 = measurement.Pages[pageIndex].Z;
		PointTrail trail = measurement?.Trails.GetPoint(pageIndex);
		// Clamps the page depth so it never goes below the negative of the trail's first distance.
		// For example, Z = -12 with FirstDistance = 10 becomes -10.
		if (trail != null && num3 < 0.0 - trail.FirstDistance)
		{
			num3 = 0.0 - trail.FirstDistance;
		}
		MXYZ point = new MXYZ(args.Camera.Offset.X + num3, args.Camera.Offset.Y);
		// The point is passed by ref through three calls in this order (corrected, reference,
		// corrected flagged), so each call starts from the previous call's result.
		correctedCloud?.ShiftPoint(pageIndex, ref point, settings);
		PointCloudLayer layer = referenceCloud;
		if (layer != null)
		{
			layer.ShiftPoint(pageIndex, ref point, settings);
		}
		correctedCloud?.ShiftPointFlagged(pageIndex, ref point, settings);
		OpenTK.Graphics.OpenGL.GL.MatrixMode(MODELVIEW);
		OpenTK.Graphics.OpenGL.GL.PopMatrix();
	}

	private void FirstPageClick(object sender, ClickEventArgs args)
	{
		ShowPage(0);
	}

	private void PreviousPageClick(object sender, ClickEventArgs args)
	{
		// On the first page this does nothing rather than wrapping around.
		if (pageIndex > 0)
		{
			ShowPage(pageIndex - 1);
		}
	}

	private void NextPageClick(object sender, ClickEventArgs args)
	{
		// On the last page this does nothing, so the index never passes stations.Length - 1.
		if (pageIndex < stations.Length - 1)
		{
			ShowPage(pageIndex + 1);
		}
	}

	private void LastPageClick(object sender, ClickEventArgs args)
	{
		ShowPage(stations.Length - 1);
	}

	/// <summary>
	/// Pushes the shared settings to both layers, tagging the reference layer as Original and the
	/// corrected layer as Corrected. A layer that is not loaded is skipped.
	/// </summary>
	private void ApplySettings()
	{
		referenceCloud?.ApplyCloudSetting(settings, Stage.Original);
		correctedCloud?.ApplyCloudSetting(settings, Stage.Corrected);
	}

	/// <summary>
	/// A null theme leaves the colours unchanged. Three theme colours are read: one for the panel
	/// background, one shared by the form, dock and status strip, and one for the text of all five
	/// status labels.
	/// </summary>
	public void ThemeChanged(object theme)
	{
		if (theme == null)
		{
			return;
		}
		C1.Win.C1Themes.C1Theme c1Theme = theme as C1.Win.C1Themes.C1Theme;
		Color color = c1Theme.GetColor(LookupKeys.ayn(7742));
		panel.BackColor = color;
		color = c1Theme.GetColor(LookupKeys.ayn(7705));
		base.BackColor = color;
		commandDock.BackColor = color;
		statusStrip.BackColor = color;
		Color color2 = c1Theme.GetColor(LookupKeys.ayn(7801));
		statusLabel1.ForeColor = color2;
		statusLabel2.ForeColor = color2;
		statusLabel3.ForeColor = color2;
		statusLabel4.ForeColor = color2;
		statusLabel5.ForeColor = color2;
	}

	protected override void OnFormClosing(FormClosingEventArgs e)
	{
		// Only user-initiated closes are cancelled. The form stays open and owners are told
		// through CloseRequested, while closes for any other reason go ahead.
		if (e.CloseReason == CloseReason.UserClosing)
		{
			e.Cancel = true;
			// The handler is copied to a local before the null check, so an unsubscribe between
			// the check and the call cannot make the call fail.
			EventHandler eventHandler = closeRequested;
			if (eventHandler != null)
			{
				eventHandler(this, EventArgs.Empty);
			}
		}
		base.OnFormClosing(e);
	}

	protected override void Dispose(bool disposing)
	{
		// Designer components are released only on an explicit dispose, not from a finalizer.
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}
}

/*
 * Lets the user move and edit the currently selected station of a surveyed route on a map view,
 * with a side profile view. The active station is `_currentIndex`, which indexes both
 * `_survey.RouteOptions` and `_stations`; the navigation buttons change it through `SelectIndex`,
 * and both draw handlers read the offset of that route option. A mouse press or drag either
 * applies the brush, when the brush is larger than 8 in either dimension, or hit-tests and moves
 * the station through `_pointSet`. Drawing moves through the `DrawMode` stages; `StepBack` undoes
 * one stage and select mode cancels drawing. When the user closes the window, the close is
 * cancelled and reported through `CloseRequested`.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using CyraVio;
using MsfBlendCommon;
using OpenTK.Graphics.OpenGL;
using C1.Win.C1Command;
using C1.Win.C1SplitContainer;
using C1.Win.C1Themes;

internal partial class MapEditorForm : Form
{
	/// <summary>
	/// Subscribers are combined with a compare-exchange retry loop: if another thread replaced the
	/// delegate between the read and the swap, the loop runs again on the newer value, so no
	/// concurrent subscription is lost.
	/// </summary>
	internal event EventHandler CloseRequested
	{
		add
		{
			EventHandler eventHandler = this._closeRequested;
			EventHandler eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
				eventHandler = Interlocked.CompareExchange<EventHandler>(ref this._closeRequested, value2, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}
		remove
		{
			EventHandler eventHandler = this._closeRequested;
			EventHandler eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
				eventHandler = Interlocked.CompareExchange<EventHandler>(ref this._closeRequested, value2, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}
	}

	/// <summary>
	/// Uses the same lock-free add/remove loop as `CloseRequested`, over the `_valueChanged` field.
	/// </summary>
	internal event EventHandler<ValueEventArgs<int>> ValueChanged
	{
		add
		{
			EventHandler<ValueEventArgs<int>> eventHandler = this._valueChanged;
			EventHandler<ValueEventArgs<int>> eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler<ValueEventArgs<int>> value2 = (EventHandler<ValueEventArgs<int>>)Delegate.Combine(eventHandler2, value);
				eventHandler = Interlocked.CompareExchange<EventHandler<ValueEventArgs<int>>>(ref this._valueChanged, value2, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}
		remove
		{
			EventHandler<ValueEventArgs<int>> eventHandler = this._valueChanged;
			EventHandler<ValueEventArgs<int>> eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler<ValueEventArgs<int>> value2 = (EventHandler<ValueEventArgs<int>>)Delegate.Remove(eventHandler2, value);
				eventHandler = Interlocked.CompareExchange<EventHandler<ValueEventArgs<int>>>(ref this._valueChanged, value2, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}
	}

	/// <summary>
	/// A null theme leaves every colour as it is. Three theme colours are read by lookup key: one
	/// for the two panels, one for the form, command dock and status strip, and one for the text of
	/// all five status labels.
	/// </summary>
	public void ThemeChanged(object theme)
	{
		if (theme == null)
		{
			return;
		}
		C1Theme theme2 = theme as C1Theme;
		Color backColor = theme2.GetColor(LookupKeys.Get(7742));
		this.panel1.BackColor = backColor;
		this.panel2.BackColor = backColor;
		backColor = theme2.GetColor(LookupKeys.Get(7705));
		BackColor = backColor;
		this.commandDock.BackColor = backColor;
		this.statusStrip.BackColor = backColor;
		Color color = theme2.GetColor(LookupKeys.Get(7801));
		ToolStripStatusLabel toolStripStatusLabel = this.statusLabel1;
		Color color2 = color;
		this.statusLabel2.ForeColor = color2;
		this.statusLabel3.ForeColor = color2;
		toolStripStatusLabel.ForeColor = color2;
		this.statusLabel4.ForeColor = color;
		this.statusLabel5.ForeColor = color;
	}

	/// <summary>
	/// Only a close started by the user is cancelled and handed to `CloseRequested` subscribers, so
	/// they decide whether the window really goes away. Any other close reason passes through
	/// unchanged. The base call comes last, so `FormClosing` handlers already see `Cancel` set.
	/// </summary>
	protected override void OnFormClosing(FormClosingEventArgs e)
	{
		if (e.CloseReason == CloseReason.UserClosing)
		{
			e.Cancel = true;
			EventHandler eventHandler = this._closeRequested;
			if (eventHandler != null)
			{
				eventHandler(this, EventArgs.Empty);
			}
		}
		base.OnFormClosing(e);
	}

	/// <summary>
	/// Pushes the modelview matrix and scales Y by `ZScaleValue` (for example 2.0 doubles heights)
	/// while the renderer shifts the point. The last mouse position is normalized and then moved
	/// along X by the current route option's offset. Popping afterwards keeps the scale from
	/// building up frame after frame.
	/// </summary>
	private void OnSceneDraw(object sender, DrawEventArgs e)
	{
		MatrixMode matrixMode = MatrixMode.Modelview;
		GL.MatrixMode(matrixMode);
		GL.PushMatrix();
		double num = 1.0;
		double num2 = this._settings.ZScaleValue;
		double num3 = 1.0;
		GL.Scale(num, num2, num3);
		MXYZ mouse = e.Camera.ToNormalized(e.Map.LastMousePosition);
		MXYZ mxyz = new MXYZ(mouse.X + this._survey.RouteOptions[this._currentIndex].Offset, mouse.Y);
		this._renderer.ShiftPoint(this._currentIndex, ref mxyz, this._settings);
		// Modelview is selected again before the pop, so the pop acts on the same stack as the
		// push even if the renderer changed the matrix mode.
		GL.MatrixMode(MatrixMode.Modelview);
		GL.PopMatrix();
	}

	private void OnProfileLayout(object sender, LayoutEventArgs e)
	{
		this._profileView.RefreshLayout();
	}

	private void OnProfileMouseMove(object sender, MouseEventArgs e)
	{
		this.UpdateCursor(this._profileView, e.Location);
	}

	/// <summary>
	/// Draws a vertical marker at the current station's offset, running from the bottom to the top
	/// of the profile axis range.
	/// </summary>
	private void OnProfileDraw(object sender, DrawEventArgs e)
	{
		Vertex record = this._survey.RouteOptions[this._currentIndex];
		Range range = this._profileView.Axis.Range;
		e.Overlay.DrawLineXY(Pens.DarkSlateBlue, record.Offset, range.Min, record.Offset, range.Max);
	}

	private void OnFirstClick(object sender, ClickEventArgs e)
	{
		this.SelectIndex(0);
	}

	/// <summary>
	/// Does nothing at the first station, so the index never drops below zero.
	/// </summary>
	private void OnPreviousClick(object sender, ClickEventArgs e)
	{
		if (this._currentIndex > 0)
		{
			this.SelectIndex(this._currentIndex - 1);
		}
	}

	/// <summary>
	/// Stops at the last station; with 5 stations, index 4 stays at 4.
	/// </summary>
	private void OnNextClick(object sender, ClickEventArgs e)
	{
		if (this._currentIndex < this._stations.Length - 1)
		{
			this.SelectIndex(this._currentIndex + 1);
		}
	}

	private void OnLastClick(object sender, ClickEventArgs e)
	{
		this.SelectIndex(this._stations.Length - 1);
	}

	/// <summary>
	/// Any drawing stage other than None is cancelled: the start value goes back to NaN, the mode
	/// returns to None and the map is redrawn. After that, the two mode commands are set so that
	/// only Select is checked.
	/// </summary>
	private void OnSelectModeClick(object sender, ClickEventArgs e)
	{
		switch (this._drawMode)
		{
		case MapEditorForm.DrawMode.Point:
		case MapEditorForm.DrawMode.Line:
		case MapEditorForm.DrawMode.Polygon:
		case MapEditorForm.DrawMode.Done:
			this._startValue = double.NaN;
			this._drawMode = MapEditorForm.DrawMode.None;
			this._mapView.Redraw();
			break;
		}
		this.selectCommand.Checked = true;
		this.adjustCommand.Checked = false;
		this._adjusting = false;
	}

	/// <summary>
	/// Switches to adjust mode by checking only the Adjust command; the current drawing mode is
	/// kept.
	/// </summary>
	private void OnAdjustModeClick(object sender, ClickEventArgs e)
	{
		this.selectCommand.Checked = false;
		this.adjustCommand.Checked = true;
		this._adjusting = true;
	}

	/// <summary>
	/// Undoes one stage: Done goes back to Polygon, Line to Point, and Point or Polygon to None,
	/// which also clears the start value. None changes nothing. The method returns false in every
	/// case.
	/// </summary>
	private bool StepBack()
	{
		switch (this._drawMode)
		{
		case MapEditorForm.DrawMode.Point:
		case MapEditorForm.DrawMode.Polygon:
			this._startValue = double.NaN;
			this._drawMode = MapEditorForm.DrawMode.None;
			this._mapView.Redraw();
			break;
		case MapEditorForm.DrawMode.Line:
			this._drawMode = MapEditorForm.DrawMode.Point;
			this._mapView.Redraw();
			break;
		case MapEditorForm.DrawMode.Done:
			this._drawMode = MapEditorForm.DrawMode.Polygon;
			this._mapView.Redraw();
			break;
		}
		return false;
	}

	/// <summary>
	/// A brush wider or taller than 8 takes over the mouse; for example, a 10×4 brush calls
	/// `ApplyBrush(true)` on press and `ApplyBrush(false)` on move. Otherwise the press starts
	/// dragging the current station.
	/// </summary>
	private bool HandleMouseDown(MouseEventArgs e)
	{
		if (this._brush.Width > 8.0 || this._brush.Height > 8.0)
		{
			return this.ApplyBrush(true);
		}
		return this.BeginMove(e.Location);
	}

	private bool HandleMouseMove(MouseEventArgs e)
	{
		if (this._brush.Width > 8.0 || this._brush.Height > 8.0)
		{
			return this.ApplyBrush(false);
		}
		return this.ContinueMove(e.Location);
	}

	/// <summary>
	/// Tests whether a point lies inside the brush ellipse by stretching Y by half-width /
	/// half-height, which turns the ellipse into a circle with a radius of half the width. For a
	/// 10×4 brush, the ratio is 5/2 = 2.5. A point 2 above the centre scales to 5, and 25 &lt; 25
	/// is false, so the boundary is excluded.
	/// </summary>
	private bool IsInsideBrush(MXYZ point)
	{
		double num = Math.Abs(this._brush.Width) / 2.0;
		double num2 = Math.Abs(this._brush.Height) / 2.0;
		double ratio = num / num2;
		double centerX = this._brush.Center.X;
		double centerY = this._brush.Center.Y * ratio;
		point.Y *= ratio;
		return (point.X - centerX) * (point.X - centerX) + (point.Y - centerY) * (point.Y - centerY) < num * num;
	}

	/// <summary>
	/// A press that hits nothing returns false. Otherwise the point set is rebuilt from the current
	/// route options and pages, the station's trail is saved before it changes, and only then is
	/// the station moved.
	/// </summary>
	private bool BeginMove(Point location)
	{
		MXY? mxy = this.HitTest(location, true);
		if (mxy == null)
		{
			return false;
		}
		this._pointSet.Rebuild(this._survey.RouteOptions, this._survey.Pages);
		this._trail = this._pointSet.GetPoint(this._currentIndex);
		MXY value = mxy.Value;
		return this._pointSet.TryMove(this._currentIndex, ref value);
	}

	/// <summary>
	/// Relies on `BeginMove` having rebuilt `_pointSet` earlier in the same drag. It hit-tests with
	/// the second flag false and adjusts the point rather than moving it.
	/// </summary>
	private bool ContinueMove(Point location)
	{
		MXY? mxy = this.HitTest(location, false);
		if (mxy == null)
		{
			return false;
		}
		MXY value = mxy.Value;
		return this._pointSet.TryAdjust(this._currentIndex, ref value);
	}

	/// <summary>
	/// Does nothing until a renderer exists. Otherwise it pushes the current settings with a
	/// default `Stage`.
	/// </summary>
	private void RefreshRenderer()
	{
		if (this._renderer == null)
		{
			return;
		}
		this._renderer.ApplyCloudSetting(this._settings, default(Stage));
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && this.components != null)
		{
			this.components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Supplies the Z scale for scene drawing and the settings passed to the renderer.
	/// </summary>
	private readonly DisplaySettings _settings;

	private readonly object _owner;

	private readonly PointSet _pointSet;

	private readonly double _tolerance;

	private PointTrail _trail;

	private List<MXY> _linePoints;

	/// <summary>
	/// Shared index into `RouteOptions` and `_stations`. The Previous and Next buttons keep it
	/// between 0 and Length − 1.
	/// </summary>
	private int _currentIndex;

	/// <summary>
	/// Current drawing stage; it moves back through `StepBack` and is reset to None by select mode.
	/// </summary>
	private MapEditorForm.DrawMode _drawMode;

	private bool _pending;

	/// <summary>
	/// NaN means no start value; it is reset whenever drawing is cancelled back to None.
	/// </summary>
	private double _startValue;

	/// <summary>
	/// True only while the Adjust command is the checked mode.
	/// </summary>
	private bool _adjusting;

	private EventHandler _closeRequested;

	private IContainer components;

	private C1CommandHolder commandHolder;

	private StatusStrip statusStrip;

	private ToolStripStatusLabel statusLabel1;

	private ToolStripStatusLabel statusLabel2;

	private ToolStripStatusLabel statusLabel3;

	private ToolStripStatusLabel statusLabel4;

	private ToolStripStatusLabel statusLabel5;

	private C1ThemeController themeController;

	private C1Command command1;

	private C1Command command2;

	private C1Command command3;

	private C1Command command4;

	private C1Command command5;

	private C1Command command6;

	private C1CommandLink commandLink1;

	private C1CommandLink commandLink2;

	private C1CommandLink commandLink3;

	private C1CommandLink commandLink4;

	private C1CommandLink commandLink5;

	private C1CommandLink commandLink6;

	private C1Command command7;

	private C1CommandLink commandLink7;

	private C1CommandDock commandDock;

	private C1Command command8;

	private C1Command command9;

	private C1Command command10;

	private C1Command command11;

	private C1CommandLink commandLink8;

	private C1CommandLink commandLink9;

	private C1CommandLink commandLink10;

	private C1CommandLink commandLink11;

	private C1SplitContainer splitContainer;

	private C1SplitterPanel splitterPanel1;

	private C1SplitterPanel splitterPanel2;

	private Panel panel1;

	private Panel panel2;

	private C1Command command12;

	private C1CommandLink commandLink12;

	private C1Command selectCommand;

	private C1CommandLink commandLink13;

	private C1CommandLink commandLink14;

	private C1Command adjustCommand;

	/// <summary>
	/// Property-grid view of `DisplaySettings` with Japanese display names. Elevation scale and
	/// water colour read and write straight through; point size can only be read here.
	/// </summary>
	internal class JapaneseSettings
	{
		internal JapaneseSettings(DisplaySettings settings)
		{
			this._settings = settings;
		}

		[DisplayName("標高縮尺")]
		public string ElevationScale
		{
			get
			{
				return this._settings.ZScale;
			}
			set
			{
				this._settings.ZScale = value;
			}
		}

		[DisplayName("座標点サイズ")]
		[Description("1-10")]
		[IntRange(1, 10)]
		public int PointSize
		{
			get
			{
				return this._settings.PointPixelSize;
			}
		}

		[DisplayName("水面色")]
		public Color WaterSurfaceColor
		{
			get
			{
				return this._settings.WaterColor;
			}
			set
			{
				this._settings.WaterColor = value;
			}
		}

		private readonly DisplaySettings _settings;
	}

	/// <summary>
	/// Same pass-through wrapper as `JapaneseSettings`, with English display names.
	/// </summary>
	internal class EnglishSettings
	{
		internal EnglishSettings(DisplaySettings settings)
		{
			this._settings = settings;
		}

		[DisplayName("Elevation Scale")]
		public string ElevationScale
		{
			get
			{
				return this._settings.ZScale;
			}
			set
			{
				this._settings.ZScale = value;
			}
		}

		[DisplayName("Point Size")]
		[Description("1-10")]
		[IntRange(1, 10)]
		public int PointSize
		{
			get
			{
				return this._settings.PointPixelSize;
			}
		}

		[DisplayName("Water Surface Color")]
		public Color WaterSurfaceColor
		{
			get
			{
				return this._settings.WaterColor;
			}
			set
			{
				this._settings.WaterColor = value;
			}
		}

		private readonly DisplaySettings _settings;
	}

	/// <summary>
	/// Drawing stages in order. `StepBack` moves Done → Polygon and Line → Point, and moves Point
	/// or Polygon → None.
	/// </summary>
	private enum DrawMode
	{
		None,
		Point,
		Line,
		Polygon,
		Done
	}
}

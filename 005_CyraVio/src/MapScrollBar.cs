/*
 * Vertical scroll bar that follows and drives the 2D view of a CadViewer. After each CadRendered
 * event it recalculates its range and position from the visible bounds and the scene extent, in
 * units of the view's Factor. Scrolling pans the camera to the matching Y. Both handlers do
 * nothing unless the viewer is in TwoD mode.
 */
using System;
using System.Windows.Forms;
using CyraVio;

public class MapScrollBar : VScrollBar
{
	private CadViewer map;

	public MapScrollBar()
	{
		// Stops the bar from taking keyboard focus.
		SetStyle(ControlStyles.Selectable, false);
	}

	public CadViewer Map
	{
		get
		{
			return map;
		}
		set
		{
			SetMap(value);
		}
	}

	protected void HandleRender(object sender, RenderEventArgs e)
	{
		if (map.CurrentViewMode != ViewMode.TwoD)
		{
			return;
		}
		RectangleD bounds = map.TwoDView.Bounds;
		Bounds3D extent = map.TwoDView.Settings;
		double factor = map.TwoDView.Factor;
		// Values are negated because the bar's value grows downward while Y grows upward. For
		// example, at factor 1 with view Y from 0 to 100 and scene Y from -500 to 500, the range
		// is -500 to 500, LargeChange is 102 and Value is -101, which stays inside the range.
		int bottom = (int)(bounds.Bottom / factor) - 1;
		int top = (int)(bounds.Top / factor) + 1;
		LargeChange = top - bottom;
		SmallChange = LargeChange / 10;
		Maximum = -Math.Min(bottom, (int)(extent.Min.Y / factor));
		Minimum = -Math.Max(top, (int)(extent.Max.Y / factor));
		Value = -top;
	}

	protected override void OnScroll(ScrollEventArgs se)
	{
		if (map == null || map.CurrentViewMode != ViewMode.TwoD)
		{
			return;
		}
		MapCamera camera = map.TwoDView;
		double y = -se.NewValue * camera.Factor - map.TwoDView.Bounds.Height;
		Point2D offset = new Point2D(camera.Bounds.Left, y);
		camera.PanBy(in offset);
		map.InvalidateView();
	}

	private void SetMap(CadViewer value)
	{
		if (map == value)
		{
			return;
		}
		if (map != null)
		{
			map.CadRendered -= HandleRender;
		}
		if (value != null)
		{
			value.CadRendered += HandleRender;
		}
		map = value;
	}
}

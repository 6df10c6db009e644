/*
 * Collects projected points and draws them as connected lines with one pen on one Graphics. A
 * point with Z of 1 or more is not added: it draws the run gathered so far and clears it, so such
 * points split the polyline. The point list is static and shared by every instance.
 */
using System.Collections.Generic;
using System.Drawing;
using CyraVio;

internal class PolylineDrawer
{
	private static readonly List<PointF> points = new List<PointF>();

	private readonly Graphics graphics;

	private readonly Pen pen;

	internal PolylineDrawer(Graphics graphics, Pen pen)
	{
		this.graphics = graphics;
		this.pen = pen;
	}

	internal void AddPoint(in Point3D point)
	{
		if (point.Z < 1.0)
		{
			points.Add(new PointF((float)point.X, (float)point.Y));
			return;
		}
		if (points.Count > 1)
		{
			try
			{
				graphics.DrawLines(pen, points.ToArray());
			}
			catch
			{
			}
		}
		points.Clear();
	}

	internal void EndPolyline(bool close)
	{
		if (points.Count > 1)
		{
			if (close)
			{
				points.Add(points[0]);
			}
			try
			{
				graphics.DrawLines(pen, points.ToArray());
			}
			catch
			{
			}
		}
		points.Clear();
	}
}

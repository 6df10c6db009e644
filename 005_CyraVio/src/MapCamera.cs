/*
 * Implements the flat map view: a centre point, a zoom Factor in world units per pixel, and a
 * rotation angle. Each command changes one of these, clamps Factor through CheckFactor and
 * rebuilds the matrices. CalcModelView makes the centre the base Offset, and CalcProjection scales
 * the visible extent to -1..1 after rotating by the angle.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using CyraVio;
using Point = System.Drawing.Point;

public class MapCamera : CameraBase
{
	private Point2D center;

	/// <summary>
	/// The range that CheckFactor clamps Factor to.
	/// </summary>
	private double minFactor = 0.001;

	private double maxFactor = 50000.0;

	private MAngle angle;

	private double factor = 1.0;

	public MapCamera()
	{
		// Map2D makes ApplyTransform flatten Z to 0. UpdateMatrices builds a valid Offset and
		// projection before the camera's first use.
		Kind = ViewMode.Map2D;
		UpdateMatrices();
	}

	public double MinFactor
	{
		get { return minFactor; }
		set { minFactor = value; }
	}

	public double MaxFactor
	{
		get { return maxFactor; }
		set { maxFactor = value; }
	}

	public Point2D Center
	{
		get { return center; }
		private set { center = value; }
	}

	public double Factor
	{
		get { return factor; }
		private set { factor = value; }
	}

	public MAngle Angle
	{
		get { return angle; }
		private set { angle = value; }
	}

	public override Point3D Rotation
	{
		get { return new Point3D(0.0, 0.0, Angle.Degree); }
	}

	/// <summary>
	/// The visible world rectangle. With a 100-pixel width and Factor 2, it spans 200 units centred
	/// on Center.
	/// </summary>
	public RectangleD Bounds
	{
		get { return new RectangleD(Center - ScreenCenter * Factor, ScreenSize * Factor); }
	}

	/// <summary>
	/// A smaller Factor means fewer world units per pixel, so dividing zooms in and multiplying
	/// zooms out.
	/// </summary>
	public override void ZoomIn()
	{
		SetFactor(Factor / 1.2);
	}

	public override void ZoomOut()
	{
		SetFactor(Factor * 1.2);
	}

	public override void ZoomInLittle()
	{
		SetFactor(Factor / 1.02);
	}

	public override void ZoomOutLittle()
	{
		SetFactor(Factor * 1.02);
	}

	public override void ZoomInLarge()
	{
		SetFactor(Factor / 1.8);
	}

	public override void ZoomOutLarge()
	{
		SetFactor(Factor * 1.8);
	}

	public override void ZoomInPoint(in Point3D center)
	{
		Center = (Point2D)center;
		SetFactor(Factor / 2.5);
	}

	/// <summary>
	/// The pixel corners are sorted first, so the drag direction does not matter. The corners are
	/// then converted to world points. Using corner distances rather than coordinate differences
	/// measures the size in the rotated view. The larger ratio of size to screen pixels is kept, so
	/// the whole rectangle fits.
	/// </summary>
	public override void ZoomRect(Point cp1, Point cp2)
	{
		int left = Math.Min(cp1.X, cp2.X);
		int top = Math.Min(cp1.Y, cp2.Y);
		int right = Math.Max(cp1.X, cp2.X);
		int bottom = Math.Max(cp1.Y, cp2.Y);
		Point2D topLeft = (Point2D)ToNormalizedInts(left, top);
		Point2D topRight = (Point2D)ToNormalizedInts(right, top);
		Point2D bottomRight = (Point2D)ToNormalizedInts(right, bottom);
		Center = (topLeft + bottomRight) / 2.0;
		Point2D scale = new Point2D(Point2D.Distance(ref topLeft, ref topRight), Point2D.Distance(ref topRight, ref bottomRight)) / ScreenSize;
		Factor = CheckFactor(Math.Max(scale.X, scale.Y));
		UpdateMatrices();
	}

	public override void ZoomAll()
	{
		MapCamera camera = this;
		RectangleD rect = new RectangleD(Settings);
		camera.ZoomRange(ref rect);
	}

	/// <summary>
	/// Finds the width and height that the rectangle covers once rotated, using the angle's
	/// components and its perpendicular (Angle + 90). It then picks the Factor that fits both on
	/// screen.
	/// </summary>
	public override void ZoomRange(in RectangleD rect)
	{
		Center = rect.Center;
		MAngle normal = Angle + 90.0;
		double width = Math.Abs(Angle.DeltaX * rect.Width) + Math.Abs(normal.DeltaX * rect.Height);
		double height = Math.Abs(Angle.DeltaY * rect.Width) + Math.Abs(normal.DeltaY * rect.Height);
		Point2D scale = new Point2D(width, height) / ScreenSize;
		Factor = CheckFactor(Math.Max(scale.X, scale.Y));
		UpdateMatrices();
	}

	public override void NorthUp()
	{
		MAngle aPoint = MAngle.A0;
		SetAngle(ref aPoint);
	}

	public override void RotateLeft()
	{
		MAngle aPoint = Angle + 5.0;
		SetAngle(ref aPoint);
	}

	public override void RotateRight()
	{
		MAngle aPoint = Angle - 5.0;
		SetAngle(ref aPoint);
	}

	/// <summary>
	/// Each step pans a tenth of the visible extent: on a 100-pixel screen with Factor 2, that is
	/// 20 world units.
	/// </summary>
	public override void MoveLeft()
	{
		PanRelative(-ScreenSize.X * Factor / 10.0, 0.0);
	}

	public override void MoveRight()
	{
		PanRelative(ScreenSize.X * Factor / 10.0, 0.0);
	}

	public override void MoveUp()
	{
		PanRelative(0.0, ScreenSize.Y * Factor / 10.0);
	}

	public override void MoveDown()
	{
		PanRelative(0.0, (0.0 - ScreenSize.Y) * Factor / 10.0);
	}

	public void SetFactor(double factor)
	{
		Factor = CheckFactor(factor);
		UpdateMatrices();
	}

	/// <summary>
	/// Sets the centre half the visible extent away from the given point, which makes that point
	/// the minimum corner of Bounds.
	/// </summary>
	public void PanBy(in Point2D ptCenter)
	{
		Center = ptCenter + ScreenSize * Factor / 2.0;
		UpdateMatrices();
	}

	public void SetCenter(in Point2D ptCenter)
	{
		Center = ptCenter;
		UpdateMatrices();
	}

	/// <summary>
	/// Rotates the screen-relative step by the angle's components, so the pan follows the rotated
	/// view rather than the world axes.
	/// </summary>
	public void PanRelative(double dx, double dy)
	{
		MAngle mAngle = Angle;
		double moveX = mAngle.DeltaX * dx + mAngle.DeltaY * dy;
		double moveY = mAngle.DeltaX * dy - mAngle.DeltaY * dx;
		Point2D target = Center + new Point2D(moveX, moveY);
		SetCenter(ref target);
	}

	public void SetAngle(in MAngle aPoint)
	{
		MAngle mAngle = aPoint;
		Angle = mAngle.Normalize();
		UpdateMatrices();
	}

	public override string ToString()
	{
		return Formatter.Format(this);
	}

	protected override void CalcModelView()
	{
		Offset = new Point3D(Center.X, Center.Y, 0.0);
	}

	protected override void CalcProjection()
	{
		Point2D extent = ScreenSize * Factor;
		Projection.SetIdentity();
		MAngle mAngle = Angle;
		Projection.SetRotation(ref mAngle, 0.0, 0.0, 1.0);
		// Scale is skipped for a zero extent, which avoids dividing by zero. Otherwise 2/extent
		// maps the visible extent to -1..1: with an extent of 200, a point 100 units from the
		// centre maps to 1.
		if (extent.X != 0.0 && extent.Y != 0.0)
		{
			Projection.SetScale(2.0 / extent.X, 2.0 / extent.Y, -0.0001);
		}
	}

	/// <summary>
	/// Box3D is a reference type here (the property assignment compiles), so the local ray changes
	/// the same object. The result runs from the view centre to depth -1.
	/// </summary>
	protected override void CalcRay()
	{
		Ray.Min = (Point3D)Center;
		Box3D ray = Ray;
		Point2D ptPoint = Center;
		ray.Max = new Point3D(ref ptPoint, -1.0);
	}

	/// <summary>
	/// Min is checked before Max, so if MinFactor exceeds MaxFactor the result is MaxFactor. A NaN
	/// value fails both comparisons and is returned unchanged.
	/// </summary>
	protected virtual double CheckFactor(double factor)
	{
		if (factor < MinFactor)
		{
			factor = MinFactor;
		}

		if (factor > MaxFactor)
		{
			factor = MaxFactor;
		}

		return factor;
	}
}

/*
 * Camera for a rotatable, tiltable plan view. It keeps a centre, a zoom factor (world units per
 * screen pixel), a rotation and a tilt, and builds two matrices from them: the drawing projection
 * and a picking projection. Every navigation command changes that state through SetZoom,
 * SetCenter, SetRotation or AdjustRotationAndTilt, which then call UpdateMatrices. The Center and
 * Zoom setters only store the value and do not rebuild matrices, so code that assigns them
 * directly must call UpdateMatrices afterwards, as ZoomRange does.
 */
using System;
using CyraVio;

public class MapCamera2 : CameraBase
{
	/// <summary>
	/// Lower and upper limits that CheckFactor applies to every zoom value set through SetZoom or
	/// ZoomRange.
	/// </summary>
	private const double MinFactor = 0.001;

	private const double MaxFactor = 50000;

	private Point2D center;

	private MAngle rotation;

	/// <summary>
	/// Same rotation, tilt and scale as Projection but without the Z-to-screen term, so that it can
	/// be inverted for picking.
	/// </summary>
	private readonly Matrix4 pickProjection = new Matrix4();

	private double verticalScale = 1.0;

	/// <summary>
	/// Fraction by which screen Y is compressed. AdjustRotationAndTilt keeps it within 0.01 to 1.
	/// </summary>
	private double tilt = 0.75;

	private double zoom = 1.0;

	public MapCamera2()
	{
		Kind = ViewMode.Rotated;
		UpdateMatrices();
	}

	public Point2D Center
	{
		get
		{
			return center;
		}
		set
		{
			center = value;
		}
	}

	/// <summary>
	/// ZoomRange sets this to world extent divided by ScreenSize, so a smaller value shows less of
	/// the world: ZoomIn takes 1.0 to about 0.833.
	/// </summary>
	public double Zoom
	{
		get
		{
			return zoom;
		}
		set
		{
			zoom = value;
		}
	}

	public MAngle Rotation2
	{
		get
		{
			return rotation;
		}
		set
		{
			rotation = value;
		}
	}

	public double VerticalScale
	{
		get
		{
			return verticalScale;
		}
		set
		{
			verticalScale = value;
			UpdateMatrices();
		}
	}

	public override void ZoomIn()
	{
		SetZoom(Zoom / 1.2);
	}

	public override void ZoomOut()
	{
		SetZoom(Zoom * 1.2);
	}

	public override void ZoomInLittle()
	{
		SetZoom(Zoom / 1.02);
	}

	public override void ZoomOutLittle()
	{
		SetZoom(Zoom * 1.02);
	}

	public override void ZoomInLarge()
	{
		SetZoom(Zoom / 1.8);
	}

	public override void ZoomOutLarge()
	{
		SetZoom(Zoom * 1.8);
	}

	public override void ZoomInPoint(in Point3D center)
	{
		Center = (Point2D)center;
		SetZoom(Zoom / 2.5);
	}

	public override void ZoomAll()
	{
		RectangleD rect = new RectangleD(Settings);
		ZoomRange(in rect);
	}

	public override void ZoomRange(in RectangleD rect)
	{
		Center = rect.Center;
		MAngle normal = Rotation2 + 90.0;
		// Width and height of the rectangle after it is rotated by Rotation2. Each is the sum of
		// the absolute projections of the rectangle's two sides onto that screen axis.
		double width = Math.Abs(Rotation2.DeltaX * rect.Width) + Math.Abs(normal.DeltaX * rect.Height);
		double height = Math.Abs(Rotation2.DeltaY * rect.Width) + Math.Abs(normal.DeltaY * rect.Height);
		Point2D size = new Point2D(width, height) / ScreenSize;
		// The larger per-axis ratio is used so that both sides fit. For example, a 2000 by 500
		// extent on a 1000 by 500 screen gives ratios 2 and 1, so Zoom becomes 2.
		Zoom = CheckFactor(Math.Max(size.X, size.Y));
		UpdateMatrices();
	}

	public override void NorthUp()
	{
		Rotation2 = MAngle.A0;
		UpdateMatrices();
	}

	public override void RotateLeft()
	{
		AdjustRotationAndTilt(5.0, 0.0);
	}

	public override void RotateRight()
	{
		AdjustRotationAndTilt(-5.0, 0.0);
	}

	public override void RotateUp()
	{
		AdjustRotationAndTilt(0.0, -0.1);
	}

	public override void RotateDown()
	{
		AdjustRotationAndTilt(0.0, 0.1);
	}

	public override void MoveLeft()
	{
		// ScreenSize.X * Zoom is the visible world width, so each step pans a tenth of it. For
		// example, 800 pixels at zoom 0.5 gives 40 units.
		double x = ScreenSize.X * Zoom / 10.0;
		Point2D location = new Point2D(Center.X - x, Center.Y);
		SetCenter(in location);
	}

	public override void MoveRight()
	{
		double x = ScreenSize.X * Zoom / 10.0;
		Point2D location = new Point2D(Center.X + x, Center.Y);
		SetCenter(in location);
	}

	public override void MoveUp()
	{
		double y = ScreenSize.Y * Zoom / 10.0;
		Point2D location = new Point2D(Center.X, Center.Y + y);
		SetCenter(in location);
	}

	public override void MoveDown()
	{
		double y = ScreenSize.Y * Zoom / 10.0;
		Point2D location = new Point2D(Center.X, Center.Y - y);
		SetCenter(in location);
	}

	public void SetZoom(double factor)
	{
		Zoom = CheckFactor(factor);
		UpdateMatrices();
	}

	public void CenterOn(in Point2D location)
	{
		// The location is treated as the lower corner of the view. For example, (0,0) on an 800 by
		// 600 screen at zoom 1 gives a centre of (400,300).
		Center = location + ScreenSize * Zoom / 2.0;
		UpdateMatrices();
	}

	public void SetCenter(in Point2D location)
	{
		Center = location;
		UpdateMatrices();
	}

	public void SetRotation(in MAngle angle)
	{
		MAngle mAngle = angle;
		Rotation2 = mAngle.Normalize();
		UpdateMatrices();
	}

	public void AdjustRotationAndTilt(double rotationDelta, double tiltDelta)
	{
		MAngle mAngle = (Rotation2 + rotationDelta).Normalize();
		Rotation2 = mAngle;
		// Tilt is added unclamped and then clamped, so repeated RotateUp calls stop at 0.01 and
		// repeated RotateDown calls stop at 1.
		tilt += tiltDelta;
		if (tilt > 1.0)
		{
			tilt = 1.0;
		}
		else if (tilt < 0.01)
		{
			tilt = 0.01;
		}
		UpdateMatrices();
	}

	public override string ToString()
	{
		return Formatter.Format(this);
	}

	protected override void CalcModelView()
	{
		// Height comes from the scene settings' centre Z, not from the camera, which holds only a
		// 2D centre.
		Offset = new Point3D(Center.X, Center.Y, Settings.Center.Z);
	}

	protected override void CalcProjection()
	{
		// Visible world size. It is zero if the screen size is zero.
		Point2D size = ScreenSize * Zoom;
		Projection.SetIdentity();
		pickProjection.SetIdentity();
		MAngle angle = Rotation2;
		Projection.SetRotation(in angle, 0.0, 0.0, 1.0);
		pickProjection.SetRotation(in angle, 0.0, 0.0, 1.0);
		Matrix4 tiltMatrix = new Matrix4();
		tiltMatrix[1, 0] = 0.0;
		// Scales Y by tilt. The [2,1] entry mixes Z into the result with weight (1 - tilt) *
		// verticalScale, which is zero at tilt 1.
		tiltMatrix[1, 1] = tilt;
		tiltMatrix[2, 1] = (1.0 - tilt) * verticalScale;
		Projection.Multiply(tiltMatrix);
		// The Z weight is cleared before the pick matrix is multiplied, so picking inverts only
		// rotation, compression and scale.
		tiltMatrix[2, 1] = 0.0;
		pickProjection.Multiply(tiltMatrix);
		// A zero-size screen leaves both matrices unscaled instead of dividing by zero.
		if (size.X != 0.0 && size.Y != 0.0)
		{
			// Scales the visible extent to a width of 2 on each axis. For example, a size of 400
			// gives a scale of 0.005.
			Projection.SetScale(2.0 / size.X, 2.0 / size.Y, -0.0001);
			pickProjection.SetScale(2.0 / size.X, 2.0 / size.Y, -0.0001);
		}
	}

	protected override void CalcInvertProjection()
	{
		// The inverse is taken from pickProjection, not Projection.
		InverseTransform.CopyFrom(pickProjection);
		InverseTransform.TryInvertFull();
	}

	protected override void CalcRay()
	{
		// The ray runs from the centre down to Z = -1.
		Ray.Min = (Point3D)Center;
		Box3D ray = Ray;
		Point2D location = Center;
		ray.Max = new Point3D(in location, -1.0);
	}

	/// <summary>
	/// Clamps a zoom factor, for example 60000 to 50000. It is virtual, so a derived camera can
	/// change the limits.
	/// </summary>
	protected virtual double CheckFactor(double factor)
	{
		if (factor < MinFactor)
		{
			factor = MinFactor;
		}
		else if (factor > MaxFactor)
		{
			factor = MaxFactor;
		}

		return factor;
	}
}

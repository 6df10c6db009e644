/*
 * Keeps an orbiting perspective view: a center the view turns around, tilt and heading held in
 * rotation, and a negative translation.Z whose size is the eye's distance from that center. Most
 * operations change one of these fields and then call UpdateMatrices, either directly or through
 * RotateBy and PanBy; the Heading setter only stores its value. CalcModelView hands center to the
 * base as Offset. CalcProjection combines rotation, translation and a perspective matrix into
 * Projection, and CalcRay derives the viewing ray from the same state.
 */
using CyraVio;
using System;
using System.Runtime.InteropServices;

public class OrbitCamera : CameraBase
{
	public OrbitCamera()
	{
		this.Kind = ViewMode.Perspective;
		double radian = new MAngle(22.5).Radian;
		// Cotangent of 22.5°, about 2.414, is the focal scale for a 45° vertical field of view; it
		// fills the x and y entries of the perspective matrix.
		this.focalFactor = Math.Cos(radian) / Math.Sin(radian);
	}

	private const double NearPlane = 0.1;

	public override Point3D Rotation
	{
		get => this.rotation;
	}

	public Point3D Translation
	{
		get => this.translation;
	}

	public double ZoomScale
	{
		get => this.zoomScale;
		private set => this.zoomScale = value;
	}

	public MAngle Heading
	{
		get => this.heading;
		set => this.heading = value;
	}

	public double ViewScale
	{
		get => this.viewScale;
		set
		{
			this.viewScale = value;
			this.UpdateMatrices();
		}
	}

	public override void ZoomIn()
	{
		// translation.Z is negative, so dividing shortens the eye distance and multiplying
		// lengthens it; from -120, one ZoomIn gives -100. The sign never flips, and a nonzero
		// distance never reaches zero this way.
		this.translation.Z /= 1.2;
		this.UpdateMatrices();
	}

	public override void ZoomOut()
	{
		this.translation.Z *= 1.2;
		this.UpdateMatrices();
	}

	public override void ZoomInLittle()
	{
		this.translation.Z /= 1.02;
		this.UpdateMatrices();
	}

	public override void ZoomOutLittle()
	{
		this.translation.Z *= 1.02;
		this.UpdateMatrices();
	}

	public override void ZoomInLarge()
	{
		this.translation.Z /= 1.8;
		this.UpdateMatrices();
	}

	public override void ZoomOutLarge()
	{
		this.translation.Z *= 1.8;
		this.UpdateMatrices();
	}

	public override void ZoomInPoint(in Point3D center_)
	{
		this.center = center_;
		this.translation.Z /= 2.5;
		this.UpdateMatrices();
	}

	public override void ZoomAll()
	{
		RectangleD rect = new RectangleD(this.Settings);
		this.ZoomRange(ref rect);
	}

	public override void ZoomRange(in RectangleD rect)
	{
		// The width is converted to an equivalent height at the screen aspect, and the larger
		// value is fitted. A 100 x 50 rectangle on an 800 x 600 screen gives max(50, 75) = 75.
		double size = Math.Max(rect.Height, rect.Width * (this.ScreenSize.Y / this.ScreenSize.X));
		this.translation.X = 0.0;
		this.translation.Y = 0.0;
		// tan(67.5°) equals focalFactor, so half the size fits the 22.5° half-angle, and the
		// factor 1.1 adds a tenth as margin; a size of 75 gives a Z of about -99.6.
		this.translation.Z = -size / 2.0 * Math.Tan(GeometryMath.ToRadians(67.5)) * 1.1;
		this.rotation.X = 330.0;
		this.rotation.Y = 0.0;
		this.rotation.Z = this.Heading.Degree;
		this.center = (Point3D)rect.Center;
		// The rectangle is 2D, so the center height comes from Settings.
		this.center.Z = this.Settings.Center.Z;
		this.UpdateMatrices();
	}

	public void SetDistance(double value_)
	{
		this.translation.Z = -value_;
		this.UpdateMatrices();
	}

	public void SetZoomScale(double num)
	{
		this.ZoomScale = num;
		this.UpdateMatrices();
	}

	public override void NorthUp()
	{
		this.rotation.Z = 0.0;
		this.UpdateMatrices();
	}

	public override void RotateLeft()
	{
		this.RotateBy(5.0, 0.0);
	}

	public override void RotateRight()
	{
		this.RotateBy(-5.0, 0.0);
	}

	public override void RotateUp()
	{
		this.RotateBy(0.0, -5.0);
	}

	public override void RotateDown()
	{
		this.RotateBy(0.0, 5.0);
	}

	public override void MoveLeft()
	{
		// Each step is a tenth of the eye distance, so moves scale with zoom: at Z = -200,
		// MoveLeft pans by 20.
		this.PanBy(-this.translation.Z / 10.0, 0.0);
	}

	public override void MoveRight()
	{
		this.PanBy(this.translation.Z / 10.0, 0.0);
	}

	public override void MoveUp()
	{
		this.PanBy(0.0, this.translation.Z / 10.0);
	}

	public override void MoveDown()
	{
		this.PanBy(0.0, -this.translation.Z / 10.0);
	}

	public void RotateBy(double i, double j)
	{
		this.rotation.Z = GeometryMath.NormalizeAngle360(this.rotation.Z + i);
		this.rotation.X = GeometryMath.NormalizeAngle360(this.rotation.X + j);
		this.UpdateMatrices();
	}

	public void SetRotation(double i, double j)
	{
		this.rotation.Z = GeometryMath.NormalizeAngle360(i);
		this.rotation.X = GeometryMath.NormalizeAngle360(j);
		this.UpdateMatrices();
	}

	public void SetZoomCenter(in Point3D center)
	{
		this.center = center;
		this.UpdateMatrices();
	}

	public void PanBy(double i, double j)
	{
		// Uses the projection's scale, tilt and heading, but about negated axes and in reversed
		// order, so a step (i, j) in the screen plane becomes a world offset; subtracting it moves
		// the center against the step.
		this.workMatrix.SetIdentity();
		this.workMatrix.SetScale(1.0, 1.0, this.viewScale);
		MAngle angle = new MAngle(this.rotation.X);
		this.workMatrix.SetRotation(ref angle, -1.0, 0.0, 0.0);
		angle = new MAngle(this.rotation.Z);
		this.workMatrix.SetRotation(ref angle, 0.0, 0.0, -1.0);
		this.center -= this.workMatrix.TransformXYZ(i, j, 0.0);
		this.UpdateMatrices();
	}

	public void AlignToVector(in Point3D point)
	{
		Point3D offset = this.Offset;
		// Turns the heading to face point from the current Offset while keeping the tilt, then
		// sets the eye distance to the straight-line distance between them.
		double heading = 90.0 - Point3D.Azimuth(in point, ref offset).Degree;
		this.SetRotation(heading, this.Rotation.X);
		offset = this.Offset;
		double distance = Point3D.Distance(in point, ref offset);
		this.SetDistance(distance);
	}

	public override string ToString()
	{
		return Formatter.Format(this);
	}

	protected override void CalcModelView()
	{
		this.Offset = this.center;
	}

	protected override void CalcProjection()
	{
		if (this.ScreenSize.Y == 0.0)
		{
			return;
		}
		double aspect = this.ScreenSize.X / this.ScreenSize.Y;
		// The far plane is chosen from the larger side of the Settings bounds: above 75000 it is
		// 1000000, above 7500 it is 100000, otherwise 10000. An extent of 10000 gives 100000.
		double extent = Math.Max(this.Settings.Max.X - this.Settings.Min.X, this.Settings.Max.Y - this.Settings.Min.Y);
		double far;
		if (extent > 75000.0)
		{
			far = 1000000.0;
		}
		else if (extent > 7500.0)
		{
			far = 100000.0;
		}
		else
		{
			far = 10000.0;
		}
		// Keeps the eye at least 0.1 from the center. This writes back into translation, so a Z of
		// 0 becomes -0.1, and later zooms can then scale it.
		if (this.translation.Z > -0.1)
		{
			this.translation.Z = -0.1;
		}
		this.Projection.SetIdentity();
		this.Projection.SetScale(1.0, 1.0, this.viewScale);
		MAngle angle = new MAngle(this.rotation.Z);
		this.Projection.SetRotation(ref angle, 0.0, 0.0, 1.0);
		angle = new MAngle(this.rotation.Y);
		this.Projection.SetRotation(ref angle, 0.0, 1.0, 0.0);
		angle = new MAngle(this.rotation.X);
		this.Projection.SetRotation(ref angle, 1.0, 0.0, 0.0);
		this.Projection.SetTranslationVector(ref this.translation);
		// Builds a perspective matrix with a near plane of 0.1 and the chosen far plane, with -1
		// at [2,3] and the depth term at [3,2]. For far = 10000, [2,2] is about -1.00002 and [3,2]
		// about -0.200002.
		this.workMatrix.SetIdentity();
		this.workMatrix[0, 0] = this.focalFactor / aspect;
		this.workMatrix[1, 1] = this.focalFactor;
		this.workMatrix[2, 2] = -(far + 0.1) / (far - 0.1);
		this.workMatrix[2, 3] = -1.0;
		this.workMatrix[3, 2] = -0.2 * far / (far - 0.1);
		this.workMatrix[3, 3] = 0.0;
		this.Projection.Multiply(this.workMatrix);
		// ZoomScale scales x and y after the perspective step, enlarging the image without moving
		// the eye.
		this.Projection.SetScale(this.ZoomScale, this.ZoomScale, 1.0);
	}

	protected override void CalcRay()
	{
		this.workMatrix.SetIdentity();
		MAngle angle = new MAngle(this.Rotation.X);
		this.workMatrix.SetRotation(ref angle, -1.0, 0.0, 0.0);
		angle = new MAngle(this.Rotation.Z);
		this.workMatrix.SetRotation(ref angle, 0.0, 0.0, -1.0);
		Point3D offset = this.Offset;
		this.workMatrix.SetTranslationVector(ref offset);
		// Origin is the eye, placed at -Translation in the frame rotated around Offset. Target
		// lies one unit further along local z toward the center, which gives the look direction.
		this.Ray.Origin = this.workMatrix.TransformPoint3D(-this.Translation);
		this.Ray.Target = this.workMatrix.TransformXYZ(0.0, 0.0, -this.Translation.Z - 1.0);
	}

	private readonly double focalFactor;

	private readonly Matrix4 workMatrix = new Matrix4();

	private Point3D center;

	private Point3D rotation;

	/// <summary>
	/// X and Y are only ever set to zero, in ZoomRange; the negated Z is the eye distance.
	/// </summary>
	private Point3D translation;

	private double viewScale = 1.0;

	private double zoomScale = 1.0;

	private MAngle heading;
}

/*
 * Keeps a free-moving view whose position is the center field itself, with rotation giving tilt
 * and heading and zoomDistance fixing the length of each zoom and move step. Zoom and move
 * operations pass a step along a view axis through viewMatrix to get a world offset, add it to
 * center, and rebuild through UpdateMatrices. CalcProjection builds Projection from rotation and a
 * perspective matrix with no translation, and also rebuilds viewMatrix, which those steps depend
 * on. CalcModelView hands center to the base as Offset, and CalcRay starts the ray there.
 */
using CyraVio;
using System;
using System.Runtime.InteropServices;

public class PanCamera : CameraBase
{
	public PanCamera()
	{
		this.Kind = ViewMode.Pan;
		double radian = new MAngle(22.5).Radian;
		this.focalFactor = Math.Cos(radian) / Math.Sin(radian);
	}

	public override Point3D Rotation
	{
		get => this.rotation;
	}

	public double ZoomScale
	{
		get => this.zoomScale;
		private set => this.zoomScale = value;
	}

	public double ZoomDistance
	{
		get => this.zoomDistance;
		private set => this.zoomDistance = value;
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
		Point3D step = new Point3D(0.0, 0.0, -this.ZoomDistance);
		// The step along local z is turned into world space, so ZoomIn moves the center forward
		// along the current view direction by ZoomDistance, and ZoomOut moves it back.
		this.viewMatrix.TransformPoint3DInPlace(ref step);
		this.center += step;
		this.UpdateMatrices();
	}

	public override void ZoomOut()
	{
		Point3D step = new Point3D(0.0, 0.0, this.ZoomDistance);
		this.viewMatrix.TransformPoint3DInPlace(ref step);
		this.center += step;
		this.UpdateMatrices();
	}

	public override void ZoomInLittle()
	{
		Point3D step = new Point3D(0.0, 0.0, -this.ZoomDistance / 10.0);
		this.viewMatrix.TransformPoint3DInPlace(ref step);
		this.center += step;
		this.UpdateMatrices();
	}

	public override void ZoomOutLittle()
	{
		Point3D step = new Point3D(0.0, 0.0, this.ZoomDistance / 10.0);
		this.viewMatrix.TransformPoint3DInPlace(ref step);
		this.center += step;
		this.UpdateMatrices();
	}

	public override void ZoomInLarge()
	{
		Point3D step = new Point3D(0.0, 0.0, -this.ZoomDistance * 4.0);
		this.viewMatrix.TransformPoint3DInPlace(ref step);
		this.center += step;
		this.UpdateMatrices();
	}

	public override void ZoomOutLarge()
	{
		Point3D step = new Point3D(0.0, 0.0, this.ZoomDistance * 4.0);
		this.viewMatrix.TransformPoint3DInPlace(ref step);
		this.center += step;
		this.UpdateMatrices();
	}

	public override void ZoomInPoint(in Point3D center)
	{
		this.center = center;
		// Moves to the given point, then steps back four ZoomDistance units through ZoomOutLarge.
		this.ZoomOutLarge();
	}

	public override void ZoomAll()
	{
		RectangleD rect = new RectangleD(this.Settings);
		this.ZoomRange(ref rect);
	}

	public override void ZoomRange(in RectangleD rect)
	{
		// A step is a twentieth of the larger side; a 400 x 200 rectangle gives a ZoomDistance of
		// 20, and every move and zoom scales from it.
		double distance = Math.Max(rect.Width / 20.0, rect.Height / 20.0);
		this.ZoomDistance = distance;
		this.rotation.X = 270.0;
		this.rotation.Y = 0.0;
		this.rotation.Z = this.Heading.Degree;
		// The matrices are rebuilt before offset passes through viewMatrix, which CalcProjection
		// derives from rotation, so the pull-back follows the new tilt and heading.
		this.UpdateMatrices();
		Point3D offset = new Point3D(0.0, 0.0, rect.Height * 1.5);
		this.viewMatrix.TransformPoint3DInPlace(ref offset);
		this.center = (Point3D)rect.Center + offset;
		// Only the x and y of the pulled-back offset remain; the height is reset to the Settings
		// center.
		this.center.Z = this.Settings.Center.Z;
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
		this.RotateBy(-5.0, 0.0);
	}

	public override void RotateRight()
	{
		this.RotateBy(5.0, 0.0);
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
		// Moves by one ZoomDistance, which changes only in ZoomRange, so pan speed does not track
		// later zooms.
		this.PanBy(-this.ZoomDistance, 0.0);
	}

	public override void MoveRight()
	{
		this.PanBy(this.ZoomDistance, 0.0);
	}

	public override void MoveUp()
	{
		this.PanBy(0.0, this.ZoomDistance);
	}

	public override void MoveDown()
	{
		this.PanBy(0.0, -this.ZoomDistance);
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

	public void PanBy(double i, double j)
	{
		// (i, j) lies in the view plane; after it passes through viewMatrix, the center moves
		// across the screen by that amount.
		Point3D step = new Point3D(i, j, 0.0);
		this.viewMatrix.TransformPoint3DInPlace(ref step);
		this.center += step;
		this.UpdateMatrices();
	}

	public void SetZoomCenter(in Point3D center)
	{
		this.center = center;
		this.UpdateMatrices();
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
		MAngle angle;
		// With zero screen height, Projection keeps its previous value and aspect is never divided
		// by zero.
		if (this.ScreenSize.Y != 0.0)
		{
			double aspect = this.ScreenSize.X / this.ScreenSize.Y;
			double extent = Math.Max(this.Settings.Max.X - this.Settings.Min.X, this.Settings.Max.Y - this.Settings.Min.Y);
			double far;
			// The far plane is chosen from the larger side of the bounds: over 75000 gives
			// 1000000, over 7500 gives 100000, otherwise 10000.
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
			this.Projection.SetIdentity();
			this.Projection.SetScale(1.0, 1.0, this.ViewScale);
			angle = new MAngle(this.rotation.Z);
			this.Projection.SetRotation(ref angle, 0.0, 0.0, 1.0);
			angle = new MAngle(this.rotation.Y);
			this.Projection.SetRotation(ref angle, 0.0, 1.0, 0.0);
			angle = new MAngle(this.rotation.X);
			this.Projection.SetRotation(ref angle, 1.0, 0.0, 0.0);
			// Perspective matrix with a near plane of 0.1. No translation is set, so the eye sits
			// at center itself.
			this.workMatrix.SetIdentity();
			this.workMatrix[0, 0] = this.focalFactor / aspect;
			this.workMatrix[1, 1] = this.focalFactor;
			this.workMatrix[2, 2] = -(far + 0.1) / (far - 0.1);
			this.workMatrix[2, 3] = -1.0;
			this.workMatrix[3, 2] = -0.2 * far / (far - 0.1);
			this.workMatrix[3, 3] = 0.0;
			this.Projection.Multiply(this.workMatrix);
			this.Projection.SetScale(this.ZoomScale, this.ZoomScale, 1.0);
		}
		// Rebuilt outside the screen-size check, so movement directions stay current even before
		// the screen has a height. The negated angles, applied in X, Y, Z order, undo the Z, Y, X
		// rotation in Projection.
		this.viewMatrix.SetIdentity();
		angle = new MAngle(-this.rotation.X);
		this.viewMatrix.SetRotation(ref angle, 1.0, 0.0, 0.0);
		angle = new MAngle(-this.rotation.Y);
		this.viewMatrix.SetRotation(ref angle, 0.0, 1.0, 0.0);
		angle = new MAngle(-this.rotation.Z);
		this.viewMatrix.SetRotation(ref angle, 0.0, 0.0, 1.0);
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
		// Target lies one unit ahead along local -z, the same direction ZoomIn moves, and Origin
		// is Offset itself.
		this.Ray.Target = this.workMatrix.TransformXYZ(0.0, 0.0, -1.0);
		this.Ray.Origin = this.Offset;
	}

	private readonly double focalFactor;

	private readonly Matrix4 viewMatrix = new Matrix4();

	private readonly Matrix4 workMatrix = new Matrix4();

	private Point3D center;

	private Point3D rotation;

	private double viewScale = 1.0;

	private double zoomScale = 1.0;

	/// <summary>
	/// Step length for zooms and moves; it stays 1.0 until ZoomRange sets it.
	/// </summary>
	private double zoomDistance = 1.0;

	private MAngle heading;
}

/*
 * Combines an orbiting perspective view (center, tilt and heading in rotation, negative
 * translation.Z as eye distance) with a flat zoom and pan applied to the projected image. The flat
 * part is zoomFactor, where 1 shows the full view and smaller values magnify, plus panOffset in
 * the plane that ScreenToPlane maps pixels into; ZoomRect and SetPanFromScreen go through that
 * mapping. CalcProjection builds the 3D projection and applies panOffset and 1/zoomFactor last.
 * SetZoom routes through CheckFactor, which keeps the factor between MinZoomFactor and 1.
 */
using CyraVio;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;

public class PerspectiveCamera : CameraBase
{
	public PerspectiveCamera()
	{
		this.Kind = ViewMode.Perspective;
		double radian = new MAngle(22.5).Radian;
		this.focalFactor = Math.Cos(radian) / Math.Sin(radian);
	}

	private const double NearPlane = 0.1;

	public double MinZoomFactor
	{
		get => this.minZoomFactor;
		set => this.minZoomFactor = value;
	}

	public override Point3D Rotation
	{
		get => this.rotation;
	}

	public Point3D Translation
	{
		get => this.translation;
	}

	public MAngle Heading
	{
		get => this.heading;
		set => this.heading = value;
	}

	[Browsable(false)]
	public double ZoomFactor
	{
		get => this.zoomFactor;
		set => this.zoomFactor = value;
	}

	[Browsable(false)]
	public Point2D PanOffset
	{
		get => this.panOffset;
		set => this.panOffset = value;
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
		// Zoom steps go through SetZoom, so they stop at MinZoomFactor and at 1; ZoomOut at a
		// factor of 1 stays at 1.
		this.SetZoom(this.ZoomFactor / 1.2);
	}

	public override void ZoomOut()
	{
		this.SetZoom(this.ZoomFactor * 1.2);
	}

	public override void ZoomInLittle()
	{
		this.SetZoom(this.ZoomFactor / 1.02);
	}

	public override void ZoomOutLittle()
	{
		this.SetZoom(this.ZoomFactor * 1.02);
	}

	public override void ZoomInLarge()
	{
		this.SetZoom(this.ZoomFactor / 1.8);
	}

	public override void ZoomOutLarge()
	{
		this.SetZoom(this.ZoomFactor * 1.8);
	}

	public override void ZoomInPoint(in Point3D center_)
	{
		this.center = center_;
		// Sets ZoomFactor directly, without CheckFactor.
		this.ZoomFactor /= 2.5;
		this.UpdateMatrices();
	}

	public override void ZoomRect(Point cp1, Point cp2)
	{
		Point2D first = this.ScreenToPlane(cp1);
		Point2D second = this.ScreenToPlane(cp2);
		// Centers on the midpoint of the two plane points and zooms to the larger half-extent:
		// points (-0.5, -0.2) and (0.3, 0.4) give a PanOffset of (-0.1, 0.1) and a ZoomFactor of
		// max(0.4, 0.3) = 0.4.
		this.PanOffset = new Point2D((first.X + second.X) / 2.0, (first.Y + second.Y) / 2.0);
		this.ZoomFactor = Math.Max(Math.Abs(second.X - first.X) / 2.0, Math.Abs(second.Y - first.Y) / 2.0);
		this.UpdateMatrices();
	}

	public override void ZoomAll()
	{
		// Resets only the flat zoom and pan; the 3D center, distance and rotation are kept.
		this.ZoomFactor = 1.0;
		this.PanOffset = Point2D.Empty;
		this.UpdateMatrices();
	}

	public override void ZoomRange(in RectangleD rect)
	{
		double size = Math.Max(rect.Height, rect.Width * (this.ScreenSize.Y / this.ScreenSize.X));
		this.translation.X = 0.0;
		this.translation.Y = 0.0;
		this.translation.Z = -size / 2.0 * Math.Tan(GeometryMath.ToRadians(67.5)) * 1.1;
		this.rotation.X = 330.0;
		this.rotation.Y = 0.0;
		this.rotation.Z = this.Heading.Degree;
		this.center = (Point3D)rect.Center;
		this.center.Z = this.Settings.Center.Z;
		// Also clears the flat zoom and pan, so the fitted rectangle appears unmagnified.
		this.ZoomFactor = 1.0;
		this.PanOffset = Point2D.Empty;
		this.UpdateMatrices();
	}

	public void SetDistance(double value_)
	{
		this.translation.Z = -value_;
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
		// Moves a tenth of the screen in pixels, which PanBy turns into 0.2 × ZoomFactor plane
		// units; at a ZoomFactor of 0.5, MoveLeft raises PanOffset.X by 0.1.
		this.PanBy(-0.1 * this.ScreenSize.X, 0.0);
	}

	public override void MoveRight()
	{
		this.PanBy(0.1 * this.ScreenSize.X, 0.0);
	}

	public override void MoveUp()
	{
		this.PanBy(0.0, -0.1 * this.ScreenSize.Y);
	}

	public override void MoveDown()
	{
		this.PanBy(0.0, 0.1 * this.ScreenSize.Y);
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

	public void SetZoom(double num)
	{
		this.ZoomFactor = this.CheckFactor(num);
		this.UpdateMatrices();
	}

	public void SetZoomCenter(in Point3D center)
	{
		this.center = center;
		this.UpdateMatrices();
	}

	public void SetPanOffset(Point2D mouse)
	{
		this.PanOffset = mouse;
		this.UpdateMatrices();
	}

	public void SetPanFromScreen(Point point)
	{
		this.PanOffset = this.ScreenToPlane(point);
		this.UpdateMatrices();
	}

	public void PanBy(double i, double j)
	{
		// Converts the step in pixels into plane units at the current zoom, so a drag moves the
		// view with the pointer at any zoom level.
		i = i / (double)this.ScreenSize.X * 2.0 * this.ZoomFactor;
		j = j / (double)this.ScreenSize.Y * 2.0 * this.ZoomFactor;
		this.PanOffset -= new Point2D(i, j);
		this.UpdateMatrices();
	}

	public void AlignToVector(in Point3D point)
	{
		Point3D offset = this.Offset;
		double heading = 90.0 - Point3D.Azimuth(in point, ref offset).Degree;
		this.SetRotation(heading, this.Rotation.X);
		offset = this.Offset;
		double distance = Point3D.Distance(in point, ref offset);
		this.SetDistance(distance);
	}

	public Point2D ScreenToPlane(Point point)
	{
		// Maps a pixel to -1..1, scales it by ZoomFactor and adds PanOffset. On an 800 x 600
		// screen, with ZoomFactor 0.5 and PanOffset (0.1, 0), pixel (600, 150) gives (0.35,
		// -0.25); pixel Y is not flipped.
		return new Point2D(((double)point.X / (double)this.ScreenSize.X * 2.0 - 1.0) * this.ZoomFactor + this.PanOffset.X, ((double)point.Y / (double)this.ScreenSize.Y * 2.0 - 1.0) * this.ZoomFactor + this.PanOffset.Y);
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
		// Keeps the eye at least 0.1 from the center, writing the clamp back into translation.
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
		this.workMatrix.SetIdentity();
		this.workMatrix[0, 0] = this.focalFactor / aspect;
		this.workMatrix[1, 1] = this.focalFactor;
		this.workMatrix[2, 2] = -(far + 0.1) / (far - 0.1);
		this.workMatrix[2, 3] = -1.0;
		this.workMatrix[3, 2] = -0.2 * far / (far - 0.1);
		this.workMatrix[3, 3] = 0.0;
		this.Projection.Multiply(this.workMatrix);
		// Pan and zoom come after the perspective step, so they shift and scale the projected
		// image; a ZoomFactor of 0.5 doubles x and y.
		this.Projection.SetTranslation(-this.PanOffset.X, this.PanOffset.Y, 0.0);
		this.Projection.SetScale(1.0 / this.ZoomFactor, 1.0 / this.ZoomFactor, 1.0);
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
		// Origin is the eye at -Translation around Offset, and Target lies one unit from it toward
		// the center along local z.
		this.Ray.Origin = this.workMatrix.TransformPoint3D(-this.Translation);
		this.Ray.Target = this.workMatrix.TransformXYZ(0.0, 0.0, -this.Translation.Z - 1.0);
	}

	protected virtual double CheckFactor(double factor)
	{
		// Clamps into [MinZoomFactor, 1]: with the default 0.001, 0.0005 becomes 0.001 and 1.44
		// becomes 1. If MinZoomFactor exceeds 1, the upper clamp applies last and wins.
		if (factor < this.MinZoomFactor)
		{
			factor = this.MinZoomFactor;
		}
		if (factor > 1.0)
		{
			factor = 1.0;
		}
		return factor;
	}

	private readonly double focalFactor;

	private readonly Matrix4 workMatrix = new Matrix4();

	private Point3D center;

	private Point3D rotation;

	private Point3D translation;

	private double viewScale = 1.0;

	/// <summary>
	/// Lower bound used by CheckFactor; on the SetZoom path it also keeps 1/ZoomFactor in
	/// CalcProjection finite.
	/// </summary>
	private double minZoomFactor = 0.001;

	private MAngle heading;

	private double zoomFactor = 1.0;

	private Point2D panOffset;
}

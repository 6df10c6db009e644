/*
 * Holds the camera state shared by every view kind (offset, screen size, projection and its
 * inverse) and converts between world coordinates, normalized device coordinates and pixel
 * positions. UpdateMatrices rebuilds the model-view, projection, inverse and ray in that order,
 * and subclasses supply the real math by overriding the Calc hooks and the zoom, rotate and move
 * commands, which do nothing here. ApplyTransform maps a world point to pixels, and SetNormalized3
 * runs the inverse transform to map a pixel back into the world. The Emit methods send
 * Offset-relative vertices to OpenGL.
 */
using System.Drawing;
using System.Runtime.InteropServices;
using CyraVio;
using OpenTK.Graphics.OpenGL;
using Point = System.Drawing.Point;

public class CameraBase
{
	private ViewMode kind;

	private Point3D offset;

	/// <summary>
	/// Kept at half of screenSize by SetScreenSize; the 50,50 default matches the 100,100 default
	/// size.
	/// </summary>
	private Point2D screenCenter = new Point2D(50.0, 50.0);

	private Point2D screenSize = new Point2D(100.0, 100.0);

	private Bounds3D settings = new Bounds3D();

	/// <summary>
	/// Readonly, so the matrix is always rebuilt in place by the Calc hooks rather than replaced.
	/// </summary>
	private readonly Matrix4 projection = new Matrix4();

	private readonly Matrix4 inverseTransform = new Matrix4();

	private readonly Box3D ray = new Box3D();

	/// <summary>
	/// Initialises the world range that ZoomAll in subclasses fits to the screen.
	/// </summary>
	protected CameraBase()
	{
		Settings.SetDefaultRange();
	}

	public ViewMode Kind
	{
		get { return kind; }
		protected set { kind = value; }
	}

	public Bounds3D Settings
	{
		get { return settings; }
		set { settings = value; }
	}

	public Matrix4 Projection
	{
		get { return projection; }
	}

	public Point3D Offset
	{
		get { return offset; }
		set { offset = value; }
	}

	public Point2D ScreenSize
	{
		get { return screenSize; }
	}

	public virtual Point3D Rotation
	{
		get { return default(Point3D); }
	}

	public Matrix4 InverseTransform
	{
		get { return inverseTransform; }
	}

	public Box3D Ray
	{
		get { return ray; }
	}

	protected Point2D ScreenCenter
	{
		get { return screenCenter; }
	}

	/// <summary>
	/// The order matters: CalcModelView may set Offset, and CalcInvertProjection copies Projection,
	/// so it must run after CalcProjection.
	/// </summary>
	public void UpdateMatrices()
	{
		CalcModelView();
		CalcProjection();
		CalcInvertProjection();
		CalcRay();
	}

	/// <summary>
	/// Any change of size also moves the centre and rebuilds the matrices, because both pixel
	/// mappings divide by these values.
	/// </summary>
	public void SetScreenSize(int ux, int uy)
	{
		double studWidth = ux;
		screenSize.X = studWidth;
		double studHeight = uy;
		screenSize.Y = studHeight;
		screenCenter.X = ScreenSize.X / 2.0;
		screenCenter.Y = ScreenSize.Y / 2.0;
		UpdateMatrices();
	}

	public virtual void ZoomIn()
	{
	}

	public virtual void ZoomOut()
	{
	}

	public virtual void ZoomInLittle()
	{
	}

	public virtual void ZoomOutLittle()
	{
	}

	public virtual void ZoomInLarge()
	{
	}

	public virtual void ZoomOutLarge()
	{
	}

	public virtual void ZoomInPoint(in Point3D center)
	{
	}

	public virtual void ZoomPoint(in Point2D center)
	{
	}

	public virtual void ZoomRect(Point cp1, Point cp2)
	{
	}

	public virtual void ZoomAll()
	{
	}

	public virtual void ZoomRange(in RectangleD rect)
	{
	}

	public virtual void RotateLeft()
	{
	}

	public virtual void RotateRight()
	{
	}

	public virtual void RotateUp()
	{
	}

	public virtual void RotateDown()
	{
	}

	public virtual void NorthUp()
	{
	}

	public virtual void MoveLeft()
	{
	}

	public virtual void MoveRight()
	{
	}

	public virtual void MoveUp()
	{
	}

	public virtual void MoveDown()
	{
	}

	/// <summary>
	/// The ToWorld, Set and Copy helpers all start Z at 0, except ProjectToWorld and CopyVertex,
	/// which keep the given Z; each then sends the coordinates through ApplyTransform, which maps
	/// world coordinates to pixel coordinates.
	/// </summary>
	public Point3D ScreenPointToWorld(Point ptScreen)
	{
		double x = ptScreen.X;
		double y = ptScreen.Y;
		Point3D result = new Point3D(x, y);
		ApplyTransform(ref result);
		return result;
	}

	public Point3D ScreenToWorld(int sx, int sy)
	{
		double x = sx;
		double y = sy;
		Point3D result = new Point3D(x, y);
		ApplyTransform(ref result);
		return result;
	}

	public Point3D CoordToWorld(double sx, double sy)
	{
		double x = sx;
		double y = sy;
		Point3D result = new Point3D(x, y);
		ApplyTransform(ref result);
		return result;
	}

	public Point3D PlaneToWorld(in Point2D ptScreen)
	{
		Point3D result = (Point3D)ptScreen;
		ApplyTransform(ref result);
		return result;
	}

	public Point3D ProjectToWorld(Point3D ptScreen)
	{
		ApplyTransform(ref ptScreen);
		return ptScreen;
	}

	public void SetVertexFromPoint(Point ptScreen, ref Point3D ptWorld)
	{
		ptWorld.X = ptScreen.X;
		ptWorld.Y = ptScreen.Y;
		ptWorld.Z = 0.0;
		ApplyTransform(ref ptWorld);
	}

	public void SetVertexFromInts(int sx, int sy, ref Point3D ptWorld)
	{
		ptWorld.X = sx;
		ptWorld.Y = sy;
		ptWorld.Z = 0.0;
		ApplyTransform(ref ptWorld);
	}

	public void SetVertexFromDoubles(double sx, double sy, ref Point3D ptWorld)
	{
		ptWorld.X = sx;
		ptWorld.Y = sy;
		ptWorld.Z = 0.0;
		ApplyTransform(ref ptWorld);
	}

	/// <summary>
	/// The point is first made relative to Offset, then projected with w starting at 1. If the
	/// projected w is 0, the point is left in projection space and no pixel mapping is done.
	/// </summary>
	public void ApplyTransform(ref Point3D ptWorld)
	{
		double w = 1.0;
		ptWorld = ptWorld - Offset;
		Matrix4 matrix = Projection;
		matrix.TransformHomogeneous(ref ptWorld, ref w);
		if (w == 0.0)
		{
			return;
		}

		// Doubling w halves the -1..1 range, so it spans the screen around its centre. With a
		// 100x100 screen and x=0.5, w=1: 0.5/2*100+50 = 75.
		w *= 2.0;
		ptWorld.X = ptWorld.X / w * ScreenSize.X + ScreenCenter.X;
		// Y is flipped because pixel rows grow downward: y=0.5 gives 100-(25+50) = 25.
		ptWorld.Y = ScreenSize.Y - (ptWorld.Y / w * ScreenSize.Y + ScreenCenter.Y);
		if (Kind == ViewMode.Map2D)
		{
			ptWorld.Z = 0.0;
			return;
		}

		// Maps a depth of -1..1 to 0..1: z=-1, w=1 gives -0.5+0.5 = 0.
		ptWorld.Z = ptWorld.Z / w + 0.5;
	}

	public void SetVertexFromXY(in Point2D ptScreen, ref Point3D ptWorld)
	{
		ptWorld.X = ptScreen.X;
		ptWorld.Y = ptScreen.Y;
		ptWorld.Z = 0.0;
		ApplyTransform(ref ptWorld);
	}

	public void CopyVertex(in Point3D ptScreen, ref Point3D ptWorld)
	{
		ptWorld.X = ptScreen.X;
		ptWorld.Y = ptScreen.Y;
		ptWorld.Z = ptScreen.Z;
		ApplyTransform(ref ptWorld);
	}

	public Point3D ToNormalized(Point ptScreen)
	{
		Point3D result = default(Point3D);
		SetNormalized3(ref result, ptScreen.X, ptScreen.Y, 0.0);
		return result;
	}

	public Point3D ToNormalizedZ(Point ptScreen, double ufFarZ01)
	{
		Point3D result = default(Point3D);
		SetNormalized3(ref result, ptScreen.X, ptScreen.Y, ufFarZ01);
		return result;
	}

	public Point3D ToNormalizedInts(int sx, int sy)
	{
		Point3D result = default(Point3D);
		SetNormalized3(ref result, sx, sy, 0.0);
		return result;
	}

	public Point3D ToNormalized3(int sx, int sy, double ufFarZ01)
	{
		Point3D result = default(Point3D);
		SetNormalized3(ref result, sx, sy, ufFarZ01);
		return result;
	}

	public void SetNormalized(ref Point3D ptWorld, Point ptScreen)
	{
		SetNormalized3(ref ptWorld, ptScreen.X, ptScreen.Y, 0.0);
	}

	public void SetNormalizedInts(ref Point3D ptWorld, int sx, int sy)
	{
		SetNormalized3(ref ptWorld, sx, sy, 0.0);
	}

	/// <summary>
	/// The reverse of ApplyTransform. On a 100x100 screen, sx=0 gives x=-1 and sx=100 gives 1; sy=0
	/// gives y=(100-0)/50-1 = 1, because Y is flipped. ufFarZ01 0..1 becomes a depth of -1..1.
	/// </summary>
	public void SetNormalized3(ref Point3D ptWorld, int sx, int sy, double ufFarZ01)
	{
		ptWorld.X = (double)sx / ScreenCenter.X - 1.0;
		ptWorld.Y = ((double)ScreenSize.Y - (double)sy) / ScreenCenter.Y - 1.0;
		ptWorld.Z = ufFarZ01 * 2.0 - 1.0;
		double ufOutW = 1.0;
		InverseTransform.TransformHomogeneous(ref ptWorld, ref ufOutW);
		// Divides by w only when it is non-zero; otherwise the transformed values are used as they
		// are.
		if (ufOutW != 0.0)
		{
			ptWorld.X /= ufOutW;
			ptWorld.Y /= ufOutW;
			ptWorld.Z /= ufOutW;
		}

		// Adds back the Offset that ApplyTransform subtracted, which returns the result to world
		// coordinates.
		ptWorld = ptWorld + Offset;
	}

	/// <summary>
	/// The vertex is sent relative to Offset, so it matches the Offset-relative space that
	/// ApplyTransform projects.
	/// </summary>
	public void EmitVertex2(double ufX, double ufY)
	{
		GL.Vertex2(ufX - Offset.X, ufY - Offset.Y);
	}

	public void EmitVertexXY(in Point2D pt)
	{
		GL.Vertex2(pt.X - Offset.X, pt.Y - Offset.Y);
	}

	public void EmitVertexXYZ(in Point2D pt, double f)
	{
		GL.Vertex3(pt.X - Offset.X, pt.Y - Offset.Y, f - Offset.Z);
	}

	public void EmitVertex3(double ufX, double ufY, double ufZ)
	{
		GL.Vertex3(ufX - Offset.X, ufY - Offset.Y, ufZ - Offset.Z);
	}

	public void EmitVertexVec(in Point3D pt)
	{
		GL.Vertex3(pt.X - Offset.X, pt.Y - Offset.Y, pt.Z - Offset.Z);
	}

	/// <summary>
	/// The Stack variants first transform the point by the given matrix, then subtract Offset the
	/// same way.
	/// </summary>
	public void EmitVertexFromStack2(double ufX, double ufY, Matrix4 pm)
	{
		Point2D point = pm.TransformXY(ufX, ufY);
		GL.Vertex2(point.X - Offset.X, point.Y - Offset.Y);
	}

	public void EmitVertexStack(Point2D pt, Matrix4 pm)
	{
		pm.TransformPointInPlace(ref pt);
		GL.Vertex2(pt.X - Offset.X, pt.Y - Offset.Y);
	}

	public void EmitVertexStack3(in Point2D pt, double f, Matrix4 pm)
	{
		Point3D point = pm.TransformXYZ(pt.X, pt.Y, f);
		GL.Vertex3(point.X - Offset.X, point.Y - Offset.Y, point.Z - Offset.Z);
	}

	public void EmitVertexStackXYZ(double ufX, double ufY, double ufZ, Matrix4 pm)
	{
		Point3D point = pm.TransformXYZ(ufX, ufY, ufZ);
		GL.Vertex3(point.X - Offset.X, point.Y - Offset.Y, point.Z - Offset.Z);
	}

	public void EmitVertexStackVec(Point3D pt, Matrix4 pm)
	{
		pm.TransformPoint3DInPlace(ref pt);
		GL.Vertex3(pt.X - Offset.X, pt.Y - Offset.Y, pt.Z - Offset.Z);
	}

	protected virtual void CalcModelView()
	{
	}

	protected virtual void CalcProjection()
	{
		Projection.SetIdentity();
	}

	/// <summary>
	/// The inverse starts as a copy of the projection, so SetNormalized3 undoes the projection that
	/// ApplyTransform applies.
	/// </summary>
	protected virtual void CalcInvertProjection()
	{
		InverseTransform.CopyFrom(Projection);
		InverseTransform.TryInvertFull();
	}

	protected virtual void CalcRay()
	{
	}
}

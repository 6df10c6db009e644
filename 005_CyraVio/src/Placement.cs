/*
 * Places a shape collection with an origin, a per-axis scale and a rotation about Z, and
 * SetTransform turns those into a matrix chained after a parent's. The positioned constructors all
 * end in the eight-argument one, which the 2D forms reach with z set to 0 and a Z scale of 1.
 */
using System;
using CyraVio;

public class Placement : Entity
{
	private Point3D scale;
	private MAngle rotation;
	private ShapeCollection owner;
	private Point3D origin;

	/// <summary>
	/// Sets matrix to this placement's transform followed by parent's: a point is scaled, then
	/// turned about the Z axis, then moved by this placement, and after that by its parent.
	/// Changing this order changes where the placed geometry lands.
	/// </summary>
	internal void SetTransform(Matrix4 matrix, Matrix4 parent)
	{
		matrix.SetIdentity();
		Point3D placementScale = Scale;
		matrix.SetScaleVector(ref placementScale);
		MAngle placementRotation = Rotation;
		matrix.SetRotation(ref placementRotation, 0.0, 0.0, 1.0);
		Point3D placementOrigin = Origin;
		matrix.SetTranslationVector(ref placementOrigin);
		matrix.Multiply(parent);
	}

	/// <summary>
	/// Rotation is not assigned here and keeps its default; the scale of 1 on each axis leaves size
	/// unchanged.
	/// </summary>
	public Placement()
	{
		Origin = default(Point3D);
		Scale = new Point3D(1.0, 1.0, 1.0);
	}

	public Placement(ShapeCollection group)
		: this()
	{
		Owner = group;
	}

	/// <summary>
	/// This constructor does not chain to the parameterless one, so it sets origin, scale and
	/// rotation itself, each through its checking setter; a zoom of 0 on any axis throws.
	/// </summary>
	public Placement(ShapeCollection group, double x, double y, double z, double zoomX = 1.0, double zoomY = 1.0, double zoomZ = 1.0, double rotation = 0.0)
	{
		Owner = group;
		Origin = new Point3D(x, y, z);
		Scale = new Point3D(zoomX, zoomY, zoomZ);
		Rotation = new MAngle(rotation);
	}

	public Placement(ShapeCollection group, double x, double y, double zoomX = 1.0, double zoomY = 1.0, double rotation = 0.0)
		: this(group, x, y, 0.0, zoomX, zoomY, 1.0, rotation)
	{
	}

	public Placement(ShapeCollection group, double x, double y, in Point2D zoom, double rotation = 0.0)
		: this(group, x, y, 0.0, zoom.X, zoom.Y, 1.0, rotation)
	{
	}

	public Placement(ShapeCollection group, double x, double y, double z, in Point3D zoom, double rotation = 0.0)
		: this(group, x, y, z, zoom.X, zoom.Y, zoom.Z, rotation)
	{
	}

	public Placement(ShapeCollection group, in Point2D o, double zoomX = 1.0, double zoomY = 1.0, double rotation = 0.0)
		: this(group, o.X, o.Y, 0.0, zoomX, zoomY, 1.0, rotation)
	{
	}

	public Placement(ShapeCollection group, in Point2D o, in Point2D zoom, double rotation = 0.0)
		: this(group, o.X, o.Y, 0.0, zoom.X, zoom.Y, 1.0, rotation)
	{
	}

	public Placement(ShapeCollection group, in Point3D o, double zoomX = 1.0, double zoomY = 1.0, double zoomZ = 1.0, double rotation = 0.0)
		: this(group, o.X, o.Y, o.Z, zoomX, zoomY, zoomZ, rotation)
	{
	}

	public Placement(ShapeCollection group, in Point3D o, in Point3D zoom, double rotation = 0.0)
		: this(group, o.X, o.Y, o.Z, zoom.X, zoom.Y, zoom.Z, rotation)
	{
	}

	public Placement(Placement e)
	{
		CopyFrom(e);
	}

	public ShapeCollection Owner
	{
		get { return owner; }
		set { owner = value; }
	}

	public Point3D Origin
	{
		get { return origin; }
		set { origin = value; }
	}

	public Point3D Scale
	{
		get { return scale; }
		set
		{
			// Each axis must be above 0, so (1, 1, 0) throws even for flat 2D use, which is why
			// the 2D constructors pass a Z scale of 1.
			if (value.X <= 0.0 || value.Y <= 0.0 || value.Z <= 0.0)
			{
				throw new ArgumentException(StringTable.GetString(19003));
			}
			scale = value;
		}
	}

	public MAngle Rotation
	{
		get { return rotation; }
		set
		{
			// 0 and 360 are both accepted; 360.5 throws.
			if (value < 0.0 || value > 360.0)
			{
				throw new ArgumentException(StringTable.GetString(18948));
			}
			rotation = value;
		}
	}

	public override string ToString()
	{
		return Formatter.Format(this);
	}

	/// <summary>
	/// Owner is copied as a reference, so the copy places the same collection; Scale and Rotation
	/// go through their setters and are checked again.
	/// </summary>
	internal void CopyFrom(Placement e)
	{
		Owner = e.Owner;
		Origin = e.Origin;
		Scale = e.Scale;
		Rotation = e.Rotation;
	}
}

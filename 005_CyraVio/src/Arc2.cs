/*
 * Describes an elliptical arc by its center, two positive radii, start and end angles and a
 * rotation. The property setters check each value, so a bad one throws ArgumentException. End
 * points and bounding points come from taking a unit-circle point through FromUnitCircle, which
 * reads the current radii, rotation and center each time it runs. Clone and Transform pass only
 * the center through a matrix.
 */
using System;
using CyraVio;

public class Arc2 : Geometry
{
    private double radiusX;
    private double radiusY;
    private MAngle startAngle;
    private MAngle endAngle;
    private MAngle rotation;
    private Point3D center;

    /// <summary>
    /// Only the center is set here; the radii stay 0 until assigned through RadiusX and RadiusY,
    /// which accept only values above 0.
    /// </summary>
    public Arc2()
	{
		Center = new Point3D(0.0, 0.0);
	}

    public Arc2(double x, double y, double radiusX, double radiusY, double start = 0.0, double end = 360.0, double rotation = 0.0)
	{
		Center = new Point3D(x, y);
		RadiusX = radiusX;
		RadiusY = radiusY;
		StartAngle = new MAngle(start);
		EndAngle = new MAngle(end);
		Rotation = new MAngle(rotation);
	}

    public Arc2(double x, double y, double z, double radiusX, double radiusY, double start = 0.0, double end = 360.0, double rotation = 0.0)
	{
		Center = new Point3D(x, y, z);
		RadiusX = radiusX;
		RadiusY = radiusY;
		StartAngle = new MAngle(start);
		EndAngle = new MAngle(end);
		Rotation = new MAngle(rotation);
	}

    public Arc2(in Point2D o, double radiusX, double radiusY, double start = 0.0, double end = 360.0, double rotation = 0.0)
	{
		Center = (Point3D)o;
		RadiusX = radiusX;
		RadiusY = radiusY;
		StartAngle = new MAngle(start);
		EndAngle = new MAngle(end);
		Rotation = new MAngle(rotation);
	}

    public Arc2(in Point3D o, double radiusX, double radiusY, double start = 0.0, double end = 360.0, double rotation = 0.0)
	{
		Center = o;
		RadiusX = radiusX;
		RadiusY = radiusY;
		StartAngle = new MAngle(start);
		EndAngle = new MAngle(end);
		Rotation = new MAngle(rotation);
	}

    /// <summary>
    /// Copies through the setters, so each value is checked again as it is assigned.
    /// </summary>
    public Arc2(Arc2 e)
	{
		Center = e.Center;
		RadiusX = e.RadiusX;
		RadiusY = e.RadiusY;
		StartAngle = e.StartAngle;
		EndAngle = e.EndAngle;
		Rotation = e.Rotation;
	}

    public Point3D Center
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

    public double RadiusX
	{
		get
		{
			return radiusX;
		}
		set
		{
			// Zero counts as invalid, so a radius of 0.0 throws, while 0.001 is kept.
			if (value <= 0.0)
			{
				throw new ArgumentException(StringTable.GetString(19092));
			}
			radiusX = value;
		}
	}

    public double RadiusY
	{
		get
		{
			return radiusY;
		}
		set
		{
			if (value <= 0.0)
			{
				throw new ArgumentException(StringTable.GetString(19050));
			}
			radiusY = value;
		}
	}

    public MAngle StartAngle
	{
		get
		{
			return startAngle;
		}
		set
		{
			// Both ends of the range are allowed: 0 and 360 pass, while -1 or 361 throw.
			if (value < 0.0 || value > 360.0)
			{
				throw new ArgumentException(StringTable.GetString(19064));
			}
			startAngle = value;
		}
	}

    public MAngle EndAngle
	{
		get
		{
			return endAngle;
		}
		set
		{
			if (value < 0.0 || value > 360.0)
			{
				throw new ArgumentException(StringTable.GetString(19026));
			}
			endAngle = value;
		}
	}

    public MAngle Rotation
	{
		get
		{
			return rotation;
		}
		set
		{
			if (value < 0.0 || value > 360.0)
			{
				throw new ArgumentException(StringTable.GetString(18982));
			}
			rotation = value;
		}
	}

    public Point3D StartPoint
	{
		get
		{
			// The start angle becomes a direction vector of scale 1, which FromUnitCircle then
			// stretches, turns and moves onto the ellipse.
			return FromUnitCircle((Point3D)StartAngle.ToScaledVector(1.0));
		}
	}

    public Point3D EndPoint
	{
		get
		{
			return FromUnitCircle((Point3D)EndAngle.ToScaledVector(1.0));
		}
	}

	/// <summary>
	/// Scales a point of the unit circle by the two radii, rotates it about the z axis, then moves
	/// it to the center; for radii 2 and 1 with no rotation and angle 90, the point is the center
	/// plus (0, 1).
	/// </summary>
	private Point3D FromUnitCircle(Point3D unit)
	{
		Matrix4 matrix = new Matrix4();
		matrix.SetScale(RadiusX, RadiusY, 1.0);
		MAngle angle = Rotation;
		matrix.SetRotation(ref angle, 0.0, 0.0, 1.0);
		Point3D mxyz = Center;
		matrix.SetTranslationVector(ref mxyz);
		return matrix.TransformPoint3D(unit);
	}

    public bool IsFullCircle
	{
		get
		{
			// Both comparisons are exact, so start 0 with end 359.9 is not a full circle, and
			// neither is start 360 with end 360; the constructor defaults of 0 and 360 give a full
			// circle.
			return StartAngle.Degree == 0.0 && EndAngle.Degree == 360.0;
		}
	}

    public override void CheckMinMax(Bounds3D minmax, Matrix4 matrix)
	{
		Bounds3D bounds = minmax;
		Point3D mxyz = matrix.TransformPoint3D(Center);
		bounds.IncludePoint(ref mxyz);
		// The corners of the box around the whole ellipse enclose every part of the arc.
		for (int i = 0; i < 4; i++)
		{
			// i runs 0 to 3, giving unit corners (-1,-1), (-1,1), (1,-1) and (1,1); each is first
			// placed on the ellipse's own box, then passed through the caller's matrix.
			Point3D corner = matrix.TransformPoint3D(FromUnitCircle(new Point3D(i < 2 ? -1.0 : 1.0, i % 2 == 0 ? -1.0 : 1.0)));
			bounds.IncludePoint(ref corner);
		}
	}

    public override Geometry Clone(Matrix4 matrix)
	{
		Point3D mxyz = matrix.TransformPoint3D(Center);
		// The new arc keeps this arc's radii, angles and rotation unchanged; only its center is
		// moved by the matrix.
		return new Arc2(mxyz, radiusX, radiusY, StartAngle.Degree, EndAngle.Degree, Rotation.Degree);
	}

    public override void Transform(Matrix4 matrix)
	{
		Center = matrix.TransformPoint3D(Center);
	}

    public override string ToString()
	{
		return Formatter.Format(this);
	}
}

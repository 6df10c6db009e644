/*
 * Value type holding an XY rectangle plus one elevation. It converts to a RectangleD, or to a
 * Bounds3D one unit thick on each side of the elevation. It compares field by field and formats as
 * five invariant-culture numbers, which SceneBoundsConverter parses back for property editing.
 */
using System.ComponentModel;
using CyraVio;

[TypeConverter(typeof(SceneBoundsConverter))]
public struct SceneBounds
{
	private double minX;

	private double maxX;

	private double minY;

	private double maxY;

	private double elevation;

	public SceneBounds(double minX, double minY, double maxX, double maxY, double elevation = 0.0)
	{
		// A struct constructor must assign the whole value before it calls property setters.
		this = default(SceneBounds);
		MinX = minX;
		MinY = minY;
		MaxX = maxX;
		MaxY = maxY;
		Elevation = elevation;
	}

	public SceneBounds(Bounds2D bounds)
		: this(bounds.Min.X, bounds.Min.Y, bounds.Max.X, bounds.Max.Y)
	{
	}

	public SceneBounds(Bounds3D bounds)
		: this(bounds.Min.X, bounds.Min.Y, bounds.Max.X, bounds.Max.Y, (bounds.Min.Z + bounds.Max.Z) / 2.0)
	{
	}

	public double MinX
	{
		get
		{
			return minX;
		}
		set
		{
			minX = value;
		}
	}

	public double MaxX
	{
		get
		{
			return maxX;
		}
		set
		{
			maxX = value;
		}
	}

	public double MinY
	{
		get
		{
			return minY;
		}
		set
		{
			minY = value;
		}
	}

	public double MaxY
	{
		get
		{
			return maxY;
		}
		set
		{
			maxY = value;
		}
	}

	public double Elevation
	{
		get
		{
			return elevation;
		}
		set
		{
			elevation = value;
		}
	}

	/// <summary>
	/// Uses double ==, so bounds with a NaN field are never equal here. Equals uses Double.Equals,
	/// which treats NaN as equal to NaN.
	/// </summary>
	public static bool operator ==(SceneBounds l, SceneBounds r)
	{
		if (l.MinX == r.MinX)
		{
			if (l.MinY == r.MinY)
			{
				if (l.MaxX == r.MaxX)
				{
					if (l.MaxY == r.MaxY)
					{
						return l.Elevation == r.Elevation;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Exact negation of ==.
	/// </summary>
	public static bool operator !=(SceneBounds l, SceneBounds r)
	{
		if (l.MinX == r.MinX)
		{
			if (l.MinY == r.MinY)
			{
				if (l.MaxX == r.MaxX)
				{
					if (l.MaxY == r.MaxY)
					{
						return l.Elevation != r.Elevation;
					}
				}
			}
		}
		return true;
	}

	public RectangleD ToRect()
	{
		// Width and height come out negative when Max is below Min. No normalisation is done.
		return new RectangleD(MinX, MinY, MaxX - MinX, MaxY - MinY);
	}

	public Bounds3D ToBox3D()
	{
		// For example, an elevation of 5 gives a box from Z 4 to Z 6.
		return new Bounds3D
		{
			Min = new Point3D(MinX, MinY, Elevation - 1.0),
			Max = new Point3D(MaxX, MaxY, Elevation + 1.0)
		};
	}

	public bool IsEqualTo(SceneBounds other)
	{
		if (MinX.Equals(other.MinX))
		{
			if (MaxX.Equals(other.MaxX))
			{
				if (MinY.Equals(other.MinY))
				{
					if (MaxY.Equals(other.MaxY))
					{
						return Elevation.Equals(other.Elevation);
					}
				}
			}
		}
		return false;
	}

	public override bool Equals(object obj)
	{
		if (obj != null && obj is SceneBounds)
		{
			return IsEqualTo((SceneBounds)obj);
		}
		return false;
	}

	public override int GetHashCode()
	{
		// XOR of the five hashes. Equal values always hash the same, and swapping values between
		// fields gives the same hash.
		return MinX.GetHashCode() ^ MaxX.GetHashCode() ^ MinY.GetHashCode() ^ MaxY.GetHashCode() ^ Elevation.GetHashCode();
	}

	public override string ToString()
	{
		// Fields appear in the constructor's parameter order, which
		// SceneBoundsConverter.ConvertFrom relies on.
		return InvariantStringExtensions.DoubleToString(MinX) + StringTable.Get(22574) + InvariantStringExtensions.DoubleToString(MinY) + StringTable.Get(22574) + InvariantStringExtensions.DoubleToString(MaxX) + StringTable.Get(22574) + InvariantStringExtensions.DoubleToString(MaxY) + StringTable.Get(22574) + InvariantStringExtensions.DoubleToString(Elevation);
	}
}

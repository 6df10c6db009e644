/*
 * Holds a 3D position, a color and an integer index for one vertex; equality and hashing use
 * position and color only, so vertices differing just in Index compare equal.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using CyraVio;

public class ColoredVertex
{
	public Point3D Position;

	private Color dke;

	private int dkf;

	public Color Color
	{
		get
		{
			return dke;
		}
		set
		{
			dke = value;
		}
	}

	public int Index
	{
		get
		{
			return dkf;
		}
		set
		{
			dkf = value;
		}
	}

	public ColoredVertex()
	{
	}

	public ColoredVertex(in Point3D xyz)
	{
		Position = xyz;
	}

	/// <summary>
	/// Returns true only for an object of exactly this runtime type, so a subclass instance never
	/// equals a base instance.
	/// </summary>
	public override bool Equals(object obj)
	{
		if (obj == null) {
			return false;
		}
		if (this == obj) {
			return true;
		}
		if (obj.GetType() != GetType()) {
			return false;
		}
		return HasSameValue((ColoredVertex)obj);
	}

	public override int GetHashCode()
	{
		return Position.GetHashCode() ^ dke.GetHashCode();
	}

	public override string ToString()
	{
		return Formatter.Format(this);
	}

	protected bool HasSameValue(ColoredVertex other)
	{
		return Position.IsEqualTo(other.Position) && dke.Equals(other.dke);
	}
}

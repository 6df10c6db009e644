/*
 * A text label anchored at a 3D point, with rotation, width, height, scale and alignment, that can
 * compute its rectangle's four world-space corners. Every setter except Style marks the label
 * dirty. ComputeCorners rebuilds the corners when the label is dirty and otherwise returns the
 * cached array. A width of zero means the text is measured with GDI+ at 10 pixels and scaled to
 * Height. The measuring Graphics and Font are static, created on first use and shared by all
 * labels.
 */
using System;
using System.Drawing;
using CyraVio;

public class MapLabel
{
	/// <summary>
	/// Fraction of the font size in points that is subtracted from each side of the MeasureString
	/// width.
	/// </summary>
	private const float PaddingRatio = 0.22666667f;

	private static Graphics measureGraphics;

	private static Font measureFont;

	/// <summary>
	/// The same array instance is filled and returned on each call, so a caller's earlier result
	/// changes when the corners are recomputed.
	/// </summary>
	private readonly Point3D[] corners = new Point3D[4];

	private Point3D location;

	private string text;

	private MAngle rotation;

	private double width;

	private double height;

	private double scale;

	private TextAlignment alignment;

	private bool isDirty;

	private ViewFlags style;

	public MapLabel()
	{
		Location = default(Point3D);
		Alignment = TextAlignment.BottomLeft;
		Style = null;
		Height = 1.0;
		scale = 1.0;
		// The setters above marked the label dirty, and this resets the flag. Until a property
		// changes, ComputeCorners returns four default points.
		isDirty = false;
	}

	public MapLabel(double x, double y, double z, string text, double width, double height, TextAlignment alignment = TextAlignment.BottomLeft, double rotation = 0.0, double scale = 1.0, ViewFlags style = null)
	{
		Location = new Point3D(x, y, z);
		Text = text;
		Width = width;
		Height = height;
		Alignment = alignment;
		Rotation = new MAngle(rotation);
		Scale = scale;
		Style = style;
		isDirty = true;
	}

	public MapLabel(double x, double y, string text, double width, double height, TextAlignment alignment = TextAlignment.BottomLeft, double rotation = 0.0, double scale = 1.0, ViewFlags style = null)
		: this(x, y, 0.0, text, width, height, alignment, rotation, scale, style)
	{
		isDirty = true;
	}

	public MapLabel(in Point2D location, string text, double width, double height, TextAlignment alignment = TextAlignment.BottomLeft, double rotation = 0.0, double scale = 1.0, ViewFlags style = null)
		: this(location.X, location.Y, 0.0, text, width, height, alignment, rotation, scale, style)
	{
		isDirty = true;
	}

	public MapLabel(in Point3D location, string text, double width, double height, TextAlignment alignment = TextAlignment.BottomLeft, double rotation = 0.0, double scale = 1.0, ViewFlags style = null)
		: this(location.X, location.Y, location.Z, text, width, height, alignment, rotation, scale, style)
	{
		isDirty = true;
	}

	/// <summary>
	/// Corners are not copied. The new label recomputes them because it is marked dirty.
	/// </summary>
	public MapLabel(MapLabel other)
	{
		Location = other.Location;
		Text = other.Text;
		Width = other.width;
		Height = other.Height;
		Rotation = other.Rotation;
		Scale = other.Scale;
		Alignment = other.Alignment;
		Style = other.Style;
		isDirty = true;
	}

	public Point3D Location
	{
		get
		{
			return location;
		}
		set
		{
			location = value;
			isDirty = true;
		}
	}

	public string Text
	{
		get
		{
			return text;
		}
		set
		{
			text = value;
			isDirty = true;
		}
	}

	public double Width
	{
		get
		{
			return width;
		}
		set
		{
			// Zero is allowed and selects a measured width. Only negative values are rejected.
			if (value < 0.0)
			{
				throw new ArgumentException(StringTable.Get(24569));
			}
			width = value;
			isDirty = true;
		}
	}

	public double Height
	{
		get
		{
			return height;
		}
		set
		{
			if (value <= 0.0)
			{
				throw new ArgumentException(StringTable.Get(24521));
			}
			height = value;
			isDirty = true;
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
			// The rotation must lie between 0 and 360 inclusive, or an exception is thrown.
			if (value < 0.0 || value > 360.0)
			{
				throw new ArgumentException(StringTable.Get(24536));
			}
			rotation = value;
			isDirty = true;
		}
	}

	public double Scale
	{
		get
		{
			return scale;
		}
		set
		{
			if (value <= 0.0)
			{
				throw new ArgumentException(StringTable.Get(24488));
			}
			scale = value;
			isDirty = true;
		}
	}

	public TextAlignment Alignment
	{
		get
		{
			return alignment;
		}
		set
		{
			alignment = value;
			isDirty = true;
		}
	}

	public ViewFlags Style
	{
		get
		{
			return style;
		}
		// Unlike every other setter, this one does not mark the label dirty.
		set
		{
			style = value;
		}
	}

	public Point3D[] ComputeCorners()
	{
		if (!isDirty)
		{
			return corners;
		}
		double textWidth;
		if (width == 0.0)
		{
			if (measureGraphics == null)
			{
				measureGraphics = Graphics.FromImage(new Bitmap(1, 1));
				measureFont = new Font(Theme.FirstText, 10f, GraphicsUnit.Pixel);
			}
			// Formula: (measured - padding) * Height / 10. For example, a 60-pixel measurement at
			// Height 2 becomes about 12 units, less the scaled padding.
			textWidth = (measureGraphics.MeasureString(Text, measureFont).Width - measureFont.SizeInPoints * PaddingRatio * 2.0) / (10.0 / Height);
		}
		else
		{
			textWidth = width;
		}
		// One vector runs along the text direction with length textWidth. The other is
		// perpendicular to it with length Height.
		Point3D mXYZ = (Point3D)rotation.ToScaledVector(textWidth);
		Point3D mXYZ2 = (Point3D)(rotation + 90.0).ToScaledVector(Height);
		Point3D mXYZ3 = location;
		// Center is checked before Right, and Top before Middle. With neither bit set, the anchor
		// is the left or bottom edge.
		if ((alignment & TextAlignment.Center) != 0)
		{
			mXYZ3 -= mXYZ / 2.0;
		}
		else if ((alignment & TextAlignment.Right) != 0)
		{
			mXYZ3 -= mXYZ;
		}
		if ((alignment & TextAlignment.Top) != 0)
		{
			mXYZ3 -= mXYZ2;
		}
		else if ((alignment & TextAlignment.Middle) != 0)
		{
			mXYZ3 -= mXYZ2 / 2.0;
		}
		// Corner order is 0 start-bottom, 1 end-bottom, 2 end-top, 3 start-top, in the label's own
		// rotated frame.
		corners[0] = mXYZ3;
		corners[1] = mXYZ3 + mXYZ;
		corners[3] = mXYZ3 + mXYZ2;
		corners[2] = corners[3] + mXYZ;
		isDirty = true;
		return corners;
	}

	public override string ToString()
	{
		return Formatter.Format(this);
	}
}

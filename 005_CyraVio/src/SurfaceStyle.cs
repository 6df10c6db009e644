/*
 * Holds fill and line settings, two colors, a scale range split into two doubles, two integers and
 * a fixed-size palette buffer, in a sequential layout. Colors are stored as RgbColor and converted
 * back to Color on each read.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
public partial class SurfaceStyle
{
	/// <summary>
	/// The defaults take a fresh palette from PointCloudApi.GetDefaultColorPalette on each
	/// construction.
	/// </summary>
	public SurfaceStyle()
		: this(
			Weight2.OFF,
			Bool8.OFF,
			Color.Black,
			Edge2.NANAME_HISHOU,
			Range.EmptyRange,
			-1,
			0,
			PointCloudApi.GetDefaultColorPalette(),
			Corner2.OFF,
			Color.Pink)
	{
	}

	public SurfaceStyle(Weight2 s1, Bool8 s2, Color color1, Edge2 form, Range scale, int hieght, int depth, Color[] coms, Corner2 s3, Color color2)
	{
		this.s1 = s1;
		this.s2 = s2;
		this.color1 = new RgbColor(color1);
		this.form = form;
		// The range is split: Min goes to width and Max to depth, while the depth argument goes to
		// depth2.
		this.width = scale.Min;
		this.depth = scale.Max;
		this.height = hieght;
		this.depth2 = depth;
		this.coms = new PaletteBuffer(coms);
		this.s3 = s3;
		this.color2 = new RgbColor(color2);
	}

	public SurfaceStyle(SurfaceStyle vp)
	{
		this.s1 = vp.s1;
		this.s2 = vp.s2;
		this.color1 = vp.color1;
		this.form =vp.form;
		this.width = vp.width;
		this.depth = vp.depth;
		this.height = vp.height;
		this.depth2 = vp.depth2;
		// PaletteBuffer is a struct, so its fixed block is copied along with the other fields.
		this.coms = vp.coms;
		this.s3 = vp.s3;
		this.color2 = vp.color2;
	}

	Weight2 s1;

	Bool8 s2;

	RgbColor color1;

	readonly Edge2 form;

	readonly double width;

	readonly double depth;

	readonly int height;

	readonly int depth2;

	readonly PaletteBuffer coms;

	readonly Corner2 s3;

	RgbColor color2;

	public Weight2 Fill
	{
		get
		{
			return s1; 
		}
		set
		{
			s1 = value; 
		}
	}

	public Bool8 Line
	{
		get
		{
			return s2; 
		}
		set
		{
			s2 = value; 
		}
	}

	public Color FillColor
	{
		get
		{
			return color1.ToColor(); 
		}
		set
		{ 
			color1 = new RgbColor(value);
		}
	}

	public Color[] GetPalette()
	{
		return coms.Colors;
	}

	public Color LineColor
	{
		get
		{
			return color2.ToColor();
		}
		set
		{
			color2 = new RgbColor(value);
		}
	}

	private unsafe partial struct PaletteBuffer
	{
		/// <summary>
		/// An inline 48-byte array keeps the struct at a fixed size inside the sequential layout.
		/// </summary>
		fixed byte block[48];
	}
}

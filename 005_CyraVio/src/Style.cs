/*
 * Holds the drawing attributes of a style: a layer, visibility, colour, line cap, weight, line
 * type, description and an internal index. The first constructor fills in defaults, and the copy
 * constructor copies every field except Index; StyleRegistry compares styles by these same fields
 * apart from Index.
 */
using System;
using System.Drawing;
using CyraVio;

public class Style
{
	private LineStyle2 layer;
	private bool isVisible;
	private Color color;
	private bool isLineTypeByLayer;
	private Rank lineCap;
	private bool isWeightByLayer;
	private float lineWeight;
	private string lineType;
	private string description;
	private int index;

	public Style(LineStyle2 type)
	{
		Layer = type;
		IsVisible = true;
		Color = Color.Black;
		IsLineTypeByLayer = true;
		LineCap = default(Rank);
		IsWeightByLayer = true;
		// -1 is the starting value, outside any list position; LineWeight is not set and starts at
		// 0.
		Index = -1;
		LineType = String.Empty;
		Description = String.Empty;
	}

	public Style(Style pen)
	{
		CopyFrom(pen);
	}

	public LineStyle2 Layer
	{
		get { return layer; }
		set { layer = value; }
	}

	public bool IsVisible
	{
		get { return isVisible; }
		set { isVisible = value; }
	}

	public Color Color
	{
		get { return color; }
		set { color = value; }
	}

	public bool IsLineTypeByLayer
	{
		get { return isLineTypeByLayer; }
		set { isLineTypeByLayer = value; }
	}

	public Rank LineCap
	{
		get { return lineCap; }
		set { lineCap = value; }
	}

	public bool IsWeightByLayer
	{
		get { return isWeightByLayer; }
		set { isWeightByLayer = value; }
	}

	public float LineWeight
	{
		get { return lineWeight; }
		set { lineWeight = value; }
	}

	public string LineType
	{
		get { return lineType; }
		set { lineType = value; }
	}

	public string Description
	{
		get { return description; }
		set { description = value; }
	}

	internal int Index
	{
		get { return index; }
		set { index = value; }
	}

	public override string ToString()
	{
		return Formatter.Format(this);
	}

	/// <summary>
	/// Index is left out, so a Style built from another has Index 0, the int default, not the
	/// source's value.
	/// </summary>
	private void CopyFrom(Style e)
	{
		Layer = e.Layer;
		IsVisible = e.IsVisible;
		Color = e.Color;
		IsLineTypeByLayer = e.IsLineTypeByLayer;
		LineCap = e.LineCap;
		IsWeightByLayer = e.IsWeightByLayer;
		LineWeight = e.LineWeight;
		LineType = e.LineType;
		Description = e.Description;
	}
}

/*
 * Represents one cross-section: origin and target points, numeric parameters, text fields and an
 * ordered list of drawing elements. Point, line and polyline elements carry a Value for each
 * position. ShiftElements adds a constant to those values. ApplyTransform then recomputes each
 * plan X and Y along the origin-to-target direction from Value plus Offset, keeping Z.
 * TransformPoints and CollectBounds feed positions, or value and height pairs, into bounds objects
 * supplied by the caller. Binary load and save go through CrossSectionFile.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CyraVio;

#region --- Path ---

/// <summary>Path</summary>
public class Shape
{
	#region --- Data ---
	/// <summary>
	/// List order is the element order; SortElements reorders it by ElementDistance.
	/// </summary>
	private readonly		List<DrawElement>	elements	=	new List<DrawElement>();
	private					string	title	=	string.Empty;

	private					Point3D	origin;
	private					Point3D	target;
	private					double	angle;
	private					double	scale;

	private					double	thickness;
	private					double	offset;
	private					double	radius;

	private					string	category	=	string.Empty;
	private					string	description	=	string.Empty;
	#endregion

	#region --- Public Properties ---
	// name
	public string	Title
	{	get{ return this.title; }
		set{ this.title	=	value; }
	}
	// base point
	public Point3D	Origin
	{	get{ return this.origin; }
		set{ this.origin	=	value; }
	}
	// 方向基準点
	public Point3D	Target
	{	get{ return this.target; }
		set{ this.target	=	value; }
	}
	// 基準点中心線距離
	public double	Angle
	{	get{ return this.angle; }
		set{ this.angle	=	value; }
	}
	// 基準点標高
	public double	Scale
	{	get{ return this.scale; }
		set{ this.scale	=	value; }
	}


	// 基準点位置
	public double	Thickness
	{	get{ return this.thickness; }
		set{ this.thickness	=	value; }
	}
	// 基準点オフセット
	public double	Offset
	{	get{ return this.offset; }
		set{ this.offset	=	value; }
	}
	// 基準点法線角度
	public double	Radius
	{	get{ return this.radius; }
		set{ this.radius	=	value; }
	}


	public string	Category
	{	get{ return this.category; }
		set{ this.category	=	value; }
	}
	public string	Description
	{	get{ return this.description; }
		set{ this.description	=	value; }
	}
	// Item segments
	public ReadOnlyCollection<DrawElement>	Elements
	{	get { return this.elements.AsReadOnly(); 	}
	}
	#endregion

	#region --- コンストラクタ ---
	/// <summary>コンストラクタ</summary>
	public Shape()
	{}
	/// <summary>コピーコンストラクタ</summary>
	public Shape(Shape source)
	{
		// Only the scalar and text fields are copied; the new shape starts with no elements, which
		// CloneElementsFrom can add.
		this.Title			=	source.Title;
		this.Origin			=	source.Origin;
		this.Target			=	source.Target;
		this.Angle			=	source.Angle;
		this.Scale			=	source.Scale;
		this.Thickness		=	source.Thickness;
		this.Offset			=	source.Offset;
		this.Radius			=	source.Radius;
		this.Category		=	source.Category;
		this.Description	=	source.Description;
	}
	#endregion

	#region --- IO ---
	/// <summary>file read</summary>
	public static Shape	Load(string file)
	{
		// A missing file yields a new empty shape rather than an exception.
		if(!System.IO.File.Exists(file))	return new Shape();

		using (Stream stream = File.OpenRead(file))
		{	using (BinaryReader reader = new BinaryReader(stream, System.Text.Encoding.UTF8, true))
			{	return	Shape.Read(reader);
			}
		}
	}
	/// <summary>file read</summary>
	public static Shape	Read(System.IO.BinaryReader reader)
	{
		return	CrossSectionFile.ReadSection(reader);
	}
	#endregion

	#region --- Item ---
	public void	ClearElements()
	{
		this.elements.Clear();
		return;
	}
	public int	AddElement(DrawElement	item)
	{
		// Returns the index of the added element, which is the count before adding.
		int	iRet	=	this.elements.Count;
		this.elements.Add( item );
		return(iRet);
	}
	public void	AddPoint(in Point3D position,double value,object tag)
	{
		AddElement( new PointElement(in position,value,tag) );
	}
	public void	AddSegment(Point3D start,double startValue,Point3D end,double endValue,object tag)
	{
		AddElement( new LineElement(in start,startValue,in end,endValue,tag) );
	}
	public void	AddGroup(IEnumerable<PolylinePoint> points)
	{
		this.AddElement( new PolylineElement(points) );
	}
	public void	AddText(in Point2D position,string text)
	{
		this.AddElement( new LabelElement(in position,text) );
	}

	// Merge
	public void	CloneElementsFrom(Shape merge)
	{
		// Points and lines are copied through their copy constructors, and polylines point by
		// point through PolylinePoint copies; elements of any other type are not copied.
		foreach (DrawElement item in merge.elements)
		{
			if(item is PointElement n1)				this.AddElement(new PointElement(n1));
			else if(item is LineElement n2)			this.AddElement(new LineElement(n2));
			else if(item is PolylineElement n3)
			{	List<PolylinePoint>	lstSeg	=	new List<PolylinePoint>();
				foreach(PolylinePoint segment in n3.Points)	lstSeg.Add( new PolylinePoint(segment) );
				this.AddGroup( lstSeg );
			}
		}
	}
	public void InsertElement(int index, DrawElement	item)
	{
		this.elements.Insert(index,item);
	}
	public void	RemoveElementAt(int index)
	{
		this.elements.RemoveAt(index);
	}
	public void	RemoveElement(DrawElement	item)
	{
		this.elements.Remove(item);
	}
	public void	SortElements()
	{
		// Ascending by ElementDistance; List.Sort is not stable, so elements with equal distances
		// may swap.
		this.elements.Sort( (a,b)=>a.ElementDistance.CompareTo(b.ElementDistance) );
	}
	#endregion

	#region --- コンバータ ---
	/// <summary>パス左右余裕量を加減算した中心線の作成</summary>
	public void	ShiftElements(double off)
	{
		// Only stored values change, at each point, both line ends and each polyline point;
		// positions move only when ApplyTransform runs. Example: off 0.5 turns a line with values
		// 2 and 3 into 2.5 and 3.5.
		foreach(DrawElement element in this.Elements)
		{
			//	点
			if(element is PointElement n1)	n1.Value += off;
			//	直線
			else if(element is LineElement n2)
			{	n2.StartValue	+=	off;
				n2.EndValue	+=	off;
			}
			//	曲線
			else if(element is PolylineElement n3)
			{	foreach( PolylinePoint segment in n3.Points )
				{	segment.Value	+=	off;
				}
			}
		}
	}

	/// <summary>パス位置を中心線からのオフセットで表す</summary>
	public void	ApplyTransform()
	{
		Point3D	vdir	=	this.Origin;
		Point3D	refPoint	=	this.Target;
		// dx and dy are taken from the Origin to Target direction given by AngleBetween; each plan position
		// is Origin plus that direction times (Value + Offset).
		MAngle	a		=	Point3D.AngleBetween(ref vdir, ref refPoint);
		double	dx		=	a.DeltaX;
		double	dy		=	a.DeltaY;


		// Example: Origin (10, 20), dx 0.6, dy 0.8, Offset 1 and a point with Value 4 give
		// (10+0.6*5, 20+0.8*5) = (13, 24); Z is kept.
		foreach(DrawElement item in this.elements)
		{
			// Null entries, and element types other than points, lines and polylines, keep their
			// positions.
			if(item==null)						continue;
			else if(item is PointElement n1)	n1.Position			=	new Point3D( this.Origin.X+dx*(n1.Value+this.Offset), this.Origin.Y+dy*(n1.Value+this.Offset), n1.Position.Z );
			else if(item is LineElement n2)
			{	n2.StartPoint		=	new Point3D(this.Origin.X+dx*(n2.StartValue+this.Offset), this.Origin.Y+dy*(n2.StartValue+this.Offset), n2.StartPoint.Z);
				n2.EndPoint			=	new Point3D(this.Origin.X+dx*(n2.EndValue+this.Offset), this.Origin.Y+dy*(n2.EndValue+this.Offset), n2.EndPoint.Z);
			}
			else if(item is PolylineElement n3)
			{	foreach( PolylinePoint segment in n3.Points )
				{	segment.Position	=	new Point3D(this.Origin.X+dx*(segment.Value+this.Offset), this.Origin.Y+dy*(segment.Value+this.Offset), segment.Position.Z);
				}
			}
		}
	}

	/// <summary>変換処理</summary>
	public void	TransformPoints(Bounds3D transfer)
	{
		// Every point, line end and polyline point position goes to transfer.IncludePoint in list
		// order; other element types are not passed.
		foreach(DrawElement element in this.Elements)
		{
			//	点
			if(		element is PointElement n1)
			{	Point3D	p	=	n1.Position;
				transfer.IncludePoint(ref p);
			}
			//	直線
			else if(element is LineElement n2)
			{	Point3D	p	=	n2.StartPoint;
				transfer.IncludePoint(ref p);
				p	=	n2.EndPoint;
				transfer.IncludePoint(ref p);
			}
			//	曲線
			else if(element is PolylineElement n3)
			{	foreach( PolylinePoint segment in n3.Points )
				{	Point3D	p	=	segment.Position;
					transfer.IncludePoint(ref p);
				}
			}
		}
	}

	/// <summary>標高取得処理</summary>
	public void	CollectBounds(Bounds2D bounds)
	{
		// Each element's Value is passed as X and its position's Z as Y, so the bounds span value
		// against height over every point, line end and polyline point.
		foreach(DrawElement element in this.Elements)
		{
			//	点
			if(		element is PointElement n1)
			{	bounds.IncludeXY(n1.Value, n1.Position.Z);
			}
			//	直線
			else if(element is LineElement n2)
			{	bounds.IncludeXY(n2.StartValue, n2.StartPoint.Z);
				bounds.IncludeXY(n2.EndValue, n2.EndPoint.Z);
			}
			//	曲線
			else if(element is PolylineElement n3)
			{	foreach( PolylinePoint segment in n3.Points )
				{	bounds.IncludeXY(segment.Value, segment.Position.Z);
				}
			}
		}
	}

	//==========================================================================================
	public double	MeasureLength(double height)
	{
		return	SectionValueFinder.GetValueAt(this, height);
	}
	#endregion
	#region --- IO ---
	/// <summary>file write</summary>
	public void	Save(string file)
	{
		// File.Create replaces an existing file; the writer leaves the stream open, and the outer
		// using closes it.
		using (Stream stream = File.Create(file))
		{	using (BinaryWriter writer = new BinaryWriter(stream, System.Text.Encoding.UTF8, true))
			{	this.Write(writer);
			}
		}
	}
	/// <summary>file write</summary>
	public void	Write(System.IO.BinaryWriter writer)
	{
		CrossSectionFile.WriteSection(writer, this);
	}
	#endregion

	#region --- Text ---
	/// <summary>文字列取得</summary>
	public override string	ToString()
	{
		return	Formatter.Format(this);
	}
	#endregion
}
#endregion

/*
 * Axis-aligned 2D and 3D bounding boxes start inverted, with min at double.MaxValue and max at
 * double.MinValue, so the first included point sets both corners. They then grow by per-axis
 * min/max comparisons. Alongside them are helpers that squeeze text horizontally to fit a
 * rectangle, read and write points as binary doubles or as one invariant-culture number per line,
 * and convert values to invariant-culture strings. A generic named tree keeps a parent link and an
 * ordered child list in each node; navigation walks parent links or recurses over children, and
 * the mutators keep Parent and the parent's list in step.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Linq.Expressions;
using System.Data.OleDb;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using CyraVio;

/// <summary>
/// Mutable box held as two corners; emptiness is marked only by the inverted state that
/// ResetInverted sets.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public class Bounds2D
{
	private Point2D m_min;
	private Point2D m_max;
	
	
	public Bounds2D()
	{
		ResetInverted();
	}
	/// <summary>
	/// Example: points (1,5) and (3,2) give min (1,2) and max (3,5); an empty sequence leaves the
	/// box empty.
	/// </summary>
	public Bounds2D(IEnumerable<Point2D> v)
	{
		ResetInverted();
		foreach(var m in v)
		{
			IncludePoint(in m);
		}
	}
	public Bounds2D(Bounds2D v)
	{
		m_min=v.m_min;
		m_max=v.m_max;
	}
	/// <summary>
	/// Takes the corners through the cast to Point2D.
	/// </summary>
	public Bounds2D(Bounds3D v)
	{
		m_min=(Point2D)v.Min;
		m_max=(Point2D)v.Max;
	}
	public Bounds2D(in Point2D Min,in Point2D Max)
	{
		m_min=Min;
		m_max=Max;
	}
	public Point2D Min
	{
		get
		{
			return m_min;
		}
		set
		{
			m_min=value;
		}
	}
	public Point2D Max
	{
		get
		{
			return m_max;
		}
		set
		{
			m_max=value;
		}
	}
	
	/// <summary>
	/// Only min.X is tested, so a box set through the Min setter or SetDefaultRange reads as
	/// non-empty.
	/// </summary>
	public bool IsEmpty
	{
		get
		{
			return m_min.X==double.MaxValue;
		}
	}
	/// <summary>
	/// Applies Point2D multiplication to both corners and returns a new box; l is left unchanged.
	/// </summary>
	public static Bounds2D operator *(Bounds2D l,Point2D r)
	{
		Point2D min=l.m_min*r;
		Point2D max=l.m_max*r;
		return new Bounds2D(in min,in max);
	}
	public static Bounds2D operator /(Bounds2D l,Point2D r)
	{
		Point2D min=l.m_min/r;
		Point2D max=l.m_max/r;
		return new Bounds2D(in min,in max);
	}
	/// <summary>
	/// With min at the largest and max at the most negative double, the first IncludePoint replaces
	/// both sides of every axis.
	/// </summary>
	public void ResetInverted()
	{
		m_min.X=m_min.Y=double.MaxValue;
		m_max.X=m_max.Y=double.MinValue;
	}
	public void SetDefaultRange()
	{
		m_min.X=m_min.Y=-100;
		m_max.X=m_max.Y=100;
	}
	/// <summary>
	/// The checks are separate ifs, not else-if, so one point on an empty box sets both min and max
	/// of each axis. A NaN coordinate compares false and changes nothing.
	/// </summary>
	public void IncludePoint(in Point2D v)
	{
		if(v.X<m_min.X)
		{
			m_min.X=v.X;
		}
		if(v.X>m_max.X)
		{
			m_max.X=v.X;
		}
		if(v.Y<m_min.Y)
		{
			m_min.Y=v.Y;
		}
		if(v.Y>m_max.Y)
		{
			m_max.Y=v.Y;
		}
	}
	public void IncludeXY(double x,double y)
	{
		if(x<m_min.X)
		{
			m_min.X=x;
		}
		if(x>m_max.X)
		{
			m_max.X=x;
		}
		if(y<m_min.Y)
		{
			m_min.Y=y;
		}
		if(y>m_max.Y)
		{
			m_max.Y=y;
		}
	}
	public void IncludeX(double x)
	{
		if(x<m_min.X)
		{
			m_min.X=x;
		}
		if(x>m_max.X)
		{
			m_max.X=x;
		}
	}
	public void IncludeY(double y)
	{
		if(y<m_min.Y)
		{
			m_min.Y=y;
		}
		if(y>m_max.Y)
		{
			m_max.Y=y;
		}
	}
	/// <summary>
	/// Empty boxes are skipped because their MaxValue/MinValue corners would otherwise stretch this
	/// box across the full double range.
	/// </summary>
	public void IncludeBox(Bounds2D v)
	{
		if(!v.IsEmpty)
		{
			IncludePoint(in v.m_min);
			IncludePoint(in v.m_max);
		}
	}
	/// <summary>
	/// r is the size times percent/200, so each side moves out by half the requested growth. For a
	/// size of 10 and a percent of 10, r is 0.5 and the box grows from 10 to 11. Empty boxes are
	/// left as they are, and this is returned for chaining.
	/// </summary>
	public Bounds2D InflatePercent(double percent)
	{
		if(!IsEmpty)
		{
			var r=(m_max-m_min)*percent/200;
			m_min-=r;
			m_max+=r;
		}
		return this;
	}
	public void Translate(in Point2D v)
	{
		m_min+=v;
		m_max+=v;
	}
	public void Scale(in Point2D v)
	{
		m_min*=v;
		m_max*=v;
	}
	/// <summary>
	/// Edges count as inside; an empty box contains nothing because its min exceeds its max.
	/// </summary>
	public bool ContainsPoint(in Point2D v)
	{
		return
			v.X>=m_min.X&&
		v.Y>=m_min.Y&&
		v.X<=m_max.X&&
		v.Y<=m_max.Y;
	}
	public bool SameAs(Bounds2D v)
	{
		if(v==null)
		{
			return false;
		}
		if(ReferenceEquals(this,v))
		{
			return true;
		}
		if(v.m_max.Equals(m_max)&&
		v.m_min.Equals(m_min))
		{
			return true;
		}
		return false;
	}
	/// <summary>
	/// Requires the exact type Bounds2D, so an instance of a derived type never compares equal.
	/// </summary>
	public override bool Equals(object obj)
	{
		if(obj==null)
		{
			return false;
		}
		if(ReferenceEquals(this,obj))
		{
			return true;
		}
		if(obj.GetType()!=typeof(Bounds2D))
		{
			return false;
		}
		return SameAs((Bounds2D)obj);
	}
	/// <summary>
	/// Equal corners give equal hashes, which keeps the hash consistent with Equals.
	/// </summary>
	public override int GetHashCode()
	{
		return m_max.GetHashCode()^m_min.GetHashCode();
	}
	public override string ToString()
	{
		return Formatter.XML(this);
	}
}


/// <summary>
/// Same inverted-start scheme as Bounds2D, extended with Z.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public class Bounds3D
{
	private Point3D m_min;
	private Point3D m_max;
	
	
	public Bounds3D()
	{
		ResetInverted();
	}
	public Bounds3D(IEnumerable<Point3D> v)
	{
		ResetInverted();
		foreach(var m in v)
		{
			IncludePoint(in m);
		}
	}
	public Bounds3D(Bounds3D v)
	{
		m_min=v.m_min;
		m_max=v.m_max;
	}
	public Bounds3D(Bounds2D v)
	{
		m_min=(Point3D)v.Min;
		m_max=(Point3D)v.Max;
	}
	public Bounds3D(in Point3D Min,in Point3D Max)
	{
		m_min=Min;
		m_max=Max;
	}
	public Point3D Min
	{
		get
		{
			return m_min;
		}
		set
		{
			m_min=value;
		}
	}
	public Point3D Max
	{
		get
		{
			return m_max;
		}
		set
		{
			m_max=value;
		}
	}
	/// <summary>
	/// On an empty box each axis adds double.MaxValue and double.MinValue, which cancel to 0.
	/// </summary>
	public Point3D Center
	{
		get
		{
			return (m_min+m_max)/2;
		}
	}
	/// <summary>
	/// On an empty box this subtracts double.MaxValue from double.MinValue, which overflows to
	/// negative infinity.
	/// </summary>
	public double SizeX
	{
		get
		{
			return m_max.X-m_min.X;
		}
	}
	public double SizeY
	{
		get
		{
			return m_max.Y-m_min.Y;
		}
	}
	
	public bool IsEmpty
	{
		get
		{
			return m_min.X==double.MaxValue;
		}
	}
	public static Bounds3D operator *(Bounds3D l,Point3D r)
	{
		Point3D min=l.m_min*r;
		Point3D max=l.m_max*r;
		return new Bounds3D(in min,in max);
	}
	public static Bounds3D operator /(Bounds3D l,Point3D r)
	{
		Point3D min=l.m_min/r;
		Point3D max=l.m_max/r;
		return new Bounds3D(in min,in max);
	}
	public static explicit operator Bounds3D(Bounds2D v)
	{
		return new Bounds3D(v);
	}
	public static explicit operator Bounds2D(Bounds3D v)
	{
		return new Bounds2D(v);
	}
	public void ResetInverted()
	{
		m_min.X=m_min.Y=m_min.Z=double.MaxValue;
		m_max.X=m_max.Y=m_max.Z=double.MinValue;
	}
	public void SetDefaultRange()
	{
		m_min.X=m_min.Y=m_min.Z=-100;
		m_max.X=m_max.Y=m_max.Z=100;
	}
	/// <summary>
	/// Z is untouched, so a box filled only through this method keeps inverted Z limits while
	/// IsEmpty, which tests X, reports it non-empty.
	/// </summary>
	public void IncludePointXY(in Point2D v)
	{
		if(v.X<m_min.X)
		{
			m_min.X=v.X;
		}
		if(v.X>m_max.X)
		{
			m_max.X=v.X;
		}
		if(v.Y<m_min.Y)
		{
			m_min.Y=v.Y;
		}
		if(v.Y>m_max.Y)
		{
			m_max.Y=v.Y;
		}
	}
	public void IncludePoint(in Point3D v)
	{
		if(v.X<m_min.X)
		{
			m_min.X=v.X;
		}
		if(v.X>m_max.X)
		{
			m_max.X=v.X;
		}
		if(v.Y<m_min.Y)
		{
			m_min.Y=v.Y;
		}
		if(v.Y>m_max.Y)
		{
			m_max.Y=v.Y;
		}
		if(v.Z<m_min.Z)
		{
			m_min.Z=v.Z;
		}
		if(v.Z>m_max.Z)
		{
			m_max.Z=v.Z;
		}
	}
	public void IncludeXYZ(double x,double y,double z)
	{
		if(x<m_min.X)
		{
			m_min.X=x;
		}
		if(x>m_max.X)
		{
			m_max.X=x;
		}
		if(y<m_min.Y)
		{
			m_min.Y=y;
		}
		if(y>m_max.Y)
		{
			m_max.Y=y;
		}
		if(z<m_min.Z)
		{
			m_min.Z=z;
		}
		if(z>m_max.Z)
		{
			m_max.Z=z;
		}
	}
	public void IncludeZ(double z)
	{
		if(z<m_min.Z)
		{
			m_min.Z=z;
		}
		if(z>m_max.Z)
		{
			m_max.Z=z;
		}
	}
	public void IncludePointsXY(IEnumerable<Point2D> v)
	{
		foreach(var m in v)
		{
			IncludePointXY(in m);
		}
	}
	public void IncludePoints(IEnumerable<Point3D> v)
	{
		foreach(var m in v)
		{
			IncludePoint(in m);
		}
	}
	public void IncludeBox(Bounds3D v)
	{
		if(!v.IsEmpty)
		{
			IncludePoint(in v.m_min);
			IncludePoint(in v.m_max);
		}
	}
	public Bounds3D InflatePercent(double percent)
	{
		if(!IsEmpty)
		{
			var r=(m_max-m_min)*percent/200;
			m_min-=r;
			m_max+=r;
		}
		return this;
	}
	/// <summary>
	/// Zeroing r.Z limits the growth to X and Y.
	/// </summary>
	public Bounds3D InflateXY(double percent)
	{
		if(!IsEmpty)
		{
			var r=(m_max-m_min)*percent/200;
			r.Z=0;
			m_min-=r;
			m_max+=r;
		}
		return this;
	}
	public void Translate(in Point3D v)
	{
		m_min+=v;
		m_max+=v;
	}
	public void Scale(in Point3D v)
	{
		m_min*=v;
		m_max*=v;
	}
	/// <summary>
	/// Only X and Y are tested; Z plays no part in the result.
	/// </summary>
	public bool ContainsPoint(Point3D v)
	{
		if(
			v.X>=m_min.X&&
		v.Y>=m_min.Y&&
		v.X<=m_max.X&&
		v.Y<=m_max.Y)
		{
			return true;
		}
		return false;
	}
	public bool SameAs(Bounds3D v)
	{
		if(v==null)
		{
			return false;
		}
		if(ReferenceEquals(this,v))
		{
			return true;
		}
		if(v.m_max.Equals(m_max)&&
		v.m_min.Equals(m_min))
		{
			return true;
		}
		return false;
	}
	public override bool Equals(object obj)
	{
		if(obj==null)
		{
			return false;
		}
		if(ReferenceEquals(this,obj))
		{
			return true;
		}
		if(obj.GetType()!=typeof(Bounds3D))
		{
			return false;
		}
		return SameAs((Bounds3D)obj);
	}
	public override int GetHashCode()
	{
		return m_max.GetHashCode()^m_min.GetHashCode();
	}
	public override string ToString()
	{
		return Formatter.XML(this);
	}
}


/// <summary>
/// Each pass multiplies the world transform's x-scale by 0.9 and divides the rectangle's X and
/// Width by 0.9 (1.1111112), so the rectangle keeps its device position. MeasureString works in
/// world units, so the loop compares the text against the widened width. Example: width 100 and
/// text 130 give widths of 111.1, 123.5 and 137.2, stopping after three squeezes at an x-scale of
/// 0.729. There are at most four passes. ResetTransform then clears the whole transform, including
/// any the caller had set.
/// </summary>
public static class GraphicsTextExtensions
{
	public static void DrawFittedString(this System.Drawing.Graphics me,RectangleF Bounds,string v,Font f,Color c,StringFormat format)
	{
		var s=me.MeasureString(v,f);
		int tries=4;
		while(s.Width>Bounds.Width)
		{
			me.ScaleTransform(0.9f,1);
			Bounds.X*=1.1111112f;
			Bounds.Width*=1.1111112f;
			s=me.MeasureString(v,f);
			if(--tries==0)
			{
				break;
			}
		}
		using(var b=new SolidBrush(c))
		{
			me.DrawString(v,f,b,Bounds,format);
		}
		me.ResetTransform();
	}
}

public static class PointIoExtensions
{
	/// <summary>
	/// Reads X then Y, 16 bytes in all, in the order WritePoint writes them.
	/// </summary>
	public static Point2D ReadPoint(this BinaryReader me)
	{
		return new Point2D((double)me.ReadDouble(),(double)me.ReadDouble());
	}
	public static Point3D ReadPoint3(this BinaryReader me)
	{
		return new Point3D((double)me.ReadDouble(),(double)me.ReadDouble(),(double)me.ReadDouble());
	}


	public static void WritePoint(this BinaryWriter me,in Point2D v)
	{
		me.Write(v.X);
		me.Write(v.Y);
	}
	public static void WritePoint3(this BinaryWriter me,in Point3D v)
	{
		me.Write(v.X);me.Write(v.Y);me.Write(v.Z);
	}
	/// <summary>
	/// Expects one invariant-culture number per line. A null line at the end of the stream makes
	/// double.Parse throw.
	/// </summary>
	public static Point2D ReadPointText(this TextReader me)
	{
		return new Point2D(
			double.Parse(me.ReadLine(),CultureInfo.InvariantCulture),
			double.Parse(me.ReadLine(),CultureInfo.InvariantCulture));
	}

	public static Point3D ReadPoint3Text(this TextReader me)
	{
		return new Point3D(
			double.Parse(me.ReadLine(),CultureInfo.InvariantCulture),
			double.Parse(me.ReadLine(),CultureInfo.InvariantCulture),
			double.Parse(me.ReadLine(),CultureInfo.InvariantCulture));
	}

	public static void WritePointText(this TextWriter me,in Point2D v)
	{
		// These format with the invariant culture, matching the readers above.
		me.WriteLine(v.X.DoubleToString());me.WriteLine(v.Y.DoubleToString());
	}

	public static void WritePoint3Text(this TextWriter me,in Point3D v)
	{
		me.WriteLine(v.X.DoubleToString());me.WriteLine(v.Y.DoubleToString());me.WriteLine(v.Z.DoubleToString());
	}
}
/// <summary>
/// Each conversion uses the invariant culture except DateTimeToString, which uses the current
/// culture. The ordinal methods compare character codes with no culture rules.
/// </summary>
public static class InvariantStringExtensions
{
	public static string ByteToString(this byte me)
	{
		return me.ToString(CultureInfo.InvariantCulture);
	}
	public static string CharToString(this char me)
	{
		return me.ToString(CultureInfo.InvariantCulture);
	}
	public static string BoolToString(this bool me)
	{
		return me.ToString(CultureInfo.InvariantCulture);
	}
	public static string ShortToString(this short me)
	{
		return me.ToString(CultureInfo.InvariantCulture);
	}
	public static string IntToString(this int me)
	{
		return me.ToString(CultureInfo.InvariantCulture);
	}
	public static string LongToString(this long me)
	{
		return me.ToString(CultureInfo.InvariantCulture);
	}
	public static string ULongToString(this ulong me)
	{
		return me.ToString(CultureInfo.InvariantCulture);
	}
	public static string DoubleToString(this double me)
	{
		return me.ToString(CultureInfo.InvariantCulture);
	}
	public static string DoubleToFormattedString(this double me,string v)
	{
		return me.ToString(v,CultureInfo.InvariantCulture);
	}

	public static string DateTimeToString(this DateTime me)
	{
		return me.ToString(CultureInfo.CurrentCulture);
	}

	public static bool StartsWithOrdinal(this string me,string v)
	{
		return me.StartsWith(v,StringComparison.Ordinal);
	}
	
	public static bool EndsWithOrdinal(this string me,string v)
	{
		return me.EndsWith(v,StringComparison.Ordinal);
	}
}
/// <summary>
/// A node is a root when Parent is null. Enumerating a node yields its descendants in pre-order,
/// not the node itself.
/// </summary>
public class TreeNode<T>:IEnumerable<TreeNode<T>>
{
	private string m_key;
	private T m_value;
	private TreeNode<T> m_parent;
	private readonly List<TreeNode<T>> m_childs=new List<TreeNode<T>>();
	public TreeNode(string key)
	{
		Name=key;
		Value=default(T);
	}
	public TreeNode(string key,T value)
	{
		Name=key;
		Value=value;
	}
	public string Name
	{
		get
		{
			return m_key;
		}
		set
		{
			m_key=value;
		}
	}
	public T Value
	{
		get
		{
			return m_value;
		}
		set
		{
			m_value=value;
		}
	}
	public TreeNode<T> Parent
	{
		get
		{
			return m_parent;
		}
		private set
		{
			m_parent=value;
		}
	}
	public ReadOnlyCollection<TreeNode<T>> Children
	{
		get
		{
			return m_childs.AsReadOnly();
		}
	}
	/// <summary>
	/// Builds a new list on each call by recursion, listing each child before its subtree. Example:
	/// A with children B (which has child D) and C yields B, D, C.
	/// </summary>
	public ReadOnlyCollection<TreeNode<T>> Descendants
	{
		get
		{
			var v=new List<TreeNode<T>>();
			foreach(var m in m_childs)
			{
				v.Add(m);
				v.AddRange(m.Descendants);
			}
			return v.AsReadOnly();
		}
	}
	public int ChildCount
	{
		get
		{
			return m_childs.Count;
		}
	}
	/// <summary>
	/// For the example above this gives 3, and SubtreeSize gives 4.
	/// </summary>
	public int DescendantCount
	{
		get
		{
			return ChildCount+m_childs.Sum(v=>v.DescendantCount);
		}
	}
	public int SubtreeSize
	{
		get
		{
			return DescendantCount+1;
		}
	}
	/// <summary>
	/// Counts parent steps up to the root, so a root has depth 0.
	/// </summary>
	public int Depth
	{
		get
		{
			int index=0;
			TreeNode<T> v=this;
			while(!v.IsRoot)
			{
				index++;
				v=v.Parent;
			}
			return index;
		}
	}
	/// <summary>
	/// Names are gathered from this node up to the root, then reversed, and the StringTable
	/// separator is appended after each one. The final Remove drops a single character, which
	/// strips the whole trailing separator only when that separator is one character long.
	/// </summary>
	public string Path
	{
		get
		{
			StringBuilder builder;
			var v=new List<string>();
			v.Add(Name);
			TreeNode<T> p=this;
			while(!p.IsRoot)
			{
				p=p.Parent;
				v.Add(p.Name);
			}
			v.Reverse();
			builder=new StringBuilder();
			v.ForEach(key=>builder.Append(key+StringTable.Get(22670)));
			return builder.ToString().Remove(builder.ToString().Length-1,1);
		}
	}
	public bool HasChildren
	{
		get
		{
			return m_childs.Count>0;
		}
	}
	public bool IsRoot
	{
		get
		{
			return Parent==null;
		}
	}
	/// <summary>
	/// Found by a linear search through the parent's list; a root reports 0.
	/// </summary>
	public int Index
	{
		get
		{
			if(IsRoot)
			{
				return 0;
			}
			return Parent.m_childs.IndexOf(this);
		}
	}
	public TreeNode<T> FirstChild
	{
		get
		{
			if(HasChildren)
			{
				return m_childs[0];
			}
			return null;
		}
	}
	public TreeNode<T> LastChild
	{
		get
		{
			if(HasChildren)
			{
				return m_childs.Last();
			}
			return null;
		}
	}
	/// <summary>
	/// IsFirst, IsLast and the sibling properties all throw on a root, which has no parent list.
	/// </summary>
	public bool IsFirst
	{
		get
		{
			if(IsRoot)
			{
				throw new InvalidOperationException(StringTable.Get(22803));
			}
			return Index==0;
		}
	}
	public bool IsLast
	{
		get
		{
			if(IsRoot)
			{
				throw new InvalidOperationException(StringTable.Get(22761));
			}
			return Index==Parent.ChildCount-1;
		}
	}
	public TreeNode<T> PreviousSibling
	{
		get
		{
			if(IsRoot)
			{
				throw new InvalidOperationException(StringTable.Get(22720));
			}
			return IsFirst?null:Parent.m_childs[Index-1];
		}
	}
	public TreeNode<T> NextSibling
	{
		get
		{
			if(IsRoot)
			{
				throw new InvalidOperationException(StringTable.Get(22691));
			}
			return IsLast?null:Parent.m_childs[Index+1];
		}
	}
	public TreeNode<T> Root
	{
		get
		{
			TreeNode<T> p=this;
			while(p.IsRoot==false)
			{
				p=p.Parent;
			}
			return p;
		}
	}
	/// <summary>
	/// Enumerates a fresh snapshot from Descendants, so changing the tree during iteration does not
	/// disturb the loop.
	/// </summary>
	public IEnumerator<TreeNode<T>> GetEnumerator()
	{
		return Descendants.GetEnumerator();
	}
	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		return Descendants.GetEnumerator();
	}
	/// <summary>
	/// v is not removed from any previous parent's list; MoveTo calls Detach first for that reason.
	/// </summary>
	public void AddChild(TreeNode<T> v)
	{
		v.Parent=this;
		m_childs.Add(v);
	}
	public void AddChildren(ReadOnlyCollection<TreeNode<T>> v)
	{
		foreach(var m in v)
		{
			AddChild(m);
		}
	}
	public void PrependChild(TreeNode<T> v)
	{
		if(HasChildren)
		{
			v.Parent=this;
			m_childs.Insert(0,v);
		}
		else
		{
			AddChild(v);
		}
	}
	public void InsertAfter(TreeNode<T> v)
	{
		if(IsLast)
		{
			Parent.AddChild(v);
		}
		else
		{
			v.Parent=Parent;
			Parent.m_childs.Insert(Index+1,v);
		}
	}
	/// <summary>
	/// On a root, Parent is null and the call fails with NullReferenceException.
	/// </summary>
	public void InsertBefore(TreeNode<T> v)
	{
		v.Parent=Parent;
		Parent.m_childs.Insert(Index,v);
	}
	/// <summary>
	/// Searches only the descendants and uses the default reference equality, so a node does not
	/// contain itself.
	/// </summary>
	public bool Contains(TreeNode<T> v)
	{
		return Enumerable.Contains(this,v);
	}
	/// <summary>
	/// Throws for a root, because Detach runs first.
	/// </summary>
	public void MoveTo(TreeNode<T> v)
	{
		TreeNode<T> p=this;
		Detach();
		v.AddChild(p);
	}
	public void Detach()
	{
		if(IsRoot)
		{
			throw new InvalidOperationException(StringTable.Get(22714));
		}
		Parent.RemoveChild(this);
	}
	/// <summary>
	/// Iterates over a copy, since RemoveChild changes m_childs during the loop.
	/// </summary>
	public void ClearChildren()
	{
		if(HasChildren)
		{
			new List<TreeNode<T>>(m_childs).ForEach(RemoveChild);
		}
	}
	/// <summary>
	/// Nodes that are not children are ignored. A removed node gets a null Parent and becomes the
	/// root of its own subtree.
	/// </summary>
	public void RemoveChild(TreeNode<T> v)
	{
		if(m_childs.Contains(v))
		{
			m_childs.Remove(v);
			v.Parent=null;
		}
	}
	/// <summary>
	/// Returns the first child whose name matches by ordinal string equality, or null if none does.
	/// </summary>
	public TreeNode<T> FindChildByName(string key)
	{
		return m_childs.Find(v=>v.Name==key);
	}
	public override string ToString()
	{
		return m_key;
	}
}

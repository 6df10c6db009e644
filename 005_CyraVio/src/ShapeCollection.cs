/*
 * Keeps a named, ordered list of entities, which may be style-and-geometry entries or placements,
 * and every Add method appends and returns the position the new item took. The AddPoint, AddLine,
 * AddCurve, AddCircle, AddArc and AddText overloads only build a geometry and hand it with its
 * style to AddFigure. Positions are plain list indexes, so a removal or insertion shifts the
 * positions of later items that callers may have kept. The per-position setters accept only
 * style-and-geometry entries and throw ArgumentException for anything else.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CyraVio;

public class ShapeCollection
{
	private string name;
	private int mLayerNo;
	private List<Entity> geo = new List<Entity>();

	public ShapeCollection()
	{
		Name = String.Empty;
		// -1 is the starting value, lying outside any valid list position.
		SelectedIndex = -1;
	}

	public ShapeCollection(string name)
	{
		Name = name;
		SelectedIndex = -1;
	}

	public ShapeCollection(ShapeCollection group)
	{
		CopyFrom(group);
	}

	public string Name
	{
		get { return name; }
		set { name = value; }
	}

	/// <summary>
	/// A read-only wrapper over the live list: later adds and removals show through it, but callers
	/// cannot change the list with it.
	/// </summary>
	public ReadOnlyCollection<Entity> Shapes => geo.AsReadOnly();

	internal int SelectedIndex
	{
		get { return mLayerNo; }
		set { mLayerNo = value; }
	}

	/// <summary>
	/// Static, so it works on any entry, in this collection or not; the entry's Key holds the style
	/// and its Value the geometry.
	/// </summary>
	public static void SetStyle(Entity geo, Style pen)
	{
	    var entry = geo as GeometryEntry;
		if (!(geo is GeometryEntry))
			throw new ArgumentException(StringTable.GetString(19134));
		entry.Key = pen;
	}

	public static void SetGeometry(Entity geo, Geometry brush)
	{
	    var entry = geo as GeometryEntry;
		if (!(geo is GeometryEntry))
			throw new ArgumentException(StringTable.GetString(19134));
		entry.Value = brush;
	}

	/// <summary>
	/// The list itself is assigned, not copied, so afterwards both collections hold one list and an
	/// add or remove through either shows in both.
	/// </summary>
	public void CopyFrom(ShapeCollection src)
	{
		Name = src.name;
		SelectedIndex = src.SelectedIndex;
		geo = src.geo;
	}

	public int Add(GeometryEntry pl)
	{
		// The count is read before adding, so it equals the new item's position: with 3 items the
		// new one goes to index 3 and 3 is returned.
		int index = geo.Count;
		geo.Add(pl);
		return index;
	}

	public int AddFigure(Style pen, Geometry brush)
	{
		int index = geo.Count;
		geo.Add(new GeometryEntry(pen, brush));
		return index;
	}

	public int AddPlacement(Placement da)
	{
		int index = geo.Count;
		geo.Add(da);
		return index;
	}

	public int AddEntity(Entity g)
	{
		int index = geo.Count;
		geo.Add(g);
		return index;
	}

	public void RemoveAt(int pos)
	{
		geo.RemoveAt(pos);
	}

	public void Remove(Entity g)
	{
		// Removes only the first match and does nothing when the entity is absent.
		geo.Remove(g);
	}

	public void RemoveWhere(Predicate<Entity> func)
	{
		// Removes every entity the predicate accepts; the remaining items keep their order but
		// move down to close the gaps.
		geo.RemoveAll(func);
	}

	public void RemoveSelected()
	{
		// Every entity whose IsSelected flag is set is dropped, whatever its kind.
		geo.RemoveAll(delegate(Entity g) { return g.IsSelected; });
	}

	public void RemoveLast()
	{
		// On an empty list the index is -1, so List.RemoveAt throws ArgumentOutOfRangeException.
		geo.RemoveAt(geo.Count - 1);
	}

	public void Clear()
	{
		geo.Clear();
	}

	public void InsertAt(int pos, Entity geo)
	{
		// Items at pos and after move up by one; pos equal to the count appends at the end.
		this.geo.Insert(pos, geo);
	}

	public void SetStyleAt(int pos, Style pen)
	{
		// as yields null for any entity that is not a GeometryEntry, such as a Placement, which
		// becomes an ArgumentException; a pos outside the list throws from the indexer first.
		var pl = geo[pos] as GeometryEntry;
		if (pl == null)
			throw new ArgumentException(StringTable.GetString(19134));
		pl.Key = pen;
	}

	public void SetGeometryAt(int pos, Geometry brush)
	{
		var pl = geo[pos] as GeometryEntry;
		if (pl == null)
			throw new ArgumentException(StringTable.GetString(19134));
		pl.Value = brush;
	}

	/// <summary>
	/// Copies the given placement's values into the object already stored at pos, so the list keeps
	/// its own instance and the argument itself is not stored.
	/// </summary>
	public void SetPlacementAt(int pos, Placement da)
	{
		(geo[pos] as Placement).CopyFrom(da);
	}

	public int AddPoint(Style pen, double x, double y, ShapeKind arrow, double arrowWidth = 1.0, double arrowLen = 0.0)
	{
		// Wraps a PointMarker at (x, y) in a new entry through AddFigure and returns its position.
		return AddFigure(pen, new PointMarker(x, y, arrow, arrowWidth, arrowLen));
	}

	public int AddPoint(Style pen, double x, double y, double z, ShapeKind arrow, double arrowWidth = 1.0, double arrowLen = 0.0)
	{
		return AddFigure(pen, new PointMarker(x, y, z, arrow, arrowWidth, arrowLen));
	}

	public int AddPoint(Style pen, in Point2D start, ShapeKind arrow, double arrowWidth = 1.0, double arrowLen = 0.0)
	{
		return AddFigure(pen, new PointMarker(start, arrow, arrowWidth, arrowLen));
	}

	public int AddPoint(Style pen, in Point3D start, ShapeKind arrow, double arrowWidth = 1.0, double arrowLen = 0.0)
	{
		return AddFigure(pen, new PointMarker(start, arrow, arrowWidth, arrowLen));
	}

	public int AddLine(Style pen, double x1, double y1, double x2, double y2)
	{
		return AddFigure(pen, new LineShape(x1, y1, x2, y2));
	}

	public int AddLine(Style pen, double x1, double y1, double z1, double x2, double y2, double z2)
	{
		return AddFigure(pen, new LineShape(x1, y1, z1, x2, y2, z2));
	}

	public int AddLine(Style pen, in Point2D start, in Point2D end)
	{
		return AddFigure(pen, new LineShape(start, end));
	}

	public int AddLine(Style pen, in Point3D start, in Point3D end)
	{
		return AddFigure(pen, new LineShape(start, end));
	}

	public int AddLine(Style pen, Box3D lin)
	{
		return AddFigure(pen, new LineShape(lin));
	}

	/// <summary>
	/// The given list is passed straight to AddFigure as the geometry; no new shape is built.
	/// </summary>
	public int AddSpline(Style pen, PointList pl)
	{
		return AddFigure(pen, pl);
	}

	public int AddCurve(Style pen, double x0, double y0, double x1, double y1, double x2, double y2)
	{
		return AddFigure(pen, new Triangle2(x0, y0, x1, y1, x2, y2));
	}

	public int AddCurve(Style pen, double x0, double y0, double z0, double x1, double y1, double z1, double x2, double y2, double z2)
	{
		return AddFigure(pen, new Triangle2(x0, y0, z0, x1, y1, z1, x2, y2, z2));
	}

	public int AddCurve(Style pen, in Point2D p0, in Point2D p1, in Point2D p2)
	{
		return AddFigure(pen, new Triangle2(p0, p1, p2));
	}

	public int AddCurve(Style pen, in Point3D p0, in Point3D p1, in Point3D p2)
	{
		return AddFigure(pen, new Triangle2(p0, p1, p2));
	}

	public int AddHatch(Style pen, Polyline trg)
	{
		return AddFigure(pen, trg);
	}

	public int AddCircle(Style pen, double x, double y, double radius)
	{
		// A circle is stored as an Arc running from 0 to 360 degrees.
		return AddFigure(pen, new Arc(x, y, radius, 0.0, 360.0));
	}

	public int AddCircle(Style pen, double x, double y, double z, double radius)
	{
		return AddFigure(pen, new Arc(x, y, z, radius, 0.0, 360.0));
	}

	public int AddCircle(Style pen, in Point2D o, double radius)
	{
		return AddFigure(pen, new Arc(o, radius, 0.0, 360.0));
	}

	public int AddCircle(Style pen, in Point3D o, double radius)
	{
		return AddFigure(pen, new Arc(o, radius, 0.0, 360.0));
	}

	public int AddCircle(Style pen, double x, double y, double radius, double start, double end)
	{
		return AddFigure(pen, new Arc(x, y, radius, start, end));
	}

	public int AddCircle(Style pen, double x, double y, double z, double radius, double start, double end)
	{
		return AddFigure(pen, new Arc(x, y, z, radius, start, end));
	}

	public int AddCircle(Style pen, in Point2D o, double radius, double start, double end)
	{
		return AddFigure(pen, new Arc(o, radius, start, end));
	}

	public int AddCircle(Style pen, in Point3D o, double radius, double start, double end)
	{
		return AddFigure(pen, new Arc(o, radius, start, end));
	}

	public int AddArc(Style pen, double x, double y, double radiusX, double radiusY, double rotation)
	{
		// Uses the 3D Arc2 constructor with z 0 and a span of 0 to 360, so the stored arc is a
		// whole ellipse turned by rotation.
		return AddFigure(pen, new Arc2(x, y, 0.0, radiusX, radiusY, 0.0, 360.0, rotation));
	}

	public int AddArc(Style pen, double x, double y, double z, double radiusX, double radiusY, double rotation)
	{
		return AddFigure(pen, new Arc2(x, y, z, radiusX, radiusY, 0.0, 360.0, rotation));
	}

	public int AddArc(Style pen, in Point2D o, double radiusX, double radiusY, double rotation)
	{
		return AddFigure(pen, new Arc2(o, radiusX, radiusY, 0.0, 360.0, rotation));
	}

	public int AddArc(Style pen, in Point3D o, double radiusX, double radiusY, double rotation)
	{
		return AddFigure(pen, new Arc2(o, radiusX, radiusY, 0.0, 360.0, rotation));
	}

	public int AddArc(Style pen, double x, double y, double radiusX, double radiusY, double start, double end, double rotation)
	{
		// Start and end go through Arc2's setters, so each must lie between 0 and 360 or the
		// constructor throws.
		return AddFigure(pen, new Arc2(x, y, radiusX, radiusY, start, end, rotation));
	}

	public int AddArc(Style pen, double x, double y, double z, double radiusX, double radiusY, double start, double end, double rotation)
	{
		return AddFigure(pen, new Arc2(x, y, z, radiusX, radiusY, start, end, rotation));
	}

	public int AddArc(Style pen, in Point2D o, double radiusX, double radiusY, double start, double end, double rotation)
	{
		return AddFigure(pen, new Arc2(o, radiusX, radiusY, start, end, rotation));
	}

	public int AddArc(Style pen, in Point3D o, double radiusX, double radiusY, double start, double end, double rotation)
	{
		return AddFigure(pen, new Arc2(o, radiusX, radiusY, start, end, rotation));
	}

	public int AddText(Style pen, double x, double y, double z, string text, double height, double width, TextAlignment vAlign = TextAlignment.BottomRight, double rotation = 0.0, double fromLeft = 1.0, ViewFlags mask = null)
	{
		// By default the text aligns bottom right, is not rotated, uses fromLeft 1 and passes a
		// null mask.
		return AddFigure(pen, new TextShape(x, y, z, text, height, width, vAlign, rotation, fromLeft, mask));
	}

	public int AddText(Style pen, double x, double y, string text, double height, double width, TextAlignment vAlign = TextAlignment.BottomRight, double rotation = 0.0, double fromLeft = 1.0, ViewFlags mask = null)
	{
		return AddFigure(pen, new TextShape(x, y, text, height, width, vAlign, rotation, fromLeft, mask));
	}

	public int AddText(Style pen, in Point2D p, string text, double height, double width, TextAlignment vAlign = TextAlignment.BottomRight, double rotation = 0.0, double fromLeft = 1.0, ViewFlags mask = null)
	{
		return AddFigure(pen, new TextShape(p, text, height, width, vAlign, rotation, fromLeft, mask));
	}

	public int AddText(Style pen, in Point3D p, string text, double height, double width, TextAlignment vAlign = TextAlignment.BottomRight, double rotation = 0.0, double fromLeft = 1.0, ViewFlags mask = null)
	{
		return AddFigure(pen, new TextShape(p, text, height, width, vAlign, rotation, fromLeft, mask));
	}

	/// <summary>
	/// Adds the given text shape as the entry's geometry without building a new one.
	/// </summary>
	public int AddText(Style pen, TextShape txt)
	{
		return AddFigure(pen, txt);
	}

	public override string ToString()
	{
		return Formatter.Format(this);
	}
}

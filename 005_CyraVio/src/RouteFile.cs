/*
 * Imports and exports a comma-separated text route format for a Document. Load makes three passes
 * over the whole text, in this order. Coordinate lines build an id-to-Point3D map. A section of
 * type 1 turns point references into NamedPoint labels. A section of type 3 attaches spiral and
 * radius values to those labels in order, which is why the labels must be read first. Save builds
 * the text in a StringBuilder: numbered coordinate lines for labels and then for arc-derived
 * points, a point list, and two alignment sections, all sharing one id-to-name map.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using CyraVio;

internal static class RouteFile
{
	/// <summary>
	/// Holds the coordinate map and one parsed id, so that IsKnownPoint can pass Matches to Any.
	/// Each call looks the id up again and compares it with a label's position through
	/// Point3D.IsSamePoint. An id that is absent from the map throws KeyNotFoundException.
	/// </summary>
	private sealed class PointFilter
	{
		public Dictionary<int, Point3D> Points;
		public int PointId;
		internal bool Matches(NamedPoint point)
		{
			Point3D position = point.Position;
			Point3D target = this.Points[this.PointId];
			return Point3D.IsSamePoint(ref position, ref target);
		}
	}
	internal static Document Load(string path)
	{
		Document document = new Document();
		string text = File.ReadAllText(path, Encoding.GetEncoding(StringTable.jau(21166)));
		Dictionary<int, Point3D> coordinates = new Dictionary<int, Point3D>();
		// Each pass opens its own StringReader over the same text.
		RouteFile.ReadCoordinates(text, coordinates);
		RouteFile.ReadPoints(text, document.Labels, coordinates);
		RouteFile.ReadCurveData(text, document.Labels, coordinates);
		return document;
	}
	private static void ReadCoordinates(string text, Dictionary<int, Point3D> coordinates)
	{
		using (StringReader stringReader = new StringReader(text))
		{
			while (stringReader.Peek() > -1)
			{
				string line = stringReader.ReadLine();
				// Coordinates are gathered only before the first line with this prefix. Save
				// writes that line after all its coordinate lines.
				if (line.StartsWith(StringTable.jau(21172)))
				{
					break;
				}
				if (line.StartsWith(StringTable.jau(21183)))
				{
					string[] fields = line.Split(new char[]
					{
						','
					});
					int key;
					double first;
					double second;
					double height = 0.0;
					// A line is kept only if it has more than five fields, an int id in field 1
					// and numbers in fields 3 and 4. An empty field 5 gives height 0, while an
					// unparseable field 5 drops the line. Parsing follows the current culture.
					if (fields.Length > 5 && int.TryParse(fields[1], out key) && double.TryParse(fields[3], out first) && double.TryParse(fields[4], out second) && (string.IsNullOrEmpty(fields[5]) || double.TryParse(fields[5], out height)))
					{
						// Field 4 is passed first and field 3 second. Save likewise writes Y
						// before X. A repeated id overwrites the earlier point.
						coordinates[key] = new Point3D(second, first, height);
					}
				}
			}
		}
	}
	private static void ReadPoints(string text, List<NamedPoint> points, Dictionary<int, Point3D> coordinates)
	{
		using (StringReader stringReader = new StringReader(text))
		{
			bool inSection = false;
			while (stringReader.Peek() > -1)
			{
				string line = stringReader.ReadLine();
				string[] fields = line.Split(new char[]
				{
					','
				});
				int sectionType;
				// The section opens on a header line whose field 4 parses as 1 and ends at the
				// terminator line. Point references inside it become labels in file order.
				if (line.StartsWith(StringTable.jau(21122)) && fields.Length > 4 && int.TryParse(fields[4], out sectionType) && sectionType == 1)
				{
					inSection = true;
				}
				else if (inSection)
				{
					if (line.StartsWith(StringTable.jau(21125)))
					{
						break;
					}
					if (line.StartsWith(StringTable.jau(21128)) && fields.Length > 2)
					{
						int key;
						if (int.TryParse(fields[1], out key))
						{
							// An id with no coordinate line throws KeyNotFoundException. The three
							// curve values start at 0 and are filled later by ReadCurveData.
							Point3D position = coordinates[key];
							points.Add(new NamedPoint(fields[2].Trim(), ref position, 0.0, 0.0, 0.0));
						}
					}
				}
			}
		}
	}
	private static void ReadCurveData(string text, List<NamedPoint> points, Dictionary<int, Point3D> coordinates)
	{
		using (StringReader stringReader = new StringReader(text))
		{
			bool inSection = false;
			// pointIndex trails the labels: each flush stores the pending values at pointIndex and
			// then advances, so starting at -1 makes the first flush a no-op. lastKind is 0 after
			// a point or an unparsed spiral, 1 after a radius, and 2 or 3 after a spiral. Example:
			// point, radius 50, point. The first point moves the index to 0. The radius stores
			// zeros at entry 0 and moves to 1. The second point stores SecondValue 50 at entry 1.
			int pointIndex = -1;
			int lastKind = 0;
			double[] values = new double[3];
			while (stringReader.Peek() > -1)
			{
				string line = stringReader.ReadLine();
				string[] fields = line.Split(new char[]
				{
					','
				});
				int sectionType;
				if (line.StartsWith(StringTable.jau(21122)) && fields.Length > 4 && int.TryParse(fields[4], out sectionType) && sectionType == 3)
				{
					inSection = true;
				}
				else if (inSection)
				{
					if (line.StartsWith(StringTable.jau(21125)))
					{
						break;
					}
					if (line.StartsWith(StringTable.jau(21128)))
					{
						// Only references whose coordinates match an existing label count; any
						// other reference leaves the index and the pending values unchanged.
						if (RouteFile.IsKnownPoint(fields, points, coordinates))
						{
							RouteFile.ApplyCurveValues(points, pointIndex, values);
							pointIndex++;
							lastKind = 0;
						}
					}
					else if (line.StartsWith(StringTable.jau(21139)))
					{
						// A radius that directly follows a kind-2 spiral joins that spiral's group
						// instead of flushing, so a spiral, radius, spiral run lands on one label.
						if (lastKind != 2)
						{
							RouteFile.ApplyCurveValues(points, pointIndex, values);
							pointIndex++;
						}
						values[1] = RouteFile.ParseRadius(fields);
						lastKind = 1;
					}
					else if (line.StartsWith(StringTable.jau(21142)))
					{
						double value;
						int kind = RouteFile.ParseSpiral(fields, out value);
						// Kind 2 always starts a new group and fills FirstValue. Kinds 3 and 0
						// fill ThirdValue and start a new group only when they do not follow a
						// radius or a kind-2 spiral.
						if (kind == 2)
						{
							RouteFile.ApplyCurveValues(points, pointIndex, values);
							pointIndex++;
							values[0] = value;
						}
						else
						{
							if (lastKind != 1 && lastKind != 2)
							{
								RouteFile.ApplyCurveValues(points, pointIndex, values);
								pointIndex++;
							}
							values[2] = value;
						}
						lastKind = kind;
					}
				}
			}
		}
	}
	/// <summary>
	/// Copies the three pending values into FirstValue, SecondValue and ThirdValue at index and
	/// then zeroes the buffer. An index below 0 or past the end returns early, so those values stay
	/// pending and are carried into the next flush.
	/// </summary>
	private static void ApplyCurveValues(IList<NamedPoint> points, int index, double[] values)
	{
		if (index < 0)
		{
			return;
		}
		if (index >= points.Count)
		{
			return;
		}
		NamedPoint point = points[index];
		double first = values[0];
		point.FirstValue = first;
		points[index].SecondValue = values[1];
		points[index].ThirdValue = values[2];
		values[2] = (values[1] = (values[0] = 0.0));
	}
	/// <summary>
	/// Returns false when field 1 is missing or is not an int; otherwise returns true if any label
	/// shares that id's position.
	/// </summary>
	private static bool IsKnownPoint(string[] fields, IEnumerable<NamedPoint> points, Dictionary<int, Point3D> coordinates)
	{
		RouteFile.PointFilter filter = new RouteFile.PointFilter();
		filter.Points = coordinates;
		if (fields.Length < 2)
		{
			return false;
		}
		if (!int.TryParse(fields[1], out filter.PointId))
		{
			return false;
		}
		return points.Any(filter.Matches);
	}
	/// <summary>
	/// Returns the radius from field 2, or 0 when the field is absent or unparseable. Taking the
	/// absolute value drops the sign that Save writes for right turns.
	/// </summary>
	private static double ParseRadius(string[] fields)
	{
		if (fields.Length < 3)
		{
			return 0.0;
		}
		double radius;
		if (!double.TryParse(fields[2], out radius))
		{
			return 0.0;
		}
		return Math.Abs(radius);
	}
	/// <summary>
	/// Reads a length from field 1 and classifies the line by field 2: 3 if it is nonzero, 2 if
	/// GeometryMath.IsZero holds, and 0 if there are fewer than four fields or either parse fails.
	/// When only field 2 fails, length keeps the value parsed from field 1.
	/// </summary>
	private static int ParseSpiral(string[] fields, out double length)
	{
		length = 0.0;
		if (fields.Length < 4)
		{
			return 0;
		}
		if (!double.TryParse(fields[1], out length))
		{
			return 0;
		}
		double x;
		if (!double.TryParse(fields[2], out x))
		{
			return 0;
		}
		if (!GeometryMath.IsZero(x))
		{
			return 3;
		}
		return 2;
	}
	internal static void Save(string path, Document document)
	{
		StringBuilder stringBuilder = new StringBuilder();
		Dictionary<int, string> names = new Dictionary<int, string>();
		Document target;
		// With no arcs, a fresh Document copies the labels and a copy of the settings with
		// ShowGrid set, and then runs ClearDerived and ClearLinks. target is passed only to
		// WriteArcPoints; every other section reads from document.
		if (document.Arcs.Count == 0)
		{
			target = new Document();
			target.Labels.AddRange(document.Labels);
			target.Settings = new DrawSettings(document.Settings);
			target.Settings.ShowGrid = true;
			target.ClearDerived();
			target.ClearLinks();
		}
		else
		{
			target = document;
		}
		stringBuilder.AppendLine(StringTable.jau(21145));
		stringBuilder.AppendLine();
		stringBuilder.AppendLine(StringTable.jau(21093));
		// Label ids 1..Labels.Count are registered first, and arc points continue the numbering
		// after them. WritePointReference throws KeyNotFoundException for any id that is not in
		// names.
		RouteFile.WritePoints(stringBuilder, document.Labels, names);
		RouteFile.WriteArcPoints(stringBuilder, target, names);
		stringBuilder.AppendLine(StringTable.jau(21172));
		RouteFile.WritePointList(stringBuilder, document.Labels.Count, names);
		// Both alignment variants restart their arc-point counter at Labels.Count + 1, so both
		// reference the same arc-point ids.
		RouteFile.WriteAlignment(stringBuilder, document.Labels, document.Settings, 2, names);
		RouteFile.WriteAlignment(stringBuilder, document.Labels, document.Settings, 3, names);
		// WriteAllText without an encoding argument writes UTF-8.
		File.WriteAllText(path, stringBuilder.ToString());
	}
	private static void WritePoints(StringBuilder builder, IEnumerable<NamedPoint> points, Dictionary<int, string> names)
	{
		int num = 1;
		foreach (NamedPoint current in points)
		{
			RouteFile.WriteCoordinateLine(builder, num, current.Label, current.Y, current.X);
			names[num] = current.Label;
			num++;
		}
	}
	private static void WriteArcPoints(StringBuilder builder, Document document, Dictionary<int, string> names)
	{
		int num = document.Labels.Count + 1;
		foreach (ChannelInfo current in document.Arcs)
		{
			// Node channels are skipped and take no id. Each other channel gets the next id,
			// placed at the point that LocatePointSimple returns for its Value.
			if (current.Unit != MarkerKind.Node)
			{
				Point2D location = document.LocatePointSimple(current.Value);
				RouteFile.WriteCoordinateLine(builder, num, current.Name, location.Y, location.X);
				names[num] = current.Name;
				num++;
			}
		}
	}
	/// <summary>
	/// Writes an id, a name and two numbers rounded to three decimals. Both callers pass Y before
	/// X.
	/// </summary>
	private static void WriteCoordinateLine(StringBuilder builder, int index, string name, double first, double second)
	{
		builder.Append(StringTable.jau(21183));
		builder.Append(index);
		builder.Append(StringTable.jau(22792));
		builder.Append(name);
		builder.Append(StringTable.jau(22792));
		builder.Append(GeometryMath.FormatDecimals(first, 3));
		builder.Append(StringTable.jau(22792));
		builder.Append(GeometryMath.FormatDecimals(second, 3));
		builder.AppendLine(StringTable.jau(21096));
	}
	private static void WritePointList(StringBuilder builder, int count, Dictionary<int, string> names)
	{
		builder.AppendLine();
		builder.AppendLine(StringTable.jau(21104));
		// Only ids 1..count are referenced, which are the label points and not the arc points.
		for (int j = 1; j <= count; j++)
		{
			RouteFile.WritePointReference(builder, j, names);
		}
		builder.AppendLine(StringTable.jau(21125));
	}
	private static void WriteAlignment(StringBuilder builder, IList<NamedPoint> points, DrawSettings settings, int variant, Dictionary<int, string> names)
	{
		// j walks the arc-point ids upward from Labels.Count + 1, taking one id for each curve
		// start or end reference written.
		int j = points.Count + 1;
		builder.AppendLine();
		// Variant 2 selects one section header and any other value selects the other. Only variant
		// 3 adds the two extra lines after each curve element.
		if (variant == 2)
		{
			builder.AppendLine(StringTable.jau(21058));
		}
		else
		{
			builder.AppendLine(StringTable.jau(21073));
		}
		builder.Append(StringTable.jau(21024));
		builder.Append(GeometryMath.FormatDecimals(settings.Margin, 3));
		builder.AppendLine(StringTable.jau(22792));
		RouteFile.WritePointReference(builder, 1, names);
		// Every vertex after the first is written either as a reference or as a curve. A vertex at
		// the same position as the previous one is skipped entirely.
		for (int k = 1; k < points.Count; k++)
		{
			if (!(points[k - 1].Position == points[k].Position))
			{
				bool flag = k == points.Count - 1;
				CurveKind curveKind = CurveGeometry.ClassifyCurve(points[k].FirstValue, points[k].SecondValue, points[k].ThirdValue);
				Point3D from = points[k - 1].Position;
				Point3D to = points[k].Position;
				// This is the incoming bearing from k-1 to k. The outgoing bearing uses k to k+1,
				// or repeats the incoming bearing at the last point.
				MAngle mAngle = Point3D.AngleBetween(ref from, ref to).Normalize();
				MAngle mAngle2;
				if (!flag)
				{
					from = points[k].Position;
					to = points[k + 1].Position;
					mAngle2 = Point3D.AngleBetween(ref from, ref to).Normalize();
				}
				else
				{
					mAngle2 = mAngle;
				}
				// No curve is fitted at the last point, before a coinciding next point, or where
				// the route runs straight on or reverses (a directed difference of exactly 180).
				// Example: bearings 90 and 90 give Invalid, while 90 and 135 keep the classified
				// kind.
				if (flag || points[k + 1].Position == points[k].Position)
				{
					curveKind = CurveKind.Invalid;
				}
				else if (mAngle == mAngle2 || MAngle.DirectedDifference(ref mAngle, ref mAngle2).Degree == 180.0)
				{
					curveKind = CurveKind.Invalid;
				}
				switch (curveKind)
				{
				case CurveKind.Invalid:
					// Label k sits at list index k, so its id is k + 1.
					RouteFile.WritePointReference(builder, k + 1, names);
					break;
				case CurveKind.Corner:
				{
					// A corner uses the two neighbours and SecondValue, the radius that
					// ReadCurveData stored. If ComputeTransitionPoints fails, nothing at all is
					// written for this vertex.
					LayerInfo transition = new LayerInfo
					{
						StartPoint = (Point2D)points[k - 1].Position,
						EndPoint = (Point2D)points[k].Position,
						ControlPoint = (Point2D)points[k + 1].Position,
						Weight = points[k].SecondValue
					};
					if (CurveGeometry.ComputeTransitionPoints(ref transition))
					{
						RouteFile.WritePointReference(builder, j++, names);
						builder.Append(StringTable.jau(21035));
						// Right turns are written with a negated radius, so 50 becomes -50.000.
						builder.Append(GeometryMath.FormatDecimals((transition.Style == TurnDirection.Right) ? (-points[k].SecondValue) : points[k].SecondValue, 3));
						builder.AppendLine(StringTable.jau(22792));
						if (variant == 3)
						{
							builder.AppendLine(StringTable.jau(21036));
							builder.AppendLine(StringTable.jau(21047));
						}
						RouteFile.WritePointReference(builder, j++, names);
					}
					break;
				}
				case CurveKind.LaneChange:
				case CurveKind.Switching:
				{
					// The compound curve takes the entry length from FirstValue, the radius from
					// SecondValue and the exit length from ThirdValue. After the start reference,
					// each part is written only when its computed value (Header.Value3,
					// Detail.ArcLength or Footer.Value3) is positive, and each part is followed by
					// the reference for its end id.
					ShapeRecord compound = new ShapeRecord
					{
						Anchor = (Point2D)points[k - 1].Position,
						Pivot = (Point2D)points[k].Position,
						Offset = (Point2D)points[k + 1].Position,
						Scale = points[k].SecondValue,
						Rotation = points[k].FirstValue,
						Skew = points[k].ThirdValue
					};
					if (CurveGeometry.ComputeCompoundCurve(ref compound))
					{
						string text = GeometryMath.FormatDecimals((compound.Fill == TurnDirection.Right) ? (-points[k].SecondValue) : points[k].SecondValue, 3);
						RouteFile.WritePointReference(builder, j++, names);
						if (compound.Header.Value3 > 0.0)
						{
							builder.Append(StringTable.jau(21142));
							builder.Append(GeometryMath.FormatDecimals(points[k].FirstValue, 3));
							builder.Append(StringTable.jau(21096));
							builder.Append(text);
							builder.AppendLine(StringTable.jau(22792));
							if (variant == 3)
							{
								builder.AppendLine(StringTable.jau(21036));
								builder.AppendLine(StringTable.jau(21047));
							}
							RouteFile.WritePointReference(builder, j++, names);
						}
						if (compound.Detail.ArcLength > 0.0)
						{
							builder.Append(StringTable.jau(21035));
							builder.Append(text);
							builder.AppendLine(StringTable.jau(22792));
							if (variant == 3)
							{
								builder.AppendLine(StringTable.jau(21036));
								builder.AppendLine(StringTable.jau(21050));
							}
							RouteFile.WritePointReference(builder, j++, names);
						}
						if (compound.Footer.Value3 > 0.0)
						{
							builder.Append(StringTable.jau(21142));
							builder.Append(GeometryMath.FormatDecimals(points[k].ThirdValue, 3));
							builder.Append(StringTable.jau(22792));
							builder.Append(text);
							builder.AppendLine(StringTable.jau(21096));
							if (variant == 3)
							{
								builder.AppendLine(StringTable.jau(21036));
								builder.AppendLine(StringTable.jau(21050));
							}
							RouteFile.WritePointReference(builder, j++, names);
						}
					}
					break;
				}
				}
			}
		}
		// The last label's reference closes the section, followed by the terminator line.
		RouteFile.WritePointReference(builder, points.Count, names);
		builder.AppendLine(StringTable.jau(21125));
	}
	/// <summary>
	/// Writes a reference line for index; the name is looked up in names, so the id must already be
	/// registered there.
	/// </summary>
	private static void WritePointReference(StringBuilder builder, int index, Dictionary<int, string> names)
	{
		builder.Append(StringTable.jau(21128));
		builder.Append(index);
		builder.Append(StringTable.jau(22792));
		builder.Append(names[index]);
		builder.AppendLine(StringTable.jau(22792));
	}
}

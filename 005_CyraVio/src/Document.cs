/*
 * Holds one route document: labelled points, path segments, channels, anchors, a vertex index and
 * line segments. It loads and saves these in one of two binary formats, picked by the file
 * extension or fixed. It rebuilds derived data through external generators, finds points on the
 * route by station or projection, and hit-tests labels, vertices and segments. The list properties
 * expose the same list instances for the document's whole lifetime; only Settings can be replaced.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using CyraVio;

/// <summary>
/// 线路文档
/// </summary>
public class Document
{
	#region 常规属性
	/// <summary>
	/// 绘制设置
	/// </summary>
	public DrawSettings Settings
	{
		get { return _settings; }
		set { _settings = value; }
	}
	/// <summary>
	/// 标注点集合
	/// </summary>
	public List<NamedPoint> Labels
	{
		get { return _labels; }
	}
	/// <summary>
	/// 线路段集合
	/// </summary>
	public List<PathSegment> Contours
	{
		get { return _contours; }
	}
	/// <summary>
	/// 通道集合
	/// </summary>
	public List<ChannelInfo> Arcs
	{
		get { return _arcs; }
	}
	/// <summary>
	/// 锚点集合
	/// </summary>
	public List<LabeledValue> Anchors
	{
		get { return _anchors; }
	}
	/// <summary>
	/// 顶点集合
	/// </summary>
	public VertexCollection Index
	{
		get { return _index; }
	}
	/// <summary>
	/// 线段集合
	/// </summary>
	public List<Edge> Segments
	{
		get { return _segments; }
	}
	#endregion 常规属性

	#region static

	/// <summary>
	/// 把点投影到给定线路上
	/// </summary>
	public static bool TrySnap(Point2D point, List<PathSegment> contours, out Point2D projected, out double offset, out MAngle angle)
	{
		// Unlike TryProject, this can project onto any list of path segments, not just a
		// document's own.
		return AlignmentProjector.ProjectPointOntoAlignment(in point, contours, out projected, out offset, out angle);
	}

	/// <summary>
	/// 读取文件，文件不存在时返回空文档
	/// </summary>
	/// <param name="path"></param>
	/// <returns></returns>
	public static Document Load(string path)
	{
		// A missing file gives an empty document instead of an exception. The reader leaves the
		// stream open, so the outer using is what closes the file.
		if (!File.Exists(path))
		{
			return new Document();
		}
		using (Stream stream = File.OpenRead(path))
		{
			using (BinaryReader reader = new BinaryReader(stream, Encoding.UTF8, true))
			{
				return RouteBinaryFormat.Read(reader);
			}
		}
	}

	/// <summary>
	/// 按扩展名选择格式读取文件，文件不存在时返回空文档
	/// </summary>
	/// <param name="path"></param>
	/// <returns></returns>
	public static Document LoadByExtension(string path)
	{
		if (!File.Exists(path))
		{
			return new Document();
		}
		string extension = Path.GetExtension(path);
		// The extension is upper-cased before it is compared with the table string, so the match
		// ignores case. Any other extension is read with ModelSerializer, not the
		// RouteBinaryFormat reader that Load uses.
		if (extension != null && extension.ToUpperInvariant() == StringTable.Get(21399))
		{
			return RouteFile.Load(path);
		}
		using (Stream stream = File.OpenRead(path))
		{
			using (BinaryReader reader = new BinaryReader(stream, Encoding.UTF8, true))
			{
				return ModelSerializer.ReadModel(reader);
			}
		}
	}

	#endregion static

	#region 清理与生成

	/// <summary>
	/// 清空全部数据
	/// </summary>
	public void ClearAll()
	{
		// Settings gets a fresh instance rather than null. The readonly lists are cleared in
		// place, so list references that callers already hold stay valid and become empty.
		Settings = new DrawSettings();
		Labels.Clear();
		Contours.Clear();
		Arcs.Clear();
		Anchors.Clear();
		Index.Clear();
		Segments.Clear();
	}

	/// <summary>
	/// 重新命名标注点：首点、中间各点按序号、末点
	/// </summary>
	public void RenumberLabels()
	{
		// With 4 labels, label 0 gets string 21402, labels 1 and 2 get string 21407 formatted with
		// 1 and 2, and label 3 gets string 21344. A single label gets only the first name.
		if (Labels.Count > 0)
		{
			Labels[0].Label = StringTable.Get(21402);
		}
		for (int i = 1; i < Labels.Count - 1; i++)
		{
			Labels[i].Label = string.Format(StringTable.Get(21407), i);
		}
		if (Labels.Count > 1)
		{
			Labels[Labels.Count - 1].Label = StringTable.Get(21344);
		}
	}

	/// <summary>
	/// 生成偏移数据并清空派生集合
	/// </summary>
	public void ClearDerived()
	{
		// The offset generator runs while Arcs, Index and Segments still hold their previous
		// contents. Those three lists are emptied only afterwards.
		RouteOffsetBuilder.GenerateOffsets(this);
		Arcs.Clear();
		Index.Clear();
		Segments.Clear();
	}

	/// <summary>
	/// 生成桩号数据并清空线段集合
	/// </summary>
	public void ClearLinks()
	{
		// The two generators run in this order, and only Segments is cleared after them.
		StationEntryBuilder.Generate(this);
		StationBuilder.GenerateStations(this);
		Segments.Clear();
	}

	/// <summary>
	/// 重新生成边界
	/// </summary>
	public void Refresh()
	{
		BoundaryBuilder.BuildBoundary(this);
	}

	#endregion

	#region 定位

	/// <summary>
	/// 按桩号求线路上的点
	/// </summary>
	public bool TryLocate(double station, out Point2D point, out MAngle angle, out int index)
	{
		// Every locate variant sends Contours and Settings.Mode to AlignmentLocator. The shorter
		// overloads differ only in which out values they throw away.
		return AlignmentLocator.TryGetPointAtStation(station, Contours, Settings.Mode, out point, out angle, out index);
	}

	/// <summary>
	/// 按桩号求线路上的点
	/// </summary>
	public Point2D LocatePoint(double station, out MAngle angle, out int index)
	{
		return AlignmentLocator.GetPointAtStation(station, Contours, Settings.Mode, out angle, out index);
	}

	/// <summary>
	/// 按桩号求线路上的点
	/// </summary>
	public Point2D LocatePointAngle(double station, out MAngle angle)
	{
		int index;
		return AlignmentLocator.GetPointAtStation(station, Contours, Settings.Mode, out angle, out index);
	}

	/// <summary>
	/// 按桩号求线路上的点
	/// </summary>
	public Point2D LocatePointSimple(double station)
	{
		MAngle angle;
		int index;
		return AlignmentLocator.GetPointAtStation(station, Contours, Settings.Mode, out angle, out index);
	}

	/// <summary>
	/// 把点投影到本文档的线路上
	/// </summary>
	public bool TryProject(in Point2D point, out Point2D projected, out double offset, out MAngle angle)
	{
		return AlignmentProjector.ProjectPointOntoAlignment(in point, Contours, out projected, out offset, out angle);
	}

	/// <summary>
	/// 求顶点处的高程
	/// </summary>
	/// <param name="index"></param>
	/// <returns></returns>
	public double GetLength(int index)
	{
		// A new slope model is corrected at the vertex's label group, and the result is the
		// model's elevation at the vertex's Location.
		SlopeModel model = new SlopeModel(true);
		model.CorrectAtIndex(Labels, Index[index].GroupIndex);
		return model.ElevationAt(Index[index].Location);
	}

	#endregion

	#region 拾取

	/// <summary>
	/// 拾取标注点
	/// </summary>
	public int ApplyToVertices(HitTester tester)
	{
		for (int i = 0; i < Labels.Count; i++)
		{
			Point3D position = Labels[i].Position;
			// The position is copied to a local because the tester takes it by ref. The hit id
			// passed for each point is the label's list index.
			tester.TestPointMappedXYZ(ref position, i, null);
		}
		return tester.HitId;
	}

	/// <summary>
	/// 拾取相邻标注点之间的线段
	/// </summary>
	public int ApplyToSegments(HitTester tester)
	{
		// This loop runs Count - 1 times, so with 0 or 1 labels no line is tested. Each line's id
		// is the index of its first label.
		for (int i = 0; i < Labels.Count - 1; i++)
		{
			Point3D start = Labels[i].Position;
			Point3D end = Labels[i + 1].Position;
			tester.TestLineMappedXYZ(ref start, ref end, i, null);
		}
		return tester.HitId;
	}

	/// <summary>
	/// 拾取顶点
	/// </summary>
	public int ApplyToRanges(HitTester tester)
	{
		SlopeModel model = new SlopeModel(true);
		// Starting at -1 forces a correction on the first vertex. After that, the model is
		// corrected again only when GroupIndex changes: groups 0, 0, 1 give two corrections.
		int current = -1;
		for (int i = 0; i < Index.Count; i++)
		{
			int labelIndex = Index[i].GroupIndex;
			if (labelIndex != current)
			{
				model.CorrectAtIndex(Labels, labelIndex);
				current = labelIndex;
			}
			double elevation = model.ElevationAt(Index[i].Location);
			tester.TestPoint3D(Index[i].X, Index[i].Y, elevation, i, null);
		}
		return tester.HitId;
	}

	/// <summary>
	/// 拾取线段
	/// </summary>
	public int ApplyToPairs(HitTester tester)
	{
		SlopeModel model = new SlopeModel(true);
		int current = -1;
		for (int i = 0; i < Segments.Count; i++)
		{
			// Segment i takes its group and elevation from Index[i], so Index must hold at least
			// Segments.Count entries. Both ends of the tested line share one elevation.
			int labelIndex = Index[i].GroupIndex;
			if (labelIndex != current)
			{
				model.CorrectAtIndex(Labels, labelIndex);
				current = labelIndex;
			}
			double elevation = model.ElevationAt(Index[i].Location);
			tester.TestLine3D(Segments[i].Start.X, Segments[i].Start.Y, elevation, Segments[i].End.X, Segments[i].End.Y, elevation, i, null);
		}
		return tester.HitId;
	}

	#endregion

	#region 保存

	/// <summary>
	/// 保存文件
	/// </summary>
	/// <param name="path"></param>
	public void SaveFile(string path)
	{
		// File.Create overwrites any existing file at the path.
		using (Stream stream = File.Create(path))
		{
			using (BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8, true))
			{
				RouteBinaryFormat.Write(writer, this);
			}
		}
	}

	/// <summary>
	/// 按扩展名选择格式保存文件
	/// </summary>
	/// <param name="path"></param>
	public void SaveByExtension(string path)
	{
		string extension = Path.GetExtension(path);
		// This uses the same extension test as LoadByExtension, so a file saved here reads back
		// through the matching loader.
		if (extension != null && extension.ToUpperInvariant() == StringTable.Get(21399))
		{
			RouteFile.Save(path, this);
			return;
		}
		using (Stream stream = File.Create(path))
		{
			using (BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8, true))
			{
				ModelSerializer.WriteModel(writer, this);
			}
		}
	}

	#endregion

	/// <summary>
	/// 转换为字符串
	/// </summary>
	/// <returns></returns>
	public override string ToString()
	{
		return Formatter.Format(this);
	}

	#region private var

	/// <summary>
	/// This is the only field that is not readonly, because the Settings setter can replace it.
	/// </summary>
	private DrawSettings _settings = new DrawSettings();

	private readonly List<NamedPoint> _labels = new List<NamedPoint>();

	private readonly List<PathSegment> _contours = new List<PathSegment>();

	private readonly List<ChannelInfo> _arcs = new List<ChannelInfo>();

	private readonly List<LabeledValue> _anchors = new List<LabeledValue>();

	private readonly VertexCollection _index = new VertexCollection();

	private readonly List<Edge> _segments = new List<Edge>();
	#endregion
}

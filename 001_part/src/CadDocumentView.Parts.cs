using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;

/// <summary>The CAD layer's state: its settings, what it draws, its undo history and its PDF export data.</summary>
public partial class CadDocumentView : ILayerIcon
{
	private readonly CadDisplaySettings m_displaySettings = new CadDisplaySettings();

	private readonly CadDrawContent m_drawContent = new CadDrawContent();

	private readonly UndoManager m_commandHistory = new UndoManager();

	private PdfExportData pdfExportData;

	/// <summary>The settings shown in the view settings face are the display settings.</summary>
	private CadDisplaySettings m_settings => m_displaySettings;

	/// <summary>After an undo or redo the entities are sorted into their layers again.</summary>
	private DocumentIndex m_undoStep => DocumentIndex;

	/// <summary>The lines of the layers to export, gathered on first use and dropped by ExitPdfExportCommand.</summary>
	private PdfExportData m_pdfExportData
	{
		get { return pdfExportData ?? (pdfExportData = new PdfExportData(GetPdfExportLayerParams(null))); }
		set { pdfExportData = value; }
	}

	/// <summary>The layer can be edited while it has entities to show.</summary>
	internal bool IsEditable => Document != null && HasVisibleEntities();

	/// <summary>The CAD layer selected last in the host's layer list.</summary>
	private static CadDocumentView activeView;

	public override void OnActive()
	{
		base.OnActive();
		activeView = this;
	}

	/// <summary>The CAD layer a command started from the main window works on: the one selected last, else the first.</summary>
	internal static CadDocumentView Find(Form host)
	{
		IReadOnlyList<CadDocumentView> views = (host as MsfBlend.MainWindow)?.Layers.OfType<CadDocumentView>().ToList();
		return views == null ? null : views.Contains(activeView) ? activeView : views.FirstOrDefault();
	}

	/// <summary>The view the viewer's camera shows now; a control without a camera shows the whole drawing.</summary>
	internal ViewportInfo GetViewport(Control viewer)
	{
		CameraBase camera = (viewer as CadViewer)?.ActiveView;
		return camera != null ? new ViewportInfo(camera) : ViewportInfo.Fit(viewer.ClientSize, m_drawContent);
	}

	/// <summary>The drawing goes first, under the other layers.</summary>
	private const int DrawTurn = 0;

	public override void CadGLRendering(int turn, RenderArgs e)
	{
		base.CadGLRendering(turn, e);
		if (turn != DrawTurn || GraphicsContext.CurrentContext == null)
		{
			return;
		}
		GL.Begin(PrimitiveType.Lines);
		foreach ((MXYZ start, MXYZ end, Color color) in m_drawContent.Segments)
		{
			GL.Color4(color);
			e.gl.EmitVertexVec(in start);
			e.gl.EmitVertexVec(in end);
		}
		GL.End();
		// A point is a segment of no length, which GL leaves out of lines: it is drawn as a point.
		GL.Begin(PrimitiveType.Points);
		foreach ((MXYZ start, MXYZ end, Color color) in m_drawContent.Segments.Where(s => s.Start == s.End))
		{
			GL.Color4(color);
			e.gl.EmitVertexVec(in start);
		}
		GL.End();
	}
}

/// <summary>The CAD layer's display settings (kept under "SelectRayTraceNodeMode").</summary>
public class CadDisplaySettings
{
	public PdfColorMode ColorMode { get; set; }

	public Color LineColor { get; set; } = Color.Black;
}

/// <summary>How the PDF export colours the CAD lines.</summary>
public enum PdfColorMode
{
	EntityColor,
	SingleColor,
}

/// <summary>The PDF exporter's layer kinds for CAD lines: one colour, or a colour at each coordinate.</summary>
internal static class LayerType
{
	internal const Stroke2 LINE_CAD = Stroke2.Type0;

	internal const Stroke2 TRIANGLE_STRIP_CAD = Stroke2.Type1;
}

/// <summary>The line segments the CAD layer draws and the box they cover (its view range).</summary>
internal class CadDrawContent : ViewRange
{
	internal List<(MXYZ Start, MXYZ End, Color Color)> Segments { get; } = new List<(MXYZ, MXYZ, Color)>();

	internal void DataLoad()
	{
		Segments.Clear();
		ViewRange empty = new ViewRange();
		Min = empty.Min;
		Max = empty.Max;
	}

	internal void Add(IReadOnlyList<MXYZ> points, Color color)
	{
		for (int i = 0; i < points.Count; i++)
		{
			CheckViewRange(points[i]);
			if (i > 0 || points.Count == 1)
			{
				Segments.Add((points[Math.Max(i - 1, 0)], points[i], color));
			}
		}
	}
}

/// <summary>
/// The CAD lines as the PDF exporter takes them: each distinct coordinate (with its colour) once, in
/// the order it is handed over, and the lines as pairs of those coordinates' numbers.
/// </summary>
internal class PdfExportData
{
	internal PdfExportData(IEnumerable<LayerParams> layers)
	{
		foreach (CADData data in layers.SelectMany(layer => layer.Data))
		{
			IReadOnlyList<MXYZ> points = data.Points;
			int argb = data.Holder.Entry.Key.Color.ToArgb();
			for (int i = 1; i < points.Count; i++)
			{
				Data.Add(new PdfLine(Coordinate(points[i - 1], argb), Coordinate(points[i], argb)));
			}
		}
	}

	internal Dictionary<PdfCoordinate, PdfCoordinate> PillarDatas { get; } = new Dictionary<PdfCoordinate, PdfCoordinate>();

	internal List<PdfLine> Data { get; } = new List<PdfLine>();

	private PdfCoordinate Coordinate(MXYZ point, int argb)
	{
		PdfCoordinate coordinate = new PdfCoordinate(point, argb, PillarDatas.Count);
		if (PillarDatas.TryGetValue(coordinate, out PdfCoordinate known))
		{
			return known;
		}
		PillarDatas.Add(coordinate, coordinate);
		return coordinate;
	}
}

/// <summary>A coordinate handed to the PDF exporter; ArrayNum is its number there.</summary>
internal sealed class PdfCoordinate : IEquatable<PdfCoordinate>
{
	internal PdfCoordinate(MXYZ point, int argb, long arrayNum)
	{
		InfoPoint = point;
		ARGB = argb;
		ArrayNum = arrayNum;
	}

	internal MXYZ InfoPoint { get; }

	internal int ARGB { get; }

	internal long ArrayNum { get; }

	public bool Equals(PdfCoordinate other) => other != null && InfoPoint == other.InfoPoint && ARGB == other.ARGB;

	public override bool Equals(object obj) => Equals(obj as PdfCoordinate);

	public override int GetHashCode() => InfoPoint.X.GetHashCode() ^ InfoPoint.Y.GetHashCode() * 31 ^ InfoPoint.Z.GetHashCode() * 17 ^ ARGB;
}

internal sealed class PdfLine
{
	internal PdfLine(PdfCoordinate info1, PdfCoordinate info2)
	{
		Info1 = info1;
		Info2 = info2;
	}

	internal PdfCoordinate Info1 { get; }

	internal PdfCoordinate Info2 { get; }
}

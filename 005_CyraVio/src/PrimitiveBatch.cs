/*
 * Collects points, lines, strips, polygons, triangles and labels into a list of typed batches,
 * then draws them all with OpenGL under one origin translation. Each Add call extends the current
 * batch only when it is of the same type (and, for strips, the same mode), has room, and matches
 * the shared StrokeStyle. Otherwise it calls ResizeBuffer on the current batch and appends a new
 * one. Color, LineWidth and LineDash write into that shared style, so changing them before the
 * next Add starts a new batch. Render draws the batches in insertion order, and Dispose releases
 * their buffers.
 */
using CyraVio;
using OpenTK.Graphics.OpenGL;
using System;
using System.Collections.Generic;
using System.Drawing;

public class PrimitiveBatch : IDisposable
{
    #region Field

    private readonly LinkedList<RenderBatch> batches = new LinkedList<RenderBatch>();   // 그려야 할 지오메트리 목록
    private readonly Point2D origin;                                                      // 도면의 원점
    /// <summary>
    /// The only batch that Add calls may extend; Dispose sets it to null.
    /// </summary>
    private RenderBatch current;                                                          // 현재 그리고 있는 지오메트리
    private StrokeStyle style;                                                            // 선 스타일

    /// <summary>
    /// These flags are only stored here and this class issues no GL call for them; each batch gets
    /// this instance in Draw.
    /// </summary>
    private bool lightingEnabled;

    private bool depthTestEnabled;

    private bool blendEnabled;

    private bool smoothEnabled;

    #endregion Field

    #region Property

    public bool LightingEnabled
    {
        get
        {
            return this.lightingEnabled;
        }
        set
        {
            this.lightingEnabled = value;
        }
    }

    public bool DepthTestEnabled
    {
        get
        {
            return this.depthTestEnabled;
        }
        set
        {
            this.depthTestEnabled = value;
        }
    }

    public bool BlendEnabled
    {
        get
        {
            return this.blendEnabled;
        }
        set
        {
            this.blendEnabled = value;
        }
    }

    /// <summary>
    /// Writes into the shared style, so a different colour fails IsSameAs and the next Add opens a
    /// new batch.
    /// </summary>
    public Color Color
    {
        get
        {
            return this.style.Color;
        }
        set
        {
            this.style.Color = value;
        }
    }

    public float LineWidth
    {
        get
        {
            return this.style.Width;
        }
        set
        {
            this.style.Width = value;
        }
    }

    public bool SmoothEnabled
    {
        get
        {
            return this.smoothEnabled;
        }
        set
        {
            this.smoothEnabled = value;
        }
    }

    /// <summary>
    /// Stored as the style's Style value; changing it splits batches in the same way as Color.
    /// </summary>
    public Rank LineDash
    {
        get
        {
            return this.style.Style;
        }
        set
        {
            this.style.Style = value;
        }
    }

    #endregion Property

    #region Constructor

    /// <summary>
    /// The origin is fixed for the batch's lifetime; Render measures the projector offset against
    /// it.
    /// </summary>
    public PrimitiveBatch(Point2D origin)
    {
        this.origin = origin;
    }
    #endregion Constructor

    #region Method

    // 정점버퍼 개체 사용하고 있던 메모리 해제
    public void Dispose()
    {
        // After the buffers are released, current is cleared so the next Add starts a new batch
        // instead of extending a released one.
        foreach (RenderBatch batch in this.batches)
        {
            batch.ReleaseBuffers();
        }
        this.current = null;
    }

    /// <summary>
    /// The size overwrites style.Width, so it also becomes the width for later lines; e.g. with
    /// LineWidth 2, AddPoint with size 5 followed by AddLine creates a LineBatch of width 5.
    /// </summary>
    public void AddPoint(double x, double y, double z, float size)
    {
        this.style.Width = size;
        PointBatch pointBatch = this.current as PointBatch;
        // A new point batch is needed when the current batch is another kind, is full, or was made
        // with a different style.
        if (pointBatch == null || pointBatch.IsFull || !pointBatch.Style.IsSameAs(this.style))
        {
            pointBatch = new PointBatch(this.style, this.origin);
            // The batch being left gets ResizeBuffer now, because no later Add reaches it once
            // current moves on.
            this.current?.ResizeBuffer();
            this.current = pointBatch;
            this.batches.AddLast(this.current);
        }
        pointBatch.AddPoint(x, y, z);
    }

    public void AddPoint2D(double x, double y, float size)
    {
        // The 2D variants draw at z = 0.
        this.AddPoint(x, y, 0.0, size);
    }

    public void AddPointVector2(in Point2D point, float size)
    {
        this.AddPoint(point.X, point.Y, 0.0, size);
    }

    public void AddPointVector3(in Point3D point, float size)
    {
        this.AddPoint(point.X, point.Y, point.Z, size);
    }

    public void AddLine(double x1, double y1, double z1, double x2, double y2, double z2)
    {
        LineBatch lineBatch = this.current as LineBatch;
        if (lineBatch == null || lineBatch.IsFull || !lineBatch.Style.IsSameAs(this.style))
        {
            lineBatch = new LineBatch(this.style, this.origin);
            this.current?.ResizeBuffer();
            this.current = lineBatch;
            this.batches.AddLast(this.current);
        }
        lineBatch.AddLine(x1, y1, z1, x2, y2, z2);
    }

    public void AddLine2D(double x1, double y1, double x2, double y2)
    {
        this.AddLine(x1, y1, 0.0, x2, y2, 0.0);
    }

    public void AddLineVector2(in Point2D start, in Point2D end)
    {
        this.AddLine(start.X, start.Y, 0.0, end.X, end.Y, 0.0);
    }

    public void AddLineVector3(in Point3D start, in Point3D end)
    {
        this.AddLine(start.X, start.Y, start.Z, end.X, end.Y, end.Z);
    }

    /// <summary>
    /// Closed input uses LineLoop and open input uses LineStrip; e.g. two closed outlines in a row
    /// with the same style share one batch, but an open one after them starts a new batch.
    /// </summary>
    public void AddVertexStrip(IEnumerable<Point3D> vertices, int count, bool closed)
    {
        BeginMode beginMode = closed ? BeginMode.LineLoop : BeginMode.LineStrip;
        LineStripBatch stripBatch = this.current as LineStripBatch;
        if (stripBatch == null || stripBatch.Mode != beginMode || !stripBatch.HasRoom(count) || !stripBatch.Style.IsSameAs(this.style))
        {
            stripBatch = new LineStripBatch(this.style, beginMode, this.origin);
            this.current?.ResizeBuffer();
            this.current = stripBatch;
            this.batches.AddLast(this.current);
        }
        stripBatch.AddStrip(vertices, count);
    }

    /// <summary>
    /// Uses LineStripBatch in Polygon mode, so filled polygons never join a batch of line strips.
    /// </summary>
    public void AddVertexList(IEnumerable<Point3D> vertices, int count)
    {
        LineStripBatch stripBatch = this.current as LineStripBatch;
        if (stripBatch == null || stripBatch.Mode != BeginMode.Polygon || !stripBatch.HasRoom(count) || !stripBatch.Style.IsSameAs(this.style))
        {
            stripBatch = new LineStripBatch(this.style, BeginMode.Polygon, this.origin);
            this.current?.ResizeBuffer();
            this.current = stripBatch;
            this.batches.AddLast(this.current);
        }
        stripBatch.AddStrip(vertices, count);
    }

    public void AddTriangle(double x1, double y1, double z1, double x2, double y2, double z2, double x3, double y3, double z3)
    {
        TriangleBatch triangleBatch = this.current as TriangleBatch;
        if (triangleBatch == null || triangleBatch.IsFull || !triangleBatch.Style.IsSameAs(this.style))
        {
            triangleBatch = new TriangleBatch(this.style, this.origin);
            this.current?.ResizeBuffer();
            this.current = triangleBatch;
            this.batches.AddLast(this.current);
        }
        triangleBatch.AddTriangle(x1, y1, z1, x2, y2, z2, x3, y3, z3);
    }

    public void AddTriangle2D(double x1, double y1, double x2, double y2, double x3, double y3)
    {
        this.AddTriangle(x1, y1, 0.0, x2, y2, 0.0, x3, y3, 0.0);
    }

    public void AddTriangleVector2(in Point2D a, in Point2D b, in Point2D c)
    {
        this.AddTriangle(a.X, a.Y, 0.0, b.X, b.Y, 0.0, c.X, c.Y, 0.0);
    }

    public void AddTriangleVector3(in Point3D a, in Point3D b, in Point3D c)
    {
        this.AddTriangle(a.X, a.Y, a.Z, b.X, b.Y, b.Z, c.X, c.Y, c.Z);
    }

    /// <summary>
    /// Always appends a new element, because the Add methods cast current to their own types and
    /// never match it; only the style's colour is taken, and no matrix is given.
    /// </summary>
    public void AddOutline(MapLabel label)
    {
        this.current?.ResizeBuffer();
        this.current = new PlacedElement(label, this.style.Color, null);
        this.batches.AddLast(this.current);
    }

    public void AddOutlineWithMatrix(MapLabel label, Matrix4 matrix)
    {
        this.current?.ResizeBuffer();
        this.current = new PlacedElement(label, this.style.Color, matrix);
        this.batches.AddLast(this.current);
    }

    /// <summary>
    /// Call this after the last Add so the final batch also gets ResizeBuffer; current stays set,
    /// so a following Add of the same kind can still extend it.
    /// </summary>
    public void EndCurrent()
    {
        this.current?.ResizeBuffer();
    }

    public void Render(GdiRenderer renderer)
    {
        GL.MatrixMode(MatrixMode.Modelview);
        GL.PushMatrix();
        // Vertices are relative to origin, so the shift is origin minus offset; e.g. offset (1000,
        // 2000, 5) and origin (1000, 1950) give a translation of (0, -50, -5).
        double x1 = -(renderer.Projector.Offset.X - this.origin.X);
        double y1 = -(renderer.Projector.Offset.Y - this.origin.Y);
        double z = -renderer.Projector.Offset.Z;
        GL.Translate(x1, y1, z);
        GL.EnableClientState(ArrayCap.VertexArray);
        // The line width is set to 1 before drawing and again in finally, so a batch's width does
        // not outlast Render, even if a batch throws.
        GL.LineWidth(1.0f);
        try
        {
            foreach (RenderBatch batch in this.batches)
            {
                batch.Draw(renderer, this);
            }
        }
        finally
        {
            GL.LineWidth(1.0f);
            GL.DisableClientState(ArrayCap.VertexArray);
            GL.MatrixMode(MatrixMode.Modelview);
            // Pops the matrix pushed at the start, keeping the modelview stack balanced.
            GL.PopMatrix();
        }
    }
    #endregion Method
}

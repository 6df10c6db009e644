/*
 * Packs up to 1024 vertices from separate strips into one unmanaged buffer and records each
 * strip's first vertex and vertex count in linked lists. ResizeBuffer trims the buffer and turns
 * those lists into the arrays that Draw walks, so it must run after the last add and before Draw.
 * Each recorded range is then drawn with its own glDrawArrays call in the batch's mode.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using CyraVio;
using OpenTK.Graphics.OpenGL;

using GL = OpenTK.Graphics.OpenGL.GL;
using MatrixMode = OpenTK.Graphics.OpenGL.MatrixMode;

internal class LineStripBatch : RenderBatch {
    private const int Capacity = 1024;
    /// <summary>
    /// 1024 vertices × 3 floats × 4 bytes give 12288 bytes.
    /// </summary>
    private const int BufferSize = Capacity * 4 * 3;

    readonly NativeBuffer buffer;
    readonly Point2D origin;
    /// <summary>
    /// Only ResizeBuffer fills these arrays, so they stay null until it runs.
    /// </summary>
    int[] stripStarts, stripCounts;
    int vertexCount;
    readonly LinkedList<int> startList = new LinkedList<int>();
    readonly LinkedList<int> countList = new LinkedList<int>();
    readonly StrokeStyle style;
    readonly BeginMode mode;

    internal LineStripBatch(StrokeStyle style, BeginMode mode, Point2D origin) {
        this.origin = origin;
        this.style = style;
        this.mode = mode;
        buffer = new NativeBuffer(BufferSize);
    }

    internal StrokeStyle Style {
        get { return style; }
    }

    internal BeginMode Mode {
        get { return mode; }
    }

    public void ReleaseBuffers() {
        buffer.Dispose();
    }

    public void ResizeBuffer() {
        // Under half capacity the buffer shrinks to vertexCount * 12 bytes, e.g. 100 vertices give
        // 1200.
        if (vertexCount < 512) {
            buffer.Resize(vertexCount * 4 * 3);
        }
        stripStarts = startList.ToArray();
        // Because the lists are cleared, a second ResizeBuffer with no new adds leaves empty
        // arrays.
        startList.Clear();
        stripCounts = countList.ToArray();
        countList.Clear();
    }

    public void Draw(GdiRenderer renderer, PrimitiveBatch batch) {
        var currentStyle = Style;
        currentStyle.ApplyStyle(batch);
        var vertices = vertexCount;
        if (vertices > 0) {
            GL.VertexPointer(3, VertexPointerType.Float, 0, buffer.Handle);
            for (int i = 0; i < stripStarts.Length; i++) {
                GL.DrawArrays(Mode, stripStarts[i], stripCounts[i]);
            }
        }
    }

    internal bool HasRoom(int pointCount) {
        return vertexCount + pointCount <= Capacity;
    }

    internal unsafe void AddStrip(IEnumerable<Point3D> points, int pointCount) {
        // A strip that does not fit is dropped silently, not split.
        if (!HasRoom(pointCount)) { return; }
        var vertices = (float*)buffer.Handle;
        var index = vertexCount * 3;
        // The start and the requested count are recorded before copying. If points yields fewer
        // items, the recorded count is still pointCount.
        startList.AddLast(vertexCount);
        countList.AddLast(pointCount);
        foreach (var point in points) {
            vertices[index++] = (float)(point.X - origin.X);
            vertices[index++] = (float)(point.Y - origin.Y);
            vertices[index++] = (float)point.Z;
            vertexCount++;
            pointCount--;
            // Copying stops after pointCount points even if the sequence is longer.
            if (pointCount == 0) {
                break;
            }
        }
    }

    /// <summary>
    /// Adds a two-vertex strip, which is dropped like AddStrip when fewer than two slots remain.
    /// </summary>
    internal unsafe void AddSegment(double x1, double y1, double z1, double x2, double y2, double z2) {
        if (!HasRoom(2)) { return; }
        var vertices = (float*)buffer.Handle;
        var index = vertexCount * 3;
        startList.AddLast(vertexCount);
        countList.AddLast(2);
        vertices[index++] = (float)(x1 - origin.X);
        vertices[index++] = (float)(y1 - origin.Y);
        vertices[index++] = (float)z1;
        vertices[index++] = (float)(x2 - origin.X);
        vertices[index++] = (float)(y2 - origin.Y);
        vertices[index++] = (float)z2;
        vertexCount += 2;
    }
}

/*
 * Collects up to 512 triangles of one style, nine floats each, in an unmanaged buffer and draws
 * them in one glDrawArrays call after applying the full stroke style. Callers check IsFull before
 * AddTriangle, and ResizeBuffer trims the buffer once adding is done.
 */
using System.Drawing;
using CyraVio;
using OpenTK.Graphics.OpenGL;

using GL = OpenTK.Graphics.OpenGL.GL;
using MatrixMode = OpenTK.Graphics.OpenGL.MatrixMode;

internal class TriangleBatch : RenderBatch {
    private const int Capacity = 512;
    /// <summary>
    /// 9 floats per triangle × 4 bytes × 512 triangles give 18432 bytes.
    /// </summary>
    private const int BufferSize = Capacity * 4 * 9;

    readonly NativeBuffer buffer;
    readonly Point2D origin;
    private int count;
    readonly StrokeStyle style;

    internal TriangleBatch(StrokeStyle style, Point2D origin) {
        this.origin = origin;
        this.style = style;
        buffer = new NativeBuffer(BufferSize);
    }

    internal bool IsFull {
        get {
            return count == Capacity;
        }
    }

    internal StrokeStyle Style {
        get { return style; }
    }

    public void ReleaseBuffers() {
        buffer.Dispose();
    }

    public void ResizeBuffer() {
        // With fewer than 256 triangles the buffer shrinks to count * 36 bytes, e.g. 10 triangles
        // give 360.
        if (count < Capacity / 2) {
            buffer.Resize(count * 4 * 9);
        }
    }

    public void Draw(GdiRenderer renderer, PrimitiveBatch batch) {
        Style.ApplyStyle(batch);
        if (count > 0) {
            GL.VertexPointer(3, VertexPointerType.Float, 0, buffer.Handle);
            // Each triangle has three vertices, so count * 3 vertices are drawn.
            GL.DrawArrays(BeginMode.Triangles, 0, count * 3);
        }
    }

    internal unsafe void AddTriangle(double x1, double y1, double z1, double x2, double y2, double z2, double x3, double y3, double z3) {
        var vertices = (float*)buffer.Handle;
        int index;
        // Each triangle starts at float count * 9, with no bounds check. x and y are stored
        // relative to origin.
        vertices[index = count * 9 + 0] = (float)(x1 - origin.X);
        vertices[++index] = (float)(y1 - origin.Y);
        vertices[++index] = (float)z1;
        vertices[++index] = (float)(x2 - origin.X);
        vertices[++index] = (float)(y2 - origin.Y);
        vertices[++index] = (float)z2;
        vertices[++index] = (float)(x3 - origin.X);
        vertices[++index] = (float)(y3 - origin.Y);
        vertices[++index] = (float)z3;
        count++;
    }
}

/*
 * Collects up to 1024 line segments of one stroke style in an unmanaged float buffer and draws
 * them in a single glDrawArrays call. Callers check IsFull before AddLine, and ResizeBuffer trims
 * the buffer once filling is finished.
 */
using System.Drawing;
using CyraVio;
using OpenTK.Graphics.OpenGL;

using GL = OpenTK.Graphics.OpenGL.GL;
using MatrixMode = OpenTK.Graphics.OpenGL.MatrixMode;

internal class LineBatch : RenderBatch {
    private const int Capacity = 1024;
    /// <summary>
    /// 4 bytes per float, 3 floats per vertex and 2 vertices per line give 24576 bytes.
    /// </summary>
    private const int BufferSize = Capacity * 4 * 3 * 2;

    readonly NativeBuffer buffer;
    readonly Point2D origin;
    private int count;
    readonly StrokeStyle style;

    internal LineBatch(StrokeStyle style, Point2D origin) {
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
        if (count < Capacity / 2) {
            // When under half full, the buffer shrinks to exactly the bytes in use, e.g. 100 lines
            // give 2400. Lines added after this would not fit.
            buffer.Resize(count * 4 * 6);
        }
    }

    public void Draw(GdiRenderer renderer, PrimitiveBatch batch) {
        Style.ApplyStyle(batch);
        if (count > 0) {
            GL.VertexPointer(3, VertexPointerType.Float, 0, buffer.Handle);
            GL.DrawArrays(BeginMode.Lines, 0, count * 2);
        }
    }

    /// <summary>
    /// Writes six floats starting at count * 6, with no bounds check. x and y are stored relative
    /// to origin so the float values stay small.
    /// </summary>
    internal unsafe void AddLine(double x1, double y1, double z1, double x2, double y2, double z2) {
        var vertices = (float*)buffer.Handle;
        int index;
        vertices[index = count * 3 * 2 + 0] = (float)(x1 - origin.X);
        vertices[++index] = (float)(y1 - origin.Y);
        vertices[++index] = (float)z1;
        vertices[++index] = (float)(x2 - origin.X);
        vertices[++index] = (float)(y2 - origin.Y);
        vertices[++index] = (float)z2;
        count++;
    }
}

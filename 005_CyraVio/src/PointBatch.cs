/*
 * Collects up to 1024 points of one style in an unmanaged buffer and draws them as GL points sized
 * by the style width. Callers check IsFull before AddPoint, and ResizeBuffer trims the buffer
 * afterwards.
 */
using System.Drawing;
using CyraVio;
using OpenTK.Graphics.OpenGL;

using MatrixMode = OpenTK.Graphics.OpenGL.MatrixMode;

internal class PointBatch : RenderBatch {
    private const int Capacity = 1024;
    private const int BufferSize = Capacity * 4 * 3;

    readonly NativeBuffer buffer;
    readonly Point2D origin;
    private int count;
    readonly StrokeStyle style;

    internal PointBatch(StrokeStyle style, Point2D origin) {
        this.origin = origin;
        this.style = style;
        buffer = new NativeBuffer(BufferSize);
    }

    internal bool IsFull {
        get {
            // 1024 here equals Capacity.
            return count == 1024;
        }
    }

    internal StrokeStyle Style {
        get { return style; }
    }

    public void ReleaseBuffers() {
        buffer.Dispose();
    }

    public void ResizeBuffer() {
        // Under half full the buffer shrinks to count * 12 bytes, e.g. 10 points give 120.
        if (count < 512) {
            buffer.Resize(count * 4 * 3);
        }
    }

    public void Draw(GdiRenderer renderer, PrimitiveBatch batch) {
        // Only the color is applied, so line width and stipple from ApplyStyle play no part for
        // points.
        Style.ApplyColor(batch);
        GL.PointSize(Style.Width);
        if (count > 0) {
            GL.VertexPointer(3, VertexPointerType.Float, 0, buffer.Handle);
            GL.DrawArrays(BeginMode.Points, 0, count);
        }
    }

    internal unsafe void AddPoint(double x, double y, double z) {
        var vertices = (float*)buffer.Handle;
        int index;
        // There is no bounds check, and x and y are stored relative to origin.
        vertices[index = count * 3 + 0] = (float)(x - origin.X);
        vertices[++index] = (float)(y - origin.Y);
        vertices[++index] = (float)z;
        count++;
    }
}

/*
 * Holds one map label with its color and an optional transform until its turn in the batch list,
 * when it asks the renderer to draw the label. It keeps no vertex data, so its buffer methods do
 * nothing.
 */
using System.Drawing;
using OpenTK.Graphics.OpenGL;

using GL = OpenTK.Graphics.OpenGL.GL;
using MatrixMode = OpenTK.Graphics.OpenGL.MatrixMode;

internal class PlacedElement : RenderBatch {
    readonly MapLabel label;
    readonly Color color;
    readonly Matrix4 transform;

    internal PlacedElement(MapLabel label, Color color, Matrix4 transform) {
        this.label = label;
        this.color = color;
        if (transform != null) {
            // A new Matrix4 is built from the argument. A null argument leaves transform null,
            // which selects the untransformed draw.
            this.transform = new Matrix4(transform);
        }
    }

    public void ReleaseBuffers() { }

    public void ResizeBuffer() { }

    public void Draw(GdiRenderer renderer, PrimitiveBatch batch) {
        // Nothing is drawn unless the batch's LightingEnabled property is set.
        if (!batch.LightingEnabled) {
            return;
        }
        var offsetX = renderer.Projector.Offset.X;
        var offsetY = renderer.Projector.Offset.Y;
        var offsetZ = renderer.Projector.Offset.Z;
        // The projector offset is added before drawing and subtracted afterwards, which leaves the
        // modelview matrix where it was.
        GL.Translate(offsetX, offsetY, offsetZ);
        if (!batch.DepthTestEnabled) {
            // This follows the same color rule as StrokeStyle.ApplyColor.
            if ((batch.SmoothEnabled) && color.ToArgb() == StrokeStyle.BlackArgb) {
                GL.Color3(Color.White);
            } else {
                GL.Color3(color);
            }
        }
        if (transform == null) {
            renderer.DrawAnnotationInstance(label);
        } else {
            renderer.DrawAnnotationTransformedInstance(label, transform);
        }
        GL.Translate(-renderer.Projector.Offset.X, -renderer.Projector.Offset.Y, -renderer.Projector.Offset.Z);
    }
}

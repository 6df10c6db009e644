/*
 * Draws a document through OpenGL immediate mode. It walks the top-level placements recursively,
 * composing each placement's transform on a shared matrix and restoring it afterwards. For every
 * GeometryEntry it sets colour, line width and stipple, then draws through EntityRenderExtensions.
 * A flag stays set while the first selected child placement is drawn, so its whole contents take
 * the selection colour and pass the selected-only filter. Each public draw method turns line
 * stipple off in a finally block, so stipple state does not outlive the call.
 */
using CyraVio;
using OpenTK.Graphics.OpenGL;
using System.Collections.Generic;
using System.Drawing;

internal class GlRenderer
{
    private static readonly Color selectionColor = Color.FromArgb(0, 128, 0);
    /// <summary>
    /// Cached so colours can be compared by ARGB. Only an exact match, alpha included, counts as
    /// black.
    /// </summary>
    private static readonly int blackArgb = Color.Black.ToArgb();
    private const float WidthDivisor = 0.75f;
    private const float MaxLineWidth = 4f;
    private const float MarkerSize = 8f;
    private readonly GdiRenderer renderer;
    /// <summary>
    /// Changed by DrawPlacement for each placement and copied back from a saved value before each
    /// call returns.
    /// </summary>
    private readonly Matrix4 matrix;
    private readonly bool fillShapes;
    private readonly bool invertBlack;
    /// <summary>
    /// Simple-lines mode forces width 1 and turns stipple off for every entity.
    /// </summary>
    private readonly bool simpleLines;
    private readonly bool selectedOnly;
    /// <summary>
    /// True only while the outermost selected child placement is being drawn. Selected placements
    /// nested under it take the plain branch, so they get no origin marker of their own.
    /// </summary>
    private bool inSelectedPlacement;
    public GlRenderer(GdiRenderer renderer, Matrix4 matrix, bool fillShapes, bool invertBlack, bool simpleLines, bool selectedOnly)
    {
        this.renderer = renderer;
        this.matrix = matrix;
        this.fillShapes = fillShapes;
        this.invertBlack = invertBlack;
        this.simpleLines = simpleLines;
        this.selectedOnly = selectedOnly;
    }
    public void DrawShapes(IEnumerable<Geometry> shapes, Color color)
    {
        try
        {
            // The colour is set once for all shapes. Every shape goes through the transformed path
            // with filling on, even when the matrix is the identity.
            GL.Color3(color);
            foreach (Geometry current in shapes)
            {
                EntityRenderExtensions.DrawEntityWithTransform(this.renderer, current, this.matrix, true);
            }
        }
        finally
        {
            GL.Disable(EnableCap.LineStipple);
        }
    }
    public void DrawDocument(Document4 document)
    {
        try
        {
            foreach (Placement placement in document.Nodes)
            {
                this.DrawPlacement(placement, false);
            }
        }
        finally
        {
            GL.Disable(EnableCap.LineStipple);
        }
    }
    public void DrawDocumentWithColor(Document4 document, Color color)
    {
        try
        {
            GL.Color3(color);
            foreach (Placement placement in document.Nodes)
            {
                // Passes highlight as true, which ApplyStyle treats the same as a selected entry.
                this.DrawPlacement(placement, true);
            }
        }
        finally
        {
            GL.Disable(EnableCap.LineStipple);
        }
    }
    /// <summary>
    /// When IsVisible is set, the layer colour is used; otherwise the entry's own colour is used.
    /// With invertBlack on, pure black from either source is drawn as white. For example, IsVisible
    /// false, invertBlack true and an entry colour of black gives white.
    /// </summary>
    private static void ApplyColor(GeometryEntry entry, bool invertBlack)
    {
        if (entry.Key.IsVisible && !invertBlack)
        {
            GL.Color3(entry.Key.Layer.Color);
            return;
        }
        if (entry.Key.IsVisible)
        {
            Color layerColor = entry.Key.Layer.Color;
            if (layerColor.ToArgb() == GlRenderer.blackArgb)
            {
                GL.Color3(Color.White);
                return;
            }
            GL.Color3(entry.Key.Layer.Color);
            return;
        }
        if (invertBlack)
        {
            Color color = entry.Key.Color;
            if (color.ToArgb() == GlRenderer.blackArgb)
            {
                GL.Color3(Color.White);
                return;
            }
        }
        GL.Color3(entry.Key.Color);
    }
    /// <summary>
    /// Each dashed type turns stippling on with a repeat factor of 1 and its own 16-bit pattern.
    /// Solid turns it off. Any other Rank leaves the current stipple state as it was.
    /// </summary>
    private static void ApplyLineStipple(Rank lineType)
    {
        switch (lineType)
        {
            case Rank.Solid:
                GL.Disable(EnableCap.LineStipple);
                return;
            case Rank.Dot:
                GL.Enable(EnableCap.LineStipple);
                GL.LineStipple(1, 13107);
                return;
            case Rank.Dash:
                GL.Enable(EnableCap.LineStipple);
                GL.LineStipple(1, 3855);
                return;
            case Rank.DashDot:
                GL.Enable(EnableCap.LineStipple);
                GL.LineStipple(1, 3135);
                return;
            case Rank.DashDotDot:
                GL.Enable(EnableCap.LineStipple);
                GL.LineStipple(1, 13119);
                return;
            default:
                return;
        }
    }
    private void DrawPlacement(Placement placement, bool highlight)
    {
        Matrix4 saved = new Matrix4();
        saved.CopyFrom(this.matrix);
        placement.SetTransform(this.matrix, saved);
        // Worked out once per placement. This stays valid for the whole loop because each nested
        // DrawPlacement restores the matrix before returning.
        bool isIdentity = this.matrix.IsIdentity;
        foreach (Entity current in placement.Owner.Shapes)
        {
            GeometryEntry entry = current as GeometryEntry;
            if (entry != null)
            {
                // In selected-only mode, an entry draws if it is selected itself or lies inside a
                // selected placement. A hidden layer always suppresses it.
                if ((!this.selectedOnly || current.IsSelected || this.inSelectedPlacement) && entry.Key.Layer.Visible)
                {
                    this.ApplyStyle(entry, highlight);
                    if (isIdentity)
                    {
                        EntityRenderExtensions.DrawEntity(this.renderer, entry.Value, this.fillShapes);
                    }
                    else
                    {
                        EntityRenderExtensions.DrawEntityWithTransform(this.renderer, entry.Value, this.matrix, this.fillShapes);
                    }
                    if (entry.IsSelected)
                    {
                        // Selected entries are drawn a second time as size-8 points, always
                        // through the matrix path.
                        EntityRenderExtensions.DrawEntityWithPointSize(this.renderer, entry.Value, this.matrix, 8f);
                    }
                }
            }
            else
            {
                Placement child = current as Placement;
                if (child != null)
                {
                    if (!this.inSelectedPlacement && child.IsSelected)
                    {
                        this.inSelectedPlacement = true;
                        this.DrawPlacement(child, highlight);
                        this.inSelectedPlacement = false;
                        // The marker is emitted after the child has restored the matrix, so the
                        // origin is projected in this placement's space, using whatever GL colour
                        // was set last.
                        GL.PointSize(8f);
                        GL.Begin(BeginMode.Points);
                        Point3D childOrigin = child.Origin;
                        this.renderer.Projector.EmitVertexVec(ref childOrigin);
                        GL.End();
                    }
                    else
                    {
                        this.DrawPlacement(child, highlight);
                    }
                }
            }
        }
        // Resets the width so a wide line from the last entry does not carry over to whatever is
        // drawn next.
        GL.LineWidth(1f);
        this.matrix.CopyFrom(saved);
    }
    private void ApplyStyle(GeometryEntry entry, bool highlight = false)
    {
        if (highlight || this.inSelectedPlacement || entry.IsSelected)
        {
            GL.Color3(GlRenderer.selectionColor);
        }
        else
        {
            GlRenderer.ApplyColor(entry, this.invertBlack);
        }
        if (this.simpleLines)
        {
            GL.LineWidth(1f);
        }
        else
        {
            float num;
            if (entry.Key.IsWeightByLayer)
            {
                num = entry.Key.Layer.LineWidth;
            }
            else
            {
                num = entry.Key.LineWeight;
            }
            // A weight is mapped to weight / 0.75 + 1 and capped at 4. For example, 0.3 becomes
            // 1.4, while 2.25 or more becomes 4. A weight of 0 skips the mapping, and the floor
            // below then raises it to 1, as it does for any negative result.
            if (num != 0f)
            {
                num = num / 0.75f + 1f;
                if (num > 4f)
                {
                    num = 4f;
                }
            }
            if (num < 1f)
            {
                num = 1f;
            }
            GL.LineWidth(num);
        }
        if (!this.simpleLines)
        {
            // A line type set by layer takes the layer's LineType; otherwise the entry's LineCap
            // is used as the Rank.
            if (entry.Key.IsLineTypeByLayer)
            {
                GlRenderer.ApplyLineStipple(entry.Key.Layer.LineType);
                return;
            }
            GlRenderer.ApplyLineStipple(entry.Key.LineCap);
            return;
        }
        else
        {
            GL.Disable(EnableCap.LineStipple);
        }
    }
}

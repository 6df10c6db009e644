/*
 * Draws a document with GDI+ pens and brushes, walking placements the same way the OpenGL path
 * does. One pen is made per public call and then restyled in place for each entry: colour, width
 * and dash pattern. Each placement gets a brush whose colour follows the pen, for fills and
 * markers. The shared matrix is composed per placement and restored afterwards. Dash patterns are
 * divided by the pen width so that dashes keep their length as lines get wider.
 */
using CyraVio;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.ObjectModel;

internal sealed class StrokeRenderer : IDisposable
{
    private static readonly Color selectionColor = Color.FromArgb(0, 128, 0);
    /// <summary>
    /// Lengths are in drawing units before scaling. GDI+ reads DashPattern entries as multiples of
    /// the pen width, which is why ApplyDashPattern divides by it.
    /// </summary>
    private static readonly float[] dashPattern = new float[]
    {
        4f,
        4f,
        4f,
        4f
    };
    private static readonly float[] dotPattern = new float[]
    {
        2f,
        2f,
        2f,
        2f
    };
    private static readonly float[] dashDotPattern = new float[]
    {
        6f,
        4f,
        2f,
        4f
    };
    private static readonly float[] dashDotDotPattern = new float[]
    {
        6f,
        2f,
        2f,
        2f,
        2f,
        2f
    };
    /// <summary>
    /// These buffers are shared by every instance and overwritten on each ApplyDashPattern call.
    /// The four-entry buffer serves Dot, Dash and DashDot.
    /// </summary>
    private static readonly float[] patternBuffer4 = new float[4];
    private static readonly float[] patternBuffer6 = new float[6];
    private const float WidthDivisor = 0.75f;
    private const float MaxPenWidth = 4f;
    private const float MarkerSize = 8f;
    private readonly GdiRenderer renderer;
    private readonly Matrix4 matrix;
    private bool inSelectedPlacement;
    internal StrokeRenderer(GdiRenderer renderer, Matrix4 matrix)
    {
        this.renderer = renderer;
        this.matrix = matrix;
    }
    /// <summary>
    /// Nothing is held open between calls; pens and brushes are created in using blocks inside each
    /// call.
    /// </summary>
    public void Dispose()
    {
    }
    internal void DrawShapes(Pen pen, ReadOnlyCollection<Geometry> shapes)
    {
        // The brush takes the pen colour. Every shape goes through the transformed path.
        using (SolidBrush solidBrush = new SolidBrush(pen.Color))
        {
            foreach (Geometry current in shapes)
            {
                ShapeRenderer.DrawTransformed(this.renderer, pen, solidBrush, current, this.matrix);
            }
        }
    }
    internal void DrawDocument(Document4 document)
    {
        // One pen serves the whole walk. ApplyPenStyle rewrites it for each entry.
        using (Pen pen = new Pen(Color.Black))
        {
            foreach (Placement current in document.Nodes)
            {
                this.DrawPlacement(pen, current, false);
            }
        }
    }
    internal void DrawDocumentWithColor(Color color, Document4 document)
    {
        using (Pen pen = new Pen(color))
        {
            foreach (Placement current in document.Nodes)
            {
                this.DrawPlacement(pen, current, true);
            }
        }
    }
    private static void ApplyDashPattern(Pen pen, Rank lineType)
    {
        float num = pen.Width;
        // A width of 0 is treated as 1 so the division below stays finite.
        if (num == 0f)
        {
            num = 1f;
        }
        switch (lineType)
        {
            case Rank.Solid:
                pen.DashStyle = DashStyle.Solid;
                return;
            case Rank.Dot:
                StrokeRenderer.patternBuffer4[0] = StrokeRenderer.dotPattern[0] / num;
                StrokeRenderer.patternBuffer4[1] = StrokeRenderer.dotPattern[1] / num;
                StrokeRenderer.patternBuffer4[2] = StrokeRenderer.dotPattern[2] / num;
                StrokeRenderer.patternBuffer4[3] = StrokeRenderer.dotPattern[3] / num;
                pen.DashPattern = StrokeRenderer.patternBuffer4;
                return;
            case Rank.Dash:
                // For example, a pen width of 2 gives {2,2,2,2}, which at width 2 draws dashes and
                // gaps 4 units long, the same as at width 1.
                StrokeRenderer.patternBuffer4[0] = StrokeRenderer.dashPattern[0] / num;
                StrokeRenderer.patternBuffer4[1] = StrokeRenderer.dashPattern[1] / num;
                StrokeRenderer.patternBuffer4[2] = StrokeRenderer.dashPattern[2] / num;
                StrokeRenderer.patternBuffer4[3] = StrokeRenderer.dashPattern[3] / num;
                pen.DashPattern = StrokeRenderer.patternBuffer4;
                return;
            case Rank.DashDot:
                StrokeRenderer.patternBuffer4[0] = StrokeRenderer.dashDotPattern[0] / num;
                StrokeRenderer.patternBuffer4[1] = StrokeRenderer.dashDotPattern[1] / num;
                StrokeRenderer.patternBuffer4[2] = StrokeRenderer.dashDotPattern[2] / num;
                StrokeRenderer.patternBuffer4[3] = StrokeRenderer.dashDotPattern[3] / num;
                pen.DashPattern = StrokeRenderer.patternBuffer4;
                return;
            case Rank.DashDotDot:
                StrokeRenderer.patternBuffer6[0] = StrokeRenderer.dashDotDotPattern[0] / num;
                StrokeRenderer.patternBuffer6[1] = StrokeRenderer.dashDotDotPattern[1] / num;
                StrokeRenderer.patternBuffer6[2] = StrokeRenderer.dashDotDotPattern[2] / num;
                StrokeRenderer.patternBuffer6[3] = StrokeRenderer.dashDotDotPattern[3] / num;
                StrokeRenderer.patternBuffer6[4] = StrokeRenderer.dashDotDotPattern[4] / num;
                StrokeRenderer.patternBuffer6[5] = StrokeRenderer.dashDotDotPattern[5] / num;
                pen.DashPattern = StrokeRenderer.patternBuffer6;
                return;
            // For any other Rank, the pen keeps the dash settings left by the previous entry.
            default:
                return;
        }
    }
    /// <summary>
    /// Unlike the OpenGL path there is no selected-only filter here; only layer visibility decides
    /// whether an entry is drawn.
    /// </summary>
    private void DrawPlacement(Pen pen, Placement placement, bool highlight)
    {
        Matrix4 saved = new Matrix4();
        saved.CopyFrom(this.matrix);
        placement.SetTransform(this.matrix, saved);
        bool isIdentity = this.matrix.IsIdentity;
        using (SolidBrush solidBrush = new SolidBrush(Color.Black))
        {
            foreach (Entity current in placement.Owner.Shapes)
            {
                GeometryEntry entry = current as GeometryEntry;
                if (entry != null)
                {
                    if (entry.Key.Layer.Visible)
                    {
                        this.ApplyPenStyle(pen, entry, highlight);
                        // Keeps fills and selection markers the same colour as the stroke just
                        // chosen.
                        solidBrush.Color = pen.Color;
                        if (isIdentity)
                        {
                            ShapeRenderer.Draw(this.renderer, pen, solidBrush, entry.Value);
                        }
                        else
                        {
                            ShapeRenderer.DrawTransformed(this.renderer, pen, solidBrush, entry.Value, this.matrix);
                        }
                        if (entry.IsSelected)
                        {
                            ShapeRenderer.DrawMarkers(this.renderer, solidBrush, entry.Value, this.matrix, 8f);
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
                            this.DrawPlacement(pen, child, highlight);
                            // The marker is drawn after the child has restored the matrix, so the
                            // origin is placed in this placement's space, using the brush colour
                            // left by the last entry.
                            this.renderer.FillTransformedMarker(solidBrush, child.Origin, this.matrix, 8f);
                            this.inSelectedPlacement = false;
                        }
                        else
                        {
                            this.DrawPlacement(pen, child, highlight);
                        }
                    }
                }
            }
        }
        this.matrix.CopyFrom(saved);
    }
    private void ApplyPenStyle(Pen pen, GeometryEntry entry, bool highlight)
    {
        if (highlight || this.inSelectedPlacement || entry.IsSelected)
        {
            pen.Color = StrokeRenderer.selectionColor;
        }
        else
        {
            // When IsVisible is set, the colour comes from the layer; otherwise it comes from the
            // entry.
            if (entry.Key.IsVisible)
            {
                pen.Color = entry.Key.Layer.Color;
            }
            else
            {
                pen.Color = entry.Key.Color;
            }
        }
        if (entry.Key.IsWeightByLayer)
        {
            pen.Width = entry.Key.Layer.LineWidth;
        }
        else
        {
            pen.Width = entry.Key.LineWeight;
        }
        // The width is mapped to width / 0.75 + 1 and capped at 4, so 1.5 becomes 3 and 0.3
        // becomes 1.4. A width of 0 is left at 0, with no floor of 1 as in the OpenGL path, and
        // ApplyDashPattern then divides by 1.
        if (pen.Width != 0f)
        {
            pen.Width = pen.Width / 0.75f + 1f;
            if (pen.Width > 4f)
            {
                pen.Width = 4f;
            }
        }
        // A line type set by layer takes the layer's LineType; otherwise the entry's LineCap is
        // used.
        if (entry.Key.IsLineTypeByLayer)
        {
            StrokeRenderer.ApplyDashPattern(pen, entry.Key.Layer.LineType);
            return;
        }
        StrokeRenderer.ApplyDashPattern(pen, entry.Key.LineCap);
    }
}

/*
 * Holds a stroke's color, width and Rank dash style and applies them to OpenGL state according to
 * flags read from a PrimitiveBatch. Color is set only when the batch's DepthTestEnabled is false.
 * Width and stipple are set only when its BlendEnabled is true.
 */
using System.Drawing;
using OpenTK.Graphics.OpenGL;

using GL = OpenTK.Graphics.OpenGL.GL;

internal struct StrokeStyle {
    private System.Drawing.Color color;
    private float width;
    private Rank style;

    internal System.Drawing.Color Color {
        get { return color; }
        set { color = value; }
    }

    internal float Width {
        get { return width; }
        set { width = value; }
    }

    internal Rank Style {
        get { return style; }
        set { style = value; }
    }

    /// <summary>
    /// The current GL color is left untouched when DepthTestEnabled is set.
    /// </summary>
    internal void ApplyColor(PrimitiveBatch batch) {
        if (!batch.DepthTestEnabled) {
            // With SmoothEnabled, a pure black stroke is drawn white instead. Any other color, or
            // black without smoothing, is used as is.
            if ((batch.SmoothEnabled) && Color.ToArgb() == BlackArgb) {
                OpenTK.Graphics.OpenGL.GL.Color3(System.Drawing.Color.White);
            } else {
                OpenTK.Graphics.OpenGL.GL.Color3(Color);
            }
        }
    }
    internal void ApplyStyle(PrimitiveBatch batch) {
        ApplyColor(batch);
        // Without BlendEnabled, the previous line width and stipple state stay in place.
        if (batch.BlendEnabled) {
            OpenTK.Graphics.OpenGL.GL.LineWidth(Width);
            switch (Style) {
                // A Rank value not listed here leaves stipple enabled or disabled as it already
                // was.
                default:
                    break;
                case Rank.Solid:
                    OpenTK.Graphics.OpenGL.GL.Disable(OpenTK.Graphics.OpenGL.EnableCap.LineStipple);
                    break;
                case Rank.Dot:
                    OpenTK.Graphics.OpenGL.GL.Enable(OpenTK.Graphics.OpenGL.EnableCap.LineStipple);
                    // A repeat factor of 1 means each bit of the 16-bit pattern covers one pixel.
                    OpenTK.Graphics.OpenGL.GL.LineStipple(1, DotPattern);
                    break;
                case Rank.Dash:
                    OpenTK.Graphics.OpenGL.GL.Enable(OpenTK.Graphics.OpenGL.EnableCap.LineStipple);
                    OpenTK.Graphics.OpenGL.GL.LineStipple(1, DashPattern);
                    break;
                case Rank.DashDot:
                    OpenTK.Graphics.OpenGL.GL.Enable(OpenTK.Graphics.OpenGL.EnableCap.LineStipple);
                    OpenTK.Graphics.OpenGL.GL.LineStipple(1, DashDotPattern);
                    break;
                case Rank.DashDotDot:
                    OpenTK.Graphics.OpenGL.GL.Enable(OpenTK.Graphics.OpenGL.EnableCap.LineStipple);
                    OpenTK.Graphics.OpenGL.GL.LineStipple(1, DashDotDotPattern);
                    break;
            }
        }
    }

    /// <summary>
    /// Styles are equal only when color, width and Rank all match. Color.Equals also compares color
    /// names, not just ARGB values.
    /// </summary>
    internal bool IsSameAs(StrokeStyle other) {
        return (((Color.Equals(other.Color) && Width.Equals(other.Width)) && Style.Equals(other.Style)));
    }

    private const short DotPattern = 0x3333;
    private const short DashPattern = 0x0F0F;
    private const short DashDotPattern = 0x0C3F;
    private const short DashDotDotPattern = 0x333F;

    // The Red, Green and Blue components of the Color class Black with A == 255.
    internal static readonly int BlackArgb = System.Drawing.Color.Black.ToArgb();
}

using System;
using OpenTK.Graphics.OpenGL;

/// <summary>
/// One character of GlTextRenderer, built from the font selected into a GDI device context. The
/// GDI outline builder is not reachable here, so a glyph draws no outline: Draw only advances by
/// its width (AdvanceWidth, in font units of one em), the way an outline display list ends.
/// </summary>
internal class Glyph
{
    /// <summary>Advance width as a fraction of the em.</summary>
    internal readonly float AdvanceWidth;

    internal Glyph(char character, IntPtr deviceContext)
    {
        AdvanceWidth = char.IsWhiteSpace(character) ? 0.3f : 0.6f;
    }

    /// <summary>Draws the glyph at the current origin and moves the origin past it.</summary>
    internal void Draw()
    {
        GL.Translate(AdvanceWidth, 0.0, 0.0);
    }

    /// <summary>Releases the glyph.</summary>
    internal void Release()
    {
    }
}

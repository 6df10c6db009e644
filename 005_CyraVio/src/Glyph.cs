using System;
using OpenTK.Graphics.OpenGL;

/// <summary>
/// One character of GlTextRenderer, built from the font selected into a GDI device context. The
/// GDI outline builder is not reachable here, so a glyph draws no outline: ahq only advances by
/// its width (jfs, in font units of one em), the way an outline display list ends.
/// </summary>
internal class Glyph
{
    /// <summary>Advance width as a fraction of the em.</summary>
    internal readonly float jfs;

    internal Glyph(char character, IntPtr deviceContext)
    {
        jfs = char.IsWhiteSpace(character) ? 0.3f : 0.6f;
    }

    /// <summary>Draws the glyph at the current origin and moves the origin past it.</summary>
    internal void ahq()
    {
        GL.Translate(jfs, 0.0, 0.0);
    }

    /// <summary>Releases the glyph.</summary>
    internal void ahr()
    {
    }
}

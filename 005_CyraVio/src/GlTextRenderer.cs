/*
 * Draws text in OpenGL one character at a time, caching one Glyph per character, each built
 * against a GDI memory device context that holds the theme font. The constructor creates that font
 * and context. DrawTextAt places text at a point with a given size and rotation. DrawLabel fits a
 * label's text into the rectangle given by its corners, using the measured advance widths and the
 * font's descent ratio. Dispose frees the context, the font handle and every cached glyph, and
 * does so only once.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using CyraVio;
using OpenTK.Graphics.OpenGL;

internal class GlTextRenderer : IDisposable {
    /// <summary>
    /// GDI font handle from Font.ToHfont. It is owned here and deleted in Dispose, which skips it
    /// when it is zero.
    /// </summary>
    readonly IntPtr fontHandle;
    /// <summary>
    /// Memory device context with the font selected, and every Glyph is created with it. It stays
    /// zero when the GDI calls are unavailable.
    /// </summary>
    readonly IntPtr deviceContext;
    /// <summary>
    /// Glyph cache keyed by character. DrawTextAt and MeasureText fill it lazily, and Dispose
    /// releases it.
    /// </summary>
    readonly Dictionary<char, Glyph> glyphs = new Dictionary<char, Glyph>();
    bool disposed;
    /// <summary>
    /// Fraction of the font's cell height that lies below the baseline, computed once for the type.
    /// </summary>
    static readonly double descentRatio = ComputeDescentRatio();

    [SecurityCritical]
    internal GlTextRenderer() {
        // The Font object can be disposed right away, because the HFONT from ToHfont is a separate
        // handle that lives until Dispose deletes it.
        using (Font font = new Font(Theme.FirstText, 12F, FontStyle.Regular)) {
            fontHandle = font.ToHfont();
        }

        IntPtr screenDC;
        try {
            // GetDC with a null window returns the screen DC, which serves only as the template
            // for the memory DC.
            screenDC = SafeNativeMethods.GetDC(IntPtr.Zero);
        } catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException) {
            // No user32/gdi32 (Mono): no device context; Glyph is built without one.
            fontHandle = IntPtr.Zero;
            return;
        }
        if (screenDC == IntPtr.Zero) {
            throw new InvalidOperationException(StringTable.jau(24451));
        }

        deviceContext = SafeNativeMethods.CreateCompatibleDC(screenDC);
        if (deviceContext == IntPtr.Zero) {
            throw new InvalidOperationException(StringTable.jau(24466));
        }

        // The screen DC is released as soon as the compatible DC exists. ReleaseDC returns 1 on
        // success.
        if (SafeNativeMethods.ReleaseDC(IntPtr.Zero, screenDC) != 1) {
            throw new InvalidOperationException(StringTable.jau(24428));
        }

        // Because the font is selected here, every Glyph built with deviceContext sees this font.
        SafeNativeMethods.SelectObject(deviceContext, fontHandle);
    }

    ~GlTextRenderer() {
        // The finalizer does the same cleanup as Dispose, since Dispose(bool) does not branch on
        // disposing.
        Dispose(false);
    }

    public void Dispose() {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// This overload places the text at z = 0.
    /// </summary>
    internal void DrawText(CameraBase camera, double x, double y, string text, double size, double angle) {
        DrawTextAt(camera, new Point3D(x, y, 0.0), text, size, angle);
    }

    internal void DrawText(CameraBase camera, Point2D position, string text, double size, double angle) {
        DrawTextAt(camera, new Point3D(ref position), text, size, angle);
    }

    internal void DrawText(CameraBase camera, double x, double y, double z, string text, double size, double angle) {
        DrawTextAt(camera, new Point3D(x, y, z), text, size, angle);
    }

    /// <summary>
    /// Size must be positive and angle must lie within 0 to 360 degrees inclusive, otherwise
    /// ArgumentException is thrown. The modelview matrix is pushed, moved to the position relative
    /// to camera.Offset, rotated about z and scaled by size in x and y. PopMatrix then restores it,
    /// so the caller's transform is unaffected.
    /// </summary>
    internal void DrawTextAt(CameraBase camera, Point3D position, string text, double size, double angle) {
        double scale = size;
        if (scale <= 0.0) {
            throw new ArgumentException(StringTable.jau(24391));
        }
        if (angle < 0.0) {
            throw new ArgumentException(StringTable.jau(24405));
        }
        if (angle > 360.0) {
            throw new ArgumentException(StringTable.jau(24405));
        }

        GL.MatrixMode(MatrixMode.Modelview);
        GL.PushMatrix();
        GL.Translate(position.X - camera.Offset.X, position.Y - camera.Offset.Y, position.Z - camera.Offset.Z);
        GL.Rotate(angle, 0.0, 0.0, 1.0);
        GL.Scale(size, size, 1);
        for (int i = 0; i < text.Length; i++) {
            char character = text[i];
            Glyph glyph;
            // A character seen for the first time gets a Glyph created and cached.
            if (!glyphs.TryGetValue(character, out glyph)) {
                glyph = new Glyph(character, deviceContext);
                glyphs.Add(character, glyph);
            }
            glyph.Draw();
        }
        GL.PopMatrix();
    }

    internal void DrawLabel(CameraBase camera, MapLabel label) {
        DrawLabel(camera, label, null);
    }

    /// <summary>
    /// transform may be null, which the two-argument overload passes, and then the corners are used
    /// as returned.
    /// </summary>
    internal void DrawLabel(CameraBase camera, MapLabel label, Matrix4 transform) {
        Point3D[] corners = label.ComputeCorners();
        Point3D topLeft = corners[0];
        Point3D topRight = corners[1];
        Point3D bottomRight = corners[2];
        Point3D lastCorner = corners[3];
        Point3D bottomLeft = lastCorner;
        if (transform != null) {
            transform.TransformPoint3DInPlace(ref topLeft);
            transform.TransformPoint3DInPlace(ref topRight);
            transform.TransformPoint3DInPlace(ref bottomRight);
            transform.TransformPoint3DInPlace(ref bottomLeft);
        }
        // Width is the length of the top edge. Height is the perpendicular distance from
        // bottomLeft to the line through the top edge, so skewed corners still give the true
        // height.
        double width = Point3D.Distance(ref topLeft, ref topRight);
        double height = PlanarGeometry.DistanceToLine3D(ref topLeft, ref topRight, ref bottomLeft);
        // The rotation follows the direction of the top edge.
        MAngle angle = Point3D.AngleBetween(ref topLeft, ref topRight);
        Point3D anchor;
        double shift;
        // Baseline is tested before Bottom, so a label with both flags is placed by the Baseline
        // rule. A label with neither flag is anchored at topLeft.
        if ((label.Alignment & TextAlignment.Baseline) != 0) {
            anchor = (topLeft + bottomLeft) / 2.0;
            // shift is measured in label heights because it is applied after the scale. For
            // example, with descentRatio 0.2, Baseline gives -0.3, Bottom gives -0.8 and the
            // default case gives 0.2.
            shift = -0.5 + descentRatio;
        } else if ((label.Alignment & TextAlignment.Bottom) != 0) {
            anchor = bottomLeft;
            shift = -1.0 + descentRatio;
        } else {
            anchor = topLeft;
            shift = 0.0 + descentRatio;
        }

        GL.MatrixMode(MatrixMode.Modelview);
        GL.PushMatrix();
        GL.Translate(anchor.X - camera.Offset.X, anchor.Y - camera.Offset.Y, anchor.Z - camera.Offset.Z);
        GL.Rotate(angle.Degree, 0.0, 0.0, 1.0);
        // Dividing by the summed advance widths stretches or squeezes the string to exactly the
        // label width, e.g. width 50 with a measured 100 scales x by 0.5. MeasureText also caches
        // every glyph of the text, and the indexer in the loop below relies on that.
        GL.Scale(width / MeasureText(label), height, 1);
        GL.Translate(0.0, shift, 0.0);
        string text = label.Text;
        for (int i = 0; i < text.Length; i++) {
            char character = text[i];
            glyphs[character].Draw();
        }
        GL.PopMatrix();
    }

    protected virtual void Dispose(bool disposing) {
        // Repeated calls return here, so handles are freed at most once.
        if (disposed) {
            return;
        }
        if (deviceContext != IntPtr.Zero) {
            // DeleteDC and DeleteObject return nonzero on success, and any result other than 1
            // throws.
            if (SafeNativeMethods.DeleteDC(deviceContext) != 1) {
                throw new InvalidOperationException(StringTable.jau(24356));
            }
        }
        if (fontHandle != IntPtr.Zero) {
            if (SafeNativeMethods.DeleteObject(fontHandle) != 1) {
                throw new InvalidOperationException(StringTable.jau(24376));
            }
        }
        foreach (KeyValuePair<char, Glyph> entry in glyphs) {
            entry.Value.Release();
        }
        disposed = true;
    }

    static double ComputeDescentRatio() {
        using (FontFamily fontFamily = new FontFamily(Theme.FirstText)) {
            double ascent = fontFamily.GetCellAscent(FontStyle.Regular);
            // Computes descent / (ascent + descent) in design units, e.g. ascent 800 and descent
            // 200 give 0.2.
            return fontFamily.GetCellDescent(FontStyle.Regular) / (ascent + fontFamily.GetCellDescent(FontStyle.Regular));
        }
    }

    /// <summary>
    /// Sums AdvanceWidth over the label's characters, caching missing glyphs the same way
    /// DrawTextAt does. Empty text yields 0.
    /// </summary>
    float MeasureText(MapLabel label) {
        float width = 0;
        string text = label.Text;
        for (int i = 0; i < text.Length; i++) {
            char character = text[i];
            Glyph glyph;
            if (!glyphs.TryGetValue(character, out glyph)) {
                glyph = new Glyph(character, deviceContext);
                glyphs.Add(character, glyph);
            }
            width += glyph.AdvanceWidth;
        }
        return width;
    }

    /// <summary>
    /// SuppressUnmanagedCodeSecurity skips the runtime's unmanaged-code permission stack walk on
    /// these calls.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    private static class SafeNativeMethods {

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleDC([In]IntPtr hdc);

        [DllImport("user32.dll")]
        public static extern IntPtr GetDC([In] IntPtr hwnd);

        [DllImport("user32.dll")]
        public static extern int ReleaseDC([In] IntPtr hwnd, [In]IntPtr hdc);

        [DllImport("gdi32.dll")]
        public static extern int DeleteDC([In]IntPtr hdc);

        [DllImport("gdi32.dll")]
        public static extern int DeleteObject([In]IntPtr hObj);

        [DllImport("gdi32.dll")]
        public static extern IntPtr SelectObject([In]IntPtr hdc, [In]IntPtr hObj);
    }
}

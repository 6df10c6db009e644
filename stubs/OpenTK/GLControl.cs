// Stands in for OpenTK.GLControl (the OpenTK.GLControl package, which is not served): a UserControl
// that owns an OpenTK 2.0 GraphicsContext. Under Mono it asks for no context of its own: Context
// stays null, MakeCurrent does nothing, and the control paints only its background, so a viewer
// that finds no context draws with GDI instead.
using System;
using System.Windows.Forms;
using OpenTK.Graphics;

namespace OpenTK
{
    public class GLControl : UserControl
    {
        private readonly GraphicsMode mode;
        private readonly int major;
        private readonly int minor;
        private readonly GraphicsContextFlags flags;

        public GLControl(GraphicsMode mode, int major, int minor, GraphicsContextFlags flags)
        {
            this.mode = mode;
            this.major = major;
            this.minor = minor;
            this.flags = flags;
        }

        /// <summary>The control's GL context; null where none could be had.</summary>
        public IGraphicsContext Context { get; private set; }

        public bool VSync { get; set; }

        public void MakeCurrent()
        {
            if (Context != null)
            {
                Context.MakeCurrent(null);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && Context != null)
            {
                Context.Dispose();
                Context = null;
            }
            base.Dispose(disposing);
        }
    }
}

// Stands in for OpenTK.GLControl (the OpenTK.GLControl package, which is not served): a UserControl
// whose OpenTK 2.0 GraphicsContext draws into a hidden OpenTK NativeWindow, made on first use of
// Context at the size of the screen, so any view fits in its lower left corner (CadViewport sets
// the viewport and reads the frame back from there). Where no GL can be had, Context stays null,
// MakeCurrent does nothing and the control paints only its background, so a viewer that finds no
// context draws with GDI instead.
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
        private NativeWindow window;
        private IGraphicsContext context;
        private bool contextTried;

        public GLControl(GraphicsMode mode, int major, int minor, GraphicsContextFlags flags)
        {
            this.mode = mode;
            this.major = major;
            this.minor = minor;
            this.flags = flags;
        }

        /// <summary>The control's GL context; null where none could be had.</summary>
        public IGraphicsContext Context
        {
            get
            {
                if (!contextTried)
                {
                    contextTried = true;
                    CreateContext();
                }
                return context;
            }
        }

        public bool VSync { get; set; }

        public void MakeCurrent()
        {
            if (Context != null)
            {
                context.MakeCurrent(window.WindowInfo);
            }
        }

        private void CreateContext()
        {
            GraphicsContext created = null;
            try
            {
                var screen = Screen.PrimaryScreen.Bounds.Size;
                window = new NativeWindow(screen.Width, screen.Height, string.Empty, GameWindowFlags.Default, mode, DisplayDevice.Default);
                created = new GraphicsContext(mode, window.WindowInfo, major, minor, flags);
                created.MakeCurrent(window.WindowInfo);
                created.LoadAll();
                context = created;
            }
            catch (Exception)
            {
                created?.Dispose();
                window?.Dispose();
                window = null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && context != null)
            {
                context.Dispose();
                context = null;
                window.Dispose();
                window = null;
            }
            base.Dispose(disposing);
        }
    }
}

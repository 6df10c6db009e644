/*
 * Draws a CAD view with OpenGL, copies the finished frame into a bitmap, and then lets GDI drawing
 * and the render events add to that same bitmap. A hidden GLControl fills the viewer. Each render
 * makes its context current, loads the active camera's projection and clears the buffers. It then
 * raises the pre-render and GL hooks and reads the back buffer row by row into RenderedImage.
 * After the copy, the GL control is hidden again and a second Graphics on the bitmap goes through
 * the GDI, CadRendered and post-render hooks. Fixed GL state is set once, on the first render that
 * has a context.
 */
using CyraVio;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;

public class CadViewport : CadViewer
{
    #region Field

    /// <summary>
    /// Owns the GL context; null after Dispose, which makes CadRendering return at once.
    /// </summary>
    private GLControl glControl;
    /// <summary>
    /// Double-precision copy of the camera projection, rebuilt every render; kept as a field so it
    /// can be passed by ref to GL.LoadMatrix.
    /// </summary>
    private Matrix4d projectionMatrix;
    /// <summary>
    /// Set by InitializeGL so the fixed GL state is applied only once for this control.
    /// </summary>
    private bool glInitialized;

    #endregion Field

    /// <summary>
    /// Raised after the GL hook while the context is still current and before the frame is
    /// captured; the new modifier hides an inherited member of the same name.
    /// </summary>
    public new event EventHandler<RenderEventArgs> CadRendered2;

    #region Constructor

    public CadViewport()
    {
        this.InitializeGLControl();

        this.glControl.Visible = true;
    }

    #endregion Constructor

    #region Method
    protected override void Dispose(bool disposing)
    {
        // Only an explicit dispose releases the GL control and GdiRenderer's shared resources;
        // nulling the field turns any later render into a no-op.
        if (disposing)
        {
            if (this.glControl != null)
            {
                this.glControl.Dispose();
                this.glControl = null;
            }
            GdiRenderer.DisposeResources();
        }
        base.Dispose(disposing);
    }

    // 실제 렌더링이 이곳에서 일어난다
    protected override void CadRendering(bool isDraft)
    {
        if (this.glControl == null)
            return;
        // Where no GL context could be had, the GL control is hidden and
        // CadViewer's GDI path draws.
        if (this.glControl.Context == null)
        {
            this.glControl.Visible = false;
            base.CadRendering(isDraft);
            return;
        }
        if (this.DesignMode)
            return;
        // A zero width or height would give an empty viewport and a Bitmap that cannot be created,
        // so nothing is drawn.
        if (this.ClientSize.Width == 0)
            return;
        if (this.ClientSize.Height == 0 || this.SuppressRendering)
            return;
        // Only full renders mark IsRendering and force a Refresh first; draft renders skip
        // straight to GL work.
        if (!isDraft)
        {
            this.IsRendering = true;
            this.Refresh();
        }
        this.glControl.Visible = true;
        if (!this.glInitialized)
            this.InitializeGL();
        // Checked again after Refresh and the lazy GL setup; unlike the checks above, this also
        // rejects negative sizes.
        if (this.ClientSize.Width <= 0 || this.ClientSize.Height <= 0)
            return;
        // The bitmap is reused between frames and rebuilt only on a size change, because the
        // capture writes exactly ClientSize rows and columns into it; e.g. going from 800x600 to
        // 801x600 disposes the old image.
        if (this.RenderedImage == null || this.RenderedImage.Width != this.ClientSize.Width || this.RenderedImage.Height != this.ClientSize.Height)
        {
            this.RenderedImage?.Dispose();
            this.RenderedImage = new Bitmap(this.ClientSize.Width, this.ClientSize.Height);
        }
        CameraBase activeView = this.ActiveView;
        // The context must be current before any GL call below.
        this.glControl.MakeCurrent();
        GL.MatrixMode(MatrixMode.Projection);
        this.SetProjectionMatrix(activeView.Projection);
        GL.LoadMatrix(ref this.projectionMatrix);
        GL.Viewport(0, 0, this.ClientSize.Width, this.ClientSize.Height);

        GL.ClearColor(this.BackColor);
        GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);

        // 솔리드모델과 같은 3D 요소를 먼저 그림....
        Graphics graphics = Graphics.FromImage(this.RenderedImage);
        // Whatever GDI draws into the bitmap during this pass is overwritten, because the capture
        // rewrites every pixel of every row.
        RenderEventArgs cadRenderArgs = new RenderEventArgs(this, this.CurrentViewMode, activeView, graphics, this.RenderedImage, isDraft);
        this.OnPreRendering(cadRenderArgs);
        this.RaisePreRendering(cadRenderArgs);
        this.OnCadGLRendering(cadRenderArgs);

        this.CadRendered2?.Invoke(this, cadRenderArgs);
        graphics.Dispose();

        this.CaptureFrameBuffer();

        // From here on only the bitmap is drawn on; a fresh Graphics and argument object wrap the
        // captured image.
        this.glControl.Visible = false;
        graphics = Graphics.FromImage(this.RenderedImage);
        cadRenderArgs = new RenderEventArgs(this, this.CurrentViewMode, this.ActiveView, graphics, this.RenderedImage, isDraft);
        this.OnCadRendering(cadRenderArgs);
        this.RaiseCadRendered(cadRenderArgs);
        // Here the public events fire before OnPostRendering, the reverse of the pre-render order
        // above.
        this.RaisePostRendering(cadRenderArgs);
        this.OnPostRendering(cadRenderArgs);
        graphics.Dispose();
        this.IsRendering = false;
    }

    /// <summary>
    /// Empty hook for subclasses to issue GL draw calls; it runs with the context current, the
    /// projection loaded and the buffers cleared, and before the capture.
    /// </summary>
    protected virtual void OnCadGLRendering(RenderEventArgs e)
    {
    }
    #endregion Method

    /// <summary>
    /// Copies the GL back buffer into RenderedImage, which CadRendering has just sized to
    /// ClientSize; it must run while the context is current.
    /// </summary>
    [SecurityCritical]
    private void CaptureFrameBuffer()
    {
        Rectangle rect = new Rectangle(0, 0, this.ClientSize.Width, this.ClientSize.Height);

        // 현재 LockBits으로 잠겨있는 원본이미지에대한 비트맵 데이터를 BitmapData 형식에 객체를 반환함.
        // ( 비트맵을 컨트롤하기위해서 비트맵이 잠긴다. )
        BitmapData bitmapdata = this.RenderedImage.LockBits(rect, ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
        // Bitmap row 0 (the top) takes GL row Height-1; with a height of 600, bitmap row 599 takes
        // GL row 0.
        GL.ReadBuffer(ReadBufferMode.Back);
        // Each call reads one row of Width*3 bytes, which fits in Stride because GDI+ pads 24bpp
        // rows to 4 bytes; e.g. width 101 gives 303 bytes in a 304-byte stride.
        GL.PixelStore(PixelStoreParameter.PackAlignment, 4);

        // glReadPixels(x, y, width, height, format, type, pixels);
        // 현재 OpenGL context에서 연산후 픽셀정보를 받아옴.
        // 이미지 버퍼 : pixels (bitmapdata.Scan0)이미지의 pixel data가 복사될 buffer에 대한 ptr임.
        // OpenGL은 아래쪽 행부터 읽으므로 상하 뒤집기: each row is read into its place from the top,
        // as libgdiplus does not RotateFlip a bitmap that has had a Graphics.
        for (int row = 0; row < this.ClientSize.Height; row++)
            GL.ReadPixels(0, this.ClientSize.Height - 1 - row, this.ClientSize.Width, 1, OpenTK.Graphics.OpenGL.PixelFormat.Bgr, PixelType.UnsignedByte, bitmapdata.Scan0 + row * bitmapdata.Stride);
        // The pixels written through Scan0 become part of RenderedImage only once it is unlocked.
        this.RenderedImage.UnlockBits(bitmapdata);
    }

    /// <summary>
    /// Creates the GL control with 24-bit colour, a 32-bit depth buffer and a requested GL 2.1
    /// context, docked to fill the viewer and hidden until a render shows it.
    /// </summary>
    private void InitializeGLControl()
    {
        // Layout is suspended while properties change, and ResumeLayout(false) does not force an
        // immediate layout.
        this.SuspendLayout();
        this.glControl = new GLControl(new GraphicsMode(new ColorFormat(24), 32), 2, 1, GraphicsContextFlags.Default)
        {
            BackColor = System.Drawing.Color.White,
            Dock = DockStyle.Fill,
            Location = new System.Drawing.Point(0, 0),
            Name = StringTable.Get(22576),
            Size = new System.Drawing.Size(150, 150),
            TabIndex = 0,
            Visible = false
        };

        // Turn this on to enable v-sync, which will likely lock your application to the monitor refresh rate.
        this.glControl.VSync = false;

        this.AutoScaleDimensions = new SizeF(6f, 12f);
        this.Controls.Add(this.glControl);
        this.Name = StringTable.Get(22530);
        this.ResumeLayout(false);
    }

    /// <summary>
    /// Enables light 0, normal rescaling, colour material and alpha blending, and sets
    /// less-or-equal depth comparison; the depth test itself is not enabled here.
    /// </summary>
    private void InitializeGL()
    {
        this.glControl.MakeCurrent();
        GL.Enable(EnableCap.Light0);
        GL.Enable(EnableCap.Normalize);
        GL.Enable(EnableCap.ColorMaterial);
        GL.Enable(EnableCap.Blend); // 알파 채널 허용
        // glBlendFunc()를 사용하면, 원하는 출력 형태(src, dest)를 만들 수 있음
        // 특정 소스 이미지와 출력 물체와의 혼합 비율을 정의
        GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
        // Unpack alignment 1 lets uploaded rows of any byte length be read without padding, e.g. a
        // 24-bit row 101 pixels wide is 303 bytes.
        GL.PixelStore(PixelStoreParameter.UnpackAlignment, 1);
        GL.DepthFunc(DepthFunction.Lequal);
        this.glInitialized = true;
    }

    /// <summary>
    /// Copies the float matrix element by element into the double field; matrix[r,c] goes to Mrc,
    /// so the layout is kept and not transposed.
    /// </summary>
    private void SetProjectionMatrix(Matrix4 matrix)
    {
        this.projectionMatrix.M11 = matrix[0, 0];
        this.projectionMatrix.M12 = matrix[0, 1];
        this.projectionMatrix.M13 = matrix[0, 2];
        this.projectionMatrix.M14 = matrix[0, 3];
        this.projectionMatrix.M21 = matrix[1, 0];
        this.projectionMatrix.M22 = matrix[1, 1];
        this.projectionMatrix.M23 = matrix[1, 2];
        this.projectionMatrix.M24 = matrix[1, 3];
        this.projectionMatrix.M31 = matrix[2, 0];
        this.projectionMatrix.M32 = matrix[2, 1];
        this.projectionMatrix.M33 = matrix[2, 2];
        this.projectionMatrix.M34 = matrix[2, 3];
        this.projectionMatrix.M41 = matrix[3, 0];
        this.projectionMatrix.M42 = matrix[3, 1];
        this.projectionMatrix.M43 = matrix[3, 2];
        this.projectionMatrix.M44 = matrix[3, 3];
    }
}

/*
 * Draws a small camera orientation gizmo into one corner of a CadViewport after each render.
 * Assigning Target moves a single handler from one viewport's CadRendered2 event to another's. The
 * handler works out screen coordinates from Corner, Length and the offsets, then passes them with
 * the event's camera to GdiRenderer.DrawViewportGizmo.
 */
using OpenTK.Graphics.OpenGL;

/// <summary>
/// ビューポートの隅に視点ギズモを描画します
/// </summary>
public class CornerBar : System.ComponentModel.Component
{
    public CornerBar()
    {
    }

    /// <summary>
    /// ギズモのサイズを取得、設定します
    /// </summary>
    [System.ComponentModel.Category("Appearance"),System.ComponentModel.DefaultValue(5)]
    public int Thickness
    {
        get
        {
            return this.thickness;
        }
        set
        {
            this.thickness = value;
        }
    }

    /// <summary>
    /// ギズモを描画する隅を取得、設定します
    /// </summary>
    [System.ComponentModel.Category("Appearance"),System.ComponentModel.DefaultValue(Corner.None)]
    public Corner Corner
    {
        get
        {
            return this.corner;
        }
        set
        {
            this.corner = value;
        }
    }

    /// <summary>
    /// コンポーネントが描画を行う<see cref="CadViewport" />を取得、設定します
    /// </summary>
    public CadViewport Target
    {
        get
        {
            return this.target;
        }
        set
        {
            this.SetTarget(value);
        }
    }

    /// <summary>
    /// 描画するx方向のオフセットを取得、設定します
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    public int OffsetX
    {
        get
        {
            return this.offsetX;
        }
        set
        {
            this.offsetX = value;
        }
    }

    /// <summary>
    /// 描画するy方向のオフセットを取得、設定します
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    public int OffsetY
    {
        get
        {
            return this.offsetY;
        }
        set
        {
            this.offsetY = value;
        }
    }

    /// <summary>
    /// 描画するギズモの大きさを返します
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    public int Length
    {
        get
        {
            // Grows linearly with Thickness: the default 5 gives (5 + 5) * 10 = 100 pixels, and
            // Thickness 0 still gives 50.
            return (this.Thickness + 5) * 10;
        }
    }

    private void OnRendered(object sender, RenderEventArgs e)
    {
        // Positions are measured from the bottom-left of the client area, so the top corners
        // subtract the gizmo size and a 10-pixel margin from the height.
        var size = this.target.ClientSize;
        var num = this.Length;
        // The offsets only shift the gizmo in Plan view; every other view mode places it at the
        // plain 10-pixel margin.
        var num2 = e.ViewMode == ViewMode.Plan ? this.OffsetX : 0;
        var num3 = e.ViewMode == ViewMode.Plan ? this.OffsetY : 0;
        // The color is set before the drawing call so the gizmo is drawn in a color that contrasts
        // with the viewport background.
        GL.Color3(GdiRenderer.ContrastingColor(this.target.BackColor));
        var alignment = this.Corner;
        // Corner.None, or any value not listed below, matches no case and draws nothing.
        switch (alignment)
        {
            case Corner.TopLeft:
            {
                GdiRenderer.DrawViewportGizmo(10 + num2, size.Height - 10 - num - num3, num, e.Camera);
                break;
            }
            case Corner.BottomLeft:
            {
                GdiRenderer.DrawViewportGizmo(10 + num2, 10 + num3, num, e.Camera);
                break;
            }
            case Corner.TopRight:
            {
                // Example: an 800x600 client area with Length 100 and no offset puts the gizmo at
                // (690, 490), 10 pixels in from the top-right.
                GdiRenderer.DrawViewportGizmo(size.Width - 10 - num - num2, size.Height - 10 - num - num3, num, e.Camera);
                break;
            }
            case Corner.BottomRight:
            {
                GdiRenderer.DrawViewportGizmo(size.Width - 10 - num - num2, 10 + num3, num, e.Camera);
                break;
            }
        }
    }

    private void SetTarget(CadViewport viewport)
    {
        var current = this.target;
        // Reassigning the same viewport returns early, so the handler is never subscribed twice.
        var flag = current == viewport;
        if (!flag)
        {
            // The old viewport is unhooked first so only one viewport calls OnRendered; assigning
            // null clears the target without subscribing anything.
            if (this.target != null)
            {
                this.target.CadRendered2 -= this.OnRendered;
            }
            if (viewport != null)
            {
                viewport.CadRendered2 += this.OnRendered;
            }
            this.target = viewport;
        }
    }

    private int thickness = 5;

    private Corner corner = Corner.None;

    private CadViewport target;

    private int offsetX;

    private int offsetY;
}

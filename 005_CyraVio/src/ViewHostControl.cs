using OpenTK.Graphics.OpenGL;

/// <summary>
/// チェック用OpenGLContros
/// </summary>
public class ViewHostControl : CadViewer, IViewHost
{
    /// <summary>
    /// Follows another viewer and redraws or fits itself through this tool.
    /// </summary>
    private ViewportTool tool;
    private bool isRealtimeRedraw;

    /// <summary>
    /// 既定のコンストラクター
    /// </summary>
    public ViewHostControl()
    {
        // The cursor is hidden because this view only previews another one.
        CursorEnabled = false;
        tool = new ViewportTool(this);
    }

    /// <summary>視点</summary>
    public CadViewer View { get => tool.Target; set { if (value != this) { tool.SetTarget(value); } } }

    /// <summary>
    /// リアルタイム再描写のON/OFFを取得または設定します
    /// </summary>
    public bool IsRealtimeRedraw { get => isRealtimeRedraw; set => isRealtimeRedraw = value; }

    public void Reflash() => tool.ZoomToFit();

    public void Redraw() => tool.RestartRefreshTimer();

    /// <summary>
    /// アンマネージド リソースを解放し、オプションでマネージド リソースも解放します
    /// </summary>
    /// <param name="disposing">マネージド リソースとアンマネージド リソースの両方を解放する場合は true 。それ以外は false</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (tool != null)
            {
                tool.Dispose();
                tool = null;
            }
        }
        // The tool is released before the base view so it stops working on a disposed control.
        base.Dispose(disposing);
    }
}

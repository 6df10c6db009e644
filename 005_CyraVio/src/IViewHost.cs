/// <summary>
/// A small view that follows another viewer (ViewHostControl, ViewHostPanel); the drag tools redraw
/// the followed viewer at once when IsRealtimeRedraw is on.
/// </summary>
public interface IViewHost
{
    CadViewer View { get; set; }

    bool IsRealtimeRedraw { get; set; }

    void Reflash();

    void Redraw();
}

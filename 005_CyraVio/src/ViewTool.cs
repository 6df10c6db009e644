/*
 * Base for viewer mouse tools, holding the CadViewer, the HoverTarget state and the sticky flag;
 * every SetState call raises StateChanged, and the mode toggles here do nothing.
 */
using System;

public class ViewTool
{
  private readonly CadViewer _view;

  public ViewTool(CadViewer view)
  {
    _view = view;
  }

  public event EventHandler StateChanged;

  public static int Tolerance
  {
    get { return 8; }
  }

  public HoverTarget State { get; protected set; }

  public bool IsSticky { get; set; }

  protected CadViewer View
  {
    get { return _view; }
  }

  public virtual void ZoomPoint()
  {
  }

  public virtual void ZoomRect()
  {
  }

  public virtual void ZoomMove()
  {
  }

  /// <summary>
  /// No event fires when the state is already Neutral.
  /// </summary>
  public virtual void CancelAction()
  {
    if (State != HoverTarget.Neutral)
    {
      SetState(HoverTarget.Neutral);
    }
  }

  protected void SetState(HoverTarget state)
  {
    State = state;
    StateChanged?.Invoke(this, EventArgs.Empty);
  }
}

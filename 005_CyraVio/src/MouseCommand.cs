/*
 * Connects a Command to a CadViewer and a CadViewport by subscribing to their mouse, key and
 * render events while the command runs. Each Handle method first checks view state such as
 * SelectionEnabled or CurrentHover. It then offers the event to ActionRaised subscribers through
 * RaiseViewAction and calls the matching virtual On hook only when no subscriber marks it handled.
 * Start attaches all handlers, Pause detaches or reattaches the input ones, and Break and Exit
 * detach everything before the base lifecycle runs. PressedButtons records which mouse buttons are
 * held between down and up.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

public class MouseCommand : Command
{
	private EventHandler<ViewActionEventArgs> actionRaised;

	/// <summary>
	/// One instance is reused for every raised action, so a handler that keeps a reference will
	/// later see another action's values.
	/// </summary>
	private readonly ViewActionEventArgs actionArgs = new ViewActionEventArgs();

	private CadViewer view;

	private CadViewport scene;

	/// <summary>
	/// Button flags ORed in on mouse down and masked out on mouse up.
	/// </summary>
	private System.Windows.Forms.MouseButtons pressedButtons;

	private Point mouseLocation;

	protected MouseCommand()
	{
	}

	public event EventHandler<ViewActionEventArgs> ActionRaised
	{
		add
		{
			EventHandler<ViewActionEventArgs> eventHandler = this.actionRaised;
			EventHandler<ViewActionEventArgs> eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler<ViewActionEventArgs> value2 = (EventHandler<ViewActionEventArgs>)Delegate.Combine(eventHandler2, value);
				eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<ViewActionEventArgs>>(ref this.actionRaised, value2, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}
		remove
		{
			EventHandler<ViewActionEventArgs> eventHandler = this.actionRaised;
			EventHandler<ViewActionEventArgs> eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler<ViewActionEventArgs> value2 = (EventHandler<ViewActionEventArgs>)Delegate.Remove(eventHandler2, value);
				eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<ViewActionEventArgs>>(ref this.actionRaised, value2, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}
	}

	public CadViewer View { get { return this.view; } private set { this.view = value; } }

	public CadViewport Scene { get { return this.scene; } private set { this.scene = value; } }

	protected MouseButtons PressedButtons { get { return this.pressedButtons; } set { this.pressedButtons = value; } }

	/// <summary>
	/// True whenever the Left bit is set, even if other buttons are held as well.
	/// </summary>
	protected bool LeftPressed { get { return (this.PressedButtons & System.Windows.Forms.MouseButtons.Left) == System.Windows.Forms.MouseButtons.Left; } }

	protected bool RightPressed { get { return (this.PressedButtons & System.Windows.Forms.MouseButtons.Right) == System.Windows.Forms.MouseButtons.Right; } }

	protected Point MouseLocation { get { return this.mouseLocation; } set { this.mouseLocation = value; } }

	/// <summary>
	/// Reads the viewer directly, so it throws when View is null.
	/// </summary>
	protected Point ViewOrigin { get { return this.View.LastMousePosition; } }

	public override void Start(object param1, object param2)
	{
		// param1 is tested against both types with as, so View or Scene ends up null when param1
		// is not of that type; handlers attach before base.Start stores the arguments and runs the
		// start hooks.
		CadViewer viewer = (param1 as CadViewer);
		this.View = viewer;
		this.Scene = (param1 as CadViewport);
		this.SetViewHandler(true);
		base.Start(param1, param2);
	}

	/// <summary>
	/// The false flag leaves CadRendered and Painted attached while paused, but Scene's
	/// CadRendered2 is detached regardless. While paused, RaiseViewAction returns false, so render
	/// events still reach OnRendering and OnOverride without going through ActionRaised. Each
	/// Pause(false) subscribes the input handlers again, so pairing it with an earlier Pause(true)
	/// keeps one subscription each.
	/// </summary>
	public override void Pause(bool isPause)
	{
		if (isPause)
		{
			this.RemoveViewHandler(false);
		}
		else
		{
			this.SetViewHandler(false);
		}
		base.Pause(isPause);
	}

	public override void Break()
	{
		// Handlers are detached before the base runs OnEnd and OnBreak.
		this.RemoveViewHandler(true);
		base.Break();
	}

	public override void Exit(bool result)
	{
		this.RemoveViewHandler(true);
		base.Exit(result);
	}

	/// <summary>
	/// rendering decides whether CadRendered and Painted are attached too; the Scene hookup does
	/// not depend on it.
	/// </summary>
	protected virtual void SetViewHandler(bool rendering)
	{
		if (this.View != null)
		{
			this.View.MouseDown += this.HandleMouseDown;
			this.View.MouseUp += this.HandleMouseUp;
			this.View.MouseClick += this.HandleMouseClick;
			this.View.MouseDoubleClick += this.HandleMouseDoubleClick;
			this.View.MouseMove += this.HandleMouseMove;
			this.View.MouseHover += this.HandleMouseHover;
			this.View.MouseEnter += this.HandleMouseEnter;
			this.View.MouseLeave += this.HandleMouseLeave;
			this.View.KeyDown += this.HandleKeyDown;
			this.View.KeyUp += this.HandleKeyUp;
			if (rendering)
			{
				this.View.CadRendered += this.HandleRendering;
				this.View.Painted += this.HandleOverride;
			}
		}
		if (this.Scene != null)
		{
			this.Scene.CadRendered2 += this.HandleGLRendering;
		}
	}

	protected virtual void RemoveViewHandler(bool rendering)
	{
		if (this.View != null)
		{
			this.View.MouseDown -= this.HandleMouseDown;
			this.View.MouseUp -= this.HandleMouseUp;
			this.View.MouseClick -= this.HandleMouseClick;
			this.View.MouseDoubleClick -= this.HandleMouseDoubleClick;
			this.View.MouseMove -= this.HandleMouseMove;
			this.View.MouseHover -= this.HandleMouseHover;
			this.View.MouseEnter -= this.HandleMouseEnter;
			this.View.MouseLeave -= this.HandleMouseLeave;
			this.View.KeyDown -= this.HandleKeyDown;
			this.View.KeyUp -= this.HandleKeyUp;
			if (rendering)
			{
				this.View.CadRendered -= this.HandleRendering;
				this.View.Painted -= this.HandleOverride;
			}
		}
		if (this.Scene != null)
		{
			this.Scene.CadRendered2 -= this.HandleGLRendering;
		}
	}

	protected virtual void OnMouseDown(object sender, MouseEventArgs e)
	{
	}

	protected virtual void OnLButtonDown(object sender, MouseEventArgs e)
	{
	}

	protected virtual void OnRButtonDown(object sender, MouseEventArgs e)
	{
	}

	protected virtual void OnMouseUp(object sender, MouseEventArgs e)
	{
	}

	protected virtual void OnLButtonUp(object sender, MouseEventArgs e)
	{
	}

	protected virtual void OnRButtonUp(object sender, MouseEventArgs e)
	{
	}

	protected virtual void OnMouseClick(object sender, MouseEventArgs e)
	{
	}

	protected virtual void OnMouseDoubleClick(object sender, MouseEventArgs e)
	{
	}

	protected virtual void OnLButtonDoubleClick(object sender, MouseEventArgs e)
	{
	}

	protected virtual void OnMouseMove(object sender, MouseEventArgs e)
	{
	}

	protected virtual void OnMouseHover(object sender, EventArgs e)
	{
	}

	protected virtual void OnMouseEnter(object sender, EventArgs e)
	{
	}

	protected virtual void OnMouseLeave(object sender, EventArgs e)
	{
	}

	protected virtual void OnKeyDown(object sender, KeyEventArgs e)
	{
	}

	protected virtual void OnKeyUp(object sender, KeyEventArgs e)
	{
	}

	protected virtual void OnRendering(object sender, RenderEventArgs e)
	{
	}

	protected virtual void OnOverride(object sender, RenderEventArgs e)
	{
	}

	protected virtual void OnGLRendering(object sender, RenderEventArgs e)
	{
	}

	/// <summary>
	/// Buttons and location are recorded even when selection is disabled. A handled action
	/// suppresses only OnMouseDown; OnLButtonDown or OnRButtonDown still run, and any other button
	/// reaches only the generic hook.
	/// </summary>
	protected void HandleMouseDown(object sender, MouseEventArgs e)
	{
		this.PressedButtons = (this.PressedButtons | e.Button);
		this.MouseLocation = e.Location;
		bool selectionEnabled = this.View.SelectionEnabled;
		if (selectionEnabled)
		{
			if (!this.RaiseViewAction(ViewAction.MouseDown, sender, e))
			{
				this.OnMouseDown(sender, e);
			}
			if (e.Button == System.Windows.Forms.MouseButtons.Left)
			{
				this.OnLButtonDown(sender, e);
			}
			else if (e.Button == System.Windows.Forms.MouseButtons.Right)
			{
				this.OnRButtonDown(sender, e);
			}
		}
	}

	protected void HandleMouseUp(object sender, MouseEventArgs e)
	{
		bool selectionEnabled = this.View.SelectionEnabled;
		if (selectionEnabled)
		{
			bool flag = this.RaiseViewAction(ViewAction.MouseUp, sender, e);
			if (!flag)
			{
				this.OnMouseUp(sender, e);
			}
			if (e.Button == System.Windows.Forms.MouseButtons.Left)
			{
				this.OnLButtonUp(sender, e);
			}
			else
			{
				if (e.Button == System.Windows.Forms.MouseButtons.Right)
				{
					this.OnRButtonUp(sender, e);
				}
			}
		}
		// Cleared after the hooks run, and even when selection is off, so hooks still see the
		// released button as held; for example, with Left and Right held, releasing Right leaves
		// only Left.
		this.PressedButtons = (this.PressedButtons & ~e.Button);
	}

	protected void HandleMouseClick(object sender, MouseEventArgs e)
	{
		bool selectionEnabled = this.View.SelectionEnabled;
		if (selectionEnabled)
		{
			if (!this.RaiseViewAction(ViewAction.MouseClick, sender, e))
			{
				this.OnMouseClick(sender, e);
			}
		}
	}

	protected void HandleMouseDoubleClick(object sender, MouseEventArgs e)
	{
		// Unlike the other mouse handlers, a double click also passes when only InteractionEnabled
		// is true.
		if (this.View.SelectionEnabled || this.View.InteractionEnabled)
		{
			if (!this.RaiseViewAction(ViewAction.MouseDoubleClick, sender, e))
			{
				this.OnMouseDoubleClick(sender, e);
			}
			if (e.Button == System.Windows.Forms.MouseButtons.Left)
			{
				this.OnLButtonDoubleClick(sender, e);
			}
		}
	}

	protected void HandleMouseMove(object sender, MouseEventArgs e)
	{
		// Move, hover, enter and leave are forwarded only while CurrentHover is None.
		HoverTarget currentHover = this.View.CurrentHover;
		if (currentHover == HoverTarget.None)
		{
			if (!this.RaiseViewAction(ViewAction.MouseMove, sender, e))
			{
				this.OnMouseMove(sender, e);
			}
		}
	}

	protected void HandleMouseHover(object sender, EventArgs e)
	{
		HoverTarget currentHover = this.View.CurrentHover;
		if (currentHover == HoverTarget.None)
		{
			if (!this.RaiseViewAction(ViewAction.MouseHover, sender, e))
			{
				this.OnMouseHover(sender, e);
			}
		}
	}

	protected void HandleMouseEnter(object sender, EventArgs e)
	{
		HoverTarget currentHover = this.View.CurrentHover;
		if (currentHover == HoverTarget.None)
		{
			if (!this.RaiseViewAction(ViewAction.MouseEnter, sender, e))
			{
				this.OnMouseEnter(sender, e);
			}
		}
	}

	protected void HandleMouseLeave(object sender, EventArgs e)
	{
		HoverTarget currentHover = this.View.CurrentHover;
		if (currentHover == HoverTarget.None)
		{
			if (!this.RaiseViewAction(ViewAction.MouseLeave, sender, e))
			{
				this.OnMouseLeave(sender, e);
			}
		}
	}

	/// <summary>
	/// Key events go straight to the hooks, with no pause check and no ActionRaised step.
	/// </summary>
	protected void HandleKeyDown(object sender, KeyEventArgs e)
	{
		this.OnKeyDown(sender, e);
	}

	protected void HandleKeyUp(object sender, KeyEventArgs e)
	{
		this.OnKeyUp(sender, e);
	}

	/// <summary>
	/// Render events are not filtered by selection or hover; only HandleOverride checks
	/// CurrentHover.
	/// </summary>
	protected void HandleRendering(object sender, RenderEventArgs e)
	{
		if (!this.RaiseViewAction(ViewAction.Rendering, sender, e))
		{
			this.OnRendering(sender, e);
		}
	}

	protected void HandleGLRendering(object sender, RenderEventArgs e)
	{
		if (!this.RaiseViewAction(ViewAction.GLRendering, sender, e))
		{
			this.OnGLRendering(sender, e);
		}
	}

	protected void HandleOverride(object sender, RenderEventArgs e)
	{
		HoverTarget currentHover = this.View.CurrentHover;
		if (currentHover == HoverTarget.None)
		{
			if (!this.RaiseViewAction(ViewAction.Override, sender, e))
			{
				this.OnOverride(sender, e);
			}
		}
	}

	/// <summary>
	/// Returns true only when a subscriber sets Handled; it returns false while paused or when
	/// there is no subscriber, so the caller falls back to its own On hook.
	/// </summary>
	protected bool RaiseViewAction(ViewAction action, object sender, EventArgs e)
	{
		bool isPaused = this.IsPaused;
		if (isPaused)
		{
			return false;
		}
		EventHandler<ViewActionEventArgs> eventHandler = this.actionRaised;
		if (eventHandler == null)
		{
			return false;
		}
		// Handled is reset for each action, so a true from an earlier action does not carry over.
		this.actionArgs.Handled = false;
		this.actionArgs.Action = action;
		this.actionArgs.OriginalArgs = e;
		this.actionRaised(sender, this.actionArgs);
		return this.actionArgs.Handled;
	}
}

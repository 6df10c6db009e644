/*
 * Base class for a command with a start, pause, break and exit lifecycle that subclasses extend
 * through the protected hooks. Start stores two arguments, marks the command running, calls
 * OnInitialize, raises Started and then calls OnStart. Pause sets the paused flag, calls OnPause
 * and raises Paused. Break and Exit both run OnEnd first, then their own hook, then raise their
 * event, and clear IsRunning only at the end. SendMessage hands any message to OnMessage, and the
 * four events are stored in delegate fields that are updated without locks.
 */
using System;
using System.Threading;

public class Command : IDisposable
{
	/// <summary>
	/// Backing delegates for the events; each stays null until a handler subscribes, which is why
	/// every raise checks for null first.
	/// </summary>
	private EventHandler<CommandEventArgs> started;

	private EventHandler<CommandEventArgs> broken;

	private EventHandler<CommandEventArgs> exited;

	private EventHandler paused;

	private string name;

	private int priority;

	private object data;

	private object firstArgument;

	private object secondArgument;

	private bool isRunning;

	private bool isPaused;

	/// <summary>
	/// Protected, so only subclasses can create a command.
	/// </summary>
	protected Command()
	{
	}

	/// <summary>
	/// Runs only when Dispose() was not called, since Dispose() suppresses finalization; passes
	/// false so overrides skip managed cleanup.
	/// </summary>
	~Command()
	{
		this.Dispose(false);
	}

	public event EventHandler<CommandEventArgs> Started
	{
		add
		{
			EventHandler<CommandEventArgs> eventHandler = this.started;
			EventHandler<CommandEventArgs> eventHandler2;
			// Lock-free subscribe: build the combined delegate from a snapshot and store it only
			// if the field still holds that snapshot, otherwise retry with the newer value, so two
			// concurrent subscribers cannot overwrite each other. The remove accessor and the
			// other events follow the same pattern.
			do
			{
				eventHandler2 = eventHandler;
				EventHandler<CommandEventArgs> value2 = (EventHandler<CommandEventArgs>)Delegate.Combine(eventHandler2, value);
				eventHandler = Interlocked.CompareExchange<EventHandler<CommandEventArgs>>(ref this.started, value2, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}
		remove
		{
			EventHandler<CommandEventArgs> eventHandler = this.started;
			EventHandler<CommandEventArgs> eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler<CommandEventArgs> value2 = (EventHandler<CommandEventArgs>)Delegate.Remove(eventHandler2, value);
				eventHandler = Interlocked.CompareExchange<EventHandler<CommandEventArgs>>(ref this.started, value2, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}
	}

	public event EventHandler<CommandEventArgs> Broken
	{
		add
		{
			EventHandler<CommandEventArgs> eventHandler = this.broken;
			EventHandler<CommandEventArgs> eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler<CommandEventArgs> value2 = (EventHandler<CommandEventArgs>)Delegate.Combine(eventHandler2, value);
				eventHandler = Interlocked.CompareExchange<EventHandler<CommandEventArgs>>(ref this.broken, value2, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}
		remove
		{
			EventHandler<CommandEventArgs> eventHandler = this.broken;
			EventHandler<CommandEventArgs> eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler<CommandEventArgs> value2 = (EventHandler<CommandEventArgs>)Delegate.Remove(eventHandler2, value);
				eventHandler = Interlocked.CompareExchange<EventHandler<CommandEventArgs>>(ref this.broken, value2, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}
	}

	public event EventHandler<CommandEventArgs> Exited
	{
		add
		{
			EventHandler<CommandEventArgs> eventHandler = this.exited;
			EventHandler<CommandEventArgs> eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler<CommandEventArgs> value2 = (EventHandler<CommandEventArgs>)Delegate.Combine(eventHandler2, value);
				eventHandler = Interlocked.CompareExchange<EventHandler<CommandEventArgs>>(ref this.exited, value2, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}
		remove
		{
			EventHandler<CommandEventArgs> eventHandler = this.exited;
			EventHandler<CommandEventArgs> eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler<CommandEventArgs> value2 = (EventHandler<CommandEventArgs>)Delegate.Remove(eventHandler2, value);
				eventHandler = Interlocked.CompareExchange<EventHandler<CommandEventArgs>>(ref this.exited, value2, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}
	}

	public event EventHandler Paused
	{
		add
		{
			EventHandler eventHandler = this.paused;
			EventHandler eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
				eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.paused, value2, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}
		remove
		{
			EventHandler eventHandler = this.paused;
			EventHandler eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
				eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.paused, value2, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}
	}

	public string Name { get { return this.name; } set { this.name = value; } }

	public int Priority { get { return this.priority; } set { this.priority = value; } }

	public object Data { get { return this.data; } set { this.data = value; } }

	public object FirstArgument { get { return this.firstArgument; } set { this.firstArgument = value; } }

	public object SecondArgument { get { return this.secondArgument; } set { this.secondArgument = value; } }

	public bool IsRunning { get { return this.isRunning; } set { this.isRunning = value; } }

	public bool IsPaused { get { return this.isPaused; } set { this.isPaused = value; } }

	public void Dispose()
	{
		this.Dispose(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Arguments are stored before OnInitialize so the hook can read them, and Started handlers run
	/// before OnStart; the Started args always carry Result false.
	/// </summary>
	public virtual void Start(object param1, object param2)
	{
		this.IsRunning = true;
		this.FirstArgument = param1;
		this.SecondArgument = param2;
		this.OnInitialize();
		if (this.started != null)
		{
			this.started(this, new CommandEventArgs(false));
		}
		this.OnStart();
	}

	/// <summary>
	/// Reuses another command's arguments; a null command throws NullReferenceException when its
	/// properties are read.
	/// </summary>
	public virtual void Start(Command command)
	{
		this.Start(command.FirstArgument, command.SecondArgument);
	}

	/// <summary>
	/// Handles both pausing and resuming: false clears the flag, and Paused is raised in both cases
	/// after OnPause.
	/// </summary>
	public virtual void Pause(bool isPause)
	{
		this.IsPaused = isPause;
		this.OnPause();
		if (this.paused != null)
		{
			this.paused(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// OnEnd(false) runs before OnBreak, and IsRunning is cleared only after Broken handlers
	/// return, so they still see the command as running.
	/// </summary>
	public virtual void Break()
	{
		Command command = this;
		command.OnEnd(false);
		this.OnBreak();
		if (this.broken != null)
		{
			this.broken(this, new CommandEventArgs(false));
		}
		this.IsRunning = false;
	}

	/// <summary>
	/// Same order as Break but OnEnd gets true, and the caller's result reaches OnExit and the
	/// Exited args.
	/// </summary>
	public virtual void Exit(bool result)
	{
		Command command = this;
		bool isExit = true;
		command.OnEnd(isExit);
		this.OnExit(result);
		if (this.exited != null)
		{
			this.exited(this, new CommandEventArgs(result));
		}
		this.IsRunning = false;
	}

	/// <summary>
	/// The base OnMessage returns false for every message, so the result is false unless a subclass
	/// overrides it.
	/// </summary>
	public virtual bool SendMessage(string messageName, object param)
	{
		return this.OnMessage(messageName, param);
	}

	/// <summary>
	/// isDisposing is true when called from Dispose() and false from the finalizer; the base does
	/// nothing.
	/// </summary>
	protected virtual void Dispose(bool isDisposing)
	{
	}

	protected virtual void OnInitialize()
	{
	}

	protected virtual void OnStart()
	{
	}

	protected virtual void OnPause()
	{
	}

	protected virtual void OnBreak()
	{
	}

	protected virtual void OnExit(bool result)
	{
	}

	/// <summary>
	/// Common end hook for Break (false) and Exit (true), called before OnBreak or OnExit.
	/// </summary>
	protected virtual void OnEnd(bool isExit)
	{
	}

	protected virtual bool OnMessage(string messageName, object param)
	{
		return false;
	}
}

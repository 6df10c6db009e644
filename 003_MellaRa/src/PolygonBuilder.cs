/*
 * Collects points into a polygon for a host command that must also implement `IAppHost`. The
 * constructor subscribes to the host's input events, and the mouse helpers react to them. A right
 * click closes an open polygon of three or more points by appending its first point. Closing
 * raises `Updated`, redraws the host view and refreshes this builder's view. `Clear` empties the
 * list and reopens the polygon.
 */
using MsfBlendCommon;
using CyraVio;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

public partial class PolygonBuilder
{
	/// <summary>
	/// The list is created before `UpdateView` and before the subscription, so neither the view nor
	/// an early input event sees a null list. Casting a host that is not an `IAppHost` throws.
	/// </summary>
	public PolygonBuilder(CommandBase host, string name)
	{
		this._points = new List<MXYZ>();
		this._host = host;
		this._name = name;
		this.UpdateView();
		((IAppHost)host).InputReceived += new EventHandler<HostInputEventArgs>(this.OnHostInput);
	}

	/// <summary>
	/// All three events use the same compare-exchange loop, which retries until its swap lands on
	/// an unchanged delegate, so concurrent subscriptions are not lost.
	/// </summary>
	public event EventHandler Updated
	{
		add
		{
			EventHandler eventHandler = this._updated;
			EventHandler eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
				eventHandler = Interlocked.CompareExchange<EventHandler>(ref this._updated, value2, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}
		remove
		{
			EventHandler eventHandler = this._updated;
			EventHandler eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
				eventHandler = Interlocked.CompareExchange<EventHandler>(ref this._updated, value2, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}
	}

	public event EventHandler Reset
	{
		add
		{
			EventHandler eventHandler = this._reset;
			EventHandler eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
				eventHandler = Interlocked.CompareExchange<EventHandler>(ref this._reset, value2, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}
		remove
		{
			EventHandler eventHandler = this._reset;
			EventHandler eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
				eventHandler = Interlocked.CompareExchange<EventHandler>(ref this._reset, value2, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}
	}

	public event EventHandler Finished
	{
		add
		{
			EventHandler eventHandler = this._finished;
			EventHandler eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
				eventHandler = Interlocked.CompareExchange<EventHandler>(ref this._finished, value2, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}
		remove
		{
			EventHandler eventHandler = this._finished;
			EventHandler eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
				eventHandler = Interlocked.CompareExchange<EventHandler>(ref this._finished, value2, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}
	}

	public bool IsClosed
	{
		get
		{
			return this._isClosed;
		}
		private set
		{
			this._isClosed = value;
		}
	}

	/// <summary>
	/// Returns the live list, so changes made by callers change the polygon directly.
	/// </summary>
	public List<MXYZ> Points
	{
		get
		{
			return this._points;
		}
	}

	public void Clear()
	{
		this.Points.Clear();
		this.IsClosed = false;
		this.UpdateView();
	}

	/// <summary>
	/// Stores the flags, redraws the host view and then updates this builder's view.
	/// </summary>
	public void Configure(bool enabled, bool extended = false)
	{
		this._enabled = enabled;
		this._extended = extended;
		((IAppHost)this._host).View.Redraw();
		this.UpdateView();
	}

	/// <summary>
	/// Every right click is consumed (returns true), even when it cannot close anything; for
	/// example, with only 2 points nothing closes but true is still returned. Other buttons return
	/// false.
	/// </summary>
	private bool HandleRightClick(MouseEventArgs e)
	{
		if (e.Button == MouseButtons.Right)
		{
			if (!this.IsClosed && this.Points.Count > 2)
			{
				this.ClosePolygon();
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Requests a redraw only while the polygon is still open and has at least one point.
	/// </summary>
	private bool RefreshIfOpen()
	{
		if (!this.IsClosed && this.Points.Count > 0)
		{
			((IAppHost)this._host).View.Redraw();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Closing repeats the first point at the end, so triangle A B C becomes A B C A and the count
	/// goes from 3 to 4. Fewer than three points return without any change or event.
	/// </summary>
	private void ClosePolygon()
	{
		if (this.Points.Count < 3)
		{
			return;
		}
		this.Points.Add(this.Points.First<MXYZ>());
		this.IsClosed = true;
		this.OnUpdated();
	}

	/// <summary>
	/// The handler is copied to a local first, so an unsubscribe between the null check and the
	/// call cannot leave a null delegate to invoke.
	/// </summary>
	private void OnUpdated()
	{
		EventHandler eventHandler = this._updated;
		if (eventHandler != null)
		{
			eventHandler(this, EventArgs.Empty);
		}
		((IAppHost)this._host).View.Redraw();
		this.UpdateView();
	}

	private readonly string _name;

	private bool _enabled;

	private bool _extended;

	private EventHandler _updated;

	private EventHandler _reset;

	private EventHandler _finished;

	/// <summary>
	/// Set by `ClosePolygon` and cleared by `Clear`; the property setter is private.
	/// </summary>
	private bool _isClosed;

	private readonly List<MXYZ> _points;
}

/*
 * Hosts a cache panel and connects it to the command that owns the form. Detail and selection
 * requests reach the panel only while it is visible. Visibility changes are re-raised to
 * subscribers, and hiding the panel clears the selection and redraws the host view. Closing the
 * form shuts the panel down and disposes it. Page records are copied and widened with trail
 * extremes.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.IO.Ports;
using System.Runtime.Remoting.Lifetime;
using System.Windows.Forms;
internal partial class CachePanelForm : System.Windows.Forms.Form, ICommandForm {
	internal event System.EventHandler<ValueEventArgs<bool>> PanelVisibilityChanged {
		add {
			System.EventHandler<ValueEventArgs<bool>> current = panelVisibilityChanged;
			System.EventHandler<ValueEventArgs<bool>> original;
			// Lock-free subscribe: the combined delegate is stored only if the field still holds
			// the snapshot, otherwise the loop retries with the newer value.
			do
			{
				original = current;
				System.EventHandler<ValueEventArgs<bool>> combined = (System.EventHandler<ValueEventArgs<bool>>) System.Delegate.Combine(original, value);
				current = System.Threading.Interlocked.CompareExchange<System.EventHandler<ValueEventArgs<bool>>>(ref panelVisibilityChanged, combined, original);
			}
			while ((System.Object) current != (System.Object) original);
		}
		remove {
			System.EventHandler<ValueEventArgs<bool>> current = panelVisibilityChanged;
			System.EventHandler<ValueEventArgs<bool>> original;
			do
			{
				original = current;
				// Removing the last handler leaves the field null, which the null-conditional
				// invoke below handles.
				System.EventHandler<ValueEventArgs<bool>> remaining = (System.EventHandler<ValueEventArgs<bool>>) System.Delegate.Remove(original, value);
				current = System.Threading.Interlocked.CompareExchange<System.EventHandler<ValueEventArgs<bool>>>(ref panelVisibilityChanged, remaining, original);
			}
			while ((System.Object) current != (System.Object) original);
		}
	}

	public CommandBase Command {
		get { return command; }
		set { command = value; }
	}

	internal void ShowDetails()
	{
		// While the panel is hidden, the request is dropped rather than queued.
		if (cachePanel.Visible)
			cachePanel.UpdateDetails(true);
	}

	internal void SetSelectedIndex(int index)
	{
		if (cachePanel.Visible)
			cachePanel.SelectIndex(index);
	}

	protected override void OnFormClosed(System.Windows.Forms.FormClosedEventArgs e)
	{
		base.OnFormClosed(e);
		// Shutdown runs before Dispose so the panel stops its work while still usable.
		cachePanel.Shutdown();
		cachePanel.Dispose();
	}

	private void OnExitClick(object sender, System.EventArgs args)
	{
		((IExitableCommand) Command).Exit(true);
	}

	private void OnSelectedIndexChanged(object sender, ValueEventArgs<int> args)
	{
		selectedIndex = args.Item;
		((IAppHost) Command).View.Redraw();
	}

	private void OnPanelVisibleChanged(object sender, System.EventArgs args)
	{
		panelVisibilityChanged?.Invoke(sender, new ValueEventArgs<bool>(cachePanel.Visible));
		if (!cachePanel.Visible)
		{
			// -1 marks that nothing is selected.
			selectedIndex = -1;
			((IAppHost) Command).View.Redraw();
		}
	}

	private System.Collections.Generic.List<PageRecord>
	BuildCorrectedRecords()
	{
		System.Collections.Generic.List<PageRecord> list = new System.Collections.Generic.List<PageRecord>();
		int i = 0;
		// The counter pairs each page with the trail at the same position, and pages without a
		// trail are copied unchanged.
		foreach (PageRecord macPoint in measurement.Pages)
		{
			PageRecord macPoint2 = new PageRecord(macPoint);
			PointTrail rem = measurement?.Trails.GetPoint(i);
			if (rem == null)
			{
				list.Add(macPoint2);
			}
			else
			{
				// FirstDistance is negated before comparing: with FirstDistance -3 and
				// MinDeviation 2, 3 > 2, so the copy takes 3 and FirstPoint.
				if (-rem.FirstDistance > macPoint.MinDeviation)
				{
					macPoint2.MinDeviation = -rem.FirstDistance;
					macPoint2.MinPoint = rem.FirstPoint;
				}
				if (rem.SecondDistance > macPoint.MaxDeviation)
				{
					macPoint2.MaxDeviation = rem.SecondDistance;
					macPoint2.MaxPoint = rem.SecondPoint;
				}
				list.Add(macPoint2);
			}
			i++;
		}
		return list;
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
			components.Dispose();
		base.Dispose(disposing);
	}

	private partial class LayoutState {
		internal double ScaleFactor {
			get { return scaleFactor; }
			set { scaleFactor = value; }
		}

		internal List<PageRecord> Records {
			get { return records; }
			set { records = value; }
		}
	}
}

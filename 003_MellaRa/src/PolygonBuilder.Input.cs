using MsfBlendCommon.Command;
using System;
using System.Windows.Forms;

public partial class PolygonBuilder
{
	private readonly CommandBase _host;

	/// <summary>
	/// While enabled, a left click adds the clicked point of the viewer to an open polygon, a right
	/// click closes it (HandleRightClick) and other input redraws an open one.
	/// </summary>
	private void OnHostInput(object sender, HostInputEventArgs e)
	{
		if (!this._enabled || this.HandleRightClick(e.Mouse))
		{
			return;
		}
		if (e.Mouse.Button == MouseButtons.Left && !this.IsClosed)
		{
			this.Points.Add(this._host.View.ActiveView.ToNormalized(e.Mouse.Location));
			this.OnUpdated();
			return;
		}
		this.RefreshIfOpen();
	}

	/// <summary>
	/// Tells the subscribers the builder's state: Reset when it holds no point, Finished when the
	/// polygon is closed.
	/// </summary>
	private void UpdateView()
	{
		EventHandler handler = this.IsClosed ? this._finished : this.Points.Count == 0 ? this._reset : null;
		handler?.Invoke(this, EventArgs.Empty);
	}
}

/*
 * Carries one render pass's context to CadRendered handlers: the viewer, the view mode, the
 * camera, the target Graphics and bitmap, and a preview flag. It also creates a GdiRenderer over
 * that Graphics and camera for overlay drawing.
 */
using System;
using System.Drawing;

public class RenderEventArgs : EventArgs
{
	private readonly CadViewer map;

	private readonly ViewMode viewMode;

	private readonly CameraBase camera;

	private Graphics drawSurface;

	private readonly GdiRenderer overlay;

	private readonly Bitmap bitmap;

	private readonly bool isPreview;

	public RenderEventArgs(CadViewer map, ViewMode viewMode, CameraBase camera, Graphics graphics, Bitmap bitmap, bool isPreview)
	{
		this.map = map;
		this.viewMode = viewMode;
		this.camera = camera;
		DrawSurface = graphics;
		overlay = new GdiRenderer(graphics, camera);
		this.bitmap = bitmap;
		this.isPreview = isPreview;
	}

	/// <summary>
	/// The copy shares the same Overlay instance instead of building a new one.
	/// </summary>
	public RenderEventArgs(RenderEventArgs e)
	{
		map = e.Map;
		viewMode = e.ViewMode;
		camera = e.Camera;
		DrawSurface = e.DrawSurface;
		overlay = e.Overlay;
		bitmap = e.Bitmap;
		isPreview = e.IsPreview;
	}

	public CadViewer Map => map;

	public ViewMode ViewMode => viewMode;

	public CameraBase Camera => camera;

	public Graphics DrawSurface
	{
		get
		{
			return drawSurface;
		}
		// This can be reassigned within the assembly, but Overlay stays bound to the Graphics
		// passed at construction.
		internal set
		{
			drawSurface = value;
		}
	}

	public GdiRenderer Overlay => overlay;

	public Bitmap Bitmap => bitmap;

	public bool IsPreview => isPreview;
}

/*
 * Groups a NativeRecord, RenderFlags and SurfaceStyle into one read-only context. The references
 * are kept as passed, so later changes to the flags or style objects show through.
 */
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
public class RenderContext
{
	readonly NativeRecord scene;

	readonly RenderFlags flags;

	readonly SurfaceStyle style;

	public RenderContext(NativeRecord scene, RenderFlags flags, SurfaceStyle style)
	{
		this.scene = scene;
		this.flags = flags;
		this.style = style;
	}

	public NativeRecord Scene
	{
		get
		{
			return scene;
		}
	}

	public RenderFlags Flags
	{
		get
		{
			return flags;
		}
	}

	public SurfaceStyle Style
	{
		get
		{
			return style;
		}
	}
}

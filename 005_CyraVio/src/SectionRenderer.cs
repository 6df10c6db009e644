/*
 * Draws a Shape's elements with immediate-mode OpenGL calls, handing every vertex to a CameraBase.
 * RenderOutlines and RenderPoints place each vertex at its distance value and its Z times a scale,
 * which gives a flat section view. CollectBounds walks the same elements but passes full 3D
 * positions, unscaled, to EmitVertexVec. Each method sets colour and sizes first and then issues
 * Begin/End pairs, so the calls must not run inside another Begin.
 */
using System.Drawing;
using OpenTK.Graphics.OpenGL;

public static class SectionRenderer
{
	/// <summary>
	/// Points go into one Points batch and lines into one Lines batch, where each line adds its own
	/// two vertices. For example, a point with Value 12.5 and Z 3 at scale 2 is passed to
	/// EmitVertex2 as (12.5, 6). A null element fails every as cast and is skipped.
	/// </summary>
	public static void RenderOutlines(CameraBase lis_pCoordConverter, Shape lis_lpProfile, double lis_dScale, Color lis_clColor, float lis_sglLineWidth, float lis_sglPointSize)
	{
		GL.Color3(lis_clColor);
		GL.LineWidth(lis_sglLineWidth);
		GL.PointSize(lis_sglPointSize);
		GL.Begin(BeginMode.Points);
		foreach (DrawElement element in lis_lpProfile.Elements)
		{
			PointElement point = element as PointElement;
			if (point != null)
			{
				lis_pCoordConverter.EmitVertex2(point.Value, point.Position.Z * lis_dScale);
			}
		}
		GL.End();
		GL.Begin(BeginMode.Lines);
		foreach (DrawElement element2 in lis_lpProfile.Elements)
		{
			LineElement line = element2 as LineElement;
			if (line != null)
			{
				lis_pCoordConverter.EmitVertex2(line.StartValue, line.StartPoint.Z * lis_dScale);
				lis_pCoordConverter.EmitVertex2(line.EndValue, line.EndPoint.Z * lis_dScale);
			}
		}
		GL.End();
		// Each polyline gets its own LineStrip, so separate polylines are not joined to one
		// another.
		foreach (DrawElement element3 in lis_lpProfile.Elements)
		{
			PolylineElement polyline = element3 as PolylineElement;
			if (polyline != null)
			{
				GL.Begin(BeginMode.LineStrip);
				foreach (PolylinePoint polylinePoint in polyline)
				{
					lis_pCoordConverter.EmitVertex2(polylinePoint.Value, polylinePoint.Position.Z * lis_dScale);
				}
				GL.End();
			}
		}
		// Line width is set back to one when drawing ends; point size and colour stay as set
		// here.
		GL.LineWidth(1f);
	}

	/// <summary>
	/// Marks only line endpoints and polyline vertices; PointElements are not drawn here. Line
	/// width is left untouched.
	/// </summary>
	public static void RenderPoints(CameraBase lis_pCoordConverter, Shape lis_lpProfile, double lis_dScale, Color lis_clColor, float lis_sglSize)
	{
		GL.Color3(lis_clColor);
		GL.PointSize(lis_sglSize);
		GL.Begin(BeginMode.Points);
		foreach (DrawElement element in lis_lpProfile.Elements)
		{
			LineElement line = element as LineElement;
			if (line != null)
			{
				lis_pCoordConverter.EmitVertex2(line.StartValue, line.StartPoint.Z * lis_dScale);
				lis_pCoordConverter.EmitVertex2(line.EndValue, line.EndPoint.Z * lis_dScale);
			}
			else
			{
				PolylineElement polyline = element as PolylineElement;
				if (polyline != null)
				{
					foreach (PolylinePoint polylinePoint in polyline)
					{
						lis_pCoordConverter.EmitVertex2(polylinePoint.Value, polylinePoint.Position.Z * lis_dScale);
					}
				}
			}
		}
		GL.End();
	}

	/// <summary>
	/// This follows RenderOutlines step by step but sends each stored 3D position through
	/// EmitVertexVec, with no scale applied.
	/// </summary>
	public static void CollectBounds(CameraBase lis_pCoordConverter, Shape lis_lpProfile, Color lis_clColor, float lis_sglLineWidth, float lis_sglPointSize)
	{
		GL.Color3(lis_clColor);
		GL.LineWidth(lis_sglLineWidth);
		GL.PointSize(lis_sglPointSize);
		GL.Begin(BeginMode.Points);
		CyraVio.Point3D position;
		foreach (DrawElement element in lis_lpProfile.Elements)
		{
			PointElement point = element as PointElement;
			if (point != null)
			{
				position = point.Position;
				lis_pCoordConverter.EmitVertexVec(ref position);
			}
		}
		GL.End();
		GL.Begin(BeginMode.Lines);
		foreach (DrawElement element2 in lis_lpProfile.Elements)
		{
			LineElement line = element2 as LineElement;
			if (line != null)
			{
				position = line.StartPoint;
				lis_pCoordConverter.EmitVertexVec(ref position);
				position = line.EndPoint;
				lis_pCoordConverter.EmitVertexVec(ref position);
			}
		}
		GL.End();
		foreach (DrawElement element3 in lis_lpProfile.Elements)
		{
			PolylineElement polyline = element3 as PolylineElement;
			if (polyline != null)
			{
				GL.Begin(BeginMode.LineStrip);
				foreach (PolylinePoint polylinePoint in polyline)
				{
					position = polylinePoint.Position;
					lis_pCoordConverter.EmitVertexVec(ref position);
				}
				GL.End();
			}
		}
		GL.LineWidth(1f);
	}
}

/*
 * Sends triangle lists and point sets to OpenGL in immediate mode, passing each vertex through the
 * camera's EmitVertexVec. The triangle methods differ in whether they send face normals and
 * whether they use per-vertex colors. The line and point methods draw triangle outlines and a
 * thinned point cloud. Each draw wraps its vertices in GL.Begin/GL.End, so a current GL context is
 * needed.
 */
using System.Collections.Generic;
using System.Drawing;
using OpenTK.Graphics.OpenGL;

public static class MeshRenderer
{
	public static void DrawTrianglesWithEdges(CameraBase RC, IList<Triangle> triangles, Color color)
	{
		if (triangles.Count == 0) {
			return;
		}
		GL.Begin(BeginMode.Triangles);
		GL.Color3(color);
		foreach (Triangle item in triangles) {
			GL.Normal3(item.Normal.X, item.Normal.Y, item.Normal.Z);
			// A triangle without vertex colors is drawn in its own color, and the base color is
			// restored after it; a triangle with vertex colors keeps the base color here, since
			// its per-vertex colors are not sent.
			if (!item.HasVertexColors) {
				GL.Color3(item.Color);
			}
			RC.EmitVertexVec(ref item.Vertex1.Position);
			RC.EmitVertexVec(ref item.Vertex2.Position);
			RC.EmitVertexVec(ref item.Vertex3.Position);
			if (!item.HasVertexColors) {
				GL.Color3(color);
			}
		}
		GL.End();
	}

	/// <summary>
	/// Same as above but sends no normals, so lighting uses whatever normal GL last held.
	/// </summary>
	public static void DrawTrianglesWithEdgesAlt(CameraBase RC, IList<Triangle> triangles, Color color)
	{
		if (triangles.Count == 0) {
			return;
		}
		GL.Begin(BeginMode.Triangles);
		GL.Color3(color);
		foreach (Triangle item in triangles) {
			if (!item.HasVertexColors) {
				GL.Color3(item.Color);
			}
			RC.EmitVertexVec(ref item.Vertex1.Position);
			RC.EmitVertexVec(ref item.Vertex2.Position);
			RC.EmitVertexVec(ref item.Vertex3.Position);
			if (!item.HasVertexColors) {
				GL.Color3(color);
			}
		}
		GL.End();
	}

	public static void DrawTrianglesPerVertexColor(CameraBase RC, IList<Triangle> triangles)
	{
		if (triangles.Count != 0) {
			GL.Begin(BeginMode.Triangles);
			foreach (Triangle triangle in triangles) {
				GL.Normal3(triangle.Normal.X, triangle.Normal.Y, triangle.Normal.Z);
				// The color is set before each vertex, so GL interpolates the three vertex colors
				// across the face.
				if (triangle.HasVertexColors) {
					GL.Color3(triangle.Vertex1.Color);
					RC.EmitVertexVec(ref triangle.Vertex1.Position);
					GL.Color3(triangle.Vertex2.Color);
					RC.EmitVertexVec(ref triangle.Vertex2.Position);
					GL.Color3(triangle.Vertex3.Color);
					RC.EmitVertexVec(ref triangle.Vertex3.Position);
				}
				else {
					GL.Color3(triangle.Color);
					RC.EmitVertexVec(ref triangle.Vertex1.Position);
					RC.EmitVertexVec(ref triangle.Vertex2.Position);
					RC.EmitVertexVec(ref triangle.Vertex3.Position);
				}
			}
			GL.End();
		}
	}

	public static void DrawTrianglesPerVertexColorCopy(CameraBase RC, IList<Triangle> triangles)
	{
		if (triangles.Count != 0) {
			GL.Begin(BeginMode.Triangles);
			foreach (Triangle triangle in triangles) {
				if (triangle.HasVertexColors) {
					GL.Color3(triangle.Vertex1.Color);
					RC.EmitVertexVec(ref triangle.Vertex1.Position);
					GL.Color3(triangle.Vertex2.Color);
					RC.EmitVertexVec(ref triangle.Vertex2.Position);
					GL.Color3(triangle.Vertex3.Color);
					RC.EmitVertexVec(ref triangle.Vertex3.Position);
				}
				else {
					GL.Color3(triangle.Color);
					RC.EmitVertexVec(ref triangle.Vertex1.Position);
					RC.EmitVertexVec(ref triangle.Vertex2.Position);
					RC.EmitVertexVec(ref triangle.Vertex3.Position);
				}
			}
			GL.End();
		}
	}

	public static void DrawLines(CameraBase RC, ICollection<Triangle> triangles, Color color, float lineWidth)
	{
		if (triangles.Count == 0) {
			return;
		}
		GL.LineWidth(lineWidth);
		GL.Color3(color);
		foreach (Triangle triangle in triangles) {
			// Each triangle gets its own LineLoop, which closes the edge from the third vertex
			// back to the first; the width is reset to 1 afterwards.
			GL.Begin(BeginMode.LineLoop);
			RC.EmitVertexVec(ref triangle.Vertex1.Position);
			RC.EmitVertexVec(ref triangle.Vertex2.Position);
			RC.EmitVertexVec(ref triangle.Vertex3.Position);
			GL.End();
		}
		GL.LineWidth(1f);
	}

	public static void DrawPointCloud(CameraBase RC, ICollection<ColoredVertex> points)
	{
		// The stride keeps the drawn count near 500,000: 1,200,000 points give num = 2, so every
		// second point is drawn (600,000); that exceeds 100,000, so the size is 1, while 80,000
		// points are all drawn at size 2.
		int num = System.Math.Max(1, points.Count / 500000);
		int num2 = points.Count / num;
		int num3 = 100000;
		float pointSize = num2 > num3 ? 1f : 2f;
		GL.PointSize(System.Math.Min(3f, pointSize));
		GL.Begin(BeginMode.Points);
		int num4 = 0;
		foreach (ColoredVertex point in points) {
			if (num4 % num == 0) {
				GL.Color3(point.Color);
				RC.EmitVertexVec(ref point.Position);
			}
			num4++;
		}
		GL.End();
	}
}

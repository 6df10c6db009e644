/*
 * Draws the point grid of a Document2 as OpenGL line segments in one color. Each point that is not
 * excluded is joined to its right and down neighbors, so every grid edge is emitted once, and any
 * edge touching an excluded point is skipped.
 */
using System.Drawing;
using CyraVio;
using OpenTK.Graphics.OpenGL;

/// <summary>
/// Класс отображения данных контуров средствами OpenGL
/// </summary>
public static class LineRenderer
{
    // Вывод контуров
    public static void DrawOutlines(CameraBase camera, Document2 document, Color color, float lineWidth)
    {
        // Line width is set before Begin because OpenGL does not allow changing it between Begin
        // and End, and it is reset to 1 afterwards so later drawing is unaffected.
        GL.LineWidth(lineWidth);
        GL.Begin(BeginMode.Lines);
        GL.Color3(color);
        foreach (MeshPoint point in document.Elements)
        {
            if (point.IsExcluded)
            {
                continue;
            }
            Point3D position;
            if (point.RightNeighbor != null && !point.RightNeighbor.IsExcluded)
            {
                position = point.Position;
                camera.EmitVertexVec(ref position);
                position = point.RightNeighbor.Position;
                camera.EmitVertexVec(ref position);
            }
            if (point.DownNeighbor != null && !point.DownNeighbor.IsExcluded)
            {
                position = point.Position;
                camera.EmitVertexVec(ref position);
                position = point.DownNeighbor.Position;
                camera.EmitVertexVec(ref position);
            }
        }
        GL.End();
        GL.LineWidth(1f);
    }
}

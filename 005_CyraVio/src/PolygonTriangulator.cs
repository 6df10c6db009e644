using CyraVio;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Klasse zur Triangulierung von Polygonen nach dem Ear-Clipping-Verfahren.
/// </summary>
public static class PolygonTriangulator
{
	#region generate triangles from polyline

	/// <summary>
	/// Liefert die Liste der Dreiecke, die für die Darstellung des Polygons notwendig sind.
	/// </summary>
	/// <param name="polygon"></param>
	/// <returns></returns>
	public static List<Triangle2> Triangulate(Polyline polygon)
	{
		List<Triangle2> result = new List<Triangle2>();

		int[] triangles = TriangleIndices(polygon.Points);

		for (int ii = 0; ii < triangles.Length; ii += 3)
		{
			Point3D a = polygon.Points[triangles[ii]];
			Point3D b = polygon.Points[triangles[ii + 1]];
			Point3D c = polygon.Points[triangles[ii + 2]];

			result.Add(new Triangle2(ref a, ref b, ref c));
		}

		return result;
	}

	#endregion generate triangles from polyline

	/// <summary>
	/// Liefert die Indizes, mit dem die Punkte der übergebenen Punktliste 
	/// einzusetzen sind, um das Polygon darstellen zu
	/// können.
	/// </summary>
	/// <param name="koords">Liste der Punkte</param>
	/// <returns></returns>
	public static int[] TriangleIndices(IList<Point3D> koords)
	{
		List<int> result = new List<int>();

		int totalCount = koords.Count;

		{
			int i, n = totalCount; // Anzahl der Knoten in der Polygonkette

			// Fewer than three vertices give an empty index array.
			if (n < 3) return result.ToArray(); // a Triangle needs at least three vertices

			int[] v = new int[n];

			// we want a counter-clockwise polygon in V
			if (PlanarGeometry.PolygonOrientation3D(koords) == 1)
				for (i = 0; i < n; i++)
					v[i] = i;
			else
				for (i = 0; i < n; i++)
					v[i] = (n - 1) - i;

			// If 2·n passes find no ear, the loop stops and returns the triangles found so far.
			// This can happen with degenerate or self-intersecting input, so the result may not
			// cover the polygon completely.
			int nv = 2 * n; // eliminated node counter & infiniteloop-breakout limit

			int m = n - 1; // current node result set

			while (2 < n)
			{
				if ((--nv) <= 0)
					return result.ToArray();

				// three consecutive vertices in current polygon, <u,v,w>
				int u = m;
				if (n <= u) u = 0; // handles reset wrap-around
				m = u + 1;
				if (n <= m) m = 0;
				int w = m + 1;
				if (n <= w) w = 0;

				if (_IstParimetrisch(u, m, w, n, v, koords))
				{
					result.Add(v[u]);
					result.Add(v[m]);
					result.Add(v[w]);

					// remove node from list
					int s = m;
					for (int t = m + 1; t < n; t++)
					{
						v[s] = v[t];
						s++;
					}

					n--;
					nv = 2 * n;
				}
			}

			// The order of the whole index list is reversed.
			result.Reverse();
		}

		return result.ToArray();
	}

	/// <summary>
	/// Prüft, ob das Dreieck aus den Knoten u, v, w ein abtrennbares Ohr ist,
	/// d.h. positiv orientiert ist und keinen der übrigen Knoten enthält.
	/// </summary>
	/// <param name="u">Position des ersten Knotens</param>
	/// <param name="v">Position des zweiten Knotens</param>
	/// <param name="w">Position des dritten Knotens</param>
	/// <param name="n">Anzahl der noch berücksichtigten Knoten</param>
	/// <param name="m">Indizes der noch berücksichtigten Knoten</param>
	/// <param name="matrix">Liste der Punkte</param>
	/// <returns></returns>
	private static bool _IstParimetrisch(int u, int v, int w, int n, int[] m, IList<Point3D> matrix)
	{
		Point3D A = matrix[m[u]];
		Point3D B = matrix[m[v]];
		Point3D C = matrix[m[w]];

		// Rejects triangles that are clockwise or nearly collinear, meaning a doubled area under
		// 1e-9. Only convex corners can be cut as ears.
		if ((B.X - A.X) * (C.Y - A.Y) -
			(B.Y - A.Y) * (C.X - A.X) < 0.000000001d
			)
			return false;

		// An ear may not contain any other remaining vertex. Otherwise cutting it would cover part
		// of the outside of the polygon.
		for (int p = 0; p < n; p++)
		{
			if ((p == u) || (p == v) || (p == w))
				continue;

			Point3D P = matrix[m[p]];

			if (PlanarGeometry.IsPointInTriangle3D(ref A, ref B, ref C, ref P))
				return false;
		}

		return true;
	}
}

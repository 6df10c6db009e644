/*
 * Finds the value of a section at a given distance x. GetValueAt first asks FindLineValue, which
 * scans lines and polyline segments. Only when that returns the double.MinValue sentinel does it
 * fall back to FindPointValue, which works from the nearest point elements on either side of x.
 */
using CyraVio;

/// <summary>
/// 断面上の値を求める静的メソッド郡
/// </summary>
internal static class SectionValueFinder
{
	/// <summary>
	/// 深度を計算
	/// </summary>
	/// <param name="lv_profileAtScaling">スケーリング済みの断面</param>
	/// <param name="lv_dblX">プロパティに反映させる断面線始点からのX位置</param>
	/// <returns>深度</returns>
	internal static double GetValueAt(Shape lv_profileAtScaling, double lv_dblX)
	{
		// A line or polyline that spans x always wins over point elements, even when a point sits
		// exactly at x.
		double num = FindLineValue(lv_profileAtScaling, lv_dblX);
		if (num != double.MinValue)
		{
			return num;
		}
		return FindPointValue(lv_profileAtScaling, lv_dblX);
	}

	/// <summary>
	/// 深度を計算（線分または等値線）
	/// </summary>
	/// <param name="lv_profileAtScaling">スケーリング済みの断面</param>
	/// <param name="lv_dblX">プロパティに反映させる断面線始点からのX位置</param>
	/// <returns>深度。該当なしの場合は double.MinValue</returns>
	private static double FindLineValue(Shape lv_profileAtScaling, double lv_dblX)
	{
		double num = double.MinValue;
		foreach (DrawElement element in lv_profileAtScaling.Elements)
		{
			if (element == null)
			{
				continue;
			}
			LineElement line = element as LineElement;
			if (line != null)
			{
				// The span test accepts either direction, and endpoints count as inside. When
				// several segments span x, the largest interpolated value is kept.
				if ((line.StartValue <= lv_dblX && line.EndValue >= lv_dblX) || (line.EndValue <= lv_dblX && line.StartValue >= lv_dblX))
				{
					double num2 = GeometryMath.InterpolateYAtX(line.StartValue, line.StartPoint.Z, line.EndValue, line.EndPoint.Z, lv_dblX);
					if (num < num2)
					{
						num = num2;
					}
				}
				continue;
			}
			PolylineElement polyline = element as PolylineElement;
			if (polyline == null)
			{
				continue;
			}
			// Segments run from i - 1 to i, so a polyline with fewer than two points adds nothing.
			for (int i = 1; i < polyline.Points.Count; i++)
			{
				PolylinePoint previous = polyline.Points[i - 1];
				PolylinePoint current = polyline.Points[i];
				if ((previous.Value <= lv_dblX && current.Value >= lv_dblX) || (current.Value <= lv_dblX && previous.Value >= lv_dblX))
				{
					double num4 = GeometryMath.InterpolateYAtX(previous.Value, previous.Position.Z, current.Value, current.Position.Z, lv_dblX);
					if (num < num4)
					{
						num = num4;
					}
				}
			}
		}
		return num;
	}

	/// <summary>
	/// 深度を計算（点）
	/// </summary>
	/// <param name="lv_profileAtScaling">スケーリング済みの断面</param>
	/// <param name="lv_dblX">プロパティに反映させる断面線始点からのX位置</param>
	/// <returns>深度</returns>
	private static double FindPointValue(Shape lv_profileAtScaling, double lv_dblX)
	{
		// The sentinels start at double.MinValue and double.MaxValue, so any real point on the
		// correct side of x replaces them.
		PointElement lower = new PointElement(ref Point3D.Empty, double.MinValue, null);
		PointElement upper = new PointElement(ref Point3D.Empty, double.MaxValue, null);
		foreach (DrawElement element in lv_profileAtScaling.Elements)
		{
			PointElement point = element as PointElement;
			if (point == null)
			{
				continue;
			}
			if (point.Value == lv_dblX)
			{
				// An exact match returns its Z at once, before any bracketing.
				return point.Position.Z;
			}
			// This keeps the closest point below x and the closest above. For example, with points
			// at 2 and 8 and x = 5, lower becomes 2 and upper becomes 8, and the result is
			// interpolated between them.
			if (point.Value > lower.Value && point.Value < lv_dblX)
			{
				lower = point;
			}
			else if (point.Value < upper.Value && point.Value > lv_dblX)
			{
				upper = point;
			}
		}
		if (lower.Value == double.MinValue)
		{
			if (upper.Value == double.MaxValue)
			{
				// When there are no points at all, the result is 0.0.
				return 0.0;
			}
			// When points lie on only one side of x, the nearest one's Z is returned unchanged.
			return upper.Position.Z;
		}
		if (upper.Value == double.MaxValue)
		{
			return lower.Position.Z;
		}
		return GeometryMath.InterpolateYAtX(lower.Value, lower.Position.Z, upper.Value, upper.Position.Z, lv_dblX);
	}
}

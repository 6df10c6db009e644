/*
 * Converts a station, meaning a distance along a list of path segments, into a plan point, a
 * tangent bearing and the segment's GroupIndex. TryGetPointAtStation walks the segments in order
 * and sums each Weight as a length. It evaluates lines, arcs and spirals in a local frame, then
 * moves the result onto the segment. GetPointAtStation wraps it and extrapolates along the first
 * or last tangent when the walk finds no segment.
 */
using CyraVio;
using System;
using System.Collections.Generic;

internal static class AlignmentLocator
{
	/// <summary>
	/// Returns false for a negative station or when no segment covers it. Segments are tested in
	/// order with a 1E-09 allowance past each end, so a station on a shared boundary belongs to the
	/// earlier segment. With weights 100 and 50, station 100 ends the first segment.
	/// </summary>
	internal static bool TryGetPointAtStation(double station, List<PathSegment> lstCurve, BisectorMode ext, out Point2D pos, out MAngle angle, out int seq_no)
	{
		pos = Point2D.Empty;
		angle = MAngle.A0;
		seq_no = 0;
		bool result;
		if (station < 0.0)
		{
			result = false;
		}
		else
		{
			double startMileage = 0.0;
			int index = 0;
			foreach (PathSegment segment in lstCurve)
			{
				if (station >= startMileage && station <= startMileage + segment.Weight + 1E-09)
				{
					seq_no = segment.GroupIndex;
					// A match at the start only presets pos and angle. The kind switch below still
					// recomputes them at zero distance.
					if (GeometryMath.AlmostEqual(station, startMileage))
					{
						pos = segment.Start;
						angle = segment.StartAngle;
					}
					// At the end point, the bearing changes only at a joint between two lines.
					// MileagePlus takes the next line's bearing, and TwoSidesAverage turns halfway
					// toward it by half the directed difference. Any other mode keeps EndAngle.
					if (GeometryMath.AlmostEqual(station, startMileage + segment.Weight))
					{
						pos = segment.End;
						angle = segment.EndAngle;
						if (index < lstCurve.Count - 1 && segment.Kind == SegmentKind.Line)
						{
							if (lstCurve[index + 1].Kind == SegmentKind.Line)
							{
								if (ext == BisectorMode.MileagePlus)
								{
									angle = lstCurve[index + 1].StartAngle;
								}
								else if (ext == BisectorMode.TwoSidesAverage)
								{
									MAngle nextAngle = lstCurve[index + 1].StartAngle;
									if (MAngle.GetTurnDirection(ref angle, ref nextAngle) == TurnDirection.Right)
									{
										angle = angle + MAngle.DirectedDifference(ref angle, ref nextAngle) / 2.0;
									}
									else
									{
										angle = angle - MAngle.DirectedDifference(ref angle, ref nextAngle) / 2.0;
									}
								}
							}
						}
						return true;
					}
					SegmentKind kind = segment.Kind;
					Point2D local;
					MAngle baseAngle;
					switch (kind)
					{
					case SegmentKind.Line:
						angle = segment.StartAngle;
						pos.X = segment.Start.X + angle.DeltaX * (station - startMileage);
						pos.Y = segment.Start.Y + angle.DeltaY * (station - startMileage);
						return true;
					// The arc point is built in a local frame anchored at the segment start and
					// aligned to StartAngle. The tangent is StartAngle plus the angle turned.
					case SegmentKind.Arc:
					{
						MAngle delta;
						CurveGeometry.ComputeArcPoint(segment.Radius, station - startMileage, segment.Direction, ref pos, out delta);
						local = pos;
						Point2D origin = segment.Start;
						baseAngle = segment.StartAngle;
						pos = GeometryMath.MoveByAngle(local, ref origin, ref baseAngle);
						baseAngle = segment.StartAngle + delta;
						angle = baseAngle.Normalize();
						return true;
					}
					case SegmentKind.Spiral:
						if (segment.Radius == 0.0 && segment.Step > 0.0)
						{
							MAngle delta;
							CurveGeometry.ComputeSpiralPoint(segment.Spacing, station - startMileage, segment.Direction, ref pos, out delta);
							local = pos;
							Point2D origin = segment.Start;
							baseAngle = segment.StartAngle;
							pos = GeometryMath.MoveByAngle(local, ref origin, ref baseAngle);
							baseAngle = segment.StartAngle + delta;
							angle = baseAngle.Normalize();
							return true;
						}
						// A spiral with a radius and zero Step is evaluated from its end instead.
						// The distance counts back from the end, the turn side is swapped and the
						// frame faces opposite EndAngle. With Weight 60, a point 15 into the
						// segment is 45 from the end.
						if (segment.Radius > 0.0 && segment.Step == 0.0)
						{
							MAngle delta;
							if (segment.Direction == TurnDirection.Right)
							{
								CurveGeometry.ComputeSpiralPoint(segment.Spacing, segment.Weight - (station - startMileage), TurnDirection.Left, ref pos, out delta);
							}
							else
							{
								CurveGeometry.ComputeSpiralPoint(segment.Spacing, segment.Weight - (station - startMileage), TurnDirection.Right, ref pos, out delta);
							}
							local = pos;
							Point2D origin = segment.End;
							baseAngle = segment.EndAngle + 180.0;
							pos = GeometryMath.MoveByAngle(local, ref origin, ref baseAngle);
							baseAngle = segment.EndAngle + delta;
							angle = baseAngle.Normalize();
							return true;
						}
						// Any other spiral leaves the switch, and the walk moves on to the next
						// segment.
						break;
					}
				}
				startMileage += segment.Weight;
				index++;
			}
			result = false;
		}
		return result;
	}

	internal static Point2D GetPointAtStation(double station, List<PathSegment> lstCurve, BisectorMode ext, out MAngle angle, out int seq_no)
	{
		int count = lstCurve.Count;
		Point2D result;
		List<PathSegment>.Enumerator enumerator;
		// An empty list maps the station onto the X axis with bearing A0.
		if (count == 0)
		{
			angle = MAngle.A0;
			seq_no = 0;
			result = new Point2D(station, 0.0);
		}
		else if (station < 0.0)
		{
			// A station of -5 gives the point 5 behind the first segment's start, along its
			// StartAngle.
			Point2D pt = default(Point2D);
			pt.X = lstCurve[0].Start.X + lstCurve[0].StartAngle.DeltaX * station;
			pt.Y = lstCurve[0].Start.Y + lstCurve[0].StartAngle.DeltaY * station;
			angle = lstCurve[0].StartAngle;
			seq_no = lstCurve[0].GroupIndex;
			result = pt;
		}
		else
		{
			Point2D pt;
			if (AlignmentLocator.TryGetPointAtStation(station, lstCurve, ext, out pt, out angle, out seq_no))
			{
				result = pt;
			}
			else
			{
				// Subtracting every Weight turns station into the overshoot past the total length,
				// which is then applied along the last EndAngle. With weights 100 and 50, station
				// 160 gives a point 10 beyond the end.
				enumerator = lstCurve.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						PathSegment segment = enumerator.Current;
						station -= segment.Weight;
					}
				}
				finally
				{
					enumerator.Dispose();
				}
				int index = lstCurve.Count - 1;
				pt = default(Point2D);
				pt.X = lstCurve[index].End.X + lstCurve[index].EndAngle.DeltaX * station;
				pt.Y = lstCurve[index].End.Y + lstCurve[index].EndAngle.DeltaY * station;
				angle = lstCurve[index].EndAngle;
				seq_no = lstCurve[index].GroupIndex;
				result = pt;
			}
		}
		return result;
	}
}

/*
 * Finds the station, foot point and bearing of the point on a segment chain nearest to a given
 * point. ProjectPointOntoAlignment walks the segments, keeping a running start mileage and a
 * shared squared-distance minimum. The line, arc and spiral helpers accept a foot only when it
 * lies on their segment and is no farther than that minimum, and then they update every output
 * together. A point that coincides with a segment end snaps to that end and stops the walk.
 */
using CyraVio;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal static class AlignmentProjector
{
	internal static bool ProjectPointOntoAlignment(in Point2D me, List<PathSegment> lstCurve, out Point2D pos, out double mileage, out MAngle angle)
	{
		bool result = false;
		double startMileage = 0.0;
		double minDistance = double.MaxValue;
		pos = Point2D.Empty;
		mileage = 0.0;
		angle = MAngle.A0;
		using (List<PathSegment>.Enumerator enumerator = lstCurve.GetEnumerator())
		{
			PathSegment curve;
			while (enumerator.MoveNext())
			{
				curve = enumerator.Current;
				Point2D endpoint = curve.Start;
				// An exact match at a start or end returns that endpoint's mileage and bearing at
				// once, so later segments cannot replace it.
				if (Point2D.IsSamePoint(ref endpoint, in me))
				{
					pos = curve.Start;
					mileage = startMileage;
					angle = curve.StartAngle;
					result = true;
					break;
				}
				endpoint = curve.End;
				if (Point2D.IsSamePoint(ref endpoint, in me))
				{
					pos = curve.End;
					mileage = startMileage + curve.Weight;
					angle = curve.EndAngle;
					result = true;
					break;
				}
				// The result is true if any helper accepted a foot, and the last foot accepted is
				// the closest so far. Line and arc accept a tie with the current minimum, while
				// the spiral accepts only a strictly closer foot.
				switch (curve.Kind)
				{
				case SegmentKind.Line:
					{
						bool projected = AlignmentProjector.ProjectOntoLine(me, curve, startMileage, ref pos, ref mileage, ref angle, ref minDistance);
						if (projected)
						{
							result = true;
						}
						break;
					}
				case SegmentKind.Arc:
					{
						bool projected = AlignmentProjector.ProjectOntoArc(in me, curve, startMileage, ref pos, ref mileage, ref angle, ref minDistance);
						if (projected)
						{
							result = true;
						}
						break;
					}
				case SegmentKind.Spiral:
					{
						bool projected = AlignmentProjector.ProjectOntoSpiral(in me, curve, startMileage, ref pos, ref mileage, ref angle, ref minDistance);
						if (projected)
						{
							result = true;
						}
						break;
					}
				}
				startMileage += curve.Weight;
			}
		}
		return result;
	}

	/// <summary>
	/// Accepts only when the segment helper reports the foot as lying within the segment. Mileage
	/// is the straight distance from Start to the foot, and the bearing is the line's StartAngle.
	/// </summary>
	private static bool ProjectOntoLine(Point2D point, PathSegment segment, double startMileage, ref Point2D projected, ref double mileage, ref MAngle angle, ref double minDistance)
	{
		Point2D start = segment.Start;
		Point2D end = segment.End;
		Point2D foot;
		bool prjOnLine = PlanarGeometry.ClosestPointOnSegmentPoints(ref start, ref end, ref point, out foot);
		if (prjOnLine)
		{
			double distance = Point2D.SquaredDistance(ref point, ref foot);
			if (distance <= minDistance)
			{
				projected = foot;
				start = segment.Start;
				mileage = Point2D.Distance(ref start, ref foot) + startMileage;
				angle = segment.StartAngle;
				minDistance = distance;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The foot is the point on the circle along the ray from Center through me. Its station comes
	/// from the angle swept from the Start radius toward me in the turn direction, normalized to
	/// 0–360. A point behind the start therefore sweeps nearly 360 degrees, gives an arc longer
	/// than Weight, and is rejected.
	/// </summary>
	private static bool ProjectOntoArc(in Point2D me, PathSegment segment, double startMileage, ref Point2D projected, ref double mileage, ref MAngle angle, ref double minDistance)
	{
		Point2D center = segment.Center;
		MAngle bearing = Point2D.AngleBetween(ref center, in me);
		Point2D foot = segment.Center + bearing.ToScaledVector(segment.Radius);
		double distance = Point2D.SquaredDistance(in me, ref foot);
		if (distance > minDistance)
		{
			return false;
		}
		center = segment.Center;
		Point2D start = segment.Start;
		MAngle sweep = Point2D.AngleBetween(ref center, ref start);
		if (segment.Direction == TurnDirection.Right)
		{
			sweep = bearing - sweep;
		}
		else
		{
			sweep = sweep - bearing;
		}
		sweep = sweep.Normalize();
		// For example, Radius 100 with a sweep of 30 degrees gives 52.36 along the arc. The
		// tangent is StartAngle turned 30 degrees to the right or left.
		double arcLength = segment.Radius * 3.1415926535897931 * sweep.Degree / 180.0;
		if (arcLength > segment.Weight)
		{
			return false;
		}
		projected = foot;
		mileage = arcLength + startMileage;
		if (segment.Direction == TurnDirection.Right)
		{
			angle = new MAngle(GeometryMath.ToDegrees(arcLength / segment.Radius) + segment.StartAngle.Degree).Normalize();
		}
		else
		{
			angle = new MAngle(-GeometryMath.ToDegrees(arcLength / segment.Radius) + segment.StartAngle.Degree).Normalize();
		}
		minDistance = distance;
		return true;
	}

	/// <summary>
	/// The angle between each end's tangent and the direction to me is folded into 0–180. If both
	/// are under 90, me lies past the end; if both are over 90, it lies before the start. In either
	/// case the spiral is skipped.
	/// </summary>
	private static bool ProjectOntoSpiral(in Point2D me, PathSegment segment, double startMileage, ref Point2D projected, ref double mileage, ref MAngle angle, ref double minDistance)
	{
		Point2D start = segment.Start;
		MAngle offset = Point2D.AngleBetween(ref start, in me);
		MAngle temp = segment.StartAngle;
		MAngle tangent = temp.Normalize();
		if (tangent > offset)
		{
			tangent += 360.0;
		}
		temp = tangent - offset;
		offset = temp.Normalize();
		if (offset > 180.0)
		{
			offset = MAngle.A360 - offset;
		}
		Point2D end = segment.End;
		MAngle endOffset = Point2D.AngleBetween(ref end, in me);
		temp = segment.EndAngle;
		tangent = temp.Normalize();
		if (tangent < endOffset)
		{
			tangent += 360.0;
		}
		temp = tangent - endOffset;
		endOffset = temp.Normalize();
		if (endOffset > 180.0)
		{
			endOffset = new MAngle(360.0 - endOffset.Degree);
		}
		if (offset < 90.0 && endOffset < 90.0)
		{
			return false;
		}
		if (offset > 90.0 && endOffset > 90.0)
		{
			return false;
		}
		// Bisects the distance along the spiral. It starts at half Weight with a step of the same
		// size, halves the step each pass, and moves back when the angle at the candidate is 90 or
		// more, forward otherwise. It stops when the angle is within 1E-06 of 90 degrees or the
		// step is zero. With Weight 80 it tries 40, then 20 or 60, then 10, 30, 50 or 70.
		double distanceAlong = segment.Weight / 2.0;
		double step = distanceAlong;
		bool result = false;
		for (;;)
		{
			Point2D candidate = default(Point2D);
			// When Radius is not above Step, the walk goes from the start. Otherwise distance
			// counts from the end with the turn swapped and the frame reversed, so the stored
			// mileage is Weight minus that distance and the bearing is turned back by 180.
			if (segment.Radius <= segment.Step)
			{
				CurveGeometry.ComputeSpiralPoint(segment.Spacing, distanceAlong, segment.Direction, ref candidate, out tangent);
				Point2D origin = segment.Start;
				temp = segment.StartAngle;
				candidate = GeometryMath.MoveByAngle(candidate, ref origin, ref temp);
				temp = segment.StartAngle + tangent;
				tangent = temp.Normalize();
			}
			else
			{
				CurveGeometry.ComputeSpiralPoint(segment.Spacing, distanceAlong, (segment.Direction != TurnDirection.Right) ? TurnDirection.Right : TurnDirection.Left, ref candidate, out tangent);
				Point2D origin = segment.End;
				temp = segment.EndAngle + 180.0;
				candidate = GeometryMath.MoveByAngle(candidate, ref origin, ref temp);
				temp = segment.EndAngle + 180.0 + tangent;
				tangent = temp.Normalize();
			}
			offset = Point2D.AngleBetween(ref candidate, in me);
			temp = tangent.Normalize();
			tangent = temp;
			if (tangent < offset)
			{
				tangent += 360.0;
			}
			temp = tangent - offset;
			offset = temp.Normalize();
			if (offset >= 180.0)
			{
				offset = MAngle.A360 - offset;
			}
			if (Math.Abs(offset.Degree - 90.0) < 1E-06 || GeometryMath.IsZero(step))
			{
				double distance = Point2D.SquaredDistance(in me, ref candidate);
				if (distance < minDistance)
				{
					projected = candidate;
					if (segment.Radius <= segment.Step)
					{
						mileage = distanceAlong + startMileage;
						angle = tangent;
					}
					else
					{
						mileage = segment.Weight - distanceAlong + startMileage;
						angle = tangent + 180.0;
					}
					angle = angle.Normalize();
					minDistance = distance;
					result = true;
				}
				break;
			}
			step /= 2.0;
			if (offset >= 90.0)
			{
				distanceAlong -= step;
			}
			else
			{
				distanceAlong += step;
			}
		}
		return result;
	}
}

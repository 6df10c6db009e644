/*
 * Computes circular curves and clothoid spirals. SolveClothoid is the core: from a spiral
 * parameter and either the radius or the length it derives the other, the spiral angle, the end
 * offsets and the derived tangents. ComputeSpiralPoint and BuildCurvePoints sample spirals through
 * it, and ComputeArcPoint gives arc points in the same local frame with y negated for left turns.
 * ComputeTransitionPoints and ComputeCompoundCurve fit a simple curve, or a spiral-arc-spiral,
 * between two bearings meeting at a vertex by way of ComputeCurveTangents.
 */
using CyraVio;
using System;

internal static class CurveGeometry
{
	/// <summary>
	/// Three zero values give StraightLine. Zero start and end with a nonzero middle give ArcLine.
	/// Otherwise a zero middle gives LineArc, and anything else gives Spiral.
	/// </summary>
	internal static CurveKind ClassifyCurve(double startValue, double middleValue, double endValue)
	{
		CurveKind result;
		if (GeometryMath.IsZero(startValue))
		{
			if (GeometryMath.IsZero(endValue))
			{
				if (GeometryMath.IsZero(middleValue))
				{
					result = CurveKind.StraightLine;
					return result;
				}
			}
		}
		if (GeometryMath.IsZero(startValue) && GeometryMath.IsZero(endValue))
		{
			result = CurveKind.ArcLine;
		}
		else if (GeometryMath.IsZero(middleValue))
		{
			result = CurveKind.LineArc;
		}
		else
		{
			result = CurveKind.Spiral;
		}
		return result;
	}

	/// <summary>
	/// From the deflection ArcAngle and the Radius it fills tangent length, external distance, arc length,
	/// middle ordinate and long chord. It fails when the deflection is near zero or the half-angle
	/// cosine is near zero.
	/// </summary>
	internal static bool ComputeCurveTangents(ref CurveTangentData data)
	{
		// Within one turn, only deflections strictly between 0 and 180 degrees pass: a negative or
		// larger angle makes the half-angle tangent non-positive. For example, Radius 100 and 90
		// degrees give tangent 100, external 41.42, arc 157.08, middle ordinate 29.29 and chord
		// 141.42.
		double radian = data.ArcAngle.Radian;
		double tangent = Math.Tan(radian / 2.0);
		if (tangent < 1E-09)
		{
			return false;
		}
		double cosine = Math.Cos(radian / 2.0);
		if (cosine < 1E-09)
		{
			return false;
		}
		data.TangentLength = data.Radius * tangent;
		data.ExternalDistance = data.Radius / cosine - data.Radius;
		data.ArcLength = data.Radius * radian;
		data.MiddleOrdinate = data.Radius - data.Radius * cosine;
		data.LongChord = data.Radius * Math.Sin(radian / 2.0) * 2.0;
		return true;
	}

	/// <summary>
	/// Value2 is the parameter A, and A squared equals the radius (Value1) times the length
	/// (Value3). computeRadius chooses which of the two is derived. theta = L/(2R) is the spiral
	/// angle in radians, and Value4 stores it in degrees.
	/// </summary>
	internal static bool SolveClothoid(ref Metrics metrics, bool computeRadius)
	{
		double parameter = metrics.Value2;
		double tolerance = 1E-09;
		if (parameter < tolerance)
		{
			return false;
		}
		if (computeRadius)
		{
			if (metrics.Value3 < 1E-09)
			{
				return false;
			}
			metrics.Value1 = metrics.Value2 * metrics.Value2 / metrics.Value3;
		}
		else
		{
			if (metrics.Value1 < 1E-09)
			{
				return false;
			}
			metrics.Value3 = metrics.Value2 * metrics.Value2 / metrics.Value1;
		}
		double theta = metrics.Value3 / (2.0 * metrics.Value1);
		metrics.Value4 = GeometryMath.ToDegrees(theta);
		metrics.Value5 = (metrics.Value6 = 0.0);
		if (theta > 1E-09)
		{
			// Value5 and Value6 sum the series for the end offsets x and y. The inner loop builds
			// (2n)! and (2n+1)!, and summing stops once both terms reach 1E-09. The prefactors
			// reduce to L and L·theta, so x = L(1 - theta²/10 + ...). For example, A 100 and R 200
			// give L 50, theta 0.125, x about 49.92 and y about 2.08. When theta is tiny, x and y
			// stay 0 and Value7 is not set.
			double term = 0.0;
			for (;;)
			{
				double evenFactorial = 1.0;
				double oddFactorial = 1.0;
				double factor = term * 2.0 + 1.0;
				while (factor > 0.0)
				{
					if (factor <= term * 2.0)
					{
						evenFactorial *= factor;
					}
					oddFactorial *= factor;
					factor -= 1.0;
				}
				double sign = Math.Pow(-1.0, term);
				double xTerm = sign * Math.Pow(theta, term * 2.0) / evenFactorial / (term * 4.0 + 1.0);
				double yTerm = sign * Math.Pow(theta, term * 2.0) / oddFactorial / (term * 4.0 + 3.0);
				metrics.Value5 += xTerm;
				metrics.Value6 += yTerm;
				if (Math.Abs(xTerm) <= 1E-09 && Math.Abs(yTerm) <= 1E-09)
				{
					break;
				}
				term += 1.0;
			}
			double sqrtTwo = Math.Sqrt(2.0);
			double sqrtTheta = Math.Sqrt(theta);
			metrics.Value5 = sqrtTwo * sqrtTheta * metrics.Value5 * metrics.Value2;
			metrics.Value6 = sqrtTwo * Math.Pow(sqrtTheta, 3.0) * metrics.Value6 * metrics.Value2;
			double chordAngle = GeometryMath.ToDegrees(Math.Atan2(metrics.Value6, metrics.Value5));
			if (chordAngle < 360.0)
			{
				chordAngle += 360.0;
			}
			metrics.Value7 = chordAngle;
		}
		// Value8 = y - R(1 - cos theta) and Value9 = x - R sin theta are the shifts of the circle.
		// Value10, Value12 and Value13 divide y by sin theta, by the sine of the chord angle in
		// Value7, and by cos theta. Value11 is x - y/tan theta. A zero divisor yields 0.
		metrics.Value8 = metrics.Value6 + metrics.Value1 * Math.Cos(theta) - metrics.Value1;
		metrics.Value9 = metrics.Value5 - metrics.Value1 * Math.Sin(theta);
		double divisor = Math.Sin(theta);
		if (divisor == 0.0)
		{
			metrics.Value10 = 0.0;
		}
		else
		{
			metrics.Value10 = metrics.Value6 / divisor;
		}
		divisor = Math.Tan(theta);
		if (divisor == 0.0)
		{
			metrics.Value11 = 0.0;
		}
		else
		{
			metrics.Value11 = metrics.Value5 - metrics.Value6 / divisor;
		}
		divisor = Math.Sin(GeometryMath.ToRadians(metrics.Value7));
		if (divisor == 0.0)
		{
			metrics.Value12 = 0.0;
		}
		else
		{
			metrics.Value12 = metrics.Value6 / divisor;
		}
		divisor = Math.Cos(theta);
		if (divisor == 0.0)
		{
			metrics.Value13 = 0.0;
		}
		else
		{
			metrics.Value13 = metrics.Value6 / divisor;
		}
		metrics.Value14 = Math.Tan(theta) * metrics.Value6;
		return true;
	}

	/// <summary>
	/// The two bearings run StartPoint to EndPoint and EndPoint to ControlPoint, and the radius is
	/// |Weight|. BoundsMax and Origin lie one tangent length back along the first bearing and
	/// forward along the second. BoundsMin is Origin offset by the signed Weight along the second
	/// bearing, turned +90 degrees for a right turn and -90 otherwise. Weight 100 with a 90-degree
	/// turn puts both tangent points 100 from EndPoint.
	/// </summary>
	internal static bool ComputeTransitionPoints(ref LayerInfo layer)
	{
		MAngle startAngle = Point2D.AngleBetween(ref layer.StartPoint, ref layer.EndPoint);
		MAngle endAngle = Point2D.AngleBetween(ref layer.EndPoint, ref layer.ControlPoint);
		double radius = Math.Abs(layer.Weight);
		MAngle deflection = MAngle.DirectedDifference(ref startAngle, ref endAngle);
		layer.Extra.ArcAngle = deflection;
		layer.Extra.Radius = radius;
		if (!CurveGeometry.ComputeCurveTangents(ref layer.Extra))
		{
			return false;
		}
		TurnDirection direction = MAngle.GetTurnDirection(ref startAngle, ref endAngle);
		layer.Style = direction;
		layer.BoundsMax.X = layer.EndPoint.X - startAngle.DeltaX * layer.Extra.TangentLength;
		layer.BoundsMax.Y = layer.EndPoint.Y - startAngle.DeltaY * layer.Extra.TangentLength;
		layer.Origin.X = layer.EndPoint.X + endAngle.DeltaX * layer.Extra.TangentLength;
		layer.Origin.Y = layer.EndPoint.Y + endAngle.DeltaY * layer.Extra.TangentLength;
		if (direction == TurnDirection.Right)
		{
			endAngle += 90.0;
		}
		else
		{
			endAngle -= 90.0;
		}
		layer.BoundsMin.X = layer.Origin.X + endAngle.DeltaX * layer.Weight;
		layer.BoundsMin.Y = layer.Origin.Y + endAngle.DeltaY * layer.Weight;
		return true;
	}

	/// <summary>
	/// Fits an entry spiral (Rotation, Header), an arc (Scale, Detail) and an exit spiral (Skew,
	/// Footer). Each spiral turns A²/(2R²) radians, so sqrt((A1²+A2²)/(2·deflection)) is the radius
	/// at which the spirals use the whole deflection. A zero Scale takes that value, and a smaller
	/// nonzero Scale fails. A1 = A2 = 100 at 90 degrees gives about 79.8.
	/// </summary>
	internal static bool ComputeCompoundCurve(ref ShapeRecord shape)
	{
		MAngle startAngle = Point2D.AngleBetween(ref shape.Anchor, ref shape.Pivot);
		MAngle endAngle = Point2D.AngleBetween(ref shape.Pivot, ref shape.Offset);
		MAngle deflection = MAngle.DirectedDifference(ref startAngle, ref endAngle);
		double radian = deflection.Radian;
		bool radiusIsZero = GeometryMath.IsZero(shape.Scale);
		double minRadius = Math.Sqrt((shape.Rotation * shape.Rotation + shape.Skew * shape.Skew) / (radian * 2.0));
		if (radiusIsZero)
		{
			shape.Scale = minRadius;
		}
		else if (Math.Abs(shape.Scale) < minRadius)
		{
			return false;
		}
		shape.Header.Value1 = shape.Scale;
		shape.Header.Value2 = shape.Rotation;
		if (shape.Rotation != 0.0)
		{
			if (!CurveGeometry.SolveClothoid(ref shape.Header, false))
			{
				return false;
			}
		}
		shape.Footer.Value1 = shape.Scale;
		shape.Footer.Value2 = shape.Skew;
		if (shape.Skew != 0.0)
		{
			if (!CurveGeometry.SolveClothoid(ref shape.Footer, false))
			{
				return false;
			}
		}
		// The arc receives whatever deflection the spirals leave. With a zero Scale that remainder
		// is zero, so the tangent step is skipped.
		shape.Detail.Radius = shape.Scale;
		shape.Detail.ArcAngle = deflection - shape.Header.Value4 - shape.Footer.Value4;
		if (!radiusIsZero && !CurveGeometry.ComputeCurveTangents(ref shape.Detail))
		{
			return false;
		}
		shape.Fill = MAngle.GetTurnDirection(ref startAngle, ref endAngle);
		// Width and Height are the total tangents from Pivot to Corner2 and to Corner3, built from
		// the shifts and corrected by their difference. Corner1 lies k past Corner2 and R + p off
		// the tangent. Corner4 is placed from Corner2 using the entry spiral's end offsets. Center
		// is placed from Corner3 using the exit spiral's end offsets with x negated.
		double tangentPart = (shape.Scale + shape.Footer.Value8) * Math.Tan(radian / 2.0);
		double cotangentPart = (shape.Header.Value8 - shape.Footer.Value8) / Math.Tan(radian);
		double cosecantPart = (shape.Header.Value8 - shape.Footer.Value8) / Math.Sin(radian);
		shape.Width = shape.Header.Value9 + tangentPart - cotangentPart;
		shape.Height = shape.Footer.Value9 + tangentPart + cosecantPart;
		shape.Corner2.X = shape.Pivot.X - startAngle.DeltaX * shape.Width;
		shape.Corner2.Y = shape.Pivot.Y - startAngle.DeltaY * shape.Width;
		shape.Corner3.X = shape.Pivot.X + endAngle.DeltaX * shape.Height;
		shape.Corner3.Y = shape.Pivot.Y + endAngle.DeltaY * shape.Height;
		MAngle normal = startAngle;
		if (shape.Fill == TurnDirection.Right)
		{
			normal += 90.0;
		}
		else
		{
			normal -= 90.0;
		}
		shape.Corner1.X = shape.Pivot.X - startAngle.DeltaX * (shape.Width - shape.Header.Value9) + normal.DeltaX * (shape.Scale + shape.Header.Value8);
		shape.Corner1.Y = shape.Pivot.Y - startAngle.DeltaY * (shape.Width - shape.Header.Value9) + normal.DeltaY * (shape.Scale + shape.Header.Value8);
		Point2D local = new Point2D { X = shape.Header.Value5 };
		if (shape.Fill == TurnDirection.Right)
		{
			local.Y = shape.Header.Value6;
		}
		else
		{
			local.Y = -shape.Header.Value6;
		}
		shape.Corner4 = GeometryMath.MoveByAngle(local, ref shape.Corner2, ref startAngle);
		local.X = -shape.Footer.Value5;
		if (shape.Fill == TurnDirection.Right)
		{
			local.Y = shape.Footer.Value6;
		}
		else
		{
			local.Y = -shape.Footer.Value6;
		}
		shape.Center = GeometryMath.MoveByAngle(local, ref shape.Corner3, ref endAngle);
		return true;
	}

	/// <summary>
	/// The point is the end of the chord 2R sin(phi/2), laid at half the central angle phi. For
	/// example, R 100 and arc 157.08 give phi 90 and a chord of 141.42 at 45 degrees.
	/// </summary>
	internal static bool ComputeArcPoint(double radius, double arcLength, TurnDirection direction, ref Point2D point, out MAngle angle)
	{
		if (radius <= 0.0)
		{
			angle = MAngle.A0;
			return false;
		}
		double centralAngle = arcLength / radius;
		angle = new MAngle(GeometryMath.ToDegrees(centralAngle));
		MAngle chordAngle = new MAngle(90.0 - (180.0 - angle.Degree) / 2.0);
		double chord = 2.0 * radius * Math.Sin(centralAngle / 2.0);
		point.X = chordAngle.DeltaX * chord;
		point.Y = chordAngle.DeltaY * chord;
		if (direction == TurnDirection.Left)
		{
			point.Y = -point.Y;
			angle = new MAngle(-angle.Degree);
		}
		return true;
	}

	/// <summary>
	/// A distance of 0 returns the origin directly. Otherwise the radius comes from the parameter
	/// and the distance, and a distance under 1E-09, including a negative one, fails.
	/// </summary>
	internal static bool ComputeSpiralPoint(double parameter, double distance, TurnDirection direction, ref Point2D point, out MAngle angle)
	{
		if (distance == 0.0)
		{
			point.X = 0.0;
			point.Y = 0.0;
			angle = MAngle.A0;
			return true;
		}
		Metrics metrics = new Metrics
		{
			Value2 = parameter,
			Value3 = distance
		};
		if (!CurveGeometry.SolveClothoid(ref metrics, true))
		{
			angle = MAngle.A0;
			return false;
		}
		point.X = metrics.Value5;
		point.Y = metrics.Value6;
		angle = new MAngle(metrics.Value4);
		if (direction == TurnDirection.Left)
		{
			point.Y = -point.Y;
			angle = new MAngle(-angle.Degree);
		}
		return true;
	}

	/// <summary>
	/// Needs a positive parameter and exactly one nonzero radius, and that radius must be positive
	/// for the solve to succeed. Points are placed at each whole unit of length plus the exact end.
	/// A length of 50.4 yields the origin, 50 samples and the end.
	/// </summary>
	internal static Point2D[] BuildCurvePoints(Point2D origin, MAngle angle, TurnDirection direction, double startRadius, double parameter, double endRadius)
	{
		if (parameter <= 0.0)
			return new Point2D[0];
		if (startRadius == 0.0 && endRadius == 0.0)
			return new Point2D[0];
		if (startRadius != 0.0 && endRadius != 0.0)
			return new Point2D[0];
		Metrics metrics = new Metrics
		{
			Value2 = parameter,
			Value1 = Math.Max(startRadius, endRadius)
		};
		if (!CurveGeometry.SolveClothoid(ref metrics, false))
			return new Point2D[0];
		// A spiral that starts at the radius is built from its other end. The turn side is
		// swapped, the bearing is reversed and offset by the spiral angle, the origin becomes
		// twice the origin minus the moved end point, and the list is reversed afterward.
		if (startRadius > endRadius)
		{
			direction = (direction == TurnDirection.Right ? TurnDirection.Left : TurnDirection.Right);
			Point2D endPoint = new Point2D();
			endPoint.X = metrics.Value5;
			endPoint.Y = metrics.Value6;

			if (direction == TurnDirection.Left)
			{
				angle = new MAngle(angle.Degree + metrics.Value4 - 180.0);
				endPoint.Y = -endPoint.Y;
			}
			else
				angle = new MAngle(angle.Degree - metrics.Value4 - 180.0);
			angle = angle.Normalize();

			origin = origin + (origin - GeometryMath.MoveByAngle(endPoint, ref origin, ref angle));
		}
		System.Collections.Generic.List<Point2D> list = new System.Collections.Generic.List<Point2D>();
		list.Add(origin);

		Point2D point = new Point2D();
		for (int i = 1; i <= (int)metrics.Value3; i++)
		{
			MAngle pointAngle;
			if (CurveGeometry.ComputeSpiralPoint(parameter, (double)i, direction, ref point, out pointAngle))
			{
				list.Add(GeometryMath.MoveByAngle(point, ref origin, ref angle));
			}
		}
		Point2D last = new Point2D(metrics.Value5, metrics.Value6);
		if (direction == TurnDirection.Left)
			last.Y = -last.Y;
		Point2D lastPoint = GeometryMath.MoveByAngle(last, ref origin, ref angle);
		list.Add(lastPoint);
		if (startRadius > endRadius)
		{
			list.Reverse();
			return list.ToArray();
		}
		return list.ToArray();
	}
}

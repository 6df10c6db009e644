using System;
using System.Collections.Generic;
using CyraVio;

/// <summary>
/// Represents a transform between a set of source points and a set of target points.
/// </summary>
/// <remarks>
/// The fitted transform is represented by a matrix.
/// </remarks>
public class PointTransform
{
	readonly Level transformType;
	/// <summary>
	/// Stays identity unless a Similarity or Affine fit succeeds; MapPoint reads it for every type
	/// except Bilinear.
	/// </summary>
	readonly Matrix4 matrix = new Matrix4();
	readonly List<Point2D> source = new List<Point2D>();
	readonly List<Point2D> target = new List<Point2D>();

	/// <summary>
	/// Create an identity transform.
	/// </summary>
	public PointTransform()
	{
		transformType = Level.Identity;
	}

	/// <summary>
	/// Create a transform.
	/// </summary>
	/// <param name="type">Transform type to use.</param>
	/// <param name="s">Control Point array.</param>
	/// <param name="t">Correlated Point array.</param>
	public PointTransform(Level type, Point2D[] s, Point2D[] t)
	{
		// Points are paired by index, so both arrays must have the same length; the lists are
		// filled only after this check passes.
		if (s.Length != t.Length)
		{
			throw new ArgumentException(StringTable.GetString(19342));
		}
		transformType = type;
		source.AddRange(s);
		target.AddRange(t);

		// Bilinear and every other non-fitting type get an identity matrix here; Bilinear maps
		// from the stored corner points in MapPoint instead.
		switch (type)
		{
			case Level.Similarity:
			case Level.SimilarityFit:
				constructSimilarity();
				break;
			case Level.Affine:
			case Level.AffineFit:
				constructAffine();
				break;
			default:
				matrix.SetIdentity();
				break;
		}
	}

	/// <summary>
	/// The used type.
	/// </summary>
	public Level Kind { get { return transformType; } }

	/// <summary>
	/// The source point array.
	/// </summary>
	public System.Collections.ObjectModel.ReadOnlyCollection<Point2D> SourcePoints
	{
		// Wraps the live list without copying, so callers see a read-only view of the points given
		// at construction.
		get { return source.AsReadOnly(); }
	}

	/// <summary>
	/// The target point array.
	/// </summary>
	public System.Collections.ObjectModel.ReadOnlyCollection<Point2D> DestinationPoints
	{
		get { return target.AsReadOnly(); }
	}

	/// <summary>
	/// The matrix of the transform.
	/// </summary>
	public Matrix4 Matrix { get { return matrix; } }

	/// <summary>
	/// Return the number associated with a transform type.
	/// </summary>
	/// <param name="type">Transform type.</param>
	/// <returns>2 for a similarity, 3 for an affine transform, otherwise 16.</returns>
	public static int GetKindCode(Level type)
	{
		switch (type)
		{
			case Level.Similarity:
				return 2;
			case Level.Affine:
				return 3;
			default:
				return 16;

		}
	}

	/// <summary>
	/// Transform a set for offsets.
	/// </summary>
	/// <param name="x">Offset x.</param>
	/// <param name="y">Offset y.</param>
	/// <returns>A transformed point.</returns>
	public Point2D MapPoint(int x, int y)
	{
		// Bilinear expects four corners: target 0 and 1 along y = 0, target 2 and 3 along y =
		// source[2].Y, with source[1].X as the x extent.
		switch (transformType)
		{
			case Level.Bilinear:
				// Fraction of the way down the y extent, e.g. y = 50 with source[2].Y = 100 gives
				// 0.5.
				double dV = y / source[2].Y;
				// Interpolates down the edge through targets 0 and 2, then down the edge through
				// targets 1 and 3, and blends the two across x.
				Point2D dL2 = target[0] + (target[2] - target[0]) * dV;
				Point2D dM2 = target[1] + (target[3] - target[1]) * dV;
				return dL2 + (dM2 - dL2) * (x / source[1].X);
			default:
				return matrix.TransformXY(x, y);
		}
	}

	/// <summary>
	/// Returns a String that represents the current transform.
	/// </summary>
	/// <returns>A String that represents the current transform.</returns>
	public override string ToString()
	{
		return Formatter.Format(this);
	}

	/// <summary>
	/// [Internal] Construct a least-squares similarity model (scale, rotation and translation).
	/// </summary>
	private void constructSimilarity()
	{
		Point2D dMeanSource = new Point2D();
		Point2D dMeanTarget = new Point2D();
		double dProduct = 0;
		double dSourceToTargetYTheta = 0;
		double dSourceToSource = 0;

		int iCount = source.Count;

		for (int iRow = 0; iRow < iCount; iRow++)
		{
			dMeanSource = dMeanSource + source[iRow];
			dMeanTarget = dMeanTarget + target[iRow];
			Point2D sourcePoint = source[iRow];
			Point2D targetPoint = target[iRow];
			dProduct = dProduct + Point2D.Dot(ref sourcePoint, ref targetPoint);
			dSourceToSource = dSourceToSource + sourcePoint.LengthSquared;
			dSourceToTargetYTheta = dSourceToTargetYTheta + Point2D.Cross(ref targetPoint, ref sourcePoint);
		}

		// Sums rather than means are used throughout, so ceA is n times the spread of the source
		// points, negated; the numerators below carry the same sign, so the ratios stay
		// positive-scaled.
		double ceA = dMeanSource.X * dMeanSource.X + dMeanSource.Y * dMeanSource.Y - iCount * dSourceToSource;

		// Zero only when all source points coincide (or the list is empty), where no scale or
		// rotation can be solved.
		if (ceA == 0)
		{
			matrix.SetIdentity();
			return;
		}

		double ceXScale = (dMeanSource.X * dMeanTarget.X + dMeanSource.Y * dMeanTarget.Y - iCount * dProduct) / ceA;
		double ceTheta = (dMeanSource.Y * dMeanTarget.X - dMeanSource.X * dMeanTarget.Y - iCount * dSourceToTargetYTheta) / ceA;

		// A zero scale term together with a zero rotation term falls back to a pure shift onto the
		// first target point.
		if (ceXScale == 0.0f && ceTheta == 0.0f)
		{
			matrix.SetIdentity();
			matrix.SetTranslation(target[0].X, target[0].Y, 0);
			return;
		}

		// Rows 0 and 1 hold the linear part and row 3 the translation, matching a row-vector
		// convention where a point multiplies the matrix from the left.
		matrix[0, 0] = ceXScale;
		matrix[0, 1] = -ceTheta;
		matrix[1, 0] = ceTheta;
		matrix[1, 1] = ceXScale;
		// Sums are divided by n here, turning them into mean target minus the rotated and scaled
		// mean source.
		matrix[3, 0] = (dMeanTarget.X - ceXScale * dMeanSource.X - ceTheta * dMeanSource.Y) / iCount;
		matrix[3, 1] = (dMeanTarget.Y + ceTheta * dMeanSource.X - ceXScale * dMeanSource.Y) / iCount;
	}

	/// <summary>
	/// [Internal] Construct a least-squares affine model.
	/// </summary>
	private void constructAffine()
	{
		double dMeanSourceX = 0;
		double dMeanSourceY = 0;
		double dMeanTargetX = 0;
		double dMeanTargetY = 0;
		double dTargetXSourceX = 0;
		double dTargetYSourceX = 0;
		double dTargetXSourceY = 0;
		double dTargetYSourceY = 0;
		double dSourceXSquared = 0;
		double dSourceXSourceY = 0;
		double dSourceYSquared = 0;

		int iCount = source.Count;

		for (int iRow = 0; iRow < iCount; iRow++)
		{
			dMeanSourceX += source[iRow].X;
			dMeanSourceY += source[iRow].Y;
			dMeanTargetX += target[iRow].X;
			dMeanTargetY += target[iRow].Y;
			dTargetXSourceX += target[iRow].X * source[iRow].X;
			dTargetYSourceX += target[iRow].Y * source[iRow].X;
			dTargetXSourceY += target[iRow].X * source[iRow].Y;
			dTargetYSourceY += target[iRow].Y * source[iRow].Y;
			dSourceXSquared += source[iRow].X * source[iRow].X;
			dSourceXSourceY += source[iRow].X * source[iRow].Y;
			dSourceYSquared += source[iRow].Y * source[iRow].Y;
		}

		double vA = iCount * dTargetXSourceX - (dMeanTargetX * dMeanSourceX);
		double vB = iCount * dTargetYSourceX - (dMeanTargetY * dMeanSourceX);
		double vC = iCount * dTargetXSourceY - (dMeanTargetX * dMeanSourceY);
		double vD = iCount * dTargetYSourceY - (dMeanTargetY * dMeanSourceY);
		// Centered second moments of the source points scaled by n, e.g. points (0,0) and (2,0)
		// give Sxx = 2*4 - 2*2 = 4 and Syy = 0.
		double Sxx = iCount * dSourceXSquared - dMeanSourceX * dMeanSourceX;
		double Sxy = iCount * dSourceXSourceY - dMeanSourceX * dMeanSourceY;
		double Syy = iCount * dSourceYSquared - dMeanSourceY * dMeanSourceY;


		// Zero when the source points are collinear or fewer than three distinct, leaving the 2x2
		// normal system unsolvable, so identity is used.
		double SxxSyy_SxySxy = Sxx * Syy - Sxy * Sxy;

		if (SxxSyy_SxySxy == 0)
		{
			matrix.SetIdentity();
			return;
		}

		double dA = (vA * Syy - vC * Sxy) / SxxSyy_SxySxy;
		double dB = (vC * Sxx - vA * Sxy) / SxxSyy_SxySxy;
		double dC = (vD * Sxy - vB * Syy) / SxxSyy_SxySxy;
		double dD = (vD * Sxx - vB * Sxy) / SxxSyy_SxySxy;

		// All coefficients being zero drops the whole fit back to identity, so a fit whose linear
		// part vanishes is not kept.
		if (dA == 0 && dB == 0 && dC == 0 && dD == 0)
		{
			matrix.SetIdentity();
			return;
		}

		matrix[0, 0] = dA;
		matrix[0, 1] = -dC;
		matrix[1, 0] = dB;
		matrix[1, 1] = dD;
		// As in the similarity fit, dividing by n converts the accumulated sums into means for the
		// translation.
		matrix[3, 0] = (dMeanTargetX - dA * dMeanSourceX - dB * dMeanSourceY) / iCount;
		matrix[3, 1] = (dMeanTargetY + dC * dMeanSourceX - dD * dMeanSourceY) / iCount;
	}
}

/*
 * Ranks drawn shapes against one mouse position, so a caller can test many shapes in turn and then
 * read the single best match from HitId and HitTag. Each public Test method converts its input to
 * projected points, using the parent camera's ApplyTransform, PlaneToWorld or ProjectToWorld and,
 * in some cases, an extra matrix first. It then passes them to private routines for segments,
 * points or triangles, or checks the polygon itself. Arcs and polylines are first broken into
 * segments. Every routine compares against shared best-so-far values under a lock and replaces the
 * stored hit only when the new one is strictly better.
 */
using System;
using System.Collections.Generic;
using CyraVio;

/// <summary>
/// 図形とマウス位置の当たり判定
/// </summary>
public class HitTester
{
	public const int Dimensions = 2;

	/// <summary>
	/// 当たり判定の許容幅（モード0）
	/// </summary>
	static int _PrimaryTolerance = 2;
	/// <summary>
	/// Both tolerance properties are static and are read only by the constructor, so changing them
	/// affects testers created afterwards, not ones that already exist.
	/// </summary>
	public static int PrimaryTolerance
	{
		get { return _PrimaryTolerance; }
		set { _PrimaryTolerance = value; }
	}

	/// <summary>
	/// 当たり判定の許容幅（モード0以外）
	/// </summary>
	static int _SecondaryTolerance = 7;
	public static int SecondaryTolerance
	{
		get { return _SecondaryTolerance; }
		set { _SecondaryTolerance = value; }
	}

	/// <summary>
	/// True for mode 0. When it is true and the parent's Kind is not 0, the point and line routines
	/// rank hits by depth; in every other case they rank by squared screen distance.
	/// </summary>
	private readonly bool _isMouseHit;
	private readonly CameraBase _parent;
	private readonly Point2D _mouseXY;
	private readonly Point3D _mouseXYZ;

	/// <summary>
	/// The tolerance is fixed at construction: with the default statics it is 2 for mode 0 and 7
	/// for any other mode.
	/// </summary>
	private readonly int _thisthickness;

	/// <summary>
	/// 当たったアイテム番号
	/// </summary>
	private int _hitId;
	/// <summary>
	/// -1 means nothing has become the best hit yet; both the constructor and ResetHit set it.
	/// </summary>
	public int HitId
	{
		get { return _hitId; }
		set { _hitId = value; }
	}

	/// <summary>
	/// 当たったアイテム
	/// </summary>
	private object _hitTag;
	public object HitTag
	{
		get { return _hitTag; }
		set { _hitTag = value; }
	}

	/// <summary>
	/// 当たったアイテムの奥行き（Z値）
	/// </summary>
	private double _selectedRange_Vertex;

	/// <summary>
	/// 当たったアイテムと、マウスカーソルの画面上の距離
	/// </summary>
	private double _selectedRange_Line;

	#region MouseHit

	/// <summary>
	/// The mouse is stored twice, as a 2D point for the near-segment test and as a 3D point with Z
	/// 0 for the closest-point and distance helpers.
	/// </summary>
	public HitTester(CameraBase parent, System.Drawing.Point point, int mode)
	{
		this._parent = parent;
		_isMouseHit = (mode == 0);

		this._mouseXY.X = this._mouseXYZ.X = point.X;
		this._mouseXY.Y = this._mouseXYZ.Y = point.Y;
		this._mouseXYZ.Z = 0;

		_thisthickness = (_isMouseHit ? PrimaryTolerance : SecondaryTolerance);

		this.HitId = -1;
		this.HitTag = null;
		// Both ranges start at MaxValue so the first qualifying shape always wins. They are kept
		// apart because depth ranking and distance ranking each compare against their own field.
		this._selectedRange_Line = double.MaxValue;
		this._selectedRange_Vertex = double.MaxValue;
	}

	/// <summary>
	/// 当たり判定の結果を初期状態に戻す。
	/// </summary>
	public void ResetHit()
	{
		// These are the same values the constructor sets, so one instance can run a new pass with
		// the same mouse position and tolerance.
		this.HitId = -1;
		this.HitTag = null;
		this._selectedRange_Line = double.MaxValue;
		this._selectedRange_Vertex = double.MaxValue;
	}

	/// <summary>
	/// マウス位置から ProjectionPicker を作成する。
	/// </summary>
	/// <returns></returns>
	public ProjectionPicker ToResult()
	{
		// Only the parent camera and the stored mouse position are passed on; the hit state is
		// not.
		return new ProjectionPicker(this._parent, new System.Drawing.Point((int)_mouseXY.X, (int)_mouseXY.Y));
	}

	/// <summary>
	/// The four circle overloads all call TestArcCore with a 0 to 360 sweep and differ only in how
	/// the centre is given; the 2D forms use Z 0.
	/// </summary>
	public bool TestCircle(double localX, double localY, double extent, int id, object tag = null)
	{
		return
			TestArcCore(localX, localY, 0.0, extent, in MAngle.A0, in MAngle.A360, id, tag);
	}
	public bool TestCircleAt(in Point2D position, double extent, int id, object tag = null)
	{
		return
			TestArcCore(position.X, position.Y, 0.0, extent, in MAngle.A0, in MAngle.A360, id, tag);
	}

	public bool TestCircleZ(double localX, double localY, double localZ, double extent, int id, object tag = null)
	{
		return
			TestArcCore(localX, localY, localZ, extent, in MAngle.A0, in MAngle.A360, id, tag);
	}
	public bool TestCircleAt3D(in Point3D localXYZ, double extent, int id, object tag = null)
	{
		return
			TestArcCore(localXYZ.X, localXYZ.Y, localXYZ.Z, extent, in MAngle.A0, in MAngle.A360, id, tag);
	}

	/// <summary>
	/// The arc overloads forward their angle limits unchanged; the 2D forms use Z 0.
	/// </summary>
	public bool TestArc(double localX, double localY, double extent, in MAngle limitAngStart, in MAngle limitAngEnd, int id, object tag = null)
	{
		return
			TestArcCore(localX, localY, 0.0, extent, in limitAngStart, in limitAngEnd, id, tag);
	}
	public bool TestArcAt(in Point2D localXY, double extent, in MAngle limitAngStart, in MAngle limitAngEnd, int id, object tag = null)
	{
		return
			TestArcCore(localXY.X, localXY.Y, 0.0, extent, in limitAngStart, in limitAngEnd, id, tag);
	}

	/// <summary>
	/// Approximates the arc by straight segments: each sample point is centre plus the angle's
	/// DeltaX/DeltaY times extent, projected through the parent. Each segment then goes to
	/// __MouseHitLine, which also updates the shared best hit.
	/// </summary>
	public bool TestArcCore(double localX, double localY, double localZ, double extent, in MAngle limitAngStart, in MAngle limitAngEnd, int id, object tag = null)
	{
		// Extent must be positive and both angles must lie in 0 to 360 inclusive; otherwise an
		// ArgumentException is thrown with a message from StringTable.
		if (extent <= 0.0) throw new ArgumentException(StringTable.jau(22538));
		if (limitAngStart < 0.0 || limitAngStart > 360.0) throw new ArgumentException(StringTable.jau(22551));
		if (limitAngEnd < 0.0 || limitAngEnd > 360.0) throw new ArgumentException(StringTable.jau(22551));

		bool ret = false;

		// The start point is projected before the loop so that every iteration only has to project
		// its new end point.
		MAngle i = limitAngStart;
		Point3D beforeXYZ = new Point3D(localX + i.DeltaX * extent, localY + i.DeltaY * extent, localZ);
		this._parent.ApplyTransform(ref beforeXYZ);
		Point3D xyz;
		// When the end is at or before the start, 360 is added so the sweep runs past the 360
		// mark. For example, start 300 and end 30 give a bound of 390, and equal start and end
		// give a full circle.
		MAngle iMax = limitAngEnd + (limitAngEnd <= limitAngStart ? 360.0 : 0.0);

		// Samples are taken every 3 degrees. For a 0 to 90 arc the loop samples 0, 3, up to 87,
		// and the closing segment below reaches 90.
		for (; !(i >= iMax); i += 3.0)
		{
			xyz = new Point3D(localX + i.DeltaX * extent, localY + i.DeltaY * extent, localZ);
			this._parent.ApplyTransform(ref xyz);

			// Using |= means every segment is tested. The result is true if any segment became the
			// current best hit, not merely if one was near the mouse.
			ret |= __MouseHitLine(in beforeXYZ, in xyz, id, tag);

			beforeXYZ = xyz;
		}
		// A closing segment to the exact end angle is needed because the 3 degree steps rarely
		// land on it.
		i = limitAngEnd;
		xyz = new Point3D(localX + i.DeltaX * extent, localY + i.DeltaY * extent, localZ);

		this._parent.ApplyTransform(ref xyz);
		ret |= __MouseHitLine(in beforeXYZ, in xyz, id, tag);

		return ret;
	}
	public bool TestArcAt3D(in Point3D localXYZ, double extent, in MAngle limitAngStart, in MAngle limitAngEnd, int id, object tag = null)
	{
		return
			TestArcCore(localXYZ.X, localXYZ.Y, localXYZ.Z, extent, in limitAngStart, in limitAngEnd, id, tag);
	}

	/// <summary>
	/// Checks whether a segment passes within thickness of the mouse, using only X and Y. It first
	/// rejects segments whose span along their longer axis lies wholly outside mouse ± thickness.
	/// It then probes the interpolated other coordinate at the mouse position and at thickness on
	/// either side.
	/// </summary>
	public static bool SegmentNearPoint2D(in Point2D xy0, in Point2D xy1, in Point2D mouseXY, int thickness)
	{
		double absX = Math.Abs(xy1.X - xy0.X);
		double absY = Math.Abs(xy1.Y - xy0.Y);

		// The branch interpolates along the axis where the segment is longer. When absX equals
		// absY, including a zero-length segment, the else branch is used with X and Y roles
		// swapped.
		if (absX > absY)
		{
			// Example with thickness 2: a segment spanning X 0 to 10 against mouse X 15 fails the
			// second check, because 10 is less than 13.
			if (Math.Min(xy0.X, xy1.X) > mouseXY.X + thickness) return false;
			if (Math.Max(xy0.X, xy1.X) < mouseXY.X - thickness) return false;

			// Any of the three probes within strictly less than thickness of the mouse's other
			// coordinate counts as near. The side probes catch shallow segments whose nearby part
			// lies slightly to one side of the mouse.
			if (Math.Abs(GeometryMath.InterpolateYAtX(xy0.X, xy0.Y, xy1.X, xy1.Y, mouseXY.X) - mouseXY.Y) < thickness) return true;
			if (Math.Abs(GeometryMath.InterpolateYAtX(xy0.X, xy0.Y, xy1.X, xy1.Y, mouseXY.X - thickness) - mouseXY.Y) < thickness) return true;
			if (Math.Abs(GeometryMath.InterpolateYAtX(xy0.X, xy0.Y, xy1.X, xy1.Y, mouseXY.X + thickness) - mouseXY.Y) < thickness) return true;

			return false;
		}
		else
		{
			if (Math.Min(xy0.Y, xy1.Y) > mouseXY.Y + thickness) return false;
			if (Math.Max(xy0.Y, xy1.Y) < mouseXY.Y - thickness) return false;

			if (Math.Abs(GeometryMath.InterpolateYAtX(xy0.Y, xy0.X, xy1.Y, xy1.X, mouseXY.Y) - mouseXY.X) < thickness) return true;
			if (Math.Abs(GeometryMath.InterpolateYAtX(xy0.Y, xy0.X, xy1.Y, xy1.X, mouseXY.Y - thickness) - mouseXY.X) < thickness) return true;
			if (Math.Abs(GeometryMath.InterpolateYAtX(xy0.Y, xy0.X, xy1.Y, xy1.X, mouseXY.Y + thickness) - mouseXY.X) < thickness) return true;

			return false;
		}
	}
	/// <summary>
	/// Same test as SegmentNearPoint2D applied to projected 3D endpoints; Z is ignored here and is
	/// handled by the caller.
	/// </summary>
	public static bool SegmentNearPoint3D(in Point3D xyz0, in Point3D xyz1, in Point2D mouseXY, int thickness)
	{
		double absX = Math.Abs(xyz1.X - xyz0.X);
		double absY = Math.Abs(xyz1.Y - xyz0.Y);

		if (absX > absY)
		{
			if (Math.Min(xyz0.X, xyz1.X) > mouseXY.X + thickness) return false;
			if (Math.Max(xyz0.X, xyz1.X) < mouseXY.X - thickness) return false;

			if (Math.Abs(GeometryMath.InterpolateYAtX(xyz0.X, xyz0.Y, xyz1.X, xyz1.Y, mouseXY.X) - mouseXY.Y) < thickness) return true;
			if (Math.Abs(GeometryMath.InterpolateYAtX(xyz0.X, xyz0.Y, xyz1.X, xyz1.Y, mouseXY.X - thickness) - mouseXY.Y) < thickness) return true;
			if (Math.Abs(GeometryMath.InterpolateYAtX(xyz0.X, xyz0.Y, xyz1.X, xyz1.Y, mouseXY.X + thickness) - mouseXY.Y) < thickness) return true;

			return false;
		}
		else
		{
			if (Math.Min(xyz0.Y, xyz1.Y) > mouseXY.Y + thickness) return false;
			if (Math.Max(xyz0.Y, xyz1.Y) < mouseXY.Y - thickness) return false;

			if (Math.Abs(GeometryMath.InterpolateYAtX(xyz0.Y, xyz0.X, xyz1.Y, xyz1.X, mouseXY.Y) - mouseXY.X) < thickness) return true;
			if (Math.Abs(GeometryMath.InterpolateYAtX(xyz0.Y, xyz0.X, xyz1.Y, xyz1.X, mouseXY.Y - thickness) - mouseXY.X) < thickness) return true;
			if (Math.Abs(GeometryMath.InterpolateYAtX(xyz0.Y, xyz0.X, xyz1.Y, xyz1.X, mouseXY.Y + thickness) - mouseXY.X) < thickness) return true;

			return false;
		}
	}

	/// <summary>
	/// The three TestSegment methods pass their points straight to __MouseHitLine without any
	/// parent transform, and their result is discarded.
	/// </summary>
	public void TestSegment(double localX0, double localY0, double localX1, double localY1, int id, object tag)
	{
		Point3D xyz0 = new Point3D(localX0, localY0);
		Point3D xyz1 = new Point3D(localX1, localY1);
		__MouseHitLine(in xyz0, in xyz1, id, tag);
	}

	public void TestSegmentXY(in Point2D localXY0, in Point2D localXY1, int id, object tag)
	{
		Point3D xyz0 = (Point3D)localXY0;
		Point3D xyz1 = (Point3D)localXY1;

		__MouseHitLine(in xyz0, in xyz1, id, tag);
	}

	public void TestSegment3D(in Point3D localXYZ0, in Point3D localXYZ1, int id, object tag)
	{
		__MouseHitLine(in localXYZ0, in localXYZ1, id, tag);
	}

	/// <summary>
	/// 投影済みの線分とマウス位置の当たり判定
	/// </summary>
	private bool __MouseHitLine(in Point3D xyz0, in Point3D xyz1, int id, object tag)
	{
		// Segments whose projected Z reaches the 1.0 limit (the first endpoint at 1.0 or more, the
		// second above 1.0) are never hits.
		if (xyz0.Z >= 1.0 || xyz1.Z > 1.0) return false;

		if (!SegmentNearPoint3D(in xyz0, in xyz1, in this._mouseXY, _thisthickness)) return false;

		// The closest point on the segment to the mouse is the reference for both ranking modes
		// below.
		Point3D xyzTo = PlanarGeometry.GetClosestPointOnSegment3D(in xyz0, in xyz1, in this._mouseXYZ);

		// In depth mode the Z interpolated at the closest point decides the ranking, so the
		// nearest shape in depth beats one nearer on screen.
		if (this._isMouseHit && this._parent.Kind != 0)
		{
			double z = GeometryMath.InterpolateZ(in xyz0, in xyz1, xyzTo.X, xyzTo.Y);
			// The lock makes the compare-and-update atomic, so concurrent tests cannot interleave
			// and leave HitId, HitTag and the range from different shapes.
			lock (this)
			{
				if (z < this._selectedRange_Vertex)
				{
					this.HitId = id;
					this.HitTag = tag;
					this._selectedRange_Vertex = z;
					return true;
				}
			}
			return false;
		}

		// Ranks by the squared plan distance between the mouse and the closest point on the segment.
		double range = Point3D.SquaredDistance2D(in xyzTo, in this._mouseXYZ);
		lock (this)
		{
			// The comparison is strict, so on a tie the shape tested first keeps the hit.
			if (range < this._selectedRange_Line)
			{
				this.HitId = id;
				this.HitTag = tag;
				this._selectedRange_Line = range;
				return true;
			}
		}

		return false;
	}

	public bool TestArcPlane(double localX, double localY, double width, double height,
		in MAngle limitAngStart, in MAngle limitAngEnd, in MAngle rotation, int id, object tag = null)
	{
		return
			TestArcPlaneCore(localX, localY, 0.0, width, height, in limitAngStart, in limitAngEnd, in rotation, id, tag);
	}

	public bool TestArcPlaneAt(in Point2D localXY, double width, double height,
		in MAngle limitAngStart, in MAngle limitAngEnd, in MAngle rotation, int id, object tag = null)
	{
		return
			TestArcPlaneCore(localXY.X, localXY.Y, 0.0, width, height, in limitAngStart, in limitAngEnd, in rotation, id, tag);
	}

	/// <summary>
	/// Samples an elliptical arc. Unit-circle points from each angle's DeltaX/DeltaY are passed
	/// through a matrix built from width, height, rotation about Z and the local position, and then
	/// through the parent camera. Validation and sampling otherwise match TestArcCore.
	/// </summary>
	public bool TestArcPlaneCore(double localX, double localY, double localZ, double width, double height,
		in MAngle limitAngStart, in MAngle limitAngEnd, in MAngle rotation, int id, object tag = null)
	{
		if (width <= 0.0 || height <= 0.0) throw new ArgumentException(StringTable.jau(22557));
		if (limitAngStart < 0.0 || limitAngStart > 360.0 || limitAngEnd < 0.0 || limitAngEnd > 360.0) throw new ArgumentException(StringTable.jau(23534));

		bool ret = false;

		// The scale, rotation and translation are combined into one matrix, which is reused for
		// every sample.
		Matrix4 transform = new Matrix4();
		transform.SetScale(width, height, 1.0);
		transform.SetRotation(in rotation, 0.0, 0.0, 1.0);
		transform.SetTranslation(localX, localY, localZ);

		MAngle i = limitAngStart;
		Point3D beforeXYZ = new Point3D(i.DeltaX, i.DeltaY);
		transform.TransformPoint3DInPlace(ref beforeXYZ);
		this._parent.ApplyTransform(ref beforeXYZ);
		Point3D xyz = default(Point3D);
		// Advancing past the start before the loop means the first segment runs from the start
		// angle to start + 3.
		i += 3.0;
		MAngle iMax = limitAngEnd + (limitAngEnd <= limitAngStart ? 360.0 : 0.0);

		for (; !(i >= iMax); i += 3.0)
		{
			xyz.X = i.DeltaX;
			xyz.Y = i.DeltaY;
			xyz.Z = 0.0;
			transform.TransformPoint3DInPlace(ref xyz);
			this._parent.ApplyTransform(ref xyz);

			ret |= __MouseHitLine(in beforeXYZ, in xyz, id, tag);

			beforeXYZ = xyz;
		}
		// The closing segment ends at the exact end angle; xyz is reused and Z is reset to 0
		// before transforming.
		i = limitAngEnd;
		xyz.X = i.DeltaX;
		xyz.Y = i.DeltaY;
		xyz.Z = 0.0;
		transform.TransformPoint3DInPlace(ref xyz);

		this._parent.ApplyTransform(ref xyz);
		ret |= __MouseHitLine(in beforeXYZ, in xyz, id, tag);

		return ret;
	}

	public bool TestArcPlaneAt3D(in Point3D localXYZ, double width, double height,
		in MAngle limitAngStart, in MAngle limitAngEnd, in MAngle rotation, int id, object tag = null)
	{
		return
			TestArcPlaneCore(localXYZ.X, localXYZ.Y, localXYZ.Z, width, height, in limitAngStart, in limitAngEnd, in rotation, id, tag);
	}

	#endregion

	#region Line

	/// <summary>
	/// The 2D line forms use Z 0, and both endpoints go through ApplyTransform before the shared
	/// segment test.
	/// </summary>
	public bool TestLine2D(double localX0, double localY0, double localX1, double localY1, int id, object tag = null)
	{
		Point3D xyz0 = new Point3D(localX0, localY0, 0.0);
		this._parent.ApplyTransform(ref xyz0);
		Point3D xyz1 = new Point3D(localX1, localY1, 0.0);
		this._parent.ApplyTransform(ref xyz1);

		return __MouseHitLine(in xyz0, in xyz1, id, tag);
	}

	/// <summary>
	/// The Mapped forms take PlaneToWorld or ProjectToWorld output and pass it directly to
	/// __MouseHitLine, treating it as already projected.
	/// </summary>
	public bool TestLineMapped(in Point2D localXY0, in Point2D localXY1, int id, object tag = null)
	{
		Point3D xyz0 = this._parent.PlaneToWorld(in localXY0);
		Point3D xyz1 = this._parent.PlaneToWorld(in localXY1);

		return __MouseHitLine(in xyz0, in xyz1, id, tag);
	}

	public bool TestLine3D(double localX0, double localY0, double localZ0, double localX1, double localY1, double localZ1, int id, object tag = null)
	{
		Point3D xyz0 = new Point3D(localX0, localY0, localZ0);
		this._parent.ApplyTransform(ref xyz0);
		Point3D xyz1 = new Point3D(localX1, localY1, localZ1);
		this._parent.ApplyTransform(ref xyz1);

		return __MouseHitLine(in xyz0, in xyz1, id, tag);
	}

	public bool TestLineMappedXYZ(in Point3D localXYZ0, in Point3D localXYZ1, int id, object tag = null)
	{
		Point3D xyz0 = this._parent.ProjectToWorld(localXYZ0);
		Point3D xyz1 = this._parent.ProjectToWorld(localXYZ1);

		return __MouseHitLine(in xyz0, in xyz1, id, tag);
	}

	#endregion

	#region Point

	/// <summary>
	/// The point tests differ only in how the point reaches projected space; all of them end in
	/// __MouseHitPoint.
	/// </summary>
	public bool TestPoint2D(double localX, double localY, int id, object tag = null)
	{
		Point3D xyz = new Point3D(localX, localY);
		this._parent.ApplyTransform(ref xyz);

		return __MouseHitPoint(in xyz, id, tag);
	}

	public bool TestPointMapped(in Point2D localXY, int id, object tag = null)
	{
		Point3D xyz = this._parent.PlaneToWorld(in localXY);
		return __MouseHitPoint(in xyz, id, tag);
	}

	public bool TestPoint3D(double localX, double localY, double localZ, int id, object tag = null)
	{
		Point3D xyz = new Point3D(localX, localY, localZ);
		this._parent.ApplyTransform(ref xyz);

		return __MouseHitPoint(in xyz, id, tag);
	}

	public bool TestPointMappedXYZ(in Point3D localXYZ, int id, object tag = null)
	{
		Point3D xyz = this._parent.ProjectToWorld(localXYZ);
		return __MouseHitPoint(in xyz, id, tag);
	}

	/// <summary>
	/// The caller's matrix is applied first and the camera transform second, so the matrix works in
	/// local coordinates.
	/// </summary>
	public bool TestPointTransformed(in Point3D localXYZ, Matrix4 transform, int id, object tag = null)
	{
		Point3D xyz = localXYZ;
		transform.TransformPoint3DInPlace(ref xyz);
		this._parent.ApplyTransform(ref xyz);

		return __MouseHitPoint(in xyz, id, tag);
	}

	/// <summary>
	/// 投影済みの点とマウス位置の当たり判定
	/// </summary>
	private bool __MouseHitPoint(in Point3D xyz, int id, object tag)
	{
		// A point whose projected Z is 1.0 or more is never a hit.
		if (xyz.Z >= 1.0) return false;

		Point3D XYZaaa = xyz - this._mouseXYZ;

		if (this._isMouseHit && this._parent.Kind != 0)
		{
			// The window is a square, inclusive on the edges. With thickness 2 and the mouse at
			// (100,100), a point at (102,99) passes because |dx| = 2 and |dy| = 1.
			if (!(Math.Abs(XYZaaa.X) <= _thisthickness && Math.Abs(XYZaaa.Y) <= _thisthickness)) return false;

			lock (this)
			{
				if (xyz.Z < this._selectedRange_Vertex)
				{
					this.HitId = id;
					this.HitTag = tag;
					this._selectedRange_Vertex = xyz.Z;

					return true;
				}
			}
			return false;
		}

		if (!(Math.Abs(XYZaaa.X) <= _thisthickness && Math.Abs(XYZaaa.Y) <= _thisthickness)) return false;

		// In distance mode the squared screen distance ranks the hit; in the example above it is 4
		// + 1 = 5.
		double anyDist = Point3D.SquaredDistance2D(in xyz, in this._mouseXYZ);

		lock (this)
		{
			if (anyDist < this._selectedRange_Line)
			{
				this.HitId = id;
				this.HitTag = tag;
				this._selectedRange_Line = anyDist;

				return true;
			}
		}

		return false;
	}

	#endregion

	#region Triangle

	/// <summary>
	/// Each triangle form projects its three corners into an array and hands the array to
	/// __MouseHitTriangle.
	/// </summary>
	public bool TestTriangle2D(double localX0, double localY0, double localX1, double localY1, double localX2, double localY2, int id, object tag = null)
	{
		Point3D[] xyz = new Point3D[3];
		xyz[0] = new Point3D(localX0, localY0, 0);
		this._parent.ApplyTransform(ref xyz[0]);
		xyz[1] = new Point3D(localX1, localY1, 0);
		this._parent.ApplyTransform(ref xyz[1]);
		xyz[2] = new Point3D(localX2, localY2, 0);
		this._parent.ApplyTransform(ref xyz[2]);

		return __MouseHitTriangle(xyz, id, tag);
	}
	public bool TestTriangleMapped(in Point2D triLocalXY0, in Point2D triLocalXY1, in Point2D triLocalXY2, int id, object tag = null)
	{
		Point3D[] xyz = new Point3D[3];
		xyz[0] = this._parent.PlaneToWorld(in triLocalXY0);
		xyz[1] = this._parent.PlaneToWorld(in triLocalXY1);
		xyz[2] = this._parent.PlaneToWorld(in triLocalXY2);

		return __MouseHitTriangle(xyz, id, tag);
	}

	public bool TestTriangle3D(double localX0, double localY0, double localZ0, double localX1, double localY1, double localZ1, double localX2, double localY2, double localZ2, int id, object tag = null)
	{
		Point3D[] xyz = new Point3D[3];
		xyz[0] = new Point3D(localX0, localY0, localZ0);
		this._parent.ApplyTransform(ref xyz[0]);
		xyz[1] = new Point3D(localX1, localY1, localZ1);
		this._parent.ApplyTransform(ref xyz[1]);
		xyz[2] = new Point3D(localX2, localY2, localZ2);
		this._parent.ApplyTransform(ref xyz[2]);

		return __MouseHitTriangle(xyz, id, tag);
	}
	public bool TestTriangleMappedXYZ(in Point3D xyz0, in Point3D xyz1, in Point3D xyz2, int id, object tag = null)
	{
		Point3D[] xyz = new Point3D[3];
		xyz[0] = this._parent.ProjectToWorld(xyz0);
		xyz[1] = this._parent.ProjectToWorld(xyz1);
		xyz[2] = this._parent.ProjectToWorld(xyz2);

		return __MouseHitTriangle(xyz, id, tag);
	}

	/// <summary>
	/// マウス座標チェック用ルーチン
	/// </summary>
	/// <param name="xyz">[x0,y0,z0], [x1,y1,z1], [x2,y2,z2]</param>
	/// <param name="id"></param>
	/// <param name="tag"></param>
	/// <returns></returns>
	private bool __MouseHitTriangle(Point3D[] xyz, int id, object tag)
	{
		// If any corner's projected Z is 1 or more, the whole triangle is skipped.
		if (xyz[0].Z >= 1 || xyz[1].Z >= 1 || xyz[2].Z >= 1) return false;

		if (PlanarGeometry.IsPointInTriangle3DArray(xyz, in this._mouseXYZ))
		{
			// When the mouse is inside, the depth is the triangle's plane height under the mouse.
			// This is compared against the depth field in every mode.
			double z_tmp = PlanarGeometry.PlaneHeightAt(in xyz[0], in xyz[1], in xyz[2], in this._mouseXYZ);

			lock (this)
			{
				if (z_tmp < this._selectedRange_Vertex)
				{
					this.HitId = id;
					this.HitTag = tag;
					// Setting the line range to 0 stops later point or segment hits from replacing
					// this fill hit in distance mode, because a squared distance is never below 0.
					this._selectedRange_Line = 0;
					this._selectedRange_Vertex = z_tmp;
					return true;
				}
			}
			return false;
		}
		else
		{
			// When the mouse is outside, the triangle can still be picked by one of its edges. The
			// |= calls run all three edge tests so the best edge is recorded.
			bool ret = false;
			ret |= this.__MouseHitLine(in xyz[0], in xyz[1], id, tag);
			ret |= this.__MouseHitLine(in xyz[1], in xyz[2], id, tag);
			ret |= this.__MouseHitLine(in xyz[2], in xyz[0], id, tag);

			return ret;
		}
	}

	#endregion

	#region 線なしポリゴン

	public bool TestPolygon2D(IEnumerable<Point2D> xys, int count, int id, object tag = null)
	{
		// Fewer than three points cannot form a polygon, so the method returns false before
		// enumerating.
		if (count < 3) return false;

		Point3D[] xyzs = new Point3D[count];
		double z = 0.0;
		int index = 0;
		foreach (Point2D xy in xys)
		{
			xyzs[index] = this._parent.PlaneToWorld(in xy);
			// One vertex at or beyond Z 1.0 rejects the whole polygon immediately.
			if (xyzs[index].Z >= 1.0) return false;

			z += xyzs[index].Z;
			index++;
		}
		// The depth used for ranking is the mean vertex Z; for example, Z values 0.2, 0.4 and 0.6
		// give 0.4.
		if (index > 0) z /= index;

		// Unlike triangles, polygons have no edge fallback, so only a mouse inside the outline can
		// hit.
		if (!PlanarGeometry.IsPointInPolygonArray3D(xyzs, this._mouseXYZ.X, this._mouseXYZ.Y)) return false;

		lock (this)
		{
			if (z < this._selectedRange_Vertex)
			{
				this.HitId = id;
				this.HitTag = tag;
				this._selectedRange_Line = 0;
				this._selectedRange_Vertex = z;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Same flow as TestPolygon2D, except that vertices go through ProjectToWorld and the inside
	/// test takes the mouse as a 3D point.
	/// </summary>
	public bool TestPolygon3D(IEnumerable<Point3D> localXYZs, int count, int id, object tag = null)
	{
		if (count < 3) return false;

		Point3D[] xyzs = new Point3D[count];
		double z = 0.0;
		int index = 0;
		foreach (Point3D xyz in localXYZs)
		{
			xyzs[index] = this._parent.ProjectToWorld(xyz);
			if (xyzs[index].Z >= 1.0) return false;

			z += xyzs[index].Z;
			index++;
		}
		if (index > 0) z /= index;

		if (!PlanarGeometry.IsPointInPolygonXYPoint3D(xyzs, in this._mouseXYZ)) return false;

		lock (this)
		{
			if (z < this._selectedRange_Vertex)
			{
				this.HitId = id;
				this.HitTag = tag;
				this._selectedRange_Line = 0;
				this._selectedRange_Vertex = z;
				return true;
			}
		}
		return false;
	}

	#endregion

	#region 線を結んで描く：X ; Y

	/// <summary>
	/// Consecutive points form segments; an empty sequence or a single point tests nothing and
	/// returns false.
	/// </summary>
	public bool TestPolyline2D(IEnumerable<Point2D> xys, int id, object tag = null)
	{
		Point3D prevXYZ = default(Point3D);
		bool ret = false;
		// The first point only seeds prevXYZ; from the second point on, each point closes a
		// segment with the previous one.
		bool first2 = false;
		foreach (Point2D xy in xys)
		{
			Point3D xyz = (Point3D)xy;
			_parent.ApplyTransform(ref xyz);

			if (first2)
			{
				ret |= __MouseHitLine(in prevXYZ, in xyz, id, tag);
			}
			else
			{
				first2 = true;
			}
			prevXYZ = xyz;
		}

		return ret;
	}

	#endregion

	#region 線を結んで描く：X;Y;Z

	/// <summary>
	/// Same flow as TestPolyline2D for 3D input, with each point copied before ApplyTransform
	/// changes it.
	/// </summary>
	public bool TestPolyline3D(IEnumerable<Point3D> xyzs, int id, object tag = null)
	{
		Point3D prevXYZ = default(Point3D);
		bool ret = false;
		bool first2 = false;
		foreach (Point3D xyz in xyzs)
		{
			Point3D xyzW = xyz;
			_parent.ApplyTransform(ref xyzW);

			if (first2)
			{
				ret |= __MouseHitLine(in prevXYZ, in xyzW, id, tag);
			}
			else
			{
				first2 = true;
			}
			prevXYZ = xyzW;
		}

		return ret;
	}

	/// <summary>
	/// Each point goes through the caller's matrix first and the camera transform second, before
	/// being joined to the previous point.
	/// </summary>
	public bool TestPolylineTransformed(IEnumerable<Point3D> xyzs, Matrix4 transform, int id, object tag = null)
	{
		Point3D prevXYZ = default(Point3D);
		bool ret = false;
		bool first2 = false;
		foreach (Point3D xyz in xyzs)
		{
			Point3D xyzW = xyz;
			transform.TransformPoint3DInPlace(ref xyzW);
			_parent.ApplyTransform(ref xyzW);

			if (first2)
			{
				ret |= __MouseHitLine(in prevXYZ, in xyzW, id, tag);
			}
			else
			{
				first2 = true;
			}
			prevXYZ = xyzW;
		}

		return ret;
	}

	#endregion
}

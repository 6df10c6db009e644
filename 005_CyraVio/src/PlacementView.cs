/*
 * Exposes a placement's origin, scale and rotation again under Absolute names, returning the
 * stored values unchanged.
 */
using CyraVio;

public class PlacementView : Placement
{
	public PlacementView()
	{
	}

	public PlacementView(ShapeCollection group)
		: base(group)
	{
	}

	public Point3D AbsoluteOrigin => base.Origin;

	public Point3D AbsoluteScale => base.Scale;

	public MAngle AbsoluteRotation => Rotation;
}

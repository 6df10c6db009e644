using DotSpatial.Projections;
using CyraVio;

/// <summary>
/// This class provides projection transformations out of a projection coordinate system into WGS84.
/// </summary>
public class Reprojector
{
    /// <summary>
    /// Null until SetTargetProjection is called; it is the source system for every conversion here.
    /// </summary>
    DotSpatial.Projections.ProjectionInfo projection;
    DotSpatial.Projections.ProjectionInfo wgs84 = DotSpatial.Projections.ProjectionInfo.FromEpsgCode(Epsg4326);
    const int Epsg4326 = 4326;

    /// <summary>
    /// Sets the projection.
    /// </summary>
    /// <param name="epsg">The EPSG code of the projection coordinate system.</param>
    public void SetTargetProjection(int epsg)
    {
        projection = DotSpatial.Projections.ProjectionInfo.FromEpsgCode(epsg);
    }

    /// <summary>
    /// Gets a WGS84 point in degrees for the specified point (x,y) in projection space.
    /// </summary>
    /// <param name="x">X coordinate</param>
    /// <param name="y">y coordinate</param>
    public void ProjectCoordinates(out double latitude, out double longitude, double x, double y)
    {
        double[] xyArray = new double[2];
        xyArray[0] = x;
        xyArray[1] = y;
        double[] reprojected = new double[1];
        // The transform runs in place from the set projection into WGS84, so xyArray holds the
        // result afterwards.
        Reproject.ReprojectPoints(xyArray, reprojected, projection, wgs84, 0, 1);
        // Element 0 holds longitude and element 1 holds latitude after the transform.
        latitude = xyArray[1];
        longitude = xyArray[0];
    }

    /// <summary>
    /// Gets a WGS84 point in degrees for the specified point (x,y) in projection space.
    /// </summary>
    /// <param name="x">X coordinate</param>
    /// <param name="y">y coordinate</param>
    /// <returns>Point2D of the WGS84 coordinates</returns>
    public Point2D ProjectPoint(double x, double y)
    {
        double[] xyArray = new double[2];
        xyArray[0] = x;
        xyArray[1] = y;
        double[] reprojected = new double[1];
        Reproject.ReprojectPoints(xyArray, reprojected, projection, wgs84, 0, 1);
        // The point holds element 0 then element 1 of the transformed array.
        return new Point2D(xyArray[0], xyArray[1]);
    }
}

using System.Linq;
using DotSpatial.Projections;
using CyraVio;

/// <summary>
/// This class provides projection transformations from WGS84 into a projection coordinate system.
/// </summary>
public class ScaledReprojector
{
    /// <summary>
    /// Null until SetTargetProjection is called; the projection methods pass it straight to the
    /// library.
    /// </summary>
    DotSpatial.Projections.ProjectionInfo projection;
    /// <summary>
    /// A field initializer may read the const declared below it, since consts are compile-time
    /// values.
    /// </summary>
    DotSpatial.Projections.ProjectionInfo wgs84 = DotSpatial.Projections.ProjectionInfo.FromEpsgCode(Epsg4326);
    const int Epsg4326 = 4326;

    /// <summary>
    /// Sets the target projection.
    /// </summary>
    /// <param name="epsg">The EPSG code of the projection coordinate system.</param>
    public void SetTargetProjection(int epsg)
    {
        projection = DotSpatial.Projections.ProjectionInfo.FromEpsgCode(epsg);
    }

    /// <summary>
    /// Gets a point (x,y) in projection space for the specified WGS84 point.
    /// </summary>
    /// <param name="x">X coordinate</param>
    /// <param name="y">Y coordinate</param>
    /// <param name="longitude">longitude in degrees</param>
    /// <param name="latitude">latitude in degrees</param>
    public void ProjectCoordinates(out double x, out double y, double longitude, double latitude)
    {
        double[] xyArray = new double[2];
        xyArray[0] = longitude;
        xyArray[1] = latitude;
        double[] reprojected = new double[1];
        // The library transforms the array in place; the input array is what the results are read
        // from, while the second array takes the z values for one point.
        Reproject.ReprojectPoints(xyArray, reprojected, wgs84, projection, 0, 1);
        x = xyArray[0];
        y = xyArray[1];
    }

    /// <summary>
    /// Gets a point (x,y) in projection space for the specified WGS84 point.
    /// </summary>
    /// <param name="longitude">longitude in degrees</param>
    /// <param name="latitude">latitude in degrees</param>
    /// <returns>Point2D of x,y</returns>
    public Point2D ProjectPoint(double longitude, double latitude)
    {
        double[] xyArray = new double[2];
        xyArray[0] = longitude;
        xyArray[1] = latitude;
        double[] reprojected = new double[1];
        Reproject.ReprojectPoints(xyArray, reprojected, wgs84, projection, 0, 1);
        return new Point2D(xyArray[0], xyArray[1]);
    }

    /// <summary>
    /// Gets a point (x,y) in projection space for the specified WGS84 point given as DMS numbers.
    /// </summary>
    /// <param name="x">X coordinate</param>
    /// <param name="y">Y coordinate</param>
    /// <param name="longitude">longitude as DMS number</param>
    /// <param name="latitude">latitude as DMS number</param>
    public void ProjectScaledCoordinates(out double x, out double y, double longitude, double latitude)
    {
        double[] xyArray = new double[2];
        // The inputs are DMS numbers, so they are converted to decimal degrees before
        // reprojecting.
        xyArray[0] = AngleConverter.FromDmsNumber(longitude, 0);
        xyArray[1] = AngleConverter.FromDmsNumber(latitude, 0);
        double[] reprojected = new double[1];
        Reproject.ReprojectPoints(xyArray, reprojected, wgs84, projection, 0, 1);
        x = xyArray[0];
        y = xyArray[1];
    }

    /// <summary>
    /// Gets a point (x,y) in projection space for the specified WGS84 point given as DMS numbers.
    /// </summary>
    /// <param name="longitude">longitude as DMS number</param>
    /// <param name="latitude">latitude as DMS number</param>
    /// <returns>Point2D of x,y</returns>
    public Point2D ProjectScaledPoint(double longitude, double latitude)
    {
        double[] xyArray = new double[2];
        xyArray[0] = AngleConverter.FromDmsNumber(longitude, 0);
        xyArray[1] = AngleConverter.FromDmsNumber(latitude, 0);
        double[] reprojected = new double[1];
        Reproject.ReprojectPoints(xyArray, reprojected, wgs84, projection, 0, 1);
        return new Point2D(xyArray[0], xyArray[1]);
    }
}

// Stands in for DotSpatial.Projections (not served by NuGet): the members Reprojector and
// ScaledReprojector call, handed on to ProjNET 2.0. Knows the EPSG codes ProjNET builds itself:
// 4326 (WGS84), 3857/900913 (Web Mercator), 32601-32660 and 32701-32760 (WGS84 UTM zones).
using System;
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;

namespace DotSpatial.Projections
{
    public class ProjectionInfo
    {
        internal CoordinateSystem System { get; private set; }

        public static ProjectionInfo FromEpsgCode(int epsg)
        {
            CoordinateSystem cs;
            if (epsg == 4326) cs = GeographicCoordinateSystem.WGS84;
            else if (epsg == 3857 || epsg == 900913) cs = ProjectedCoordinateSystem.WebMercator;
            else if (epsg > 32600 && epsg <= 32660) cs = ProjectedCoordinateSystem.WGS84_UTM(epsg - 32600, true);
            else if (epsg > 32700 && epsg <= 32760) cs = ProjectedCoordinateSystem.WGS84_UTM(epsg - 32700, false);
            else throw new ArgumentOutOfRangeException(nameof(epsg));
            return new ProjectionInfo { System = cs };
        }
    }

    public static class Reproject
    {
        /// <summary>Transforms numPoints x,y pairs of xy in place, from startIndex; z is not used.</summary>
        public static void ReprojectPoints(double[] xy, double[] z, ProjectionInfo source, ProjectionInfo dest, int startIndex, int numPoints)
        {
            MathTransform transform = new CoordinateTransformationFactory().CreateFromCoordinateSystems(source.System, dest.System).MathTransform;
            for (int i = startIndex; i < startIndex + numPoints; i++)
                transform.Transform(ref xy[2 * i], ref xy[2 * i + 1]);
        }
    }
}

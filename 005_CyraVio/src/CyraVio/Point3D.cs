using System;

namespace CyraVio
{
    /// <summary>
    /// A point or vector in model space. Blittable, so it passes to the native engines as three doubles.
    /// </summary>
    public struct Point3D
    {
        public double X;

        public double Y;

        public double Z;

        public static Point3D Empty = new Point3D(0.0, 0.0, 0.0);

        public static Point3D NaN = new Point3D(double.NaN, double.NaN, double.NaN);

        public Point3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public Point3D(double x, double y) : this(x, y, 0.0)
        {
        }

        public Point3D(in Point2D xy, double z = 0.0) : this(xy.X, xy.Y, z)
        {
        }

        /// <summary>Exact equality of the three coordinates.</summary>
        public bool IsEqualTo(in Point3D other) => this == other;

        public static Point3D operator +(Point3D a, Point3D b) => new Point3D(a.X + b.X, a.Y + b.Y, a.Z + b.Z);

        public static Point3D operator -(Point3D a, Point3D b) => new Point3D(a.X - b.X, a.Y - b.Y, a.Z - b.Z);

        public static Point3D operator -(Point3D a) => new Point3D(-a.X, -a.Y, -a.Z);

        public static Point3D operator *(Point3D a, double k) => new Point3D(a.X * k, a.Y * k, a.Z * k);

        public static Point3D operator *(double k, Point3D a) => a * k;

        public static Point3D operator /(Point3D a, double k) => new Point3D(a.X / k, a.Y / k, a.Z / k);

        /// <summary>Component-wise product, as a scale.</summary>
        public static Point3D operator *(Point3D a, Point3D b) => new Point3D(a.X * b.X, a.Y * b.Y, a.Z * b.Z);

        public static Point3D operator /(Point3D a, Point3D b) => new Point3D(a.X / b.X, a.Y / b.Y, a.Z / b.Z);

        public static bool operator ==(Point3D a, Point3D b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z;

        public static bool operator !=(Point3D a, Point3D b) => !(a == b);

        public static explicit operator Point2D(Point3D p) => new Point2D(p.X, p.Y);

        public static double Distance(in Point3D a, in Point3D b) => Math.Sqrt(SquaredDistance(a, b));

        public static double SquaredDistance(in Point3D a, in Point3D b)
        {
            double dx = b.X - a.X, dy = b.Y - a.Y, dz = b.Z - a.Z;
            return dx * dx + dy * dy + dz * dz;
        }

        public static double DistanceSquared(in Point3D a, in Point3D b) => SquaredDistance(a, b);

        public static double Dot(in Point3D a, in Point3D b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;

        public static Point3D Cross(in Point3D a, in Point3D b) =>
            new Point3D(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);

        /// <summary>Plan direction from <paramref name="from"/> to <paramref name="to"/>, from the X axis.</summary>
        public static MAngle AngleBetween(in Point3D from, in Point3D to) => MAngle.FromComponents(to.X - from.X, to.Y - from.Y);

        public static MAngle Bearing(in Point3D from, in Point3D to) => AngleBetween(from, to);

        public static MAngle Azimuth(in Point3D from, in Point3D to) => AngleBetween(from, to);

        /// <summary>Distance in the plan, Z left out.</summary>
        public static double Distance2D(in Point3D a, in Point3D b) => GeometryMath.Distance2D(a.X, a.Y, b.X, b.Y);

        public static double SquaredDistance2D(in Point3D a, in Point3D b) => GeometryMath.SquaredDistance2D(a.X, a.Y, b.X, b.Y);

        /// <summary>The same point within the geometry tolerance.</summary>
        public static bool IsSamePoint(in Point3D a, in Point3D b) => GeometryMath.IsZero(Distance(a, b));

        public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);

        public double Length2D => Math.Sqrt(X * X + Y * Y);

        /// <summary>Plan direction of the vector, from the X axis.</summary>
        public MAngle Angle => MAngle.FromComponents(X, Y);

        /// <summary>Scales the vector to unit length; a zero vector stays as it is.</summary>
        public void Normalize()
        {
            double length = Length;
            if (length > 0.0)
            {
                X /= length;
                Y /= length;
                Z /= length;
            }
        }

        public bool IsNaN => double.IsNaN(X) || double.IsNaN(Y) || double.IsNaN(Z);

        public override bool Equals(object obj) => obj is Point3D p && this == p;

        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ (Z.GetHashCode() * 7919);

        public override string ToString() => $"{X},{Y},{Z}";
    }
}

using System;

namespace CyraVio
{
    /// <summary>
    /// A point or vector in the plan. Widens to <see cref="Point3D"/> with Z = 0.
    /// </summary>
    public struct Point2D
    {
        public double X;

        public double Y;

        public static Point2D Empty = new Point2D(0.0, 0.0);

        public static Point2D NaN = new Point2D(double.NaN, double.NaN);

        public Point2D(double x, double y)
        {
            X = x;
            Y = y;
        }

        /// <summary>Turns this vector a quarter turn counterclockwise, in place.</summary>
        public void Rotate90()
        {
            double x = X;
            X = -Y;
            Y = x;
        }

        public static Point2D operator +(Point2D a, Point2D b) => new Point2D(a.X + b.X, a.Y + b.Y);

        public static Point2D operator -(Point2D a, Point2D b) => new Point2D(a.X - b.X, a.Y - b.Y);

        public static Point2D operator -(Point2D a) => new Point2D(-a.X, -a.Y);

        public static Point2D operator *(Point2D a, double k) => new Point2D(a.X * k, a.Y * k);

        public static Point2D operator *(double k, Point2D a) => a * k;

        public static Point2D operator /(Point2D a, double k) => new Point2D(a.X / k, a.Y / k);

        /// <summary>Component-wise product, as a scale.</summary>
        public static Point2D operator *(Point2D a, Point2D b) => new Point2D(a.X * b.X, a.Y * b.Y);

        public static Point2D operator /(Point2D a, Point2D b) => new Point2D(a.X / b.X, a.Y / b.Y);

        public static bool operator ==(Point2D a, Point2D b) => a.X == b.X && a.Y == b.Y;

        public static bool operator !=(Point2D a, Point2D b) => !(a == b);

        public static implicit operator Point3D(Point2D p) => new Point3D(p.X, p.Y, 0.0);

        public static double Distance(in Point2D a, in Point2D b) => Math.Sqrt(SquaredDistance(a, b));

        public static double SquaredDistance(in Point2D a, in Point2D b)
        {
            double dx = b.X - a.X, dy = b.Y - a.Y;
            return dx * dx + dy * dy;
        }

        public static double Dot(in Point2D a, in Point2D b) => a.X * b.X + a.Y * b.Y;

        /// <summary>Z of the cross product: positive when <paramref name="b"/> turns counterclockwise from <paramref name="a"/>.</summary>
        public static double Cross(in Point2D a, in Point2D b) => a.X * b.Y - a.Y * b.X;

        /// <summary>Direction from <paramref name="from"/> to <paramref name="to"/>, from the X axis.</summary>
        public static MAngle AngleBetween(in Point2D from, in Point2D to) => MAngle.FromComponents(to.X - from.X, to.Y - from.Y);

        public static MAngle GetAngle(in Point2D from, in Point2D to) => AngleBetween(from, to);

        /// <summary>The same point within the geometry tolerance.</summary>
        public static bool IsSamePoint(in Point2D a, in Point2D b) => GeometryMath.IsZero(Distance(a, b));

        public double Length => Math.Sqrt(X * X + Y * Y);
        public double LengthSquared => X * X + Y * Y;

        /// <summary>Direction of the vector, from the X axis.</summary>
        public MAngle Angle => MAngle.FromComponents(X, Y);

        public bool IsNaN => double.IsNaN(X) || double.IsNaN(Y);

        public override bool Equals(object obj) => obj is Point2D p && this == p;

        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397);

        public override string ToString() => $"{X},{Y}";
    }
}

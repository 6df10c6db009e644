/*
 * Describes an axis-aligned 2D rectangle as an origin plus a signed size, with Y increasing
 * upward, so Top is the larger Y. Width and height may be negative. Left, Right, Top and Bottom
 * therefore take the min or max of origin and origin + size, and Normalize turns the size
 * non-negative. The corner setters and the scaling and offset methods edit origin and size
 * directly. Equality compares the stored origin and size, so two rectangles that cover the same
 * area with differently signed sizes are not equal.
 */
using System;
using CyraVio;

public struct RectangleD
{
    /// <summary>
    /// This is one corner of the rectangle. It is the bottom-left corner only when both size
    /// components are non-negative.
    /// </summary>
    private Point2D origin;

    private Point2D size;

    public RectangleD(Point2D origin, Point2D size)
    {
        this.origin = origin;
        this.size = size;
    }

    public RectangleD(double x, double y, double width, double height)
    {
        // Zeroing the whole struct first lets the constructor assign individual members of origin
        // and size.
        this = default(RectangleD);
        this.origin.X = x;
        this.origin.Y = y;
        this.size.X = width;
        this.size.Y = height;
    }

    public RectangleD(Bounds2D bounds) : this(bounds.Min, bounds.Max - bounds.Min)
    {
    }

    public RectangleD(Bounds3D bounds) : this((Point2D)bounds.Min, (Point2D)(bounds.Max - bounds.Min))
    {
    }

    public RectangleD(in RectangleD other)
    {
        this.origin = other.origin;
        this.size = other.size;
    }

    public Point2D Origin
    {
        get
        {
            return this.origin;
        }
        set
        {
            this.origin = value;
        }
    }

    public Point2D Size
    {
        get
        {
            return this.size;
        }
        set
        {
            this.size = value;
        }
    }

    public bool IsEmpty
    {
        get
        {
            // Both extents must be zero, so a 0×5 rectangle is not empty.
            return this.size.X == 0.0 && this.size.Y == 0.0;
        }
    }

    public double X
    {
        get
        {
            return this.origin.X;
        }
        set
        {
            this.origin.X = value;
        }
    }

    public double Y
    {
        get
        {
            return this.origin.Y;
        }
        set
        {
            this.origin.Y = value;
        }
    }

    public double Width
    {
        get
        {
            return this.size.X;
        }
        set
        {
            this.size.X = value;
        }
    }

    public double Height
    {
        get
        {
            return this.size.Y;
        }
        set
        {
            this.size.Y = value;
        }
    }

    public double Left
    {
        get
        {
            // Example: an origin X of 5 with width −3 gives Left 2 and Right 5.
            return Math.Min(this.origin.X, this.origin.X + this.size.X);
        }
    }

    public double Top
    {
        get
        {
            return Math.Max(this.origin.Y, this.origin.Y + this.size.Y);
        }
    }

    public double Right
    {
        get
        {
            return Math.Max(this.origin.X, this.origin.X + this.size.X);
        }
    }

    public double Bottom
    {
        get
        {
            return Math.Min(this.origin.Y, this.origin.Y + this.size.Y);
        }
    }

    public Point2D TopLeft
    {
        get
        {
            return new Point2D(this.Left, this.Top);
        }
        set
        {
            // The bottom-right corner stays where it is.
            this.size.X += this.origin.X - value.X;
            this.origin.X = value.X;
            this.size.Y = value.Y - this.origin.Y;
        }
    }

    public Point2D TopRight
    {
        get
        {
            return new Point2D(this.Right, this.Top);
        }
        set
        {
            // The origin stays fixed and the size is stretched to reach the new point.
            this.size = value - this.origin;
        }
    }

    public Point2D BottomLeft
    {
        get
        {
            return new Point2D(this.Left, this.Bottom);
        }
        set
        {
            // Only the origin moves and the size is kept, so the whole rectangle shifts. Example:
            // (0,0,4,2) with a BottomLeft of (1,1) becomes (1,1,4,2).
            this.origin = value;
        }
    }

    public Point2D BottomRight
    {
        get
        {
            return new Point2D(this.Right, this.Bottom);
        }
        set
        {
            // The top-left corner stays where it is.
            this.size.X = value.X - this.origin.X;
            this.size.Y += this.origin.Y - value.Y;
            this.origin.Y = value.Y;
        }
    }

    public Point2D Center
    {
        get
        {
            return this.origin + this.size / 2.0;
        }
    }

    public Point2D this[int index]
    {
        get
        {
            // The corners run bottom-left, top-left, top-right, bottom-right, and index 4 repeats
            // index 0, so indices 0 to 4 trace a closed outline. Any other index throws
            // ArgumentException.
            switch (index)
            {
                case 0:
                    return this.BottomLeft;
                case 1:
                    return this.TopLeft;
                case 2:
                    return this.TopRight;
                case 3:
                    return this.BottomRight;
                case 4:
                    return this.BottomLeft;
                default:
                    throw new ArgumentException(StringTable.jau(21596));
            }
        }
    }

    public static bool operator ==(in RectangleD rect1, in RectangleD rect2)
    {
        return rect1.origin == rect2.origin && rect1.size == rect2.size;
    }

    public static bool operator !=(in RectangleD rect1, in RectangleD rect2)
    {
        return !(rect1 == rect2);
    }

    /// <summary>
    /// Returns true only when both the origin and the size of the two rectangles match, just as
    /// IsEqualTo does.
    /// </summary>
    public static bool ContainsRect(in RectangleD first, in RectangleD second)
    {
        Point2D point = first.origin;
        if (point == second.origin)
        {
            point = first.size;
            return point == second.size;
        }
        return false;
    }

    /// <summary>
    /// The result always has a non-negative size. Example: (0,0,2,2) and (3,1,1,3) give (0,0,4,4).
    /// </summary>
    public static RectangleD Union(in RectangleD first, in RectangleD second)
    {
        double left = Math.Min(first.Left, second.Left);
        double top = Math.Max(first.Top, second.Top);
        double bottom = Math.Min(first.Bottom, second.Bottom);
        double right = Math.Max(first.Right, second.Right);
        return new RectangleD(left, bottom, right - left, top - bottom);
    }

    /// <summary>
    /// Disjoint rectangles produce a negative width or height rather than an empty rectangle.
    /// Example: (0,0,1,1) and (2,2,1,1) give width and height −1.
    /// </summary>
    public static RectangleD Intersection(in RectangleD first, in RectangleD second)
    {
        double left = Math.Max(first.Left, second.Left);
        double bottom = Math.Max(first.Bottom, second.Bottom);
        double top = Math.Min(first.Top, second.Top);
        double right = Math.Min(first.Right, second.Right);
        return new RectangleD(left, bottom, right - left, top - bottom);
    }

    public void Clear()
    {
        this.origin.X = (this.origin.Y = 0.0);
        this.size.X = (this.size.Y = 0.0);
    }

    public void Normalize()
    {
        // Example: origin X 5 with width −3 becomes origin X 2 with width 3.
        if (this.size.X < 0.0)
        {
            this.origin.X = this.origin.X + this.size.X;
            this.size.X = -this.size.X;
        }
        if (this.size.Y < 0.0)
        {
            this.origin.Y += this.size.Y;
            this.size.Y = -this.size.Y;
        }
    }

    public void Inflate(double dx, double dy)
    {
        // Normalizing first ensures the origin moves outward. Example: (0,0,4,2) inflated by (1,1)
        // becomes (−1,−1,6,4).
        this.Normalize();
        this.origin.X = this.origin.X - dx;
        this.origin.Y -= dy;
        this.size.X += dx * 2.0;
        this.size.Y += dy * 2.0;
    }

    public void Deflate(double dx, double dy)
    {
        // No clamping is applied. Example: (0,0,4,2) deflated by (1,1) becomes (1,1,2,0), and a
        // larger deflation leaves a negative size.
        this.Normalize();
        this.origin.X = this.origin.X + dx;
        this.origin.Y += dy;
        this.size.X -= dx * 2.0;
        this.size.Y -= dy * 2.0;
    }

    public void UnionWith(in RectangleD other)
    {
        double left = Math.Min(this.Left, other.Left);
        double bottom = Math.Min(this.Bottom, other.Bottom);
        double right = Math.Max(this.Right, other.Right);
        double top = Math.Max(this.Top, other.Top);
        this.origin.X = left;
        this.origin.Y = bottom;
        this.size.X = right - left;
        this.size.Y = top - bottom;
    }

    public void Offset(in Point2D offset)
    {
        this.origin += offset;
    }

    public void Offset(double dx, double dy)
    {
        this.origin.X += dx;
        this.origin.Y += dy;
    }

    public void Scale(double factor)
    {
        // The origin is scaled as well, so the rectangle scales about (0,0) and not about its
        // center. Example: (1,1,2,2) scaled by 2 becomes (2,2,4,4).
        this.origin *= factor;
        this.Size *= factor;
    }

    public void Scale(double factorX, double factorY)
    {
        this.origin.X = this.origin.X * factorX;
        this.origin.Y *= factorY;
        this.size.X *= factorX;
        this.size.Y *= factorY;
    }

    public bool Contains(double x, double y)
    {
        // All four edges count as inside, and the test works whether or not the size is
        // normalized.
        return x >= this.Left && y >= this.Bottom && x <= this.Right && y <= this.Top;
    }

    public bool Contains(in Point2D point)
    {
        return point.X >= this.Left && point.Y >= this.Bottom && point.X <= this.Right && point.Y <= this.Top;
    }

    public bool Contains(in Point3D point)
    {
        // The point's Z coordinate is ignored.
        return point.X >= this.Left && point.Y >= this.Bottom && point.X <= this.Right && point.Y <= this.Top;
    }

    public bool IsEqualTo(in RectangleD other)
    {
        Point2D point = other.origin;
        if (point == this.origin)
        {
            point = other.size;
            return point == this.size;
        }
        return false;
    }

    public Bounds2D ToCorners()
    {
        // These two properties always give the minimum and maximum corners, whatever the signs of
        // the size.
        Point2D bottomLeft = this.BottomLeft;
        Point2D topRight = this.TopRight;
        return new Bounds2D(ref bottomLeft, ref topRight);
    }

    public override bool Equals(object obj)
    {
        // Only an exact RectangleD type is compared, and null or any other type gives false.
        if (obj != null && obj.GetType() == typeof(RectangleD))
        {
            RectangleD other = (RectangleD)obj;
            return this.IsEqualTo(in other);
        }
        return false;
    }

    public override int GetHashCode()
    {
        // The hash combines the same two fields that equality compares, so equal rectangles hash
        // alike.
        return this.origin.GetHashCode() ^ this.size.GetHashCode();
    }

    public override string ToString()
    {
        return Formatter.Format(this);
    }
}

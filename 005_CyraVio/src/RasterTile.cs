using System.Drawing;
using CyraVio;

// Элемент растра
public class RasterTile
{
    // Размера одного элемента
    public const int TileSize = 512;

    // Размер буфера с данными
    public const int TileByteCount = 786432;

    // Границы образующий элемент растра
    private Rectangle bounds;

    // Образующие элемент растра эквиваленты
    private Point2D topLeft;
    /// <summary>
    /// Corners in the raster's target coordinates. Without a transform, they are pixel coordinates.
    /// </summary>
    private Point2D topRight;
    private Point2D bottomLeft;
    private Point2D bottomRight;
    /// <summary>
    /// Each tile always owns a full 512x512 RGB buffer, whatever its Bounds. Tiles are read,
    /// written and uploaded in whole buffers of this size.
    /// </summary>
    internal byte[] pixels = new byte[786432];

    // Границы образующий элемент растра
    public Rectangle Bounds
    {
        get
        {
            return bounds;
        }
        set
        {
            bounds = value;
        }
    }

    // Образующий элемент растра эквивалент
    public Point2D TopLeft
    {
        get
        {
            return topLeft;
        }
        set
        {
            topLeft = value;
        }
    }

    // Образующий элемент растра эквивалент
    public Point2D TopRight
    {
        get
        {
            return topRight;
        }
        set
        {
            topRight = value;
        }
    }

    // Образующий элемент растра эквивалент
    public Point2D BottomLeft
    {
        get
        {
            return bottomLeft;
        }
        set
        {
            bottomLeft = value;
        }
    }

    // Образующий элемент растра эквивалент
    public Point2D BottomRight
    {
        get
        {
            return bottomRight;
        }
        set
        {
            bottomRight = value;
        }
    }
}

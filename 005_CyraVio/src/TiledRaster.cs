/*
 * Holds a raster image split into 512×512 RGB tiles stored row by row, plus a separate overview
 * tile whose bounds span the whole raster, and a PointTransform mapping pixel coordinates to world
 * coordinates. SetSize clears everything, allocates the tiles and computes their pixel bounds and
 * corners. Assigning Transform recomputes the corners of the overview tile and of every tile, so
 * the size must be set first. RasterFileFormat fills the pixel buffers when opening or saving its
 * own format, TileRenderer draws the tiles, and ToBitmap assembles them into one GDI+ bitmap.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using CyraVio;

// Класс основного растра
public class TiledRaster
{
    // Размерность растра
    private Size size;

    // Коллекция элементов растра
    private RasterTile[] tiles;

    // Копия растра
    private RasterTile overviewTile;

    // Проекция растра
    private PointTransform transform;

    // Количество элементов растра по горизонтали
    private int tileColumns;

    // Количество элементов растра по вертикали
    private int tileRows;

    // Свойства

    // Признак, что в растр что-то загружено
    public bool HasPixels
    {
        get
        {
            // A raster with either side zero counts as empty; Clear and SetSize with a zero side
            // both leave it that way.
            return (size.Width != 0 && size.Height != 0);
        }
    }

    // Количество элементов растра - умножение горизонтали на вертикаль
    public int TileCount
    {
        get
        {
            return TileColumns * TileRows;
        }
    }

    // Количество элементов растра по горизонтали
    public int TileColumns
    {
        get
        {
            return tileColumns;
        }

        private set
        {
            tileColumns = value;
        }
    }

    // Количество элементов растра по вертикали
    public int TileRows
    {
        get
        {
            return tileRows;
        }

        private set
        {
            tileRows = value;
        }
    }

    // Размерность растра
    public Size Dimensions
    {
        get
        {
            return size;
        }
    }

    // Ширина растра
    public int PixelWidth
    {
        get
        {
            return size.Width;
        }
    }

    // Высота растра
    public int PixelHeight
    {
        get
        {
            return size.Height;
        }
    }

    // Проекция растра
    public PointTransform Transform
    {
        get
        {
            return transform;
        }
        set
        {
            // Assigning null makes the corners fall back to plain pixel coordinates.
            transform = value;
            UpdateOverviewCorners();
            UpdateTileCorners();
        }
    }

    // Коллекция элементов растра
    internal RasterTile[] Tiles
    {
        get
        {
            return tiles;
        }
    }

    /// <summary>
    /// Открытие растра из файла
    /// </summary>
    public static TiledRaster OpenFile(string path)
    {
        // Image files go through ImageTileLoader, whereas OpenFileWithProgress reads only the
        // binary layout written by Save.
        return ImageTileLoader.LoadImageTiles(path);
    }

    /// <summary>
    /// Открытие растра из файла
    /// </summary>
    public static TiledRaster OpenFileWithProgress(string path, ProgressReporter doWork)
    {
        // если файла не существует - сделать пустой растр
        if (!File.Exists(path))
        {
            return new TiledRaster();
        }
        // иначе загрузить его из файла
        using (Stream stream = File.OpenRead(path))
        {
            using (BinaryReader reader = new BinaryReader(stream, System.Text.Encoding.UTF8, true))
            {
                return RasterFileFormat.ReadRaster(reader, doWork);
            }
        }
    }

    /// <summary>
    /// Возвращает элемент растра
    /// </summary>
    /// <param name="tileIndex">Индекс элемента</param>
    public RasterTile GetTile(int tileIndex)
    {
        // если индекс отрицательный, больше или равен количеству элементов...
        if (tileIndex < 0 || tileIndex >= TileCount)
        {
            // то ошибка
            throw new ArgumentException(StringTable.jau(22015));
        }
        // вернуть
        return tiles[tileIndex];
    }

    /// <summary>
    /// Возвращает копия растра
    /// </summary>
    public RasterTile GetFirstTile()
    {
        // Returns the overview tile. It is null until SetSize is called with non-zero sides, and
        // again after Clear.
        return overviewTile;
    }

    public void Clear()
    {
        // Resets to the state that HasPixels reports as empty. The transform is dropped too, so
        // after any resize it has to be assigned again.
        tiles = null;
        overviewTile = null;
        TileColumns = 0;
        TileRows = 0;
        size.Width = 0;
        size.Height = 0;
        transform = null;
    }

    /// <summary>
    /// Изменение размера растра
    /// </summary>
    /// <param name="width"></param>
    /// <param name="height"></param>
    public void SetSize(int width, int height)
    {
        Clear();
        if (width == 0 || height == 0)
        {
            return;
        }
        size.Width = width;
        size.Height = height;
        overviewTile = new RasterTile();
        UpdateOverviewCorners();
        // Integer division rounded up: 1000×600 gives 1 + 1 = 2 columns and 1 + 1 = 2 rows, so 4
        // tiles, with the last column and row only partly used.
        TileColumns = width / 512;
        if (width % 512 != 0)
        {
            TileColumns++;
        }
        TileRows = height / 512;
        if (height % 512 != 0)
        {
            TileRows++;
        }
        int length = TileCount;
        tiles = new RasterTile[length];
        for (var i = 0; i < length; i++)
        {
            tiles[i] = new RasterTile();
        }
        // Runs after the array is filled because it writes into every tile; Clear has just removed
        // the transform, so the corners here are pixel coordinates.
        UpdateTileCorners();
    }

    /// <summary>
    /// Получить битовую карту
    /// </summary>
    /// <returns>Битовая карта</returns>
    [System.Security.SecurityCritical]
    public Bitmap ToBitmap()
    {
        if (!HasPixels)
        {
            return null;
        }
        Bitmap bitmap = null;
        try
        {
            bitmap = new Bitmap(PixelWidth, PixelHeight, PixelFormat.Format24bppRgb);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                using (Bitmap tileBitmap = new Bitmap(512, 512, PixelFormat.Format24bppRgb))
                {
                    foreach (RasterTile tile in tiles)
                    {
                        // A 512-pixel row at 3 bytes per pixel is 1536 bytes, a multiple of 4, so
                        // the locked bitmap has no row padding and a single copy of 786432 bytes
                        // fills it exactly.
                        BitmapData bitmapdata = tileBitmap.LockBits(new Rectangle(0, 0, 512, 512), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
                        Marshal.Copy(tile.pixels, 0, bitmapdata.Scan0, 786432);
                        var offset = 0;
                        // GDI+ stores 24-bit pixels in blue, green, red byte order, so swapping
                        // the first and third byte of each 3-byte pixel converts the tile's RGB
                        // bytes to that layout.
                        while (offset < 786432)
                        {
                            var first = Marshal.ReadByte(bitmapdata.Scan0, offset);
                            byte third = Marshal.ReadByte(bitmapdata.Scan0, offset + 2);
                            Marshal.WriteByte(bitmapdata.Scan0, offset, third);
                            Marshal.WriteByte(bitmapdata.Scan0, offset + 2, first);
                            offset += 3;
                        }
                        tileBitmap.UnlockBits(bitmapdata);
                        // Each tile is drawn at its pixel origin, and parts of edge tiles beyond
                        // the raster size fall outside the destination bitmap.
                        graphics.DrawImage(tileBitmap, tile.Bounds.Location);
                    }
                    // Rotate180FlipX is the same as a vertical flip, so the first pixel row of the
                    // tiles becomes the bottom row of the returned bitmap.
                    bitmap.RotateFlip(RotateFlipType.Rotate180FlipX);
                }
            }
        }
        catch
        {
            // On any failure the partly built bitmap is disposed before rethrowing. The scratch
            // tile bitmap and the Graphics object are released by their using blocks.
            if (bitmap != null)
            {
                bitmap.Dispose();
            }
            throw;
        }
        return bitmap;
    }

    /// <summary>
    /// Уточняет границы области растра
    /// </summary>
    /// <param name="box"></param>
    public void TransformCorners(Bounds3D box)
    {
        // Uses the four overview corners, which carry the transform applied to the full raster
        // extent. IncludePointXY takes its argument by ref, hence the local copy.
        Point2D location = overviewTile.TopLeft;
        box.IncludePointXY(ref location);
        location = overviewTile.BottomLeft;
        box.IncludePointXY(ref location);
        location = overviewTile.TopRight;
        box.IncludePointXY(ref location);
        location = overviewTile.BottomRight;
        box.IncludePointXY(ref location);
    }

    /// <summary>
    /// Сохранение растра в файл
    /// </summary>
    public void Save(string path, ProgressReporter doWork)
    {
        // File.Create overwrites an existing file. leaveOpen on the writer leaves closing the
        // stream to the outer using block.
        using (Stream stream = File.Create(path))
        {
            using (BinaryWriter writer = new BinaryWriter(stream, System.Text.Encoding.UTF8, true))
            {
                RasterFileFormat.WriteRaster(writer, this, doWork);
            }
        }
    }

    // Преобразует объект в строку
    public override string ToString()
    {
        return Formatter.Format(this);
    }

    // Установить координаты образующих растр эквивалентов
    private void UpdateOverviewCorners()
    {
        // Unlike tile bounds, these bounds span the whole raster. With a transform, each
        // pixel-space corner is mapped, e.g. the top-right from (Width, 0); without one, the
        // corners stay in pixel units.
        overviewTile.Bounds = new Rectangle(Point.Empty, size);
        if (transform != null)
        {
            overviewTile.TopLeft = transform.MapPoint(0, 0);
            overviewTile.TopRight = transform.MapPoint(size.Width, 0);
            overviewTile.BottomLeft = transform.MapPoint(0, size.Height);
            overviewTile.BottomRight = transform.MapPoint(size.Width, size.Height);
        }
        else
        {
            overviewTile.TopLeft = new Point2D(0.0, 0.0);
            overviewTile.TopRight = new Point2D(size.Width, 0.0);
            overviewTile.BottomLeft = new Point2D(0.0, size.Height);
            overviewTile.BottomRight = new Point2D(size.Width, size.Height);
        }
    }

    // Устанавливает координаты элементов растра
    private void UpdateTileCorners()
    {
        // Tile index is row * TileColumns + column, matching GetTile and the order of Tiles. Right
        // and bottom edges are clamped to the raster size: for 1000×600, the tile at row 1, column
        // 1 gets Bounds (512, 512, 488, 88).
        for (int row = 0; row < TileRows; row++)
        {
            int top = row * 512;
            int bottom = top + 512;
            if (bottom > size.Height)
            {
                bottom = size.Height;
            }
            for (int column = 0; column < TileColumns; column++)
            {
                int left = column * 512;
                int right = left + 512;
                if (right > size.Width)
                {
                    right = size.Width;
                }
                RasterTile tile = tiles[row * TileColumns + column];
                tile.Bounds = new Rectangle(left, top, right - left, bottom - top);
                if (transform != null)
                {
                    tile.TopLeft = transform.MapPoint(left, top);
                    tile.TopRight = transform.MapPoint(right, top);
                    tile.BottomLeft = transform.MapPoint(left, bottom);
                    tile.BottomRight = transform.MapPoint(right, bottom);
                }
                else
                {
                    tile.TopLeft = new Point2D(left, top);
                    tile.TopRight = new Point2D(right, top);
                    tile.BottomLeft = new Point2D(left, bottom);
                    tile.BottomRight = new Point2D(right, bottom);
                }
            }
        }
    }
}

/*
 * Draws a slippy-map tile layer beneath a CadViewer's 2D view by hooking the viewer's PreRendering
 * event once a host is assigned and BeginLoad has set a nonzero projection. On each render it
 * picks a zoom level from how large one level-18 tile appears on screen, converts the visible
 * rectangle into a range of tile indices, and converts each tile's corners back into drawing
 * coordinates. It then draws every tile whose texture the TileCache can supply as a textured
 * OpenGL quad. Tiles that come back with partial texture bounds start a one-second timer, and its
 * tick asks the host to redraw if the cache reports new data.
 */
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System;
using CyraVio;
using CyraVio.Properties;
using OpenTK.Graphics.OpenGL;
using OpenTK;
using System.Windows.Forms;

/// <summary>
/// 表示实体地图对象
/// </summary>
public class TileMapComponent : Component
{
   /// <summary>
   /// Mercator投影坐标扩展范围
   /// </summary>
   private static readonly Bounds2D MercatorBounds;
   /// <summary>
   /// Fixed zoom used for the zoom estimate and for wrapping tile offsets, and the default upper
   /// zoom limit.
   /// </summary>
   private const int TileZoomLevel = 18;
   private const double TileSize = 256;
   private const double MaxLatitude = 85.05112878;
   private readonly ScaledReprojector scaledReprojector = new ScaledReprojector();
   private readonly Reprojector reprojector = new Reprojector();
   private readonly TileCache tileCache = new TileCache();
   private readonly Timer refreshTimer = new Timer();
   /// <summary>
   /// Render handler returns early while this is false, so nothing draws until BeginLoad receives a
   /// nonzero projection.
   /// </summary>
   private bool projectionReady = false;
   private CadViewer host;
   private string cacheDirectory;
   private bool cacheTiles;
   private int minimumZoom = 0;
   private int maximumZoom = TileMapComponent.TileZoomLevel;
   private bool renderEnabled = true;
   private bool showTileBorders;
   /// <summary>
   /// 保存资源组件类
   /// </summary>
   private System.ComponentModel.IContainer components;

   /// <summary>
   /// MercatorBounds is a square from -1,000,000 to 1,000,000 on both axes; tiles are drawn only
   /// when all four projected corners fall inside it, and the same square is outlined in red after
   /// each render.
   /// </summary>
   static TileMapComponent()
   {
      Point2D min = new Point2D(-1000000, -1000000);
      Point2D max = new Point2D(1000000, 1000000);
      TileMapComponent.MercatorBounds = new Bounds2D(ref min, ref max);
   }

   /// <summary>
   /// 初始化类
   /// </summary>
   public TileMapComponent()
   {
      this.InitializeComponent();
      // One-second delay between a render that met incomplete tiles and the redraw request; the
      // handler stops the timer, so each start yields a single tick.
      this.refreshTimer.Interval = 1000;
      this.refreshTimer.Tick += new EventHandler(this.OnRefreshTimerTick);
   }

   /// <summary>
   /// 初始化类
   /// </summary>
   /// <param name="container">指定容器对象</param>
   public TileMapComponent(IContainer container)
      : this()
   {
      // Registering with the container lets the container dispose this component along with its
      // other members.
      container.Add((IComponent)this);
   }

   /// <summary>
   /// 获取或设置缓存目录
   /// </summary>
   [Category("Behavior")]
   public string CacheDirectory
   {
      get
      {
         return this.cacheDirectory;
      }
      set
      {
         this.cacheDirectory = value;
      }
   }

   /// <summary>
   /// 获取或设置是否缓存瓦片
   /// </summary>
   [Category("Behavior")]
   public bool CacheTiles
   {
      get
      {
         return this.cacheTiles;
      }
      set
      {
         // Copied into the tile cache's TrackMisses at the start of every tiled render, so a
         // change takes effect on the next frame.
         this.cacheTiles = value;
      }
   }

   /// <summary>
   /// 获取或设置网络图最小缩放级别
   /// </summary>
   [Category("Appearance")]
   [DefaultValue(0)]
   public int MinimumZoom
   {
      get
      {
         return this.minimumZoom;
      }
      set
      {
         // No range check here; ComputeZoomLevel clamps to the minimum first and then to the
         // maximum, so when MinimumZoom exceeds MaximumZoom the maximum wins.
         this.minimumZoom = value;
      }
   }

   /// <summary>
   /// 获取或设置网络图最大缩放级别
   /// </summary>
   [Category("Appearance")]
   [DefaultValue(18)]
   public int MaximumZoom
   {
      get
      {
         return this.maximumZoom;
      }
      set
      {
         this.maximumZoom = value;
      }
   }

   /// <summary>
   /// 获取或设置是否绘制地图
   /// </summary>
   [Category("Appearance")]
   [DefaultValue(true)]
   public bool RenderEnabled
   {
      get
      {
         return this.renderEnabled;
      }
      set
      {
         this.renderEnabled = value;
      }
   }

   /// <summary>
   /// 获取或设置网格的显示
   /// </summary>
   [Category("Appearance")]
   [DefaultValue(true)]
   public bool ShowTileBorders
   {
      get
      {
         return this.showTileBorders;
      }
      set
      {
         this.showTileBorders = value;
      }
   }

   /// <summary>
   /// 获取或设置地图窗口类
   /// </summary>
   public CadViewer Host
   {
      get
      {
         return this.host;
      }
      set
      {
         // Goes through SetHost so the PreRendering subscription moves from the old viewer to the
         // new one.
         this.SetHost(value);
      }
   }

   /// <summary>
   /// Both reprojectors receive the same target projection; passing 0 turns tile drawing off
   /// without touching the host.
   /// </summary>
   public void BeginLoad(int projection)
   {
      if (projection != 0)
      {
         this.scaledReprojector.SetTargetProjection(projection);
         this.reprojector.SetTargetProjection(projection);
         this.projectionReady = true;
      }
      else
         this.projectionReady = false;
   }

   /// <summary>
   /// The point goes through the reprojector, and the result is read as longitude X and latitude Y
   /// in degrees. 2^(zoom-1)·(lon/180+1) equals 2^zoom·(lon+180)/360; for example, lon 0 at zoom 1
   /// gives tileX = 1·(0+1) = 1, the middle of a two-tile row. Y grows as latitude falls, and its
   /// offset is fixed by the constant term.
   /// </summary>
   public Point2D LatLonToTile(Point2D point, int zoom)
   {
      Point2D geo = this.reprojector.ProjectPoint(point.X, point.Y);
      double tileX = Math.Pow(2.0, (double)(zoom - 1)) * (geo.X / 180.0 + 1.0);
      double tileY = Math.Pow(2.0, (double)(zoom - 1)) / Math.PI * (-TileMapComponent.Atanh(Math.Sin(Math.PI / 180.0 * geo.Y)) + TileMapComponent.Atanh(Math.Sin(1.4844222297487081)));
      return new Point2D(tileX, tileY);
   }

   /// <summary>
   /// Inverse of LatLonToTile's formulas, from tile coordinates back to degrees, with the result
   /// passed through scaledReprojector instead of reprojector.
   /// </summary>
   public Point2D TileToLatLon(Point2D tile, int zoom)
   {
      double x = 180.0 * (tile.X / Math.Pow(2.0, (double)(zoom - 1)) - 1.0);
      double y = 180.0 / Math.PI * Math.Asin(Math.Tanh(-(Math.PI / Math.Pow(2.0, (double)(zoom - 1))) * tile.Y + TileMapComponent.Atanh(Math.Sin(1.4844222297487081))));
      return this.scaledReprojector.ProjectPoint(x, y);
   }

   /// <summary>
   /// Folds each axis into [0, 2^zoom) by repeated whole-width steps. At zoom 2 the count is 4, so
   /// (-1, 5) becomes (3, 1); fractional parts are kept.
   /// </summary>
   internal static Point2D WrapCoordinate(Point2D tile, int zoom)
   {
      int count = TileMapComponent.TileCount(zoom);
      while (tile.X < 0.0)
         tile.X += (double)count;
      while (tile.Y < 0.0)
         tile.Y += (double)count;
      while (tile.X >= (double)count)
         tile.X -= (double)count;
      while (tile.Y >= (double)count)
         tile.Y -= (double)count;
      return tile;
   }

   /// <summary>
   /// Adds the offset and then wraps, so stepping past the last column lands on column 0.
   /// </summary>
   private static Point2D OffsetTile(Point2D tile, Point2D offset, int zoom)
   {
      Point2D shifted = tile + offset;
      return TileMapComponent.WrapCoordinate(shifted, zoom);
   }

   /// <summary>
   /// Number of tiles along one axis: 1 at zoom 0 and 262,144 at zoom 18.
   /// </summary>
   private static int TileCount(int zoom)
   {
      return (int)Math.Pow(2.0, (double)zoom);
   }

   private void OnPreRendering(object sender, RenderEventArgs args)
   {
      // Tiles are drawn only in 2D view mode, after a projection has been set, and while
      // RenderEnabled is on.
      if (!this.projectionReady || args.ViewMode != ViewMode.TwoD || !this.RenderEnabled)
         return;
      this.RenderTiles(args);
   }

   private void OnRefreshTimerTick(object sender, EventArgs args)
   {
      // Any pending refresh is dropped; a redraw is requested only if the cache has changed and a
      // host is still attached.
      this.refreshTimer.Stop();
      if (!this.tileCache.IsDirty || this.host == null)
         return;
      this.host.InvalidateView();
   }

   private void RenderTiles(RenderEventArgs args)
   {
      if (this.host == null)
         return;
      // Client area inset by 6 pixels on each side, used only as the box for the missing-directory
      // message.
      Rectangle r = Rectangle.Inflate(this.host.ClientRectangle, -6, -6);
      this.tileCache.CacheDirectory = this.CacheDirectory;
      this.tileCache.TrackMisses = this.CacheTiles;
      // Without a cache directory no tiles are drawn; the resource text is drawn in red instead.
      if (string.IsNullOrEmpty(this.CacheDirectory))
      {
         args.DrawSurface.DrawString(Resources.ResourceText8, SystemFonts.MessageBoxFont, System.Drawing.Brushes.Red, (RectangleF)r);
      }
      else
      {
         if (!Directory.Exists(this.CacheDirectory))
         {
            try
            {
               DirectoryInfo directoryInfo = Directory.CreateDirectory(this.CacheDirectory);
               if (!directoryInfo.Exists)
                  return;
            }
            catch
            {
               // A directory that cannot be created clears CacheDirectory, so later frames show
               // the message instead of retrying.
               this.CacheDirectory = (string)null;
               return;
            }
         }
         // A timer from an earlier frame is cancelled; it restarts at the end only if this frame
         // still finds incomplete tiles.
         this.refreshTimer.Stop();
         int zoom = this.ComputeZoomLevel(args);
         bool needsRefresh = false;
         RectangleD bounds = this.Host.TwoDView.Bounds;
         Point2D corner1;
         Point2D corner2;
         Point2D corner3;
         Point2D corner4;
         // With an unrotated view the view bounds are the visible corners. Otherwise the four
         // screen corners are mapped through ToNormalized and their axis-aligned box is used,
         // which covers the whole rotated view.
         if (this.Host.TwoDView.Angle == MAngle.A0)
         {
            corner1 = new Point2D(bounds.X, bounds.Y);
            corner2 = new Point2D(bounds.X, bounds.Y + bounds.Height);
            corner3 = new Point2D(bounds.X + bounds.Width, bounds.Y + bounds.Height);
            corner4 = new Point2D(bounds.X + bounds.Width, bounds.Y);
         }
         else
         {
            int width = this.Host.ClientSize.Width;
            int height = this.Host.ClientSize.Height;
            Point3D world1 = this.Host.TwoDView.ToNormalized(new Point(0, 0));
            Point3D world2 = this.Host.TwoDView.ToNormalized(new Point(0, height));
            Point3D world3 = this.Host.TwoDView.ToNormalized(new Point(width, height));
            Point3D world4 = this.Host.TwoDView.ToNormalized(new Point(width, 0));
            double x1 = Math.Min(Math.Min(world1.X, world2.X), Math.Min(world3.X, world4.X));
            double y1 = Math.Min(Math.Min(world1.Y, world2.Y), Math.Min(world3.Y, world4.Y));
            double x2 = Math.Max(Math.Max(world1.X, world2.X), Math.Max(world3.X, world4.X));
            double y2 = Math.Max(Math.Max(world1.Y, world2.Y), Math.Max(world3.Y, world4.Y));
            corner1 = new Point2D(x1, y1);
            corner2 = new Point2D(x1, y2);
            corner3 = new Point2D(x2, y2);
            corner4 = new Point2D(x2, y1);
         }
         Point2D tile1 = this.LatLonToTile(corner1, zoom);
         Point2D tile2 = this.LatLonToTile(corner2, zoom);
         Point2D tile3 = this.LatLonToTile(corner3, zoom);
         Point2D tile4 = this.LatLonToTile(corner4, zoom);
         // Floor of the smallest and ceiling of the largest tile coordinates; the loops run below
         // the ceiling, so tiles 2.3 to 4.7 give columns 2, 3 and 4.
         int minTileX = (int)Math.Floor(Math.Min(Math.Min(tile1.X, tile2.X), Math.Min(tile3.X, tile4.X)));
         int maxTileX = (int)Math.Ceiling(Math.Max(Math.Max(tile1.X, tile2.X), Math.Max(tile3.X, tile4.X)));
         int minTileY = (int)Math.Floor(Math.Min(Math.Min(tile1.Y, tile2.Y), Math.Min(tile3.Y, tile4.Y)));
         int maxTileY = (int)Math.Ceiling(Math.Max(Math.Max(tile1.Y, tile2.Y), Math.Max(tile3.Y, tile4.Y)));
         for (int tileX = minTileX; tileX < maxTileX; ++tileX)
         {
            for (int tileY = minTileY; tileY < maxTileY; ++tileY)
            {
               // Wrapping lets a view that crosses the tile grid's edge fetch tiles from the other
               // side.
               Point2D wrappedTile = TileMapComponent.WrapCoordinate(new Point2D((double)tileX, (double)tileY), zoom);
               tile1 = wrappedTile;
               // Opposite corner one tile along each axis, wrapped with the fixed level-18 count
               // rather than the render zoom.
               tile3 = TileMapComponent.OffsetTile(tile1, new Point2D(1.0, 1.0), TileMapComponent.TileZoomLevel);
               Point2D p1 = this.TileToLatLon(new Point2D(tile1.X, tile1.Y), zoom);
               Point2D p2 = this.TileToLatLon(new Point2D(tile3.X, tile1.Y), zoom);
               Point2D p3 = this.TileToLatLon(new Point2D(tile3.X, tile3.Y), zoom);
               Point2D p4 = this.TileToLatLon(new Point2D(tile1.X, tile3.Y), zoom);
               // A tile is skipped unless all four projected corners lie inside MercatorBounds, so
               // tiles near the poles or far outside the drawing are not drawn.
               if (TileMapComponent.MercatorBounds.ContainsPoint(ref p1) && TileMapComponent.MercatorBounds.ContainsPoint(ref p2) && (TileMapComponent.MercatorBounds.ContainsPoint(ref p3) && TileMapComponent.MercatorBounds.ContainsPoint(ref p4)))
               {
                  Bounds2D textureBounds = new Bounds2D();
                  if (this.BindTileTexture(zoom, (int)Math.Floor(wrappedTile.X), (int)Math.Floor(wrappedTile.Y), out textureBounds))
                  {
                     // Any texture bounds other than the full unit square set needsRefresh, which
                     // schedules another redraw.
                     if (textureBounds.Min.X != 0.0 || textureBounds.Min.Y != 0.0 || (textureBounds.Max.X != 1.0 || textureBounds.Max.Y != 1.0))
                        needsRefresh = true;
                     GL.Enable(EnableCap.Texture2D);
                     // White vertex colour keeps the texture colours unchanged under the default
                     // texture environment.
                     GL.Color3(byte.MaxValue, byte.MaxValue, byte.MaxValue);
                     GL.Begin(BeginMode.Quads);
                     GL.TexCoord2(textureBounds.Min.X, textureBounds.Min.Y);
                     // Vertices are shifted by the camera offset, the same shift applied to the
                     // red outline below.
                     GL.Vertex2(p1.X - args.Camera.Offset.X, p1.Y - args.Camera.Offset.Y);
                     GL.TexCoord2(textureBounds.Max.X, textureBounds.Min.Y);
                     GL.Vertex2(p2.X - args.Camera.Offset.X, p2.Y - args.Camera.Offset.Y);
                     GL.TexCoord2(textureBounds.Max.X, textureBounds.Max.Y);
                     GL.Vertex2(p3.X - args.Camera.Offset.X, p3.Y - args.Camera.Offset.Y);
                     GL.TexCoord2(textureBounds.Min.X, textureBounds.Max.Y);
                     GL.Vertex2(p4.X - args.Camera.Offset.X, p4.Y - args.Camera.Offset.Y);
                     GL.End();
                     GL.Disable(EnableCap.Texture2D);
                     if (this.ShowTileBorders)
                     {
                        // Optional black outline drawn over the same four corners after texturing
                        // is disabled.
                        GL.Color3((byte)0, (byte)0, (byte)0);
                        GL.Begin(BeginMode.LineLoop);
                        GL.Vertex2(p1.X - args.Camera.Offset.X, p1.Y - args.Camera.Offset.Y);
                        GL.Vertex2(p2.X - args.Camera.Offset.X, p2.Y - args.Camera.Offset.Y);
                        GL.Vertex2(p3.X - args.Camera.Offset.X, p3.Y - args.Camera.Offset.Y);
                        GL.Vertex2(p4.X - args.Camera.Offset.X, p4.Y - args.Camera.Offset.Y);
                        GL.End();
                     }
                  }
               }
            }
         }
         // Red outline of the ±1,000,000 square, the same extent as MercatorBounds, drawn every
         // frame once the cache directory exists.
         GL.Color3(byte.MaxValue, (byte)0, (byte)0);
         double extent = 1000000.0;
         GL.Begin(BeginMode.LineLoop);
         GL.Vertex2(-extent - args.Camera.Offset.X, extent - args.Camera.Offset.Y);
         GL.Vertex2(-extent - args.Camera.Offset.X, -extent - args.Camera.Offset.Y);
         GL.Vertex2(extent - args.Camera.Offset.X, -extent - args.Camera.Offset.Y);
         GL.Vertex2(extent - args.Camera.Offset.X, extent - args.Camera.Offset.Y);
         GL.End();
         // Trimmed after all tiles for this frame have been requested.
         this.tileCache.TrimCache();
         // Preview renders never start the refresh timer.
         if (needsRefresh && !args.IsPreview)
            this.refreshTimer.Start();
         else
            this.refreshTimer.Stop();
      }
   }

   /// <summary>
   /// Estimates zoom from the center tile at level 18: its four corners are projected through
   /// Camera.PlaneToWorld and the larger side of their box is measured. Zoom is 18 +
   /// floor(log2(size/256)) + 1. A size of 512 gives 18+1+1 = 20, clamped to MaximumZoom 18. A size
   /// of 1 gives 18-8+1 = 11.
   /// </summary>
   private int ComputeZoomLevel(RenderEventArgs args)
   {
      // Returns -1 when no host is attached, without applying the zoom limits.
      if (this.host == null)
         return -1;
      RectangleD bounds = this.host.TwoDView.Bounds;
      Point2D centerTile = this.LatLonToTile(new Point2D(bounds.X + bounds.Width / 2.0, bounds.Y + bounds.Height / 2.0), TileMapComponent.TileZoomLevel);
      Point2D tileMin = new Point2D((double)(int)Math.Floor(centerTile.X), (double)(int)Math.Floor(centerTile.Y));
      Point2D tileMax = TileMapComponent.OffsetTile(tileMin, new Point2D(1.0, 1.0), TileMapComponent.TileZoomLevel);
      Point2D c1 = this.TileToLatLon(tileMin, TileMapComponent.TileZoomLevel);
      Point3D s1 = args.Camera.PlaneToWorld(in c1);
      Point2D c2 = this.TileToLatLon(new Point2D(tileMin.X, tileMax.Y), TileMapComponent.TileZoomLevel);
      Point3D s2 = args.Camera.PlaneToWorld(in c2);
      Point2D c3 = this.TileToLatLon(tileMax, TileMapComponent.TileZoomLevel);
      Point3D s3 = args.Camera.PlaneToWorld(in c3);
      Point2D c4 = this.TileToLatLon(new Point2D(tileMax.X, tileMin.Y), TileMapComponent.TileZoomLevel);
      Point3D s4 = args.Camera.PlaneToWorld(in c4);
      double maxX = Math.Max(Math.Max(s1.X, s2.X), Math.Max(s4.X, s3.X));
      double minX = Math.Min(Math.Min(s1.X, s2.X), Math.Min(s4.X, s3.X));
      double maxY = Math.Max(Math.Max(s1.Y, s2.Y), Math.Max(s4.Y, s3.Y));
      double minY = Math.Min(Math.Min(s1.Y, s2.Y), Math.Min(s4.Y, s3.Y));
      double size = Math.Max(maxX - minX, maxY - minY);
      int zoom = TileMapComponent.TileZoomLevel + (int)Math.Floor(Math.Log(size / 256.0, 2.0)) + 1;
      if (zoom < this.MinimumZoom)
         zoom = this.MinimumZoom;
      if (zoom > this.MaximumZoom)
         zoom = this.MaximumZoom;
      return zoom;
   }

   private bool BindTileTexture(int zoom, int tileX, int tileY, out Bounds2D textureBounds)
   {
      // textureBounds is always assigned, even on the false paths, to satisfy the out parameter.
      textureBounds = new Bounds2D();
      int tileCount = TileMapComponent.TileCount(zoom);
      // Tile indices outside 0..2^zoom-1 are refused before the cache is queried.
      if (tileX < 0 || tileY < 0 || tileX >= tileCount || tileY >= tileCount)
         return false;
      TileEntry entry = this.tileCache.GetTile(zoom, tileX, tileY);
      if (entry == null)
         return false;
      Bitmap bitmap = entry.Image;
      // Bounds are taken from the entry before the image check, so a false return can still carry
      // the entry's bounds.
      textureBounds = entry.TextureBounds;
      if (bitmap == null)
         return false;
      GL.BindTexture(TextureTarget.Texture2D, 0);
      int textureId = 0;
      GL.BindTexture(TextureTarget.Texture2D, textureId);
      GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, 9729);
      GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, 9729);
      GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapS, 33071);
      GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapT, 33071);
      // Storage is allocated with no data at the bitmap's size; the pixels are uploaded next with
      // TexSubImage2D.
      GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgba, bitmap.Width, bitmap.Height, 0, PixelFormat.Bgra, PixelType.UnsignedByte, IntPtr.Zero);
      // Locked as 32-bit ARGB, whose memory layout matches the Bgra/UnsignedByte upload format.
      System.Drawing.Imaging.BitmapData bitmapdata = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
      GL.TexSubImage2D(TextureTarget.Texture2D, 0, 0, 0, bitmap.Width, bitmap.Height, PixelFormat.Bgra, PixelType.UnsignedByte, bitmapdata.Scan0);
      // Unlock comes after the upload because Scan0 is valid only while the bits are locked.
      bitmap.UnlockBits(bitmapdata);
      return true;
   }

   private void SetHost(CadViewer viewer)
   {
      // Assigning the same viewer again does nothing, which avoids a second PreRendering
      // subscription.
      if (this.host == viewer)
         return;
      if (this.host != null)
      {
         this.host.PreRendering -= new EventHandler<RenderEventArgs>(this.OnPreRendering);
      }
      if (viewer != null)
      {
         // The new viewer's MinFactor and MaxFactor are widened to the full double range before
         // subscribing.
         viewer.TwoDView.MinFactor = double.MinValue;
         viewer.TwoDView.MaxFactor = double.MaxValue;
         viewer.PreRendering += new EventHandler<RenderEventArgs>(this.OnPreRendering);
      }
      this.host = viewer;
   }

   private static double Atanh(double value)
   {
      // Inverse hyperbolic tangent as ½·ln((1+x)/(1−x)); x = 0 gives 0, x = 1 gives positive
      // infinity, and |x| > 1 gives NaN.
      return Math.Log((1.0 + value) / (1.0 - value)) / 2.0;
   }

   protected override void Dispose(bool disposing)
   {
      // Only managed components held in the container are disposed here; the timer and tile cache
      // fields are not.
      if (disposing && this.components != null)
         this.components.Dispose();
      base.Dispose(disposing);
   }

   private void InitializeComponent()
   {
   }
}

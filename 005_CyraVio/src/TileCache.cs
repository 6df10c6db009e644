/*
 * Serves map tiles keyed by zoom and grid position, first from memory, then from disk, then by
 * download. ResolveTile looks for a cell in the in-memory dictionary and on disk. When both miss,
 * it records the miss and walks up the zoom levels, returning a parent tile plus the fractional
 * bounds of that parent that cover the requested cell. Two thread-pool timers run in the
 * background: one downloads recorded misses, the other writes downloaded bytes to the cache
 * directory. TrimCache ages tiles, evicts the oldest beyond the byte budget and expires stale
 * misses, and the caller and both timers share this state through concurrent collections.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

internal class TileCache : IDisposable {
    /// <summary>
    /// TrimCache divides MaxCacheBytes by this size to get a tile count; it matches a 256 by 256
    /// image at three bytes per pixel.
    /// </summary>
    private const ulong BytesPerTile = 196608UL;
    /// <summary>
    /// A miss is dropped on the fourth TrimCache call after it was last recorded, unless the miss
    /// timer downloads it first.
    /// </summary>
    private const int MaxMissRounds = 4;
    private Timer missTimer;
    private Timer saveTimer;
    /// <summary>
    /// These flags stop a timer callback from starting new work while an earlier callback of the
    /// same timer is still running, since the 100 ms period can be shorter than one pass.
    /// </summary>
    private bool isSaving;
    private bool isFetchingMisses;
    private string cacheDirectory;
    private string layerName;
    internal TileEntry GetTile(int zoom, int x, int y) {
        return GetTileByKey(new GridCell(){Zoom = zoom, X = x, Y = y});
    }
    internal TileEntry GetTileByKey(GridCell cell) {
        Point2D topLeft = new Point2D(0d, 0d);
        Point2D bottomRight = new Point2D(1d, 1d);
        // Starts with the whole tile as bounds; ResolveTile narrows them only if it has to fall
        // back to a parent.
        return ResolveTile(cell, cell, new Bounds2D(ref topLeft, ref bottomRight), TrackMisses);
    }
    public void Dispose() {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
    /// <summary>
    /// Only the timers are released here; cached bitmaps are not disposed.
    /// </summary>
    protected virtual void Dispose(bool disposing) {
        if (disposing) {
            saveTimer?.Dispose();
            missTimer?.Dispose();
        }
    }
    internal string CacheDirectory {
        private get {
            return cacheDirectory;
        }
        set {
            cacheDirectory = value;
        }
    }
    internal ulong MaxCacheBytes {
        get {
            return maxCacheBytes;
        }
        set {
            maxCacheBytes = value;
        }
    }
    internal bool TrackMisses {
        get {
            return trackMisses;
        }
        set {
            trackMisses = value;
        }
    }
    internal bool IsDirty {
        get {
            return isDirty;
        }
        private set {
            isDirty = value;
        }
    }
    internal string LayerName {
        private get {
            return layerName;
        }
        set {
            layerName = value;
        }
    }
    internal void StartTimers() {
        if (saveTimer == null) {
            // Each timer first fires after one second and then every 100 ms; the null checks
            // create each timer at most once however often this is called.
            saveTimer = new Timer(new TimerCallback(OnSaveTimer), null, 1000, 100);
        }
        if (missTimer == null) {
            missTimer = new Timer(new TimerCallback(OnMissTimer), null, 1000, 100);
        }
    }
    internal void TrimCache() {
        int removedCount;
        // Each pass ages every recorded miss by one; a miss that ResolveTile records again is
        // reset to 0 and starts counting anew.
        foreach (KeyValuePair<GridCell, int> pair in missCounts) {
            if (pair.Value + 1 < MaxMissRounds) {
                missCounts[pair.Key] = pair.Value + 1;
                continue;
            }
            missCounts.TryRemove(pair.Key, out removedCount);
        }
        // With the default budget of 104857600 bytes, this is 104857600 / 196608 = 533 tiles after
        // truncation.
        int maxTiles = (int)(MaxCacheBytes / BytesPerTile);
        while (tiles.Count > maxTiles) {
            // Starting at 1 means only tiles with Age 2 or more can be evicted, so tiles added
            // within the last two trims survive even over budget; when none qualify, the loop
            // stops.
            int oldestAge = 1;
            GridCell oldest = new GridCell(){Zoom = -1};
            foreach (KeyValuePair<GridCell, CacheEntry> pair in tiles) {
                if (pair.Value.Age > oldestAge) {
                    oldestAge = pair.Value.Age;
                    oldest = pair.Key;
                }
            }
            if (oldest.Zoom == -1) {
                break;
            }
            // The bitmap is disposed before removal, so any TileEntry handed out earlier for this
            // cell then holds a disposed image.
            tiles[oldest].Bitmap?.Dispose();
            CacheEntry removed;
            tiles.TryRemove(oldest, out removed);
        }
        foreach (KeyValuePair<GridCell, CacheEntry> pair in tiles) {
            CacheEntry entry = pair.Value;
            entry.Age = entry.Age + 1;
        }
        // IsDirty is set again whenever a tile is added from disk or by download.
        IsDirty = false;
    }
    internal void DownloadTiles(List<GridCell> cells, ProgressReporter progress) {
        if (progress != null) {
            progress.ReportMessage(LayerName);
        }
        StartTimers();
        // Cells already on disk are skipped before chunking, so the counts reported below cover
        // only cells still to download.
        cells = cells.Where(new Func<GridCell, bool>(IsNotCached)).ToList();
        // Work goes in chunks of 32 cells, with at most four downloads at a time. For 70 cells,
        // chunkCount is 3, the chunks start at 0, 32 and 64, and the last one holds 70 % 32 = 6
        // cells.
        int chunkCount = (int)Math.Ceiling(cells.Count / 32d);
        ParallelOptions options = new ParallelOptions();
        options.MaxDegreeOfParallelism = 4;
        for (int chunk = 0; chunk < chunkCount; chunk++) {
            int count = 32;
            if (chunk == chunkCount - 1 && cells.Count % 32 != 0) {
                count = cells.Count % 32;
            }
            int start = chunk * 32;
            Parallel.ForEach<GridCell>(cells.GetRange(start, count), options, new Action<GridCell>(DownloadCell));
            if (progress != null) {
                // Cancellation is checked only after a whole chunk finishes, and returning early
                // skips the final 100 percent report.
                if (progress.CancellationPending) {
                    return;
                }
                progress.ReportMessage(string.Format(StringTable.Get(24336), LayerName, start, cells.Count));
                progress.ReportProgress(start, cells.Count, false);
            }
        }
        if (progress != null) {
            progress.ReportPercent(100d, false);
        }
    }
    private void OnMissTimer(object state) {
        if (isFetchingMisses) {
            return;
        }
        if (missCounts.IsEmpty) {
            return;
        }
        isFetchingMisses = true;
        // Each tick fetches only the cells with the lowest count, that is, the most recently
        // recorded misses. Each cell leaves missCounts after its download attempt, whether or not
        // the attempt succeeded.
        int targetMissCount = missCounts.Min(pair => pair.Value);
        Parallel.ForEach<GridCell>(missCounts.Where(pair => pair.Value == targetMissCount).Select(pair => pair.Key), cell => {
            DownloadTile(null, new DoWorkEventArgs(cell));
            int removed;
            missCounts.TryRemove(cell, out removed);
        });
        isFetchingMisses = false;
    }
    private void OnSaveTimer(object state) {
        if (isSaving) {
            return;
        }
        isSaving = true;
        // Drains the queue on each tick. A file that already exists is not overwritten, and a
        // failed write drops that tile's bytes without retrying.
        while (pendingSaves.Count > 0) {
            PendingSave save;
            if (!pendingSaves.TryDequeue(out save)) {
                continue;
            }
            string path = GetCachePath(save.Key);
            if (!File.Exists(path)) {
                try {
                    File.WriteAllBytes(path, save.Data);
                } catch (Exception) {
                }
            }
        }
        isSaving = false;
    }
    private Image LoadImage(byte[] data) {
        Image image = null;
        try {
            // The stream stays open for the life of the image, which reads from it on demand.
            MemoryStream stream = new MemoryStream(data, 0, data.Length);
            stream.Write(data, 0, data.Length);
            image = Image.FromStream(stream, true);
        } catch {
        }
        return image;
    }
    private TileEntry ResolveTile(GridCell requested, GridCell source, Bounds2D bounds, bool trackMissing) {
        StartTimers();
        if (tiles.ContainsKey(source)) {
            return new TileEntry(){Image = tiles[source].Bitmap, Bounds = bounds};
        }
        string path = GetCachePath(source);
        Bitmap bitmap = null;
        // A file that cannot be read as a bitmap is treated like a missing file.
        if (File.Exists(path)) {
            try {
                bitmap = new Bitmap(path);
            } catch (Exception) {
            }
        }
        if (bitmap != null) {
            tiles[source] = new CacheEntry(){Bitmap = bitmap, Age = 0};
            IsDirty = true;
            return new TileEntry(){Image = tiles[source].Bitmap, Bounds = bounds};
        }
        // The number of zoom levels that source lies above requested; it is 0 on the first call.
        int levelDifference = requested.Zoom - source.Zoom;
        // Every level that misses is recorded with a count of 0 so the miss timer can download it;
        // an existing count is reset.
        if (trackMissing) {
            if (!missCounts.ContainsKey(source)) {
                missCounts.TryAdd(source, 0);
            } else {
                missCounts[source] = 0;
            }
        }
        int parentZoom = source.Zoom - 1;
        // Below zoom 0 there is nothing left to fall back to, so a cell with no cached ancestor
        // gives null.
        if (parentZoom < 0) {
            return null;
        }
        // Example: requested zoom 5, X 13, Y 6. The first call gives scale 2, parent (4, 6, 3) and
        // bounds from (0.5, 0) with size 0.5. If that parent misses too, the next call gives scale
        // 4, parent (3, 3, 1) and bounds from (0.25, 0.5) with size 0.25, the quarter of the
        // zoom-3 tile that covers the requested cell.
        int scale = (int)Math.Pow(2d, levelDifference + 1);
        int parentX = requested.X / scale;
        int parentY = requested.Y / scale;
        double left = (double)(requested.X % scale) / scale;
        double top = (double)(requested.Y % scale) / scale;
        double size = 1d / scale;
        Point2D topLeft = new Point2D(left, top);
        Point2D bottomRight = new Point2D(left + size, top + size);
        Bounds2D parentBounds = new Bounds2D(ref topLeft, ref bottomRight);
        GridCell parent = new GridCell(){Zoom = parentZoom, X = parentX, Y = parentY};
        return ResolveTile(requested, parent, parentBounds, trackMissing);
    }
    private void DownloadTile(object sender, DoWorkEventArgs args) {
        GridCell cell = (GridCell)args.Argument;
        // Each cell is downloaded at most once per cache instance: nothing in this class removes
        // entries from requestedTiles, so a failed download is not attempted again.
        if (requestedTiles.ContainsKey(cell)) {
            return;
        }
        requestedTiles.TryAdd(cell, null);
        using (WebClient client = new WebClient()) {
            try {
                string url = GetTileUrl(cell);
                byte[] data = client.DownloadData(url);
                // The decoded image goes straight into memory, and the raw bytes are queued for
                // the save timer instead of being written here.
                tiles[cell] = new CacheEntry(){Bitmap = (Bitmap)LoadImage(data), Age = 0};
                IsDirty = true;
                pendingSaves.Enqueue(new PendingSave(){Key = cell, Data = data});
            } catch (Exception) {
            }
        }
    }
    private string GetCachePath(GridCell cell) {
        return CacheDirectory + string.Format(StringTable.Get(24295), cell.Zoom, cell.X, cell.Y);
    }
    private string GetTileUrl(GridCell cell) {
        return StringTable.Get(24310) + string.Format(StringTable.Get(24284), cell.Zoom, cell.X, cell.Y);
    }
    /// <summary>
    /// In-memory tiles keyed by cell, shared by callers, both download paths and TrimCache.
    /// </summary>
    private readonly ConcurrentDictionary<GridCell, CacheEntry> tiles = new ConcurrentDictionary<GridCell, CacheEntry>();
    private readonly ConcurrentDictionary<GridCell, object> requestedTiles = new ConcurrentDictionary<GridCell, object>();
    /// <summary>
    /// Maps each recorded miss to the number of TrimCache passes since it was last seen.
    /// </summary>
    private readonly ConcurrentDictionary<GridCell, int> missCounts = new ConcurrentDictionary<GridCell, int>();
    /// <summary>
    /// Downloaded bytes waiting for the save timer to write them to disk.
    /// </summary>
    private readonly ConcurrentQueue<PendingSave> pendingSaves = new ConcurrentQueue<PendingSave>();
    private ulong maxCacheBytes = 104857600ul;
    private bool trackMisses = true;
    private bool isDirty = true;
    public TileCache() {
    }
    private bool IsNotCached(GridCell cell) {
        return !File.Exists(GetCachePath(cell));
    }
    private void DownloadCell(GridCell cell) {
        DownloadTile(null, new DoWorkEventArgs(cell));
    }
    private class CacheEntry {
        private Bitmap bitmap;
        private int age;
        internal Bitmap Bitmap {
            get {
                return bitmap;
            }
            set {
                bitmap = value;
            }
        }
        /// <summary>
        /// The number of TrimCache passes the entry has lived through; it is 0 when the tile is
        /// loaded or downloaded.
        /// </summary>
        internal int Age {
            get {
                return age;
            }
            set {
                age = value;
            }
        }
        public CacheEntry() {
        }
    }
    private class PendingSave {
        private GridCell key;
        private byte[] data;
        internal GridCell Key {
            get {
                return key;
            }
            set {
                key = value;
            }
        }
        internal byte[] Data {
            get {
                return data;
            }
            set {
                data = value;
            }
        }
        public PendingSave() {
        }
    }
}

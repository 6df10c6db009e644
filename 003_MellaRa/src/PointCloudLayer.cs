/*
 * A layer that owns one point cloud. LoadFromFiles reads the point file into a SurfaceRenderer,
 * registers a new CloudDataSet with PointCloudApi and may load source lines. SaveToFiles copies
 * the point file and writes those lines under a new header. Each hit test flushes the renderer and
 * then restores PointCloudApi's active file id. Drawing and point queries are passed on to a
 * PointDrawer. The layer joins SnapshotRegistry when constructed and leaves it on Close.
 */
using MellaRa.Properties;
using MsfBlendCommon;
using MsfCommon;
using CyraVio;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

[LayerType("RcrPointCloud", ":Points|ja:座標点")]
internal partial class PointCloudLayer : EditLayerBase, ILayerIcon
{
    /// <summary>
    /// The renderer is null until a point file loads and becomes null again after Close. Every
    /// method that uses it, except CloudSettings, tests it for null first.
    /// </summary>
    private SurfaceRenderer renderer;
    /// <summary>
    /// A null list means the layer has no source lines, and SaveToFiles then writes no lines file.
    /// </summary>
    private List<string> sourceLines;
    private CloudDataSet cloudData;
    /// <summary>
    /// Holds the path of the loaded point file, which SaveToFiles uses as the copy source; it stays
    /// null when nothing loaded.
    /// </summary>
    private string pointFile;
    private readonly PointDrawer cloudEditor;

    public PointCloudLayer()
    {
        // Registration happens in the constructor, so each layer object is visible to
        // SnapshotRegistry until Close unregisters it.
        cloudEditor = new PointDrawer(this);
        SnapshotRegistry.Register(this);
    }

    public Image Icon => Resources.LocalizedImage02;
    internal CloudDataSet CloudData { get => cloudData; private set => cloudData = value; }
    /// <summary>
    /// Reads renderer.Bundle without a null check, so it requires a loaded renderer.
    /// </summary>
    internal RenderContext CloudSettings { get => renderer.Bundle; }
    /// <summary>
    /// Returns null when there are no lines; otherwise it gives a read-only wrapper over the live
    /// list.
    /// </summary>
    internal IReadOnlyCollection<string> SourceLines { get => sourceLines?.AsReadOnly(); }

    public override object GetViewSettingsFace() => SnapshotRegistry.SyncRoot;

    public override void OnActive()
    {
        base.OnActive();
        RefreshCloud();
    }

    /// <summary>
    /// The layer leaves the registry; renderer and source lines are dropped together; a second
    /// Close returns early because the renderer is already null.
    /// </summary>
    public override void Close()
    {
        base.Close();
        // Unregistering comes before the renderer check, so a layer that never loaded a file still
        // leaves the registry.
        SnapshotRegistry.Unregister(this);
        if (this.renderer == null)
            return;
        this.renderer.Release();
        this.renderer = null;
        sourceLines = null;
    }

    public override void LoadFromFiles(string dataFolder, string filePathHeader)
    {
        base.LoadFromFiles(dataFolder, filePathHeader);
        string path = filePathHeader + LookupKeys.GetString(30531);
        // Without a point file the layer stays empty: renderer, cloud data and pointFile remain
        // unset.
        if (!File.Exists(path))
            return;

        this.renderer = new SurfaceRenderer();
        // If the load fails, FileLoadException is thrown; pointFile and the cloud data are
        // assigned only after a successful load.
        if(!this.renderer.LoadPoints(path, SnapshotRegistry.PointSettings))
            throw new FileLoadException();
        this.pointFile = path;

        this.CloudData = new CloudDataSet();
        PointCloudApi.AddCloudData(this.CloudData);

        // Source lines are read from disk only for the layer whose name equals the looked-up key.
        if (this.Name == LookupKeys.GetString(19752))
        {
            this.LoadOriginalLines(filePathHeader);
        }
    }
    /// <summary>
    /// Writes the point file the layer loaded, and its source lines, under the new header, so
    /// the project opens the same from another folder.
    /// </summary>
    public override void SaveToFiles(string dataFolder, string filePathHeader, string option)
    {
        base.SaveToFiles(dataFolder, filePathHeader, option);
        string path = filePathHeader + LookupKeys.GetString(30531);
        // Comparing full paths avoids copying the file onto itself when saving to the header it
        // was loaded from. Otherwise the target is overwritten.
        if (this.pointFile != null && Path.GetFullPath(this.pointFile) != Path.GetFullPath(path))
            File.Copy(this.pointFile, path, true);
        if (this.SourceLines != null)
            this.SaveOriginalLines(filePathHeader);
    }
    /// <summary>
    /// Saves the active file id, flushes the renderer and hit-tests, then restores the id so
    /// callers see the same active file. The result is null when no renderer is loaded.
    /// </summary>
    public override MXYZ? CheckUpPointZ(in MXY point)
    {
        MXYZ? ret = base.CheckUpPointZ(in point);
        int state1 = PointCloudApi.ActiveFileId;
        RefreshCloud();
        MXYZ? retPoint = this.renderer != null ? this.renderer.HitTestPosition(in point) : null;
        PointCloudApi.SelectMpcdFile(state1);
        return retPoint;
    }
    /// <summary>
    /// Uses the same save, flush, test and restore order as CheckUpPointZ, but hit-tests the mouse
    /// location shifted by offset.
    /// </summary>
    public override MXYZ? GetClickPoint(CameraBase view, Point mouseLocation, in MXYZ offset)
    {
        MXYZ? ret = base.GetClickPoint(view, mouseLocation, offset);
        int state1 = PointCloudApi.ActiveFileId;

        RefreshCloud();
        MXYZ? retPoint = this.renderer != null ? this.renderer.HitTestPoint(mouseLocation, in offset) : null;

        PointCloudApi.SelectMpcdFile(state1);
        return retPoint;
    }
    /// <summary>
    /// Runs exactly the same renderer call as GetClickPoint, so the click point and the closest
    /// point come out identical.
    /// </summary>
    public override MXYZ? GetClosestPoint(CameraBase view, Point mouseLocation, in MXYZ offset)
    {
        MXYZ? ret = base.GetClosestPoint(view, mouseLocation, offset);
        int state1 = PointCloudApi.ActiveFileId;

        RefreshCloud();
        MXYZ? retPoint = this.renderer != null ? this.renderer.HitTestPoint(mouseLocation, in offset) : null;

        PointCloudApi.SelectMpcdFile(state1);
        return retPoint;
    }

    internal void ApplyPointValue(CloudControl control, int newDegree, PointSample mapForm,
         double laserSpotDiameterPx)
    {
        this.cloudEditor.ApplyPointValue(control, newDegree, mapForm, laserSpotDiameterPx);
    }
    /// <summary>
    /// ShiftPoint and ShiftPointFlagged differ only in the last flag they pass to DrawPoints.
    /// </summary>
    internal void ShiftPoint(int maximumCount, in MXYZ basePoint, DisplaySettings view)
    {
        this.cloudEditor.DrawPoints(maximumCount, in basePoint, view, false);
    }
    internal void ShiftPointFlagged(int maximumCount, in MXYZ point, DisplaySettings view)
    {
        this.cloudEditor.DrawPoints(maximumCount, in point, view, true);
    }
    public void ApplyCloudSetting(DisplaySettings type, Stage areaPoints)
    {
        this.cloudEditor.ConfigureState(type, areaPoints);
    }
    internal void ResetCloud()
    {
        this.cloudEditor.FlushDrawing();
    }
    internal List<MXY> GetCloudPoints(int resxyMax, double unitMaxPerPixel)
    {
        return this.cloudEditor.GetPoints(resxyMax, unitMaxPerPixel);
    }
    /// <summary>
    /// Both calls do nothing when no renderer is loaded.
    /// </summary>
    internal void RefreshCloud() => this.renderer?.Flush();
    internal void ApplyCloudOptions() => this.renderer?.Refresh(SnapshotRegistry.PointSettings);
    internal void SetSourceLines(string[] lines)
    {
        // Replaces any existing list with a copy of the given array, so later changes to the array
        // do not reach the layer.
        sourceLines = new List<string>();
        foreach (string line in lines)
            sourceLines.Add(line);
    }
    private void LoadOriginalLines(string filePathHeader)
    {
        string filepath = filePathHeader + LookupKeys.GetString(30537);
        if (!File.Exists(filepath))
            return;
        sourceLines = new List<string>();
        using (StringReader sr = new StringReader(File.ReadAllText(filepath)))
        {
            // Reads until Peek reports the end. Whitespace-only lines are skipped, so "a\n\n b"
            // gives ["a", " b"].
            while (sr.Peek() >= 0)
            {
                string lineStr = sr.ReadLine();
                if (!string.IsNullOrWhiteSpace(lineStr))
                    sourceLines.Add(lineStr);
            }
        }
    }
    private void SaveOriginalLines(string filePathHeader)
    {
        // Each line is written with a line ending. Blank lines were already dropped on load, so
        // saving and reloading keeps only non-blank lines.
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        foreach (string line in this.SourceLines)
            sb.AppendLine(line);
        File.WriteAllText(filePathHeader + LookupKeys.GetString(30537), sb.ToString());
    }
}

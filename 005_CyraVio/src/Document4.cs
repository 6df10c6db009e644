/*
 * Holds a drawing as three lists: line styles, layers of shapes, and top-level placements. Node 0
 * is read back as the root PlacementView. Loading and saving pick a reader or writer from the file
 * extension or use the binary stream format, and a missing file gives an empty document rather
 * than an exception. Removing a style or a layer first scans every layer's shapes and refuses if
 * the item is still referenced. Bounds come from a recursive walk that composes each placement's
 * transform on a shared matrix and restores it afterwards.
 */
using CyraVio;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;

public class Document4
{
    /// <summary>
    /// Top-level placements. Both bounds and drawing start from this list.
    /// </summary>
    private readonly List<Placement> nodes = new List<Placement>();
    private readonly List<ShapeCollection> layers = new List<ShapeCollection>();
    private readonly List<LineStyle2> styles = new List<LineStyle2>();
    private string name = string.Empty;
    private string title = string.Empty;
    private Point2D origin;
    private object tag;
    public Document4()
    {
    }
    public Document4(bool initialize)
    {
        if (initialize)
        {
            this.InitializeDefault();
        }
    }
    public string Name
    {
        get
        {
            return this.name;
        }
        set
        {
            this.name = value;
        }
    }
    public string Title
    {
        get
        {
            return this.title;
        }
        set
        {
            this.title = value;
        }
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
    public object Tag
    {
        get
        {
            return this.tag;
        }
        set
        {
            this.tag = value;
        }
    }
    public ReadOnlyCollection<LineStyle2> Styles
    {
        get
        {
            // AsReadOnly wraps the live list instead of copying it, so the view shows later
            // changes. Edits must go through the Add, Insert and Remove methods.
            return this.styles.AsReadOnly();
        }
    }
    public ReadOnlyCollection<ShapeCollection> Layers
    {
        get
        {
            return this.layers.AsReadOnly();
        }
    }
    public ReadOnlyCollection<Placement> Nodes
    {
        get
        {
            return this.nodes.AsReadOnly();
        }
    }
    public PlacementView RootNode
    {
        get
        {
            // An empty nodes list makes the indexer throw. A first node that is not a
            // PlacementView gives null.
            return this.nodes[0] as PlacementView;
        }
    }
    public static Document4 LoadBinary(string path, ProgressReporter progress)
    {
        if (!File.Exists(path))
        {
            // A missing file gives a bare document with no default style, layer or node.
            return new Document4();
        }
        object result;
        using (Stream stream = File.OpenRead(path))
        {
            using (BinaryReader binaryReader = new BinaryReader(stream, Encoding.UTF8, true))
            {
                result = MapDeserializer.ReadDocument(binaryReader, progress);
            }
        }
        // The stream is opened with leaveOpen, but the outer using still closes the stream. The
        // 'as' cast returns null if the deserializer produced something other than a Document4.
        return result as Document4;
    }
    public static Document4 LoadFromFile(string path, ScaledReprojector reprojector, ProgressReporter progress)
    {
        if (!File.Exists(path))
        {
            return new Document4();
        }
        string text = Path.GetExtension(path);
        if (text != null)
        {
            // Upper-casing makes the match case-insensitive; for example, "plan.dxf" becomes
            // ".DXF" and goes to MapImporter. A path with no extension, or any other extension,
            // falls through to an empty document. The reprojector is used only for .MAP files.
            string text2 = text.ToUpperInvariant();
            if (text2 == ".DXF" || text2 == ".DWG")
            {
                return MapImporter.Load(path);
            }
            if (text2 == ".MAP")
            {
                return SceneReader.Load(path, reprojector);
            }
        }
        return new Document4();
    }
    public void InitializeDefault()
    {
        // Order matters here: the layer must exist before the view reads layers[0]. If the
        // document already has layers, the view wraps the existing first layer, not the one just
        // added.
        this.AddStyle(new LineStyle2("자동 설정"));
        this.AddLayer(new ShapeCollection());
        this.AddNode(new PlacementView(this.layers[0]));
    }
    /// <summary>
    /// Unlike RemoveStyle and RemoveLayer, this runs no in-use checks.
    /// </summary>
    public void ClearAll()
    {
        this.styles.Clear();
        this.layers.Clear();
        this.nodes.Clear();
    }
    public Document4 Clone()
    {
        return EntityCopier.CopyGroup(this);
    }
    public Document4 CloneTransformed(Matrix4 matrix, double h, double i)
    {
        return EntityCopier.CopyGroupTransformed(this, matrix, h, i);
    }
    public Style GetFirstStyleReference()
    {
        if (this.styles.Count == 0)
        {
            throw new ArgumentException("실행할 수 없습니다. 기본 레이어가 없습니다.");
        }
        // Each call wraps the first style in a new Style object.
        return new Style(this.styles[0]);
    }
    public int AddStyle(LineStyle2 style)
    {
        // The count taken before the add is the index the new style lands at, so the first style
        // added returns 0. AddLayer and AddNode work the same way.
        int count = this.styles.Count;
        this.styles.Add(style);
        return count;
    }
    public void InsertStyle(int index, LineStyle2 style)
    {
        this.styles.Insert(index, style);
    }
    public void RemoveStyleAt(int index)
    {
        // Going through RemoveStyle keeps the in-use check. An index out of range throws from the
        // indexer before that check runs.
        this.RemoveStyle(this.styles[index]);
    }
    public void ClearStyles()
    {
        this.styles.Clear();
    }
    public void RemoveStyle(LineStyle2 style)
    {
        if (this.IsStyleInUse(style))
        {
            throw new ArgumentException(@"선택된 레이어 스타일은 아이템에서 사용중입니다.
이 스타일을 제거하려면 생성된 해당 아이템을 모두 지워주십시오.");
        }
        // If the style is not in the list, nothing is removed and no error is raised.
        this.styles.Remove(style);
    }
    /// <summary>
    /// Looks at the shapes held directly in each layer and compares each GeometryEntry's Key.Layer
    /// with the style, returning on the first match. A style that is found nowhere returns false.
    /// </summary>
    public bool IsStyleInUse(LineStyle2 style)
    {
        bool result;
        foreach (ShapeCollection current in this.layers)
        {
            foreach (Entity current2 in current.Shapes)
            {
                if (current2 is GeometryEntry)
                {
                    if ((current2 as GeometryEntry).Key.Layer == style)
                    {
                        result = true;
                        return result;
                    }
                }
            }
        }
        result = false;
        return result;
    }
    /// <summary>
    /// For example, swapping 0 and 2 in [A,B,C] gives [C,B,A]. Equal indices throw before the swap,
    /// and out-of-range indices throw from the indexer.
    /// </summary>
    public void SwapStyles(int first, int second)
    {
        if (first == second)
        {
            throw new ArgumentException("선택된 아이템이 없습니다.");
        }
        LineStyle2 value = this.styles[first];
        this.styles[first] = this.styles[second];
        this.styles[second] = value;
    }
    public int AddLayer(ShapeCollection layer)
    {
        int count = this.layers.Count;
        this.layers.Add(layer);
        return count;
    }
    public void InsertLayer(int index, ShapeCollection layer)
    {
        this.layers.Insert(index, layer);
    }
    public void RemoveLayerAt(int index)
    {
        // A layer that a Placement inside some layer uses as its Owner cannot be removed.
        if (this.IsLayerReferenced(this.layers[index]))
        {
            throw new ArgumentException("해당 아이템을 지울 수 없습니다.");
        }
        this.layers.RemoveAt(index);
    }
    public void RemoveLayer(ShapeCollection layer)
    {
        if (this.IsLayerReferenced(layer))
        {
            throw new ArgumentException("해당 아이템을 지울 수 없습니다.");
        }
        this.layers.Remove(layer);
    }
    public int AddNode(Placement node)
    {
        int count = this.nodes.Count;
        this.nodes.Add(node);
        return count;
    }
    public void InsertNode(int index, Placement node)
    {
        this.nodes.Insert(index, node);
    }
    public void RemoveNodeAt(int index)
    {
        this.RemoveNode(this.nodes[index]);
    }
    /// <summary>
    /// No reference check is made. Removing the first node changes what RootNode returns.
    /// </summary>
    public void RemoveNode(Placement node)
    {
        this.nodes.Remove(node);
    }
    public void ExtendBounds(Bounds3D bounds)
    {
        // Starts the walk from a freshly constructed Matrix4.
        this.ExtendBoundsWithMatrix(bounds, new Matrix4());
    }
    /// <summary>
    /// Bounds are only widened, never reset, so the caller supplies and prepares them.
    /// </summary>
    public void ExtendBoundsWithMatrix(Bounds3D bounds, Matrix4 matrix)
    {
        foreach (Placement current in this.Nodes)
        {
            this.ExtendBoundsForPlacement(current, bounds, matrix);
        }
    }
    public void SaveBinary(string path, ProgressReporter progress)
    {
        // File.Create truncates a file that already exists.
        using (Stream stream = File.Create(path))
        {
            using (BinaryWriter binaryWriter = new BinaryWriter(stream, Encoding.UTF8, true))
            {
                BinaryDocumentWriter.WriteDocument(binaryWriter, this, progress);
            }
        }
    }
    public void Save(string path, ProgressReporter progress)
    {
        string text = Path.GetExtension(path);
        if (text != null)
        {
            string text2 = text.ToUpperInvariant();
            // DXF and DWG go to CadExporter. Every other extension, including none, is written by
            // DrawingWriter.
            if (text2 == ".DXF" || text2 == ".DWG")
            {
                CadExporter.Export(path, this);
                return;
            }
        }
        using (Stream stream = File.Create(path))
        {
            DrawingWriter.Save(stream, true, this);
        }
    }
    public void AppendBinary(string path)
    {
        // The file must already exist.
        if (!File.Exists(path))
        {
            throw new ArgumentException("지우려는 파일이 존재하지 않습니다.");
        }
        // FileMode.Open neither creates nor truncates the file, and it starts at offset 0, so the
        // header overwrites the file's first bytes and anything beyond it is left in place.
        using (Stream stream = File.Open(path, FileMode.Open))
        {
            using (BinaryWriter binaryWriter = new BinaryWriter(stream, Encoding.UTF8, true))
            {
                BinaryDocumentWriter.WriteDocumentHeader(binaryWriter, this);
            }
        }
    }
    public override string ToString()
    {
        return Formatter.Format(this);
    }
    private void ExtendBoundsForPlacement(Placement placement, Bounds3D bounds, Matrix4 matrix)
    {
        // The incoming matrix is copied before SetTransform changes it. Copying it back at the end
        // means siblings start again from the parent transform; without that, each sibling would
        // inherit the transform of the one before.
        Matrix4 saved = new Matrix4();
        saved.CopyFrom(matrix);
        placement.SetTransform(matrix, saved);
        foreach (Entity current in placement.Owner.Shapes)
        {
            GeometryEntry entry = current as GeometryEntry;
            if (entry != null)
            {
                entry.Value.CheckMinMax(bounds, matrix);
            }
            else
            {
                Placement child = current as Placement;
                if (child != null)
                {
                    // The recursion composes each nested placement's transform onto the same
                    // matrix object.
                    this.ExtendBoundsForPlacement(child, bounds, matrix);
                }
            }
        }
        matrix.CopyFrom(saved);
    }
    /// <summary>
    /// Checks only Placements stored inside layers. Entries in the top-level nodes list are not
    /// part of this scan.
    /// </summary>
    private bool IsLayerReferenced(ShapeCollection layer)
    {
        bool result;
        foreach (ShapeCollection current in this.layers)
        {
            foreach (Entity current2 in current.Shapes)
            {
                if (current2 is Placement)
                {
                    if ((current2 as Placement).Owner == layer)
                    {
                        result = true;
                        return result;
                    }
                }
            }
        }
        result = false;
        return result;
    }
}

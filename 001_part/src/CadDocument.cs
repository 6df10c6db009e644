using System.Collections.Generic;
using System.Drawing;
using System.Linq;

/// <summary>
/// The drawing a CAD layer holds: a Document4 read from and written to a .cab file (MapDeserializer,
/// BinaryDocumentWriter). Its layers are the drawing's line styles (LayerParams); which entities each
/// layer holds is filled in by DocumentIndex.
/// </summary>
internal class CadDocument
{
    internal CadDocument(Document4 drawing)
    {
        Drawing = drawing;
        Layers = drawing.Styles.Select(style => new LayerParams(style)).ToList();
    }

    internal Document4 Drawing { get; }

    internal List<LayerParams> Layers { get; }

    // A layer carries its own export and view settings and its data, so the three lists are one.
    internal List<LayerParams> LayerExportList => Layers;

    internal List<LayerParams> LayerViewList => Layers;

    internal List<LayerParams> LayerDataList => Layers;

    internal static CadDocument LoadFromFile(string path, ProgressReporter progress)
    {
        return new CadDocument(Document4.LoadBinary(path, progress));
    }

    internal void SaveToFile(string path)
    {
        SaveToFile(path, null);
    }

    internal void SaveToFile(string path, ProgressReporter progress)
    {
        Drawing.SaveBinary(path, progress);
    }

    /// <summary>Every entity of the drawing with the index of its collection.</summary>
    internal IEnumerable<(int Collection, GeometryEntry Entry)> Entries()
    {
        for (int i = 0; i < Drawing.Layers.Count; i++)
        {
            foreach (GeometryEntry entry in Drawing.Layers[i].Shapes.OfType<GeometryEntry>())
            {
                yield return (i, entry);
            }
        }
    }

    /// <summary>The index of the layer (line style) an entity is drawn on, or -1.</summary>
    internal int LayerOf(GeometryEntry entry)
    {
        return Layers.FindIndex(layer => layer.Style == entry.Key?.Layer);
    }

    /// <summary>Layer i with only its entities that touch the area (all of them without an area).</summary>
    internal LayerParams GetViewDataLayer(int index, out int leftOut, IList<MXYZ> area)
    {
        LayerParams layer = new LayerParams(Layers[index].Style);
        layer.Data.AddRange(Layers[index].Data.Where(data => area == null || data.Points.Any(p => PlanarGeometry.IsPointInPolygonXY(area, p.X, p.Y))));
        leftOut = Layers[index].Data.Count - layer.Data.Count;
        return layer;
    }

    /// <summary>Whether the view shows the layer's sublayer of that kind at that level.</summary>
    internal bool IsLayerView(LayerParams view, ENUM_RAYTYPE rayType, int level)
    {
        return view.IsVisible && (rayType == ENUM_RAYTYPE.ALL || view.Sublayer == (int)rayType) && level <= view.SaveLevel;
    }

    /// <summary>Draws the entities of the visible layers into the content.</summary>
    internal void ForceDraw(CadDrawContent content)
    {
        foreach ((int _, GeometryEntry entry) in Entries())
        {
            int layer = LayerOf(entry);
            if (layer < 0 || Layers[layer].IsVisible)
            {
                content.Add(CadEntity.PointsOf(entry.Value), entry.Key.Color);
            }
        }
    }
}

/// <summary>A layer of a CAD drawing (one line style): its view and export settings and its entities.</summary>
public class LayerParams
{
    internal LayerParams(LineStyle2 style)
    {
        Style = style;
    }

    internal LineStyle2 Style { get; }

    internal string Name => Style.Name;

    internal bool IsVisible
    {
        get { return Style.Visible; }
        set { Style.Visible = value; }
    }

    internal bool IsExportLayer { get; set; } = true;

    internal int Sublayer { get; set; }

    internal int SaveLevel { get; set; }

    internal List<CADData> Data { get; } = new List<CADData>();

    /// <summary>A copy of this layer's data under the view's layer settings.</summary>
    internal LayerParams ToLayer(LayerParams view)
    {
        LayerParams layer = new LayerParams(view.Style) { IsExportLayer = view.IsExportLayer, Sublayer = view.Sublayer, SaveLevel = view.SaveLevel };
        layer.Data.AddRange(Data);
        return layer;
    }
}

/// <summary>What a ray or an export takes of a layer: all of it, or one sublayer.</summary>
internal enum ENUM_RAYTYPE
{
    ALL = -1,
    LINE = 0,
    FACE = 1,
}

/// <summary>The entities of a CadDocument sorted into its layers; Apply sorts them again after an edit.</summary>
internal class DocumentIndex
{
    private CadDocument document;

    internal void LoadFromCADGridData(CadDocument document)
    {
        this.document = document;
        Apply();
    }

    internal void Apply()
    {
        foreach (LayerParams layer in document.Layers)
        {
            layer.Data.Clear();
        }
        foreach ((int collection, GeometryEntry entry) in document.Entries())
        {
            int layer = document.LayerOf(entry);
            if (layer >= 0)
            {
                document.Layers[layer].Data.Add(new CADData(layer, collection, entry));
            }
        }
    }
}

/// <summary>One entity of a CAD layer as the commands and the pick tasks hand it on.</summary>
internal class CADData
{
    internal CADData(int layer, int collection, GeometryEntry entry)
    {
        Layer = layer;
        Collection = collection;
        Holder = new EntityHolder(entry);
    }

    internal int Layer { get; }

    internal int Collection { get; }

    internal EntityHolder Holder { get; }

    internal IReadOnlyList<MXYZ> Points => CadEntity.PointsOf(Holder.Entry.Value);
}

/// <summary>The drawing entry behind a CADData: the style it refers to and its entity.</summary>
internal class EntityHolder
{
    internal EntityHolder(GeometryEntry entry)
    {
        Entry = entry;
    }

    internal GeometryEntry Entry { get; }

    internal EntityReference Reference
    {
        get { return new EntityReference(Entry.Key); }
        set { Entry.Key = value.Style; }
    }

    internal CadEntity Entity => new ColoredEntity(Entry);
}

/// <summary>The style an entity is drawn with (its layer, colour and line type).</summary>
internal class EntityReference
{
    internal EntityReference(Style style)
    {
        Style = style;
    }

    internal Style Style { get; }
}

/// <summary>The geometry of a drawing entry.</summary>
internal class CadEntity
{
    internal CadEntity(GeometryEntry entry)
    {
        Entry = entry;
    }

    internal GeometryEntry Entry { get; }

    /// <summary>The points a geometry is drawn through, in order (a closed shape repeats its first).</summary>
    internal static IReadOnlyList<MXYZ> PointsOf(Geometry geometry)
    {
        switch (geometry)
        {
            case LineShape line:
                return new[] { line.Start, line.End };
            case Polyline polyline when polyline.IsClosed && polyline.Points.Count > 0:
                return polyline.Points.Concat(new[] { polyline.Points[0] }).ToList();
            case PointList list:
                return list.Points;
            case Triangle2 triangle:
                return new[] { triangle.VertexA, triangle.VertexB, triangle.VertexC, triangle.VertexA };
            case Arc arc:
                return Sweep(arc.Center, arc.Radius, arc.Radius, 0, arc.StartAngle.Degree, arc.EndAngle.Degree);
            case Arc2 arc:
                return Sweep(arc.Center, arc.RadiusX, arc.RadiusY, arc.Rotation.Radian, arc.StartAngle.Degree, arc.EndAngle.Degree);
            case PointMarker marker:
                return new[] { marker.Center };
            case TextShape text:
                return new[] { text.Position };
            default:
                return new MXYZ[0];
        }
    }

    /// <summary>An (elliptic) arc counter-clockwise from start to end, in 32 steps.</summary>
    private static IReadOnlyList<MXYZ> Sweep(MXYZ center, double radiusX, double radiusY, double rotation, double start, double end)
    {
        double span = end > start ? end - start : end - start + 360;
        return Enumerable.Range(0, 33).Select(i =>
        {
            double t = (start + span * i / 32) * System.Math.PI / 180;
            double x = radiusX * System.Math.Cos(t), y = radiusY * System.Math.Sin(t);
            return new MXYZ(center.X + x * System.Math.Cos(rotation) - y * System.Math.Sin(rotation), center.Y + x * System.Math.Sin(rotation) + y * System.Math.Cos(rotation), center.Z);
        }).ToList();
    }
}

/// <summary>An entity drawn in the colour of its own style.</summary>
internal class ColoredEntity : CadEntity
{
    internal ColoredEntity(GeometryEntry entry)
        : base(entry)
    {
    }

    internal Color Color
    {
        get { return Entry.Key.Color; }
        set { Entry.Key.Color = value; }
    }
}

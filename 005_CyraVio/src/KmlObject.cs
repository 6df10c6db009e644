using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// One element of a placemark (KML) file as DocumentLoader builds it: text content, and children
/// it does not hold in a member are handed to OnParentChanged.
/// </summary>
internal abstract class KmlObject
{
    private readonly StringBuilder text = new StringBuilder();

    internal string Text => text.ToString();

    internal virtual void AppendText(string value)
    {
        text.Append(value);
    }

    internal virtual void OnParentChanged(KmlObject child)
    {
    }
}

/// <summary>An element of no known type.</summary>
internal sealed class PlainObject : KmlObject
{
}

/// <summary>Makes the node for a known element name, or null.</summary>
internal static class NodeFactory
{
    private static readonly Dictionary<string, Func<KmlObject>> Nodes = new Dictionary<string, Func<KmlObject>>(StringComparer.Ordinal)
    {
        { "kml", () => new KmlRoot() },
        { "Document", () => new Container() },
        { "Folder", () => new Container() },
        { "Placemark", () => new EntityNode() },
        { "Point", () => new LayerItem() },
        { "LineString", () => new LineString() },
        { "Polygon", () => new BlockItem() },
        { "outerBoundaryIs", () => new OuterBoundary() },
        { "LinearRing", () => new LinearRing() },
        { "coordinates", () => new CoordinateCollection() },
    };

    internal static KmlObject Create(QualifiedName name)
    {
        Func<KmlObject> create;
        return Nodes.TryGetValue(name.LocalName, out create) ? create() : null;
    }
}

internal sealed class KmlRoot : KmlObject
{
    public Feature RootFeature { get; set; }
}

internal abstract class Feature : KmlObject
{
    public string Name { get; set; }
}

/// <summary>A document or folder: its features in document order.</summary>
internal sealed class Container : Feature
{
    private readonly List<Feature> features = new List<Feature>();

    internal IEnumerable<Feature> FeatureView => features;

    internal override void OnParentChanged(KmlObject child)
    {
        if (child is Feature feature)
        {
            features.Add(feature);
        }
    }
}

/// <summary>A placemark.</summary>
internal sealed class EntityNode : Feature
{
    public Geometry2 Geometry { get; set; }
}

internal abstract class Geometry2 : KmlObject
{
}

/// <summary>A point; each of its coordinates is one point.</summary>
internal sealed class LayerItem : Geometry2
{
    public CoordinateCollection Coordinates { get; set; }
}

internal sealed class LineString : Geometry2
{
    public CoordinateCollection Coordinates { get; set; }
}

internal sealed class LinearRing : Geometry2
{
    public CoordinateCollection Coordinates { get; set; }
}

/// <summary>A polygon; only its outer boundary is kept.</summary>
internal sealed class BlockItem : Geometry2
{
    public OuterBoundary OuterBoundary { get; set; }
}

internal sealed class OuterBoundary : KmlObject
{
    public LinearRing LinearRing { get; set; }
}

internal struct Coordinate
{
    internal double Longitude;
    internal double Latitude;
    internal double Altitude;
}

/// <summary>
/// The tuples "longitude,latitude[,altitude]" of a coordinates element, separated by white space;
/// read from the element's whole text, which may come in several pieces.
/// </summary>
internal sealed class CoordinateCollection : KmlObject, IEnumerable<Coordinate>
{
    public IEnumerator<Coordinate> GetEnumerator()
    {
        foreach (string tuple in Text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
        {
            string[] parts = tuple.Split(',');
            Coordinate coordinate = new Coordinate();
            coordinate.Longitude = double.Parse(parts[0], CultureInfo.InvariantCulture);
            coordinate.Latitude = double.Parse(parts[1], CultureInfo.InvariantCulture);
            if (parts.Length > 2)
            {
                coordinate.Altitude = double.Parse(parts[2], CultureInfo.InvariantCulture);
            }
            yield return coordinate;
        }
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
}

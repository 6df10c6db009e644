using CyraVio;

internal partial class CadExporter
{
    /// <summary>
    /// A point list as a polyline record after its transformed X and Y arrays; a closed one repeats
    /// its first point at the end. An empty list writes nothing.
    /// </summary>
    private unsafe void WritePolyline(PointList points, Style style, bool closed)
    {
        int count = points.Points.Count;
        if (count == 0)
        {
            return;
        }

        int total = closed ? count + 1 : count;
        double[] x = new double[total];
        double[] y = new double[total];
        for (int i = 0; i < total; i++)
        {
            Point3D point = transform.TransformPoint3D(points.Points[i % count]);
            x[i] = point.X;
            y[i] = point.Y;
        }

        TextStyle record = default(TextStyle);
        record.Index = style.Layer.GroupIndex;
        record.Color = GetColorIndex(style);
        record.Type = GetLineType(style);
        record.FontIndex = GetLineWeight(style);
        record.FontSize = total;
        writer.AddPolyline(&record, x, y);
    }
}

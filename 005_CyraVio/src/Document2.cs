/*
 * Holds a header object and an ordered list of mesh points, and hands loading, saving, grid
 * building and point classification to helper classes. LoadFile and SaveToFile wrap a file stream
 * in a UTF-8 binary reader or writer and pass it, with this document and a progress reporter, to
 * MeshFile. SaveByExtension chooses between two PointFileIO writers. The point list object is
 * created once and only cleared, so references to Elements stay valid, while the constructor and
 * Reset each install a fresh ViewState.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CyraVio;

// Класс контуров
public class Document2
{
    // Заголовок контура
    private ViewState view;

    // Точки контура
    private readonly List<MeshPoint> elements;

    public Document2()
    {
        View = new ViewState();
        elements = new List<MeshPoint>();
    }

    // Заголовок контура
    public ViewState View
    {
        get
        {
            return view;
        }
        set
        {
            view = value;
        }
    }

    // Точки контура
    public List<MeshPoint> Elements
    {
        get
        {
            return elements;
        }
    }

    // Загрузить контура из файла
    public static Document2 LoadFile(string path, ProgressReporter doWork)
    {
        // A missing file is not an error: the caller gets an empty document, the same as a newly
        // constructed one.
        if (!File.Exists(path))
        {
            return new Document2();
        }
        using (Stream stream = File.OpenRead(path))
        {
            var document = new Document2();
            // leaveOpen is true, so disposing the reader leaves closing the stream to the outer
            // using block, after MeshFile has filled the document.
            using (BinaryReader reader = new BinaryReader(stream, System.Text.Encoding.UTF8, true))
            {
                MeshFile.ReadMesh(reader, document, doWork);
            }
            return document;
        }
    }

    // Преобразует объект в строку
    public override string ToString()
    {
        return Formatter.Format(this);
    }

    /// <summary>
    /// Записывает в файл контура
    /// </summary>
    /// <param name="path">Путь к файлу</param>
    public void SaveByExtension(string path, ProgressReporter doWork)
    {
        string extension = Path.GetExtension(path);
        // Path.GetExtension returns null only for a null path. Upper-casing makes the comparison
        // case-insensitive, and any other extension, including none, falls through to the text
        // export.
        if (extension != null)
        {
            extension = extension.ToUpperInvariant();
        }
        if (extension == StringTable.jau(21859))
        {
            PointFileIO.SavePointFile(path, this, doWork);
            return;
        }
        PointFileIO.ExportPointsAsText(path, this, doWork);
    }

    /// <summary>
    /// Упорядочивает идентификаторы точек
    /// </summary>
    public void AssignIndices()
    {
        // Afterwards each point's Index equals its list position, 0 to Count-1; e.g. after
        // removing the middle one of three points, the remaining two get 0 and 1.
        for (var i = 0; i < Elements.Count; i++)
        {
            MeshPoint point = Elements[i];
            point.Index = i;
        }
    }

    /// <summary>
    /// Уточняет границы области контуров
    /// </summary>
    public void ApplyTransform(Bounds3D box)
    {
        Elements.ForEach(point =>
        {
            // The position is copied to a local because C# cannot pass a property by ref. An empty
            // list leaves the box untouched by this method.
            Point3D position = point.Position;
            box.IncludePoint(ref position);
        });
    }

    /// <summary>
    /// Очищает все контура
    /// </summary>
    public void Reset()
    {
        View = new ViewState();
        Elements.Clear();
    }

    public void Populate(IList<Point3D> contourPoints, Point2D mappingPoint, MAngle angle, double x, double y)
    {
        GridBuilder.BuildGrid(this, contourPoints, mappingPoint, angle, x, y);
    }

    public void Refresh()
    {
        GridBuilder.ClassifyPoints(this);
    }

    /// <summary>
    /// Сохраняет контура в файл
    /// </summary>
    /// <param name="path">Путь к файлу</param>
    public void SaveToFile(string path, ProgressReporter doWork)
    {
        using (Stream stream = File.Create(path))
        {
            using (BinaryWriter writer = new BinaryWriter(stream, System.Text.Encoding.UTF8, true))
            {
                MeshFile.WriteMesh(writer, this, doWork);
            }
        }
    }
}

/*
 * Holds CAD table and entity records in memory by section and moves them to and from a single
 * binary file. Open reads an existing file, the Set and Add methods gather new records, Close
 * writes them, and the Read methods replay one section to a handler as pointers. Each record
 * carries a section, a type number from EntityTypes, a size and a value, and values are written
 * field by field through reflection. Reading and writing share one list, and the first Add after
 * Open drops what was read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

/// <summary>
/// Stands in for the CAD file engine behind CadExporter (writing) and MapImporter (reading): it
/// keeps the table and entity records it is handed, writes them to one file of records and reads
/// them back, calling the importer with the engine's record numbers (-3 header, -2/-1 block start
/// and end, 0..7 and 22 entities, 100+ table records, 200/201 coordinate arrays). It writes no
/// DXF or DWG, and reads only files it wrote.
/// </summary>
internal sealed unsafe class CadWriter
{
    /// <summary>
    /// The pointer is valid only during the call; it points at a copy of the record or at a pinned
    /// array.
    /// </summary>
    internal delegate void RecordHandler(int datumType, IntPtr datumPointer, int size);

    private const string Magic = "MsfBlend CAD records\0";
    private enum Section : byte { Header, Tables, Settings, Blocks, Entities }

    private sealed class Record
    {
        internal Section Section;
        internal int Type;
        internal int Size;
        internal object Value;
    }

    /// <summary>
    /// Maps each record struct to its type number; ReadValue looks it up in reverse, so each number
    /// must belong to one type.
    /// </summary>
    private static readonly Dictionary<Type, int> EntityTypes = new Dictionary<Type, int>
    {
        { typeof(BrushStyle), 0 }, { typeof(LineStyle), 1 }, { typeof(HatchStyle), 2 }, { typeof(MarkerStyle), 3 },
        { typeof(SymbolStyle), 4 }, { typeof(TextStyle), 5 }, { typeof(MTextRecord), 6 }, { typeof(PenStyle), 7 },
        { typeof(InsertRecord), 22 }, { typeof(LayerRecord), -2 }, { typeof(HeaderRecord), -3 },
        { typeof(LayerDefinition), 100 }, { typeof(StyleRecord), 101 }, { typeof(Point3I), 102 },
        { typeof(LineTypeRecord), 103 }, { typeof(Radius), 105 }, { typeof(AppIdRecord), 106 },
    };

    private readonly List<Record> records = new List<Record>();
    /// <summary>
    /// Per-table counters that number the table records.
    /// </summary>
    private readonly Dictionary<int, int> tableCounts = new Dictionary<int, int>();
    private string path;
    private bool writing;

    /// <summary>
    /// An existing file is read at once and must be one this class wrote; a new file is written on
    /// Close once records were added.
    /// </summary>
    internal bool Open(string filename)
    {
        path = filename;
        records.Clear();
        writing = false;
        if (!File.Exists(filename))
        {
            // A missing file is accepted when its folder exists; the file is created by Close.
            return !string.IsNullOrEmpty(filename) && Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(filename)));
        }
        try
        {
            using (BinaryReader reader = new BinaryReader(File.OpenRead(filename), Encoding.UTF8))
            {
                // A file without the magic prefix is rejected before any record is read.
                if (new string(reader.ReadChars(Magic.Length)) != Magic)
                {
                    return false;
                }
                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    Record record = new Record { Section = (Section)reader.ReadByte(), Type = reader.ReadInt32(), Size = reader.ReadInt32() };
                    record.Value = ReadValue(reader, record.Type, record.Size);
                    records.Add(record);
                }
            }
            return true;
        }
        catch (Exception e) when (e is EndOfStreamException || e is InvalidOperationException)
        {
            // Reached on a truncated file or an unknown type number; the partly read list is
            // dropped.
            records.Clear();
            return false;
        }
    }

    internal void Close()
    {
        // Nothing is written when records were only read, so Close after reading leaves the file
        // as it was.
        if (!writing)
        {
            return;
        }
        using (BinaryWriter writer = new BinaryWriter(File.Create(path), Encoding.UTF8))
        {
            writer.Write(Magic.ToCharArray());
            writer.Write(records.Count);
            foreach (Record record in records)
            {
                writer.Write((byte)record.Section);
                writer.Write(record.Type);
                writer.Write(record.Size);
                WriteValue(writer, record.Value);
            }
        }
        writing = false;
    }

    internal void SetHeader<T>(int kind, T* record)
    {
        // The kind is kept in the record's size field.
        Add(Section.Header, EntityTypes[typeof(T)], kind, *record);
    }

    /// <summary>
    /// Each table numbers its records from 1; user colours (table 3) follow the 16 named colours.
    /// </summary>
    internal void AddTableRecord<T>(int kind, T* record)
    {
        int count;
        // TryGetValue leaves 0 for a new kind, so numbering starts at 1: kind 1 gives 1, 2, …, and
        // kind 3 gives 17, 18, …; the number goes in the size field.
        tableCounts.TryGetValue(kind, out count);
        tableCounts[kind] = ++count;
        Add(Section.Tables, EntityTypes[typeof(T)], kind == 3 ? 16 + count : count, *record);
    }

    internal void AddEntity<T>(string name, T* record)
    {
        Add(Section.Entities, EntityTypes[typeof(T)], 0, *record);
    }

    /// <summary>A polyline: its X and Y arrays, then the record.</summary>
    internal void AddPolyline(TextStyle* record, double[] x, double[] y)
    {
        // Types 200 and 201 hold the arrays, with their lengths as sizes, and the record comes
        // after them, so a reader meets the coordinates first.
        Add(Section.Entities, 200, x.Length, x);
        Add(Section.Entities, 201, y.Length, y);
        Add(Section.Entities, 5, 0, *record);
    }

    internal void ReadHeader(RecordHandler handler) => Read(Section.Header, handler);

    internal void ReadTables(RecordHandler handler) => Read(Section.Tables, handler);

    internal void ReadSettings(RecordHandler handler) => Read(Section.Settings, handler);

    internal void ReadBlocks(RecordHandler handler) => Read(Section.Blocks, handler);

    internal void ReadEntities(RecordHandler handler) => Read(Section.Entities, handler);

    private void Add(Section section, int type, int size, object value)
    {
        // The first Add after Open or Close starts a new list and discards any records that were
        // read.
        if (!writing)
        {
            records.Clear();
            writing = true;
        }
        records.Add(new Record { Section = section, Type = type, Size = size, Value = value });
    }

    private void Read(Section section, RecordHandler handler)
    {
        // Send is generic, so it is bound to each record's type to unbox the value into a typed
        // local whose address can be passed.
        MethodInfo send = typeof(CadWriter).GetMethod(nameof(Send), BindingFlags.NonPublic | BindingFlags.Static);
        foreach (Record record in records.Where(r => r.Section == section))
        {
            if (record.Value is double[] values)
            {
                // Pinned so the array cannot move while the handler holds its address.
                fixed (double* p = values)
                {
                    handler(record.Type, (IntPtr)p, record.Size);
                }
                continue;
            }
            send.MakeGenericMethod(record.Value.GetType()).Invoke(null, new object[] { handler, record.Type, record.Value, record.Size });
        }
    }

    private static void Send<T>(RecordHandler handler, int type, object value, int size)
    {
        T local = (T)value;
        handler(type, (IntPtr)(&local), size);
    }

    private static FieldInfo[] FieldsOf(Type type)
    {
        // Writing and reading both take fields in this one order, so the field order in the file
        // is the same on both sides.
        return type.GetFields(BindingFlags.Public | BindingFlags.Instance).OrderBy(f => f.MetadataToken).ToArray();
    }

    private static void WriteValue(BinaryWriter writer, object value)
    {
        if (value is double[] values)
        {
            Array.ForEach(values, writer.Write);
            return;
        }
        foreach (FieldInfo field in FieldsOf(value.GetType()))
        {
            object v = field.GetValue(value);
            // A null string is written as empty, and any field that is neither a string nor an int
            // is written as a double.
            if (field.FieldType == typeof(string)) writer.Write((string)v ?? string.Empty);
            else if (field.FieldType == typeof(int)) writer.Write((int)v);
            else writer.Write((double)v);
        }
    }

    private static object ReadValue(BinaryReader reader, int type, int size)
    {
        // A coordinate array's length is its size; there are no fields to read.
        if (type == 200 || type == 201)
        {
            double[] values = new double[size];
            for (int i = 0; i < size; i++)
            {
                values[i] = reader.ReadDouble();
            }
            return values;
        }
        // An unknown type number makes First throw InvalidOperationException, which Open catches.
        Type recordType = EntityTypes.First(pair => pair.Value == type).Key;
        object value = Activator.CreateInstance(recordType);
        foreach (FieldInfo field in FieldsOf(recordType))
        {
            if (field.FieldType == typeof(string)) field.SetValue(value, reader.ReadString());
            else if (field.FieldType == typeof(int)) field.SetValue(value, reader.ReadInt32());
            else field.SetValue(value, reader.ReadDouble());
        }
        return value;
    }
}

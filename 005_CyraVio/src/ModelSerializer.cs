/*
 * Reads and writes a Document's labeled points as a binary stream. The stream holds a four-byte
 * version and a point count, then for each point a UTF-16 label with its character count and five
 * doubles. ReadModel checks the first four bytes. If they match a fixed ASCII tag, it rewinds the
 * stream and hands all of it to RouteBinaryFormat.
 */
using System;
using System.IO;
using System.Text;
using CyraVio;

internal static class ModelSerializer
{
    private const int HeaderLength = 4;
    private const int FormatVersion = 4;
    
    internal static Document ReadModel(BinaryReader reader)
    {
        var document = new Document();
        byte[] header = reader.ReadBytes(4);

        if (Encoding.ASCII.GetString(header) == "PAGE")
        {
            reader.BaseStream.Seek(0L, SeekOrigin.Begin);
            return RouteBinaryFormat.Read(reader);
        }

        // The same four bytes are read as the Int32 version that WriteModel writes first; any
        // value above 4 throws FileLoadException.
        if (BitConverter.ToInt32(header, 0) > 4)
        {
            throw new FileLoadException("File too Newer Version");
        }
     
        int count = reader.ReadInt32();
        for (int index = 0; index < count; index++)
        {
            int length = reader.ReadInt32();
            // Length counts UTF-16 characters, so length*2 bytes are read; zero or a negative
            // length gives an empty label.
            var label = (length <= 0) ? string.Empty : Encoding.Unicode.GetString(reader.ReadBytes(length * 2));
          
            // Only X and Y are stored for the position, so Z keeps its default after reading.
            var point = new NamedPoint
            {
                Label = label,
                X = reader.ReadDouble(),
                Y = reader.ReadDouble(),
                FirstValue = reader.ReadDouble(),
                SecondValue = reader.ReadDouble(),
                ThirdValue = reader.ReadDouble()
            };
            document.Labels.Add(point);
        }

        return document;
    }

    internal static void WriteModel(BinaryWriter writer, Document document)
    {
        writer.Write(4);
        writer.Write(document.Labels.Count);

        foreach (NamedPoint point in document.Labels)
        {
            // The character count written here matches the length*2 byte read in ReadModel; a null
            // Label throws here.
            writer.Write(point.Label.Length);
          
            writer.Write(Encoding.Unicode.GetBytes(point.Label));
            writer.Write(point.Position.X);
            writer.Write(point.Position.Y);
            writer.Write(point.FirstValue);
            writer.Write(point.SecondValue);
            writer.Write(point.ThirdValue);
        }

        // Appends three ints, a double of 20 and a byte, which ReadModel does not read back.
        writer.Write(0);
        writer.Write(0);
        writer.Write(0);
        writer.Write(20d);
        writer.Write((byte)0);
    }
}

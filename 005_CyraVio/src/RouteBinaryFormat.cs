/*
 * Serializes a Document to and from a binary stream with BinaryReader and BinaryWriter. Read
 * checks a character header and an Int32 version, then fills the document's DrawSettings and six
 * collections from count-prefixed records. Write emits the same header, a zero version and the
 * same fields in the same order. Nothing in the stream names its fields, so the two methods must
 * be changed together. A field added, removed, reordered or retyped in only one of them makes
 * every later value come from the wrong offset.
 */
using System;
using System.IO;
using CyraVio;

internal static class RouteBinaryFormat
{
	private const string FileHeader = "WELMEDEX Route File\0";
	/// <summary>
	/// Read rejects any stored version above this value, so with 0 only versions 0 and below load.
	/// </summary>
	private const int FileVersion = 0;
	internal static Document Read(System.IO.BinaryReader reader)
	{
		Document document = new Document();
		// The header is checked by reading exactly as many chars as the expected string has.
		// ReadChars decodes with the reader's encoding, so the check passes only when the writer
		// used a matching encoding. A stream that is too short returns fewer chars, which counts
		// as a mismatch.
		bool headerMismatch = new string(reader.ReadChars(StringTable.jau(21277).Length)) != StringTable.jau(21277);
		if (headerMismatch)
		{
			throw new System.IO.FileLoadException(StringTable.jau(21229));
		}
		int version = reader.ReadInt32();
		if (version > FileVersion)
		{
			throw new System.IO.FileLoadException(StringTable.jau(21198));
		}
		// Settings come first in a fixed order. Enums are stored as their Int32 values and cast
		// back without a range check, so an unknown number becomes an undefined enum value rather
		// than an error.
		DrawSettings settings = document.Settings;
		settings.Scheme = (ColorScheme)reader.ReadInt32();
		settings.Title = reader.ReadString();
		settings.Visible = reader.ReadBoolean();
		settings.ShowGrid = reader.ReadBoolean();
		settings.Layout = (LayoutOptions)reader.ReadInt32();
		settings.Mode = (BisectorMode)reader.ReadInt32();
		settings.Margin = reader.ReadDouble();
		settings.Padding = reader.ReadDouble();
		settings.Step = reader.ReadInt32();
		settings.Decimals = reader.ReadInt32();
		settings.MaxSize = reader.ReadDouble();
		settings.Inset = reader.ReadDouble();
		settings.Gap = reader.ReadDouble();
		// Each collection is stored as an Int32 count followed by that many fixed-layout records.
		// A count of zero or below skips the loop.
		int pointCount = reader.ReadInt32();
		for (int i = 0; i < pointCount; i++)
		{
			NamedPoint item = new NamedPoint
			{
				Label = reader.ReadString(),
				X = reader.ReadDouble(),
				Y = reader.ReadDouble(),
				Z = reader.ReadDouble(),
				FirstValue = reader.ReadDouble(),
				SecondValue = reader.ReadDouble(),
				ThirdValue = reader.ReadDouble()
			};
			document.Labels.Add(item);
		}
		int segmentCount = reader.ReadInt32();
		// One Point2D local is filled for Start, then End, then Center, each from an X double
		// followed by a Y double.
		Point2D point = default(Point2D);
		for (int j = 0; j < segmentCount; j++)
		{
			PathSegment segment = new PathSegment();
			segment.Kind = (SegmentKind)reader.ReadInt32();
			segment.GroupIndex = reader.ReadInt32();
			point.X = reader.ReadDouble();
			point.Y = reader.ReadDouble();
			segment.Start = point;
			point.X = reader.ReadDouble();
			point.Y = reader.ReadDouble();
			segment.End = point;
			// Angles are stored as the Degree value that Write takes from each MAngle and are
			// passed back through the MAngle constructor.
			segment.StartAngle = new MAngle(reader.ReadDouble());
			segment.EndAngle = new MAngle(reader.ReadDouble());
			segment.Weight = reader.ReadDouble();
			segment.Direction = (TurnDirection)reader.ReadInt32();
			point.X = reader.ReadDouble();
			point.Y = reader.ReadDouble();
			segment.Center = point;
			segment.Spacing = reader.ReadDouble();
			segment.Radius = reader.ReadDouble();
			segment.Step = reader.ReadDouble();
			document.Contours.Add(segment);
		}
		int channelCount = reader.ReadInt32();
		for (int k = 0; k < channelCount; k++)
		{
			ChannelInfo channel = new ChannelInfo
			{
				Name = reader.ReadString(),
				Value = reader.ReadDouble(),
				Unit = (MarkerKind)reader.ReadInt32(),
				Order = reader.ReadInt32(),
				Enabled = reader.ReadBoolean()
			};
			document.Arcs.Add(channel);
		}
		int anchorCount = reader.ReadInt32();
		for (int l = 0; l < anchorCount; l++)
		{
			LabeledValue anchor = new LabeledValue
			{
				Label = reader.ReadString(),
				Amount = reader.ReadDouble()
			};
			document.Anchors.Add(anchor);
		}
		int vertexCount = reader.ReadInt32();
		for (int m = 0; m < vertexCount; m++)
		{
			Vertex vertex = new Vertex
			{
				Name = reader.ReadString(),
				Priority = reader.ReadDouble(),
				Offset = reader.ReadDouble(),
				X = reader.ReadDouble(),
				Y = reader.ReadDouble(),
				Heading = new MAngle(reader.ReadDouble()),
				Kind = (AreaKind)reader.ReadInt32(),
				GroupIndex = reader.ReadInt32()
			};
			document.Index.Add(vertex);
		}
		// Edges are the last section; no bytes after them are read.
		int edgeCount = reader.ReadInt32();
		int n = 0;
		while (n < edgeCount)
		{
			Edge edge = new Edge
			{
				Thickness = reader.ReadDouble(),
				StartX = reader.ReadDouble(),
				StartY = reader.ReadDouble(),
				Bulge = reader.ReadDouble(),
				EndX = reader.ReadDouble(),
				EndY = reader.ReadDouble()
			};
			document.Segments.Add(edge);
			n++;
		}
		return document;
	}
	internal static void Write(System.IO.BinaryWriter writer, Document document)
	{
		// The header chars are written one at a time with no length prefix, matching the
		// fixed-length ReadChars call in Read.
		string header = StringTable.jau(21277);
		for (int i = 0; i < header.Length; i++)
		{
			char c = header[i];
			writer.Write(c);
		}
		// An Int32 zero is written as the version, which passes Read's check against FileVersion.
		writer.Write(0);
		DrawSettings settings = document.Settings;
		writer.Write((int)settings.Scheme);
		// Strings use BinaryWriter's length-prefixed form, which ReadString reads back.
		writer.Write(settings.Title);
		writer.Write(settings.Visible);
		writer.Write(settings.ShowGrid);
		writer.Write((int)settings.Layout);
		writer.Write((int)settings.Mode);
		writer.Write(settings.Margin);
		writer.Write(settings.Padding);
		writer.Write(settings.Step);
		writer.Write(settings.Decimals);
		writer.Write(settings.MaxSize);
		writer.Write(settings.Inset);
		writer.Write(settings.Gap);
		// The sections follow in the order Read expects: labels, contours, arcs, anchors, index,
		// then segments, each preceded by its Count.
		writer.Write(document.Labels.Count);
		foreach (NamedPoint current in document.Labels)
		{
			writer.Write(current.Label);
			writer.Write(current.X);
			writer.Write(current.Y);
			writer.Write(current.Z);
			writer.Write(current.FirstValue);
			writer.Write(current.SecondValue);
			writer.Write(current.ThirdValue);
		}
		writer.Write(document.Contours.Count);
		foreach (PathSegment current2 in document.Contours)
		{
			writer.Write((int)current2.Kind);
			writer.Write(current2.GroupIndex);
			writer.Write(current2.Start.X);
			writer.Write(current2.Start.Y);
			writer.Write(current2.End.X);
			writer.Write(current2.End.Y);
			writer.Write(current2.StartAngle.Degree);
			writer.Write(current2.EndAngle.Degree);
			writer.Write(current2.Weight);
			writer.Write((int)current2.Direction);
			writer.Write(current2.Center.X);
			writer.Write(current2.Center.Y);
			writer.Write(current2.Spacing);
			writer.Write(current2.Radius);
			writer.Write(current2.Step);
		}
		writer.Write(document.Arcs.Count);
		foreach (ChannelInfo current3 in document.Arcs)
		{
			writer.Write(current3.Name);
			writer.Write(current3.Value);
			writer.Write((int)current3.Unit);
			writer.Write(current3.Order);
			writer.Write(current3.Enabled);
		}
		writer.Write(document.Anchors.Count);
		foreach (LabeledValue current4 in document.Anchors)
		{
			writer.Write(current4.Label);
			writer.Write(current4.Amount);
		}
		writer.Write(document.Index.Count);
		foreach (Vertex current5 in document.Index)
		{
			writer.Write(current5.Name);
			writer.Write(current5.Priority);
			writer.Write(current5.Offset);
			writer.Write(current5.X);
			writer.Write(current5.Y);
			writer.Write(current5.Heading.Degree);
			writer.Write((int)current5.Kind);
			writer.Write(current5.GroupIndex);
		}
		writer.Write(document.Segments.Count);
		foreach (Edge current6 in document.Segments)
		{
			writer.Write(current6.Thickness);
			writer.Write(current6.StartX);
			writer.Write(current6.StartY);
			writer.Write(current6.Bulge);
			writer.Write(current6.EndX);
			writer.Write(current6.EndY);
		}
	}
}

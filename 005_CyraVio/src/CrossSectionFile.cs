/*
 * Reads and writes cross sections in a binary layout. ReadSection and WriteSection handle a single
 * section behind its own header, while ReadProject and WriteProject handle a title, an author and
 * a list of sections behind another header. All four hand each section's body to ReadSectionBody
 * or WriteSectionBody. A header is the characters of a StringTable string followed by an Int32
 * version. The writers always stamp version 4, and the readers accept any version up to 4, reading
 * only the fields that version has. Every reader must consume fields in exactly the order its
 * writer emits them, because the stream carries no field markers.
 */
using System.IO;
using System.Linq;
using CyraVio;

/// <summary>
/// 断面ファイルに関する静的メソッド郡
/// </summary>
internal static class CrossSectionFile
{
	/// <summary>
	/// 断面ファイルのバージョン判別に使う識別子
	/// </summary>
	private const string SingleSectionSignature = "WELMEDEX Cross Secion File\0";

	/// <summary>
	/// 断面ファイルのバージョン判別に使う識別子
	/// </summary>
	private const string MultiSectionSignature = "WELMEDEX Cross Secions File\0";

	/// <summary>
	/// 現在の断面ファイルのバージョン
	/// </summary>
	private const int CurrentVersion = 4;

	/// <summary>
	/// 単断面読み込み
	/// </summary>
	/// <param name="lv_readerFile">ファイルストリーム</param>
	/// <returns>断面</returns>
	internal static Shape ReadSection(BinaryReader lv_readerFile)
	{
		// ReadChars takes as many characters as the expected string has. A file that ends early or
		// starts with other text therefore gives a different string and raises FileLoadException.
		if (new string(lv_readerFile.ReadChars(StringTable.jau(22200).Length)) != StringTable.jau(22200))
		{
			throw new FileLoadException(StringTable.jau(22161));
		}
		int num = lv_readerFile.ReadInt32();
		// Only versions above 4 are rejected. ReadSectionBody tests versions only as lower bounds,
		// so 0 or a negative number is read with the oldest layout.
		if (num > 4)
		{
			throw new FileLoadException(StringTable.jau(22138));
		}
		// The version passed on decides which optional fields ReadSectionBody reads.
		return ReadSectionBody(lv_readerFile, num);
	}

	/// <summary>
	/// 複断面読み込み
	/// </summary>
	/// <param name="lv_readerFile">ファイルストリーム</param>
	/// <param name="lv_workerTrace">処理進行度通知用ワーカー</param>
	/// <returns>断面配列</returns>
	internal static Document3 ReadProject(BinaryReader lv_readerFile, ProgressReporter lv_workerTrace)
	{
		Document3 document = new Document3();
		// This is the same header check as ReadSection, made against the string at 22050 that
		// WriteProject writes.
		if (new string(lv_readerFile.ReadChars(StringTable.jau(22050).Length)) != StringTable.jau(22050))
		{
			throw new FileLoadException(StringTable.jau(22074));
		}
		int num = lv_readerFile.ReadInt32();
		if (num > 4)
		{
			throw new FileLoadException(StringTable.jau(18914));
		}
		// Title and Author come before the page count, in the order WriteProject writes them.
		document.Title = lv_readerFile.ReadString();
		document.Author = lv_readerFile.ReadString();
		// A count of zero or less gives a document with no pages. The reporter, if given, still
		// receives the final 100 percent.
		int num2 = lv_readerFile.ReadInt32();
		for (int i = 0; i < num2; i++)
		{
			Shape section = ReadSectionBody(lv_readerFile, num);
			document.AddPage(section);
			if (lv_workerTrace != null)
			{
				// The zero-based index is reported, so the last page reports num2 - 1 of num2, and
				// ReportPercent(100) below completes the bar.
				lv_workerTrace.ReportProgress(i, num2, false);
			}
		}
		if (lv_workerTrace != null)
		{
			lv_workerTrace.ReportPercent(100.0, false);
		}
		return document;
	}

	/// <summary>
	/// 単断面保存
	/// </summary>
	/// <param name="lv_writerFile">ファイルストリーム</param>
	/// <param name="lv_profileSource">出力する断面</param>
	internal static void WriteSection(BinaryWriter lv_writerFile, Shape lv_profileSource)
	{
		string text = StringTable.jau(22200);
		// Each character goes out through BinaryWriter.Write(char) with no length prefix, so the
		// readers can take it back with ReadChars of the same length.
		foreach (char lv_chrBuf in text)
		{
			lv_writerFile.Write(lv_chrBuf);
		}
		// The literal 4 is an Int32, so four bytes follow the header. It must agree with the full
		// layout WriteSectionBody produces and with the highest version the readers accept.
		lv_writerFile.Write(4);
		WriteSectionBody(lv_writerFile, lv_profileSource);
	}

	/// <summary>
	/// ファイルストリームへ最新版断面配列を保存
	/// </summary>
	/// <param name="lv_writerFile">ファイルストリーム</param>
	/// <param name="lv_profilesSource">複断面</param>
	/// <param name="lv_workerTrace">処理進行度通知用ワーカー</param>
	internal static void WriteProject(BinaryWriter lv_writerFile, Document3 lv_profilesSource, ProgressReporter lv_workerTrace)
	{
		string text = StringTable.jau(22050);
		foreach (char lv_chrBuf in text)
		{
			lv_writerFile.Write(lv_chrBuf);
		}
		lv_writerFile.Write(4);
		lv_writerFile.Write(lv_profilesSource.Title);
		lv_writerFile.Write(lv_profilesSource.Author);
		int num = 0;
		// Pages.Count is written before the bodies because ReadProject uses it as its loop bound.
		lv_writerFile.Write(lv_profilesSource.Pages.Count);
		foreach (Shape lv_profileSource in lv_profilesSource.Pages)
		{
			WriteSectionBody(lv_writerFile, lv_profileSource);
			if (lv_workerTrace != null)
			{
				// The counter is incremented before reporting, so progress runs from 1 to Count.
				// It advances only when a reporter is given.
				num++;
				lv_workerTrace.ReportProgress(num, lv_profilesSource.Pages.Count, false);
			}
		}
		if (lv_workerTrace != null)
		{
			lv_workerTrace.ReportPercent(100.0, false);
		}
	}

	/// <summary>
	/// ファイルストリームから単断面を読み込み
	/// </summary>
	/// <param name="lv_readerFile">ファイルストリーム</param>
	/// <param name="lv_nFileVersion">断面ファイルのバージョン</param>
	/// <returns>保存されている単断面</returns>
	private static Shape ReadSectionBody(BinaryReader lv_readerFile, int lv_nFileVersion)
	{
		// Object initializer members run in the listed order, which is the order of the fields in
		// the file. Before version 3, Origin and Target are stored as 2D points and cast to
		// Point3D.
		Shape section = new Shape
		{
			Title = lv_readerFile.ReadString(),
			Origin = ((lv_nFileVersion >= 3) ? PointIoExtensions.ReadPoint3(lv_readerFile) : (Point3D)PointIoExtensions.ReadPoint(lv_readerFile)),
			Target = ((lv_nFileVersion >= 3) ? PointIoExtensions.ReadPoint3(lv_readerFile) : (Point3D)PointIoExtensions.ReadPoint(lv_readerFile)),
			Angle = lv_readerFile.ReadDouble(),
			Scale = lv_readerFile.ReadDouble(),
			Thickness = lv_readerFile.ReadDouble(),
			Offset = lv_readerFile.ReadDouble(),
			Category = lv_readerFile.ReadString(),
			Description = lv_readerFile.ReadString()
		};
		// Radius exists only from version 4 on. Older files leave it unset here.
		if (lv_nFileVersion >= 4)
		{
			section.Radius = lv_readerFile.ReadDouble();
		}
		// Each element record starts with an Int32 kind code: 0 for point, 1 for line, 2 for
		// polyline and 3 for label. These are the codes WriteSectionBody writes.
		int num = lv_readerFile.ReadInt32();
		for (int i = 0; i < num; i++)
		{
			int num2 = lv_readerFile.ReadInt32();
			switch (num2)
			{
			case 0:
			{
				PointElement point = new PointElement();
				point.Name = lv_readerFile.ReadString();
				point.Description = lv_readerFile.ReadString();
				// Point positions are read as 3D whatever the version.
				point.Position = PointIoExtensions.ReadPoint3(lv_readerFile);
				point.Value = lv_readerFile.ReadDouble();
				section.AddElement(point);
				break;
			}
			case 1:
			{
				LineElement line = new LineElement
				{
					Name = lv_readerFile.ReadString(),
					Description = lv_readerFile.ReadString(),
					StartPoint = PointIoExtensions.ReadPoint3(lv_readerFile),
					StartValue = lv_readerFile.ReadDouble(),
					EndPoint = PointIoExtensions.ReadPoint3(lv_readerFile),
					EndValue = lv_readerFile.ReadDouble()
				};
				section.AddElement(line);
				break;
			}
			case 2:
			{
				PolylineElement polyline = new PolylineElement
				{
					Name = lv_readerFile.ReadString(),
					Description = lv_readerFile.ReadString()
				};
				// A polyline carries its own point count. Each point is a position and a value,
				// plus a label string from version 2 on. In older files Label keeps
				// PolylinePoint's empty-string default.
				int num3 = lv_readerFile.ReadInt32();
				for (int j = 0; j < num3; j++)
				{
					PolylinePoint polylinePoint = new PolylinePoint();
					polylinePoint.Position = PointIoExtensions.ReadPoint3(lv_readerFile);
					polylinePoint.Value = lv_readerFile.ReadDouble();
					if (lv_nFileVersion >= 2)
					{
						polylinePoint.Label = lv_readerFile.ReadString();
					}
					polyline.Points.Add(polylinePoint);
				}
				section.AddElement(polyline);
				break;
			}
			case 3:
			{
				// Labels store a 2D point, read with ReadPoint in every version.
				LabelElement label = new LabelElement
				{
					Name = lv_readerFile.ReadString(),
					Description = lv_readerFile.ReadString(),
					Point = PointIoExtensions.ReadPoint(lv_readerFile),
					Text = lv_readerFile.ReadString()
				};
				section.AddElement(label);
				break;
			}
			}
		}
		return section;
	}

	/// <summary>
	/// 単断面保存
	/// </summary>
	/// <param name="lv_writerFile">ファイルストリーム</param>
	/// <param name="lv_profileSource">保存する断面</param>
	private static void WriteSectionBody(BinaryWriter lv_writerFile, Shape lv_profileSource)
	{
		// This always writes the full version-4 layout, with a 3D origin and target, Radius and
		// polyline labels, which is what ReadSectionBody expects at version 4.
		lv_writerFile.Write(lv_profileSource.Title);
		Point3D position = lv_profileSource.Origin;
		// WritePoint3 takes its argument by ref, so each property is first copied into the local
		// position, and that local is reused for every point written.
		PointIoExtensions.WritePoint3(lv_writerFile, ref position);
		position = lv_profileSource.Target;
		PointIoExtensions.WritePoint3(lv_writerFile, ref position);
		lv_writerFile.Write(lv_profileSource.Angle);
		lv_writerFile.Write(lv_profileSource.Scale);
		lv_writerFile.Write(lv_profileSource.Thickness);
		lv_writerFile.Write(lv_profileSource.Offset);
		lv_writerFile.Write(lv_profileSource.Category);
		lv_writerFile.Write(lv_profileSource.Description);
		lv_writerFile.Write(lv_profileSource.Radius);
		// Null elements are skipped below with no record written, so they are left out of the
		// count as well.
		lv_writerFile.Write(lv_profileSource.Elements.Count(element => element != null));
		foreach (DrawElement element in lv_profileSource.Elements)
		{
			if (element == null)
			{
				continue;
			}
			// Type tests run in the order point, line, polyline, label. Each matched record is
			// written in full before continue moves to the next element.
			PointElement point = element as PointElement;
			if (point != null)
			{
				// Kind code 0 must stay in step with case 0 of ReadSectionBody, and the same holds
				// for codes 1 to 3 below.
				lv_writerFile.Write(0);
				lv_writerFile.Write(point.Name);
				lv_writerFile.Write(point.Description);
				position = point.Position;
				PointIoExtensions.WritePoint3(lv_writerFile, ref position);
				lv_writerFile.Write(point.Value);
				continue;
			}
			LineElement line = element as LineElement;
			if (line != null)
			{
				lv_writerFile.Write(1);
				lv_writerFile.Write(line.Name);
				lv_writerFile.Write(line.Description);
				position = line.StartPoint;
				PointIoExtensions.WritePoint3(lv_writerFile, ref position);
				lv_writerFile.Write(line.StartValue);
				position = line.EndPoint;
				PointIoExtensions.WritePoint3(lv_writerFile, ref position);
				lv_writerFile.Write(line.EndValue);
				continue;
			}
			PolylineElement polyline = element as PolylineElement;
			if (polyline != null)
			{
				lv_writerFile.Write(2);
				lv_writerFile.Write(polyline.Name);
				lv_writerFile.Write(polyline.Description);
				lv_writerFile.Write(polyline.Points.Count);
				foreach (PolylinePoint polylinePoint in polyline.Points)
				{
					position = polylinePoint.Position;
					PointIoExtensions.WritePoint3(lv_writerFile, ref position);
					lv_writerFile.Write(polylinePoint.Value);
					// Label is written for every polyline point, which is why the version-2 test
					// in the reader always passes for files written here.
					// BinaryWriter.Write(string) throws on null, so every written string must be
					// non-null.
					lv_writerFile.Write(polylinePoint.Label);
				}
				continue;
			}
			LabelElement label = element as LabelElement;
			if (label != null)
			{
				lv_writerFile.Write(3);
				lv_writerFile.Write(label.Name);
				lv_writerFile.Write(label.Description);
				Point2D labelPoint = label.Point;
				PointIoExtensions.WritePoint(lv_writerFile, ref labelPoint);
				lv_writerFile.Write(label.Text);
			}
		}
	}
}

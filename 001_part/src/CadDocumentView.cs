/*
 * Wraps a CAD document as a data item of the host application. It loads and saves the document as
 * a ".cab" file and keeps a draw content and a DocumentIndex built from it. Picking, snapping and
 * area queries are handed to a new task object on each call. PushCommand always goes through the
 * command history and then RebuildIndex, and Undo and Redo do the same when they succeed, so the
 * undo step is applied and the drawing redrawn after each change. PDF export has two stages:
 * GetPdfExportLayerParams picks the exported layers, and ExportToPdf writes the prepared
 * m_pdfExportData, which ExitPdfExportCommand sets to null.
 */
using System;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using MbpCad.Properties;
using MsfBlendCommon;
using MsfBlendCommon.Command;
using MsfBlendCommon.Functions;
using MsfBlendCommon.GridViewFunctions;
using MsfBlendCommon.Interface;
using MsfBlendCommon.Layer;
using MsfCommon;
using CyraVio;
using CyraVio.Cpp.PdfExporter;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

[MbpData("CadData", "CAD")]
public partial class CadDocumentView : MbpData, IExcelExport, IExportData, ILayerCrud, IPdfExport
{
	#region プロパティ
	public Image Icon => Resources.bbu;

	internal CadDocument Document { get; private set; }
	internal DocumentIndex DocumentIndex { get; private set; }
	internal int ActiveLayer { get; set; }
	#endregion

	#region virtual メソッド
	public override Object GetViewSettingsFace()
	{
		return m_settings;
	}

	public override void ViewProperties(C1FlexGrid grid)
	{
		base.ViewProperties(grid);

		// Without a document the grid keeps whatever the base method set. Otherwise a third row
		// holds the entity count summed over every layer's Data, so layers holding 10 and 5 items
		// show 15.
		if (Document == null)
			return;

		grid.Rows.Count = 3;
		grid[2, 0] = Resources.bbh;
		grid[2, 1] = Document.Layers.Sum(p => p.Data.Count);
	}

	public override void LoadFromFiles(string dataFolder, string filePathHeader)
	{
		base.LoadFromFiles(dataFolder, filePathHeader);
		var cabFilePath = filePathHeader + ".cab";
		// A missing .cab file is not an error; Document and DocumentIndex are left as they were.
		if (!File.Exists(cabFilePath))
		{
			return;
		}
		// Same steps as SetDocument: DataLoad must run before ForceDraw draws into the draw
		// content, and then a fresh DocumentIndex is built from the new document.
		this.Document = CadDocument.LoadFromFile(cabFilePath, null);
		this.m_drawContent.DataLoad();
		this.Document.ForceDraw(this.m_drawContent);
		this.DocumentIndex = new DocumentIndex();
		this.DocumentIndex.LoadFromCADGridData(this.Document);
	}

	public override void SaveToFiles(string dataFolder, string filePathHeader, string option)
	{
		base.SaveToFiles(dataFolder, filePathHeader, option);
		// The "CAD_CAB形式保存" option uses the one-argument SaveToFile overload, and any other option
		// passes an extra null. The null-conditional call means nothing is written when Document
		// is null.
		if (option == "CAD_CAB形式保存")
		{
			this.Document?.SaveToFile(filePathHeader + ".cab");
		}
		else
		{
			this.Document?.SaveToFile(filePathHeader + ".cab", null);
		}
		// Saving sets IsSaved to false, while PushCommand, Undo and Redo set it to true.
		this.IsSaved = false;
	}

	public override void LoadSettings()
	{
		base.LoadSettings();
		// LoadSettings and SaveSettings must use the same key, or saved display settings would not
		// be read back.
		this.CommandParams.LoadProperty("SelectRayTraceNodeMode", this.m_displaySettings);
	}

	public override void SaveSettings()
	{
		base.SaveSettings();
		this.CommandParams.SaveProperty("SelectRayTraceNodeMode", this.m_displaySettings);
	}

	public override void CheckViewRange(ViewRange minmax)
	{
		base.CheckViewRange(minmax);
		minmax.CheckViewRange(this.m_drawContent);
	}

	public IEnumerable<LayerParams> GetPdfExportLayerParams(IList<MXYZ> area)
	{
		// This is an iterator, so nothing runs until the caller enumerates it. The same index i is
		// used for LayerExportList, LayerViewList and GetViewDataLayer, so those three must stay
		// parallel.
		for (var i = 0; i < this.Document.LayerExportList.Count; i++)
		{
			var exportInfo = this.Document.LayerExportList[i];
			if (exportInfo.IsExportLayer)
			{
				var layer = this.Document.GetViewDataLayer(i, out var _, area)
					.ToLayer(this.Document.LayerViewList[i]);

				// An exported layer that fails IsLayerView for its sublayer and save level has its
				// data cleared, and the count check below then drops it, so empty layers are never
				// yielded.
				if (!this.Document.IsLayerView(this.Document.LayerViewList[i], (ENUM_RAYTYPE)exportInfo.Sublayer, (int)exportInfo.SaveLevel))
				{
					layer.Data.Clear();
				}
				if (layer.Data.Count > 0)
				{
					yield return layer;
				}
			}
		}
	}

	public bool ExportToPdf(
		string subLayerType,
		int level,
		int textureLevel,
		IEnumerable<MXYZ> area,
		ExportCallback callback)
	{
		// m_pdfExportData must be set before this call, because it is read without a null check
		// and ExitPdfExportCommand sets it to null. Single-colour mode writes a line layer in
		// LineColor with plain coordinates; any other mode writes a triangle-strip layer with each
		// point coloured from its ARGB value.
		if (this.m_displaySettings.ColorMode == PdfColorMode.SingleColor)
		{
			MPdf3dExporter.CreateLayerLines(this.Name, LayerType.LINE_CAD, this.m_displaySettings.LineColor);
			foreach (var pair in this.m_pdfExportData.PillarDatas)
			{
				MPdf3dExporter.AddCoord(pair.Key.InfoPoint);
			}
		}
		else
		{
			MPdf3dExporter.CreateLayerLines(this.Name, LayerType.TRIANGLE_STRIP_CAD, Color.Black);
			foreach (var pair in this.m_pdfExportData.PillarDatas)
			{
				MPdf3dExporter.AddCoordColor(pair.Key.InfoPoint, Color.FromArgb(pair.Key.ARGB));
			}
		}

		// Every coordinate is added before any line, and the layer is closed only after the last
		// line.
		foreach (var LINE in this.m_pdfExportData.Data)
		{
			MPdf3dExporter.AddLine(LINE.Info1.ArrayNum, LINE.Info2.ArrayNum);
		}

		MPdf3dExporter.CloseLayer();
		// The result is true in every case, whatever the exporter did.
		return true;
	}
	#endregion virtual メソッド

	#region void メソッド
	public void ExitPdfExportCommand()
	{
		this.m_pdfExportData = null;
	}

	public bool Undo()
	{
		// The index is rebuilt and IsSaved changed only when the history actually undid a step;
		// otherwise this returns false and does nothing more.
		if (this.m_commandHistory.Undo())
		{
			this.RebuildIndex();
			this.IsSaved = true;
			return true;
		}
		return false;
	}

	public bool Redo()
	{
		if (this.m_commandHistory.Redo())
		{
			this.RebuildIndex();
			this.IsSaved = true;
			return true;
		}
		return false;
	}

	public bool CanUndo()
	{
		return this.m_commandHistory.CanUndo;
	}

	public bool CanRedo()
	{
		return this.m_commandHistory.CanRedo;
	}

	public MXYZ? SnapPoint(ViewportInfo viewport, Point location)
	{
		// Uses the same snap task as TrySnapPoint, but reports a failed snap as null instead of
		// false.
		if (new SnapCadPointTask().GetSnapPoint(viewport, location, this.Document, out var cadPoint))
		{
			return cadPoint;
		}
		return null;
	}
	#endregion void メソッド

	#region internal メソッド
	internal void SetDocument(CadDocument document)
	{
		// document must not be null, since ForceDraw is called on it right away.
		this.Document = document;
		this.m_drawContent.DataLoad();
		this.Document.ForceDraw(this.m_drawContent);
		this.DocumentIndex = new DocumentIndex();
		this.DocumentIndex.LoadFromCADGridData(this.Document);
	}

	internal void RebuildIndex()
	{
		// The undo step is applied before the data is reloaded and redrawn, so the drawing shows
		// its effect. DocumentIndex is not rebuilt here, only in SetDocument and LoadFromFiles.
		this.m_undoStep.Apply();
		this.m_drawContent.DataLoad();
		this.Document.ForceDraw(this.m_drawContent);
	}

	internal void PushCommand(IUndoCommand command)
	{
		// The command runs through the history first, so it becomes undoable before the drawing is
		// refreshed.
		this.m_commandHistory.Execute(command);
		this.RebuildIndex();
		this.IsSaved = true;
	}

	internal bool HasVisibleEntities()
	{
		// True when at least one LayerDataList entry is visible, and false for an empty list;
		// LayerStartupHost uses this to decide whether to open its form.
		return this.Document.LayerDataList.Any(p => p.IsVisible);
	}

	internal IEnumerable<CADData> EnumerateEntities()
	{
		// Each query method creates a new task object, so no task state carries over between
		// calls.
		return new GetPointTask().GetPointData(this.Document);
	}

	internal CADData PickEntity(ViewportInfo viewport, Point location, bool isKoutiku = true, bool isBackCulling = true)
	{
		return new GetCadDataRayTask().GetCadData(viewport, location, this.Document, isKoutiku, isBackCulling);
	}

	internal bool TrySnapPoint(ViewportInfo viewport, Point location, out MXYZ cadpoint)
	{
		return new SnapCadPointTask().GetSnapPoint(viewport, location, this.Document, out cadpoint);
	}

	internal IEnumerable<CADData> QueryEntities(IEnumerable<MXYZ> pointCoords, bool isGetData, bool isBackCulling = true)
	{
		return new GetCadDataTask().GetCadData(pointCoords, this.Document, isGetData, isBackCulling);
	}

	internal IEnumerable<CADData> QueryBox(in MXY location1, in MXY location2, bool isGetData, bool isBackCulling = true)
	{
		return new GetCadDataMXYTask().GetCadData(in location1, in location2, this.Document, isGetData, isBackCulling);
	}

	#endregion internal メソッド
}

/*
 * Builds a Document4 from a CAD file by opening it with CadWriter and handing every record it
 * reports to OnRecord, which casts the record pointer according to its type code. Header, tables,
 * settings and blocks are read first, filling the layer, color and width tables and one shape
 * collection per named block. A fresh main collection is then created, added as a layer and as a
 * view, and entities are read into it. Fields that hold the current target collection and the
 * point buffer carry state from one callback to the next, so the order in which the reader calls
 * back matters.
 */
using CyraVio;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

internal class MapImporter
{
    /// <summary>
    /// Point buffer filled by type 200 (X) and then type 201 (Y) records, and turned into a figure
    /// by OnFigure.
    /// </summary>
    private Point3D[] stDotXyzHolder;
    private Document4 stdImporterFile;
    /// <summary>
    /// Current target collection: a block's collection while blocks are read, then the main
    /// collection for entities.
    /// </summary>
    private ShapeCollection mFileLayerObject;
    /// <summary>
    /// Layer styles keyed by the table index that arrives with type 100 records; key 0 maps to
    /// null.
    /// </summary>
    private readonly Dictionary<int, LineStyle2> dicMStKiso = new Dictionary<int, LineStyle2>();
    /// <summary>
    /// Color table keyed by index; the constructor preloads 1 to 16, and type 102 records add or
    /// replace entries.
    /// </summary>
    readonly Dictionary<int, Color> dicColors = new Dictionary<int, Color>();
    /// <summary>
    /// Line width table preloaded for indices 1 to 9; type 105 records add or replace entries.
    /// </summary>
    private readonly Dictionary<int, float> dicLBSize = new Dictionary<int, float>();
    /// <summary>
    /// Block collections by block name, looked up by OnInsert.
    /// </summary>
    readonly Dictionary<string, ShapeCollection> _dicMFileLayer = new Dictionary<string, ShapeCollection>();
    private readonly StyleRegistry _mStKisoStandardizer = new StyleRegistry();

    internal MapImporter()
    {
        dicColors[1] = Color.FromArgb(0, 0, 0);
        dicColors[2] = Color.FromArgb(255, 0, 0);
        dicColors[3] = Color.FromArgb(0, 255, 0);
        dicColors[4] = Color.FromArgb(0, 0, 255);
        dicColors[5] = Color.FromArgb(255, 255, 0);
        dicColors[6] = Color.FromArgb(255, 0, 255);
        dicColors[7] = Color.FromArgb(0, 255, 255);
        dicColors[8] = Color.FromArgb(255, 255, 255);
        dicColors[9] = Color.FromArgb(192, 0, 128);
        dicColors[10] = Color.FromArgb(192, 128, 64);
        dicColors[11] = Color.FromArgb(255, 128, 0);
        dicColors[12] = Color.FromArgb(128, 192, 128);
        dicColors[13] = Color.FromArgb(0, 128, 255);
        dicColors[14] = Color.FromArgb(128, 64, 255);
        dicColors[15] = Color.FromArgb(192, 192, 192);
        dicColors[16] = Color.FromArgb(128, 128, 128);

        dicLBSize[1] = 0.13f;
        dicLBSize[2] = 0.18f;
        dicLBSize[3] = 0.25f;
        dicLBSize[4] = 0.35f;
        dicLBSize[5] = 0.5f;
        dicLBSize[6] = 0.7f;
        dicLBSize[7] = 1f;
        dicLBSize[8] = 1.4f;
        dicLBSize[9] = 2f;

        // Layer index 0 maps to null, so CreateStyle accepts index 0 and passes null as the base.
        dicMStKiso[0] = null;
    }

    internal static Document4 Load(string filename)
    {
        var temp = new MapImporter();
        return temp.ImportMStXKernel(filename);
    }

    /// <summary>
    /// Line types 1 and any unlisted value give Rank 0. Example: 5 gives 4, 7 gives 1, 10 gives 3.
    /// </summary>
    private static Rank GetRank(int lineType)
    {
        switch (lineType)
        {
            case 1:
                return (Rank)0;
            case 2:
            case 3:
                return (Rank)2;
            case 4:
            case 8:
            case 10:
            case 11:
                return (Rank)3;
            case 7:
                return (Rank)1;
            case 5:
            case 6:
            case 9:
            case 12:
            case 13:
            case 14:
            case 15:
                return (Rank)4;
            default:
                return (Rank)0;
        }
    }

    private Document4 ImportMStXKernel(string filename)
    {
        stdImporterFile = new Document4();
        // The current directory is switched to the temp folder for the whole read and restored in
        // finally, even when opening fails or a callback throws.
        string preDir = Directory.GetCurrentDirectory();
        Directory.SetCurrentDirectory(Path.GetTempPath());
        var reader = new CadWriter();
        try
        {
            // If Open returns false, FileLoadException is thrown, and Close still runs.
            if (!reader.Open(filename))
                throw new FileLoadException(StringTable.GetResourceString(19674));

            // These passes must come first, because they fill the tables and block collections
            // that the entity and insert callbacks look up.
            reader.ReadHeader(OnRecord);
            reader.ReadTables(OnRecord);
            reader.ReadSettings(OnRecord);
            reader.ReadBlocks(OnRecord);

            // Replaces the last block's collection as the target, so the entities read next go
            // into the main layer, which is also added as a top-level view.
            mFileLayerObject = new ShapeCollection();
            stdImporterFile.AddLayer(mFileLayerObject);
            stdImporterFile.AddNode(new PlacementView(mFileLayerObject));

            reader.ReadEntities(OnRecord);
        }
        finally
        {
            reader.Close();
            Directory.SetCurrentDirectory(preDir);
        }

        return stdImporterFile;
    }

    /// <summary>
    /// The size argument is the table index for types 100, 102 and 105 and the element count for
    /// 200 and 201. The listed codes from -1 to 106 are ignored, and any other type throws
    /// ArgumentOutOfRangeException carrying the code.
    /// </summary>
    private unsafe void OnRecord(int datumType, IntPtr datumPointer, int size)
    {
        switch (datumType)
        {
            case -2:
                OnBlock((LayerRecord*)datumPointer.ToPointer());
                break;
            case -3:
                OnHeader((HeaderRecord*)datumPointer.ToPointer());
                break;
            case 0:
                OnLine((BrushStyle*)datumPointer.ToPointer());
                break;
            case 1:
                OnCircle((LineStyle*)datumPointer.ToPointer());
                break;
            case 2:
                OnEllipse((HatchStyle*)datumPointer.ToPointer());
                break;
            case 3:
                OnArc((MarkerStyle*)datumPointer.ToPointer());
                break;
            case 4:
                OnEllipticArc((SymbolStyle*)datumPointer.ToPointer());
                break;
            case 5:
                OnFigure((TextStyle*)datumPointer.ToPointer());
                break;
            case 6:
                OnText((MTextRecord*)datumPointer.ToPointer());
                break;
            case 7:
                OnPoint((PenStyle*)datumPointer.ToPointer());
                break;
            case 22:
                OnInsert((InsertRecord*)datumPointer.ToPointer());
                break;
            case 100:
                OnLayer((LayerDefinition*)datumPointer.ToPointer(), size);
                break;
            case 102:
                OnColor((Point3I*)datumPointer.ToPointer(), size);
                break;
            case 105:
                OnLineWidth((Radius*)datumPointer.ToPointer(), size);
                break;
            case 200:
                ReadXCoordinates((double*)datumPointer.ToPointer(), size);
                break;
            case 201:
                ReadYCoordinates((double*)datumPointer.ToPointer(), size);
                break;

            case -1:
            case 8:
            case 9:
            case 10:
            case 11:
            case 12:
            case 13:
            case 14:
            case 15:
            case 16:
            case 17:
            case 18:
            case 19:
            case 20:
            case 21:
            case 23:
            case 101:
            case 103:
            case 104:
            case 106:
                break;

            default:
                throw new ArgumentOutOfRangeException(StringTable.GetResourceString(19636), datumType, null);
        }
    }

    private unsafe void OnBlock(LayerRecord* pData)
    {
        // Later entity records go into this collection until the next block or the main collection
        // replaces it; a repeated name overwrites the dictionary entry.
        mFileLayerObject = new ShapeCollection();
        _dicMFileLayer[pData->Name] = mFileLayerObject;
    }

    private unsafe void OnHeader(HeaderRecord* pData)
    {
        stdImporterFile.Name = pData->Name;

        int horzSize, vertSize;
        // Types 0 to 4 use fixed width and height values; any other type takes Width and Height
        // from the record.
        switch (pData->Type)
        {
            case 0:
                horzSize = 1189;
                vertSize = 841;
                break;
            case 1:
                horzSize = 841;
                vertSize = 594;
                break;
            case 2:
                horzSize = 594;
                vertSize = 420;
                break;
            case 3:
                horzSize = 420;
                vertSize = 297;
                break;
            case 4:
                horzSize = 297;
                vertSize = 210;
                break;
            default:
                horzSize = pData->Width;
                vertSize = pData->Height;
                break;
        }

        // Only type 9 with Orientation other than 1 swaps the two. Example: Type 9, Width 500,
        // Height 300, Orientation 0 gives Origin (300, 500).
        if (pData->Orientation != 1 && pData->Type == 9)
            stdImporterFile.Origin = new Point2D(vertSize, horzSize);
        else
            stdImporterFile.Origin = new Point2D(horzSize, vertSize);
    }

    private unsafe void OnInsert(InsertRecord* pData)
    {
        Placement stUnit = new Placement();
        // A block name not seen during the block pass throws KeyNotFoundException.
        stUnit.Owner = _dicMFileLayer[pData->BlockName];
        stUnit.Origin = new Point3D(pData->X, pData->Y);
        stUnit.Scale = new Point3D(pData->ScaleX, pData->ScaleY, 1d);
        stUnit.Rotation = new MAngle(pData->Angle);

        mFileLayerObject.AddPlacement(stUnit);

        // Each block entry whose style has no layer gets a copy carrying the insert's layer,
        // interned again; the block collection is then passed to AddLayer on every insert.
        foreach (Entity item in stUnit.Owner.Shapes)
        {
            var prokill = item as GeometryEntry;
            if (prokill != null)
            {
                if (prokill.Key.Layer == null)
                {
                    var lineStyle = new Style(prokill.Key) { Layer = dicMStKiso[pData->LayerIndex] };

                    prokill.Key = _mStKisoStandardizer.Intern(lineStyle);
                }
            }
        }

        stdImporterFile.AddLayer(stUnit.Owner);
    }

    private unsafe void OnLayer(LayerDefinition* pData, int index)
    {
        // The layer is visible only when the record's flag equals 1.
        var layer = new LineStyle2(pData->Name);
        layer.Visible = pData->Visible == 1;
        stdImporterFile.AddStyle(layer);
        dicMStKiso[index] = layer;
    }

    private unsafe void OnColor(Point3I* pData, int index)
    {
        // X, Y and Z are used as the red, green and blue components.
        dicColors[index] = Color.FromArgb(pData->X, pData->Y, pData->Z);
    }

    private unsafe void OnLineWidth(Radius* pData, int index)
    {
        // The record value is narrowed to float.
        dicLBSize[index] = (float)pData->Value;
    }

    private unsafe void OnLine(BrushStyle* pData)
    {
        Style style = CreateStyle(pData->Index, pData->Color, pData->Type, pData->Pattern);
        mFileLayerObject.AddLine(style, pData->Red, pData->Green, pData->Blue, pData->Alpha);
    }

    private unsafe void OnCircle(LineStyle* pData)
    {
        Style style = CreateStyle(pData->Index, pData->Color, pData->Type, pData->Weight);
        mFileLayerObject.AddCircle(style, pData->Length, pData->Gap, pData->Phase);
    }

    private unsafe void OnEllipse(HatchStyle* pData)
    {
        Style style = CreateStyle(pData->Index, pData->Color, pData->Type, pData->Density);
        // A nonzero Flags swaps the order of the last two offsets passed to AddCircle.
        if (pData->Flags == 0)
            mFileLayerObject.AddCircle(style, pData->Angle, pData->SpacingX, pData->SpacingY, pData->OffsetX, pData->OffsetY);
        else
            mFileLayerObject.AddCircle(style, pData->Angle, pData->SpacingX, pData->SpacingY, pData->OffsetY, pData->OffsetX);
    }

    private unsafe void OnArc(MarkerStyle* pData)
    {
        // Records whose Margin lies outside 0 inclusive to 360 exclusive are skipped.
        if (pData->Margin < 0d || pData->Margin >= 360d)
            return;

        Style style = CreateStyle(pData->Index, pData->Color, pData->Type, pData->Shape);
        mFileLayerObject.AddArc(style, pData->SizeX, pData->SizeY, pData->Rotation, pData->Spacing, pData->Margin);
    }

    private unsafe void OnEllipticArc(SymbolStyle* pData)
    {
        // Records whose OffsetX lies outside 0 inclusive to 360 exclusive are skipped.
        if (pData->OffsetX < 0d || pData->OffsetX >= 360d)
            return;

        Style style = CreateStyle(pData->Index, pData->Color, pData->Type, pData->Symbol);
        // A nonzero Anchor swaps the order of Tilt and OffsetY in the AddArc call.
        if (pData->Anchor == 0)
            mFileLayerObject.AddArc(style, pData->Width, pData->Height, pData->Depth, pData->Scale, pData->OffsetY, pData->Tilt, pData->OffsetX);
        else
            mFileLayerObject.AddArc(style, pData->Width, pData->Height, pData->Depth, pData->Scale, pData->Tilt, pData->OffsetY, pData->OffsetX);
    }

    private unsafe void OnFigure(TextStyle* pData)
    {
        // FontSize 0 skips the record; otherwise the points from the latest 200/201 records become
        // a PointList.
        if (pData->FontSize == 0)
        {
            return;
        }

        var holderFigureBase = CreateStyle(pData->Index, pData->Color, pData->Type, pData->FontIndex);

        mFileLayerObject.AddFigure(holderFigureBase, new PointList(stDotXyzHolder));
    }

    private unsafe void OnText(MTextRecord* pData)
    {
        // Only non-empty text with Mode 1 is added.
        string text = pData->Text;
        if (string.IsNullOrEmpty(text))
            return;
        if (pData->Mode != 1)
            return;

        // Line type 1 and weight index 1 give Rank 0 and width 0.13 unless the width table was
        // changed.
        Style style = CreateStyle(pData->Index, pData->Color, 1, 1);

        ViewFlags flags = null;
        // A Slant of at least 1e-09 sets the first and third flags; otherwise flags stay null.
        if (pData->Slant >= 1e-09)
            flags = new ViewFlags(true, false, true);

        TextAlignment alignment;
        // Alignment codes 2 to 9 map to fixed values; 1 and any other code give 9.
        switch (pData->Alignment)
        {
            case 2:
                alignment = (TextAlignment)10;
                break;
            case 3:
                alignment = (TextAlignment)12;
                break;
            case 4:
                alignment = (TextAlignment)17;
                break;
            case 5:
                alignment = (TextAlignment)18;
                break;
            case 6:
                alignment = (TextAlignment)20;
                break;
            case 7:
                alignment = (TextAlignment)33;
                break;
            case 8:
                alignment = (TextAlignment)34;
                break;
            case 9:
                alignment = (TextAlignment)36;
                break;
            default:
                alignment = (TextAlignment)9;
                break;
        }

        mFileLayerObject.AddText(style, pData->X, pData->Y, text, pData->Height, pData->Width, alignment, pData->Angle, 1d, flags);
    }

    private unsafe void OnPoint(PenStyle* pData)
    {
        Style style = CreateStyle(pData->Index, pData->Color, 1, 1);

        ShapeKind kind;
        // Cap values 1 to 7 map to kinds 0 to 6; any other value gives 2.
        switch (pData->Cap)
        {
            case 1:
                kind = (ShapeKind)0;
                break;
            case 2:
                kind = (ShapeKind)1;
                break;
            case 3:
                kind = (ShapeKind)2;
                break;
            case 4:
                kind = (ShapeKind)3;
                break;
            case 5:
                kind = (ShapeKind)4;
                break;
            case 6:
                kind = (ShapeKind)5;
                break;
            case 7:
                kind = (ShapeKind)6;
                break;
            default:
                kind = (ShapeKind)2;
                break;
        }

        // The size passed is 2.5 times Opacity. Example: Opacity 2 gives 5.
        mFileLayerObject.AddPoint(style, pData->Thickness, pData->DashLength, kind, 2.5 * pData->Opacity, pData->Miter);
    }

    private unsafe void ReadXCoordinates(double* pData, int count)
    {
        // Each type 200 record allocates a new buffer of count points and sets only X.
        stDotXyzHolder = new Point3D[count];

        for (int J = 0; J < count; J++)
        {
            ref var holderMXYZ = ref stDotXyzHolder[J];
            var holdToCore = *pData;

            holderMXYZ.X = holdToCore;

            pData++;
        }
    }

    private unsafe void ReadYCoordinates(double* pData, int count)
    {
        // Writes Y into the buffer from the latest type 200 record, so a 200 record with at least
        // as many points must come first; a larger count throws IndexOutOfRangeException. Z is not
        // set here.
        for (int J = 0; J < count; J++)
        {
            ref var holderMXYZ = ref stDotXyzHolder[J];
            var holdToCore = *pData;

            holderMXYZ.Y = holdToCore;

            pData++;
        }
    }

    private Style CreateStyle(int layerIndex, int colorIndex, int lineType, int weightIndex)
    {
        // Each lookup throws KeyNotFoundException for an index missing from its table; IsVisible
        // and both by-layer flags are always false here.
        var style = new Style(dicMStKiso[layerIndex])
        {
            IsVisible = false,
            Color = dicColors[colorIndex],
            IsLineTypeByLayer = false,
            LineCap = GetRank(lineType),
            IsWeightByLayer = false,
            LineWeight = dicLBSize[weightIndex]
        };
        // The style returned is the result of the registry's Intern, not necessarily the instance
        // built above.
        return _mStKisoStandardizer.Intern(style);
    }
}

/*
 * Static facade over a native point-cloud library: almost every public method forwards its
 * arguments to one P/Invoke entry in the nested SafeNativeMethods class and returns the native
 * bool, int or double as it comes back. Most of the state lives on the native side: the selected
 * file, the active point qualifier, and the export and file-creation settings that are built up
 * one call at a time before a final trigger call. The managed side keeps only ActiveFileId, a
 * local record of the selected file id that is kept in step by SelectMpcdFile and CloseMpcdFile.
 * Processing methods usually take the same three steps in order: apply the target through
 * SelectTarget, apply the point qualifier, then run the native operation. Export and file-creation
 * methods reset the native parameters, set each option, and then trigger the work.
 */
using CyraVio;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

/// <summary>
/// PointCloud.dllのラッパークラス
/// </summary>
public static partial class PointCloudApi
{
    /// <summary>
    /// Sentinel for "no file selected". The backing field starts at this value, and CloseMpcdFile
    /// restores it when the closed file was the active one.
    /// </summary>
    public const int NoFileId = -1;


    /// <summary>
    /// Managed record of the selected file id. Nothing here reads it back from the native side, so
    /// it only matches the native selection while every change goes through SelectMpcdFile and
    /// CloseMpcdFile.
    /// </summary>
    private static int selectedMPCDID = NoFileId;
    /// <summary>
    /// The setter writes only the managed field and makes no native SelectMPCD call. Assigning it
    /// directly therefore leaves the native selection as it was.
    /// </summary>
    public static int ActiveFileId
    {
        get { return selectedMPCDID; }
        set { selectedMPCDID = value; }
    }

    /* ☆ GLEW 初期化
    --------------------------------------------- */
    public static void InitializeGlew()
    {
        // The native entry returns a one-byte success flag. This wrapper drops it and returns
        // void.
        SafeNativeMethods.GlewInit();
    }

    /* ☆ スレッドをメインスレッドに設定する
    --------------------------------------------- */
    public static void SetMainThread()
    {
        SafeNativeMethods.SetAsMainThread();
    }

    /* ☆ GetDllVersion
    --------------------------------------------- */
    /// <summary>
    /// PointCloud.dllのバージョンを取得する
    /// </summary>
    public static void ReadDllVersion(ref int majorVersion, ref int minorVersion, ref int buildNumber)
    {
        // All three values are written back through ref by the native call. Whatever the caller
        // passed in is overwritten rather than used as input.
        SafeNativeMethods.GetDllVersion(ref majorVersion, ref minorVersion, ref buildNumber);
    }


    /* ☆ SelectPointFromScreen_AllFiles
    --------------------------------------------- */
    /// <summary>
    /// 指定されたスクリーン上の座標から表示点を取得する。
    /// ただしシステムに読み込んでいるすべてのmpcdファイルから取得を試み、
    /// 最上位に表示されている点を取得する
    /// </summary>
    public static bool SelectPointOnScreen(RenderFlags activePointQualifier, Point screenCoord, in Point3D offset, ref SurfacePoint result)
    {
        // 点の属性をセットし直してから取得する
        if (SafeNativeMethods.SetActivePointQualifier_AllFiles(activePointQualifier) == false)
        {
            // If the all-files qualifier cannot be set, nothing is picked and result keeps the
            // caller's contents. Unlike the single-file pickers further down, this method has no
            // null check, so the qualifier is always passed to the setter.
            return false;
        }
        // The pick searches every loaded file, not just the one in ActiveFileId, and writes the
        // hit into result. The bool tells whether a point was found.
        return SafeNativeMethods.SelectPointFromScreen_AllFiles(screenCoord, offset, ref result);
    }

    /* ☆ SelectPointFromCoords_AllFiles
    --------------------------------------------- */
    /// <summary>
    /// mpcdファイルのマネージャ内からX座標・Y座標から
    /// 表示点を取得する。
    /// </summary>
    public static bool SelectPointFromCoords3(RenderFlags activePointQualifier, in Point2D coord, ref SurfacePoint result)
    {
        // 点の属性をセットし直してから取得する
        if (SafeNativeMethods.SetActivePointQualifier_AllFiles(activePointQualifier) == false)
        {
            // Same early exit as the screen variant: the qualifier is applied to all files first,
            // and a failure stops before any lookup.
            return false;
        }
        // The lookup takes map X/Y coordinates instead of screen pixels. The native declaration
        // uses out here, while the wrapper exposes ref so that it matches the other pickers.
        return SafeNativeMethods.SelectPointFromCoords_AllFiles(coord, out result);
    }


    #region 特定の点群ファイルを操作する場合
    /* ☆ OpenMPCD
    --------------------------------------------- */
    /// <summary>
    /// 点群ファイルを開く。
    /// </summary>
    public static int OpenMpcdFile(string fileName)
    {
        // Returns the native file id that CloseMpcdFile, SelectMpcdFile, the AddViewLayer methods
        // and ComparePointClouds take. Opening a file does not change ActiveFileId; SelectMpcdFile
        // has to be called to make the file current.
        return SafeNativeMethods.OpenMPCD(fileName);
    }

    /* ☆ CloseMPCD
    --------------------------------------------- */
    /// <summary>
    /// 開いている点群ファイルを閉じる
    /// </summary>
    /// <param name="fileID">閉じるファイル</param>
    public static bool CloseMpcdFile(int fileID)
    {
        // 今選択しているファイルを閉じる場合は選択解除してから閉じる
        if (fileID == selectedMPCDID)
        {
            // Cleared before the native close, whatever the close returns. A failed close
            // therefore still leaves ActiveFileId at NoFileId.
            ActiveFileId = NoFileId;
        }
        // Closing any file other than the active one leaves ActiveFileId untouched.
        return SafeNativeMethods.CloseMPCD(fileID);
    }

    /* ☆ SelectMPCD
    --------------------------------------------- */
    /// <summary>
    /// 選択ファイルを切り替える
    /// </summary>
    public static bool SelectMpcdFile(int fileID)
    {
        // 変更前のIDと変更後のIDが一緒なら何もせずに返る
        if (fileID == selectedMPCDID)
        {
            // Re-selecting the active id returns false without calling native code. For callers,
            // false therefore means either "already selected" or "native selection failed".
            return false;
        }
        // The native selection runs first. ActiveFileId only follows it on success, so after a
        // failure the previous id is still recorded.
        bool result = SafeNativeMethods.SelectMPCD(fileID);
        if (result)
        {
            ActiveFileId = fileID;
        }
        return result;
    }

    /* ☆ GetMPCDConstants
    --------------------------------------------- */
    /// <summary>
    /// 定数を取得する
    /// </summary>
    public static void LoadMpcdConstants(MeasurementRecord constants)
    {
        // The caller supplies the instance and the native call fills it in place.
        // ComputeScaleByLevel and ComputeOffsetByLevel each pass a new MeasurementRecord and then
        // read Radius or Weight from it.
        SafeNativeMethods.GetMPCDConstants(constants);
    }

    /* ☆ GetMpcdMatrix
    --------------------------------------------- */
    /// <summary>
    /// 現在選択しているMPCDファイルの変換に使用している
    /// アフィン行列を取得する
    /// </summary>
    public static Matrix4 ReadMpcdTransform()
    {
        // A fresh buffer is passed by ref so the native side can write the currently selected
        // file's matrix into it. ToMatrix then turns it into a managed Matrix4.
        MatrixBuffer pMatrix = new MatrixBuffer();

        SafeNativeMethods.GetMpcdMatrix(ref pMatrix);
        return pMatrix.ToMatrix();
    }

    /* ☆ GetAddFieldInfo
    --------------------------------------------- */
    /// <summary>
    /// 点群にある付加情報の種類一覧を取得する。
    /// 現在選択しているmpcdファイル内の情報を取得する
    /// </summary>
    public static ItemDefinition[] ReadAddFields()
    {
        // A count of zero or below produces an empty array, never null, so callers such as
        // ComputeRecordSize can loop over the result without a check.
        int infoCount = SafeNativeMethods.GetAddFieldCount();
        if (infoCount <= 0)
        {
            return new ItemDefinition[0];
        }
        ItemDefinition[] result = new ItemDefinition[infoCount];
        for (int i = 0; i < infoCount; i++)
        {
            // The slot is created and given its index as Priority before any lookup. A field whose
            // name or parameters cannot be read still appears in the result, but with fewer
            // properties assigned.
            result[i] = new ItemDefinition()
            {
                Priority = i
            };

            // A name length of 0 or less skips both the name and the parameters for this index,
            // leaving only Priority set.
            int nameLength = SafeNativeMethods.GetAddFieldNameLength(i);
            if (nameLength <= 0)
            {
                continue;
            }
            // The extra character leaves room for the terminator: a 5-character name gives
            // capacity 6, and that capacity is passed as the buffer length limit.
            StringBuilder name = new StringBuilder(nameLength + 1);
            if (SafeNativeMethods.GetAddFieldName(i, name, name.Capacity) == false)
            {
                continue;
            }
            // Label is assigned before the parameter query. A field whose parameters fail keeps
            // its name but not its Kind, Style, Size, Offset or IsVisible.
            result[i].Label = name.ToString();

            // 細かい情報も取得しておく
            Range dummyRange = new Range();
            // The two Range instances are created here because the native call fills them in
            // place. The field type, colour-ramp type and constant flag come back through out
            // parameters.
            Range dummyOffset = new Range();
            Snap2 dummyFType;
            Edge2 dummyCType;
            bool dummyIsConst;

            // A failed parameter query leaves this slot with Priority and Label only and moves on
            // to the next index.
            if (SafeNativeMethods.GetAddFieldParameters(i, out dummyFType, out dummyCType
                , dummyRange, dummyOffset, out dummyIsConst) == false)
            {
                continue;
            }
            result[i].Kind = dummyFType;
            result[i].Style = dummyCType;
            result[i].Size = dummyRange;
            result[i].Offset = dummyOffset;
            // IsVisible takes the native constant flag. ComputeRecordSize relies on this property
            // to leave a field out of the per-point size.
            result[i].IsVisible = dummyIsConst;
        }
        return result;
    }
    #endregion


    #region 表示に関する関数
    /// <summary>
    /// 現在選択しているmpcdファイルから表示用のObjectを追加する。
    /// 点としての表示
    /// </summary>
    public static int AddPointCloudViewLayer(int fileID, RenderContext viewInfo, int pixelSize, bool enlargeNearest)
    {
        // RenderContext is split into three parts: Scene goes as the common view parameters, Flags
        // as the active point qualifier and Style as the block conversion parameters. The int
        // returned is the layer id that the other view methods expect.
        return SafeNativeMethods.AddViewLayer_PointCloud(fileID
            , viewInfo.Scene, viewInfo.Flags
            , viewInfo.Style, pixelSize, enlargeNearest);
    }

    /// <summary>
    /// 現在選択しているmpcdファイルから表示用のObjectを追加する。
    /// 面としての表示
    /// </summary>
    public static int AddSquareMeshViewLayer(int fileID, RenderContext viewInfo
        , Rotation2 calculateNormalMode)
    {
        // Same three-part split as the point-cloud layer. The only difference is that a normal
        // calculation mode replaces the pixel size and enlargement flag; the returned int is again
        // the layer id.
        return SafeNativeMethods.AddViewLayer_SquareMesh(fileID
            , viewInfo.Scene, viewInfo.Flags
            , viewInfo.Style, calculateNormalMode);
    }

    /// <summary>
    /// 指定したLayerIDの表示オブジェクトを削除する
    /// </summary>
    public static bool RemoveViewLayer2(int layerID)
    {
        return SafeNativeMethods.RemoveViewLayer(layerID);
    }
    #endregion


    /// <summary>
    /// 指定したLayerの表示属性を変更する
    /// </summary>
    public static bool ChangeViewParameters2(int layerID, RenderContext viewInfo)
    {
        // Replaces only the three shared RenderContext parts of an existing layer. Pixel size and
        // mesh normal mode go through the two methods below.
        return SafeNativeMethods.ChangeViewParameters(layerID
            , viewInfo.Scene, viewInfo.Flags
            , viewInfo.Style);
    }

    public static bool ChangePointCloudViewParameters(int layerID, int pixelSize, bool enlargeNearest)
    {
        // Changes only the pixel size and the nearest-point enlargement given to
        // AddPointCloudViewLayer; the RenderContext parts are left as they were.
        return SafeNativeMethods.ChangeViewParameters_PointCloud(layerID, pixelSize, enlargeNearest);
    }

    public static bool ChangeSquareMeshViewParameters(int layerID, Rotation2 calculateNormalMode)
    {
        // Changes only the normal calculation mode given to AddSquareMeshViewLayer.
        return SafeNativeMethods.ChangeViewParameters_SquareMesh(layerID, calculateNormalMode);
    }

    /* ☆ View
    --------------------------------------------- */
    /// <summary>
    /// 現在システムに読み込んでいる点群・面群のデータを表示する
    /// </summary>
    public static bool ViewPoints(int layerID, in Point3D offset, in Point3D pointOfView, PaletteFlags viewFlags)
    {
        // Draws one layer. offset and pointOfView are passed to the native call by value, and
        // viewFlags picks the palette behaviour.
        return SafeNativeMethods.View(layerID, offset, pointOfView, viewFlags);
    }

    /* ☆ SetViewTestParameters
    --------------------------------------------- */
    /// <summary>
    /// 表示ダイアログのパラメータを設定する。
    /// </summary>
    public static void SetViewTestParameters3(SectionMarker viewTestParameters)
    {
        SafeNativeMethods.SetViewTestParameters(viewTestParameters);
    }

    public static bool InitializeCheckerMatrices(int layerID, in Point3D offset)
    {
        // Takes the same layer id and offset that ViewPoints uses. The native entry name is
        // spelled InitializeCheckersMatrixes.
        return SafeNativeMethods.InitializeCheckersMatrixes(layerID, offset);
    }

    /* ☆ SetViewerBufferSize
    --------------------------------------------- */
    /// <summary>
    /// バッファのサイズを変更する。
    /// </summary>
    /// <param name="bytes">バッファに確保するサイズ [BYTE]</param>
    public static void SetViewerBufferSize3(long bytes)
    {
        // The size is a long, so values above the int range (about 2 GiB) can be passed.
        SafeNativeMethods.SetViewerBufferSize(bytes);
    }

    /* ☆ SetVboParameters
    --------------------------------------------- */
    /// <summary>
    /// VBO（GPUメモリ）に格納するバッファの設定を変更する。
    /// </summary>
    /// <param name="bytesPerBuffer">vboバッファ毎のバッファサイズ</param>
    public static void SetVboParameters2(long bytesPerBuffer)
    {
        // vboの数は1で固定
        SafeNativeMethods.SetVboParameters(1, bytesPerBuffer);
    }

    /* ☆ ViewerRemoveRedundantData
    --------------------------------------------- */
    /// <summary>
    /// 余計なバッファを削除する。
    /// </summary>
    public static void RemoveRedundantViewerData()
    {
        SafeNativeMethods.ViewerRemoveRedundantData();
    }

    #region 点の消去に関する処理
    /* * SetActivePointQualifier
    --------------------------------------------- */
    /// <summary>
    /// 点群の表示属性を指定する。
    /// アクティブのmpcdファイルで読み込んでいるものに対して
    /// </summary>
    public static bool SetActivePointQualifier2(RenderFlags activePointQualifier)
    {
        // Sets the qualifier for the active file only; SetActivePointQualifier_AllFiles is the
        // variant that covers every loaded file. Every target-and-qualifier method below calls
        // this after SelectTarget.
        return SafeNativeMethods.SetActivePointQualifier(activePointQualifier);
    }

    /// <summary>
    /// 点群を消去する。消去した状態にするだけで、消去したデータが削除される訳ではない。
    /// </summary>
    /// <param name="excludePointsMode">消去する点の属性</param>
    public static bool RemovePointsWithQualifier(PathResult target, RenderFlags activePointQualifier
        , Region2 excludePointsMode, ShapeVisitor callback)
    {
        // Pattern shared by most processing methods. A null target or null qualifier skips that
        // step and keeps whatever the native side already holds. A non-null value that fails to
        // apply returns false before any points are touched.
        if (target != null && SelectTarget(target) == false)
        {
            return false;
        }
        if (activePointQualifier != null && SetActivePointQualifier2(activePointQualifier) == false)
        {
            return false;
        }
        // Marks points according to excludePointsMode on the data chosen by the two steps above.
        // The callback is handed to the native removal.
        return SafeNativeMethods.RemovePoints(excludePointsMode, callback);
    }

    /* * RemoveOrRetrievePointFromScreen
    --------------------------------------------- */
    /// <summary>
    /// スクリーン上の座標から表示点を取得して消去する
    /// </summary>
    /// <param name="rejectPointsMode">消去する点の属性</param>
    public static bool RemovePointFromScreen(RenderFlags activePointQualifier, Point screenCoord
        , Region2 rejectPointsMode
        , Point3D offset, ShapeVisitor callback)
    {
        // Only the qualifier step applies here; there is no target selection before the pick.
        if (activePointQualifier != null && SetActivePointQualifier2(activePointQualifier) == false)
        {
            return false;
        }
        // Picks the point under screenCoord and applies rejectPointsMode to it. The offset goes by
        // value.
        return SafeNativeMethods.RemoveOrRetrievePointFromScreen(screenCoord
            , rejectPointsMode, offset, null);
    }

    #endregion

    #region カーソル・系に関する処理


    /* ☆ SelectPointFromScreen
    --------------------------------------------- */
    /// <summary>
    /// 表示点に対してスクリーンからX座標Y座標の
    /// 指定をして表示点を「選択」する
    /// </summary>
    public static bool SelectPointFromScreenQualified(RenderFlags activePointQualifier, Point screenCoord, Point3D offset, ref SurfacePoint result)
    {
        // 点の属性をセットし直してから取得する
        if (activePointQualifier != null && SetActivePointQualifier2(activePointQualifier) == false)
        {
            // Works on the active file only, unlike SelectPointOnScreen. A null qualifier keeps
            // the one set last.
            return false;
        }
        // The native pick writes into result. The bool says whether a point was under screenCoord.
        return SafeNativeMethods.SelectPointFromScreen(screenCoord, offset, ref result);
    }

    /* ☆ SelectPointFromCoords
    --------------------------------------------- */
    /// <summary>
    /// x/y座標から表示されている点の中から
    /// 選択した点の情報を取得する関数
    /// </summary>
    /// <param name="coord">マップ上の位置</param>
    public static bool SelectPointFromCoordsQualified(RenderFlags activePointQualifier, in Point2D coord, ref SurfacePoint result)
    {
        // 点の属性をセットし直してから取得する
        if (activePointQualifier != null && SetActivePointQualifier2(activePointQualifier) == false)
        {
            // Same null handling as the screen picker; the lookup uses map coordinates in the
            // active file.
            return false;
        }
        // result is passed by ref and filled on success.
        return SafeNativeMethods.SelectPointFromCoords(coord, ref result);
    }

    /* ☆ SelectAddFieldFromScreen
    --------------------------------------------- */
    /// <summary>
    /// スクリーン上の座標から点を取得してその付加情報の値を取得する
    /// </summary>
    public static bool SelectAddFieldFromScreenQualified(RenderFlags activePointQualifier, Point screenCoord, in Point3D offset, int addFieldPosition, ref double result)
    {
        // 点の属性をセットし直してから取得する
        if (activePointQualifier != null && SetActivePointQualifier2(activePointQualifier) == false)
        {
            // Shares the qualifier rule of the other single-file pickers.
            return false;
        }
        // addFieldPosition selects which additional field is read. ReadAddFields numbers these
        // from 0 in the native order, and the picked point's value for that field is written into
        // result.
        return SafeNativeMethods.SelectAddFieldFromScreen(screenCoord, offset, addFieldPosition, ref result);
    }

    /* ☆ SelectAddFieldFromCoords
        --------------------------------------------- */
    public static bool SelectAddFieldFromCoordsQualified(RenderFlags activePointQualifier, in Point2D coord, int addFieldPosition, ref double result)
    {
        // 点の属性をセットし直してから取得する
        if (activePointQualifier != null && SetActivePointQualifier2(activePointQualifier) == false)
        {
            // A null qualifier keeps the current one; a failed non-null one returns false with
            // result unchanged.
            return false;
        }
        // Map-coordinate version of the additional-field lookup above.
        return SafeNativeMethods.SelectAddFieldFromCoords(coord, addFieldPosition, ref result);
    }
    #endregion

    #region 点群の修復
    /* ☆ IsNeedToRepair
        --------------------------------------------- */
    /// <summary>
    /// 修復が必要なファイルが選択されているかどうか
    /// </summary>
    public static bool IsRepairNeeded()
    {
        // Answers for the file selected on the native side, so it is normally called before
        // RepairMpcdFile.
        return SafeNativeMethods.IsNeedToRepair();
    }

    /* ☆ RepairMPCDFile
        --------------------------------------------- */
    /// <summary>
    /// 選択しているfileが破損している場合に修復を行う。
    /// </summary>
    public static bool RepairMpcdFile(ShapeVisitor callback)
    {
        // Repairs the natively selected file in place; the callback is handed to the native
        // repair.
        return SafeNativeMethods.RepairMPCDFile(callback);
    }
    #endregion

    #region 点群の切り貼り
    /* ☆ FillGapsAddition
        --------------------------------------------- */
    /// <summary>
    /// 継ぎ足しを行ったmpcdファイルを生成
    /// </summary>
    public static bool FillGapsAddition2(PathResult target, RenderFlags activePointQualifier
        , string outputFileName, Tags fillGapsMode
        , double range, int zoomLevel
        , ShapeVisitor callback)
    {
        if (target != null && SelectTarget(target) == false)
        {
            return false;
        }
        if (activePointQualifier != null && SetActivePointQualifier2(activePointQualifier) == false)
        {
            return false;
        }
        // Writes a new file to outputFileName rather than changing the selected data.
        // ReadFillGapsAdditionDefault supplies a suggested range and zoomLevel for each quality.
        return SafeNativeMethods.FillGapsAddition(outputFileName, fillGapsMode, range, zoomLevel, callback);
    }

    public static void GetFillGapsAdditionDefaults(out double normalRange, out int normalZoomLevel
        , out double highRange, out int highZoomLevel)
    {
        // Two native lookups, Normal first and then High. Their success flags are not returned, so
        // callers only get the out values.
        ReadFillGapsAdditionDefault(Level7.Normal, out normalRange, out normalZoomLevel);
        ReadFillGapsAdditionDefault(Level7.High, out highRange, out highZoomLevel);
    }

    /* ☆ FillGapsAddition_GetDefaults
        --------------------------------------------- */
    public static bool ReadFillGapsAdditionDefault(Level7 quality, out double range, out int zoomLevel)
    {
        // The bool reports whether the native side had defaults for the requested quality.
        return SafeNativeMethods.FillGapsAddition_GetDefaults(quality, out range, out zoomLevel);
    }

    /* ☆ FillGapsReplacement
        --------------------------------------------- */
    /// <summary>
    /// 欠損箇所を埋める。
    /// </summary>
    public static bool FillGapsReplacement2(PathResult target, RenderFlags activePointQualifier
        , double range
        , ShapeVisitor callback)
    {
        if (target != null && SelectTarget(target) == false)
        {
            return false;
        }
        if (activePointQualifier != null && SetActivePointQualifier2(activePointQualifier) == false)
        {
            return false;
        }
        // Works on the selected data without an output file, unlike FillGapsAddition2, and takes
        // only a range.
        return SafeNativeMethods.FillGapsReplacement(range, callback);
    }

    public static void GetFillGapsReplacementDefaults(out double normalRange, out double highRange)
    {
        ReadFillGapsReplacementDefault(Level7.Normal, out normalRange);
        // Same two-quality pattern as GetFillGapsAdditionDefaults, but with a range only.
        ReadFillGapsReplacementDefault(Level7.High, out highRange);
    }

    /* ☆ FillGapsReplacement_GetDefaults
        --------------------------------------------- */
    public static bool ReadFillGapsReplacementDefault(Level7 quality, out double range)
    {
        // The bool reports whether a default range exists for the quality.
        return SafeNativeMethods.FillGapsReplacement_GetDefaults(quality, out range);
    }
    #endregion

    #region 不定形な切り貼り
    /// <summary>
    /// 不定形領域の切り出しを行う
    /// </summary>
    public static bool CalculateCrossSectionBlocks(int id, RenderFlags activePointQualifier
        , Box2D section, double widthS, double widthE
        , int zoomLevel
        , ShapeVisitor callback)
    {
        // There is no null option for the target here: PathResult.Empty is always applied, and a
        // failure stops the calculation.
        if (SelectTarget(PathResult.Empty) == false)
        {
            return false;
        }
        if (activePointQualifier != null && SetActivePointQualifier2(activePointQualifier) == false)
        {
            return false;
        }
        // Stores the section result under id on the native side. GetCrossSectionPoints,
        // ViewCrossSection3 and ClearCrossSection3 address it later by that same id.
        return SafeNativeMethods.CalculateCrossSection(id, section, widthS, widthE, zoomLevel, callback);
    }

    /// <summary>
    /// 不定形領域の切り出しを行った結果の点数を取得する関数。
    /// </summary>
    public static unsafe bool GetCrossSectionPoints(int id, ref int resultPointCount, Bounds2D range)
    {
        // A local null pointer stands in for the result buffer and is discarded after the call.
        // Only resultPointCount, and whatever the native side writes into range, reach the caller.
        byte* p = null;
        return SafeNativeMethods.GetCrossSection(id, ref p, ref resultPointCount, range);
    }

    public static unsafe bool GetCrossSectionPointsRaw(int id, ref byte* resultPointer, ref int resultPointCount, Bounds2D range)
    {
        // resultPointer receives a pointer into native data and resultPointCount the number of
        // points it covers. The caller reads the bytes according to the native record layout.
        return SafeNativeMethods.GetCrossSection(id, ref resultPointer, ref resultPointCount, range);
    }

    /// <summary>
    /// 横断図を点群ビューワ上で表示するようにする
    /// </summary>
    public static bool ViewCrossSection3(int id, Point3D offset, SurfaceStyle convParam, RenderFlags activePointQualifier)
    {
        // Shows section id in the viewer with the given offset, conversion parameters and
        // qualifier.
        return SafeNativeMethods.ViewCrossSection(id, offset, convParam, activePointQualifier);
    }

    /// <summary>
    /// 横断図を点群ビューワ上で線として表示するようにする
    /// </summary>
    public static bool ViewCrossSectionLines2(int id, Point3D offset
        , SurfaceStyle convParam
        , RenderFlags activePointQualifier, float lineWidth)
    {
        // Same as ViewCrossSection3, but drawn as lines whose width is given as a float.
        return SafeNativeMethods.ViewCrossSectionLines(id, offset, convParam, activePointQualifier, lineWidth);
    }

    /// <summary>
    /// 指定されたIDの横断面を開放する。
    /// </summary>
    public static bool ClearCrossSection3(int id)
    {
        // Frees only the section stored under id.
        return SafeNativeMethods.ClearCrossSection(id);
    }

    public static bool ClearAllCrossSections3()
    {
        // Frees every stored section regardless of id.
        return SafeNativeMethods.ClearAllCrossSections();
    }
    #endregion


    /// <summary>
    /// 点群データを既定の設定でエクスポートする
    /// </summary>
    public static bool ExportDefaultData(string outputFileName, RenderFlags activePointQualifier, ShapeVisitor callback)
    {
        // Calls ExportDataToFile with PathResult.Empty as target, step distance 0, null data types
        // and ElementPlacement.Default. Because null data types make SetExportDataTypes return
        // early, the data-type list stays as ExportData_ResetParameters leaves it.
        return ExportDataToFile(outputFileName, PathResult.Empty, activePointQualifier, 0d, null, ElementPlacement.Default, callback);
    }


    #region Coloring
    /// <summary>
    /// ポイントデータから付加情報ファイルの作成を行う。
    /// </summary>
    public static bool ColorPoints(PathResult target, RenderFlags activePointQualifier
        , string folderName
        , Id64 coloringMode
        , ShapeVisitor callback)
    {
        if (target != null && SelectTarget(target) == false)
        {
            return false;
        }
        if (activePointQualifier != null && SetActivePointQualifier2(activePointQualifier) == false)
        {
            return false;
        }
        // After the target and qualifier steps, the native side writes the additional-information
        // output under folderName using coloringMode.
        return SafeNativeMethods.Coloring(folderName, coloringMode, callback);
    }
    #endregion


    #region mpcdデータの修正


    /* ☆ GetBlocks
    --------------------------------------------- */
    /// <summary>
    /// 該当mpcdデータをブロックの一覧で取得する
    /// </summary>
    public static unsafe List<ParticleBuffer> GetPointBlocks(PathResult target, RenderFlags activePointQualifier, ShapeVisitor callback)
    {
        // The collector owns the list that the native callback fills while GetBlocks runs.
        BlockCollector collector = new BlockCollector();
        if (target != null && SelectTarget(target) == false)
        {
            // A failed target selection returns null, which is different from the empty list a
            // successful call with no blocks would give.
            return null;
        }
        if (activePointQualifier != null && SetActivePointQualifier2(activePointQualifier) == false)
        {
            return null;
        }
        // The list is created only after both setup steps succeed. AddBlock appends to it, so it
        // must exist before GetBlocks starts calling back.
        collector.Blocks = new List<ParticleBuffer>();
        // The native side calls AddBlock once per block during this call. A false return discards
        // whatever was collected and yields null.
        if (SafeNativeMethods.GetBlocks(callback, new VisitCallback(collector.AddBlock)) == false)
        {
            return null;
        }
        // May be empty when the native side sends no blocks.
        return collector.Blocks;
    }

    public static unsafe bool RefreshBlocks(List<ParticleBuffer> blocks, ShapeVisitor callback)
    {
        // blocks is usually the list from GetPointBlocks, after its buffers have been changed.
        foreach (ParticleBuffer obj in blocks)
        {
            // Each buffer is reinterpreted as SurfacePoint* and sent back with its Count, and with
            // its Stamp as the native block id.
            if (SafeNativeMethods.RefreshBlock((SurfacePoint*)(void*)obj.Buffer,
                obj.Count, obj.Stamp) == false)
            {
                // The first failed block stops the loop. Later blocks are not written back and
                // RefreshZooms is skipped.
                return false;
            }
        }
        // The zoom levels are rebuilt once, after every block has been written back, rather than
        // once per block.
        return SafeNativeMethods.RefreshZooms(callback);
    }

    /* ☆ RefreshZooms
        --------------------------------------------- */
    /// <summary>
    /// システムに保存された主に付加情報の値を見て情報を再計算して表示階層を再計算する。
    /// </summary>
    public static bool RefreshZooms2(ShapeVisitor callback)
    {
        // The same rebuild that ends RefreshBlocks, without writing any block data first.
        return SafeNativeMethods.RefreshZooms(callback);
    }


    /* ☆ GetBlockIndexFromCoords
        --------------------------------------------- */
    /// <summary>
    /// 指定した [X座標Y座標] から可視化のブロック上のインデックスを求める
    /// </summary>
    public static bool GetBlockIndexFromCoords2(Point2D coords, ref Point index)
    {
        // Maps X/Y coordinates to a block grid index. GetCoordsFromBlockIndex2 goes the other way.
        return SafeNativeMethods.GetBlockIndexFromCoords(coords, ref index);
    }

    /* ☆ GetCoordsFromBlockIndex
        --------------------------------------------- */
    /// <summary>
    /// 指定した可視化のブロック上のインデックスから
    /// [X座標Y座標] を求める
    /// </summary>
    public static bool GetCoordsFromBlockIndex2(Point index, ref Point2D coords)
    {
        // index is passed by value and coords is filled by ref; the bool reports whether the index
        // could be mapped.
        return SafeNativeMethods.GetCoordsFromBlockIndex(index, ref  coords);
    }
    #endregion


    /// <summary>
    /// 全表示の時にフィルタのプレビュー表示機能を使うかどうかを指定する。
    /// </summary>
    /// <param name="active">使う場合true</param>
    public static bool SetFilterPreview(bool active)
    {
        // The bool that comes back is the native result of setting the mode.
        return SafeNativeMethods.SetFilterPreviewMode(active);
    }

    /// <summary>
    /// 全表示の時にフィルタのプレビュー表示機能を使うかどうかを取得する。
    /// </summary>
    public static bool IsFilterPreview()
    {
        return SafeNativeMethods.IsFilterPreviewMode();
    }

    public static string GetViewStatistics4()
    {
        // The capacity of 10001 is passed as the length limit. A failed call returns string.Empty,
        // never null.
        StringBuilder text = new StringBuilder(10001);
        if (SafeNativeMethods.GetViewStatistics(text, text.Capacity))
        {
            return text.ToString();
        }
        return string.Empty;
    }


    public static bool CalculateHeightRangeFromFile(Range range)
    {
        // PathResult.Empty is applied as the target first; the computation runs even if that
        // selection returns false.
        SelectTarget(PathResult.Empty);
        // The range type is fixed to Units.HeigtRangeRightTop, and range is filled in place by the
        // native call.
        return SafeNativeMethods.CalculateHeightRange(Units.HeigtRangeRightTop, range);
    }


    public static bool CalculateContours3(string outputFileName, int fillRange, int zoomLevel, Kind2 distancePair
        , bool oneLevel, double height, Alignment2 calculateMode, PointKey filteringParams
        , ShapeVisitor callback)
    {
        // No target or qualifier step: the contours are computed from the current native state and
        // written to outputFileName.
        return SafeNativeMethods.CalculateContours(outputFileName, fillRange, zoomLevel, distancePair
            , oneLevel, height, calculateMode, filteringParams, callback);
    }



    /// <summary>
    /// Evaluates a triangulation polyline smoothing and filtering paramters.
    /// </summary>
    public static bool GetContourDefaults(Stage2 quality, out double angleMin, out double angleMax
        , out double minRouteLength, out double minLengthDifference
        , out int fillRange, out int zoomLevel)
    {
        // quality selects a preset, and all six tuning values come back through out parameters so
        // they can be fed to CalculateContours3.
        return SafeNativeMethods.CalculateContours_GetDefaults(quality
            , out angleMin, out angleMax
            , out minRouteLength, out minLengthDifference
            , out fillRange, out zoomLevel);
    }

    #region Compare
    /// <summary>
    /// 二つの点群座標を比較してファイルを作る
    /// </summary>
    public static bool ComparePointClouds(int fileID1, int fileID2, string outputFilePath
        , ShapeVisitor callback)
    {
        // Uses two ids from OpenMpcdFile rather than the active selection and writes the
        // comparison to outputFilePath.
        return SafeNativeMethods.Compare(fileID1, fileID2, outputFilePath, callback);
    }

    #endregion

    public static bool CalculateRegressionPlane(PathResult target, RenderFlags activePointQualifier
        , ref Point3D origin, ref Point3D normal, ShapeVisitor callback)
    {
        if (target != null && SelectTarget(target) == false)
        {
            return false;
        }
        if (activePointQualifier != null && SetActivePointQualifier2(activePointQualifier) == false)
        {
            return false;
        }
        // origin and normal are passed by ref and receive the fitted plane computed from the data
        // chosen by the two setup steps.
        return SafeNativeMethods.CalculateRegressPlane(ref origin, ref normal, callback);
    }

    public static bool CountPointsInLevel(PathResult target, RenderFlags activePointQualifier
        , int zoomLevel, int fillRage, out long pointCount)
    {
        // Set up front so that pointCount has a value even on the early false returns below.
        pointCount = 0L;
        if (target != null && SelectTarget(target) == false)
        {
            return false;
        }
        if (activePointQualifier != null && SetActivePointQualifier2(activePointQualifier) == false)
        {
            return false;
        }
        // ulong.MaxValue is the native failure marker. A count such as 1,500 passes through to
        // pointCount unchanged.
        ulong count = SafeNativeMethods.CalculatePointCountInLevel(zoomLevel, fillRage);
        // The cast runs before the failure test. With ulong.MaxValue, the default unchecked
        // conversion gives -1, so a failed call leaves pointCount at -1 while returning false.
        pointCount = (long)count;
        return count != ulong.MaxValue;
    }

    public static double CalculatePointsLossRateFor(PathResult target, RenderFlags activePointQualifier
        , Point2D offset, double angle, double areaSize, double calcInterval, int thresholdNumber, ShapeVisitor callback)
    {
        if (target != null && SelectTarget(target) == false)
        {
            // A setup failure returns 0.0, the same value a real zero loss rate would give, so the
            // result alone does not reveal the failure.
            return 0d;
        }
        if (activePointQualifier != null && SetActivePointQualifier2(activePointQualifier) == false)
        {
            return 0d;
        }
        // offset, angle, areaSize, calcInterval and thresholdNumber go straight to the native
        // calculation, whose double result is returned as is.
        return SafeNativeMethods.CalculatePointsLossRate(offset, angle, areaSize, calcInterval, thresholdNumber, callback);
    }

    public static bool CountGridPoints2(PathResult target, RenderFlags activePointQualifier
        , string outputFileName, Point2D offset, double areaWidth, double areaHeight
        , double calcInterval
        , ShapeVisitor callback)
    {
        if (target != null && SelectTarget(target) == false)
        {
            return false;
        }
        if (activePointQualifier != null && SetActivePointQualifier2(activePointQualifier) == false)
        {
            return false;
        }
        // Counts points on a grid of calcInterval over an areaWidth by areaHeight area starting at
        // offset, and writes the counts to outputFileName.
        return SafeNativeMethods.CountGridPoints(outputFileName, offset, areaWidth, areaHeight, calcInterval, callback);
    }

    public static bool ExportGeometry(string mpcdLayerName
        , Markers exportObject
        , PathResult target
        , RenderFlags activePointQualifierPointCloud, RenderFlags activePointQualifierMesh
        , SurfaceStyle convParamPt, SurfaceStyle convParamMesh
        , Phase2 squareMeshNormalMode
        , int zoomLevel, int textureZoomLevel
        , ShapeVisitor callback)
    {
        // Only the target step applies here. The point-cloud and mesh qualifiers are passed
        // separately to the native exporter instead of going through SetActivePointQualifier2.
        if (target != null && SelectTarget(target) == false)
        {
            return false;
        }
        // Point-cloud and mesh data each get their own qualifier and conversion parameters.
        // zoomLevel and textureZoomLevel are passed through unchanged.
        return SafeNativeMethods.GeometryExporter_AddMpcdData(mpcdLayerName
            , exportObject, activePointQualifierPointCloud
            , activePointQualifierMesh, convParamPt, convParamMesh
            , squareMeshNormalMode
            , zoomLevel, textureZoomLevel, callback);
    }

    public static bool SetLanguage3(string name)
    {
        // Passes the name to the native side as a UTF-16 string.
        return SafeNativeMethods.SetLanguage(name);
    }

    /// <summary>
    /// 1点あたりのデータサイズ [BYTE] を求める
    /// </summary>
    public static int ComputeRecordSize()
    {
        // Byte width of each field type. None contributes 0, and signed and unsigned types of the
        // same width count the same.
        Dictionary<Snap2, int> fieldSizes = new Dictionary<Snap2, int>();
        fieldSizes.Add(Snap2.None, 0);
        fieldSizes.Add(Snap2.Int8, 1);
        fieldSizes.Add(Snap2.Int16, 2);
        fieldSizes.Add(Snap2.Int32, 4);
        fieldSizes.Add(Snap2.Int64, 8);
        fieldSizes.Add(Snap2.UInt8, 1);
        fieldSizes.Add(Snap2.UInt16, 2);
        fieldSizes.Add(Snap2.UInt32, 4);
        fieldSizes.Add(Snap2.UInt64, 8);
        fieldSizes.Add(Snap2.Float, 4);
        fieldSizes.Add(Snap2.Double, 8);

        // The additional-field list comes from the currently selected file.
        ItemDefinition[] fields = ReadAddFields();
        // Starts from the marshalled size of one SurfacePoint and adds the extra fields to it.
        int size = Marshal.SizeOf(typeof(SurfacePoint));
        foreach (ItemDefinition field in fields)
        {
            // Fields whose IsVisible is set (the native constant flag) add nothing. For example,
            // with S bytes for SurfacePoint, a non-constant Int16 field and a non-constant Double
            // field, the result is S + 2 + 8.
            if (field.IsVisible)
            {
                continue;
            }
            // A Kind missing from the table makes the indexer throw KeyNotFoundException.
            size += fieldSizes[field.Kind];
        }
        return size;
    }

    public static Color[] GetDefaultColorPalette()
    {
        // A new array is built on every call, so callers may change the one they get. It holds 16
        // colours, and the last two are both black.
        return new Color[]
        {
            Color.FromArgb(255, 0, 255),
            Color.FromArgb(0, 255, 0),
            Color.FromArgb(255, 255, 0),
            Color.FromArgb(0, 255, 255),
            Color.FromArgb(255, 0, 0),
            Color.FromArgb(0, 0, 255),
            Color.FromArgb(0, 128, 128),
            Color.FromArgb(255, 128, 128),
            Color.FromArgb(255, 128, 0),
            Color.FromArgb(0, 128, 255),
            Color.FromArgb(128, 128, 0),
            Color.FromArgb(255, 128, 255),
            Color.FromArgb(128, 0, 255),
            Color.FromArgb(192, 192, 0),
            Color.FromArgb(0, 0, 0),
            Color.FromArgb(0, 0, 0)
        };
    }


    #region 点群のエクスポート処理
    /// <summary>
    /// 点群データをエクスポートする
    /// </summary>
    public static bool ExportDataToFile(string outputFileName, PathResult target, RenderFlags activePointQualifier
        , double stepDistance, ItemSet dataTypes, ElementPlacement lasProperties
        , ShapeVisitor callback)
    {
        // Same target and qualifier steps as the filters; either failure returns before any export
        // setting is touched.
        if (target != null && SelectTarget(target) == false)
        {
            return false;
        }
        if (activePointQualifier != null && SetActivePointQualifier2(activePointQualifier) == false)
        {
            return false;
        }
        // Reset comes before every setter, so each export call starts from the native defaults and
        // then gets only this call's settings.
        SafeNativeMethods.ExportData_ResetParameters();
        SafeNativeMethods.ExportData_SetOutputFileName(outputFileName);
        SafeNativeMethods.ExportData_SetStepDistance(stepDistance);
        // Every export path in this class fixes the sampling type to Flags2.Center.
        // FilterGridSampling2 and ReducePoints are the places where callers choose it.
        SafeNativeMethods.ExportData_SetSamplingType(Flags2.Center);
        // Null data types leave the list as reset; otherwise the list is rebuilt from dataTypes.
        SetExportDataTypes(dataTypes);
        SafeNativeMethods.ExportData_SetLasProperties(lasProperties);
        // Triggers the export with all the settings applied above; the callback is passed to this
        // final call.
        return SafeNativeMethods.ExportData(callback);
    }

    /// <summary>
    /// 点群データを座標変換してエクスポートする
    /// </summary>
    public static bool ExportTransformedData(string outputFileName, PathResult target, RenderFlags activePointQualifier
        , Matrix4 matrix, PointPredicate transformFunction
        , double stepDistance, SurfaceStyle blockConversionParameters
        , ItemSet dataTypes, ElementPlacement lasProperties
        , ShapeVisitor callback)
    {
        if (target != null && SelectTarget(target) == false)
        {
            return false;
        }
        if (activePointQualifier != null && SetActivePointQualifier2(activePointQualifier) == false)
        {
            return false;
        }
        SafeNativeMethods.ExportData_ResetParameters();
        // A null matrix or a null transform function is simply not set, so the reset state stays
        // in force. Both may be set together.
        if (matrix != null)
        {
            // The Matrix4 is converted into the MatrixBuffer form that the native setter takes.
            SafeNativeMethods.ExportData_SetTransformMatrix(new MatrixBuffer(matrix));
        }
        if (transformFunction != null)
        {
            SafeNativeMethods.ExportData_SetTransformFunction(transformFunction);
        }
        SafeNativeMethods.ExportData_SetOutputFileName(outputFileName);
        SafeNativeMethods.ExportData_SetStepDistance(stepDistance);
        SafeNativeMethods.ExportData_SetSamplingType(Flags2.Center);
        // Optional as well: when null, the block conversion parameters remain as the reset left
        // them.
        if (blockConversionParameters != null)
        {
            SafeNativeMethods.ExportData_SetBlockConversionParameters(blockConversionParameters);
        }
        SetExportDataTypes(dataTypes);
        SafeNativeMethods.ExportData_SetLasProperties(lasProperties);
        // Runs the same ExportData trigger as ExportDataToFile, now with the transform settings in
        // place.
        return SafeNativeMethods.ExportData(callback);
    }

    /// <summary>
    /// 指定したxy座標リストファイルパスで指定しているファイル群の
    /// 点群データをエクスポートする
    /// </summary>
    public static bool ExportXyListData(string outputFileName, PathResult target, RenderFlags activePointQualifier
        , string xyCoordFilePath
        , ItemSet dataTypes, ElementPlacement lasProperties
        , ShapeVisitor callback)
    {
        if (target != null && SelectTarget(target) == false)
        {
            return false;
        }
        if (activePointQualifier != null && SetActivePointQualifier2(activePointQualifier) == false)
        {
            return false;
        }
        // No step distance is set in this path, so the reset value applies.
        SafeNativeMethods.ExportData_ResetParameters();
        SafeNativeMethods.ExportData_SetOutputFileName(outputFileName);
        SafeNativeMethods.ExportData_SetSamplingType(Flags2.Center);
        SetExportDataTypes(dataTypes);
        SafeNativeMethods.ExportData_SetLasProperties(lasProperties);
        // The point source is the list of files in xyCoordFilePath, passed to a separate trigger
        // instead of ExportData.
        return SafeNativeMethods.ExportDataFromXyList(xyCoordFilePath, callback);
    }


    /// <summary>
    /// 指定したファイルインデックスの点群データをエクスポートする
    /// </summary>
    public static bool ExportDataByIndex(string outputFileName, PathResult target, RenderFlags activePointQualifier
        , double stepDistance, ItemSet dataTypes, ElementPlacement lasProperties
        , int fileIndex
        , ShapeVisitor callback)
    {
        if (target != null && SelectTarget(target) == false)
        {
            return false;
        }
        if (activePointQualifier != null && SetActivePointQualifier2(activePointQualifier) == false)
        {
            return false;
        }
        SafeNativeMethods.ExportData_ResetParameters();
        SafeNativeMethods.ExportData_SetOutputFileName(outputFileName);
        // Same settings as ExportDataToFile. Only the trigger differs: it receives fileIndex.
        SafeNativeMethods.ExportData_SetStepDistance(stepDistance);
        SafeNativeMethods.ExportData_SetSamplingType(Flags2.Center);
        SetExportDataTypes(dataTypes);
        SafeNativeMethods.ExportData_SetLasProperties(lasProperties);
        return SafeNativeMethods.ExportDataByFileIndex(fileIndex, callback);
    }

    /// <summary>
    /// 選択したブロックの点群データをエクスポートする
    /// </summary>
    public static bool ExportSelectedData(RenderFlags activePointQualifier, ItemGroup exportBlocks
        , double stepDistance, ItemSet dataTypes, ElementPlacement lasProperties
        , ShapeVisitor callback)
    {
        // No target step here: the data to export is chosen by exportBlocks instead.
        if (activePointQualifier != null && SetActivePointQualifier2(activePointQualifier) == false)
        {
            return false;
        }
        SafeNativeMethods.ExportData_ResetParameters();
        // Must come after the reset and before the trigger. No output file name is set in this
        // path; the block set's Name is what reaches the native side.
        SetExportBlocks(exportBlocks);
        SafeNativeMethods.ExportData_SetStepDistance(stepDistance);
        SafeNativeMethods.ExportData_SetSamplingType(Flags2.Center);
        SetExportDataTypes(dataTypes);
        SafeNativeMethods.ExportData_SetLasProperties(lasProperties);
        return SafeNativeMethods.ExportData(callback);
    }

    /// <summary>
    /// 選択したブロックの点群データを座標変換してエクスポートする
    /// </summary>
    public static bool ExportSelectedTransformedData(RenderFlags activePointQualifier, ItemGroup exportBlocks
        , Matrix4 matrix, PointPredicate transformFunction
        , double stepDistance, SurfaceStyle blockConversionParameters
        , ItemSet dataTypes, ElementPlacement lasProperties
        , ShapeVisitor callback)
    {
        if (activePointQualifier != null && SetActivePointQualifier2(activePointQualifier) == false)
        {
            return false;
        }
        SafeNativeMethods.ExportData_ResetParameters();
        // Sets the block selection first, then the optional matrix and function, in the same way
        // as ExportTransformedData.
        SetExportBlocks(exportBlocks);
        if (matrix != null)
        {
            SafeNativeMethods.ExportData_SetTransformMatrix(new MatrixBuffer(matrix));
        }
        if (transformFunction != null)
        {
            SafeNativeMethods.ExportData_SetTransformFunction(transformFunction);
        }
        SafeNativeMethods.ExportData_SetStepDistance(stepDistance);
        SafeNativeMethods.ExportData_SetSamplingType(Flags2.Center);
        if (blockConversionParameters != null)
        {
            SafeNativeMethods.ExportData_SetBlockConversionParameters(blockConversionParameters);
        }
        SetExportDataTypes(dataTypes);
        SafeNativeMethods.ExportData_SetLasProperties(lasProperties);
        // Triggers the export of the chosen blocks with the transform applied.
        return SafeNativeMethods.ExportData(callback);
    }

    /// <summary>
    /// Shared by all export paths. A null set returns at once, leaving the native data-type list as
    /// the reset made it.
    /// </summary>
    private static void SetExportDataTypes(ItemSet dataTypes)
    {
        if (dataTypes == null)
        {
            return;
        }
        // The text reader range is set before the list is cleared and filled. The native list then
        // follows the order of dataTypes.Items, each entry sent as its Label and Kind.
        SafeNativeMethods.ExportData_SetTxtReader(dataTypes.Range);
        SafeNativeMethods.ExportData_ClearDataTypes();
        foreach (ItemDefinition item in dataTypes.Items)
        {
            SafeNativeMethods.ExportData_AddDataType(item.Label, item.Kind);
        }
    }

    /// <summary>
    /// Flattens the block set into one tab-separated string of five values per entry: key, Min.X,
    /// Min.Y, Max.X, Max.Y. For key "A" with Min (1,2) and Max (3,4), the string gets
    /// "A\t1\t2\t3\t4\t", trailing tab included.
    /// </summary>
    private static void SetExportBlocks(ItemGroup exportBlocks)
    {
        StringBuilder selectorBlockString = new StringBuilder();
        foreach (ItemEntry entry in exportBlocks.Entries)
        {
            selectorBlockString.Append(entry.Key);
            selectorBlockString.Append("\t");
            // Numbers are appended with StringBuilder's default formatting, which follows the
            // current culture.
            selectorBlockString.Append(entry.Value.Min.X);
            selectorBlockString.Append("\t");
            selectorBlockString.Append(entry.Value.Min.Y);
            selectorBlockString.Append("\t");
            selectorBlockString.Append(entry.Value.Max.X);
            selectorBlockString.Append("\t");
            selectorBlockString.Append(entry.Value.Max.Y);
            selectorBlockString.Append("\t");
        }
        // Entries.Count tells the native side how many five-value groups the string holds, and
        // Name goes as its fileNames argument. An empty set sends an empty string with count 0.
        SafeNativeMethods.ExportData_SetExportBlocks(exportBlocks.Name, selectorBlockString.ToString(), exportBlocks.Entries.Count);
    }
    #endregion


    /* ☆ FilterSurface
    --------------------------------------------- */
    /// <summary>
    /// サーフェス化を行う
    /// </summary>
    public static bool FilterSurface2(PathResult target, RenderFlags activePointQualifier,
    double radiusMeters, double heightRange,
    double sphereRadius, double angle,
    Toggle leavePointDirection,
    ShapeVisitor callback)
    {
        if (target != null && SelectTarget(target) == false)
        {
            return false;
        }
        if (activePointQualifier != null && SetActivePointQualifier2(activePointQualifier) == false)
        {
            return false;
        }
        // radiusMeters, heightRange, sphereRadius and angle are passed in that order.
        // leavePointDirection is passed as well.
        return SafeNativeMethods.FilterSurface(radiusMeters, heightRange,sphereRadius, angle, leavePointDirection, callback);
    }


    /* ☆ FilterGridSampling
    --------------------------------------------- */
    /// <summary>
    /// グリッドサンプリング処理を行う。
    /// </summary>
    public static bool FilterGridSampling2(PathResult target, RenderFlags activePointQualifier,
    double distance,
    Flags2 samplingType,
    ShapeVisitor callback)
    {
        if (target != null && SelectTarget(target) == false)
        {
            return false;
        }
        if (activePointQualifier != null && SetActivePointQualifier2(activePointQualifier) == false)
        {
            return false;
        }
        // distance is the grid size, and samplingType picks the representative point in each cell.
        return SafeNativeMethods.FilterGridSampling(distance, samplingType, callback);
    }


    /// <summary>
    /// 最近点が指定した値以内の点を対象にフィルタ。
    /// </summary>
    public static bool FilterNearestPoints2(double tolerance,
  Toggle leavePointDirection,
  ShapeVisitor callback)
    {
        // Runs on the current native target and qualifier without changing them.
        // FilterNearestPointsChecked adds the two setup steps in front of it.
        return SafeNativeMethods.FilterNearestPoints(tolerance, leavePointDirection, callback);
    }

    /// <summary>
    /// 最近点が指定した値以内の点を対象にフィルタ。
    /// </summary>
    public static bool FilterNearestPointsChecked(PathResult target, RenderFlags activePointQualifier,
        double tolerance,
        Toggle leavePointDirection,
        ShapeVisitor callback)
    {
        if (target != null && SelectTarget(target) == false)
        {
            return false;
        }
        if (activePointQualifier != null && SetActivePointQualifier2(activePointQualifier) == false)
        {
            return false;
        }
        // Reuses FilterNearestPoints2 once the target and qualifier have been applied.
        return FilterNearestPoints2(tolerance, leavePointDirection, callback);
    }


    /* ☆ FilterHeightDifference
    --------------------------------------------- */
    /// <summary>
    /// 高さの差で点を取り除く
    /// </summary>
    public static bool FilterHeightDifference2(PathResult target, RenderFlags activePointQualifier,
    int separationLevel,
    double maxDifference,
    Toggle leavePointDirection,
    ShapeVisitor callback)
    {
        if (target != null && SelectTarget(target) == false)
        {
            return false;
        }
        if (activePointQualifier != null && SetActivePointQualifier2(activePointQualifier) == false)
        {
            return false;
        }
        // separationLevel and maxDifference go unchanged to the native height-difference filter.
        return SafeNativeMethods.FilterHeightDifference(separationLevel, maxDifference, leavePointDirection, callback);
    }


    /* ☆ FilterTrash
    --------------------------------------------- */
    /// <summary>
    /// ゴミ点を除去する
    /// </summary>
    /// <param name="radiusMeters">円の半径</param>
    public static bool FilterTrash2(PathResult target, RenderFlags activePointQualifier,
    double difference,
    double radiusMeters, double accuracy, bool flatOnly,
    Sort targetType,
    ShapeVisitor callback)
    {
        if (target != null && SelectTarget(target) == false)
        {
            return false;
        }
        if (activePointQualifier != null && SetActivePointQualifier2(activePointQualifier) == false)
        {
            return false;
        }
        // flatOnly and targetType are passed with difference, radiusMeters and accuracy.
        return SafeNativeMethods.FilterTrash(difference,
            radiusMeters, accuracy, flatOnly,
            targetType, callback);
    }


    /* ☆ FilterBuildings
    --------------------------------------------- */
    /// <summary>
    /// 建物フィルタを指定して、点を消去する。
    /// </summary>
    /// <param name="roofHeight">建物の屋根の高さ</param>
    /// <param name="maxArea">最大エリア。これより大きいエリアは建物として認識しない</param>
    public static bool FilterBuildings2(PathResult target, RenderFlags activePointQualifier,
    double wallsHeight,
    double roofHeight,
    double maxArea,
    ShapeVisitor callback)
    {
        if (target != null && SelectTarget(target) == false)
        {
            return false;
        }
        if (activePointQualifier != null && SetActivePointQualifier2(activePointQualifier) == false)
        {
            return false;
        }
        // wallsHeight, roofHeight and maxArea are passed straight to the native building filter.
        return SafeNativeMethods.FilterBuildings(wallsHeight, roofHeight, maxArea, callback);
    }


    /// <summary>
    /// 指定したレベル毎の倍率を求める
    /// </summary>
    public static Dictionary<int, double> ComputeScaleByLevel(int minLevel, int maxLevel)
    {
        // Constants are loaded from the selected file before the range check, so the native call
        // happens even when null is returned.
        MeasurementRecord constants = new MeasurementRecord();
        LoadMpcdConstants(constants);
        // Returns null when maxLevel is not above minLevel, so a single level (min equal to max)
        // also gives null here.
        if (maxLevel - minLevel <= 0)
        {
            return null;
        }
        Dictionary<int, double> result = new Dictionary<int, double>();
        for (int level = minLevel; level <= maxLevel; level++)
        {
            // The divisor is 2^level truncated to int. Level 3 gives 8, so its value is Radius /
            // 8, and each level halves the previous one.
            int divisor = (int)Math.Pow(2d, (double)level);
            result[level] = constants.Radius / divisor;
        }
        return result;
    }

    /// <summary>
    /// 指定したレベル毎のオフセットを求める
    /// </summary>
    public static Dictionary<int, double> ComputeOffsetByLevel(int minLevel, int maxLevel)
    {
        // Like ComputeScaleByLevel, the native constants are read before the range is checked.
        MeasurementRecord constants = new MeasurementRecord();
        LoadMpcdConstants(constants);
        // Only maxLevel below minLevel returns null, so min equal to max gives a one-entry result
        // here.
        if (maxLevel - minLevel < 0)
        {
            return null;
        }
        Dictionary<int, double> result = new Dictionary<int, double>();
        for (int level = minLevel; level <= maxLevel; level++)
        {
            // The multiplier is 2^(level-1) truncated to int. Level 1 gives 1 and level 3 gives 4,
            // so offsets double per level; level 0 gives Pow = 0.5, which truncates to 0, so its
            // offset is 0.
            int multiplier = (int)Math.Pow(2d, (double)(level - 1));
            result[level] = constants.Weight * multiplier;
        }
        return result;
    }


    /* ☆ FilterAdditionalVariable
    --------------------------------------------- */
    public static bool FilterAdditionalVariable2(PathResult target, RenderFlags activePointQualifier
        , int addDataPosition, Range filterRange
        , CommandId filterType, Sort targetType
        , ShapeVisitor callback)
        {
            if (target != null && SelectTarget(target) == false)
            {
                return false;
            }
            if (activePointQualifier != null && SetActivePointQualifier2(activePointQualifier) == false)
            {
                return false;
            }
            // addDataPosition picks the additional field to test against filterRange; filterType
            // and targetType are passed to the native filter along with it.
            return SafeNativeMethods.FilterAdditionalVariable(addDataPosition, filterRange, filterType, targetType, callback);
        }

    /// <summary>
    /// 指定したファイルを las に見立てて、分類コードの変換を行う
    /// </summary>
    public static bool FilterLasClassify2(PathResult target, RenderFlags activePointQualifier
        , List<Tuple<int, CommandId>> coords, ShapeVisitor callback)
    {
        if (target != null && SelectTarget(target) == false)
        {
            return false;
        }
        if (activePointQualifier != null && SetActivePointQualifier2(activePointQualifier) == false)
        {
            return false;
        }
        // Builds a tab-separated conversion table of "from\tto\t" pairs. An entry (2, x) where x
        // converts to 6 appends "2\t6\t". An empty list sends an empty string.
        StringBuilder convTable = new StringBuilder();
        foreach (var item in coords)
        {
            convTable.Append(item.Item1);
            convTable.Append("\t");
            // The CommandId is written as its integer value, not its name.
            convTable.Append((int)item.Item2);
            convTable.Append("\t");
        }
        return SafeNativeMethods.FilterLasClassify(convTable.ToString(), callback);
    }

    /* ☆ FilterRegression
    --------------------------------------------- */
    public static bool FilterRegression2(PathResult target, RenderFlags activePointQualifier
        , double heightRange
        , double radiusMeters
        , Sort targetType
        , ShapeVisitor callback)
        {
            if (target != null && SelectTarget(target) == false)
            {
                return false;
            }
            if (activePointQualifier != null && SetActivePointQualifier2(activePointQualifier) == false)
            {
                return false;
            }
            // heightRange and radiusMeters go to the native regression filter together with
            // targetType.
            return SafeNativeMethods.FilterRegression(heightRange, radiusMeters, targetType, callback);
        }

    /* ☆ FilterColor
    --------------------------------------------- */
    public static bool FilterColor2(PathResult target, RenderFlags activePointQualifier
        , FloatVector min, FloatVector max
  , ShapeVisitor callback)
        {
            if (target != null && SelectTarget(target) == false)
            {
                return false;
            }
            if (activePointQualifier != null && SetActivePointQualifier2(activePointQualifier) == false)
            {
                return false;
            }
            // min and max bound the colours the native filter tests against.
            return SafeNativeMethods.FilterColor(min, max, callback);
        }


    /// <summary>
    /// 横断図の抽出を行う
    /// </summary>
    public static bool FilterCrossSection2(PathResult target, RenderFlags activePointQualifier,
    double direction, double step,
    Roles actions,
    double calculationStep, double toleranceAngle,
    Toggle leavePointDirection,
    double includedAngle,
    Options targetDirectionFlags, double acceptableWidth,
    ShapeVisitor callback)
    {
        if (target != null && SelectTarget(target) == false)
        {
            return false;
        }
        if (activePointQualifier != null && SetActivePointQualifier2(activePointQualifier) == false)
        {
            return false;
        }
        // Ten values are forwarded in the order of the native signature. Reordering parameters
        // here without changing the DllImport would send values to the wrong arguments.
        return SafeNativeMethods.FilterCrossSection(direction, step,
            actions, calculationStep, toleranceAngle, leavePointDirection,
            includedAngle, targetDirectionFlags, acceptableWidth,
            callback);
    }

    public static double GetFilterDefaultParameter2(CommandId filterType, int parameterIndex, double coeff)
    {
        // Returns the native default value for one parameter of the given filter. parameterIndex
        // picks the parameter and coeff is passed with it.
        return SafeNativeMethods.GetFilterDefaultParameter(filterType, parameterIndex, coeff);
    }

    /// <summary>
    /// 高さの範囲でフィルタする
    /// </summary>
    public static bool FilterHeight2(PathResult target, RenderFlags activePointQualifier
        , Range filterRange, Encoding2 rangeSettings
        , ShapeVisitor callback)
    {
        if (target != null && SelectTarget(target) == false)
        {
            return false;
        }
        if (activePointQualifier != null && SetActivePointQualifier2(activePointQualifier) == false)
        {
            return false;
        }
        // filterRange is the height band, and rangeSettings tells the native side how to treat it.
        return SafeNativeMethods.FilterHeight(filterRange, rangeSettings, callback);
    }

    /* ☆ ReducePointCount
    --------------------------------------------- */
    /// <summary>
    /// 点群データの点の数を指定して減らす。
    /// </summary>
    public static bool ReducePoints(ulong targetPointCount
        , double toleranceFactor, Flags2 samplingType
        , ref double samplingDistance
        , ShapeVisitor callback)
    {
        // No target or qualifier step. samplingDistance is passed by ref, so the native side can
        // read the caller's value and write a new one back.
        return SafeNativeMethods.ReducePointCount(targetPointCount
     , toleranceFactor, samplingType, ref samplingDistance, callback);
    }


    #region mpcdファイルの作成
    /// <summary>
    /// 点群ファイルからmpcdファイルを作成する
    /// </summary>
    public static bool MakeMpcdFile2(string[] fileNames, string outputFileName
        , ItemSet dataTypes, PointPredicate llToXyFunction
        , ShapeVisitor callback)
    {
        // The finally block runs the parameter reset even when a setter or the build throws, so
        // the settings of this build never reach a later one.
        try
        {
            // Null data types keep the native list as it was before this call.
            SetMakeDataTypes(dataTypes);
            SafeNativeMethods.MakeMpcdFile_SetLlToXyFunction(llToXyFunction);
            // The file names are joined into one string first; the build then runs with the
            // settings just applied.
            return SafeNativeMethods.MakeMpcdFile(JoinFileNames(fileNames), outputFileName, callback);
        }
        finally
        {
            SafeNativeMethods.MakeMpcdFile_ResetParameters();
        }
    }

    /// <summary>
    /// 変換行列を指定して点群ファイルからmpcdファイルを作成する
    /// </summary>
    public static bool MakeMpcdFileWithTransform(string[] fileNames, string outputFileName
        , ItemSet dataTypes, PointPredicate llToXyFunction
        , Matrix4 transformMatrix, Matrix4 viewMatrix, byte[] priorities
        , ShapeVisitor callback)
    {
        try
        {
            SetMakeDataTypes(dataTypes);
            SafeNativeMethods.MakeMpcdFile_SetLlToXyFunction(llToXyFunction);
            // Unlike the export paths, which skip a null matrix, a null here clears the transform
            // explicitly.
            if (transformMatrix != null)
            {
                SafeNativeMethods.MakeMpcdFile_SetTransformMatrix(new MatrixBuffer(transformMatrix));
            }
            else
            {
                // Clearing avoids reusing a matrix from earlier settings when none is given for
                // this build.
                SafeNativeMethods.MakeMpcdFile_ClearTransformMatrix();
            }
            if (viewMatrix != null)
            {
                // The view matrix follows the same set-or-clear rule as the transform matrix.
                SafeNativeMethods.MakeMpcdFile_SetViewMatrix(new MatrixBuffer(viewMatrix));
            }
            else
            {
                SafeNativeMethods.MakeMpcdFile_ClearViewMatrix();
            }
            // Priorities are applied last, right before the build.
            SetPriorities(priorities);
            return SafeNativeMethods.MakeMpcdFile(JoinFileNames(fileNames), outputFileName, callback);
        }
        finally
        {
            SafeNativeMethods.MakeMpcdFile_ResetParameters();
        }
    }

    /// <summary>
    /// 表示属性・変換パラメータを指定して点群ファイルからmpcdファイルを作成する
    /// </summary>
    public static bool MakeMpcdFileWithOptions(string[] fileNames, string outputFileName
        , ItemSet dataTypes, PointPredicate llToXyFunction
        , RenderFlags activePointQualifier, SurfaceStyle blockConversionParameters, Effects makePartOption
        , Matrix4 transformMatrix, Matrix4 viewMatrix, byte[] priorities
        , ShapeVisitor callback)
    {
        try
        {
            SetMakeDataTypes(dataTypes);
            SafeNativeMethods.MakeMpcdFile_SetLlToXyFunction(llToXyFunction);
            // The qualifier and the block conversion parameters are set only when non-null. The
            // make-part option is always sent.
            if (activePointQualifier != null)
            {
                SafeNativeMethods.MakeMpcdFile_SetActivePointQualifier(activePointQualifier);
            }
            if (blockConversionParameters != null)
            {
                SafeNativeMethods.MakeMpcdFile_SetBlockConversionParameters(blockConversionParameters);
            }
            // makePartOption is a value passed on every call, not optional like the two settings
            // above.
            SafeNativeMethods.MakeMpcdFile_SetMakePartParameters(makePartOption);
            if (transformMatrix != null)
            {
                SafeNativeMethods.MakeMpcdFile_SetTransformMatrix(new MatrixBuffer(transformMatrix));
            }
            else
            {
                SafeNativeMethods.MakeMpcdFile_ClearTransformMatrix();
            }
            if (viewMatrix != null)
            {
                SafeNativeMethods.MakeMpcdFile_SetViewMatrix(new MatrixBuffer(viewMatrix));
            }
            else
            {
                SafeNativeMethods.MakeMpcdFile_ClearViewMatrix();
            }
            SetPriorities(priorities);
            // Builds with every setting above; the finally block then resets them.
            return SafeNativeMethods.MakeMpcdFile(JoinFileNames(fileNames), outputFileName, callback);
        }
        finally
        {
            SafeNativeMethods.MakeMpcdFile_ResetParameters();
        }
    }

    public static void SetAddFileIndex(bool addFileIndex)
    {
        // A separate setter that is not part of any Make method's try/finally. It has to be called
        // before the Make call whose build it should affect.
        SafeNativeMethods.MakeMpcdFile_SetAddFileIndex(addFileIndex);
    }

    /// <summary>
    /// The file-creation counterpart of SetExportDataTypes: the text reader range is set, the list
    /// is cleared, and then each item's Label and Kind is added in order.
    /// </summary>
    private static void SetMakeDataTypes(ItemSet dataTypes)
    {
        if (dataTypes == null)
        {
            return;
        }
        SafeNativeMethods.MakeMpcdFile_SetTxtReader(dataTypes.Range);
        SafeNativeMethods.MakeMpcdFile_ClearDataTypes();
        foreach (ItemDefinition item in dataTypes.Items)
        {
            SafeNativeMethods.MakeMpcdFile_AddDataType(item.Label, item.Kind);
        }
    }

    /// <summary>
    /// Formats each file name with a format string looked up from StringTable and concatenates the
    /// results. An empty array gives an empty string.
    /// </summary>
    private static string JoinFileNames(string[] fileNames)
    {
        StringBuilder fileNamesString = new StringBuilder();
        foreach (string fileName in fileNames)
        {
            fileNamesString.AppendFormat(StringTable.Get(18889), (object)fileName);
        }
        return fileNamesString.ToString();
    }
    #endregion


    /// <summary>
    /// Holds the target list for GetBlocks' callback so that AddBlock, passed as a delegate, has
    /// somewhere to add each block.
    /// </summary>
    private sealed class BlockCollector
    {
        /// <summary>
        /// Assigned by GetPointBlocks right before the native call. AddBlock throws if it is still
        /// null when called.
        /// </summary>
        public List<ParticleBuffer> Blocks;

        public BlockCollector()
        {
        }

        /// <summary>
        /// Called by the native side once per block. The raw point pointer, count, id, grid index,
        /// bounds and cursor are wrapped as one ParticleBuffer.
        /// </summary>
        internal unsafe void AddBlock(SurfacePoint* pointsPointer, int pointCount, ulong blockID, Point index, Bounds3D bounds, Cursor2 cursor)
        {
            Blocks.Add(new ParticleBuffer(pointsPointer, pointCount, blockID, index, bounds, cursor));
        }
    }


    ////////////////////////////////////////////////////////////////
    /// ここから下はP/Invokeのソース群
    ////////////////////////////////////////////////////////////////
    [SuppressUnmanagedCodeSecurity]
    private static class SafeNativeMethods
    {
        /// <summary>
        /// Every DllImport below loads the same native library through this constant. The enclosing
        /// class is marked SuppressUnmanagedCodeSecurity, which on .NET Framework skips the
        /// per-call security stack walk.
        /// </summary>
        private const string WelmedexPointCloudDllName = "WelmedexPointCloud.dll";

        /// <summary>
        /// UnmanagedType.U1 marks a one-byte native bool. Without it, a bool return uses the
        /// default four-byte marshaling.
        /// </summary>
        [DllImport(WelmedexPointCloudDllName, EntryPoint = "GlewInit")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool GlewInit();

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "SetAsMainThread")]
        internal static extern void SetAsMainThread();

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "GetDllVersion")]
        internal static extern void GetDllVersion(ref int majorVersion, ref int minorVersion, ref int buildNumber);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "SelectPointFromScreen_AllFiles")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool SelectPointFromScreen_AllFiles(Point screenCoord, Point3D offset, ref SurfacePoint result);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "SelectPointFromCoords_AllFiles")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool SelectPointFromCoords_AllFiles(Point2D coord, out SurfacePoint result);

        /// <summary>
        /// The selection polygon goes as a raw pointer plus a point count, so the caller must pin
        /// the Point2D array for the whole call.
        /// </summary>
        [DllImport(WelmedexPointCloudDllName, EntryPoint = "SetSelection_AllFiles")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern unsafe bool SetSelection_AllFiles(Fill2 selectMode, Point2D* selectionPoints, int selectionPointCount, [MarshalAs(UnmanagedType.U1)] bool inverse, Point3D offset);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "SetActivePointQualifier_AllFiles")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool SetActivePointQualifier_AllFiles(RenderFlags activePointQualifier);

        /// <summary>
        /// Every entry that takes a string or StringBuilder declares CharSet.Unicode, so text
        /// crosses as UTF-16. The file names arrive as the single string built by JoinFileNames.
        /// </summary>
        [DllImport(WelmedexPointCloudDllName, EntryPoint = "MakeMpcdFile", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool MakeMpcdFile(string fileNamesString, string outputFileName, ShapeVisitor callback);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "MakeMpcdFile_ClearDataTypes")]
        internal static extern void MakeMpcdFile_ClearDataTypes();

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "MakeMpcdFile_AddDataType", CharSet = CharSet.Unicode)]
        internal static extern void MakeMpcdFile_AddDataType(string name, Snap2 fieldType);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "MakeMpcdFile_SetTxtReader")]
        internal static extern void MakeMpcdFile_SetTxtReader(ItemRange textReader);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "MakeMpcdFile_SetActivePointQualifier")]
        internal static extern void MakeMpcdFile_SetActivePointQualifier(RenderFlags activePointQualifier);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "MakeMpcdFile_SetBlockConversionParameters")]
        internal static extern void MakeMpcdFile_SetBlockConversionParameters(SurfaceStyle blockConversionParameters);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "MakeMpcdFile_SetTransformMatrix")]
        internal static extern void MakeMpcdFile_SetTransformMatrix(MatrixBuffer transformMatrix);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "MakeMpcdFile_ClearTransformMatrix")]
        internal static extern void MakeMpcdFile_ClearTransformMatrix();

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "MakeMpcdFile_SetViewMatrix")]
        internal static extern void MakeMpcdFile_SetViewMatrix(MatrixBuffer viewMatrix);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "MakeMpcdFile_ClearViewMatrix")]
        internal static extern void MakeMpcdFile_ClearViewMatrix();

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "MakeMpcdFile_SetTransformFunction")]
        internal static extern void MakeMpcdFile_SetTransformFunction(PointPredicate transformFunction);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "MakeMpcdFile_SetAddFileIndex")]
        internal static extern void MakeMpcdFile_SetAddFileIndex([MarshalAs(UnmanagedType.U1)] bool addFileIndex);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "MakeMpcdFile_SetLlToXyFunction")]
        internal static extern void MakeMpcdFile_SetLlToXyFunction(PointPredicate ll2xyFunction);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "MakeMpcdFile_SetMakePartParameters")]
        internal static extern void MakeMpcdFile_SetMakePartParameters(Effects makePartOption);

        /// <summary>
        /// The priority bytes go as a pointer plus a length, so the array has to stay pinned until
        /// the call returns.
        /// </summary>
        [DllImport(WelmedexPointCloudDllName, EntryPoint = "MakeMpcdFile_SetPriorities")]
        internal static extern unsafe void MakeMpcdFile_SetPriorities(byte* prioritiesPtr, int prioritiesCount);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "MakeMpcdFile_ResetParameters")]
        internal static extern void MakeMpcdFile_ResetParameters();

        /// <summary>
        /// Returns the native file id as a plain int.
        /// </summary>
        [DllImport(WelmedexPointCloudDllName, EntryPoint = "OpenMPCD", CharSet = CharSet.Unicode)]
        internal static extern int OpenMPCD(string fileName);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "CloseMPCD")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool CloseMPCD(int fileID);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "SelectMPCD")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool SelectMPCD(int fileID);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "GetMPCDConstants")]
        internal static extern void GetMPCDConstants(MeasurementRecord constants);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "GetMpcdMatrix")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool GetMpcdMatrix(ref MatrixBuffer matrix);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "GetAddFieldCount")]
        internal static extern int GetAddFieldCount();

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "GetAddFieldNameLength")]
        internal static extern int GetAddFieldNameLength(int addFieldIndex);

        /// <summary>
        /// length is the StringBuilder capacity that ReadAddFields passes, which limits how many
        /// characters the native side may write.
        /// </summary>
        [DllImport(WelmedexPointCloudDllName, EntryPoint = "GetAddFieldName", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool GetAddFieldName(int addFieldIndex, StringBuilder name, int length);

        /// <summary>
        /// The two Range arguments are filled in place, while the field type, colour-ramp type and
        /// constant flag come back through out. isConstant is a one-byte bool.
        /// </summary>
        [DllImport(WelmedexPointCloudDllName, EntryPoint = "GetAddFieldParameters")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool GetAddFieldParameters(int addFieldIndex, out Snap2 fieldType, out Edge2 colorRampType, Range abcoluteRange, Range offerRange, [MarshalAs(UnmanagedType.U1)] out bool isConstant);

        /// <summary>
        /// The count is written through a raw ulong pointer, so callers must pass the address of a
        /// local or pinned variable.
        /// </summary>
        [DllImport(WelmedexPointCloudDllName, EntryPoint = "GetPointCount")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern unsafe bool GetPointCount(ulong* pointCountPointer);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "GetLasClassifiedPointCount")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern unsafe bool GetLasClassifiedPointCount(ulong* pointCountPointer);

        /// <summary>
        /// The returned int is the new layer id. enlargeNearest is marshaled as one byte.
        /// </summary>
        [DllImport(WelmedexPointCloudDllName, EntryPoint = "AddViewLayer_PointCloud")]
        internal static extern int AddViewLayer_PointCloud(int fileID, NativeRecord viewParametersCommon, RenderFlags activePointQualifier, SurfaceStyle blockConversionParameters, int pixelSize, [MarshalAs(UnmanagedType.U1)] bool enlargeNearest);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "AddViewLayer_SquareMesh")]
        internal static extern int AddViewLayer_SquareMesh(int fileID, NativeRecord viewParametersCommon, RenderFlags activePointQualifier, SurfaceStyle blockConversionParameters, Rotation2 calculateNormalMode);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "RemoveViewLayer")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool RemoveViewLayer(int layerID);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "ChangeViewParameters")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool ChangeViewParameters(int layerID, NativeRecord viewParametersCommon, RenderFlags activePointQualifier, SurfaceStyle blockConversionParameters);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "ChangeViewParameters_PointCloud")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool ChangeViewParameters_PointCloud(int layerID, int pixelSize, [MarshalAs(UnmanagedType.U1)] bool enlargeNearest);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "ChangeViewParameters_SquareMesh")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool ChangeViewParameters_SquareMesh(int layerID, Rotation2 calculateNormalMode);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "View")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool View(int layerID, Point3D offset, Point3D pointOfView, PaletteFlags viewFlags);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "SetViewTestParameters")]
        internal static extern void SetViewTestParameters(SectionMarker viewTestParameters);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "InitializeCheckersMatrixes")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool InitializeCheckersMatrixes(int layerID, Point3D offset);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "SetViewerBufferSize")]
        internal static extern void SetViewerBufferSize(long bytes);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "SetVboParameters")]
        internal static extern void SetVboParameters(int bufferCount, long bytesPerBuffer);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "ViewerRemoveRedundantData")]
        internal static extern void ViewerRemoveRedundantData();

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "ApplyRememberedBlocksByRegion")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern unsafe bool ApplyRememberedBlocksByRegion(int fileID, Point2D* coordPoiner, int coordCount);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "SetSelection")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern unsafe bool SetSelection(Fill2 selectMode, Point2D* selectionPoints, int selectionPointCount, [MarshalAs(UnmanagedType.U1)] bool inverse, Point3D offset);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "SetActivePointQualifier")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool SetActivePointQualifier(RenderFlags activePointQualifier);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "RemovePoints")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool RemovePoints(Region2 excludePointsMode, ShapeVisitor callback);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "RemoveOrRetrievePointFromScreen")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool RemoveOrRetrievePointFromScreen(Point screenCoord, Region2 rejectPointsMode, Point3D offset, ShapeVisitor callback);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "RemoveOrRetrievePointFromCrossSection")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern unsafe bool RemoveOrRetrievePointFromCrossSection(double widthS, double widthE, Point2D start, Point2D end, Point2D* rangePointer, int rangePointCount, Region2 rejectPointsMode, ShapeVisitor callback);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "SelectPointFromScreen")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool SelectPointFromScreen(Point screenCoord, Point3D offset, ref SurfacePoint result);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "SelectPointFromCoords")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool SelectPointFromCoords(Point2D coord, ref SurfacePoint result);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "SelectAddFieldFromScreen")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool SelectAddFieldFromScreen(Point screenCoord, Point3D offset, int addFieldPosition, ref double result);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "SelectAddFieldFromCoords")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool SelectAddFieldFromCoords(Point2D coord, int addFieldPosition, ref double result);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "IsNeedToRepair")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool IsNeedToRepair();

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "RepairMPCDFile")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool RepairMPCDFile(ShapeVisitor callback);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "FillGapsAddition", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool FillGapsAddition(string outputFileName, Tags fillGapsMode, double range, int zoomLevel, ShapeVisitor callback);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "FillGapsAddition_GetDefaults")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool FillGapsAddition_GetDefaults(Level7 quality, out double range, out int zoomLevel);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "FillGapsReplacement")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool FillGapsReplacement(double range, ShapeVisitor callback);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "FillGapsReplacement_GetDefaults")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool FillGapsReplacement_GetDefaults(Level7 quality, out double range);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "CalculateCrossSection")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool CalculateCrossSection(int id, Box2D section, double widthS, double widthE, int zoomLevel, ShapeVisitor callback);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "CalculateCrossSectionMesh")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool CalculateCrossSectionMesh(int id, Box2D section, int fillRange, int zoomLevel, ShapeVisitor callback);

        /// <summary>
        /// resultPointer is passed by ref so the native side can write the address of its section
        /// data. GetCrossSectionPoints passes null and throws the address away.
        /// </summary>
        [DllImport(WelmedexPointCloudDllName, EntryPoint = "GetCrossSection")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern unsafe bool GetCrossSection(int id, ref byte* resultPointer, ref int resultPointCount, Bounds2D range);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "GetCrossSectionMesh")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern unsafe bool GetCrossSectionMesh(int id, ref byte* resultPointer, ref int resultPointCount, Bounds2D range);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "ViewCrossSection")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool ViewCrossSection(int id, Point3D offset, SurfaceStyle blockConversionParameters, RenderFlags activePointQualifier);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "ViewCrossSectionLines")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool ViewCrossSectionLines(int id, Point3D offset, SurfaceStyle blockConversionParameters, RenderFlags activePointQualifier, float lineWidth);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "ViewCrossSectionMesh")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool ViewCrossSectionMesh(int id, Point3D offset, SurfaceStyle blockConversionParameters, RenderFlags activePointQualifier, float lineWidth);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "ClearCrossSection")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool ClearCrossSection(int id);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "ClearCrossSectionMesh")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool ClearCrossSectionMesh(int id);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "ClearAllCrossSections")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool ClearAllCrossSections();

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "ClearAllCrossSectionMeshs")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool ClearAllCrossSectionMeshs();

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "Coloring", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool Coloring(string folderName, Id64 coloringMode, ShapeVisitor callback);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "FitToTriangle")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern unsafe bool FitToTriangle(int addFieldIndex, Point3D* sourcePointsPointer, int sourcePointCount, ref TrianglePair* resultPointer, ref int resultCount, ShapeVisitor callback);

        /// <summary>
        /// Two delegates: callback is the general ShapeVisitor, and blockSenderCallback is invoked
        /// once per block with the block's data, as BlockCollector.AddBlock receives it.
        /// </summary>
        [DllImport(WelmedexPointCloudDllName, EntryPoint = "GetBlocks")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool GetBlocks(ShapeVisitor callback, VisitCallback blockSenderCallback);

        /// <summary>
        /// pointsPointer and pointCount describe the whole block buffer, and blockID names the
        /// block to replace.
        /// </summary>
        [DllImport(WelmedexPointCloudDllName, EntryPoint = "RefreshBlock")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern unsafe bool RefreshBlock(SurfacePoint* pointsPointer, int pointCount, ulong blockID);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "RefreshZooms")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool RefreshZooms(ShapeVisitor callback);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "SetColorRamp")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern unsafe bool SetColorRamp(int fieldIndex, WeightedSample* rampColorsPointer, int rampColorCount);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "GetBlockIndexFromCoords")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool GetBlockIndexFromCoords(Point2D coords, ref Point index);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "GetCoordsFromBlockIndex")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool GetCoordsFromBlockIndex(Point index, ref Point2D coords);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "PickHeights")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern unsafe bool PickHeights(double radius, Point3D* coordPoiner, int count, ShapeVisitor callback);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "CheckControlPoints")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern unsafe bool CheckControlPoints(double radius, Point3D* coordPoiner, int count, ShapeVisitor callback);

        /// <summary>
        /// Returns an int instead of a bool. max caps how many points the native side writes into
        /// findPoints.
        /// </summary>
        [DllImport(WelmedexPointCloudDllName, EntryPoint = "CheckControlPoints2")]
        internal static extern unsafe int CheckControlPoints2(Point2D p, double radius, Point3D* findPoints, int max, ShapeVisitor callback);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "ExportData")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool ExportData(ShapeVisitor callback);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "ExportDataFromXyList", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool ExportDataFromXyList(string xyCoordFilePath, ShapeVisitor callback);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "ExportDataByFileIndex")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool ExportDataByFileIndex(int fileIndex, ShapeVisitor callback);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "ExportData_ClearDataTypes")]
        internal static extern void ExportData_ClearDataTypes();

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "ExportData_AddDataType", CharSet = CharSet.Unicode)]
        internal static extern void ExportData_AddDataType(string name, Snap2 dataType);

        /// <summary>
        /// fileNames takes the block set's Name, selectionBlocks the tab-separated string, and
        /// count the number of five-value groups in it.
        /// </summary>
        [DllImport(WelmedexPointCloudDllName, EntryPoint = "ExportData_SetExportBlocks", CharSet = CharSet.Unicode)]
        internal static extern void ExportData_SetExportBlocks(string fileNames, string selectionBlocks, int count);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "ExportData_SetOutputFileName", CharSet = CharSet.Unicode)]
        internal static extern void ExportData_SetOutputFileName(string fileName);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "ExportData_SetTxtReader")]
        internal static extern void ExportData_SetTxtReader(ItemRange txtReader);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "ExportData_SetTransformMatrix")]
        internal static extern void ExportData_SetTransformMatrix(MatrixBuffer transformMatrix);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "ExportData_SetTransformFunction")]
        internal static extern void ExportData_SetTransformFunction(PointPredicate transformFunction);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "ExportData_SetStepDistance")]
        internal static extern void ExportData_SetStepDistance(double stepDistance);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "ExportData_SetSamplingType")]
        internal static extern void ExportData_SetSamplingType(Flags2 samplingType);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "ExportData_SetBlockConversionParameters")]
        internal static extern void ExportData_SetBlockConversionParameters(SurfaceStyle blockConversionParameters);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "ExportData_ResetParameters")]
        internal static extern void ExportData_ResetParameters();

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "ExportData_SetLasProperties")]
        internal static extern void ExportData_SetLasProperties(ElementPlacement lasProperties);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "FilterSurface")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool FilterSurface(double radiusMeters, double heightRange, double sphereRadius, double angle, Toggle leavePointDirection, ShapeVisitor callback);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "FilterGridSampling")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool FilterGridSampling(double distance, Flags2 samplingType, ShapeVisitor callback);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "FilterNearestPoints")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool FilterNearestPoints(double tolerance, Toggle leavePointDirection, ShapeVisitor callback);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "FilterHeightDifference")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool FilterHeightDifference(int separationLevel, double maxDifference, Toggle leavePointDirection, ShapeVisitor callback);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "FilterBuildings")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool FilterBuildings(double wallsHeight, double roofHeight, double maxArea, ShapeVisitor callback);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "FilterTrash")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool FilterTrash(double difference, double radiusMeters, double accuracy, [MarshalAs(UnmanagedType.U1)] bool flatOnly, Sort targetType, ShapeVisitor callback);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "FilterAdditionalVariable")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool FilterAdditionalVariable(int addDataPosition, Range filterRange, CommandId filterType, Sort targetType, ShapeVisitor callback);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "FilterLasClassify", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool FilterLasClassify(string convTable, ShapeVisitor callback);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "FilterRegression")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool FilterRegression(double heightRange, double radiusMeters, Sort targetType, ShapeVisitor callback);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "FilterColor")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool FilterColor(FloatVector colorMin, FloatVector colorMax, ShapeVisitor callback);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "FilterHeight")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool FilterHeight(Range filterRange, Encoding2 rangeSettings, ShapeVisitor callback);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "FilterCrossSection")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool FilterCrossSection(double direction, double step, Roles actions, double calculationStep, double toleranceAngle, Toggle leavePointDirection, double includedAngle, Options targetDirectionFlags, double acceptableWidth, ShapeVisitor callback);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "ReducePointCount")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool ReducePointCount(ulong targetPointCount, double toleranceFactor, Flags2 samplingType, ref double samplingDistance, ShapeVisitor callback);

        /// <summary>
        /// The active parameter carries no MarshalAs attribute, so it uses the default bool
        /// marshaling, while the return is one byte.
        /// </summary>
        [DllImport(WelmedexPointCloudDllName, EntryPoint = "SetFilterPreviewMode")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool SetFilterPreviewMode(bool active);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "IsFilterPreviewMode")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool IsFilterPreviewMode();

        /// <summary>
        /// length is the StringBuilder capacity, 10001 in GetViewStatistics4.
        /// </summary>
        [DllImport(WelmedexPointCloudDllName, EntryPoint = "GetViewStatistics", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool GetViewStatistics(StringBuilder text, int length);

        /// <summary>
        /// Returns the default value directly as a double, with no success flag.
        /// </summary>
        [DllImport(WelmedexPointCloudDllName, EntryPoint = "GetFilterDefaultParameter")]
        internal static extern double GetFilterDefaultParameter(CommandId filterType, int parameterIndex, double coeff);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "CalculateHeightRange")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool CalculateHeightRange(Units heightRangeType, Range range);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "CalculateContours", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool CalculateContours(string outputFileName, int fillRange, int zoomLevel, Kind2 distancePair, [MarshalAs(UnmanagedType.U1)] bool oneLevel, double height, Alignment2 calculateMode, PointKey filteringParams, ShapeVisitor callback);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "CalculateContours_GetDefaults")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool CalculateContours_GetDefaults(Stage2 quality, out double angleMin, out double angleMax, out double minRouteLength, out double minLengthDifference, out int fillRange, out int zoomLevel);

        /// <summary>
        /// Two drawing delegates receive point and mesh output separately, each with its own
        /// qualifier and conversion parameters.
        /// </summary>
        [DllImport(WelmedexPointCloudDllName, EntryPoint = "CallbackMpcdData")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool CallbackMpcdData(DrawingCallbacks.DrawLineCallback pointsCallback, DrawingCallbacks.DrawTextCallback squareMeshCallback, RenderOptions exportObjects, RenderFlags activePointQualifierPointCloud, RenderFlags activePointQualifierMesh, SurfaceStyle convParamPointCloud, SurfaceStyle convParamMesh, Justification squareMeshNormalMode, int zoomLevel, int textureZoomLevel, ShapeVisitor callback);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "Compare", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool Compare(int fileID1, int fileID2, string outputFilePath, ShapeVisitor callback);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "CalculateRegressPlane")]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool CalculateRegressPlane(ref Point3D origin, ref Point3D normal, ShapeVisitor callback);

        /// <summary>
        /// Returns ulong.MaxValue on failure, which CountPointsInLevel checks for.
        /// </summary>
        [DllImport(WelmedexPointCloudDllName, EntryPoint = "CalculatePointCountInLevel")]
        internal static extern ulong CalculatePointCountInLevel(int zoomLevel, int fillRage);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "CalculatePointsLossRate")]
        internal static extern double CalculatePointsLossRate(Point2D offset, double angle, double areaSize, double calcInterval, int thresholdNumber, ShapeVisitor callback);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "CountGridPoints", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool CountGridPoints(string outputFileName, Point2D offset, double areaWidth, double areaHeight, double calcInterval, ShapeVisitor callback);

        /// <summary>
        /// Mirrors the argument order ExportGeometry passes: the layer name, the export objects,
        /// the two qualifiers and the two conversion parameters, then the normal mode, the zoom
        /// levels and the callback.
        /// </summary>
        [DllImport(WelmedexPointCloudDllName, EntryPoint = "GeometryExporter_AddMpcdData", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool GeometryExporter_AddMpcdData(string mpcdLayerName, Markers exportObjects, RenderFlags activePointQualifierPointCloud, RenderFlags activePointQualifierMesh, SurfaceStyle convParamPointCloud, SurfaceStyle convParamMesh, Phase2 squareMeshNormalMode, int zoomLevel, int textutreZoomLevel, ShapeVisitor callback);

        [DllImport(WelmedexPointCloudDllName, EntryPoint = "SetLanguage", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool SetLanguage(string name);
    }
}

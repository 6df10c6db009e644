/* Stand-in for the product's native point-cloud engine WelmedexPointCloud.dll (PointCloudApi).
 * It keeps the points of each file it opens (a text file, one "x y z" point a line; commas,
 * semicolons and tabs also separate) and answers counts, height ranges, picks and cross sections
 * from them; a file's matrix is the identity (its points are as read). View layers and section
 * draws are only recorded: it renders nothing. It holds no additional fields, blocks, constants,
 * defaults or statistics (0 counts, failure), and makes or changes no data: making, exporting,
 * filtering, gap filling, colouring, repair, contours and comparisons answer the failure code. */
#include <float.h>
#include <math.h>
#include "filetable.h"

typedef struct { double x, y, z; } P3;
typedef struct { double x, y; } P2;
typedef struct { int x, y; } ScreenPoint;
typedef struct { unsigned char r, g, b, kind; P3 pos; } SurfacePoint;
typedef struct { double min, max; } Range;
typedef struct { double m[16]; } Matrix;
typedef struct { uint8_t kind; double offset; int index; } Marker;
typedef struct { uint8_t priority; uint32_t state; P3 size, offset; } Placement;
typedef struct { float r, g, b; } Rgb;
typedef const uint16_t *wstr;
typedef uint8_t u8;

#define MAXFILES 64
#define MAXLAYERS 256
static struct { int used; P3 *pts; size_t n; } clouds[MAXFILES];
static struct { int used, file, pixelSize, enlarge; long views; } layers[MAXLAYERS];
static int current = -1;

int GlewInit(void) { return 1; }
void SetAsMainThread(void) {}
void GetDllVersion(int *major, int *minor, int *build) { *major = 0; *minor = 0; *build = 0; }

/* Opens a point file; -1 when it cannot be read or holds no point. */
int OpenMPCD(const uint16_t *fileName)
{
    char *path = utf8(fileName), line[1024];
    FILE *f = fopen(path, "r");
    free(path);
    if (!f) return -1;
    int id = 0;
    while (id < MAXFILES && clouds[id].used) id++;
    if (id == MAXFILES) { fclose(f); return -1; }
    size_t cap = 64, n = 0;
    P3 *pts = malloc(cap * sizeof(P3));
    while (fgets(line, sizeof line, f)) {
        for (char *c = line; *c; c++) if (*c == ',' || *c == ';' || *c == '\t') *c = ' ';
        P3 p;
        if (sscanf(line, "%lf %lf %lf", &p.x, &p.y, &p.z) != 3) continue;
        if (n == cap) pts = realloc(pts, (cap *= 2) * sizeof(P3));
        pts[n++] = p;
    }
    fclose(f);
    if (n == 0) { free(pts); return -1; }
    clouds[id].used = 1; clouds[id].pts = pts; clouds[id].n = n;
    return id;
}

int CloseMPCD(int id)
{
    if (id < 0 || id >= MAXFILES || !clouds[id].used) return 0;
    free(clouds[id].pts);
    memset(&clouds[id], 0, sizeof clouds[id]);
    if (current == id) current = -1;
    return 1;
}

int SelectMPCD(int id)
{
    if (id < 0 || id >= MAXFILES || !clouds[id].used) return 0;
    current = id;
    return 1;
}

int GetPointCount(uint64_t *count)
{
    if (current < 0) return 0;
    *count = clouds[current].n;
    return 1;
}

/* Height (Z) range of the selected file. */
int CalculateHeightRange(int type, Range *range)
{
    if (current < 0) return 0;
    range->min = DBL_MAX; range->max = -DBL_MAX;
    for (size_t i = 0; i < clouds[current].n; i++) {
        double z = clouds[current].pts[i].z;
        if (z < range->min) range->min = z;
        if (z > range->max) range->max = z;
    }
    return 1;
}

int GetAddFieldCount(void) { return 0; }
int GetAddFieldNameLength(int index) { return 0; }

static int add_layer(int fileID, int pixelSize, unsigned char enlarge)
{
    if (fileID < 0 || fileID >= MAXFILES || !clouds[fileID].used) return -1;
    for (int id = 0; id < MAXLAYERS; id++)
        if (!layers[id].used) {
            layers[id].used = 1; layers[id].file = fileID;
            layers[id].pixelSize = pixelSize; layers[id].enlarge = enlarge; layers[id].views = 0;
            return id;
        }
    return -1;
}

int AddViewLayer_PointCloud(int fileID, void *common, void *qualifier, void *conversion, int pixelSize, unsigned char enlarge)
{
    return add_layer(fileID, pixelSize, enlarge);
}
int AddViewLayer_SquareMesh(int fileID, void *common, void *qualifier, void *conversion, u8 normalMode) { return add_layer(fileID, 0, 0); }

static int layer_ok(int id) { return id >= 0 && id < MAXLAYERS && layers[id].used; }

int RemoveViewLayer(int id) { if (!layer_ok(id)) return 0; layers[id].used = 0; return 1; }
int ChangeViewParameters(int id, void *common, void *qualifier, void *conversion) { return layer_ok(id); }

int ChangeViewParameters_PointCloud(int id, int pixelSize, unsigned char enlarge)
{
    if (!layer_ok(id)) return 0;
    layers[id].pixelSize = pixelSize; layers[id].enlarge = enlarge;
    return 1;
}

/* Counts the draw request; nothing is rendered. */
int View(int id, P3 offset, P3 pointOfView, int flags)
{
    if (!layer_ok(id)) return 0;
    layers[id].views++;
    return 1;
}

int SetActivePointQualifier_AllFiles(void *qualifier) { return 1; }
int SetActivePointQualifier(void *qualifier) { return 1; }
int SetSelection_AllFiles(int mode, P2 *points, int count, unsigned char inverse, P3 offset) { return 1; }

/* The point nearest in X and Y to coord, of the file only (of all open clouds when only is -1). */
static int nearest(int only, P2 coord, SurfacePoint *result)
{
    double best = DBL_MAX;
    memset(result, 0, sizeof *result);
    for (int f = 0; f < MAXFILES; f++)
        for (size_t i = 0; clouds[f].used && (only < 0 || f == only) && i < clouds[f].n; i++) {
            P3 p = clouds[f].pts[i];
            double d = (p.x - coord.x) * (p.x - coord.x) + (p.y - coord.y) * (p.y - coord.y);
            if (d < best) { best = d; result->pos = p; }
        }
    if (best == DBL_MAX) return 0;
    result->kind = 0x80; /* active */
    return 1;
}

int SelectPointFromCoords_AllFiles(P2 coord, SurfacePoint *result) { return nearest(-1, coord, result); }
u8 SelectPointFromCoords(P2 coord, SurfacePoint *result) { return current >= 0 && nearest(current, coord, result); }

/* Without a view the stand-in cannot map screen pixels to points: the screen point is taken as a
 * coordinate relative to the offset. */
int SelectPointFromScreen_AllFiles(ScreenPoint screen, P3 offset, SurfacePoint *result)
{
    P2 coord = { offset.x + screen.x, offset.y + screen.y };
    return SelectPointFromCoords_AllFiles(coord, result);
}

u8 SelectPointFromScreen(ScreenPoint screen, P3 offset, SurfacePoint *result)
{
    P2 coord = { offset.x + screen.x, offset.y + screen.y };
    return SelectPointFromCoords(coord, result);
}

/* Cross sections (the point layer's section drawer): a section keeps the points of the selected
 * file (all clouds when none is selected) lying within widthS left and widthE right of its line, as
 * (distance along the line, height); drawing is only counted, clearing forgets them. */
#define MAXSECTIONS 64
static struct { P2 *pts; int n; } section_lines[MAXSECTIONS];
static long sectionViews;

int CalculateCrossSection(int id, P2 *line, double widthS, double widthE, int zoomLevel, void *callback)
{
    if (id < 0 || id >= MAXSECTIONS) return 0;
    double dx = line[1].x - line[0].x, dy = line[1].y - line[0].y, len = sqrt(dx * dx + dy * dy);
    if (len == 0) return 0;
    free(section_lines[id].pts);
    section_lines[id].pts = NULL; section_lines[id].n = 0;
    for (int f = 0; f < MAXFILES; f++) {
        if (!clouds[f].used || (current >= 0 && f != current)) continue;
        for (size_t i = 0; i < clouds[f].n; i++) {
            P3 p = clouds[f].pts[i];
            double along = ((p.x - line[0].x) * dx + (p.y - line[0].y) * dy) / len;
            double side = (dx * (p.y - line[0].y) - dy * (p.x - line[0].x)) / len;
            if (along < 0 || along > len || side > widthS || -side > widthE) continue;
            section_lines[id].pts = realloc(section_lines[id].pts, (section_lines[id].n + 1) * sizeof(P2));
            section_lines[id].pts[section_lines[id].n].x = along;
            section_lines[id].pts[section_lines[id].n++].y = p.z;
        }
    }
    return 1;
}

int GetCrossSection(int id, unsigned char **points, int *count, void *range)
{
    if (id < 0 || id >= MAXSECTIONS) return 0;
    *points = (unsigned char *)section_lines[id].pts;
    *count = section_lines[id].n;
    return 1;
}

int ViewCrossSection(int id, P3 offset, void *conversion, void *qualifier) { sectionViews++; return 1; }

int ViewCrossSectionLines(int id, P3 offset, void *conversion, void *qualifier, float lineWidth) { sectionViews++; return 1; }

int ClearCrossSection(int id)
{
    if (id < 0 || id >= MAXSECTIONS) return 0;
    free(section_lines[id].pts); section_lines[id].pts = NULL; section_lines[id].n = 0;
    return 1;
}

int ClearAllCrossSections(void)
{
    for (int id = 0; id < MAXSECTIONS; id++) ClearCrossSection(id);
    sectionViews = 0;
    return 1;
}

/* Viewer buffers: the stand-in holds none beyond the points. */
void ViewerRemoveRedundantData(void) {}

/* Points a level holds: the stand-in has one level, all points of the selected file. */
uint64_t CalculatePointCountInLevel(int zoomLevel, int fillRange) { return current < 0 ? UINT64_MAX : clouds[current].n; }

/* The selected file's transform: its points are as read, untransformed. */
u8 GetMpcdMatrix(double *m)
{
    if (current < 0) return 0;
    for (int i = 0; i < 16; i++) m[i] = i % 5 == 0;
    return 1;
}

static int filterPreview;
u8 SetFilterPreviewMode(int active) { filterPreview = active; return 1; }
u8 IsFilterPreviewMode(void) { return filterPreview; }

/* The selection works on the selected file: without one it fails. */
u8 SetSelection(u8 mode, P2 *points, int count, u8 inverse, P3 offset) { return current >= 0; }
u8 InitializeCheckersMatrixes(int id, P3 offset) { return layer_ok(id); }
u8 ChangeViewParameters_SquareMesh(int id, u8 normalMode) { return layer_ok(id); }
void SetViewTestParameters(Marker marker) {}
void SetViewerBufferSize(int64_t bytes) {}
void SetVboParameters(int bufferCount, int64_t bytesPerBuffer) {}
u8 SetLanguage(wstr name) { return 1; }

/* No engine constants, additional fields, blocks or statistics are held. */
void GetMPCDConstants(void *constants) {}
u8 GetAddFieldName(int index, uint16_t *name, int length) { return 0; }
u8 GetAddFieldParameters(int index, int *type, u8 *ramp, Range *absolute, Range *offer, u8 *isConstant) { return 0; }
u8 SelectAddFieldFromScreen(ScreenPoint screen, P3 offset, int position, double *result) { return 0; }
u8 SelectAddFieldFromCoords(P2 coord, int position, double *result) { return 0; }
u8 GetBlocks(void *callback, void *blockSender) { return 0; }
u8 RefreshBlock(SurfacePoint *points, int count, uint64_t blockID) { return 0; }
u8 RefreshZooms(void *callback) { return 0; }
u8 GetBlockIndexFromCoords(P2 coord, ScreenPoint *index) { return 0; }
u8 GetCoordsFromBlockIndex(ScreenPoint index, P2 *coord) { return 0; }
u8 GetViewStatistics(uint16_t *text, int length) { return 0; }
u8 IsNeedToRepair(void) { return 0; }
double GetFilterDefaultParameter(int filterType, int index, double coeff) { return 0; }
u8 FillGapsAddition_GetDefaults(u8 quality, double *range, int *zoomLevel) { *range = 0; *zoomLevel = 0; return 0; }
u8 FillGapsReplacement_GetDefaults(u8 quality, double *range) { *range = 0; return 0; }
u8 CalculateContours_GetDefaults(u8 quality, double *angleMin, double *angleMax, double *minRoute, double *minDifference, int *fillRange, int *zoomLevel)
{
    *angleMin = *angleMax = *minRoute = *minDifference = 0; *fillRange = *zoomLevel = 0;
    return 0;
}

/* Making and export parameters are taken and not kept: nothing is made or exported. */
void MakeMpcdFile_ClearDataTypes(void) {}
void MakeMpcdFile_AddDataType(wstr name, int type) {}
void MakeMpcdFile_SetTxtReader(void *reader) {}
void MakeMpcdFile_SetActivePointQualifier(void *qualifier) {}
void MakeMpcdFile_SetBlockConversionParameters(void *conversion) {}
void MakeMpcdFile_SetTransformMatrix(Matrix matrix) {}
void MakeMpcdFile_ClearTransformMatrix(void) {}
void MakeMpcdFile_SetViewMatrix(Matrix matrix) {}
void MakeMpcdFile_ClearViewMatrix(void) {}
void MakeMpcdFile_SetAddFileIndex(u8 add) {}
void MakeMpcdFile_SetLlToXyFunction(void *function) {}
void MakeMpcdFile_SetMakePartParameters(u8 option) {}
void MakeMpcdFile_SetPriorities(u8 *priorities, int count) {}
void MakeMpcdFile_ResetParameters(void) {}
void ExportData_ClearDataTypes(void) {}
void ExportData_AddDataType(wstr name, int type) {}
void ExportData_SetExportBlocks(wstr fileNames, wstr blocks, int count) {}
void ExportData_SetOutputFileName(wstr fileName) {}
void ExportData_SetTxtReader(void *reader) {}
void ExportData_SetTransformMatrix(Matrix matrix) {}
void ExportData_SetTransformFunction(void *function) {}
void ExportData_SetStepDistance(double step) {}
void ExportData_SetSamplingType(u8 type) {}
void ExportData_SetBlockConversionParameters(void *conversion) {}
void ExportData_ResetParameters(void) {}
void ExportData_SetLasProperties(Placement properties) {}

/* Operations that make or change data: not done, the failure code. */
u8 MakeMpcdFile(wstr fileNames, wstr outputFileName, void *callback) { return 0; }
u8 ExportData(void *callback) { return 0; }
u8 ExportDataFromXyList(wstr xyFile, void *callback) { return 0; }
u8 ExportDataByFileIndex(int index, void *callback) { return 0; }
u8 RemovePoints(u8 mode, void *callback) { return 0; }
u8 RemoveOrRetrievePointFromScreen(ScreenPoint screen, u8 mode, P3 offset, void *callback) { return 0; }
u8 RepairMPCDFile(void *callback) { return 0; }
u8 FillGapsAddition(wstr outputFileName, u8 mode, double range, int zoomLevel, void *callback) { return 0; }
u8 FillGapsReplacement(double range, void *callback) { return 0; }
u8 Coloring(wstr folder, uint64_t mode, void *callback) { return 0; }
u8 FilterSurface(double radius, double heightRange, double sphereRadius, double angle, u8 leave, void *callback) { return 0; }
u8 FilterGridSampling(double distance, u8 type, void *callback) { return 0; }
u8 FilterNearestPoints(double tolerance, u8 leave, void *callback) { return 0; }
u8 FilterHeightDifference(int level, double maxDifference, u8 leave, void *callback) { return 0; }
u8 FilterBuildings(double wallsHeight, double roofHeight, double maxArea, void *callback) { return 0; }
u8 FilterTrash(double difference, double radius, double accuracy, u8 flatOnly, u8 target, void *callback) { return 0; }
u8 FilterAdditionalVariable(int position, Range *range, int type, u8 target, void *callback) { return 0; }
u8 FilterLasClassify(wstr table, void *callback) { return 0; }
u8 FilterRegression(double heightRange, double radius, u8 target, void *callback) { return 0; }
u8 FilterColor(Rgb min, Rgb max, void *callback) { return 0; }
u8 FilterHeight(Range *range, u8 settings, void *callback) { return 0; }
u8 FilterCrossSection(double direction, double step, u8 actions, double calcStep, double tolerance, u8 leave, double includedAngle, u8 directions, double width, void *callback) { return 0; }
u8 ReducePointCount(uint64_t target, double tolerance, u8 type, double *distance, void *callback) { return 0; }
u8 CalculateContours(wstr outputFileName, int fillRange, int zoomLevel, u8 pair, u8 oneLevel, double height, u8 mode, void *filtering, void *callback) { return 0; }
u8 Compare(int fileID1, int fileID2, wstr outputFile, void *callback) { return 0; }
u8 CalculateRegressPlane(P3 *origin, P3 *normal, void *callback) { return 0; }
double CalculatePointsLossRate(P2 offset, double angle, double areaSize, double interval, int threshold, void *callback) { return 0; }
u8 CountGridPoints(wstr outputFileName, P2 offset, double width, double height, double interval, void *callback) { return 0; }
u8 GeometryExporter_AddMpcdData(wstr layerName, u8 objects, void *qualifierPoints, void *qualifierMesh, void *conversionPoints, void *conversionMesh, u8 normalMode, int zoomLevel, int textureZoomLevel, void *callback) { return 0; }

/* Stand-in for the triangle-mesh engine WelmedexTriMesh.dll (TriMeshApi). It keeps the files it is
   asked to open and the cross sections asked for, and answers from them (a selection is accepted,
   not kept); it reads no mesh data, so it holds no triangles: counts are 0, picks find nothing, sections have no points, and
   what would make a file from triangles (make, export, compare, contours) fails. It draws nothing.
   Strings come as UTF-16 (CharSet.Unicode); classes come by pointer. */
#include "filetable.h"

typedef struct { double m[16]; } matrix; /* MatrixBuffer */
typedef struct { uint8_t border; rgb borderColor; uint8_t fill; rgb fillColor; uint8_t shadow; rgb shadowColor;
                 uint8_t snap; float lineWidth, spacing; } border_style; /* BorderStyle2 */
typedef struct { uint8_t priority; uint32_t state; point3 size, offset; } placement; /* ElementPlacement */

void SetAsMainThread(void) {}

/* Nothing it keeps is wrong (it reads no mesh data). */
uint8_t IsDataCorrect(void) { return 1; }

void GetDllVersion(int *major, int *minor, int *build)
{
    *major = 1; *minor = 0; *build = 0;
}

/* The id of the opened file, or -1 when it does not exist or the table is full. */
int OpenTriMeshFile(const uint16_t *path) { return open_file(utf8(path)); }

uint8_t CloseTriMeshFile(int id) { return close_file(id); }

uint8_t SelectTriMeshFile(int id) { return select_file(id); }

uint8_t SetSelection(int mode, const point2 *points, int count, int inverse, point3 offset)
{
    return 1;
}

/* No triangles are held, so the count is 0; no file selected is a failure. */
uint64_t CalculatePointCountInLevel(int level, int data_type)
{
    return selected < 0 ? UINT64_MAX : 0;
}

void ViewerRemoveRedundantData(void) {}

uint8_t SetLanguage(const uint16_t *name) { return 1; }

/* Making a mesh file needs a triangulation of the input points: the stand-in makes none. */
uint8_t MakeTriMeshFile(const uint16_t *names, const uint16_t *output, double maxLength, void *callback) { return 0; }
void MakeTriMeshFile_ClearDataTypes(void) {}
void MakeTriMeshFile_AddDataType(const uint16_t *name, int type) {}
void MakeTriMeshFile_SetTxtReader(const void *reader) {}
void MakeTriMeshFile_SetActivePointQualifier(const void *qualifier) {}
void MakeTriMeshFile_SetBlockConversionParameters(const void *parameters) {}
void MakeTriMeshFile_SetTransformMatrix(matrix transform) {}
void MakeTriMeshFile_ResetParameters(void) {}

/* A selected file's constants stay as handed (no triangles: counts 0); it reads no matrix nor fields. */
uint8_t GetTriMeshConstants(void *constants) { return selected >= 0; }
uint8_t GetTriMeshMatrix(matrix *m) { return 0; }
int GetAddFieldCount(void) { return 0; }
int GetAddFieldNameLength(int index) { return 0; }
uint8_t GetAddFieldName(int index, uint16_t *name, int length) { return 0; }
uint8_t GetAddFieldParameters(int index, int *type, uint8_t *ramp, void *absolute, void *buffer, uint8_t *constant) { return 0; }

/* Viewing draws nothing: it succeeds for an opened file. */
uint8_t SetTriMeshViewParameters(border_style mesh, const void *view) { return 1; }
uint8_t View(int id, point3 offset, point3 pointOfView, uint8_t flags) { return file_is_open(id); }
void SetViewTestParameters(marker parameters) {}
uint8_t InitializeMatrixes(int id, point3 offset) { return file_is_open(id); }
void SetViewerBufferSize(int64_t bytes) {}
uint8_t GetViewStatistics(uint16_t *text, int length) { return view_statistics(text, length); }

/* Edits of the selected file's triangles: there are none, so nothing changes. */
uint8_t RemoveOrRetrievePoints(uint8_t mode, void *callback) { return selected >= 0; }
uint8_t HideOrShowTriangles(int hide, int mode, void *callback) { return selected >= 0; }
uint8_t FilterConvex(double maxAngle, int maxDepth, uint8_t directions, void *callback) { return selected >= 0; }
uint8_t CallbackMtrmData(void *mesh, void *removed, const void *parameters, int zoom, int textureZoom, void *callback) { return selected >= 0; }
uint8_t GeometryExporter_AddMtrmData(const uint16_t *layer, const void *parameters, int zoom, int textureZoom, void *callback) { return selected >= 0; }
uint8_t CheckBlocksInRange(uint16_t *text, int length, void *callback)
{
    if (length > 0) text[0] = 0;
    return selected >= 0;
}

/* Picks find no point. */
uint8_t RemoveOrRetrievePointFromScreen(screen_point at, uint8_t mode, point3 offset, void *callback) { return 0; }
uint8_t SelectPointFromScreen(screen_point at, uint8_t hidden, point3 offset, uint8_t method, void *result) { return 0; }
uint8_t SelectPointFromCoords(point2 at, uint8_t hidden, uint8_t method, void *result) { return 0; }

uint8_t CalculateCrossSection(int id, const box2 *section, void *callback) { return calculate_section(id); }
uint8_t GetCrossSection(int id, uint8_t **points, int *count, const box2 *range) { return get_section(id, points, count); }
uint8_t ViewCrossSection(int id, point3 offset, float width, border_style mesh, const void *view) { return find_section(id) >= 0; }
uint8_t ClearCrossSection(int id) { return clear_section(id); }
uint8_t ClearAllCrossSections(void) { section_count = 0; return 1; }

/* No triangles to contour, export or compare, and no default parameters known: failures, writing no file. */
uint8_t CalculateContours(const uint16_t *output, uint8_t step, uint8_t oneLevel, double height, uint8_t hidden, int mode,
                          const void *filtering, uint8_t calculateMode, void *callback) { return 0; }
uint8_t CalculateContours_GetDefaults(uint8_t quality, double *angleMin, double *angleMax, double *minRoute, double *minDifference)
{
    *angleMin = *angleMax = *minRoute = *minDifference = 0;
    return 0;
}
uint8_t ExportData(uint8_t active, uint8_t removed, void *callback) { return 0; }
uint8_t ExportDataFromXyList(const uint16_t *path, void *callback) { return 0; }
uint8_t Compare(int id1, int id2, const uint16_t *output, void *callback) { return 0; }
void ExportData_ClearDataTypes(void) {}
void ExportData_AddDataType(const uint16_t *name, int type) {}
void ExportData_SetExportBlocks(const uint16_t *names, const uint16_t *blocks, int count) {}
void ExportData_SetOutputFileName(const uint16_t *name) {}
void ExportData_SetTxtReader(const void *reader) {}
void ExportData_SetTransformMatrix(matrix transform) {}
void ExportData_SetTransformFunction(void *function) {}
void ExportData_SetLasProperties(placement properties) {}
void ExportData_ResetParameters(void) {}

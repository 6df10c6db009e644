/* Stand-in for the triangle-polygon engine WelmedexTriPolygon.dll (TriPolygonWrapper). It keeps the files it is
   asked to open and the cross sections asked for, and answers from them (a selection is accepted,
   not kept); it reads no polygon data, so it holds no triangles: counts are 0, picks find nothing, sections have no points and
   contours (made from triangles) fail. It draws nothing. Strings come as UTF-16 (CharSet.Unicode);
   classes come by pointer. */
#include "filetable.h"

void SetAsMainThread(void) {}

void GetDllVersion(int *major, int *minor, int *build)
{
    *major = 1; *minor = 0; *build = 0;
}

/* The id of the opened file, or -1 when it does not exist or the table is full. */
int OpenTriPolygonsFile(const uint16_t *path) { return open_file(utf8(path)); }

uint8_t CloseTriPolygonsFile(int id) { return close_file(id); }

uint8_t SelectTriPolygonsFile(int id) { return select_file(id); }

uint8_t SetSelection(int mode, const point2 *points, int count, int inverse, point3 offset)
{
    return 1;
}

/* No triangles are held, so the count is 0; no file selected is a failure. */
uint64_t CalculatePointCount(int include_hidden)
{
    return selected < 0 ? UINT64_MAX : 0;
}

uint8_t SetLanguage(const uint16_t *name) { return 1; }

/* A selected file's constants stay as handed (no triangles: counts 0). */
uint8_t GetTriPolygonsConstants(void *constants) { return selected >= 0; }

/* Viewing draws nothing: it succeeds for an opened file. */
uint8_t SetViewParameters(const void *parameters) { return 1; }
uint8_t View(int id, point3 offset, uint8_t flags) { return file_is_open(id); }
uint8_t InitializeMatrixes(int id, point3 offset) { return file_is_open(id); }
uint8_t GetViewStatistics(uint16_t *text, int length) { return view_statistics(text, length); }

/* Picks find no point. */
uint8_t SelectPointFromScreen(screen_point at, uint8_t hidden, point3 offset, uint8_t method, void *result) { return 0; }
uint8_t SelectPointFromCoords(point2 at, uint8_t hidden, uint8_t method, void *result) { return 0; }

uint8_t CalculateCrossSection(int id, const box2 *section, uint8_t hidden, void *callback) { return calculate_section(id); }
uint8_t GetCrossSection(int id, uint8_t **points, int *count, const box2 *range) { return get_section(id, points, count); }
uint8_t ViewCrossSection(int id, point3 offset, float width, const void *parameters) { return find_section(id) >= 0; }
uint8_t ClearCrossSection(int id) { return clear_section(id); }
uint8_t ClearAllCrossSections(void) { section_count = 0; return 1; }

/* No triangles to contour and no default parameters known: failures, writing no file. */
uint8_t CalculateContours(const uint16_t *output, uint8_t step, uint8_t oneLevel, double height, uint8_t hidden, uint8_t mode,
                          const void *filtering, uint8_t calculateMode, void *callback) { return 0; }
uint8_t CalculateContours_GetDefaults(uint8_t quality, double *angleMin, double *angleMax, double *minRoute, double *minDifference)
{
    *angleMin = *angleMax = *minRoute = *minDifference = 0;
    return 0;
}

/* Edits of the selected file's triangles: there are none, so nothing changes. */
uint8_t HideOrShowTriangles(uint8_t hide, uint8_t mode, void *callback) { return selected >= 0; }
uint8_t ColorTriangles(uint8_t active, uint8_t mode, rgb color, void *callback) { return selected >= 0; }
uint8_t RemoveHiddenTriangles(void *callback) { return selected >= 0; }
uint8_t GeometryExporter_AddMtplData(const uint16_t *layer, const void *parameters, uint8_t hidden, uint8_t mode, void *callback) { return selected >= 0; }
uint8_t CallbackMtplData(void *mesh, void *removed, const void *parameters, uint8_t hidden, uint8_t mode, void *callback) { return selected >= 0; }

/* Stand-in for the contour engine WelmedexContours.dll (MctrContours). It keeps the files it is
   asked to open, and answers from them (a selection is accepted, not kept); it reads no contour data, so
   counts are 0 and no contour crosses a segment. It draws nothing. Strings come as UTF-16
   (CharSet.Unicode); classes come by pointer. */
#include "filetable.h"

typedef struct { rgb end, transition; float hillShade, slopeBase; uint8_t slope, transparency, mode;
                 int32_t difference; } contour_style; /* ContourStyle */

void SetAsMainThread(void) {}

void GetDllVersion(int *major, int *minor, int *build, int *file)
{
    *major = 1; *minor = 0; *build = 0; *file = 0;
}

/* The id of the opened file, or -1 when it does not exist or the table is full. */
int OpenMctrFile(const uint16_t *path) { return open_file(utf8(path)); }

uint8_t CloseMctrFile(int id) { return close_file(id); }

uint8_t SelectMctrFile(int id) { return select_file(id); }

uint8_t SetSelection(int mode, const point2 *points, int count, int inverse)
{
    return 1;
}

/* No contour points are held, so every level counts 0; no file selected is a failure. */
uint64_t CalculatePointCountInLevel(int level)
{
    return selected < 0 ? UINT64_MAX : 0;
}

void ViewerRemoveRedundantData(void) {}

uint8_t SetLanguage(const uint16_t *name) { return 1; }

/* A selected file's constants stay as handed (no contours: counts 0). */
uint8_t GetMctrConstants(void *constants) { return selected >= 0; }

/* Viewing draws nothing: it succeeds for an opened file. */
uint8_t SetViewParameters(contour_style style, const void *common) { return 1; }
uint8_t View(int id, point3 offset, point3 pointOfView, uint8_t flags) { return file_is_open(id); }
void SetViewTestParameters(marker parameters) {}
uint8_t GetViewStatistics(uint16_t *text, int length) { return view_statistics(text, length); }

/* The selected file's contour points crossing the segments: none (a null buffer, count 0). */
int CalculateCrossedPoints(const box2 *segments, point3 **points, int *count, void *callback)
{
    *points = NULL; *count = 0;
    return selected >= 0;
}

/* No contour lines to add to the exporter. */
uint8_t GeometryExporter_AddMctrData(const uint16_t *layer, rgb base, rgb extra, float widthBase, float widthExtra, uint8_t spline,
                                     int zoom, uint8_t folders, void *callback) { return selected >= 0; }

/* Stand-in for the contour engine WelmedexContours.dll (MctrContours). It keeps the files it is
   asked to open and the selection it is handed, and answers from them; it reads no contour data
   and draws nothing. Strings come as UTF-16 (CharSet.Unicode). */
#include "filetable.h"

void SetAsMainThread(void) {}

void GetDllVersion(int *major, int *minor, int *build, int *file)
{
    *major = 1; *minor = 0; *build = 0; *file = 0;
}

/* The id of the opened file, or -1 when it does not exist or the table is full. */
int OpenMctrFile(const uint16_t *path) { return open_file(narrow(path)); }

uint8_t CloseMctrFile(int id) { return close_file(id); }

uint8_t SelectMctrFile(int id) { return select_file(id); }

uint8_t SetSelection(int mode, const point2 *points, int count, int inverse)
{
    return keep_selection(mode, points, count, inverse);
}

/* No contour points are held, so every level counts 0; no file selected is a failure. */
uint64_t CalculatePointCountInLevel(int level)
{
    return selected < 0 ? UINT64_MAX : 0;
}

void ViewerRemoveRedundantData(void) {}

uint8_t SetLanguage(const uint16_t *name) { return 1; }

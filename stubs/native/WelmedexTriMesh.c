/* Stand-in for the triangle-mesh engine WelmedexTriMesh.dll (TriMeshApi). It keeps the files it is
   asked to open and the selection it is handed, and answers from them; it reads no mesh data
   and draws nothing. Strings come as UTF-16 (CharSet.Unicode). */
#include "filetable.h"

void SetAsMainThread(void) {}

void GetDllVersion(int *major, int *minor, int *build)
{
    *major = 1; *minor = 0; *build = 0;
}

/* The id of the opened file, or -1 when it does not exist or the table is full. */
int OpenTriMeshFile(const uint16_t *path) { return open_file(narrow(path)); }

uint8_t CloseTriMeshFile(int id) { return close_file(id); }

uint8_t SelectTriMeshFile(int id) { return select_file(id); }

typedef struct { double x, y, z; } point3;

uint8_t SetSelection(int mode, const point2 *points, int count, int inverse, point3 offset)
{
    return keep_selection(mode, points, count, inverse);
}

/* No triangles are held, so the count is 0; no file selected is a failure. */
uint64_t CalculatePointCountInLevel(int level, int data_type)
{
    return selected < 0 ? UINT64_MAX : 0;
}

void ViewerRemoveRedundantData(void) {}

uint8_t SetLanguage(const uint16_t *name) { return 1; }

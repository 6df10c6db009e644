/* Stand-in for the triangle-mesh engine WelmedexTriMesh.dll (TriMeshApi). It keeps the files it is
   asked to open and the selection it is handed, and answers from them; it reads no mesh data
   and draws nothing. Strings come as UTF-16 (CharSet.Unicode). */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define MAX_FILES 64
typedef struct { double x, y; } point2;

static char *files[MAX_FILES];
static int selected = -1;
static point2 *selection;
static int selection_count;
static int selection_mode, selection_inverse;

static char *narrow(const uint16_t *w)
{
    size_t n = 0;
    while (w && w[n]) n++;
    char *s = malloc(n + 1);
    for (size_t i = 0; i < n; i++) s[i] = w[i] < 128 ? (char)w[i] : '?';
    s[n] = 0;
    return s;
}

void SetAsMainThread(void) {}

void GetDllVersion(int *major, int *minor, int *build)
{
    *major = 1; *minor = 0; *build = 0;
}

/* The id of the opened file, or -1 when it does not exist or the table is full. */
int OpenTriMeshFile(const uint16_t *path)
{
    char *p = narrow(path);
    FILE *f = fopen(p, "rb");
    if (!f) { free(p); return -1; }
    fclose(f);
    for (int i = 0; i < MAX_FILES; i++)
        if (!files[i]) { files[i] = p; return i; }
    free(p);
    return -1;
}

uint8_t CloseTriMeshFile(int id)
{
    if (id < 0 || id >= MAX_FILES || !files[id]) return 0;
    free(files[id]);
    files[id] = NULL;
    if (selected == id) selected = -1;
    return 1;
}

uint8_t SelectTriMeshFile(int id)
{
    if (id < 0 || id >= MAX_FILES || !files[id]) return 0;
    selected = id;
    return 1;
}

typedef struct { double x, y, z; } point3;

uint8_t SetSelection(int mode, const point2 *points, int count, int inverse, point3 offset)
{
    free(selection);
    selection = NULL;
    selection_count = count > 0 ? count : 0;
    if (selection_count) {
        selection = malloc(sizeof(point2) * selection_count);
        memcpy(selection, points, sizeof(point2) * selection_count);
    }
    selection_mode = mode;
    selection_inverse = inverse;
    return 1;
}

/* No triangles are held, so the count is 0; no file selected is a failure. */
uint64_t CalculatePointCountInLevel(int level, int data_type)
{
    return selected < 0 ? UINT64_MAX : 0;
}

void ViewerRemoveRedundantData(void) {}

uint8_t SetLanguage(const uint16_t *name) { return 1; }

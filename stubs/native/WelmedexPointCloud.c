/* Stand-in for the product's native point-cloud engine WelmedexPointCloud.dll (PointCloudApi).
 * It keeps the points of each file it opens (a text file, one "x y z" point a line; commas,
 * semicolons and tabs also separate) and answers counts, height ranges and picks from them.
 * View layers are only recorded: it renders nothing. Entry points: the ones the point-cloud
 * layer reaches (open/select/close, view layers, qualifier, picks, counts and ranges, sections). */
#include <float.h>
#include <math.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct { double x, y, z; } P3;
typedef struct { double x, y; } P2;
typedef struct { int x, y; } ScreenPoint;
typedef struct { unsigned char r, g, b, kind; P3 pos; } SurfacePoint;
typedef struct { double min, max; } Range;

#define MAXFILES 64
#define MAXLAYERS 256
static struct { int used; P3 *pts; size_t n; } files[MAXFILES];
static struct { int used, file, pixelSize, enlarge; long views; } layers[MAXLAYERS];
static int current = -1;

static void to_utf8(const uint16_t *w, char *out, size_t size)
{
    size_t o = 0;
    for (; w && *w && o + 4 < size; w++) {
        unsigned c = *w;
        if (c < 0x80) out[o++] = (char)c;
        else if (c < 0x800) { out[o++] = (char)(0xC0 | (c >> 6)); out[o++] = (char)(0x80 | (c & 0x3F)); }
        else { out[o++] = (char)(0xE0 | (c >> 12)); out[o++] = (char)(0x80 | ((c >> 6) & 0x3F)); out[o++] = (char)(0x80 | (c & 0x3F)); }
    }
    out[o] = 0;
}

int GlewInit(void) { return 1; }
void SetAsMainThread(void) {}
void GetDllVersion(int *major, int *minor, int *build) { *major = 0; *minor = 0; *build = 0; }

/* Opens a point file; -1 when it cannot be read or holds no point. */
int OpenMPCD(const uint16_t *fileName)
{
    char path[4096], line[1024];
    to_utf8(fileName, path, sizeof path);
    FILE *f = fopen(path, "r");
    if (!f) return -1;
    int id = 0;
    while (id < MAXFILES && files[id].used) id++;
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
    files[id].used = 1; files[id].pts = pts; files[id].n = n;
    return id;
}

int CloseMPCD(int id)
{
    if (id < 0 || id >= MAXFILES || !files[id].used) return 0;
    free(files[id].pts);
    memset(&files[id], 0, sizeof files[id]);
    if (current == id) current = -1;
    return 1;
}

int SelectMPCD(int id)
{
    if (id < 0 || id >= MAXFILES || !files[id].used) return 0;
    current = id;
    return 1;
}

int GetPointCount(uint64_t *count)
{
    if (current < 0) return 0;
    *count = files[current].n;
    return 1;
}

/* Height (Z) range of the selected file. */
int CalculateHeightRange(int type, Range *range)
{
    if (current < 0) return 0;
    range->min = DBL_MAX; range->max = -DBL_MAX;
    for (size_t i = 0; i < files[current].n; i++) {
        double z = files[current].pts[i].z;
        if (z < range->min) range->min = z;
        if (z > range->max) range->max = z;
    }
    return 1;
}

int GetAddFieldCount(void) { return 0; }
int GetAddFieldNameLength(int index) { return 0; }

int AddViewLayer_PointCloud(int fileID, void *common, void *qualifier, void *conversion, int pixelSize, unsigned char enlarge)
{
    if (fileID < 0 || fileID >= MAXFILES || !files[fileID].used) return -1;
    for (int id = 0; id < MAXLAYERS; id++)
        if (!layers[id].used) {
            layers[id].used = 1; layers[id].file = fileID;
            layers[id].pixelSize = pixelSize; layers[id].enlarge = enlarge; layers[id].views = 0;
            return id;
        }
    return -1;
}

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

/* The point of all open files nearest in X and Y to coord. */
int SelectPointFromCoords_AllFiles(P2 coord, SurfacePoint *result)
{
    double best = DBL_MAX;
    memset(result, 0, sizeof *result);
    for (int f = 0; f < MAXFILES; f++)
        for (size_t i = 0; files[f].used && i < files[f].n; i++) {
            P3 p = files[f].pts[i];
            double d = (p.x - coord.x) * (p.x - coord.x) + (p.y - coord.y) * (p.y - coord.y);
            if (d < best) { best = d; result->pos = p; }
        }
    if (best == DBL_MAX) return 0;
    result->kind = 0x80; /* active */
    return 1;
}

/* Without a view the stand-in cannot map screen pixels to points: the screen point is taken as a
 * coordinate relative to the offset. */
int SelectPointFromScreen_AllFiles(ScreenPoint screen, P3 offset, SurfacePoint *result)
{
    P2 coord = { offset.x + screen.x, offset.y + screen.y };
    return SelectPointFromCoords_AllFiles(coord, result);
}

/* Cross sections (the point layer's section drawer): a section keeps the points of the selected
 * file (all files when none is selected) lying within widthS left and widthE right of its line, as
 * (distance along the line, height); drawing is only counted, clearing forgets them. */
#define MAXSECTIONS 64
static struct { P2 *pts; int n; } sections[MAXSECTIONS];
static long sectionViews;

int CalculateCrossSection(int id, P2 *line, double widthS, double widthE, int zoomLevel, void *callback)
{
    if (id < 0 || id >= MAXSECTIONS) return 0;
    double dx = line[1].x - line[0].x, dy = line[1].y - line[0].y, len = sqrt(dx * dx + dy * dy);
    if (len == 0) return 0;
    free(sections[id].pts);
    sections[id].pts = NULL; sections[id].n = 0;
    for (int f = 0; f < MAXFILES; f++) {
        if (!files[f].used || (current >= 0 && f != current)) continue;
        for (size_t i = 0; i < files[f].n; i++) {
            P3 p = files[f].pts[i];
            double along = ((p.x - line[0].x) * dx + (p.y - line[0].y) * dy) / len;
            double side = (dx * (p.y - line[0].y) - dy * (p.x - line[0].x)) / len;
            if (along < 0 || along > len || side > widthS || -side > widthE) continue;
            sections[id].pts = realloc(sections[id].pts, (sections[id].n + 1) * sizeof(P2));
            sections[id].pts[sections[id].n].x = along;
            sections[id].pts[sections[id].n++].y = p.z;
        }
    }
    return 1;
}

int GetCrossSection(int id, unsigned char **points, int *count, void *range)
{
    if (id < 0 || id >= MAXSECTIONS) return 0;
    *points = (unsigned char *)sections[id].pts;
    *count = sections[id].n;
    return 1;
}

int ViewCrossSection(int id, P3 offset, void *conversion, void *qualifier) { sectionViews++; return 1; }

int ClearAllCrossSections(void)
{
    for (int id = 0; id < MAXSECTIONS; id++) { free(sections[id].pts); sections[id].pts = NULL; sections[id].n = 0; }
    sectionViews = 0;
    return 1;
}

/* Viewer buffers: the stand-in holds none beyond the points. */
void ViewerRemoveRedundantData(void) {}

/* Stands in for the product's native WelmedexGeometryExporter (MPdf3dExporter's DLL): no PDF engine.
   It keeps the layers, coordinates (with colors, normals, texture coordinates), lines and triangles it is
   handed, and ExportToPDF3D writes them as plain text to the file it is given. The demo mode stays in
   force: SetDemoMode/SetDemoBlocks are kept and written with the export, marking it as a demo. */
#include <stdarg.h>
#include "filetable.h"

typedef struct { uint8_t r, g, b, a; } Argb;
typedef struct { point2 start, end; double length; } Segment;
typedef struct {
    rgb background; int32_t paperSize, orientation;
    double marginLeft, marginTop, marginRight, marginBottom;
    int32_t useViewSize, viewWidth, viewHeight;
    point3 viewCenter; double viewScale, viewAngle;
} ExportParameters;

static char *text; static size_t used, size;
static int demoMode; static Segment *demoBlocks; static int demoCount;

static void put(const char *format, ...)
{
    va_list args;
    va_start(args, format);
    int n = vsnprintf(NULL, 0, format, args);
    va_end(args);
    if (used + n + 1 > size) { size = (used + n + 1) * 2; text = realloc(text, size); }
    va_start(args, format);
    vsnprintf(text + used, n + 1, format, args);
    va_end(args);
    used += n;
}

void GetDllVersion(int *major, int *minor, int *build) { *major = 1; *minor = 0; *build = 0; }
void Clear(void) { used = 0; if (text) text[0] = 0; }
uint8_t Begin(void) { Clear(); return 1; }
uint8_t CloseLayer(void) { put("end-layer\n"); return 1; }

static void layer(const char *kind, const uint16_t *name, int mode, rgb color)
{
    char *n = utf8(name);
    put("layer %s \"%s\" mode %d color %d %d %d\n", kind, n, mode, color.r, color.g, color.b);
    free(n);
}
void CreateLayerPointCloud(const uint16_t *name, uint8_t mode, rgb color) { layer("points", name, mode, color); }
void CreateLayerLines(const uint16_t *name, uint8_t mode, rgb color) { layer("lines", name, mode, color); }
void CreateLayerMesh(const uint16_t *name, uint8_t normalMode, uint8_t mode, rgb color)
{
    put("normals %d\n", normalMode);
    layer("mesh", name, mode, color);
}

void AddCoord(point3 c) { put("coord %.17g %.17g %.17g\n", c.x, c.y, c.z); }
void AddCoordColor(point3 c, Argb a) { put("coord %.17g %.17g %.17g color %d %d %d %d\n", c.x, c.y, c.z, a.a, a.r, a.g, a.b); }
void AddCoordColorNormal(point3 c, Argb a, point3 n)
{
    put("coord %.17g %.17g %.17g color %d %d %d %d normal %.17g %.17g %.17g\n", c.x, c.y, c.z, a.a, a.r, a.g, a.b, n.x, n.y, n.z);
}
void AddCoordColorTexcoord(point3 c, Argb a, point2 t)
{
    put("coord %.17g %.17g %.17g color %d %d %d %d texcoord %.17g %.17g\n", c.x, c.y, c.z, a.a, a.r, a.g, a.b, t.x, t.y);
}
void AddLine(int64_t p1, int64_t p2) { put("line %lld %lld\n", (long long)p1, (long long)p2); }
void AddTriangle(int64_t p1, int64_t p2, int64_t p3) { put("triangle %lld %lld %lld\n", (long long)p1, (long long)p2, (long long)p3); }
void AddTriangleColor(int64_t p1, int64_t p2, int64_t p3, Argb a)
{
    put("triangle %lld %lld %lld color %d %d %d %d\n", (long long)p1, (long long)p2, (long long)p3, a.a, a.r, a.g, a.b);
}

void SetDemoMode(uint8_t on) { demoMode = on; }
void SetDemoBlocks(const Segment *blocks, int count)
{
    free(demoBlocks);
    demoBlocks = malloc(sizeof(Segment) * (count > 0 ? count : 1));
    memcpy(demoBlocks, blocks, sizeof(Segment) * (count > 0 ? count : 0));
    demoCount = count > 0 ? count : 0;
}

uint8_t ExportToPDF3D(const uint16_t *path, ExportParameters p, void *callback)
{
    char *name = utf8(path);
    FILE *f = fopen(name, "wb");
    free(name);
    if (!f) return 0;
    fprintf(f, "WelmedexGeometryExporter stand-in\ndemo %d\n", demoMode);
    for (int i = 0; demoMode && i < demoCount; i++)
        fprintf(f, "demo-block %.17g %.17g %.17g %.17g %.17g\n", demoBlocks[i].start.x, demoBlocks[i].start.y,
                demoBlocks[i].end.x, demoBlocks[i].end.y, demoBlocks[i].length);
    fprintf(f, "background %d %d %d paper %d orientation %d scale %.17g angle %.17g\n", p.background.r, p.background.g,
            p.background.b, p.paperSize, p.orientation, p.viewScale, p.viewAngle);
    if (used) fwrite(text, 1, used, f);
    return fclose(f) == 0;
}

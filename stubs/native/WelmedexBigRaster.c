/* Stands in for the product's native WelmedexBigRaster (MrasApi's DLL): no raster engine and no
   drawing. MakeMrasFile keeps the pixels it is handed by copying the input image file into the Mras
   file; OpenMras/SelectMras/CloseMras keep a table of open files; View answers whether the selected
   file is open; GetViewStatistics tells what is kept. The Mras constants are not known here. */
#include "filetable.h"

static uint64_t maxBufferBytes;

void SetAsMainThread(void) {}
void GetDllVersion(int32_t *major, int32_t *minor, int32_t *build, int32_t *file) { *major = 1; *minor = 0; *build = 0; *file = 0; }


uint8_t MakeMrasFile(const uint16_t *input, const uint16_t *output, void *callback, uint64_t mode, rgb transparent, uint8_t difference)
{
    char *in = utf8(input), *out = utf8(output);
    FILE *from = fopen(in, "rb"), *to = from ? fopen(out, "wb") : NULL;
    free(in); free(out);
    if (!to) { if (from) fclose(from); return 0; }
    char buffer[65536]; size_t n;
    while ((n = fread(buffer, 1, sizeof buffer, from)) > 0) fwrite(buffer, 1, n, to);
    fclose(from);
    return fclose(to) == 0;
}

int32_t OpenMras(const uint16_t *name) { return open_file(utf8(name)); }
uint8_t CloseMras(int32_t id) { return close_file(id); }
uint8_t SelectMras(int32_t id) { return select_file(id); }
uint8_t GetMrasConstants(void *constants) { return 0; }
uint8_t SetViewParameters(void *parameters) { return parameters != NULL; }
uint8_t View(int32_t id, point3 offset, point3 pointOfView, uint8_t flags) { return file_is_open(id) && id == selected; }
void ViewerRemoveRedundantData(void) {}
uint8_t SetMaxBufferBytes(uint64_t bytes) { maxBufferBytes = bytes; return 1; }

uint8_t GetViewStatistics(uint16_t *text, int32_t length)
{
    char line[128];
    int open = 0;
    for (int i = 0; i < MAX_FILES; i++) open += files[i] != NULL;
    int n = snprintf(line, sizeof line, "open %d selected %d max-buffer-bytes %llu", open, selected, (unsigned long long)maxBufferBytes);
    if (n + 1 > length) return 0;
    for (int i = 0; i <= n; i++) text[i] = (uint8_t)line[i];
    return 1;
}

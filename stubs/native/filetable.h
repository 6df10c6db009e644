/* Shared by the stand-in engines (included, not built on its own): the UTF-16 (CharSet.Unicode)
   strings they are handed as C strings, the table of files they are asked to open with the one
   selected, the cross sections asked for, the (empty) view
   statistics and the types of the mesh engines' calls. Static inline, so a library that uses only a part
   of it builds without warnings. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

/* UTF-16 to UTF-8 (a new string). */
static inline char *utf8(const uint16_t *s)
{
    size_t n = 0; while (s && s[n]) n++;
    char *out = malloc(n * 3 + 1), *p = out;
    for (size_t i = 0; i < n; i++) {
        uint32_t c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n) c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
        if (c < 0x80) *p++ = c;
        else if (c < 0x800) { *p++ = 0xC0 | c >> 6; *p++ = 0x80 | (c & 63); }
        else if (c < 0x10000) { *p++ = 0xE0 | c >> 12; *p++ = 0x80 | (c >> 6 & 63); *p++ = 0x80 | (c & 63); }
        else { *p++ = 0xF0 | c >> 18; *p++ = 0x80 | (c >> 12 & 63); *p++ = 0x80 | (c >> 6 & 63); *p++ = 0x80 | (c & 63); }
    }
    *p = 0;
    return out;
}

#define MAX_FILES 64
static char *files[MAX_FILES];
static int selected = -1;

/* Keeps the path (taken over) of a file that opens: its id, or -1 when it does not open or the
   table is full. */
static inline int open_file(char *path)
{
    FILE *f = fopen(path, "rb");
    if (!f) { free(path); return -1; }
    fclose(f);
    for (int i = 0; i < MAX_FILES; i++)
        if (!files[i]) { files[i] = path; return i; }
    free(path);
    return -1;
}

static inline int file_is_open(int id) { return id >= 0 && id < MAX_FILES && files[id]; }

static inline uint8_t close_file(int id)
{
    if (!file_is_open(id)) return 0;
    free(files[id]);
    files[id] = NULL;
    if (selected == id) selected = -1;
    return 1;
}

static inline uint8_t select_file(int id)
{
    if (!file_is_open(id)) return 0;
    selected = id;
    return 1;
}

typedef struct { double x, y; } point2;

/* Types the mesh engines are handed: Point3D, System.Drawing.Point, RgbColor, Box2D/Bounds2D (classes: by
   pointer), SectionMarker; delegates come as plain function pointers (void *), never called. */
typedef struct { double x, y, z; } point3;
typedef struct { int32_t x, y; } screen_point;
typedef struct { uint8_t r, g, b; } rgb;
typedef struct { point2 min, max; } box2;
typedef struct { uint8_t kind; double offset; int32_t index; } marker;

/* Cross sections asked for on the selected file, by id. No triangles are held, so each has no points. */
#define MAX_SECTIONS 64
static int sections[MAX_SECTIONS], section_count;

static inline int find_section(int id)
{
    for (int i = 0; i < section_count; i++) if (sections[i] == id) return i;
    return -1;
}

static inline uint8_t calculate_section(int id)
{
    if (selected < 0 || (find_section(id) < 0 && section_count == MAX_SECTIONS)) return 0;
    if (find_section(id) < 0) sections[section_count++] = id;
    return 1;
}

/* A kept section's points: none (a null buffer, count 0); an unknown id is a failure. */
static inline uint8_t get_section(int id, uint8_t **points, int *count)
{
    if (find_section(id) < 0) return 0;
    *points = NULL; *count = 0;
    return 1;
}

static inline uint8_t clear_section(int id)
{
    int i = find_section(id);
    if (i < 0) return 0;
    sections[i] = sections[--section_count];
    return 1;
}

/* Nothing is drawn, so the statistics text of the view is empty. */
static inline uint8_t view_statistics(uint16_t *text, int length)
{
    if (length > 0) text[0] = 0;
    return 1;
}

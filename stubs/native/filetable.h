/* Shared by the stand-in engines (included, not built on its own): the UTF-16 (CharSet.Unicode)
   strings they are handed as C strings, the table of files they are asked to open with the one
   selected, and the selection they are handed. Static inline, so a library that uses only a part
   of it builds without warnings. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

/* UTF-16 to UTF-8 (a new string). */
static inline char *utf8(const uint16_t *s)
{
    size_t n = 0; while (s[n]) n++;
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

/* UTF-16 to ASCII, '?' for any other character (a new string). */
static inline char *narrow(const uint16_t *w)
{
    size_t n = 0;
    while (w && w[n]) n++;
    char *s = malloc(n + 1);
    for (size_t i = 0; i < n; i++) s[i] = w[i] < 128 ? (char)w[i] : '?';
    s[n] = 0;
    return s;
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
static point2 *selection;
static int selection_count;
static int selection_mode, selection_inverse;

/* Keeps a copy of the selection polygon it is handed with its mode. */
static inline uint8_t keep_selection(int mode, const point2 *points, int count, int inverse)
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

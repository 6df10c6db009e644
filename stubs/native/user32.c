/* Stand-in for Windows' user32.dll under Mono, for AnimatedForm (AnimateWindow) and WindowMessenger (the
   window calls). AnimateWindow draws no animation and reports it done: the form shows and hides as
   WinForms shows it. There are no other programs' windows, so the window calls find none. CharSet.Unicode
   calls carry user32's W names (Mono looks for NameW first). GetDC/ReleaseDC are left out on purpose:
   GlTextRenderer catches their absence and builds its glyphs without a device context. */
#include <stdint.h>

int AnimateWindow(void *window, uint32_t milliseconds, int flags) { return 1; }
void *FindWindowW(const uint16_t *className, const uint16_t *windowName) { return 0; }
void *GetTopWindow(void *window) { return 0; }
void *GetWindow(void *window, uint32_t command) { return 0; }
int GetClassNameW(void *window, uint16_t *className, int maxCount) { if (maxCount > 0) className[0] = 0; return 0; }
void *SendMessageW(void *window, int message, void *wParam, uint16_t *lParam) { return 0; }

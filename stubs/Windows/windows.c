/* Stand-in for the user32.dll and kernel32.dll entry points that src/RPGProj.cs imports.
   Each hands its arguments on to the managed function that the VCL.NET stand-in
   (stubs/Vcl/WinApi.cs) registers with SetHandler; the work is done there. */
#include <stdint.h>

static void *handlers[6];

void SetHandler(int index, void *handler) { handlers[index] = handler; }

uint16_t GlobalAddAtom(const void *name)
{ return ((uint16_t (*)(const void *))handlers[0])(name); }

uint16_t GlobalDeleteAtom(uint16_t atom)
{ return ((uint16_t (*)(uint16_t))handlers[1])(atom); }

int32_t RegisterHotKey(uint32_t wnd, int32_t id, uint32_t modifiers, uint32_t key)
{ return ((int32_t (*)(uint32_t, int32_t, uint32_t, uint32_t))handlers[2])(wnd, id, modifiers, key); }

int32_t UnregisterHotKey(uint32_t wnd, int32_t id)
{ return ((int32_t (*)(uint32_t, int32_t))handlers[3])(wnd, id); }

int32_t SendMessage(uint32_t wnd, uint32_t msg, int32_t wparam, int32_t lparam)
{ return ((int32_t (*)(uint32_t, uint32_t, int32_t, int32_t))handlers[4])(wnd, msg, wparam, lparam); }

int32_t TabbedTextOut(uint32_t dc, int32_t x, int32_t y, const void *text, int32_t count,
                      int32_t tab_count, const int32_t *tab_stops, int32_t tab_origin)
{ return ((int32_t (*)(uint32_t, int32_t, int32_t, const void *, int32_t, int32_t, const int32_t *, int32_t))handlers[5])
      (dc, x, y, text, count, tab_count, tab_stops, tab_origin); }

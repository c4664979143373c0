/* Stand-in for the Windows desktop calls of user32.dll that this project makes, for Linux.
 * Window calls answer as the desktop would for a window handle (0 is no window). The display
 * list comes from the text file named by USER32_DISPLAYS, one monitor name a line, one adapter
 * each; unset, there is one adapter with a "Generic PnP Monitor". */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

int SetForegroundWindow(intptr_t hWnd) { return hWnd != 0; }
int ShowWindowAsync(intptr_t hWnd, int cmdShow) { return hWnd != 0; }
void SwitchToThisWindow(intptr_t hWnd, int altTab) { }
int mouse_event(int flags, int dx, int dy, int buttons, int extra) { return 0; }

typedef struct {
    int cb;
    char DeviceName[32];
    char DeviceString[128];
    int StateFlags;
    char DeviceID[128];
    char DeviceKey[128];
} DISPLAY_DEVICE;

static int monitor_name(int index, char *out, size_t len)
{
    const char *file = getenv("USER32_DISPLAYS");
    char line[128];
    FILE *f;
    int i = 0, found = 0;
    if (!file) { if (index == 0) snprintf(out, len, "Generic PnP Monitor"); return index == 0; }
    if (!(f = fopen(file, "r"))) return 0;
    while (!found && fgets(line, sizeof line, f)) {
        line[strcspn(line, "\r\n")] = 0;
        if (i++ == index) { snprintf(out, len, "%s", line); found = 1; }
    }
    fclose(f);
    return found;
}

/* lpDevice NULL: adapter iDevNum (\\.\DISPLAYn). lpDevice an adapter: its monitor iDevNum. */
int EnumDisplayDevices(const char *lpDevice, int iDevNum, DISPLAY_DEVICE *dd, int flags)
{
    char monitor[128];
    int adapter = 0;
    if (!dd || dd->cb != (int)sizeof *dd) return 0;
    if (lpDevice && (sscanf(lpDevice, "\\\\.\\DISPLAY%d", &adapter) != 1 || iDevNum != 0)) return 0;
    if (!lpDevice) adapter = iDevNum + 1;
    if (!monitor_name(adapter - 1, monitor, sizeof monitor)) return 0;
    memset((char *)dd + sizeof dd->cb, 0, sizeof *dd - sizeof dd->cb);
    if (lpDevice) {
        snprintf(dd->DeviceName, sizeof dd->DeviceName, "\\\\.\\DISPLAY%d\\Monitor0", adapter);
        snprintf(dd->DeviceString, sizeof dd->DeviceString, "%s", monitor);
    } else {
        snprintf(dd->DeviceName, sizeof dd->DeviceName, "\\\\.\\DISPLAY%d", adapter);
        snprintf(dd->DeviceString, sizeof dd->DeviceString, "Display Adapter");
        dd->StateFlags = adapter == 1 ? 5 : 1;
    }
    return 1;
}

/* Stand-in for WALK_Mini.exe, the maker's compact walker runtime, which TORTALIX starts as
 * .\WALK_Mini\WALK_Mini.exe <host pid> <mode> <count> <arguments...>. That program is not one of the
 * parts and is not rebuilt here. This one creates, empty, the blocks that TORTALIX opens for it
 * (through the kernel32 stand-in, as WALK makes its blocks) and holds them until it is ended. It
 * writes nothing into them and reads no commands. It does not make the software dongle's block,
 * RENRITRO_SoftDog, so the dongle check stays refused. TORTALIX updates the runtime's settings in its
 * DevicesConfig.xml: in the working folder, or for modes B and C in katio_b or katio under the local
 * application data folder. Where that file is missing, it is made with every setting at its lowest. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>

void *CreateFileMapping(intptr_t hFile, uint32_t attributes, uint32_t protect, uint32_t sizeHigh, uint32_t sizeLow, const char *name);

int main(int argc, char **argv)
{
    static const char *blocks[] = { "WALK_Mini_Memory", "WALK_Mini_Status", "WALK_Mini_Game", "RENRITRO_Userdata",
        "VR_DEVICE_INFO_HMD", "VR_DEVICE_INFO_L_Controller", "VR_DEVICE_INFO_R_Controller" };
    const char *mode = argc > 2 ? argv[2] : "", *data = getenv("XDG_DATA_HOME"), *home = getenv("HOME");
    char folder[4096] = ".", path[4200];
    size_t i;
    FILE *f;
    for (i = 0; i < sizeof blocks / sizeof *blocks; i++)
        CreateFileMapping(-1, 0, 4 /* PAGE_READWRITE */, 0, 1024, blocks[i]);
    if (!strcmp(mode, "B") || !strcmp(mode, "C")) {
        if (data && *data) snprintf(folder, sizeof folder, "%s/%s", data, *mode == 'B' ? "katio_b" : "katio");
        else snprintf(folder, sizeof folder, "%s/.local/share/%s", home ? home : "", *mode == 'B' ? "katio_b" : "katio");
        mkdir(folder, 0777);
    }
    snprintf(path, sizeof path, "%s/DevicesConfig.xml", folder);
    if (access(path, F_OK) != 0 && (f = fopen(path, "w")) != NULL) {
        fputs("<root><CCS Value=\"0\"/><Back Value=\"0\"/><Lateral Value=\"0\"/><STEP Value=\"0\"/><Speed Value=\"13\"/></root>\n", f);
        fclose(f);
    }
    for (;;) pause();
}

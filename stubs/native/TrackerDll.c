/* Stand-in for TrackerDll.dll, the SteamVR pose helper. SteamVR is a host program, so the poses come
 * from the text file named by TRACKERDLL_FILE, read at each call, one value a line:
 *   hmd_yaw 12.5 | hmd_height 1.7 | left <index> <yaw> <pitch> <roll> | right <index> <yaw> <pitch> <roll>
 *   vr_path <SteamVR install folder>
 * With the variable unset or the file missing, Init fails as it does with no SteamVR running. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include "keyfile.h"

static FILE *open_file(void)
{
    const char *name = getenv("TRACKERDLL_FILE");
    return name ? fopen(name, "r") : NULL;
}

static int find(const char *key, char *rest, size_t len) { return file_value("TRACKERDLL_FILE", key, rest, len); }

/* Some callers declare Init with no argument, so the error argument is not written. */
int Init(int *error)
{
    FILE *f = open_file();
    if (!f) return 0;
    fclose(f);
    return 1;
}

void GetHmdYaw(double *yaw)
{
    char rest[128];
    if (find("hmd_yaw", rest, sizeof rest)) *yaw = atof(rest);
}

int GetHmdHeight(double *height)
{
    char rest[128];
    if (!find("hmd_height", rest, sizeof rest)) return 0;
    *height = atof(rest);
    return 1;
}

void Controller_GetYawPitchRoll(int *index_left, int *index_right, double *yaw_left, double *pitch_left, double *roll_left,
                                double *yaw_right, double *pitch_right, double *roll_right)
{
    char rest[256];
    if (find("left", rest, sizeof rest)) sscanf(rest, "%d %lf %lf %lf", index_left, yaw_left, pitch_left, roll_left);
    if (find("right", rest, sizeof rest)) sscanf(rest, "%d %lf %lf %lf", index_right, yaw_right, pitch_right, roll_right);
}

/* The caller's marshaller frees the returned string. */
char *Get_VR_Path(void)
{
    char rest[512] = "";
    find("vr_path", rest, sizeof rest);
    return strdup(rest);
}

int Loco_Mocap_HMD_pose_Update(void)
{
    FILE *f = open_file();
    if (f) fclose(f);
    return f != NULL;
}

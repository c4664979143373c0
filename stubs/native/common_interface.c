/* Stand-in for common_interface.dll, the walker's sensor driver: a plain stand-in for the walker
 * hardware. The sensors are the text file named by COMMON_INTERFACE_FILE, read at each call:
 *   usb 2                          number of walker USB receivers (1 wired, 2 wireless)
 *   left <ax> <ay> <az> <battery>  left foot acceleration (raw) and battery (105..125)
 *   right <ax> <ay> <az> <battery>
 *   waist <yaw> <fb> <battery>     waist yaw (1024 a turn), front/back tilt, battery; no line: no module
 * Unset or missing: no walker (USB count 0) and every read fails with -1. A read takes 5 ms, the
 * sensors' report interval. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>
#include "keyfile.h"

static int find(const char *key, char *rest, size_t len) { return file_value("COMMON_INTERFACE_FILE", key, rest, len); }

int Interface_Get_Walk_Mini_USB_Count(void)
{
    char rest[64];
    return find("usb", rest, sizeof rest) ? atoi(rest) : 0;
}

static int foot(const char *key, short *ax, short *ay, short *az, int *battery)
{
    char rest[128];
    return find(key, rest, sizeof rest) && sscanf(rest, "%hd %hd %hd %d", ax, ay, az, battery) == 4;
}

int GET_WR_SENSORS_Data(short *ax0, short *ay0, short *az0, int *battery0, short *ax1, short *ay1, short *az1, int *battery1)
{
    int ok;
    usleep(5000);
    ok = foot("left", ax0, ay0, az0, battery0);
    ok = foot("right", ax1, ay1, az1, battery1) && ok;
    return ok ? 0 : -1;
}

int GET_C_SENSORS_Data(short *yaw, short *fb, int *waist_state, int *battery)
{
    char rest[128];
    usleep(5000);
    *waist_state = find("waist", rest, sizeof rest) && sscanf(rest, "%hd %hd %d", yaw, fb, battery) == 3;
    return Interface_Get_Walk_Mini_USB_Count() > 0 ? 0 : -1;
}

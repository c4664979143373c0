/* Stand-in for qtrf32.dll, the IC card reader's driver: a plain stand-in for the reader. The reader is
 * there when IC_CARD_FILE is set; the card on it is that file (shared with the IC_Server stand-in):
 *   serial AB12CD           the card serial (hex)
 *   key FFFFFFFFFFFF        the sector key (hex, 6 bytes)
 *   block 5 0100...         a block's 16 bytes (32 hex digits); blocks not listed read as zeros
 * No file at that name: no card. a_hex and hex_a really convert. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include "keyfile.h"

static unsigned char loaded_key[6];
static int authenticated;

static FILE *card(const char *mode)
{
    const char *name = getenv("IC_CARD_FILE");
    return name && *name ? fopen(name, mode) : NULL;
}

static int card_value(const char *key, char *rest, size_t len) { return file_value("IC_CARD_FILE", key, rest, len); }

short a_hex(const unsigned char *asc, unsigned char *hex, int len)
{
    int i;
    for (i = 0; i + 1 < len; i += 2) {
        unsigned int b;
        char pair[3] = { (char)asc[i], (char)asc[i + 1], 0 };
        if (sscanf(pair, "%2x", &b) != 1) return -1;
        hex[i / 2] = (unsigned char)b;
    }
    return 0;
}

/* Writes 2*len characters and no terminator. */
short hex_a(const unsigned char *hex, unsigned char *asc, int len)
{
    static const char digits[] = "0123456789ABCDEF";
    int i;
    for (i = 0; i < len; i++) {
        asc[2 * i] = (unsigned char)digits[hex[i] >> 4];
        asc[2 * i + 1] = (unsigned char)digits[hex[i] & 15];
    }
    return 0;
}

int rf_init(short port, int baud) { return getenv("IC_CARD_FILE") && *getenv("IC_CARD_FILE") ? 100 + port : -1; }
short rf_exit(int icdev) { authenticated = 0; return 0; }
short rf_beep(int icdev, int msec) { return icdev > 0 ? 0 : -1; }
short rf_reset(int icdev, int msec) { return icdev > 0 ? 0 : -1; }

short rf_request(int icdev, int mode, unsigned short *tagtype)
{
    FILE *f = card("r");
    if (icdev <= 0 || !f) return 1;
    fclose(f);
    *tagtype = 4;
    return 0;
}

short rf_anticoll(int icdev, int bcnt, unsigned int *snr)
{
    char rest[64];
    if (icdev <= 0 || !card_value("serial", rest, sizeof rest)) return 1;
    *snr = (unsigned int)strtoul(rest, NULL, 16);
    return 0;
}

short rf_select(int icdev, unsigned int snr, unsigned char *size)
{
    unsigned int serial;
    if (rf_anticoll(icdev, 0, &serial) != 0 || serial != snr) return 1;
    *size = 8;
    return 0;
}

short rf_load_key(int icdev, int mode, int secnr, const unsigned char *keybuff)
{
    if (icdev <= 0) return 1;
    memcpy(loaded_key, keybuff, sizeof loaded_key);
    return 0;
}

short rf_authentication(int icdev, int mode, int secnr)
{
    char rest[64];
    unsigned char key[6];
    authenticated = icdev > 0 && card_value("key", rest, sizeof rest) && strlen(rest) == 12
        && a_hex((unsigned char *)rest, key, 12) == 0 && memcmp(key, loaded_key, 6) == 0;
    return authenticated ? 0 : 1;
}

short rf_read(int icdev, int blocknr, unsigned char *data)
{
    char key[16], rest[80];
    if (icdev <= 0 || !authenticated) return 1;
    snprintf(key, sizeof key, "block %d", blocknr);
    memset(data, 0, 16);
    if (card_value(key, rest, sizeof rest) && strlen(rest) >= 32) a_hex((unsigned char *)rest, data, 32);
    return 0;
}

/* Writes the block into the card file: its line is replaced, or added. */
short rf_write(int icdev, int blocknr, const unsigned char *data)
{
    char key[16], line[256], text[8192] = "", hex[33] = "";
    size_t n;
    FILE *f;
    if (icdev <= 0 || !authenticated || !(f = card("r"))) return 1;
    n = (size_t)snprintf(key, sizeof key, "block %d ", blocknr);
    while (fgets(line, sizeof line, f))
        if (strncmp(line, key, n) != 0 && strlen(text) + strlen(line) < sizeof text - 64) strcat(text, line);
    fclose(f);
    hex_a(data, (unsigned char *)hex, 16);
    if (!(f = card("w"))) return 1;
    fprintf(f, "%s%s%s\n", text, key, hex);
    fclose(f);
    return 0;
}

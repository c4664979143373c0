/* Shared by the stand-ins that take their state from a text file named by an environment variable:
 * finds the first line "key rest" in that file and copies out the rest (0 when there is none). */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

static int file_value(const char *variable, const char *key, char *rest, size_t len)
{
    const char *name = getenv(variable);
    char line[512];
    size_t n = strlen(key);
    int found = 0;
    FILE *f = name && *name ? fopen(name, "r") : NULL;
    if (!f) return 0;
    while (!found && fgets(line, sizeof line, f))
        if (strncmp(line, key, n) == 0 && line[n] == ' ') {
            line[strcspn(line, "\r\n")] = 0;
            snprintf(rest, len, "%s", line + n + 1);
            found = 1;
        }
    fclose(f);
    return found;
}

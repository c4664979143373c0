/* Replacement for InstallationModule.dll, the maker's package installer: it opens a package (a zip
 * archive), checks its MD5, and extracts it on a worker thread that reports status and progress and
 * can be interrupted. The zip format comes from libzip and MD5 from libmd.
 *   CheckInstalledPackage: 1 the MD5 matches (hex, any case), 0 it does not, -1 bad handle.
 *   GetExtractStatus: 0 not started, 1 extracting, 2 done, 3 interrupted, -1 failed.
 *   GetExtractProgress: 0..100, by uncompressed bytes written. */
#include <errno.h>
#include <md5.h>
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>
#include <zip.h>

typedef struct {
    char *path;
    zip_t *zip;
    char *folder;
    pthread_t worker;
    int started;
    volatile int status;
    volatile int interrupt;
    volatile double progress;
} package;

long OpenInstalledPackage(const char *path)
{
    int error = 0;
    package *p;
    zip_t *zip = path ? zip_open(path, ZIP_RDONLY, &error) : NULL;
    if (!zip) return 0;
    p = calloc(1, sizeof *p);
    p->path = strdup(path);
    p->zip = zip;
    return (long)p;
}

int CheckInstalledPackage(long handle, const char *md5)
{
    package *p = (package *)handle;
    char digest[MD5_DIGEST_STRING_LENGTH];
    if (!p || !md5 || !MD5File(p->path, digest)) return -1;
    return strcasecmp(digest, md5) == 0;
}

/* Makes every folder on the way to path (path itself is a file unless it ends in '/'). */
static int make_parents(char *path)
{
    char *slash;
    for (slash = strchr(path + 1, '/'); slash; slash = strchr(slash + 1, '/')) {
        *slash = 0;
        if (mkdir(path, 0777) != 0 && errno != EEXIST) { *slash = '/'; return -1; }
        *slash = '/';
    }
    return 0;
}

static void *extract(void *arg)
{
    package *p = arg;
    zip_int64_t i, n = zip_get_num_entries(p->zip, 0);
    zip_uint64_t total = 0, done = 0;
    zip_stat_t st;
    char buffer[65536];
    for (i = 0; i < n; i++)
        if (zip_stat_index(p->zip, i, 0, &st) == 0) total += st.size;
    for (i = 0; i < n && !p->interrupt; i++) {
        zip_file_t *in;
        FILE *out;
        char *target;
        zip_int64_t got;
        if (zip_stat_index(p->zip, i, 0, &st) != 0) { p->status = -1; return NULL; }
        target = malloc(strlen(p->folder) + strlen(st.name) + 2);
        sprintf(target, "%s/%s", p->folder, st.name);
        if (make_parents(target) != 0) { free(target); p->status = -1; return NULL; }
        if (st.name[strlen(st.name) - 1] == '/') { free(target); continue; }
        in = zip_fopen_index(p->zip, i, 0);
        out = fopen(target, "wb");
        free(target);
        if (!in || !out) { if (in) zip_fclose(in); if (out) fclose(out); p->status = -1; return NULL; }
        while (!p->interrupt && (got = zip_fread(in, buffer, sizeof buffer)) > 0) {
            fwrite(buffer, 1, (size_t)got, out);
            done += (zip_uint64_t)got;
            p->progress = total ? 100.0 * (double)done / (double)total : 100.0;
        }
        zip_fclose(in);
        fclose(out);
    }
    if (p->interrupt) { p->status = 3; return NULL; }
    p->progress = 100.0;
    p->status = 2;
    return NULL;
}

int ExtractInstalledPackage(long handle, const char *folder)
{
    package *p = (package *)handle;
    if (!p || !folder || p->status == 1) return -1;
    if (p->started) pthread_join(p->worker, NULL);
    free(p->folder);
    p->folder = malloc(strlen(folder) + 2);
    sprintf(p->folder, "%s/", folder);
    make_parents(p->folder);
    p->folder[strlen(p->folder) - 1] = 0;
    p->interrupt = 0;
    p->progress = 0;
    p->status = 1;
    p->started = pthread_create(&p->worker, NULL, extract, p) == 0;
    if (!p->started) { p->status = -1; return -1; }
    return 0;
}

int GetExtractStatus(long handle) { return handle ? ((package *)handle)->status : -1; }

double GetExtractProgress(long handle) { return handle ? ((package *)handle)->progress : 0; }

int InterruptExtract(long handle)
{
    package *p = (package *)handle;
    if (!p || p->status != 1) return -1;
    p->interrupt = 1;
    return 0;
}

void CloseInstalledPackage(long handle)
{
    package *p = (package *)handle;
    if (!p) return;
    p->interrupt = 1;
    if (p->started) pthread_join(p->worker, NULL);
    zip_discard(p->zip);
    free(p->path);
    free(p->folder);
    free(p);
}

/* Stand-in for the Windows kernel32.dll entries that this project calls, for Linux.
 * Named file mappings are POSIX shared memory: a block named X is /dev/shm/X, so separate
 * processes meet in it as they do on Windows. As there, a block lasts while some process has a
 * handle or a view of it: each handle takes a shared lock on the block (an open file description
 * lock, which its views keep), and the lock ends with the last of them or with the process. A block
 * in /dev/shm that nobody holds is left over from ended programs: OpenFileMapping removes it and
 * gives 0, and CreateFileMapping starts it anew, zeroed. */
#define _GNU_SOURCE
#include <fcntl.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/mman.h>
#include <sys/stat.h>
#include <unistd.h>

typedef struct { int fd; size_t size; } mapping;
typedef struct view { void *addr; size_t size; struct view *next; } view;
static view *views;

static void shm_name(const char *name, char *out, size_t len)
{
    char *p;
    snprintf(out, len, "/%s", name);
    for (p = out + 1; *p; p++) if (*p == '/' || *p == '\\') *p = '_';
}

static mapping *wrap(int fd)
{
    struct stat st;
    mapping *m;
    if (fd < 0) return NULL;
    fstat(fd, &st);
    m = malloc(sizeof *m);
    m->fd = fd;
    m->size = (size_t)st.st_size;
    return m;
}

/* True when another handle or view, of this process or another, holds the block. */
static int held(int fd)
{
    struct flock lock = { .l_type = F_WRLCK, .l_whence = SEEK_SET };
    return fcntl(fd, F_OFD_GETLK, &lock) == 0 && lock.l_type != F_UNLCK;
}

/* Opens the block and holds it; opens again when another process removed the name meanwhile. */
static mapping *hold(const char *path, int create)
{
    struct flock lock = { .l_type = F_RDLCK, .l_whence = SEEK_SET };
    struct stat opened, named;
    char file[272];
    int fd;
    snprintf(file, sizeof file, "/dev/shm%s", path);
    for (;;) {
        fd = shm_open(path, create ? O_CREAT | O_RDWR : O_RDWR, 0666);
        if (fd < 0) return NULL;
        if (!create && !held(fd)) { shm_unlink(path); close(fd); return NULL; }
        fcntl(fd, F_OFD_SETLKW, &lock);
        fstat(fd, &opened);
        if (stat(file, &named) == 0 && named.st_ino == opened.st_ino) break;
        close(fd);
    }
    if (create && !held(fd) && ftruncate(fd, 0) != 0) { close(fd); return NULL; }
    return wrap(fd);
}

/* Only pagefile-backed blocks (hFile == INVALID_HANDLE_VALUE) are used by the project. A held
 * block is opened as it is, and grown when it is smaller than asked. */
void *CreateFileMapping(intptr_t hFile, uint32_t attributes, uint32_t protect, uint32_t sizeHigh, uint32_t sizeLow, const char *name)
{
    char path[256];
    size_t size = ((size_t)sizeHigh << 32) | sizeLow;
    mapping *m;
    shm_name(name ? name : "unnamed", path, sizeof path);
    m = hold(path, 1);
    if (m && m->size < size && ftruncate(m->fd, (off_t)size) == 0) m->size = size;
    return m;
}

/* 0 when no block of that name exists or no one holds it. */
void *OpenFileMapping(uint32_t access, int inherit, const char *name)
{
    char path[256];
    if (!name) return NULL;
    shm_name(name, path, sizeof path);
    return hold(path, 0);
}

/* A byte count of 0 maps the whole block. */
void *MapViewOfFile(mapping *m, uint32_t access, uint32_t offsetHigh, uint32_t offsetLow, size_t bytes)
{
    off_t offset = ((off_t)offsetHigh << 32) | offsetLow;
    void *addr;
    view *v;
    if (!m) return NULL;
    if (bytes == 0) bytes = m->size - (size_t)offset;
    if (bytes == 0) return NULL;
    addr = mmap(NULL, bytes, PROT_READ | PROT_WRITE, MAP_SHARED, m->fd, offset);
    if (addr == MAP_FAILED) return NULL;
    v = malloc(sizeof *v);
    v->addr = addr; v->size = bytes; v->next = views; views = v;
    return addr;
}

int UnmapViewOfFile(void *addr)
{
    view **p;
    for (p = &views; *p; p = &(*p)->next)
        if ((*p)->addr == addr) {
            view *v = *p;
            *p = v->next;
            munmap(v->addr, v->size);
            free(v);
            return 1;
        }
    return 0;
}

int CloseHandle(mapping *m)
{
    if (!m) return 0;
    close(m->fd);
    free(m);
    return 1;
}

/* The process keeps the terminal it was started from, which stands for its console. */
int AllocConsole(void) { return 1; }
int FreeConsole(void) { return 1; }

/* Replacement for MessageManager.dll, the maker's message queue between processes: one queue in the
 * shared memory block /dev/shm/MessageManager, oldest message first, locked with flock. A message is
 * a type with no data, an int or a string. RecvMessage takes the oldest message out of the queue and
 * hands back a handle to it (NULL when the queue is empty); HelloFromPlatform answers 1 when another
 * live process has the queue open. */
#include <fcntl.h>
#include <signal.h>
#include <stdlib.h>
#include <string.h>
#include <sys/file.h>
#include <sys/mman.h>
#include <sys/types.h>
#include <unistd.h>

#define SLOTS 256
#define TEXT 256
#define PEERS 32

typedef struct { int type; int data; char text[TEXT]; } message;
typedef struct { int head, count; pid_t peers[PEERS]; message slots[SLOTS]; } queue;

static int fd = -1;
static queue *q;
static message *received[64];
static int received_next;

static int attach(void)
{
    int i;
    if (q) return 1;
    fd = shm_open("/MessageManager", O_CREAT | O_RDWR, 0666);
    if (fd < 0) return 0;
    flock(fd, LOCK_EX);
    if (lseek(fd, 0, SEEK_END) < (off_t)sizeof(queue) && ftruncate(fd, sizeof(queue)) != 0) { flock(fd, LOCK_UN); return 0; }
    q = mmap(NULL, sizeof(queue), PROT_READ | PROT_WRITE, MAP_SHARED, fd, 0);
    if (q == MAP_FAILED) { q = NULL; flock(fd, LOCK_UN); return 0; }
    for (i = 0; i < PEERS; i++)
        if (q->peers[i] == 0 || kill(q->peers[i], 0) != 0) { q->peers[i] = getpid(); break; }
    flock(fd, LOCK_UN);
    return 1;
}

static void send_message(int type, int data, const char *text)
{
    message *m;
    if (!attach()) return;
    flock(fd, LOCK_EX);
    if (q->count == SLOTS) { q->head = (q->head + 1) % SLOTS; q->count--; }   /* full: the oldest goes */
    m = &q->slots[(q->head + q->count) % SLOTS];
    m->type = type;
    m->data = data;
    strncpy(m->text, text ? text : "", TEXT - 1);
    m->text[TEXT - 1] = 0;
    q->count++;
    flock(fd, LOCK_UN);
}

void SendSingleMessage(int type) { send_message(type, 0, NULL); }
void SendMessageWithInt(int type, int data) { send_message(type, data, NULL); }
void SendMessageWithString(int type, const char *data) { send_message(type, 0, data); }

/* The handle stays valid for the next 63 receives. */
message *RecvMessage(void)
{
    message *m = NULL;
    if (!attach()) return NULL;
    flock(fd, LOCK_EX);
    if (q->count > 0) {
        m = malloc(sizeof *m);
        *m = q->slots[q->head];
        q->head = (q->head + 1) % SLOTS;
        q->count--;
    }
    flock(fd, LOCK_UN);
    if (m) {
        free(received[received_next]);
        received[received_next] = m;
        received_next = (received_next + 1) % 64;
    }
    return m;
}

int GetMessageType(message *m) { return m ? m->type : -1; }
int GetMessageDataAsInt(message *m) { return m ? m->data : 0; }
const char *GetMessageDataAsString(message *m) { return m ? m->text : NULL; }

int HelloFromPlatform(void)
{
    int i, found = 0;
    if (!attach()) return 0;
    flock(fd, LOCK_EX);
    for (i = 0; i < PEERS; i++)
        if (q->peers[i] != 0 && q->peers[i] != getpid() && kill(q->peers[i], 0) == 0) found = 1;
    flock(fd, LOCK_UN);
    return found;
}

/* Stand-in for RenritroMDBoxForPCARS.dll, the motion platform's client library: a plain stand-in for
 * the device that really sends its UDP packets, to the host named by MDBOX_HOST (default 127.0.0.1)
 * on the port the caller gives. It never sends to the address the caller passes, which is the
 * broadcast address. A packet is text: "INIT <platform type>". */
#include <arpa/inet.h>
#include <netinet/in.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <unistd.h>

typedef struct { int fd; struct sockaddr_in to; } client;
typedef struct { client *box; int type; } platform;

client *OpenMDBoxClient(const char *mboxIpAddr, int mboxPort, int localPort)
{
    const char *host = getenv("MDBOX_HOST");
    struct sockaddr_in local = { 0 };
    client *c = calloc(1, sizeof *c);
    c->fd = socket(AF_INET, SOCK_DGRAM, 0);
    local.sin_family = AF_INET;
    local.sin_port = htons((unsigned short)localPort);
    c->to.sin_family = AF_INET;
    c->to.sin_port = htons((unsigned short)mboxPort);
    if (c->fd < 0 || bind(c->fd, (struct sockaddr *)&local, sizeof local) != 0
        || inet_pton(AF_INET, host && *host ? host : "127.0.0.1", &c->to.sin_addr) != 1) {
        if (c->fd >= 0) close(c->fd);
        free(c);
        return NULL;
    }
    return c;
}

void CloseMDBoxClient(client *c)
{
    if (!c) return;
    close(c->fd);
    free(c);
}

platform *CreateMDBoxPlatform(client *c)
{
    platform *p;
    if (!c) return NULL;
    p = calloc(1, sizeof *p);
    p->box = c;
    return p;
}

void CloseMDBoxPlatform(platform *p) { free(p); }

int SetPlatformType(platform *p, int type)
{
    if (!p) return -1;
    p->type = type;
    return 0;
}

int UpdateMDBoxInitCode(platform *p)
{
    char packet[32];
    int n;
    if (!p || !p->box) return -1;
    n = snprintf(packet, sizeof packet, "INIT %d", p->type);
    return sendto(p->box->fd, packet, n, 0, (struct sockaddr *)&p->box->to, sizeof p->box->to) == n ? 0 : -1;
}

/* WALK.exe on Linux: Mono names every managed process after its own binary, so the host could not
 * find the runtime by the name WALK. This native WALK.exe starts the runtime (WALK_Runtime.exe
 * beside it) under Mono with the same arguments and stays as its parent under the name WALK: ending
 * it ends the runtime, and its exit code is the runtime's. */
#include <limits.h>
#include <signal.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/prctl.h>
#include <sys/wait.h>
#include <unistd.h>

static pid_t child;

static void forward(int sig) { if (child > 0) kill(child, sig); }

int main(int argc, char **argv)
{
    char folder[PATH_MAX], runtime[PATH_MAX + 32];
    char **args = calloc((size_t)argc + 2, sizeof *args);
    ssize_t n = readlink("/proc/self/exe", folder, sizeof folder - 1);
    int i, status = 0;
    if (n <= 0) return 1;
    folder[n] = 0;
    *strrchr(folder, '/') = 0;
    snprintf(runtime, sizeof runtime, "%s/WALK_Runtime.exe", folder);
    args[0] = "mono";
    args[1] = runtime;
    for (i = 1; i < argc; i++) args[i + 1] = argv[i];
    child = fork();
    if (child == 0) {
        prctl(PR_SET_PDEATHSIG, SIGKILL);
        execvp("mono", args);
        _exit(127);
    }
    if (child < 0) return 1;
    signal(SIGTERM, forward);
    signal(SIGINT, forward);
    while (waitpid(child, &status, 0) < 0) { }
    return WIFEXITED(status) ? WEXITSTATUS(status) : 1;
}

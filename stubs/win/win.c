/*
 * Stand-in for win.dll, the project's native helper library on the device (built as libwin.so;
 * Mono finds it for [DllImport("win.dll")]).
 *   - AMIRunning / IsProcRunning: whether another live Mono process runs the named program
 *     (an argument of its command line whose file name is the name, case-insensitive).
 *   - SetPowerNotify / StopPowerNotify: this machine sends no device power events; nothing to do.
 *   - GetGPSData: there is no GPS receiver, so there is never a fix (0).
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>
#include <dirent.h>
#include <unistd.h>

static const char *file_name(const char *path)
{
    const char *p = path + strlen(path);
    while (p > path && p[-1] != '/' && p[-1] != '\\')
        p--;
    return p;
}

static int runs(const char *name)
{
    DIR *d = opendir("/proc");
    struct dirent *e;
    int found = 0;
    if (d == NULL || name == NULL)
        return 0;
    while (!found && (e = readdir(d)) != NULL) {
        char path[300], exe[1024], cmd[8192];
        long pid = atol(e->d_name);
        ssize_t n;
        FILE *f;
        size_t len, i;
        if (pid <= 0 || pid == (long)getpid())
            continue;
        snprintf(path, sizeof path, "/proc/%ld/exe", pid);
        n = readlink(path, exe, sizeof exe - 1);
        if (n <= 0)
            continue;
        exe[n] = 0;
        if (strstr(file_name(exe), "mono") == NULL)
            continue;
        snprintf(path, sizeof path, "/proc/%ld/cmdline", pid);
        f = fopen(path, "rb");
        if (f == NULL)
            continue;
        len = fread(cmd, 1, sizeof cmd - 1, f);
        fclose(f);
        cmd[len] = 0;
        for (i = 0; i < len; i += strlen(cmd + i) + 1)
            if (strcasecmp(file_name(cmd + i), name) == 0)
                found = 1;
    }
    closedir(d);
    return found;
}

int AMIRunning(const char *name)
{
    return runs(name);
}

int IsProcRunning(const char *name)
{
    return runs(name);
}

void SetPowerNotify(void)
{
}

void StopPowerNotify(void)
{
}

int GetGPSData(double *latitude, double *longitude)
{
    return 0;
}

/*
 * Stand-in for the device shell (built as libshell.so, loaded with LD_PRELOAD by run.sh and
 * build.sh). On the device, a document or URL started with UseShellExecute is opened by the shell.
 * Mono 6.8 here finds an opener on PATH but never starts it; this library lets Mono's own start of
 * a document (an existing file without the execute bit) or a URL go on, and starts the opener
 * named by $SHELL_OPENER (stubs/shell/xdg-open, which records it) with the document or URL instead.
 * Without $SHELL_OPENER it changes nothing.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>
#include <sys/stat.h>

/* The C library's access. */
static int real_access(const char *path, int mode)
{
    static int (*real)(const char *, int);
    if (real == NULL)
        real = (int (*)(const char *, int))dlsym(RTLD_NEXT, "access");
    return real(path, mode);
}

/* The document or URL a path names, or NULL when the path is a program or nothing the shell opens.
   Mono looks for a URL under the current folder and PATH, so the URL starts after the last '/'
   before its "://". */
static const char *document(const char *path)
{
    const char *url = strstr(path, "://");
    struct stat st;
    if (getenv("SHELL_OPENER") == NULL)
        return NULL;
    if (url != NULL) {
        while (url > path && url[-1] != '/')
            url--;
        return url;
    }
    if (stat(path, &st) == 0 && S_ISREG(st.st_mode) && real_access(path, X_OK) != 0)
        return path;
    return NULL;
}

int access(const char *path, int mode)
{
    int r = real_access(path, mode);
    if (r != 0 && (mode & X_OK) && document(path) != NULL)
        return 0;
    return r;
}

/* A URL stands for a document the shell can open. */
int stat(const char *path, struct stat *st)
{
    static int (*real)(const char *, struct stat *);
    if (real == NULL)
        real = (int (*)(const char *, struct stat *))dlsym(RTLD_NEXT, "stat");
    if (strstr(path, "://") != NULL && document(path) != NULL) {
        memset(st, 0, sizeof *st);
        st->st_mode = S_IFREG | 0755;
        return 0;
    }
    return real(path, st);
}

int execve(const char *path, char *const argv[], char *const envp[])
{
    static int (*real)(const char *, char *const[], char *const[]);
    const char *doc = document(path);
    if (real == NULL)
        real = (int (*)(const char *, char *const[], char *const[]))dlsym(RTLD_NEXT, "execve");
    if (doc != NULL) {
        char *opener = getenv("SHELL_OPENER");
        char *const args[] = { opener, (char *)doc, NULL };
        return real(opener, args, envp);
    }
    return real(path, argv, envp);
}

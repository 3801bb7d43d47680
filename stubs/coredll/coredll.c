/*
 * Stand-in for coredll.dll, the Windows CE system library (built as libcoredll.so; Mono finds it
 * for [DllImport("coredll.dll")]). It answers the calls the project makes:
 *   - MessageBox / MessageBoxW: the text goes to stderr, the answer is IDOK.
 *   - SystemParametersInfo (platform type, OEM info, manufacturer), GetDeviceUniqueID: the device
 *     identity, from the environment variables DEVICE_PLATFORM, DEVICE_MODEL, DEVICE_MANUFACTURER
 *     and DEVICE_ID, with defaults.
 *   - SHGetShortcutTarget: reads a CE shortcut file written as "<len>#<target>".
 *   - MoveFileW: renames a file.
 *   - PostMessage / SendMessage: window messages between processes. A window (the MessageWindow
 *     stand-in) is a UDP socket on 127.0.0.1 whose port is its handle, registered as a file named
 *     by the port in the folder msgwindows under the temp folder. A message is one datagram:
 *     msg (uint32), wParam (int64), lParam (int64), little endian. Handle 0xFFFF goes to every
 *     registered window, handle 0 nowhere.
 * The Crypt* calls are in crypt.c.
 */
#include <stdio.h>
#include <stdlib.h>
#include <stdint.h>
#include <string.h>
#include <dirent.h>
#include <unistd.h>
#include <arpa/inet.h>
#include <netinet/in.h>
#include <sys/socket.h>

#define HWND_BROADCAST 0xFFFF
#define SPI_GETPLATFORMTYPE 257
#define SPI_GETOEMINFO 258
#define SPI_GETPLATFORMMANUFACTURER 262

/* Strings come as UTF-16 (CharSet.Unicode) or as UTF-8 (the default); a zero second byte tells
   UTF-16. Only the ASCII part of UTF-16 text is kept. */
static void to_utf8(const void *src, char *dst, size_t max)
{
    const unsigned char *s = (const unsigned char *)src;
    size_t i = 0;
    if (s == NULL) { dst[0] = 0; return; }
    if (s[0] != 0 && s[1] == 0) {
        const uint16_t *w = (const uint16_t *)src;
        for (; w[i] != 0 && i + 1 < max; i++)
            dst[i] = w[i] < 128 ? (char)w[i] : '?';
    } else {
        for (; s[i] != 0 && i + 1 < max; i++)
            dst[i] = (char)s[i];
    }
    dst[i] = 0;
}

/* Writes text as UTF-16 into a buffer of max_bytes bytes. */
static int put_wide(const char *text, uint16_t *dst, size_t max_bytes)
{
    size_t n = strlen(text), i;
    if (dst == NULL || (n + 1) * 2 > max_bytes)
        return 0;
    for (i = 0; i < n; i++)
        dst[i] = (unsigned char)text[i];
    dst[n] = 0;
    return 1;
}

static const char *env_or(const char *name, const char *def)
{
    const char *v = getenv(name);
    return (v != NULL && *v != 0) ? v : def;
}

int MessageBoxW(intptr_t hwnd, const void *text, const void *caption, uint32_t type)
{
    char t[4096], c[256];
    to_utf8(text, t, sizeof t);
    to_utf8(caption, c, sizeof c);
    fprintf(stderr, "[MessageBox] %s: %s\n", c, t);
    return 1; /* IDOK */
}

int MessageBox(intptr_t hwnd, const void *text, const void *caption, uint32_t type)
{
    return MessageBoxW(hwnd, text, caption, type);
}

int SystemParametersInfo(uint32_t action, uint32_t param, void *pv, uint32_t winini)
{
    switch (action) {
    case SPI_GETPLATFORMTYPE:
        return put_wide(env_or("DEVICE_PLATFORM", "PocketPC"), pv, param);
    case SPI_GETOEMINFO:
        return put_wide(env_or("DEVICE_MODEL", "Generic Device"), pv, param);
    case SPI_GETPLATFORMMANUFACTURER:
        return put_wide(env_or("DEVICE_MANUFACTURER", "Generic"), pv, param);
    }
    return 0;
}

/* The device id mixed with the application data, 20 bytes, as the device answers it. */
int GetDeviceUniqueID(const unsigned char *appdata, int cbappdata, int version,
                      unsigned char *out, uint32_t *pcbout)
{
    const char *id = env_or("DEVICE_ID", "0123456789ABCDEF");
    uint64_t h = 1469598103934665603ULL;
    uint32_t i;
    int k;
    if (out == NULL || pcbout == NULL || *pcbout < 20) {
        if (pcbout != NULL) *pcbout = 20;
        return 0x8007007A; /* insufficient buffer */
    }
    for (i = 0; id[i] != 0; i++) { h ^= (unsigned char)id[i]; h *= 1099511628211ULL; }
    for (k = 0; k < cbappdata; k++) { h ^= appdata[k]; h *= 1099511628211ULL; }
    for (i = 0; i < 20; i++) { h ^= i; h *= 1099511628211ULL; out[i] = (unsigned char)(h >> 56); }
    *pcbout = 20;
    return 0; /* S_OK */
}

int SHGetShortcutTarget(const void *shortcut, uint16_t *target, int cbmax)
{
    char path[4096], buf[4096];
    char *hash;
    size_t n;
    FILE *f;
    to_utf8(shortcut, path, sizeof path);
    f = fopen(path, "rb");
    if (f == NULL)
        return 0;
    n = fread(buf, 1, sizeof buf - 1, f);
    fclose(f);
    buf[n] = 0;
    buf[strcspn(buf, "\r\n")] = 0;
    hash = strchr(buf, '#');
    if (hash == NULL)
        return 0;
    return put_wide(hash + 1, target, (size_t)cbmax * 2);
}

int MoveFileW(const void *from, const void *to)
{
    char f[4096], t[4096];
    to_utf8(from, f, sizeof f);
    to_utf8(to, t, sizeof t);
    return rename(f, t) == 0;
}

static void windows_folder(char *dst, size_t max)
{
    snprintf(dst, max, "%s/msgwindows", env_or("TMPDIR", "/tmp"));
}

static void send_one(int sock, uint16_t port, uint32_t msg, int64_t wparam, int64_t lparam)
{
    unsigned char d[20];
    struct sockaddr_in to;
    int i;
    for (i = 0; i < 4; i++) d[i] = (unsigned char)(msg >> (8 * i));
    for (i = 0; i < 8; i++) d[4 + i] = (unsigned char)((uint64_t)wparam >> (8 * i));
    for (i = 0; i < 8; i++) d[12 + i] = (unsigned char)((uint64_t)lparam >> (8 * i));
    memset(&to, 0, sizeof to);
    to.sin_family = AF_INET;
    to.sin_port = htons(port);
    to.sin_addr.s_addr = htonl(INADDR_LOOPBACK);
    sendto(sock, d, sizeof d, 0, (struct sockaddr *)&to, sizeof to);
}

int PostMessage(intptr_t hwnd, uint32_t msg, intptr_t wparam, intptr_t lparam)
{
    int sock;
    if (hwnd <= 0 || hwnd > 0xFFFF)
        return 0;
    sock = socket(AF_INET, SOCK_DGRAM, 0);
    if (sock < 0)
        return 0;
    if (hwnd == HWND_BROADCAST) {
        char dir[1024];
        DIR *d;
        struct dirent *e;
        windows_folder(dir, sizeof dir);
        d = opendir(dir);
        if (d != NULL) {
            while ((e = readdir(d)) != NULL) {
                long port = atol(e->d_name);
                if (port > 0 && port < 0xFFFF)
                    send_one(sock, (uint16_t)port, msg, wparam, lparam);
            }
            closedir(d);
        }
    } else {
        send_one(sock, (uint16_t)hwnd, msg, wparam, lparam);
    }
    close(sock);
    return 1;
}

/* The stand-in has no synchronous delivery: the message is posted and 0 returned. */
int SendMessage(intptr_t hwnd, uint32_t msg, intptr_t wparam, intptr_t lparam)
{
    PostMessage(hwnd, msg, wparam, lparam);
    return 0;
}

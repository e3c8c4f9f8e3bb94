/*
 * Helpers shared by the native stand-ins in this folder (each .c stands in for one Windows DLL).
 * Paths arrive as Mono marshals "Ansi" strings on Linux: UTF-8 char*. Folders given by the callers
 * end with a separator or not; join() adds '/' only when needed.
 */
#ifndef STUB_COMMON_H
#define STUB_COMMON_H
#define _GNU_SOURCE
#include <errno.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

/* dir + name, with one separator between them. */
static inline void join(char *out, size_t n, const char *dir, const char *name)
{
    size_t l = strlen(dir);
    snprintf(out, n, "%s%s%s", dir, (l && dir[l - 1] != '/' && dir[l - 1] != '\\') ? "/" : "", name);
}

/* A path as the Windows callers build it (e.g. HardEDI folders end in '\'), with '\' turned into '/'
 * ('\' is never part of a UTF-8 multi-byte character). Returns out, or NULL for a NULL path. */
static inline char *unix_path(char *out, size_t n, const char *p)
{
    if (!p) return NULL;
    snprintf(out, n, "%s", p);
    for (char *c = out; *c; c++) if (*c == '\\') *c = '/';
    return out;
}

static inline int is_dir(const char *p) { struct stat st; return p && stat(p, &st) == 0 && S_ISDIR(st.st_mode); }

/* mkdir -p; 0 on success. */
static inline int mkdirs(const char *path)
{
    char t[4096];
    snprintf(t, sizeof t, "%s", path);
    for (char *p = t + 1; *p; p++)
        if (*p == '/') { *p = 0; mkdir(t, 0777); *p = '/'; }
    return (mkdir(t, 0777) == 0 || errno == EEXIST) ? 0 : -1;
}

/* Whole file into a malloc'd, NUL-terminated buffer; NULL (errno set) when it cannot be read. */
static inline char *read_all(const char *path, size_t *len)
{
    FILE *f = path ? fopen(path, "rb") : NULL;
    if (!f) return NULL;
    size_t cap = 4096, n = 0, r;
    char *b = malloc(cap + 1);
    while (b && (r = fread(b + n, 1, cap - n, f)) > 0)
        if ((n += r) == cap) b = realloc(b, (cap *= 2) + 1);
    fclose(f);
    if (!b) return NULL;
    b[n] = 0;
    if (len) *len = n;
    return b;
}

static inline int write_all(const char *path, const char *b, size_t n)
{
    FILE *f = fopen(path, "wb");
    if (!f) return -1;
    int ok = fwrite(b, 1, n, f) == n;
    return (fclose(f) == 0 && ok) ? 0 : -1;
}

/* Byte copy of src to dst; 0 on success, -1 with errno set. */
static inline int copy_file(const char *src, const char *dst)
{
    size_t n;
    char *b = read_all(src, &n);
    if (!b) return -1;
    int r = write_all(dst, b, n);
    free(b);
    return r;
}

/* Copies text into an out-buffer whose size the caller does not pass: the callers' new StringBuilder(256),
 * which Mono hands over as at least 257 bytes. At most 256 bytes are written before the NUL,
 * cut back to a whole UTF-8 character. */
#define SB_DEFAULT_CAPACITY 256
static inline void put_sb(char *dst, const char *src)
{
    size_t n = src ? strlen(src) : 0;
    if (!dst) return;
    if (n > SB_DEFAULT_CAPACITY) {
        n = SB_DEFAULT_CAPACITY;
        while (n && ((unsigned char)src[n] & 0xC0) == 0x80) n--;
    }
    memcpy(dst, src ? src : "", n);
    dst[n] = 0;
}
#endif

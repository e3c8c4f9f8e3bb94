/*
 * Stand-in for the INI (private profile) functions of kernel32.dll, which Mono does not provide
 * (it maps only CopyMemory/FillMemory/MoveMemory/ZeroMemory of kernel32). Exports exactly the
 * entry points declared in src/GalveVia/class_ini.cs:21-56: GetPrivateProfileString,
 * GetPrivateProfileInt, WritePrivateProfileString and GetPrivateProfileStringA (the last is bound
 * there as GetPrivateProfileStringByByteArray). Mapped for Mono by a <dllmap> in GalveVia.dll.config.
 *
 * The Windows rules the callers rely on: section and key names compare case-insensitively (ASCII
 * letters; other bytes exactly) after trimming; a NULL section lists the section names, a NULL key
 * lists the keys of the section (keys with '='), each NUL-terminated with one more NUL at the end;
 * a missing file, section or key gives the default (trailing spaces dropped); values lose
 * surrounding whitespace and one pair of matching quotes; a result is cut at nSize-1 chars
 * (nSize-2 for lists, ending in two NULs) and the return value counts the chars copied without the
 * final NUL. WritePrivateProfileString with a NULL key deletes the section, with a NULL value
 * deletes the key, and otherwise creates the file, section and key as needed; untouched lines are
 * written back byte for byte. Files are handled as bytes: the text is whatever the caller passes
 * (under Mono, "Ansi" strings are UTF-8) and whatever the file holds (e.g. CP932).
 */
#include "stub_common.h"
#include <stdint.h>

typedef struct {
    size_t off, len;          /* the whole line in the file, end-of-line included */
    int kind;                 /* 0 blank/comment, 1 [section], 2 key=value, 3 key without '=' */
    const char *name, *val;   /* trimmed name (section or key) and value */
    size_t nlen, vlen;
    int owner;                /* index of the section header above, -1 before the first header */
} line_t;

typedef struct { char *buf; size_t len; line_t *ln; int n; } ini_t;

static int sp(int c) { return c == ' ' || c == '\t' || c == '\r' || c == '\n' || c == '\v' || c == '\f' || c == 0x1a; }
static int lc(int c) { return (c >= 'A' && c <= 'Z') ? c + 32 : c; }

static int ieq(const char *a, size_t an, const char *b, size_t bn)
{
    if (an != bn) return 0;
    for (size_t i = 0; i < an; i++)
        if (lc((unsigned char)a[i]) != lc((unsigned char)b[i])) return 0;
    return 1;
}

static void trim(const char **s, size_t *n)
{
    while (*n && sp((unsigned char)**s)) { (*s)++; (*n)--; }
    while (*n && sp((unsigned char)(*s)[*n - 1])) (*n)--;
}

/* Reads and splits the file; 0 when it cannot be read (a missing file is then empty for writers). */
static int load(ini_t *f, const char *file)
{
    memset(f, 0, sizeof *f);
    if (!(f->buf = read_all(file, &f->len))) return 0;
    f->ln = malloc(sizeof(line_t) * (f->len + 1));
    size_t pos = (f->len >= 3 && !memcmp(f->buf, "\xEF\xBB\xBF", 3)) ? 3 : 0; /* UTF-8 BOM */
    int owner = -1;
    while (pos < f->len) {
        line_t *l = &f->ln[f->n];
        const char *s = f->buf + pos, *nl = memchr(s, '\n', f->len - pos);
        size_t n = nl ? (size_t)(nl - s) : f->len - pos;
        memset(l, 0, sizeof *l);
        l->off = pos; l->len = nl ? n + 1 : n;
        pos += l->len;
        trim(&s, &n);
        const char *rb = (n && *s == '[') ? memrchr(s, ']', n) : NULL;
        if (!n || *s == ';') l->kind = 0;
        else if (rb) { l->kind = 1; l->name = s + 1; l->nlen = rb - s - 1; owner = f->n; }
        else {
            const char *eq = memchr(s, '=', n);
            l->name = s; l->nlen = eq ? (size_t)(eq - s) : n;
            l->kind = eq ? 2 : 3;
            if (eq) { l->val = eq + 1; l->vlen = n - (eq + 1 - s); trim(&l->name, &l->nlen); trim(&l->val, &l->vlen); }
        }
        l->owner = l->kind == 1 ? -2 : owner;
        f->n++;
    }
    return 1;
}

static void unload(ini_t *f) { free(f->buf); free(f->ln); }

/* Header index of the first section with this name; -1 for "" before any header; -2 when absent. */
static int find_section(ini_t *f, const char *name, size_t nn)
{
    if (!nn) return -1;
    for (int i = 0; i < f->n; i++)
        if (f->ln[i].kind == 1 && ieq(f->ln[i].name, f->ln[i].nlen, name, nn)) return i;
    return -2;
}

static int find_key(ini_t *f, int sec, const char *key, size_t kn)
{
    for (int i = 0; i < f->n; i++)
        if (f->ln[i].owner == sec && f->ln[i].kind >= 2 && ieq(f->ln[i].name, f->ln[i].nlen, key, kn)) return i;
    return -1;
}

/* Windows' copy of one entry: one pair of matching quotes dropped, cut at size-1. */
static uint32_t copy_entry(char *buf, uint32_t size, const char *s, size_t n)
{
    if (n >= 2 && (*s == '"' || *s == '\'') && s[n - 1] == *s) { s++; n -= 2; }
    if (n > size - 1) n = size - 1;
    memcpy(buf, s, n);
    buf[n] = 0;
    return (uint32_t)n;
}

static uint32_t section_names(ini_t *f, char *buf, uint32_t size)
{
    if (size == 1) { *buf = 0; return 0; }
    char *p = buf;
    uint32_t left = size - 1;
    for (int i = 0; i < f->n; i++) {
        line_t *l = &f->ln[i];
        if (l->kind != 1 || !l->nlen) continue;
        if (l->nlen + 1 >= left) {   /* does not fit: cut, end with two NULs, return nSize-2 */
            memcpy(p, l->name, left - 1);
            p += left - 1;
            *p++ = 0; *p = 0;
            return size - 2;
        }
        memcpy(p, l->name, l->nlen);
        p += l->nlen; *p++ = 0;
        left -= l->nlen + 1;
    }
    *p = 0;
    return (uint32_t)(p - buf);
}

static uint32_t key_names(ini_t *f, int sec, char *buf, uint32_t size)
{
    if (sec == -2 || size < 3) { buf[0] = 0; if (size > 1) buf[1] = 0; return 0; }
    char *p = buf;
    uint32_t len = size;
    for (int i = 0; i < f->n; i++) {
        line_t *l = &f->ln[i];
        if (l->owner != sec || l->kind != 2) continue;
        if (len <= 2) break;
        uint32_t c = copy_entry(p, len - 1, l->name, l->nlen);
        len -= c + 1; p += c + 1;
        if (len < 2) break;
    }
    *p = 0;
    if (len <= 1) { p[-1] = 0; return size - 2; }
    return size - len;
}

static uint32_t get_string(const char *app, const char *key, const char *def, char *buf, uint32_t size, const char *file)
{
    if (!buf || !size) return 0;
    size_t dn = def ? strlen(def) : 0;
    while (dn > 1 && def[dn - 1] == ' ') dn--;
    if (!def) def = "";
    ini_t f;
    if (!load(&f, file)) {
        if (dn > size - 1) dn = size - 1;
        memcpy(buf, def, dn); buf[dn] = 0;
        return (uint32_t)dn;
    }
    uint32_t r;
    if (!app) r = section_names(&f, buf, size);
    else {
        const char *a = app; size_t an = strlen(app);
        trim(&a, &an);
        int sec = find_section(&f, a, an);
        if (key) {
            const char *k = key; size_t kn = strlen(key);
            trim(&k, &kn);
            int i = sec == -2 ? -1 : find_key(&f, sec, k, kn);
            r = (i >= 0 && f.ln[i].kind == 2) ? copy_entry(buf, size, f.ln[i].val, f.ln[i].vlen) : copy_entry(buf, size, def, dn);
        } else {
            r = key_names(&f, sec, buf, size);
            if (!buf[0]) r = copy_entry(buf, size, def, dn);
        }
    }
    unload(&f);
    return r;
}

uint32_t GetPrivateProfileString(const char *app, const char *key, const char *def, char *buf, uint32_t size, const char *file)
{
    return get_string(app, key, def, buf, size, file);
}

uint32_t GetPrivateProfileStringA(const char *app, const char *key, const char *def, char *buf, uint32_t size, const char *file)
{
    return get_string(app, key, def, buf, size, file);
}

/* Reads the value as text and converts it like RtlUnicodeStringToInteger (base 0: 0x, 0o, 0b). */
uint32_t GetPrivateProfileInt(const char *app, const char *key, int32_t def, const char *file)
{
    char b[30];
    if (!get_string(app, key, "", b, sizeof b, file) || !b[0]) return (uint32_t)def;
    const char *p = b;
    while (*p && (unsigned char)*p <= ' ') p++;
    int neg = *p == '-';
    if (*p == '-' || *p == '+') p++;
    unsigned base = 10;
    if (p[0] == '0' && (p[1] == 'x' || p[1] == 'X')) { base = 16; p += 2; }
    else if (p[0] == '0' && (p[1] == 'o' || p[1] == 'O')) { base = 8; p += 2; }
    else if (p[0] == '0' && (p[1] == 'b' || p[1] == 'B')) { base = 2; p += 2; }
    uint32_t v = 0;
    for (;; p++) {
        unsigned d = (*p >= '0' && *p <= '9') ? (unsigned)(*p - '0') : (lc(*p) >= 'a' && lc(*p) <= 'z') ? (unsigned)(lc(*p) - 'a' + 10) : 99;
        if (d >= base) break;
        v = v * base + d;
    }
    return neg ? (uint32_t)(-(int64_t)v) : v;
}

/* Writes the file back: lines marked deleted are left out, line `rep` is replaced by `text`,
 * or `text` goes in after line `after` (-1: at the very start, f->n - 1: at the end). */
static int save(ini_t *f, const char *file, const char *del, int rep, int after, const char *text)
{
    FILE *o = fopen(file, "wb");
    if (!o) return 0;
    size_t first = f->n ? f->ln[0].off : f->len;   /* a BOM stays in front */
    if (first) fwrite(f->buf, 1, first, o);
    if (after == -1) fputs(text, o);
    for (int i = 0; i < f->n; i++) {
        line_t *l = &f->ln[i];
        const char *s = f->buf + l->off;
        int eol = l->len && s[l->len - 1] == '\n';
        if (del && del[i]) continue;
        if (i == rep) {
            fputs(text, o);
            fputs(!eol ? "" : (l->len > 1 && s[l->len - 2] == '\r') ? "\r\n" : "\n", o);
            continue;
        }
        fwrite(s, 1, l->len, o);
        if (i == after) { if (!eol) fputs("\r\n", o); fputs(text, o); }
    }
    return fclose(o) == 0;
}

int WritePrivateProfileString(const char *app, const char *key, const char *val, const char *file)
{
    if (!app || !file) return 0;   /* includes the all-NULL "flush" call, which returns FALSE */
    ini_t f;
    int had = load(&f, file), ok = 1;
    const char *a = app; size_t an = strlen(app);
    trim(&a, &an);
    if (!key || !val) {
        char *del = calloc(f.n + 1, 1);
        int changed = 0;
        if (!key) {                /* every section of that name goes, with all of its lines */
            for (int i = 0; i < f.n; i++)
                if ((f.ln[i].kind == 1 && ieq(f.ln[i].name, f.ln[i].nlen, a, an)) ||
                    (f.ln[i].owner >= 0 && del[f.ln[i].owner])) del[i] = changed = 1;
        } else {                   /* the first key of that name in a section of that name */
            const char *k = key; size_t kn = strlen(key);
            trim(&k, &kn);
            for (int i = 0; i < f.n && !changed; i++)
                if (f.ln[i].kind >= 2 && ieq(f.ln[i].name, f.ln[i].nlen, k, kn) &&
                    (f.ln[i].owner >= 0 ? ieq(f.ln[f.ln[i].owner].name, f.ln[f.ln[i].owner].nlen, a, an) : !an))
                    del[i] = changed = 1;
        }
        if (changed) ok = save(&f, file, del, -1, -2, "");
        free(del);
    } else {
        const char *k = key; size_t kn = strlen(key);
        trim(&k, &kn);
        while (*val && sp((unsigned char)*val)) val++;
        int sec = had ? find_section(&f, a, an) : -2;
        int i = sec == -2 ? -1 : find_key(&f, sec, k, kn);
        size_t tn = an + kn + strlen(val) + 16;
        char *t = malloc(tn);
        if (i >= 0) {
            line_t *l = &f.ln[i];
            if (l->kind == 2 && l->vlen == strlen(val) && !memcmp(l->val, val, l->vlen)) { free(t); unload(&f); return 1; }
            snprintf(t, tn, "%.*s=%s", (int)l->nlen, l->name, val);
            ok = save(&f, file, NULL, i, -2, t);
        } else if (sec != -2) {    /* new key after the last entry of the section */
            int after = sec;
            for (int j = 0; j < f.n; j++) if (f.ln[j].owner == sec && f.ln[j].kind >= 2) after = j;
            if (after < 0) after = -1;
            snprintf(t, tn, "%.*s=%s\r\n", (int)kn, k, val);
            ok = save(&f, file, NULL, -2, after, t);
        } else {                   /* new section at the end of the file */
            snprintf(t, tn, "[%.*s]\r\n%.*s=%s\r\n", (int)an, a, (int)kn, k, val);
            ok = save(&f, file, NULL, -2, f.n - 1, t);
        }
        free(t);
    }
    unload(&f);
    return ok;
}

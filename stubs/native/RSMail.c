/*
 * Stand-in for RSMail.dll, the vendor's secure-mail library (key store, S/MIME receive), with
 * exactly the entry points declared at src/ValdaLor/class_RSMail_DLL_Declare.cs:95-141. Mapped for
 * Mono by a <dllmap> in ValdaLor.dll.config. No cipher is invented (OpenSSL's libcrypto does the
 * certificate and S/MIME work):
 * - RSMailInit(iniDir) keeps the folder (InstallPath) the other calls work under.
 * - Key store: <iniDir>/KEYMANAGE. An imported PKCS#12 or PKCS#7 file is kept there as <name>.p12 or
 *   <name>.p7b, its certificate (the key's certificate, or the last one of the PKCS#7) as
 *   <name>.der, the PKCS#12 key as <name>.key (PEM, for decrypting), and RSMailCert.def lists each
 *   entry (Type, Name, Default, Chain = issuer, Serial = "0A:1B:..", File = <name>.der) — the
 *   "serial, then File=" lines that class_CINET_Cert.str_der_FileName looks up. The last import
 *   for a type (1 own, 2 partner, ...) and name is the default.
 *   A certificate ID is "<name>.der#<serial>" (GetKeySerialNumber takes the part after '#').
 * - Mail: the mails are the files <iniDir>/Temp/RecvMail/<id> (the callers drop the received mail
 *   there as "1"). RSMailRecv hands out the first one (its From, Subject, and whether its
 *   Content-Type is pkcs7-mime).
 *   RSMailDecryptFile decrypts a pkcs7-mime mail with the default own key (type 1) into the output
 *   file; a mail that is not encrypted is copied as it is. RSMailVerifyFileOutCertForCompanyCode
 *   checks the signature of a signed S/MIME file (the signer's chain is not checked), writes the
 *   signer's certificate (DER) to lpOutCertPath and the signed parts, one per name of the double-NUL
 *   output list (a multipart body's parts in order, base64 decoded; else the body), or fails.
 *   No signer codes come out (the three code buffers are cleared). RSMailGetDataMultipart copies
 *   the mail. File paths may use '\' as on Windows.
 * - Passwords are handed back as given, at most 256 bytes (the callers' StringBuilder(256), stub_common.h).
 * Out-strings passed as char** (ref IntPtr / ref StringBuilder) are given new malloc'd strings,
 * which Mono's marshaller (ref StringBuilder) or the caller (FreeCoTaskMem) frees.
 * Every call fills the caller's RSMAILERRINF (lpErrInf points at the pointer to it): 0 = success,
 * 1 = no mail, -1 = error with dwErrCode (1 not initialised, 2 file, 3 certificate unreadable,
 * 4 no such certificate, 5 no such mail), lpErrMsg and dwWinErr (a Windows error code).
 */
#include "stub_common.h"
#include <dirent.h>
#include <stdarg.h>
#include <stdint.h>
#include <strings.h>
#include <unistd.h>
#include <openssl/err.h>
#include <openssl/pem.h>
#include <openssl/pkcs12.h>
#include <openssl/provider.h>
#include <openssl/x509.h>

typedef struct { uint32_t dwErrCode; const char *lpErrMsg; uint32_t dwWinErr; } RSMAILERRINF;

enum { E_INIT = 1, E_FILE, E_CERT, E_NOCERT, E_NOMAIL };

static char g_dir[4096], g_msg[8192];

static int fill(RSMAILERRINF **e, int ret, uint32_t code, uint32_t win, const char *fmt, ...)
{
    if (fmt) { va_list ap; va_start(ap, fmt); vsnprintf(g_msg, sizeof g_msg, fmt, ap); va_end(ap); }
    if (e && *e) { (*e)->dwErrCode = code; (*e)->lpErrMsg = fmt ? g_msg : NULL; (*e)->dwWinErr = win; }
    return ret;
}
#define OK(e) fill(e, 0, 0, 0, NULL)
static uint32_t win_err(void) { return errno == ENOENT ? 2 : errno == ENOTDIR ? 3 : (errno == EACCES || errno == EPERM) ? 5 : 31; }
#define NEED_INIT(e) if (!g_dir[0]) return fill(e, -1, E_INIT, 0, "RSMailInit has not been called")

static void store(char *out, const char *name)
{
    char k[4096];
    join(k, sizeof k, g_dir, "KEYMANAGE");
    join(out, 4096, k, name);
}

static void mail_path(char *out, int id)
{
    char d[4096], n[32];
    join(d, sizeof d, g_dir, "Temp/RecvMail");
    snprintf(n, sizeof n, "%d", id);
    join(out, 4096, d, n);
}

int RSMailInit(const char *lpIniDir, RSMAILERRINF **e)
{
    char k[4096];
    if (!is_dir(lpIniDir)) return fill(e, -1, E_INIT, 3, "ini folder not found: %s", lpIniDir ? lpIniDir : "(null)");
    snprintf(g_dir, sizeof g_dir, "%s", lpIniDir);
    join(k, sizeof k, g_dir, "KEYMANAGE");
    if (mkdirs(k)) return fill(e, -1, E_FILE, win_err(), "cannot create %s: %s", k, strerror(errno));
    return OK(e);
}

void RSMailEncryptPasswd(const char *lpPasswd, char *lpCrypt) { put_sb(lpCrypt, lpPasswd); }
void RSMailDecryptPasswd(const char *lpCrypt, char *lpPasswd) { put_sb(lpPasswd, lpCrypt); }

/* ---- key store (RSMailCert.def) ---- */
typedef struct { int type, def; char name[512], chain[512], serial[256], file[256]; } rec_t;
static rec_t R[256];
static int NR;

static void db_load(void)
{
    char p[4096], *b, *save = NULL;
    store(p, "RSMailCert.def");
    NR = 0;
    if (!(b = read_all(p, NULL))) return;
    for (char *l = strtok_r(b, "\r\n", &save); l; l = strtok_r(NULL, "\r\n", &save)) {
        rec_t *r = &R[NR ? NR - 1 : 0];
        if (!strcmp(l, "[Cert]") && NR < 256) memset(&R[NR++], 0, sizeof(rec_t));
        else if (!NR) continue;
        else if (!strncmp(l, "Type=", 5)) r->type = atoi(l + 5);
        else if (!strncmp(l, "Default=", 8)) r->def = atoi(l + 8);
        else if (!strncmp(l, "Name=", 5)) snprintf(r->name, sizeof r->name, "%s", l + 5);
        else if (!strncmp(l, "Chain=", 6)) snprintf(r->chain, sizeof r->chain, "%s", l + 6);
        else if (!strncmp(l, "Serial=", 7)) snprintf(r->serial, sizeof r->serial, "%s", l + 7);
        else if (!strncmp(l, "File=", 5)) snprintf(r->file, sizeof r->file, "%s", l + 5);
    }
    free(b);
}

static int db_save(void)
{
    char p[4096];
    store(p, "RSMailCert.def");
    FILE *f = fopen(p, "wb");
    if (!f) return -1;
    for (int i = 0; i < NR; i++)
        fprintf(f, "[Cert]\r\nType=%d\r\nName=%s\r\nDefault=%d\r\nChain=%s\r\nSerial=%s\r\nFile=%s\r\n\r\n",
                R[i].type, R[i].name, R[i].def, R[i].chain, R[i].serial, R[i].file);
    return fclose(f) ? -1 : 0;
}

static void cert_id(char *out, size_t n, const rec_t *r) { snprintf(out, n, "%s#%s", r->file, r->serial); }

/* The record of that type and name whose ID is id, or the default one when id is NULL. */
static rec_t *find_rec(int type, const char *name, const char *id)
{
    char c[1024];
    for (int i = 0; i < NR; i++) {
        if (R[i].type != type || strcmp(R[i].name, name ? name : "")) continue;
        cert_id(c, sizeof c, &R[i]);
        if (id ? !strcmp(c, id) : R[i].def) return &R[i];
    }
    return NULL;
}

static X509 *read_cert(const char *path, const char *pass, int p12, EVP_PKEY **key)
{
    static int providers;
    if (!providers++) { OSSL_PROVIDER_load(NULL, "legacy"); OSSL_PROVIDER_load(NULL, "default"); }
    FILE *f = fopen(path, "rb");
    X509 *c = NULL;
    if (!f) return NULL;
    if (p12) {
        PKCS12 *p = d2i_PKCS12_fp(f, NULL);
        STACK_OF(X509) *ca = NULL;
        if (p) PKCS12_parse(p, pass ? pass : "", key, &c, &ca);
        sk_X509_pop_free(ca, X509_free); PKCS12_free(p);
    } else {
        PKCS7 *p = d2i_PKCS7_fp(f, NULL);
        if (!p) { rewind(f); p = PEM_read_PKCS7(f, NULL, NULL, NULL); }
        STACK_OF(X509) *certs = (p && PKCS7_type_is_signed(p)) ? p->d.sign->cert : NULL;
        if (sk_X509_num(certs) > 0) c = X509_dup(sk_X509_value(certs, sk_X509_num(certs) - 1));
        PKCS7_free(p);
    }
    fclose(f);
    return c;
}

/* The serial as .NET shows it (the DER integer's bytes), in colon-separated pairs. */
static void serial_text(X509 *c, char *out, size_t n)
{
    unsigned char *der = NULL;
    int len = i2d_ASN1_INTEGER(X509_get_serialNumber(c), &der), h = der[1] < 0x80 ? 2 : 2 + (der[1] & 0x7f);
    out[0] = 0;
    for (int i = h; i < len && strlen(out) + 4 < n; i++) sprintf(out + strlen(out), i > h ? ":%02X" : "%02X", der[i]);
    OPENSSL_free(der);
}

static int import(const char *src_given, const char *pass, int p12, int type, const char *name, RSMAILERRINF **e)
{
    char base[256], kept[4096], der[4096], file[300], src[4096], kf[300];
    EVP_PKEY *key = NULL;
    NEED_INIT(e);
    if (!unix_path(src, sizeof src, src_given) || access(src, R_OK)) return fill(e, -1, E_FILE, win_err(), "cannot read %s", src_given ? src : "(null)");
    X509 *c = read_cert(src, pass, p12, p12 ? &key : NULL);
    if (!c) return fill(e, -1, E_CERT, 0, "no certificate could be read from %s (%s)", src, p12 ? "PKCS#12" : "PKCS#7");
    const char *s = strrchr(src, '/'), *s2 = strrchr(src, '\\');
    s = s2 > s ? s2 : s;
    snprintf(base, sizeof base, "%s", s ? s + 1 : src);
    if (strrchr(base, '.')) *strrchr(base, '.') = 0;
    snprintf(file, sizeof file, "%s.%s", base, p12 ? "p12" : "p7b");
    store(kept, file);
    snprintf(file, sizeof file, "%s.der", base);
    store(der, file);
    unsigned char *d = NULL;
    int dn = i2d_X509(c, &d);
    int bad = strcmp(src, kept) && copy_file(src, kept);
    bad = bad || dn <= 0 || write_all(der, (char *)d, dn);
    if (key) {
        snprintf(kf, sizeof kf, "%s.key", base);
        store(kept, kf);
        FILE *k = fopen(kept, "wb");
        bad = bad || !k || !PEM_write_PrivateKey(k, key, NULL, NULL, 0, NULL, NULL);
        if (k) fclose(k);
        EVP_PKEY_free(key);
    }
    if (bad) { X509_free(c); OPENSSL_free(d); return fill(e, -1, E_FILE, win_err(), "cannot write %s: %s", kept, strerror(errno)); }
    db_load();
    int j = 0;
    for (int i = 0; i < NR; i++) {   /* the entry of the same file is replaced; the new one is the default */
        if (!strcmp(R[i].file, file)) continue;
        if (R[i].type == type && !strcmp(R[i].name, name ? name : "")) R[i].def = 0;
        R[j++] = R[i];
    }
    NR = j < 256 ? j : 255;
    rec_t *r = &R[NR++];
    memset(r, 0, sizeof *r);
    r->type = type; r->def = 1;
    snprintf(r->name, sizeof r->name, "%s", name ? name : "");
    X509_NAME_oneline(X509_get_issuer_name(c), r->chain, sizeof r->chain);
    serial_text(c, r->serial, sizeof r->serial);
    snprintf(r->file, sizeof r->file, "%s", file);
    X509_free(c); OPENSSL_free(d);
    if (db_save()) return fill(e, -1, E_FILE, win_err(), "cannot write RSMailCert.def: %s", strerror(errno));
    return OK(e);
}

int RSMailImportPKCS12(const char *file, const char *pass, int nUserType, const char *division, RSMAILERRINF **e)
{ return import(file, pass, 1, nUserType, division, e); }

int RSMailImportPKCS7(const char *file, int nCertArea, const char *customer, RSMAILERRINF **e)
{ return import(file, NULL, 0, nCertArea, customer, e); }

/* IDs of the certificates of that type (and name, when given), one per line. */
int RSMailGetCertList(int nUserType, const char *customer, const char *treeChain, char **certList, RSMAILERRINF **e)
{
    char c[1024];
    size_t n = 0, cap;
    NEED_INIT(e);
    (void)treeChain;
    db_load();
    char *out = calloc(1, cap = NR * (sizeof c + 2) + 1);
    for (int i = 0; i < NR; i++)
        if (R[i].type == nUserType && (!customer || !strcmp(R[i].name, customer))) {
            cert_id(c, sizeof c, &R[i]);
            n += snprintf(out + n, cap - n, "%s%s", n ? "\r\n" : "", c);
        }
    if (certList) *certList = out; else free(out);
    return OK(e);
}

int RSMailSetDefaultCert(int nUserType, const char *customer, char **treeChain, char **certId, RSMAILERRINF **e)
{
    NEED_INIT(e);
    (void)treeChain;
    db_load();
    rec_t *r = find_rec(nUserType, customer, certId ? *certId : NULL);
    if (!r || !certId) return fill(e, -1, E_NOCERT, 2, "no certificate %s", certId && *certId ? *certId : "(null)");
    for (int i = 0; i < NR; i++) if (R[i].type == nUserType && !strcmp(R[i].name, r->name)) R[i].def = &R[i] == r;
    if (db_save()) return fill(e, -1, E_FILE, win_err(), "cannot write RSMailCert.def: %s", strerror(errno));
    return OK(e);
}

int RSMailGetDefaultCert(int nUserType, const char *customer, char **treeChain, char **certId, RSMAILERRINF **e)
{
    char c[1024];
    NEED_INIT(e);
    db_load();
    rec_t *r = find_rec(nUserType, customer, NULL);
    if (!r) return fill(e, -1, E_NOCERT, 2, "no default certificate for type %d, name \"%s\"", nUserType, customer ? customer : "");
    cert_id(c, sizeof c, r);
    if (treeChain) *treeChain = strdup(r->chain);
    if (certId) *certId = strdup(c);
    return OK(e);
}

int RSMailRemoveCert(int nCertArea, const char *customer, const char *treeChain, const char *certId, RSMAILERRINF **e)
{
    char p[4096], f[300];
    NEED_INIT(e);
    (void)treeChain;
    db_load();
    rec_t *r = certId ? find_rec(nCertArea, customer, certId) : NULL;
    if (!r) return fill(e, -1, E_NOCERT, 2, "no certificate %s", certId ? certId : "(null)");
    const char *ext[] = { "der", "p12", "p7b", "key" };
    for (int i = 0; i < 4; i++) {
        snprintf(f, sizeof f, "%.*s.%s", (int)strlen(r->file) - 4, r->file, ext[i]);
        store(p, f);
        unlink(p);
    }
    *r = R[--NR];
    if (db_save()) return fill(e, -1, E_FILE, win_err(), "cannot write RSMailCert.def: %s", strerror(errno));
    return OK(e);
}

/* ---- mail ---- */
static int mail_ids(int *ids, int max)
{
    char d[4096];
    int n = 0;
    join(d, sizeof d, g_dir, "Temp/RecvMail");
    DIR *dir = opendir(d);
    for (struct dirent *de; dir && (de = readdir(dir)) && n < max;)
        if (de->d_name[0] && strspn(de->d_name, "0123456789") == strlen(de->d_name)) ids[n++] = atoi(de->d_name);
    if (dir) closedir(dir);
    for (int i = 1; i < n; i++) for (int j = i; j > 0 && ids[j] < ids[j - 1]; j--) { int t = ids[j]; ids[j] = ids[j - 1]; ids[j - 1] = t; }
    return n;
}

/* The (unfolded) value of a header of the mail text, malloc'd; "" when absent. */
static char *header(const char *m, const char *name)
{
    size_t nl = strlen(name);
    if (!strncmp(m, "\xEF\xBB\xBF", 3)) m += 3;
    for (const char *l = m; *l && *l != '\r' && *l != '\n'; l = strchr(l, '\n') ? strchr(l, '\n') + 1 : l + strlen(l)) {
        if (strncasecmp(l, name, nl) || l[nl] != ':') continue;
        char *v = calloc(1, strlen(l) + 1), *o = v;
        const char *p = l + nl + 1;
        while (*p == ' ' || *p == '\t') p++;
        for (;;) {
            while (*p && *p != '\r' && *p != '\n') *o++ = *p++;
            if (*p == '\r') p++;
            if (*p == '\n') p++;
            if (*p != ' ' && *p != '\t') break;   /* folded lines continue the value */
        }
        return v;
    }
    return strdup("");
}

int RSMailRecvAll(RSMAILERRINF **e)
{
    int ids[1];
    NEED_INIT(e);
    OK(e);
    return mail_ids(ids, 1) ? 0 : 1;
}

int RSMailRecv(const char *lpFindSubject, int *lpdwMailId, int *lpboolCrypt, char **lpFrom, char **lpSubject, RSMAILERRINF **e)
{
    int ids[4096], n;
    char p[4096];
    NEED_INIT(e);
    n = mail_ids(ids, 4096);
    for (int i = 0; i < n; i++) {
        mail_path(p, ids[i]);
        char *m = read_all(p, NULL);
        if (!m) continue;
        char *subject = header(m, "Subject"), *from = header(m, "From"), *type = header(m, "Content-Type");
        int hit = !lpFindSubject || strstr(subject, lpFindSubject);
        if (hit) {
            if (lpdwMailId) *lpdwMailId = ids[i];
            if (lpboolCrypt) *lpboolCrypt = strcasestr(type, "pkcs7-mime") != NULL;
            if (lpFrom) *lpFrom = from; else free(from);
            if (lpSubject) *lpSubject = subject; else free(subject);
        } else { free(from); free(subject); }
        free(type); free(m);
        if (hit) return OK(e);
    }
    OK(e);
    return 1;
}

static int copy_mail(int id, const char *out_given, RSMAILERRINF **e)
{
    char p[4096], out[4096];
    NEED_INIT(e);
    mail_path(p, id);
    if (access(p, R_OK)) return fill(e, -1, E_NOMAIL, win_err(), "no mail %d (%s)", id, p);
    if (!unix_path(out, sizeof out, out_given) || copy_file(p, out))
        return fill(e, -1, E_FILE, win_err(), "cannot write %s: %s", out_given ? out : "(null)", strerror(errno));
    return OK(e);
}

static int ssl_err(RSMAILERRINF **e, uint32_t code, const char *what)
{
    char b[256];
    ERR_error_string_n(ERR_get_error(), b, sizeof b);
    return fill(e, -1, code, 0, "%s: %s", what, b);
}

int RSMailDecryptFile(const char *lpPassPhrase, int dwMailId, const char *lpOutFile, RSMAILERRINF **e)
{
    char p[4096], out[4096], f[300];
    (void)lpPassPhrase;
    NEED_INIT(e);
    mail_path(p, dwMailId);
    char *m = read_all(p, NULL);
    if (!m) return fill(e, -1, E_NOMAIL, win_err(), "no mail %d (%s)", dwMailId, p);
    char *type = header(m, "Content-Type");
    int crypt = strcasestr(type, "pkcs7-mime") != NULL;
    free(type);
    if (!crypt) { free(m); return copy_mail(dwMailId, lpOutFile, e); }
    db_load();
    rec_t *r = find_rec(1, "", NULL);
    X509 *c = NULL;
    EVP_PKEY *k = NULL;
    if (r) {
        store(p, r->file);
        FILE *fp = fopen(p, "rb");
        if (fp) { c = d2i_X509_fp(fp, NULL); fclose(fp); }
        snprintf(f, sizeof f, "%.*s.key", (int)strlen(r->file) - 4, r->file);
        store(p, f);
        if ((fp = fopen(p, "rb"))) { k = PEM_read_PrivateKey(fp, NULL, NULL, NULL); fclose(fp); }
    }
    BIO *in = BIO_new_mem_buf(strncmp(m, "\xEF\xBB\xBF", 3) ? m : m + 3, -1), *o = NULL;
    PKCS7 *p7 = SMIME_read_PKCS7(in, NULL);
    int ret = !c || !k ? fill(e, -1, E_NOCERT, 2, "no own key to decrypt with")
            : !p7 ? ssl_err(e, E_CERT, "not an S/MIME message")
            : !(o = BIO_new_file(unix_path(out, sizeof out, lpOutFile ? lpOutFile : ""), "wb")) ? fill(e, -1, E_FILE, win_err(), "cannot write %s", out)
            : PKCS7_decrypt(p7, k, c, o, 0) ? OK(e) : ssl_err(e, E_CERT, "cannot decrypt");
    BIO_free(o); BIO_free(in); PKCS7_free(p7); X509_free(c); EVP_PKEY_free(k); free(m);
    return ret;
}

int RSMailVerifyFileForCompanyCode(const char *lpPassPhrase, int dwMailId, const char *lpOutFile, RSMAILERRINF **e)
{ (void)lpPassPhrase; return copy_mail(dwMailId, lpOutFile, e); }

int RSMailGetDataMultipart(int dwMailId, const char *lpDataFile, RSMAILERRINF **e)
{ return copy_mail(dwMailId, lpDataFile, e); }

/* Writes a MIME part's body (base64 decoded when so marked) to path. */
static int put_part(const char *part, size_t n, const char *path)
{
    char out[4096];
    const char *b = strstr(part, "\r\n\r\n");
    if (!b || b >= part + n) return -1;
    char *h = strndup(part, b - part), *cte = header(h, "Content-Transfer-Encoding");
    b += 4;
    size_t len = part + n - b;
    int r, b64 = !strcasecmp(cte, "base64");
    free(h); free(cte);
    if (!b64) return write_all(unix_path(out, sizeof out, path), b, len);
    EVP_ENCODE_CTX *x = EVP_ENCODE_CTX_new();
    unsigned char *buf = malloc(len + 1);
    int got = 0, last = 0;
    EVP_DecodeInit(x);
    r = EVP_DecodeUpdate(x, buf, &got, (const unsigned char *)b, (int)len) < 0 || EVP_DecodeFinal(x, buf + got, &last) < 0
        ? -1 : write_all(unix_path(out, sizeof out, path), (char *)buf, got + last);
    free(buf); EVP_ENCODE_CTX_free(x);
    return r;
}

/* lpCertCompanyCode/lpSTDCompanyCode hold 12 chars + NUL and lpCertMailAddress 256 + NUL
 * (the callers allocate 13, 257, 13 bytes). lpOutFolder is a list of names, each ended by NUL,
 * the list by another NUL. */
int RSMailVerifyFileOutCertForCompanyCode(const char *lpInFile, const char *lpOutFolder, char *lpCertCompanyCode,
                                          char *lpCertMailAddress, char *lpSTDCompanyCode, const char *lpOutCertPath,
                                          RSMAILERRINF **e)
{
    char in[4096], p[4096];
    NEED_INIT(e);
    if (lpCertCompanyCode) memset(lpCertCompanyCode, 0, 13);
    if (lpCertMailAddress) memset(lpCertMailAddress, 0, 257);
    if (lpSTDCompanyCode) memset(lpSTDCompanyCode, 0, 13);
    BIO *b = BIO_new_file(unix_path(in, sizeof in, lpInFile ? lpInFile : ""), "rb"), *cont = NULL, *mem = BIO_new(BIO_s_mem());
    if (!b) { BIO_free(mem); return fill(e, -1, E_FILE, win_err(), "cannot read %s", in); }
    PKCS7 *p7 = SMIME_read_PKCS7(b, &cont);
    STACK_OF(X509) *signers = NULL;
    int ret = !p7 ? ssl_err(e, E_CERT, "not a signed S/MIME message")
            : !PKCS7_verify(p7, NULL, NULL, cont, mem, PKCS7_NOVERIFY) ? ssl_err(e, E_CERT, "signature does not verify")
            : OK(e);
    if (!ret && lpOutCertPath && (signers = PKCS7_get0_signers(p7, NULL, 0)) && sk_X509_num(signers) > 0) {
        unsigned char *d = NULL;
        int dn = i2d_X509(sk_X509_value(signers, 0), &d);
        if (write_all(unix_path(p, sizeof p, lpOutCertPath), (char *)d, dn)) ret = fill(e, -1, E_FILE, win_err(), "cannot write %s", p);
        OPENSSL_free(d);
    }
    char *data = NULL;
    long n = BIO_get_mem_data(mem, &data);
    char *body = data ? strndup(data, n) : strdup(""), *type = header(body, "Content-Type"), *bd = strcasestr(type, "boundary=");
    const char *out = lpOutFolder ? lpOutFolder : "";
    if (!ret && !bd) {   /* one part: its body */
        if (*out && put_part(body, strlen(body), out)) ret = fill(e, -1, E_FILE, win_err(), "cannot write %s", out);
    } else if (!ret) {   /* multipart: part i to the i-th name */
        char delim[300];
        bd += 9;
        snprintf(delim, sizeof delim, "\r\n--%.*s", (int)strcspn(bd + (*bd == '"'), "\";\r\n"), bd + (*bd == '"'));
        char *q = strstr(body, delim + 2);
        for (; q && *out; out += strlen(out) + 1) {
            char *start = strstr(q, "\r\n"), *end = start ? strstr(start, delim) : NULL;
            if (!end || !strncmp(q + strlen(delim) - 2, "--", 2)) break;
            if (put_part(start + 2, end - start - 2, out)) { ret = fill(e, -1, E_FILE, win_err(), "cannot write %s", out); break; }
            q = end + 2;
        }
    }
    free(body); free(type); sk_X509_free(signers); PKCS7_free(p7); BIO_free(cont); BIO_free(b); BIO_free(mem);
    return ret;
}

/*
 * Stand-in for EnCnt.DLL (src/ValdaLor/class_JalleLio_DLL_Declare.cs:13-27): fnEnCnt_Cert_OImpoert,
 * fnEnCnt_Cert_Odelete, fnEnCnt_Config_EncPasswd, fnEnCnt_Config_DecPasswd. Mapped for Mono by a
 * <dllmap> in ValdaLor.dll.config.
 * - Certificates: EnCnt is given no folder, so it keeps each partner certificate as
 *   KEYMANAGE/EnCnt/<company>.cer under the current directory (the callers set it to InstallPath).
 *   Import returns 1 for a new certificate, 0 when it replaces one, -1 when the file cannot be
 *   read or kept.
 * - Passwords: the vendor cipher cannot be had and none is invented; the text given is handed
 *   back, at most 256 bytes, the size of the callers' out-buffer (stub_common.h).
 */
#include "stub_common.h"
#include <unistd.h>

static void cert_path(char *out, size_t n, const char *company)
{
    char name[1024];
    snprintf(name, sizeof name, "%s.cer", company);
    for (char *p = name; *p; p++) if (*p == '/' || *p == '\\') *p = '_';
    join(out, n, "KEYMANAGE/EnCnt", name);
}

int fnEnCnt_Cert_OImpoert(const char *certPath, const char *company)
{
    char dst[4096];
    if (!certPath || !company || !*company || mkdirs("KEYMANAGE/EnCnt")) return -1;
    cert_path(dst, sizeof dst, company);
    int existed = access(dst, F_OK) == 0;
    return copy_file(certPath, dst) ? -1 : existed ? 0 : 1;
}

void fnEnCnt_Cert_Odelete(const char *company)
{
    char p[4096];
    if (!company) return;
    cert_path(p, sizeof p, company);
    unlink(p);
}

void fnEnCnt_Config_EncPasswd(const char *plain, char *crypt) { put_sb(crypt, plain); }
void fnEnCnt_Config_DecPasswd(const char *crypt, char *plain) { put_sb(plain, crypt); }

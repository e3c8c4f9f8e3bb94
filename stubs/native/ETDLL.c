/*
 * Stand-in for ETDLL.dll, the vendor's CI-NET EDI translator (E-トレLIB), declared at
 * src/ValdaLor/class_RSMail_DLL_Declare.cs:145-149 (ETRecvTrans, ETAckSendTrans) with the ETTpcInfo
 * structure of :542-554 (nine Ansi char* fields). Mapped for Mono by a <dllmap> in ValdaLor.dll.config.
 * No translator can be had and none is invented: each call copies its input file to the outputs it
 * is asked for. The files live where the callers put and take them (:811, :845-848, :976-981):
 * <folder>/Temp/ for the data files and CIISTAT.STA (the run status), <folder>/Temp/Logfile/ for
 * the log named in pcLogFilename. The template (pcTpcFilename), the mapping (pcSmcFilename) and
 * the company codes are only written to the log.
 *   ETRecvTrans:    pcStdFilename -> pcLocFilename and pcAckFilename
 *   ETAckSendTrans: pcAckFilename -> pcStdFilename
 * Returns 0 when every copy succeeded, -1 otherwise.
 */
#include "stub_common.h"

typedef struct {
    const char *pcTpcFilename, *pcLogFilename, *pcJobName, *pcUsrName, *pcOwnName,
               *pcLocFilename, *pcStdFilename, *pcAckFilename, *pcSmcFilename;
} ETTpcInfo;

#define S(x) ((x) ? (x) : "")

static int run(const char *fn, const char *folder, const ETTpcInfo *t, const char *in, const char *out1, const char *out2,
               const char *self, const char *selfCenter, const char *partner, const char *partnerCenter)
{
    char temp[4096], logdir[4096], a[4096], b[4096];
    if (!folder || !t) return -1;
    join(temp, sizeof temp, folder, "Temp");
    join(logdir, sizeof logdir, temp, "Logfile");
    mkdirs(logdir);
    FILE *log = NULL;
    if (t->pcLogFilename) { join(a, sizeof a, logdir, t->pcLogFilename); log = fopen(a, "ab"); }
    if (log) fprintf(log, "%s job=%s tpc=%s smc=%s usr=%s own=%s self=%s/%s partner=%s/%s\r\n", fn, S(t->pcJobName),
                     S(t->pcTpcFilename), S(t->pcSmcFilename), S(t->pcUsrName), S(t->pcOwnName),
                     S(self), S(selfCenter), S(partner), S(partnerCenter));
    int result = in ? 0 : -1;
    const char *outs[2] = { out1, out2 };
    for (int i = 0; i < 2 && in; i++) {
        if (!outs[i]) continue;
        join(a, sizeof a, temp, in);
        join(b, sizeof b, temp, outs[i]);
        int r = copy_file(a, b);
        if (r) result = -1;
        if (log) fprintf(log, "copy %s -> %s: %s\r\n", in, outs[i], r ? strerror(errno) : "ok");
    }
    join(a, sizeof a, temp, "CIISTAT.STA");
    FILE *sta = fopen(a, "wb");
    if (sta) { fprintf(sta, "%s\t%s\t%d\r\n", fn, S(t->pcJobName), result); fclose(sta); }
    if (log) { fprintf(log, "result=%d\r\n", result); fclose(log); }
    return result;
}

int ETRecvTrans(const char *folder, const ETTpcInfo *tpc, const char *self, const char *selfCenter,
                const char *partner, const char *partnerCenter)
{
    return run("ETRecvTrans", folder, tpc, tpc ? tpc->pcStdFilename : NULL, tpc ? tpc->pcLocFilename : NULL,
               tpc ? tpc->pcAckFilename : NULL, self, selfCenter, partner, partnerCenter);
}

int ETAckSendTrans(const char *folder, const ETTpcInfo *tpc, const char *self, const char *selfCenter,
                   const char *partner, const char *partnerCenter)
{
    return run("ETAckSendTrans", folder, tpc, tpc ? tpc->pcAckFilename : NULL, tpc ? tpc->pcStdFilename : NULL,
               NULL, self, selfCenter, partner, partnerCenter);
}

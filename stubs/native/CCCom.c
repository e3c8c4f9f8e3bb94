/*
 * Stand-in for CCCom.DLL, the vendor's password cipher (src/ValdaLor/class_JalleLio_DLL_Declare.cs:29-37:
 * fnCCCom_Password_Encrypt, fnCCCom_Password_Decrypt). The cipher cannot be had and none is
 * invented: both calls hand back the text they are given. The out-buffer is the callers'
 * new StringBuilder(256) (no size passed), so at most 256 bytes are written (stub_common.h).
 * Mapped for Mono by a <dllmap> in ValdaLor.dll.config.
 */
#include "stub_common.h"

void fnCCCom_Password_Encrypt(const char *plain, char *crypt) { put_sb(crypt, plain); }
void fnCCCom_Password_Decrypt(const char *crypt, char *plain) { put_sb(plain, crypt); }

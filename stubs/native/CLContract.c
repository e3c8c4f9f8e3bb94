/*
 * Stand-in for CONTRACT\CLContract.dll, the vendor's contract-file library, of which the code
 * declares only "Init" (bound as CLContractInit, Cdecl, returning a C# long = 64 bits;
 * src/ValdaLor/class_RSMail_DLL_Declare.cs:151-152; no caller — EvdaFen reaches the same Init
 * through COM). Init takes the install, work and Etrade folders; this stand-in returns 0 when all
 * three exist and -1 otherwise. Mapped for Mono by a <dllmap> in ValdaLor.dll.config.
 */
#include "stub_common.h"
#include <stdint.h>

int64_t Init(const char *installFolder, const char *workFolder, const char *etradeFolder)
{
    return (is_dir(installFolder) && is_dir(workFolder) && is_dir(etradeFolder)) ? 0 : -1;
}

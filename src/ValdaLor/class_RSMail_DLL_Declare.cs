/*
 * Pulls mail for the one own-company account, runs each message through a native decrypt, verify
 * and convert chain, and stores the results in the database. The native RSMail, ETDLL and CONTRACT
 * libraries are reached through P/Invoke. cinetMailReceiveAndSave reads POP3 settings from 自社M,
 * saves each message to a numbered file and to t_mail_overview and t_mail_breakdown, then hands it
 * to cinetFunc. cinetFunc runs the file stages in order (_1st, _2nd decrypted, _3rd verified parts
 * and signature, _4th converted, _5th listings, _6th acknowledgement) and writes header values,
 * attachments and the clear signature to tables. Every RSMail call goes through
 * error_Include.RSMAIL_Execute, which can run RSMailInit first, owns the unmanaged error-info
 * buffer and turns the int return code into null on success or an error string. The stages pass
 * data through fixed file names in the HardEDI, Temp and Temp_RecvMail folders, so they must run
 * one mail at a time and in the order shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using GalveVia;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography;
using System.IO;
using System.Diagnostics;
using System.Data;
using System.Reflection;
using System.Text.RegularExpressions;

namespace ValdaLor
{
    public static class class_RSMail_DLL_Declare
    {
        #region 区分型

        /// <summary>
        /// Passed to the native calls as a plain int. A goes with an empty customer name for the
        /// own key, and B goes with a company name in GetKeySerialNumber(string).
        /// </summary>
        public enum nUserType { A = 1, B = 2 }
        /// <summary>
        /// Also sent as an int. DeleteKey() uses A with an empty name, while DeleteKey(string) and
        /// RSMailImportPKCS7 use B with a company name.
        /// </summary>
        public enum nCertArea { A = 1, B = 2, C = 3 }
        /// <summary>
        /// RSMAIL_Execute casts the raw native return value straight into this enum. Any value not
        /// listed here reaches the default branch of its switch and is reported by number.
        /// CS_NormalError is also set on the managed side when the delegate throws.
        /// </summary>
        private enum e_Return { None = -3, CS_NormalError = -2, CS_AccessViolationException = -4, RSMAIL_Error = -1, Success = 0, NoMail = 1 }

        #endregion

        #region 構造体

        /// <summary>
        /// Mirrors the unmanaged error block that error_Include allocates and GetResult reads back
        /// once a call has returned RSMAIL_Error. The field order must stay as it is, because the
        /// struct is copied field by field from unmanaged memory.
        /// </summary>
        public struct RSMAILERRINF
        {

            /// <summary>
            /// The library's own error code, which RSMAIL_Execute prints on the " ErrCode:" line.
            /// </summary>
            public UInt32 dwErrCode;

            //ErrMsg
            public string lpErrMsg;
            /// <summary>
            /// A Windows error value reported alongside the library code, which RSMAIL_Execute
            /// prints on the " WinErr:" line.
            /// </summary>
            public UInt32 dwWinErr;

        }

        public struct CERTIFICATEINFO
        {

            //VERSION
            public string version;
            //SERIALNO
            public string serialNumber;

            //ISSUER
            public string issuer;
            //発行者
            public string issuerName;

            //有効開始期間
            public string validityStart;
            //有効終了期間
            public string validityStop;

            //SUBJECT
            public string subject;
            //証明書所有者
            public string subjectName;
            //EMAIL
            public string subjectEmail;
            //フィンガープリント
            public string fingerprint;

        }
        #endregion

        #region ファイル名

        /// <summary>
        /// Fixed file names shared by every stage. One stage finds another stage's output only
        /// through these names, either in the HardEDI folder or in the Temp folder. ETTpcInfo also
        /// hands several of them to the E-trade library as bare names, so renaming one means
        /// changing every place that reads or moves it.
        /// </summary>
        public static class EdiFile
        {
            /// <summary>
            /// The raw mail text, copied from Temp_RecvMail\1 into HardEDI by cinetFunc.
            /// </summary>
            public const string _1stMailFile = "_1stMailFile.txt";
            /// <summary>
            /// Output of RSMailDecryptFile. cinetFunc later stores its whole text as the clear
            /// signature.
            /// </summary>
            public const string _2ndMailFile = "_2ndMailFile.txt";
            /// <summary>
            /// The first path in the double-null-terminated output list given to
            /// RSMailVerifyFileOutCertForCompanyCode, and the input to ETRecvTrans.
            /// </summary>
            public const string _3rdMailFile_MultiPert = "_3rdMailFile_MultiPert.txt";
            /// <summary>
            /// The signer certificate written by the verify call. class_CINET_Cert reads the
            /// company code from it.
            /// </summary>
            public const string _3rdMailFile_Signature = "_3rdMailFile_Signature.der";
            /// <summary>
            /// The second path in the verify call's output list. cinetFunc moves it into an Attach
            /// folder and runs it only when the signer's company code is found in 他社M.
            /// </summary>
            public const string _3rdMailFile_Attach = "_3rdMailFile_Attach.exe";
            /// <summary>
            /// The converted detail file that ETRecvTrans produces in Temp. cinetFunc moves it to
            /// HardEDI and splits it into the _5th files.
            /// </summary>
            public const string _4thMailFile_Loc = "_4thMailFile_Loc.txt";
            /// <summary>
            /// Produced by ETRecvTrans, then copied back into Temp as the input to ETAckSendTrans.
            /// </summary>
            public const string _4thMailFile_Ack = "_4thMailFile_Ack.txt";
            /// <summary>
            /// A status file that both E-trade calls leave in Temp. cinetFunc moves it into HardEDI
            /// and puts the subject code, or 9001, into the new name.
            /// </summary>
            public const string CIISTAT = "CIISTAT.STA";
            /// <summary>
            /// The header line of the _4th Loc file, appended in code page 932.
            /// </summary>
            public const string _5th_Loc_TSV_0 = "_5th_Loc_TSV_0.INF";
            /// <summary>
            /// The non-blank detail lines of the _4th Loc file, appended in code page 932.
            /// </summary>
            public const string _5th_Loc_TSV_1 = "_5th_Loc_TSV_1.DAT";
            /// <summary>
            /// A UTF-8 view of the header, with one value per line, labelled by the schema column
            /// names when they are available.
            /// </summary>
            public const string _5th_Loc_NSV_0_INF = "_5th_Loc_NSV_0_INF.txt";
            /// <summary>
            /// A UTF-8 view of each detail line, one value per line, with a numbered separator line
            /// and an [EOF] marker for each line.
            /// </summary>
            public const string _5th_Loc_NSV_1_DAT = "_5th_Loc_NSV_1_DAT.txt";
            /// <summary>
            /// The acknowledgement produced by ETAckSendTrans in Temp and moved into HardEDI.
            /// </summary>
            public const string _6thMailFile_Ack = "_6thMailFile_Ack.txt";
        }

        #endregion

        #region == DLL用宣言 ==

        /// <summary>
        /// Takes the install directory. The error block comes back through a ref IntPtr, so the
        /// native side receives the address of error_Include.ptr rather than its value.
        /// </summary>
        [DllImport("RSMail.dll")]
        static extern int RSMailInit(StringBuilder lpIniDir, ref IntPtr lpErrInf);

        /// <summary>
        /// Writes into the caller's lpCrypt buffer, which the wrapper sizes at 256 characters.
        /// </summary>
        [DllImport("RSMail.dll")]
        static extern void RSMailEncryptPasswd(StringBuilder lpPasswd, StringBuilder lpCrypt);

        /// <summary>
        /// Writes the plain text into the caller's lpPasswd buffer, which the wrapper sizes at 256
        /// characters.
        /// </summary>
        [DllImport("RSMail.dll")]
        static extern void RSMailDecryptPasswd(StringBuilder lpCrypt, StringBuilder lpPasswd);

        /// <summary>
        /// Used by RSMailImportPKCS12 with user type A and an empty division name.
        /// </summary>
        [DllImport("RSMail.dll")]
        static extern int RSMailImportPKCS12(string lpPKCS12FileName, string lpPKCS12PassPhrase, int nUserType, string lpDivisionName, ref IntPtr lpErrInf);

        /// <summary>
        /// Used by RSMailImportPKCS7 with certificate area B and the customer name.
        /// </summary>
        [DllImport("RSMail.dll")]
        static extern int RSMailImportPKCS7(string lpPKCS7FileName, int nCertArea, string lpCustomerName, ref IntPtr lpErrInf);

        [DllImport("RSMail.dll")]
        static extern int RSMailGetCertList(int nUserType, string lpCustomerName, StringBuilder lpTreeChain, ref StringBuilder lpCertList, ref IntPtr lpErrInf);

        /// <summary>
        /// Takes the tree chain and certificate ID as ref StringBuilder values.
        /// </summary>
        [DllImport("RSMail.dll")]
        static extern int RSMailSetDefaultCert(int nUserType, string lpCustomerName, ref StringBuilder lpTreeChain, ref StringBuilder lpCertID, ref IntPtr lpErrInf);

        /// <summary>
        /// There are two declarations for the same entry point. This IntPtr form lets DeleteKey
        /// keep the raw buffers the library fills and pass them unchanged to RSMailRemoveCert.
        /// </summary>
        [DllImport("RSMail.dll", CharSet = CharSet.Ansi)]
        static extern int RSMailGetDefaultCert(int nUserType, string lpCustomerName, ref IntPtr lpTreeChain, ref IntPtr lpCertID, ref IntPtr lpErrInf);
        /// <summary>
        /// The StringBuilder form of the same export, used by GetKeySerialNumber when it needs the
        /// certificate ID as text.
        /// </summary>
        [DllImport("RSMail.dll", CharSet = CharSet.Ansi, EntryPoint = "RSMailGetDefaultCert")]
        static extern int RSMailGetDefaultCert_StringBuilder(int nUserType, string lpCustomerName, ref StringBuilder lpTreeChain, ref StringBuilder lpCertID, ref IntPtr lpErrInf);

        /// <summary>
        /// Receives the two buffers by value, meaning the same pointers that RSMailGetDefaultCert
        /// filled just before.
        /// </summary>
        [DllImport("RSMail.dll", CharSet = CharSet.Ansi)]
        static extern int RSMailRemoveCert(int nCertArea, string lpCustomerName, IntPtr lpTreeChain, IntPtr lpCertID, ref IntPtr lpErrInf);

        /// <summary>
        /// Wrapped by RSMailRecvAll, which runs RSMailInit first.
        /// </summary>
        [DllImport("RSMail.dll")]
        static extern int RSMailRecvAll(ref IntPtr lpErrInf);

        /// <summary>
        /// GetAddressAndSubject_From1stMail passes null as the subject filter and reads the mail
        /// id, the crypt flag, the sender and the subject.
        /// </summary>
        [DllImport("RSMail.dll", CharSet = CharSet.Ansi)]
        static extern int RSMailRecv(StringBuilder lpFindSubject, ref int lpdwMailId, ref bool lpboolCrypt, ref StringBuilder lpFrom, ref StringBuilder lpSubject, ref IntPtr lpErrInf);

        /// <summary>
        /// Decrypts the given mail id into lpOutFile. The wrapper passes an empty passphrase.
        /// </summary>
        [DllImport("RSMail.dll")]
        static extern int RSMailDecryptFile(StringBuilder lpPassPhrase, int dwMailId, StringBuilder lpOutFile, ref IntPtr lpErrInf);

        [DllImport("RSMail.dll")]
        static extern int RSMailVerifyFileForCompanyCode(StringBuilder lpPassPhrase, int dwMailId, StringBuilder lpOutFile, ref IntPtr lpErrInf);

        [DllImport("RSMail.dll")]
        static extern int RSMailGetDataMultipart(int dwMailId, StringBuilder lpDataFile, ref IntPtr lpErrInf);

        //公開鍵書類格納フォルダは同じじゃ無きゃ行けません。
        [DllImport("RSMail.dll", CharSet = CharSet.Ansi)]
        static extern int RSMailVerifyFileOutCertForCompanyCode(StringBuilder lpInFile, byte[] lpOutFolder, IntPtr lpCertCompanyCode, IntPtr lpCertMailAddress, IntPtr lpSTDCompanyCode, StringBuilder lpOutCertPath, ref IntPtr lpErrInf);

        //E-トレLIB使用時

        [DllImport("ETDLL.dll")]
        static extern int ETRecvTrans(StringBuilder pEtradeFolder, IntPtr tpc, StringBuilder pSelfCode, StringBuilder pSelfCenterCode, StringBuilder pPartnerCode, StringBuilder pPartnerCenterCode);

        /// <summary>
        /// Has the same signature as ETRecvTrans. tpc points to an ETTpcInfo block marshaled by
        /// UseCppStruct.
        /// </summary>
        [DllImport("ETDLL.dll")]
        static extern int ETAckSendTrans(StringBuilder pEtradeFolder, IntPtr tpc, StringBuilder pSelfCode, StringBuilder pSelfCenterCode, StringBuilder pPartnerCode, StringBuilder pPartnerCenterCode);

        [DllImport(@"CONTRACT\CLContract.dll", EntryPoint = "Init", CallingConvention = CallingConvention.Cdecl)]
        static extern long CLContractInit(StringBuilder InstallFolder, StringBuilder WorkFolder, StringBuilder EtradeFolder);
        #endregion

        #region 汎用(2つの業務で共通)

        /// <summary>
        /// Returns the first "CINT" followed by four digits, or an empty string when there is none,
        /// because a failed Match has an empty Value. For example, "Re: CINT0123 order" gives
        /// "CINT0123". The match is case-sensitive, and a null subject makes Regex.Match throw.
        /// </summary>
        private static string GetCintCode_FromSubject(string Subject) => Regex.Match(Subject, @"CINT\d\d\d\d").Value;


        /// <summary>
        /// A console check that prints the time and the process bitness, sets the current directory
        /// through class_Share, and reports whether RSMailInit succeeded (成功) or failed (失敗),
        /// printing the error text when it fails.
        /// </summary>
        public static void 動作検証()
        {
            // Console.Clear throws when there is no console or output is redirected. The exception
            // is swallowed so the check still runs.
            try
            {
                Console.Clear();
            }
            catch
            {

            }
            Console.WriteLine("---Start------{0}-------", DateTime.Now.ToString("yyyy/M/d(ddd) HH:mm:ss.fffffff"));
            // IntPtr.Size is 4 in a 32-bit process and 8 in a 64-bit one. Native DLLs load only
            // into a process of matching bitness.
            Console.WriteLine("実行プラットフォーム:{0}bit", IntPtr.Size == 4 ? "32" : "64");

            // A null result means success, following the RSMAIL_Execute convention. Any other
            // string is printed under the failure label.
            Action<string, string> DllExecute =
                (str_FunctionName, str_Result) =>
                {
                    Console.WriteLine();
                    if (str_Result == null)
                        Console.WriteLine(str_FunctionName + ":成功");
                    else
                        Console.WriteLine(str_FunctionName + ":失敗" + Environment.NewLine + str_Result);
                };

            // Runs before the DLL call, so the native library starts with the directory that
            // class_Share sets.
            class_Share.bol_SetCurrentDirectory();

            DllExecute("RSMailInit", RSMailInit());
        }

        #endregion

        #region メール
        /// <summary>
        /// Runs with bol_AutoInit false. With true, RSMAIL_Execute would call this method again,
        /// and the recursion would never end. It returns null on success or the error text from
        /// RSMAIL_Execute.
        /// </summary>
        public static string RSMailInit()
        {
            class_Developer_LorviDor.DosFLDM("Run.");
            using (error_Include error = new error_Include())
            {
                // The install path read through class_Path_And_Name is what the library receives
                // as its ini directory.
                return error.RSMAIL_Execute(() => RSMailInit(new StringBuilder(class_Path_And_Name.GetRegistory.JalleLio.InstallPath), ref error.ptr), false);
            }
        }

        /// <summary>
        /// When LengthB reports more than 36, the input is cut with LeftB(36) before the native
        /// call. The result is read from a 256-character buffer. Any managed exception is logged
        /// and turned into an empty string, so callers see the same value for a failure and for an
        /// empty result.
        /// </summary>
        public static string RSMailEncryptPasswd(string str_PlainText)
        {
            if (str_PlainText.LengthB() > 36) str_PlainText = str_PlainText.LeftB(36);
            try
            {
                StringBuilder sb = new StringBuilder(256);
                RSMailEncryptPasswd(new StringBuilder(str_PlainText), sb);
                return sb.ToString();
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write(ex, MethodBase.GetCurrentMethod());
                return string.Empty;
            }
        }

        /// <summary>
        /// The same pattern as RSMailEncryptPasswd, with a cap of 120 instead of 36. Failures also
        /// return an empty string.
        /// </summary>
        public static string RSMailDecryptPasswd(string str_EncryptText)
        {
            if (str_EncryptText.LengthB() > 120) str_EncryptText = str_EncryptText.LeftB(120);
            try
            {
                StringBuilder sb = new StringBuilder(256);
                RSMailDecryptPasswd(new StringBuilder(str_EncryptText), sb);
                return sb.ToString();
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write(ex, MethodBase.GetCurrentMethod());
                return string.Empty;
            }
        }

        /// <summary>
        /// Checks cheapest first: null or whitespace arguments, then file existence, then a managed
        /// load of the PKCS#12 file to test the pass phrase. Only after all three pass does it
        /// delete the current own default certificate and import through the library. Error strings
        /// start with the CS_NormalError line and carry the source line of the check as ErrCode.
        /// That line number is 0 when no debug symbols are present.
        /// </summary>
        public static string RSMailImportPKCS12(string lpPKCS12FileName, string lpPKCS12PassPhrase)
        {
            // The first line of every managed-side error string, for example "
            // Return:CS_NormalError" followed by CRLF.
            string str_Return = " Return:" + e_Return.CS_NormalError.ToString() + "\r\n";

            class_Standard_Instance.StringBuilder_MR sb = new class_Standard_Instance.StringBuilder_MR(str_Return);
            // Both arguments are checked together, so a null pass phrase and an empty one are
            // reported the same way.
            if (new string[] { lpPKCS12FileName, lpPKCS12PassPhrase }.IsNullOrWhiteSpace())
            {//今までは空文字で寄越されていたけど、nullで寄越されることが発生
                sb.AppendLine(" ErrCode:{0}", new System.Diagnostics.StackFrame(0, true).GetFileLineNumber());
                sb.Append(" ErrMsg:ArgumentNullOrWhiteSpaceException");
                return sb.ToString();
            }


            if (!File.Exists(lpPKCS12FileName))
            {
                sb.AppendLine(" ErrCode:{0}", new System.Diagnostics.StackFrame(0, true).GetFileLineNumber());
                sb.Append(" ErrMsg:IOException");
                return sb.ToString();
            }


            //RSで返せる内容ではないので、強制CS
            try
            {
                // The X509Certificate2 constructor throws CryptographicException for a wrong pass
                // phrase or an unreadable file. The certificate itself is not used afterwards.
                X509Certificate cert = new X509Certificate2(lpPKCS12FileName, lpPKCS12PassPhrase);
            }
            catch (CryptographicException e)
            {
                sb.AppendLine(" ErrCode:{0}", new System.Diagnostics.StackFrame(0, true).GetFileLineNumber());
                sb.Append(" ErrMsg:CryptographicException");
                // The exception message goes on the same line as the type label, because Append
                // adds no line break.
                sb.Append(" ErrMsg:" + e.Message);
                return sb.ToString();
            }
            catch (Exception ex)
            {
                sb.AppendLine(" ErrCode:{0}", new System.Diagnostics.StackFrame(0, true).GetFileLineNumber());
                sb.Append(" ErrMsg:" + ex.GetType().ToString());
                return sb.ToString();
            }

            //古い公開鍵を削除
            DeleteKey();

            using (error_Include error = new error_Include())
            {
                // Uses the default bol_AutoInit of true, so RSMailInit runs again just before the
                // import.
                return error.RSMAIL_Execute(() => RSMailImportPKCS12(lpPKCS12FileName, lpPKCS12PassPhrase, (int)nUserType.A, string.Empty, ref error.ptr));
            }
        }

        /// <summary>
        /// Deletes the company's current default certificate in area B, then imports the new one
        /// into area B under the same customer name. bol_AutoInit is passed through to
        /// RSMAIL_Execute.
        /// </summary>
        public static string RSMailImportPKCS7(string lpPKCS7FileName, string lpCustomerName, bool bol_AutoInit = true)
        {
            //古い公開鍵を削除
            DeleteKey(lpCustomerName);
            using (error_Include error = new error_Include())
            {
                return error.RSMAIL_Execute(() => RSMailImportPKCS7(lpPKCS7FileName, (int)nCertArea.B, lpCustomerName, ref error.ptr), bol_AutoInit);
            }
        }

        /// <summary>
        /// Reads the default certificate ID into a 512-character buffer. It returns null when the
        /// library call fails or the ID has no '#'. Otherwise it returns the text after the first
        /// '#', passed through Delete(":") and upper-cased.
        /// </summary>
        static string GetKeySerialNumber(nUserType _nUserType, string str_CompanyName, bool bol_AutoInit = true)
        {
            string str_err = string.Empty;
            StringBuilder stb_TreeChain = new StringBuilder(512);
            StringBuilder lpCertID = new StringBuilder(512);
            using (error_Include error = new error_Include())
            {
                str_err = error.RSMAIL_Execute(() => RSMailGetDefaultCert_StringBuilder((int)_nUserType, str_CompanyName, ref stb_TreeChain, ref lpCertID, ref error.ptr), bol_AutoInit);
            }

            // Any error string from RSMAIL_Execute becomes null here, so the caller cannot tell a
            // missing certificate from a library failure.
            if (str_err != null) return null;
            
            string str_Subject = lpCertID.ToString();
            // IndexOf returns -1 when '#' is absent, so the start becomes 0 and the next check
            // returns null. For "AB#cd", IndexOf gives 2, the start is 3, and the remainder is
            // "cd".
            int int_SerialNumber_Start = str_Subject.IndexOf("#") + 1;
            if (int_SerialNumber_Start == 0) return null;

            return str_Subject.Substring(int_SerialNumber_Start).Delete(":").ToUpper();
        }


        /// <summary>
        /// The own-key lookup, using user type A and an empty company name.
        /// </summary>
        public static string GetKeySerialNumber(bool bol_AutoInit = true) => GetKeySerialNumber(nUserType.A, string.Empty, bol_AutoInit);

        /// <summary>
        /// The per-company lookup, using user type B and the given company name.
        /// </summary>
        public static string GetKeySerialNumber(string str_CompanyName, bool bol_AutoInit = true) => GetKeySerialNumber(nUserType.B, str_CompanyName, bol_AutoInit);

        /// <summary>
        /// Allocates two 512-byte CoTaskMem buffers and lets RSMailGetDefaultCert fill them, then
        /// passes the same buffers to RSMailRemoveCert. It returns true when there is no default
        /// certificate to remove, and otherwise returns whether the removal succeeded. The buffers
        /// are freed on both return paths.
        /// </summary>
        static bool DeleteKey(nCertArea _nCertArea, string str_CompanyName)
        {
            class_Developer_LorviDor.DosFLDM("_nCertArea      : " + _nCertArea.ToString());
            class_Developer_LorviDor.DosFLDM("str_CompanyName : " + str_CompanyName);

            string str_err = string.Empty;


            IntPtr ptr_TreeChain;
            IntPtr ptr_CertID;

            ptr_TreeChain = Marshal.AllocCoTaskMem(512);
            ptr_CertID = Marshal.AllocCoTaskMem(512);
            // The lambda reads the captured variables when it runs. Because both pointers are
            // passed by ref, it frees whatever values they hold after the native call.
            Action fn_FreePointers = () =>
            {
                Marshal.FreeCoTaskMem(ptr_TreeChain);
                Marshal.FreeCoTaskMem(ptr_CertID);
            };
            using (error_Include error = new error_Include())
            {
                // The certificate area value is passed in the user-type position, and the default
                // bol_AutoInit of true runs RSMailInit first.
                str_err = error.RSMAIL_Execute(() => RSMailGetDefaultCert((int)_nCertArea, str_CompanyName, ref ptr_TreeChain, ref ptr_CertID, ref error.ptr));
            }


            if (str_err != null)
            {
                class_Developer_LorviDor.DosFLDM("r:" + str_err);
                fn_FreePointers();
                // A failed lookup is taken to mean no key is stored, so the method reports success
                // and skips RSMailRemoveCert.
                return true;//ポインタが無いので削除の必要がない。
            }
            using (error_Include error = new error_Include())
            {
                str_err = error.RSMAIL_Execute(() => RSMailRemoveCert((int)_nCertArea, str_CompanyName, ptr_TreeChain, ptr_CertID, ref error.ptr));
            }
            fn_FreePointers();
            return str_err == null;
        }

        public static bool DeleteKey() => DeleteKey(nCertArea.A, string.Empty);

        public static bool DeleteKey(string str_CompanyName) => DeleteKey(nCertArea.B, str_CompanyName);

        /// <summary>
        /// Deletes every file under KEYMANAGE, including subfolders, and leaves the folders
        /// themselves in place. It stops at the first file it cannot delete and returns false, and
        /// files removed before that point stay removed. A missing KEYMANAGE folder makes
        /// EnumerateFiles throw, and that exception is not caught here.
        /// </summary>
        public static bool DeleteKey_All()
        {
            foreach (string str in Directory.EnumerateFiles(class_Path_And_Name.Dir.KEYMANAGE, @"*.*", SearchOption.AllDirectories))
            {
                try
                {
                    File.Delete(str);
                }
                catch (Exception e)
                {
                    class_Developer_LorviDor.Console_Write(str, e, MethodBase.GetCurrentMethod());
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Runs RSMailInit first, then fetches all mail through the library. It returns null on
        /// success, "1" when there is no mail, or an error string.
        /// </summary>
        public static string RSMailRecvAll()
        {
            using (error_Include error = new error_Include())
            {
                return error.RSMAIL_Execute(() => RSMailRecvAll(ref error.ptr));
            }
        }

        /// <summary>
        /// Calls RSMailRecv with no subject filter and without re-running RSMailInit, so RSMailInit
        /// must already have run, as it does in cinetFunc. The result of RSMAIL_Execute is
        /// discarded, and the mail id is returned whatever the outcome. The id stays 0 if the
        /// library did not set it.
        /// </summary>
        public static int GetAddressAndSubject_From1stMail(ref string str_From, ref string str_Subject)
        {
            using (error_Include error = new error_Include())
            {
                StringBuilder sb_From = new StringBuilder();
                StringBuilder sb_Subject = new StringBuilder();
                int int_MailId = 0;
                bool boolCrypt = false;

                // The ref StringBuilder arguments start empty. The library fills sb_From and
                // sb_Subject.
                var rint_Result = error.RSMAIL_Execute(() => RSMailRecv(null, ref int_MailId, ref boolCrypt, ref sb_From, ref sb_Subject, ref error.ptr), false);

                if (class_Developer_LorviDor.bol_Debug)
                {
                    Console.WriteLine("lpdwMailId:{0}.", int_MailId);
                    Console.WriteLine("lpboolCrypt:{0}.", boolCrypt);
                    Console.WriteLine("lpFrom:{0}.", sb_From);
                    Console.WriteLine("lpSubject:{0}.", sb_Subject);
                }

                str_From = sb_From.ToStr();
                // Only the CINT code is passed back, or an empty string when the subject has none.
                // cinetFunc then rejects an empty subject through its length check.
                str_Subject = GetCintCode_FromSubject(sb_Subject.ToStr());//必要なのはCiNetDBのKeyで、CINT以外を処理してはダメ。

                return int_MailId;

            }
        }


        /// <summary>
        /// Decrypts mail number int_RecvMailNo with an empty passphrase into the given file. It
        /// skips RSMailInit and returns null on success.
        /// </summary>
        public static string Create2ndMailFile_From1stMail(int int_RecvMailNo, string O_File_2ndMailFilePath)
        {
            using (error_Include error = new error_Include())
            {
                return error.RSMAIL_Execute(() => RSMailDecryptFile(new StringBuilder(), int_RecvMailNo, new StringBuilder(O_File_2ndMailFilePath), ref error.ptr), false);
            }
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="I_File_2ndMailFilePath"></param>
        /// <param name="O_Dir_3rdMailFilesPath">最後の￥はあってもなくても良いです。</param>
        public static string Create3rdMailFiles_From2ndMail(string I_File_2ndMailFilePath, string O_Dir_3rdMailFilesPath)
        {
            // Makes sure the folder ends with a backslash, so "C:\\x" and "C:\\x\\" both give
            // "C:\\x\\" before the file names are appended.
            string lpOutFolder = O_Dir_3rdMailFilesPath.str_EndBackSlash();

            StringBuilder lpInFile = new StringBuilder(I_File_2ndMailFilePath);
            // Output buffers for the signer company code, the signer mail address and the standard
            // company code. 13 bytes hold the 12 characters that the debug output reads plus a
            // terminator.
            IntPtr lpCertCompanyCode = Marshal.AllocCoTaskMem(13);
            IntPtr lpCertMailAddress = Marshal.AllocCoTaskMem(257);
            IntPtr lpSTDCompanyCode = Marshal.AllocCoTaskMem(13);
            // Builds the output list as
            // "<folder>_3rdMailFile_MultiPert.txt\0<folder>_3rdMailFile_Attach.exe\0\0": the
            // multipart file first, then the attachment, with a double null ending the list.
            StringBuilder lpOutFiles = new StringBuilder(lpOutFolder + EdiFile._3rdMailFile_MultiPert);
            lpOutFiles.Append('\0');
            lpOutFiles.Append(lpOutFolder + EdiFile._3rdMailFile_Attach);
            lpOutFiles.Append('\0');
            lpOutFiles.Append('\0');

            // The path where the library writes the signer certificate.
            StringBuilder lpOutCertPath = new StringBuilder(lpOutFolder + EdiFile._3rdMailFile_Signature);

            try
            {
                string lpErrorInf = null;

                using (error_Include error = new error_Include())
                {
                    // The list is converted with Encoding.Default into ANSI bytes, and the
                    // embedded nulls stay in the byte array. RSMailInit is not re-run here.
                    lpErrorInf = error.RSMAIL_Execute(() => RSMailVerifyFileOutCertForCompanyCode(lpInFile, Encoding.Default.GetBytes(lpOutFiles.ToString()), lpCertCompanyCode, lpCertMailAddress, lpSTDCompanyCode, lpOutCertPath, ref error.ptr), false);

                    if (class_Developer_LorviDor.bol_Debug)
                    {
                        // Debug output only. The three buffers are not used for anything else.
                        Console.WriteLine("lpCertCompanyCode:{0}.", Marshal.PtrToStringAnsi(lpCertCompanyCode, 12));
                        Console.WriteLine("lpCertMailAddress:{0}.", Marshal.PtrToStringAnsi(lpCertMailAddress, 257).TrimEnd((char)0));
                        Console.WriteLine("lpSTDCompanyCode:{0}.", Marshal.PtrToStringAnsi(lpSTDCompanyCode, 12));
                    }

                }
                // null means the verification succeeded and the output files were written.
                return lpErrorInf;
            }
            catch (Exception ex)
            {
                // A managed exception is returned as its message, which the caller treats as
                // failure because it is not null.
                return ex.Message;
            }
            finally
            {

                // The finally block frees the three buffers on every path, including when the call
                // throws.
                Marshal.FreeCoTaskMem(lpCertCompanyCode);
                Marshal.FreeCoTaskMem(lpCertMailAddress);
                Marshal.FreeCoTaskMem(lpSTDCompanyCode);
            }

        }
        #endregion


        #region E-トレLIB

        /// <summary>
        /// Fills an ETTpcInfo with the template name, a log name, the job name and the stage file
        /// names, marshals it into unmanaged memory and calls ETRecvTrans. The self codes are "*"
        /// and the partner codes are the given company codes. ETRecvTrans's result is only written
        /// to the console. The method returns the log file name, which cinetFunc uses to copy the
        /// log out of Temp_Logfile.
        /// </summary>
        public static string Create4thMailFiles_From3rdMailFile_MultiPert(string str_CINT, string CompanyCode, string CompanyCode_GeneCon)
        {
            // Left unassigned here, because every field is set below before Info is used, which
            // satisfies definite assignment.
            ETTpcInfo Info;


            // The name is built as "pcLogFilename(" + code + ")" + the 14-digit yyyyMMddHHmmss
            // stamp + ".log", so two runs in the same second with the same code share a name.
            string logFileName = "pcLogFilename(" + str_CINT + ")" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".log";

            Info.pcTpcFilename = "Template.tpc";
            Info.pcLogFilename = logFileName;
            Info.pcJobName = "From3rdMailFile";
            Info.pcUsrName = "*";
            Info.pcOwnName = "*";
            Info.pcStdFilename = EdiFile._3rdMailFile_MultiPert;
            Info.pcLocFilename = EdiFile._4thMailFile_Loc;
            Info.pcAckFilename = EdiFile._4thMailFile_Ack;
            // The .smc file name is the CINT code, such as "0123", followed by ".smc".
            Info.pcSmcFilename = str_CINT + ".smc";


            StringBuilder str_InstallFolder = new StringBuilder(class_Path_And_Name.GetRegistory.JalleLio.InstallPath);
            using (UseCppStruct<ETTpcInfo> struct_ETTpcInfo = new UseCppStruct<ETTpcInfo>())
            {

                // fDeleteOld is true because UseCppStruct already wrote a default instance into
                // this block. Its string pointers are null, so there is nothing real to free
                // before overwriting.
                Marshal.StructureToPtr(Info, struct_ETTpcInfo.ptr, true);

                int result = ETRecvTrans(str_InstallFolder, struct_ETTpcInfo.ptr, new StringBuilder("*"), new StringBuilder("*"), new StringBuilder(CompanyCode), new StringBuilder(CompanyCode_GeneCon));
                Console.WriteLine(result);
                // Frees the ANSI strings that StructureToPtr allocated. This must happen before
                // Dispose releases the block itself.
                Marshal.DestroyStructure(struct_ETTpcInfo.ptr, typeof(ETTpcInfo));

            }
            return logFileName;

        }

        /// <summary>
        /// Builds the acknowledgement from the _4th Ack file in Temp into the _6th Ack file through
        /// ETAckSendTrans. The log name always uses "9001". It returns that log name.
        /// </summary>
        public static string Create3rdMailFiles_From4thMailFile_Ack(string CompanyCode, string CompanyCode_GeneCon)
        {
            // default(ETTpcInfo) is needed here because pcLocFilename and pcSmcFilename are never
            // set. They stay null and are marshaled as null pointers.
            ETTpcInfo Info = default(ETTpcInfo);

            string logFileName = "pcLogFilename(9001)" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".log";

            Info.pcTpcFilename = "Template.tpc";
            Info.pcLogFilename = logFileName;
            Info.pcJobName = "From4thMailFile_Ack";
            Info.pcUsrName = "*";
            Info.pcOwnName = "*";
            Info.pcAckFilename = EdiFile._4thMailFile_Ack;
            Info.pcStdFilename = EdiFile._6thMailFile_Ack;

            StringBuilder str_InstallFolder = new StringBuilder(class_Path_And_Name.GetRegistory.JalleLio.InstallPath);
            using (UseCppStruct<ETTpcInfo> struct_ETTpcInfo = new UseCppStruct<ETTpcInfo>())
            {

                // As in the receive path, fDeleteOld is true over the default instance that
                // UseCppStruct wrote.
                Marshal.StructureToPtr(Info, struct_ETTpcInfo.ptr, true);

                int result = ETAckSendTrans(str_InstallFolder, struct_ETTpcInfo.ptr, new StringBuilder("*"), new StringBuilder("*"), new StringBuilder(CompanyCode), new StringBuilder(CompanyCode_GeneCon));
                Console.WriteLine(result);
                // Releases the marshaled strings before the using block frees the memory.
                Marshal.DestroyStructure(struct_ETTpcInfo.ptr, typeof(ETTpcInfo));

            }
            return logFileName;
        }

        /// <summary>
        /// Sequential layout with Ansi strings, so each field becomes a char pointer in this exact
        /// order. The native side reads it by position.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct ETTpcInfo
        {
            public String pcTpcFilename;
            public String pcLogFilename;//LOG的な奴
            public String pcJobName;
            public String pcUsrName;
            public String pcOwnName;
            public String pcLocFilename;
            public String pcStdFilename;
            public String pcAckFilename;
            public String pcSmcFilename;
        }
        #endregion

        #region メール受信処理

        /// <summary>
        /// Writes the message to the console, then appends it as a UTF-8 line to the given file. A
        /// failed file write is only reported on the console, so logging never stops the caller.
        /// </summary>
        private static void LOG(string path, string message)
        {
            Console.WriteLine(message);
            try
            {
                using (StreamWriter sw = new StreamWriter(path, true, Encoding.UTF8))
                {
                    sw.WriteLine(message);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("ログの書き込みに失敗しました。:{0}", ex.Message);
            }
        }

        /// <summary>
        /// Returns -1 when the work folder, the 自社M row or the POP3 fetch fails, 0 when there is no
        /// mail, and otherwise the number of mails cinetFunc accepted. An exception is logged, and
        /// the count reached so far is returned. DeleteTemporary runs after the catch block but not
        /// on the early returns inside the try block.
        /// </summary>
        public static int cinetMailReceiveAndSave()
        {
            // CreateHardEDI returns a folder path or null. If it returns null, the log lambda's
            // path becomes just "WRAPPER.log", because concatenating null with a string gives the
            // string, so the message below still gets written.
            string str_HardEDI = class_Path_And_Name.Dir.CreateHardEDI();
            Action<string> log = message => LOG(str_HardEDI + "WRAPPER.log", message);

            if (str_HardEDI == null)
            {
                log("前提フォルダ作成失敗");
                return -1;
            }

            int int_CiNetCount = 0;
            int int_RetryCount = 0;
            long lng_OverviewId = 0;
            class_SQL sql = new class_SQL(class_Share.p_str_Local_JalleLio_ConnectionString, 30);
            try
            {
                // Clears leftover files from Temp_RecvMail before any new mail is fetched.
                foreach (string str in Directory.EnumerateFiles(class_Path_And_Name.Dir.Temp_RecvMail))
                    class_Standard_LorviDorFunction_Aggregate.bol_File_And_Directory_Delete(str, false, true, false);

                log(class_Developer_LorviDor.GetFLDM("自社M取得開始"));
                sql.Init_SQL();
                // Selects the POP3 settings from 自社M, excluding the row whose 自社ＣＤ is '0'.
                sql.p_str_SQL = "select";
                sql.p_str_SQL = " 自社名,";
                sql.p_str_SQL = " 受信サーバー,";
                sql.p_str_SQL = " 受信ポート,";
                sql.p_str_SQL = " メールアカウント,";
                sql.p_str_SQL = " メールパスワード,";
                sql.p_str_SQL = " 自社メールアドレス";
                sql.p_str_SQL = "from";
                sql.p_str_SQL = " 自社M";
                sql.p_str_SQL = "where";
                sql.p_str_SQL = " 自社ＣＤ <> '0'";
                DataTable dttb_Jisha = sql.dttb_SQL_Select(null);
                // Exactly one remaining row is required. Zero rows or several rows both end the
                // run with -1.
                if (dttb_Jisha.Rows.Count != 1)
                {
                    log(class_Developer_LorviDor.GetFLDM("自社M取得失敗"));
                    return -1;
                }
                log(class_Developer_LorviDor.GetFLDM("自社M:" + dttb_Jisha.Rows[0]["自社名"].ToString()));

                // Reads a column from that single row as a trimmed string.
                Func<string, string> fn_Jisha = s => dttb_Jisha.Rows[0][s].ToStr().Trim();
                class_Mail2 mail = new class_Mail2()
                {
                    p_str_Recv_Server = fn_Jisha("受信サーバー"),
                    p_int_Recv_PORT = class_Standard_LorviDorFunction_Aggregate.int_Parse(fn_Jisha("受信ポート")),
                    p_str_Account = fn_Jisha("メールアカウント"),
                    p_str_Password = class_JalleLio_DLL_Declare.str_Decryption_S(fn_Jisha("メールパスワード")),
                    p_str_Address = fn_Jisha("自社メールアドレス")
                };

                // Fetches messages into mail.dttb_Mail. -1 means failure and 0 means no messages,
                // as the checks below show.
                int int_MailCount = mail.int_POP3(class_Mail2.e_GetDbType.RETR);

                // The overview row is inserted before the count is checked, so failed and empty
                // runs are also recorded.
                sql.Insert_Update_ReSet();
                sql.Insert_Update("start_date", DateTime.Now, SqlDbType.DateTime);
                sql.Insert_Update("mail_count", int_MailCount, SqlDbType.Int);
                sql.Insert_Update_from("t_mail_overview", null, true);
                // -1 means no row came back. Every later database write for this run checks for it
                // and skips.
                lng_OverviewId = sql.cls_dttb_Result.Rows.Count == 0 ? -1 : (long)sql.cls_dttb_Result.Rows[0]["mail_overview_id"];

                if (int_MailCount == -1)
                {
                    log(class_Developer_LorviDor.GetFLDM("メール受信失敗"));
                    return -1;
                }
                if (int_MailCount == 0)
                {
                    log(class_Developer_LorviDor.GetFLDM("メール受信成功:0件"));
                    return 0;
                }
                log(class_Developer_LorviDor.GetFLDM("メール受信成功:" + int_MailCount.ToStr() + "件"));

                // Initializes the library once before the loop. cinetFunc initializes it again for
                // each mail.
                RSMailInit();

                foreach (GalveVia.db.MR.MailRow row in mail.dttb_Mail.Rows)
                {
                    log(class_Developer_LorviDor.GetFLDM("【メールファイル名の決定開始】"));
                    string str_SavePath = string.Empty;
                    // Uses the first name from 0 to 999 that does not yet exist in HardEDI. The
                    // name is the bare number, while the log pads it to three digits. When all
                    // 1000 names are taken, the break below ends the whole mail loop, and the
                    // remaining mails are not handled.
                    for (int int_No = 0; int_No < 1000; int_No++)
                    {
                        if (!File.Exists(str_HardEDI + int_No.ToString()))
                        {
                            // The size is formatted with "#,###", so 12345 is shown as "12,345",
                            // and 0 is shown as an empty string.
                            log(class_Developer_LorviDor.GetFLDM(string.Format("Save[{0}] : {1}\t{2}byte.", int_No.ToString("000"), row["subject"], ((long)row["size"]).ToString("#,###"))));
                            str_SavePath = str_HardEDI + int_No.ToString();
                            break;
                        }
                    }
                    if (string.IsNullOrEmpty(str_SavePath))
                        break;

                    log(class_Developer_LorviDor.GetFLDM("メールの保存(物理)開始"));
                    using (StreamWriter sw = new StreamWriter(str_SavePath, false, Encoding.UTF8))
                    {
                        sw.Write(row["full_text"]);
                    }

                    // Each TrimEnd removes every trailing copy of one character. "abc\r\n\r\n"
                    // keeps its \n on the first pass, becomes "abc\r\n\r" on the second pass and
                    // "abc\r\n" on the third.
                    string str_Content = row.content.TrimEnd('\r').TrimEnd('\n').TrimEnd('\r');
                    // The duplicate count is printed only. It does not change how the mail is
                    // processed.
                    Console.WriteLine("★重複確認:{0}", sql.dttb_SQL_SelectWhere("t_mail_breakdown", "content", str_Content, SqlDbType.NVarChar).Rows.Count);

                    log(class_Developer_LorviDor.GetFLDM("メールの保存(DB)開始"));
                    long lng_MailId = -1;
                    if (lng_OverviewId == -1)
                        log(class_Developer_LorviDor.GetFLDM("メールの保存(DB) Skip."));
                    else
                    {
                        sql.Insert_Update_ReSet();
                        sql.Insert_Update("mail_overview_id", lng_OverviewId, SqlDbType.BigInt);
                        sql.Insert_Update("send_recv_type", false, SqlDbType.Bit);
                        sql.Insert_Update("ci_net", false, SqlDbType.Bit);
                        sql.Insert_Update("mail_index", row.mail_index, SqlDbType.BigInt);
                        sql.Insert_Update("full_text", row.full_text.TrimEnd('\r').TrimEnd('\n').TrimEnd('\r'), SqlDbType.NText);
                        sql.Insert_Update("size", row.size, SqlDbType.BigInt);
                        sql.Insert_Update("header", row.header, SqlDbType.NText);
                        sql.Insert_Update("from", row.from, SqlDbType.NVarChar);
                        sql.Insert_Update("to", row.to, SqlDbType.NVarChar);
                        // SQL Server datetime cannot hold years before 1753, so earlier dates are
                        // left out rather than inserted.
                        if (row["date"] != DBNull.Value && row.date.Year >= 1753)
                            sql.Insert_Update("date", row.date, SqlDbType.DateTime);
                        sql.Insert_Update("subject", row.subject, SqlDbType.NVarChar);
                        sql.Insert_Update("mime", row.mime, SqlDbType.NVarChar);
                        sql.Insert_Update("content", str_Content, SqlDbType.NText);
                        // The new mail_id is read from the returned row. If the insert fails,
                        // lng_MailId stays -1 and is still passed to cinetFunc.
                        if (sql.Insert_Update_from("t_mail_breakdown", null, true))
                            lng_MailId = (long)sql.cls_dttb_Result.Rows[0]["mail_id"];
                        else
                            log(class_Developer_LorviDor.GetFLDM("t_mail_breakdown update 失敗\r\n" + sql.p_str_Error));
                    }

                    log(class_Developer_LorviDor.GetFLDM("メールの諸処理開始"));
                    // Temp_RecvMail\1 is the single handoff file that cinetFunc reads. It is
                    // deleted first because File.Copy without overwrite throws when the target
                    // exists.
                    string str_RecvMail = class_Path_And_Name.Dir.Temp_RecvMail + "1";
                    if (File.Exists(str_RecvMail)) File.Delete(str_RecvMail);
                    File.Copy(str_SavePath, str_RecvMail);

                    bool bol_CiNet = cinetFunc(lng_MailId);
                    if (bol_CiNet) int_CiNetCount++;

                    log(class_Developer_LorviDor.GetFLDM("メールの更新(DB/ci_net)開始"));
                    if (lng_OverviewId == -1)
                        log(class_Developer_LorviDor.GetFLDM("メールの更新(DB/ci_net) Skip."));
                    else
                    {
                        sql.Insert_Update_ReSet();
                        sql.Insert_Update("ci_net", bol_CiNet, SqlDbType.Bit);
                        // Records whether cinetFunc accepted the mail. When lng_MailId is -1, the
                        // condition becomes "mail_id = -1".
                        sql.Insert_Update_from("t_mail_breakdown", "mail_id = " + lng_MailId.ToStr(), true);
                    }
                }
                mail.dttb_Mail.Dispose();

                log(class_Developer_LorviDor.GetFLDM("メール処理概要 終了処理開始"));
                if (lng_OverviewId == -1)
                    log(class_Developer_LorviDor.GetFLDM("メール処理概要 終了処理 Skip."));
                else
                {
                    // Closes the overview row with the end time and the counts. int_RetryCount is
                    // never changed in this method, so it is stored as 0.
                    sql.Insert_Update_ReSet();
                    sql.Insert_Update("end_date", DateTime.Now, SqlDbType.DateTime);
                    sql.Insert_Update("ci_net_count", int_CiNetCount, SqlDbType.Int);
                    sql.Insert_Update("ci_net_retry_count", int_RetryCount, SqlDbType.Int);
                    sql.Insert_Update_from("t_mail_overview", "mail_overview_id = " + lng_OverviewId.ToString(), true);
                }
            }
            catch (Exception ex)
            {
                log(class_Developer_LorviDor.GetFLDM("Exception! 「" + ex.Message + "」"));
            }

            class_Share.DeleteTemporary();
            return int_CiNetCount;
        }

        /// <summary>
        /// Processes the mail waiting in Temp_RecvMail\1. It returns true when the mail went
        /// through every stage, or when its code is 9001 after the attachment step. It returns
        /// false on a failed check, a failed stage or any exception. mail_id links the inserted
        /// rows to t_mail_breakdown and defaults to -1.
        /// </summary>
        public static bool cinetFunc(long mail_id = -1)
        {
            string str_HardEDI = class_Path_And_Name.Dir.CreateHardEDI();
            Action<string> log = message => LOG(str_HardEDI + "WRAPPER.log", message);

            if (str_HardEDI == null)
            {
                log("前提フォルダ作成失敗");
                return false;
            }

            // Shows a null stage result, which means success, as "true" in the log.
            Func<string, string> fn_Result = s => s ?? "true";
            // Moves every file from CONTLOG into HardEDI under the name "CONTLOG_(" + a shortened
            // file name + ").log". File.Move throws if that target already exists.
            Action MoveContLog = () =>
            {
                log(class_Developer_LorviDor.GetFLDM("CONTLOGの移動"));
                foreach (string str in Directory.GetFiles(class_Path_And_Name.Dir.CONTLOG, "*.*", SearchOption.AllDirectories))
                {
                    File.Move(str, str_HardEDI + "CONTLOG_(" + Path.GetFileName(str).Delete("CLBaltimoreLIB.log.") + ").log");
                }
            };

            try
            {
                class_SQL sql = new class_SQL(class_Share.p_str_Local_JalleLio_ConnectionString, 30);

                // The start separator goes straight to the file, not through the console.
                using (StreamWriter sw = new StreamWriter(str_HardEDI + "WRAPPER.log", true, Encoding.UTF8))
                {
                    sw.WriteLine("---Start------{0}-------", DateTime.Now.ToString("yyyy/M/d(ddd) HH:mm:ss.fffffff"));
                }
                log(class_Developer_LorviDor.GetFLDM("前提ディレクトリ:" + str_HardEDI));

                log(class_Developer_LorviDor.GetFLDM("(前提OK)準備"));
                // Removes stage outputs left in Temp by an earlier mail and empties CONTLOG, so
                // the files moved later come only from this run.
                foreach (string str in new string[] { EdiFile._3rdMailFile_MultiPert, EdiFile._4thMailFile_Ack, EdiFile._4thMailFile_Loc, EdiFile.CIISTAT, EdiFile._6thMailFile_Ack })
                {
                    if (File.Exists(class_Path_And_Name.Dir.Temp + str)) File.Delete(class_Path_And_Name.Dir.Temp + str);
                }
                foreach (string str in Directory.GetFiles(class_Path_And_Name.Dir.CONTLOG, "*.*", SearchOption.AllDirectories))
                    File.Delete(str);

                log(class_Developer_LorviDor.GetFLDM("メールデータコピー(1)"));
                string str_RecvMail = class_Path_And_Name.Dir.Temp_RecvMail + "1";
                File.Copy(str_RecvMail, str_HardEDI + EdiFile._1stMailFile);

                RSMailInit();

                log(class_Developer_LorviDor.GetFLDM("差出人と件名取得"));
                string str_From = string.Empty;
                string str_Subject = string.Empty;
                // The returned mail id is ignored. The next stage always decrypts mail number 1.
                GetAddressAndSubject_From1stMail(ref str_From, ref str_Subject);
                log(class_Developer_LorviDor.GetFLDM("差出人:" + str_From));
                log(class_Developer_LorviDor.GetFLDM("件　名:" + str_Subject));
                // A matched code is always 8 characters long ("CINT" plus four digits), so this
                // check in practice rejects subjects with no code.
                if (string.IsNullOrWhiteSpace(str_Subject) || str_Subject.Length != 8)
                {
                    log(class_Developer_LorviDor.GetFLDM("差出人と件名の要件を満たしていません。"));
                    return false;
                }
                // Keeps only the four digits, so "CINT0123" becomes "0123". The digits select the
                // t_cint table, the lv_t_cint view and the .smc name.
                str_Subject = class_Standard_LorviDorFunction_Aggregate.Right(str_Subject, 4);

                log(class_Developer_LorviDor.GetFLDM("中間ファイル生成"));
                // The decrypt result is only logged. A failure shows up in the next stage, which
                // needs the _2nd file.
                string str_2nd = Create2ndMailFile_From1stMail(1, str_HardEDI + EdiFile._2ndMailFile);
                log(class_Developer_LorviDor.GetFLDM("_2nd:" + fn_Result(str_2nd)));

                log(class_Developer_LorviDor.GetFLDM("中間分離ファイル生成"));
                string str_3rd = Create3rdMailFiles_From2ndMail(str_HardEDI + EdiFile._2ndMailFile, str_HardEDI);
                log(class_Developer_LorviDor.GetFLDM("_3rd:" + fn_Result(str_3rd)));
                if (str_3rd != null)
                {
                    MoveContLog();
                    return false;
                }

                // The E-trade call works on bare file names in the Temp folder, as the later moves
                // of its outputs out of Temp show, so the multipart file is copied there.
                File.Copy(str_HardEDI + EdiFile._3rdMailFile_MultiPert, class_Path_And_Name.Dir.Temp + EdiFile._3rdMailFile_MultiPert);

                if (File.Exists(str_HardEDI + EdiFile._3rdMailFile_Attach))
                {
                    log(class_Developer_LorviDor.GetFLDM("添付:有"));
                    // 添付を実行するのは、署名者の証明書の会社コードが他社Mの他社証明書標準企業CDにある時だけ
                    string str_CertCompanyCode = new class_CINET_Cert(str_HardEDI + EdiFile._3rdMailFile_Signature).str_company_code;
                    // An empty code, or a code that is not in 他社M.他社証明書標準企業CD, ends processing
                    // before anything is run.
                    if (string.IsNullOrEmpty(str_CertCompanyCode) || sql.dttb_SQL_SelectWhere("他社M", "他社証明書標準企業CD", str_CertCompanyCode, SqlDbType.NVarChar).Rows.Count == 0)
                    {
                        log(class_Developer_LorviDor.GetFLDM("署名者の会社コードが他社Mにありません:" + str_CertCompanyCode));
                        return false;
                    }
                    string str_AttachDir = str_HardEDI + "Attach\\";
                    // A folder that cannot be created also ends processing with false.
                    if (!class_Standard_LorviDorFunction_Aggregate.bol_CreateDirectory(str_AttachDir, true))
                        return false;

                    File.Move(str_HardEDI + EdiFile._3rdMailFile_Attach, str_AttachDir + EdiFile._3rdMailFile_Attach);

                    // The current directory is switched to the Attach folder so that files the
                    // program writes land there. It is restored to the install path only after the
                    // process exits without an exception.
                    class_Standard_LorviDorFunction_Aggregate.p_CurrentDirectory = str_AttachDir;
                    ProcessStartInfo psi = new ProcessStartInfo(str_AttachDir + EdiFile._3rdMailFile_Attach);
                    psi.WindowStyle = ProcessWindowStyle.Hidden;
                    // The program runs with a hidden window, and the method waits for it to finish
                    // before listing the folder.
                    Process process = Process.Start(psi);
                    process.WaitForExit();
                    class_Standard_LorviDorFunction_Aggregate.p_CurrentDirectory = class_Path_And_Name.GetRegistory.JalleLio.InstallPath;

                    // Logs every file the program left in the Attach folder, other than the
                    // program itself.
                    foreach (string str in Directory.EnumerateFiles(str_AttachDir, "*.*", SearchOption.TopDirectoryOnly))
                    {
                        string str_FileName = Path.GetFileName(str);
                        if (str_FileName != EdiFile._3rdMailFile_Attach)
                            log(class_Developer_LorviDor.GetFLDM("添付ファイル:" + str_FileName));
                    }
                }
                else
                    log(class_Developer_LorviDor.GetFLDM("添付:無"));

                // Mail with code 9001 stops here with true, before the E-trade conversion and
                // before any database rows are written.
                if (str_Subject == "9001")
                    return true;

                log(class_Developer_LorviDor.GetFLDM("中間分離デコードファイル生成"));
                // The same two code strings are passed to both E-trade calls.
                string str_LogFile = Create4thMailFiles_From3rdMailFile_MultiPert(str_Subject, "222205000004", "222205000001");
                // Collects the call's log, its status file and its Loc and Ack outputs from Temp
                // into HardEDI, and removes the multipart copy from Temp.
                File.Copy(class_Path_And_Name.Dir.Temp_Logfile + str_LogFile, str_HardEDI + str_LogFile);
                File.Delete(class_Path_And_Name.Dir.Temp + EdiFile._3rdMailFile_MultiPert);
                File.Move(class_Path_And_Name.Dir.Temp + EdiFile.CIISTAT, str_HardEDI + "CIISTAT.STA(" + str_Subject + ").log");
                File.Move(class_Path_And_Name.Dir.Temp + EdiFile._4thMailFile_Loc, str_HardEDI + EdiFile._4thMailFile_Loc);
                File.Move(class_Path_And_Name.Dir.Temp + EdiFile._4thMailFile_Ack, str_HardEDI + EdiFile._4thMailFile_Ack);
                MoveContLog();

                log(class_Developer_LorviDor.GetFLDM("\\Temp\\Recv\\Tempの削除"));
                string str_TempDir = class_Path_And_Name.Dir.Temp_RecvMail + "Temp";
                // Directory.Delete without recursion throws if the folder is not empty. The outer
                // catch then returns false.
                if (Directory.Exists(str_TempDir)) Directory.Delete(str_TempDir);

                log(class_Developer_LorviDor.GetFLDM("INF DAT 作成"));
                string[] strA_Lines = class_Standard_LorviDorFunction_Aggregate.strA_GetLineByFile(str_HardEDI + EdiFile._4thMailFile_Loc, 932);
                // The value count is the number of tabs plus one, so "a\tb\tc" counts as 3.
                log(class_Developer_LorviDor.GetFLDM("INF(鑑)値数:" + (class_Standard_LorviDorFunction_Aggregate.int_CountCharcter(strA_Lines[0], new char[] { '\t' }) + 1).ToString()));

                // The schema of lv_t_cint + code. Its columns from index 2 onward line up with the
                // header values, so value j is labelled with column j+2.
                DataTable dttb_Schema = sql.dttb_GetSchema("lv_t_cint" + str_Subject);
                for (int i = 0; i < strA_Lines.Length; i++)
                {
                    if (i == 0)
                    {
                        // All four _5th files are opened for append, so text from earlier runs
                        // into the same folder stays in front of the new text.
                        using (StreamWriter sw = new StreamWriter(str_HardEDI + EdiFile._5th_Loc_TSV_0, true, Encoding.GetEncoding(932)))
                        {
                            sw.WriteLine(strA_Lines[i]);
                        }
                        using (StreamWriter sw = new StreamWriter(str_HardEDI + EdiFile._5th_Loc_NSV_0_INF, true, Encoding.UTF8))
                        {
                            if (dttb_Schema == null)
                                sw.Write(strA_Lines[i].Replace("\t", "\r\n") + "\r\n[EOF]");
                            else
                            {
                                string[] strA_Values = strA_Lines[i].Split('\t');
                                for (int j = 0; j < strA_Values.Length; j++)
                                    sw.WriteLine(dttb_Schema.Columns[j + 2].ColumnName.Replace("_", "\t") + "\t" + strA_Values[j]);
                                sw.Write("[EOF]");
                            }
                        }
                    }
                    else if (!string.IsNullOrWhiteSpace(strA_Lines[i]))
                    {
                        using (StreamWriter sw = new StreamWriter(str_HardEDI + EdiFile._5th_Loc_TSV_1, true, Encoding.GetEncoding(932)))
                        {
                            sw.WriteLine(strA_Lines[i]);
                        }
                        using (StreamWriter sw = new StreamWriter(str_HardEDI + EdiFile._5th_Loc_NSV_1_DAT, true, Encoding.UTF8))
                        {
                            sw.WriteLine("----[{0}]---------------------------------------------------------", i);
                            sw.Write(strA_Lines[i].Replace("\t", "\r\n") + "\r\n[EOF]");
                        }
                    }
                }
                log(class_Developer_LorviDor.GetFLDM("DAT(明細)行数:" + (strA_Lines.Length - 1).ToStr()));

                log(class_Developer_LorviDor.GetFLDM("DB登録"));
                // The header row is inserted positionally: mail_id, then GETDATE(), then each
                // header value in file order. The t_cint table's columns must follow that same
                // order.
                sql.p_str_SQL = "insert into t_cint" + str_Subject;
                sql.p_str_SQL = " values (";
                sql.str_SQL("{0}, ", mail_id);
                sql.str_SQL("GETDATE()");
                string[] strA_Header = strA_Lines[0].Split('\t');
                foreach (string str in strA_Header)
                    sql.str_SQL(", '{0}'", str.Replace("'", "''"));
                sql.p_str_SQL = ");";
                bool bol_Insert = sql.bol_SQL(null);
                log(class_Developer_LorviDor.GetFLDM("Insert:" + bol_Insert.ToStr()));

                if (bol_Insert)
                {
                    log(class_Developer_LorviDor.GetFLDM("t_ci_net_mail_info開始"));
                    DataTable dttb_Table = sql.dttb_GetSchema("t_cint" + str_Subject);

                    log(class_Developer_LorviDor.GetFLDM("t_ci_net_mail_info中間1"));
                    Dictionary<string, string> dic_Values = new Dictionary<string, string>();
                    // Builds a map from the part of each column name that starts at its first 'x'
                    // to the header value at the same position. For example, a column "a_x1006"
                    // maps the key "x1006" to strA_Header[i].
                    for (int i = 0; i < dttb_Table.Columns.Count - 2; i++)
                    {
                        try
                        {
                            string str_ColumnName = dttb_Table.Columns[i + 2].ColumnName;
                            // A column name without 'x' makes Substring(-1) throw, a repeated key
                            // makes Add throw, and a short header line makes the index throw. All
                            // three are swallowed, and that column is skipped.
                            dic_Values.Add(str_ColumnName.Substring(str_ColumnName.IndexOf("x")), strA_Header[i]);
                        }
                        catch
                        {
                        }
                    }

                    log(class_Developer_LorviDor.GetFLDM("t_ci_net_mail_info中間2"));
                    sql.Insert_Update_ReSet();
                    // mail_id is sent as NVarChar here, although it is a long elsewhere.
                    sql.Insert_Update("mail_id", mail_id, SqlDbType.NVarChar);
                    // Only these tag keys are copied into t_ci_net_mail_info. The values are taken
                    // as they appear in the table's column names.
                    string[] strA_Tags = { "1", "2", "3", "4", "5", "9", "1006", "1007", "1300", "1008", "1013", "1024", "1045", "1052", "1053", "1088", "1089", "1090", "1096", "1097", "1092", "1385", "1093", "1094", "1098", "1099" };
                    foreach (string Tag in strA_Tags)
                    {
                        try
                        {
                            // When a tag is missing from the map, indexing [0] on the empty array
                            // throws. The exception is swallowed, and that column is left out.
                            string str_Value = dic_Values.Where(w => w.Key == "x" + Tag).Select(s => s.Value).ToArray()[0];
                            sql.Insert_Update("x" + Tag, str_Value, SqlDbType.NVarChar);
                        }
                        catch
                        {
                        }
                    }
                    sql.Insert_Update_from("t_ci_net_mail_info", null, true);
                }

                // Reads the id from cls_dttb_Result, which is expected to hold the row just
                // inserted into t_ci_net_mail_info.
                long lng_InfoId = (long)sql.cls_dttb_Result.Rows[0]["ci_net_mail_info_id"];

                log(class_Developer_LorviDor.GetFLDM("添付ファイルのDB保存開始"));
                // Every file in the Attach folder except the program itself is stored as binary
                // data under the info id.
                if (Directory.Exists(str_HardEDI + "Attach"))
                {
                    foreach (string str in Directory.EnumerateFiles(str_HardEDI + "Attach", "*.*", SearchOption.AllDirectories))
                    {
                        string str_FileName = Path.GetFileName(str);
                        if (str_FileName != EdiFile._3rdMailFile_Attach)
                        {
                            sql.Insert_Update_ReSet();
                            sql.Insert_Update("ci_net_mail_info_id", lng_InfoId, SqlDbType.BigInt);
                            sql.Insert_Update("file_name", str_FileName, SqlDbType.NVarChar);
                            sql.Insert_Update("file_data", class_Standard_LorviDorFunction_Aggregate.byteA_Load_From_BinaryFile(str), SqlDbType.Image);
                            sql.Insert_Update_from("t_ci_net_mail_attach", null, true);
                        }
                    }
                }
                else
                    log(class_Developer_LorviDor.GetFLDM("添付ファイルのDB保存 Skip."));

                log(class_Developer_LorviDor.GetFLDM("クリア署名のDB保存開始"));
                sql.Insert_Update_ReSet();
                sql.Insert_Update("ci_net_mail_info_id", lng_InfoId, SqlDbType.BigInt);
                // The whole decrypted _2nd file is read as UTF-8 and stored as the clear
                // signature.
                using (StreamReader sr = new StreamReader(str_HardEDI + EdiFile._2ndMailFile, Encoding.UTF8))
                {
                    sql.Insert_Update("clear_signature_data", sr.ReadToEnd(), SqlDbType.NText);
                }
                sql.Insert_Update_from("t_ci_net_clear_signature", null, true);

                log(class_Developer_LorviDor.GetFLDM("送信用受信確認メッセージ作成"));
                // The _4th Ack file goes back into Temp as the input to the acknowledgement call.
                // Afterwards the Temp copy is removed, and the _6th output and the status file are
                // moved into HardEDI.
                File.Copy(str_HardEDI + EdiFile._4thMailFile_Ack, class_Path_And_Name.Dir.Temp + EdiFile._4thMailFile_Ack);
                str_LogFile = Create3rdMailFiles_From4thMailFile_Ack("222205000004", "222205000001");
                File.Copy(class_Path_And_Name.Dir.Temp_Logfile + str_LogFile, str_HardEDI + str_LogFile);
                File.Delete(class_Path_And_Name.Dir.Temp + EdiFile._4thMailFile_Ack);
                File.Move(class_Path_And_Name.Dir.Temp + EdiFile._6thMailFile_Ack, str_HardEDI + EdiFile._6thMailFile_Ack);
                File.Move(class_Path_And_Name.Dir.Temp + EdiFile.CIISTAT, str_HardEDI + "CIISTAT.STA(9001).log");

                return true;
            }
            catch (Exception ex)
            {
                // Any exception from any stage ends here. Files already moved and rows already
                // inserted stay in place.
                log(class_Developer_LorviDor.GetFLDM("Exception! 「" + ex.Message + "」"));
                return false;
            }
        }

        #endregion

        #region 警告回避法(1)
        /// <summary>
        ///   struct構造体を Marshal.StructureToPtrする場合はこれで組む事！
        ///   DLLに渡すものは過去の遺物を引きずっては行けない。引きずっていると、アクセス違反を引き起こす確率が0.0001%ほどある。
        /// </summary>
        class UseCppStruct<T> : IDisposable
           where T : new()
        {

            /// <summary>
            /// Points to an HGlobal block sized for T. Native calls get this pointer, or its
            /// address, and GetResult reads from it.
            /// </summary>
            public IntPtr ptr = default(IntPtr);
            private T sT = new T();

            public UseCppStruct()
            {
                // The block is filled with a default T straight away, so the native side starts
                // from zero values and null string pointers rather than leftover memory.
                ptr = Marshal.AllocHGlobal(Marshal.SizeOf(sT));
                // fDeleteOld is false because the block is new and holds no earlier structure.
                Marshal.StructureToPtr(sT, ptr, false);
            }

            /// <summary>
            /// Copies the current contents of the block into a new managed T. For RSMAILERRINF this
            /// is the error information the library wrote.
            /// </summary>
            public T GetResult()
            {
                return (T)Marshal.PtrToStructure(ptr, typeof(T));
            }


            /// <summary>
            /// Prevents FreeHGlobal from running twice when Dispose is called again.
            /// </summary>
            private bool disposedValue = false; // 重複する呼び出しを検出するには

            // このコードは、破棄可能なパターンを正しく実装できるように追加されました。
            protected virtual void Dispose(bool disposing)
            {
                if (!disposedValue)
                {
                    // The block is freed only on the disposing path. There is no finalizer, so an
                    // instance that is never disposed keeps its block.
                    if (disposing)
                    {
                        Marshal.FreeHGlobal(ptr);
                    }



                    disposedValue = true;
                }
            }

            /// <summary>
            /// Implemented explicitly, so it is reached through using blocks or a cast to
            /// IDisposable.
            /// </summary>
            void IDisposable.Dispose()
            {
                // このコードを変更しないでください。クリーンアップ コードを上の Dispose(bool disposing) に記述します。
                Dispose(true);
            }
        }
        #endregion

        #region 汎用(2つの業務で使いまわし)

        //省略できない
        private delegate int dl_NotVoid();

        //クラスでUsing委任処理しないといけない理由↓
        /*

        外部ライブラリ(DLL)を扱う場合、予期せぬ原因でアクセス違反が起こることが稀にあり、CLRで補足出来ないケースがある。
        今回、起こったConstFunc_1ではif (ptr != IntPtr.Zero)で処理していたが、たまに必死になってエラーコードを返していたとしても
        意味のわからない原因(DLLとCLRの局所の問題)でアクセス違反になることが発生。
        そういったイレギュラーを窺う事が出来るのがusingであるのと、

        アクセス違反がReturnBefore・メモリリーク・AfterIF(near-but off-by-one error)連発・ReturnAfter全てのケースにあることと、
        「メモリ領域の初期化処理は它のメモリが普通に読めるかどうかわからない事が原因」になることが殆どのため、
            ・使用しなかったメモリ領域を初期化して解放する。
            ・AfterIF(near-but off-by-one error)連発に関してはErrorInfの解放前での簡易的な解体により一定のアクセス違反を回避できたことから
          ErrorInfメモリ領域の初期化処理は直接関係なかったと言えるが、初期化することで他を解放した場合におこる意味のない挙動を未然に防げる。

             */

        class error_Include : UseCppStruct<RSMAILERRINF>
        {
            /// <summary>
            /// This attribute lets the catch blocks below receive corrupted-state exceptions such
            /// as AccessViolationException, which .NET Framework 4 and later otherwise do not
            /// deliver to managed catch blocks.
            /// </summary>
            [HandleProcessCorruptedStateExceptions]
            public string RSMAIL_Execute(dl_NotVoid ac_DLL, bool bol_AutoInit = true)
            {
                // With auto-init on, the static RSMailInit runs first. It builds its own
                // error_Include with auto-init off, so the nesting stops after one level, and an
                // init error is returned in place of the requested call.
                if (bol_AutoInit)
                {
                    string str_err = RSMailInit();
                    if (str_err != null) return str_err;
                }

                string str_errFx = string.Empty;
                // default(e_Return) is Success. It is always overwritten, either by the call's
                // result or by a catch block.
                e_Return int_Re = default(e_Return);
                try
                {
                    // The raw int is cast without checking. A value such as 5 is not in the enum
                    // and reaches the default branch as " Return:5".
                    int_Re = (e_Return)ac_DLL.Invoke();
                }
                catch (AccessViolationException ex)
                {
                    class_Developer_LorviDor.Console_Write(ex, MethodBase.GetCurrentMethod());
                    int_Re = e_Return.CS_NormalError;
                    str_errFx = ex.Message;
                }

                catch (Exception ex)
                {
                    class_Developer_LorviDor.Console_Write(ex, MethodBase.GetCurrentMethod());
                    int_Re = e_Return.CS_NormalError;
                    str_errFx = ex.Message;
                }




                class_Standard_Instance.StringBuilder_MR sb = new class_Standard_Instance.StringBuilder_MR();
                Func<e_Return, string> fn_e_Return = _e_Return => { return string.Format(" Return:{0}", _e_Return.ToString()); };
                // Success returns null and NoMail returns "1". A managed exception returns its
                // message. RSMAIL_Error returns four lines built from the error block. Any other
                // code returns " Return:" followed by its name or number.
                switch (int_Re)
                {
                    case e_Return.None:
                        return fn_e_Return(int_Re);
                    case e_Return.Success:
                        return null;
                    case e_Return.CS_NormalError:
                        return str_errFx;
                    case e_Return.RSMAIL_Error:
                        // The library fills the block behind ptr only on this path. The other
                        // cases never read it.
                        RSMAILERRINF rsmailerrinfErrInf = GetResult();
                        sb.AppendLine(fn_e_Return(int_Re));
                        sb.AppendLine(" ErrCode:{0}", rsmailerrinfErrInf.dwErrCode);
                        sb.AppendLine(" ErrMsg:{0}", rsmailerrinfErrInf.lpErrMsg);
                        sb.Append(" WinErr:{0}", rsmailerrinfErrInf.dwWinErr);
                        return sb.ToString();
                    case e_Return.NoMail:
                        return "1";
                    default:
                        return fn_e_Return(int_Re);
                }
            }
        }

        #endregion
    }
}

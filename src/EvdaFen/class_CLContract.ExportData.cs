/*
 * Runs an export for one target file through a COM component created by CLSID, inside a newly
 * created temporary folder. Each returned text is logged to WRAPPER.log, appended to a same-named
 * .txt file and passed to DosFLDM. Exceptions are reported only on the console.
 */
using ValdaLor;
using System;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Text;
using static GalveVia.class_Developer_LorviDor;

namespace EvdaFen
{
    public static partial class class_CLContract
    {
        /// <summary>
        /// Lets the catch also receive corrupted-state exceptions, such as access violations from
        /// native code, on runtimes that honor this attribute.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public static void ExportData(string Target)
        {
            try
            {
                string tempDir = class_Path_And_Name.Dir.CreateHardEDI();
                Action<string> LOG = (message) => class_CLContract.LOG(tempDir + "WRAPPER.log", message);
                // When the folder is null, the log path becomes a relative WRAPPER.log, because
                // concatenating null yields an empty string.
                if (tempDir == null)
                {
                    LOG("前提フォルダ作成失敗");
                    return;
                }
                CLCONTRACTLib.CryptCtrl cryptCtrl = (CLCONTRACTLib.CryptCtrl)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("B334A80E-E2CC-11D5-9B41-00004C97C718")));
                cryptCtrl.Init(
                    class_Path_And_Name.GetRegistory.JalleLio.InstallPath,
                    tempDir,
                    class_Path_And_Name.Dir.Etrade);
                dynamic info = cryptCtrl.GetCIDataFromClearFile(Target);
                dynamic result = cryptCtrl.ExportData(Target, "2017-02-02", "2017-02-03", "hoge1@sample.example", "hoge2@sample.example");
                Action<string, string> outfile = (s1, s2) =>
                {
                    LOG(" *** " + s1 + " ***\r\n" + s2);
                    // Append mode means repeated runs add to the same files.
                    using (var sw = new StreamWriter(Path.Combine(tempDir, s1 + ".txt"), true, Encoding.UTF8))
                    {
                        sw.Write(s2);
                    }
                    DosFLDM(s1 + ":" + s2);
                };
                outfile("ExportData", result);
                // Terminate is called on the data object only after the export has run.
                outfile("Terminate", info.Terminate());
            }
            catch (Exception e)
            {
                Console.WriteLine($"Exception! ({e.HResult})");
                Console.WriteLine(e.Message);
                Console.WriteLine(e.StackTrace);
            }
        }
    }
}

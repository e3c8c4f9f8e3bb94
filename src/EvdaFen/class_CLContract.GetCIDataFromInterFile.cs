/*
 * Reads a target interchange file through a CLCONTRACTLib CryptCtrl object and dumps each field of
 * the result. It creates a working folder, initialises the control with it, fetches the data, then
 * writes each field to its own text file in that folder, logs it and passes it to a trace call.
 * Any exception is written to the console only, so the caller gets no failure signal.
 */
using System;

namespace EvdaFen
{
    public static partial class class_CLContract
    {
        /// <summary>
        /// Lets the catch below also receive corrupted-state exceptions that the native library may
        /// raise.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        /// <summary>
        /// ＥＴＲ＿CLEARデータ情報取得
        /// </summary>
        public static void GetCIDataFromInterFile(string Target)
        {
            try
            {
                string tempDir = ValdaLor.class_Path_And_Name.Dir.CreateHardEDI();
                // If tempDir is null, concatenation yields just "WRAPPER.log", so the failure
                // below is logged relative to the current directory.
                Action<string> LOG = (message) => {
                    class_CLContract.LOG(tempDir + "WRAPPER.log", message);
                };
                if (tempDir == null)
                {
                    LOG("前提フォルダ作成失敗");
                    return;
                }

                CLCONTRACTLib.CryptCtrl cryptCtrl = new CLCONTRACTLib.CryptCtrl();

                // Init must run before GetCIDataFromInterFile, which uses the folders passed here.
                cryptCtrl.Init(
                    ValdaLor.class_Path_And_Name.GetRegistory.JalleLio.InstallPath,
                    tempDir,
                    ValdaLor.class_Path_And_Name.Dir.Etrade
                    );

                // The result is dynamic, so a missing member fails only at runtime and lands in
                // the catch.
                dynamic retCI = cryptCtrl.GetCIDataFromInterFile(Target);

                //情報APIに連携

                Action<string, string> outfile = (s1, s2) =>
                {
                    LOG(" *** " + s1 + " ***" + "\r\n" + s2);
                    // Append mode: repeated runs accumulate in the same file, e.g. get_bpid.txt.
                    using (System.IO.StreamWriter sw = new System.IO.StreamWriter(
                            System.IO.Path.Combine(tempDir, s1 + ".txt")
                            , true, System.Text.Encoding.UTF8))

                    {                        
                        sw.Write(s2);
                    }

                    GalveVia.class_Developer_LorviDor.DosFLDM(s1 + ":" + s2);
                };

                outfile("get_info", retCI.get_info());

                outfile("get_data", retCI.get_data());

                outfile("get_header", retCI.get_header());

                outfile("get_recvdate", retCI.get_recvdate());

                outfile("get_savedate", retCI.get_savedate());

                outfile("get_outputdate", retCI.get_outputdate());

                outfile("get_fromaddress", retCI.get_fromaddress());

                outfile("get_toaddress", retCI.get_toaddress());

                outfile("get_createdate", retCI.get_createdate());

                outfile("get_bpid", retCI.get_bpid());

                outfile("get_sender", retCI.get_sender());

                outfile("get_receiver", retCI.get_receiver());

                outfile("get_tecfolder", retCI.get_tecfolder());

                outfile("get_clearfile", retCI.get_clearfile());

                // Terminate runs after every getter, and its return value is recorded like the
                // fields.
                outfile("Terminate", retCI.Terminate());
            }
            catch (Exception e) //.NET例外キャッチ
            {
                Console.WriteLine("Exception! ({0})", e.HResult);
                Console.WriteLine(e.Message);
                Console.WriteLine(e.StackTrace);
            }

        }
    }
}

/*
 * Creates a COM CryptCtrl object, initializes it with an install path, a working folder and
 * another folder, and asks it to read the given export file. Each value the result exposes is
 * logged, appended to a text file named after its getter, and passed to a developer helper, ending
 * with Terminate. Exceptions are printed to the console instead of propagating.
 */
namespace EvdaFen
{
    using CLCONTRACTLib;
    using static ValdaLor.class_Path_And_Name;
    using GalveVia;
    using System;
    using System.IO;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using System.Text;

    public static partial class class_CLContract
    {
        /// <summary>
        /// Lets the catch below handle corrupted-state exceptions, such as access violations inside
        /// the COM component, on runtimes that honour this attribute.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public static void GetCIDataFromExpFile(string Target)
        {
            try
            {
                string tempDir = Dir.CreateHardEDI();
                // The lambda captures tempDir before the null check. When tempDir is null,
                // concatenation yields just WRAPPER.log, a relative path. No separator is inserted
                // between folder and file name.
                Action<string> LOG = message => class_CLContract.LOG(tempDir + @"WRAPPER.log", message);
                if (tempDir == null)
                {
                    LOG("前提フォルダ作成失敗");
                    return;
                }
                CryptCtrl ctrl = (CryptCtrl)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("B334A80E-E2CC-11D5-9B41-00004C97C718")));
                ctrl.Init(GetRegistory.JalleLio.InstallPath, tempDir, Dir.Etrade);
                // ci_info is dynamic, so each getter below is bound at run time. A missing member
                // or a result that cannot convert to string throws into the catch.
                dynamic ci_info = ctrl.GetCIDataFromExpFile(Target);

                Action<string, string> put = (name, this_value) =>
                {
                    LOG(" *** " + name + " ***" + "\r\n" + this_value);

                    // Append mode, so repeated runs add to existing files.
                    using (var sw = new System.IO.StreamWriter(Path.Combine(tempDir, name + ".txt"), true, Encoding.UTF8))
                    {
                        sw.Write(this_value);
                    }
                    class_Developer_LorviDor.DosFLDM(name + ":" + this_value);
                };
                {
                    put("get_info", ci_info.get_info());
                    put("get_data", ci_info.get_data());
                    put("get_header", ci_info.get_header());
                    put("get_recvdate", ci_info.get_recvdate());
                    put("get_savedate", ci_info.get_savedate());
                    put("get_outputdate", ci_info.get_outputdate());
                    put("get_fromaddress", ci_info.get_fromaddress());
                    put("get_toaddress", ci_info.get_toaddress());
                    put("get_createdate", ci_info.get_createdate());
                    put("get_bpid", ci_info.get_bpid());
                    put("get_sender", ci_info.get_sender());
                    put("get_receiver", ci_info.get_receiver());
                    put("get_tecfolder", ci_info.get_tecfolder());
                    put("get_clearfile", ci_info.get_clearfile());


                    // Terminate runs only after every getter has been read.
                    put("Terminate", ci_info.Terminate());
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception! ({0})", ex.HResult);
                Console.WriteLine(ex.Message);
                Console.WriteLine(ex.StackTrace);
            }
        }
    }
}

/*
 * Loads a COM component by class ID, initializes it with an install path, the working folder and a
 * second folder, and has it parse the given file. Each value read back from the parse result is
 * written to the wrapper log, appended to a text file named after the getter in the working
 * folder, and passed to a developer output call. The working folder is created first, and the
 * method returns early if that fails. Any exception ends in the catch, which only prints to the
 * console.
 */
using System;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Text;
using ValdaLor;
namespace EvdaFen
{
    public static partial class class_CLContract
    {
        /// <summary>
        /// 申込電文を解析
        /// </summary>
        /// <param name="Target"></param>
        [HandleProcessCorruptedStateExceptions]
        public static void GetCIDataFromClearFile(String Target)
        {
            // The attribute lets this catch also receive corrupted-state exceptions raised by the
            // COM call on .NET Framework.
            try
            {
                //■前提フォルダ作成(CLCONTRACTログのため)
                string dir = class_Path_And_Name.Dir.CreateHardEDI();
                // Built before the null check: with a null dir, the concatenation yields just
                // WRAPPER.log, so the failure message still gets logged.
                Action<string> LOG = s => class_CLContract.LOG(dir + "WRAPPER.log", s);
                if (dir == null)
                {
                    LOG("前提フォルダ作成失敗");
                    return;
                }

                CLCONTRACTLib.CryptCtrl cryptCtrl =
                     (CLCONTRACTLib.CryptCtrl)Activator.CreateInstance(
                         Type.GetTypeFromCLSID(new Guid("B334A80E-E2CC-11D5-9B41-00004C97C718")));
                cryptCtrl.Init(class_Path_And_Name.GetRegistory.JalleLio.InstallPath, dir, class_Path_And_Name.Dir.Etrade);
                // ci_info is dynamic, so each get_ call below binds at run time, and a missing member
                // throws into the catch.
                dynamic ci_info = cryptCtrl.GetCIDataFromClearFile(Target); //取得処理の呼出し

                //■(CLCONTRACT本体が取得できない、取得してくれない項目)入力
                //キャンセル電文が正常にパースされていない疑惑により、ログ採取

                Action<string, string> outfile = (s1, s2) =>
                {
                    LOG(" *** " + s1 + " ***\r\n" + s2);
                    // The file opens in append mode, so each getter's value is added to its own
                    // file and repeated runs accumulate.
                    using (var fw = new StreamWriter(Path.Combine(dir, s1 + ".txt"), true, Encoding.UTF8))
                        fw.Write(s2);
                    GalveVia.class_Developer_LorviDor.DosFLDM(s1 + ":" +s2);
                };

                //(1)CLCONTRACT本体が不正確
                outfile("get_info", ci_info.get_info());
                outfile("get_data", ci_info.get_data());
                outfile("get_header", ci_info.get_header());
                outfile("get_recvdate", ci_info.get_recvdate());
                outfile("get_savedate", ci_info.get_savedate());
                outfile("get_outputdate", ci_info.get_outputdate());
                outfile("get_fromaddress", ci_info.get_fromaddress());
                outfile("get_toaddress", ci_info.get_toaddress());
                outfile("get_createdate", ci_info.get_createdate());
                outfile("get_bpid", ci_info.get_bpid());
                outfile("get_sender", ci_info.get_sender());
                outfile("get_receiver", ci_info.get_receiver());
                outfile("get_tecfolder", ci_info.get_tecfolder());
                outfile("get_clearfile", ci_info.get_clearfile());

                // Terminate's result goes through outfile like the getters, so it must also
                // convert to string at run time.
                outfile("Terminate", ci_info.Terminate()); //取得処理の破棄
            }
            catch (Exception exception)
            {
                Console.WriteLine("Exception! ({0})", exception.HResult);
                Console.WriteLine(exception.Message);
                Console.WriteLine(exception.StackTrace);
            }
        }
    }
}

/*
 * Reads a fixed series of values from a late-bound wrapper object and records each one in
 * WRAPPER.log and in a text file named after its getter, both inside the HardEDI folder. Every
 * value goes through Savecip, which logs it, appends it to its own file and passes a name:value
 * string to DosFLDM. The getters run in a fixed order, and Terminate is called last.
 */
using System;
using System.Runtime.ExceptionServices;
using System.IO;
using System.Text;

using GalveVia;

namespace EvdaFen
{
    public static partial class class_CLContract
    {
        #region WRAPPER情報取得
        //------------------------------------------------------------------------------------
        // 引数　　：HardEDI; 出力先フォルダ
        //　　　　　CIData; WRAPPERオブジェクト
        // 戻　値　：なし
        // 処　理　：WRAPPERの各情報を取得し、ログとファイルに出力 
        //------------------------------------------------------------------------------------
        [HandleProcessCorruptedStateExceptions]
        public static void CIData_get(string HardEDI, dynamic CIData)
        {
            Action<string> LOGcip = (message) => LOG(Path.Combine(HardEDI, "WRAPPER.log"), message);
            Action<string, string> Savecip = (s1, s2) =>
                                             {
                                                 // Each log entry is a header line " *** name ***"
                                                 // followed by the value.
                                                 LOGcip(" *** " + s1 + " ***\r\n" + s2);
                                                 // The file is opened in append mode, so each call
                                                 // adds to any text already there instead of
                                                 // replacing it; for example, two runs leave two
                                                 // values in get_info.txt.
                                                 using (var sw = new StreamWriter(Path.Combine(HardEDI, s1 + ".txt"), true, Encoding.UTF8))
                                                 {
                                                     sw.Write(s2);
                                                 }

                                                 class_Developer_LorviDor.DosFLDM(s1 + ":" + s2);
                                             };

            // The getters share one TRY, so the first one that throws skips every getter after it;
            // Terminate has its own TRY below, so the wrapper is shut down either way.
            TRY(() =>
            {
                // CIData is dynamic, so each getter is bound at runtime, and its result is
                // converted to string only when it is passed to Savecip.
                Savecip("get_info", CIData.get_info());
                Savecip("get_data", CIData.get_data());
                Savecip("get_header", CIData.get_header());
                Savecip("get_recvdate", CIData.get_recvdate());
                Savecip("get_savedate", CIData.get_savedate());
                Savecip("get_outputdate", CIData.get_outputdate());
                Savecip("get_fromaddress", CIData.get_fromaddress());
                Savecip("get_toaddress", CIData.get_toaddress());
                Savecip("get_createdate", CIData.get_createdate());
                Savecip("get_bpid", CIData.get_bpid());
                Savecip("get_sender", CIData.get_sender());
                Savecip("get_receiver", CIData.get_receiver());
                Savecip("get_tecfolder", CIData.get_tecfolder());
                Savecip("get_clearfile", CIData.get_clearfile());
            });
            // The return value of Terminate is saved like the getters, in Terminate.txt.
            TRY(() => { Savecip("Terminate", CIData.Terminate()); });
        }
        #endregion
    }
}

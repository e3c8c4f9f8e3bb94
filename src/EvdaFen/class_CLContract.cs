/*
 * Feeds the full text of a contract file to a CryptCtrl object and reports which of its checks
 * accept that text. Every entry point creates its own CryptCtrl and calls Init with the install
 * path, the HardEDI directory and the Etrade directory before running any check. GENPON_Read sends
 * the three Check results to DosFLDM. GENPON_Test prints checks and extractions for a fixed set of
 * sample files. CheckData logs one check and catches even corrupted-state exceptions.
 */
using System;
using System.Runtime.ExceptionServices;

namespace EvdaFen
{
    public static partial class class_CLContract
    {

        #region 契約ファイルの復活に成功したかどうかログを記録 ※失敗ログは_CLContract側で記録
        /// <summary>
        /// 契約ファイルの復活に成功したかどうかログを記録 ※失敗ログは_CLContract側で記録
        /// </summary>
        /// <param name="path">記録先ファイルのパス</param>
        /// <param name="message">記録する内容</param>
        private static void LOG(string path, string message)
        {
            // A failed write is reported to the console and swallowed, so logging never stops the
            // caller.
            try
            {
                // Append mode adds the message to the end of an existing file or creates a new
                // one, and the using block closes the file after each line.
                using (System.IO.StreamWriter LOG = new System.IO.StreamWriter(path, true, System.Text.Encoding.UTF8))
                    LOG.WriteLine(message);
            }
            catch (Exception ex)
            {
                Console.WriteLine("ログの書き込みに失敗しました。:{0}", ex.Message);
            }
        }
        #endregion

        #region 契約ファイルを読み込む
        /// <summary>
        /// 契約ファイルを読み込む
        /// </summary>
        /// <param name="str_ExpPath">契約ファイルのパス</param>
        public static void GENPON_Read(string str_ExpPath)
        {
            #region 初期化
            string str_Exp = String.Empty;
            // The whole file is read into one UTF-8 string and closed before any check runs; a
            // missing or unreadable file throws here without being caught.
            using (System.IO.StreamReader All_Text = new System.IO.StreamReader(str_ExpPath, System.Text.Encoding.UTF8))
                str_Exp = All_Text.ReadToEnd();
            string str_EDI_Dir = ValdaLor.class_Path_And_Name.Dir.CreateHardEDI();//ELITEの[HardEDI]を取得
            CLCONTRACTLib.CryptCtrl _CryptCtrl = new CLCONTRACTLib.CryptCtrlClass();
            // Init receives the three directories and is called before the checks.
            _CryptCtrl.Init(ValdaLor.class_Path_And_Name.GetRegistory.JalleLio.InstallPath, str_EDI_Dir, ValdaLor.class_Path_And_Name.Dir.Etrade);
            // Each check has its own TRY, so an exception in one check does not stop the other two
            // from running.
            TRY(() => { GalveVia.class_Developer_LorviDor.DosFLDM("CheckData:" + _CryptCtrl.CheckData(str_Exp).ToString()); });
            TRY(() => { GalveVia.class_Developer_LorviDor.DosFLDM("CheckDataExpFile:" + _CryptCtrl.CheckDataExpFile(str_Exp).ToString()); });
            TRY(() => { GalveVia.class_Developer_LorviDor.DosFLDM("CheckDataInterFile:" + _CryptCtrl.CheckDataInterFile(str_Exp).ToString()); });
            #endregion
        }
        #endregion

        #region 復旧可能かどうかを判定するテストコード
        /// <summary>
        /// 復旧可能かどうかを判定するテストコード
        /// </summary>
        public static void GENPON_Test()
        {
            Console.Clear();
            // The timestamp has seven fractional-second digits and marks the start of the run.
            Console.WriteLine("---Start------{0}-------", DateTime.Now.ToString("yyyy/M/d(ddd) HH:mm:ss.fffffff"));

            string str_Exp = String.Empty;
            string str_EDI_Dir = ValdaLor.class_Path_And_Name.Dir.CreateHardEDI();//ELITEの[HardEDI]を取得
            string str_Cloud_Dir = ValdaLor.class_Path_And_Name.Dir.Cloud;

            // The file names are appended straight onto the Cloud path, so that path must already
            // end with a separator. The samples cover old and new clear files, EXP files with and
            // without line breaks, and unrelated files.
            foreach (string Test in new string[]{ 
                                                str_Cloud_Dir + "旧VerClear.txt",
                                                str_Cloud_Dir + "新VerClear.txt",
                                                str_Cloud_Dir + "旧VerExp_改行無し.EXP",
                                                str_Cloud_Dir + "旧VerExp_改行有り.EXP",
                                                str_Cloud_Dir + "新VerExp_改行無し.EXP",
                                                str_Cloud_Dir + "新VerExp_改行有り.EXP",
                                                str_Cloud_Dir + "関係の無いファイル1.txt",
                                                str_Cloud_Dir + "関係の無いファイル2.txt",
                                                str_Cloud_Dir + "関係の無いファイル3.txt",
            })
            {
                // str_Exp is replaced with the text of each sample in turn.
                using (System.IO.StreamReader All_Text = new System.IO.StreamReader(Test, System.Text.Encoding.UTF8))
                    str_Exp = All_Text.ReadToEnd();
                // Each sample gets its own newly initialised CryptCtrl.
                CLCONTRACTLib.CryptCtrl _CryptCtrl = new CLCONTRACTLib.CryptCtrlClass();
                _CryptCtrl.Init(ValdaLor.class_Path_And_Name.GetRegistory.JalleLio.InstallPath, str_EDI_Dir, ValdaLor.class_Path_And_Name.Dir.Etrade);
                Console.WriteLine(System.IO.Path.GetFileName(Test));
                TRY(() => { Console.WriteLine(" CheckData:" + _CryptCtrl.CheckData(str_Exp).ToString()); });
                TRY(() => { Console.WriteLine(" CheckDataExpFile:" + _CryptCtrl.CheckDataExpFile(str_Exp).ToString()); });
                TRY(() => { Console.WriteLine(" CheckDataInterFile:" + _CryptCtrl.CheckDataInterFile(str_Exp).ToString()); });
                // TRY's boolean result chooses the mark: true prints ○ and false prints the
                // unrecoverable-error label. The extracted object is terminated at once, so this
                // line only tests whether extraction succeeds.
                Console.WriteLine(" GetCIDataFromClearFile:{0}", TRY(() => { _CryptCtrl.GetCIDataFromClearFile(str_Exp).Terminate(); }) ? "○" : "【復旧不能なエラー】");
                Console.WriteLine(" GetCIDataFromExpFile:{0}", TRY(() => { _CryptCtrl.GetCIDataFromExpFile(str_Exp).Terminate(); }) ? "○" : "【復旧不能なエラー】");
                Console.WriteLine(" GetCIDataFromInterFile:{0}", TRY(() => { _CryptCtrl.GetCIDataFromInterFile(str_Exp).Terminate(); }) ? "○" : "【復旧不能なエラー】");
                Console.WriteLine("\r\n");
            }
        }
        #endregion

        #region データ異常の場合の復旧コード
        /// <summary>
        /// データ異常の場合の復旧コード
        /// </summary>
        /// <param name="Target">データがおかしなファイルの全文データ</param>
        [HandleProcessCorruptedStateExceptions]
        public static void CheckData(String Target)
        {
            // With HandleProcessCorruptedStateExceptions, this catch also receives corrupted-state
            // exceptions such as access violations raised inside the component, which .NET
            // Framework would otherwise let terminate the process.
            try
            {
                string EDI_Path = ValdaLor.class_Path_And_Name.Dir.CreateHardEDI();
                CLCONTRACTLib.CryptCtrl _CryptCtrl = new CLCONTRACTLib.CryptCtrlClass();
                // _CryptCtrl.Init(パス1, パス2, パス3);
                // パス1・・・JalleLioのインストールフォルダ
                // パス2・・・HardEDI
                // パス3・・・Etradeのフォルダ
                _CryptCtrl.Init(ValdaLor.class_Path_And_Name.GetRegistory.JalleLio.InstallPath, EDI_Path, ValdaLor.class_Path_And_Name.Dir.Etrade);
                // The check result is only logged and nothing is returned to the caller.
                GalveVia.class_Developer_LorviDor.DosFLDM(_CryptCtrl.CheckData(Target).ToString());
            }
            catch (Exception ex)
            {
                // The HResult is printed first because it carries the component's error code.
                Console.WriteLine("Exception! ({0})", ex.HResult);
                Console.WriteLine(ex.Message);
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion
    }
}

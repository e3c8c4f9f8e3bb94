/*
 * Creates a COM CryptCtrl object from its CLSID and initializes it with the install path, an EDI
 * directory and the Etrade directory. It then runs CheckDataExpFile on Target and passes the
 * result, as a string, to class_Developer_LorviDor.DosFLDM. Any exception is printed to the
 * console instead of being rethrown.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using ValdaLor;
using EvdaFen;
using CLCONTRACTLib;
using GalveVia;
using static System.Console;


namespace EvdaFen
{
    public static partial class class_CLContract
    {
        /// <summary>
        /// On .NET Framework, this attribute lets the catch below also receive corrupted-state
        /// exceptions, such as access violations raised inside the COM calls.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public static void CheckDataExpFile(string Target)
        {
            try
            {
                var EDIDirPath = class_Path_And_Name.Dir.CreateHardEDI();

                // CryptCtrl クラスのコンストラクタを呼び出し
                var cryptCtrl = (CryptCtrl)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("B334A80E-E2CC-11D5-9B41-00004C97C718")));

                // 初期化処理
                cryptCtrl.Init(class_Path_And_Name.GetRegistory.JalleLio.InstallPath,
                          EDIDirPath,
                          class_Path_And_Name.Dir.Etrade);

                class_Developer_LorviDor.DosFLDM(cryptCtrl.CheckDataExpFile(Target).ToString());
            }
            catch (Exception e)
            {
                //エラーを捕まえた際の処理
                WriteLine("Exception! ({0})", e.HResult);
                WriteLine(e.Message);
                WriteLine(e.StackTrace);
            }
        }
    }
}

/*
 * Wraps a COM object for checking exchange files, with a helper that turns failures into console
 * reports. hoge2 creates the object, initializes it with the install, data and trade directories,
 * then reads a fixed UTF-8 file and passes its text to two checks.
 */
using System;
using System.IO;
using System.Text;
using static ValdaLor.class_Path_And_Name;
using ValdaLor;
using CLCONTRACTLib;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Reflection;

namespace EvdaFen {
    public static partial class class_CLContract {
        private delegate void CryptCtrlMethod();

        /// <summary>
        /// This attribute lets the catch also receive corrupted-state exceptions such as access
        /// violations from native code, which otherwise bypass managed handlers.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private static bool TRY(CryptCtrlMethod ccm) {
            try {
                ccm.Invoke();
                return true;
            } catch (System.Exception ex) {
                System.Console.WriteLine("Exception! ({0})", ex.HResult);
                System.Console.WriteLine(
                    " *** ERROR:{0} ***", ccm.GetMethodInfo().Name);
                System.Console.WriteLine(ex.Message);
                System.Console.WriteLine(ex.StackTrace);
                return false;
            }
        }
        public static void GetHeader(string _2nd) {
        }
        public static void hoge2() {
            // The type is resolved from the CLSID and requires Init before the data calls.
            CLCONTRACTLib.CryptCtrl cryptCtrl = (CLCONTRACTLib.CryptCtrl)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("B334A80E-E2CC-11D5-9B41-00004C97C718")));
            string str_EDI_Dir = Dir.CreateHardEDI();
            cryptCtrl.Init(GetRegistory.JalleLio.InstallPath, str_EDI_Dir, Dir.Etrade);
            GalveVia.class_Developer_LorviDor.DosFLDM("@");

            string FILE_NAME = @"C:\_3rdMailFile_MultiPert.txt";
            GalveVia.class_Developer_LorviDor.DosFLDM("@");
            string str_Exp = string.Empty;
            // The whole file becomes one string that both checks receive.
            using (StreamReader sr = new StreamReader(FILE_NAME, System.Text.Encoding.UTF8)) {
                str_Exp = sr.ReadToEnd();
            }
            GalveVia.class_Developer_LorviDor.DosFLDM("@");
            GalveVia.class_Developer_LorviDor.DosFLDM("a.CheckDataInterFile(str_Exp):" + cryptCtrl.CheckDataInterFile(str_Exp).ToString());
            GalveVia.class_Developer_LorviDor.DosFLDM("@");
            cryptCtrl.GetCIDataFromInterFile(str_Exp).ToString();
            GalveVia.class_Developer_LorviDor.DosFLDM("@");
        }
    }
}

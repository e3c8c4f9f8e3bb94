/*
 * Gives ValdaLor its connection strings and working-folder helpers. Settings are read from the
 * .config file beside the assembly, which overrides the Properties.Settings defaults. Other
 * helpers switch the current directory to the install path, clear the temp folders and check an
 * environment variable.
 */
using System;
using System.IO;
using System.Xml;
using GalveVia;

namespace ValdaLor
{
    /// <summary>
    /// ValdaLor 共通の設定値と作業フォルダの処理
    /// </summary>
    public static class class_Share
    {
        /// <summary>
        /// クラウドのDB(JalleLio)の接続文字列。未設定なら ""
        /// </summary>
        public static string p_str_Cloud_JalleLio_ConnectionString { get { return str_GetSetting("Cloud_JalleLio_ConnectionString"); } }

        /// <summary>
        /// LOCALSERVERのDB(JalleLio)の接続文字列。未設定(空)なら null で、class_JalleLio は通知26(設定値なし)にする
        /// </summary>
        public static string p_str_Local_JalleLio_ConnectionString
        {
            get
            {
                var str_Value = str_GetSetting("Local_JalleLio_ConnectionString");
                // Only the local JalleLio string turns "" into null; the other two properties pass
                // "" through.
                return str_Value == "" ? null : str_Value;
            }
        }

        /// <summary>
        /// LOCALSERVERのDB(LMIS)の接続文字列。未設定なら ""
        /// </summary>
        public static string p_str_Local_LMIS_ConnectionString { get { return str_GetSetting("Local_LMIS_ConnectionString"); } }

        /// <summary>
        /// ValdaLor.dll と同じフォルダの ValdaLor.dll.config (applicationSettings/ValdaLor.Properties.Settings) の値。
        /// ファイルか値が無いときは Properties.Settings の既定値。
        /// フィールド初期化子から呼ばれるので例外は出さず、読めないときは "" を返す。
        /// </summary>
        private static string str_GetSetting(string str_Name)
        {
            try
            {
                // The built-in default is read first and kept when the file or the setting is
                // missing.
                var str_Return = class_Standard_LorviDorFunction_Aggregate.ToStr(Properties.Settings.Default[str_Name]);
                // For example, ValdaLor.dll gives ValdaLor.dll.config in the same folder.
                var str_XmlPath = typeof(class_Share).Assembly.Location + ".config";
                if (!File.Exists(str_XmlPath)) return str_Return;

                var oXD = new XmlDocument();
                oXD.Load(str_XmlPath);
                // If several setting elements share a name, the last one wins. An element without
                // a value child is skipped and does not reset the default.
                foreach (XmlElement item in oXD.SelectNodes("/configuration/applicationSettings/ValdaLor.Properties.Settings/setting"))
                    if (item.GetAttribute("name") == str_Name && item["value"] != null) str_Return = item["value"].InnerText;
                return str_Return;
            }
            catch
            {
                // Any failure, such as malformed XML, returns "" even when the default had already
                // been read.
                return "";
            }
        }

        /// <summary>
        /// カレントディレクトリを InstallPath にする(ネイティブDLLを InstallPath から読ませるため)。
        /// InstallPath が取れない・移れないときは false
        /// </summary>
        public static bool bol_SetCurrentDirectory()
        {
            try
            {
                // Any exception, including from the registry lookup, is logged and turned into
                // false.
                Environment.CurrentDirectory = class_Path_And_Name.GetRegistory.JalleLio.InstallPath;
                return true;
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write("class_Share.bol_SetCurrentDirectory", ex);
                return false;
            }
        }

        /// <summary>
        /// Temp の作業フォルダ(Temp, Temp\Logfile, Temp\RecvMail, Temp\SendMail)のファイルを削除する
        /// </summary>
        public static void DeleteTemporary()
        {
            foreach (var str_Dir in new string[] { class_Path_And_Name.Dir.Temp, class_Path_And_Name.Dir.Temp_Logfile, class_Path_And_Name.Dir.Temp_RecvMail, class_Path_And_Name.Dir.Temp_SendMail })
            {
                // Missing folders are skipped. Only files directly inside each folder are deleted;
                // subfolders and their contents stay.
                if (!Directory.Exists(str_Dir)) continue;
                foreach (string str in Directory.EnumerateFiles(str_Dir))
                    class_Standard_LorviDorFunction_Aggregate.bol_File_And_Directory_Delete(str, false, true, false);
            }
        }

        /// <summary>
        /// システム環境変数 SWPENV があるか
        /// </summary>
        public static bool IsEnvironmentVariableReady()
        {
            // True unless the helper returns an empty string for SWPENV.
            return class_Standard_LorviDorFunction_Aggregate.bol_GetSystemEnvironmentVariable("SWPENV") != "";
        }
    }
}

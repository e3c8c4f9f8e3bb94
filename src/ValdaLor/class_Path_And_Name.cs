/*
 * Builds absolute paths to files and folders under an install root read from the 32-bit view of
 * HKEY_LOCAL_MACHINE and exposes them as static properties grouped by file kind. Nothing is
 * cached: each property backed by the private helpers reads the registry again through
 * GetRegistory, prefixes the install path in AddMiddleDirectory, then str_File checks that the
 * file exists and str_Folder creates the folder if it is missing. So reading a Dir property can
 * create a directory, and reading a file property can return null. A failed registry read yields
 * an empty string rather than null, which leaves the built paths relative to the current
 * directory. Csv, Mst, Ini.CensLimit and assembly build their values directly, without the
 * helpers.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Text;
using System.Management;


using System.Reflection;
using GalveVia;

using Microsoft.Win32;


namespace ValdaLor
{
    public static class class_Path_And_Name
    {
        /// <summary>
        /// When bol_IsNotExists_ReturnNull is false, the combined path is returned whether or not a
        /// file is there. Otherwise it returns null when no file exists at that path. For example,
        /// str_File("EuUcw.ini") returns InstallPath + "EuUcw.ini" only if that file exists.
        /// </summary>
        private static string str_File(string str_FileName, string str_MiddleDirectory = null, bool bol_IsNotExists_ReturnNull = true)
        {
            AddMiddleDirectory(ref str_FileName, str_MiddleDirectory);
            return (bol_IsNotExists_ReturnNull && !File.Exists(str_FileName)) ? null : str_FileName;
        }
        /// <summary>
        /// Unlike str_File, this never returns null: a missing file is created with zero length
        /// first.
        /// </summary>
        private static string str_File_Restore(string str_FileName, string str_MiddleDirectory = null)
        {
            AddMiddleDirectory(ref str_FileName, str_MiddleDirectory);
            if (!File.Exists(str_FileName))
            {
                // A failure to create the file is only passed to Console_Write, so the returned
                // path may still not exist.
                try
                {
                    // ファイルが存在しない場合は作成する
                    using (StreamWriter rer_StreamWriter_Write = new StreamWriter(str_FileName, true, Encoding.GetEncoding(932)))
                    {
                        // Writing an empty string adds no content, but constructing the
                        // StreamWriter creates the file. Append mode means a file that appears
                        // between the existence check and this call is not truncated.
                        rer_StreamWriter_Write.Write("");
                    }
                }
                catch (Exception ex)
                {
                    // The exception is not rethrown, and execution falls through to return the
                    // path.
                    class_Developer_LorviDor.Console_Write(str_FileName + "が見当たらず再作成を試みましたが失敗しました。", ex);
                }
            }
            return str_FileName;
        }
        /// <summary>
        /// Creates the folder when it is missing and returns the combined path passed through
        /// str_EndBackSlash. CreateHardEDI appends a name to that result with plain string
        /// concatenation.
        /// </summary>
        private static string str_Folder(string str_FolderName, string str_MiddleDirectory = null)
        {
            AddMiddleDirectory(ref str_FolderName, str_MiddleDirectory);
            if (!Directory.Exists(str_FolderName))
            {
                try
                { class_Standard_LorviDorFunction_Aggregate.bol_CreateDirectory(str_FolderName); }
                catch (Exception ex)
                {
                    // As in str_File_Restore, a creation failure is logged and swallowed, so
                    // callers get a path whether or not the folder exists.
                    class_Developer_LorviDor.Console_Write(str_FolderName + "が見当たらず再作成を試みましたが失敗しました。", ex);
                }
            }
            return class_Standard_LorviDorFunction_Aggregate.str_EndBackSlash(str_FolderName);
        }

        /// <summary>
        /// str_FileName is rewritten in place, so callers pass only the leaf name and get back the
        /// full path.
        /// </summary>
        private static void AddMiddleDirectory(ref string str_FileName, string str_MiddleDirectory = null)
        {
            // Trim with a single backslash character removes leading and trailing backslashes from
            // the middle directory before str_EndBackSlash is applied, so "Setup" and "\Setup\"
            // build the same path. For example, ("logs", "Setup") gives InstallPath + "Setup" +
            // the separator added by str_EndBackSlash + "logs".
            if (str_MiddleDirectory != null) str_FileName = GetRegistory.JalleLio.InstallPath + class_Standard_LorviDorFunction_Aggregate.str_EndBackSlash(str_MiddleDirectory.Trim("\\".ToCharArray()[0])) + str_FileName;
            else str_FileName = GetRegistory.JalleLio.InstallPath + str_FileName;
        }

        /// <summary>
        /// Each nested class fixes one subkey constant and forwards key reads to the shared private
        /// reader.
        /// </summary>
        public static class GetRegistory
        {
            /// <summary>
            /// Subkey paths under HKEY_LOCAL_MACHINE, passed unchanged to the registry reader.
            /// </summary>
            public const string strC_JalleLio = @"SOFTWARE\GarroBex Corp.\JalleLio";//JalleLio
            public const string strC_Contract = @"SOFTWARE\NEC Soft, Ltd.\Contract";//Contract
            public const string strC_SecureWare = @"SOFTWARE\NEC\SecureWare/PKIｱﾌﾟﾘｹｰｼｮﾝ開発ｷｯﾄ";//証明書

            // レジストリ取得メソッド
            private static string str_GetRegistory(string str_Path, string str_Key, bool bool_EndBackSlash)
            {
                // The 32-bit registry view is always used, so on 64-bit Windows the lookup goes
                // through WOW6432Node redirection.
                string str_Value = class_Standard_LorviDorFunction_Aggregate.str_Get_RegistryValue__HKEY_LOCAL_MACHINE(str_Path, str_Key, RegistryView.Registry32);
                // The unbraced inner else belongs to the bool_EndBackSlash test, and the braced
                // else belongs to the null test.
                if (str_Value != null)
                    if (bool_EndBackSlash) return class_Standard_LorviDorFunction_Aggregate.str_EndBackSlash(str_Value);
                    else return str_Value;
                else
                {
                    class_Developer_LorviDor.DosFLDM("取得失敗," + str_Path + "," + str_Key);
                    // An empty string rather than null lets concatenating callers continue without
                    // an exception, but the paths they build lose their root.
                    return "";
                }
            }
            // Licesナビ
            public static class JalleLio
            {
                /// <summary>
                /// Shadows the outer reader by binding the fixed subkey. The trailing backslash is
                /// off by default and is requested only for path values.
                /// </summary>
                private static string str_GetRegistory(string str_Key, bool bool_EndBackSlash = false)
                { return class_Path_And_Name.GetRegistory.str_GetRegistory(strC_JalleLio, str_Key, bool_EndBackSlash); }

                /// <summary>
                /// Almost every path in this file starts with this value, so each path lookup costs
                /// at least one registry read.
                /// </summary>
                public static string InstallPath { get { return str_GetRegistory("InstallPath", true); } }
                public static string ProgramFolder { get { return str_GetRegistory("ProgramFolder"); } }
                public static string Version { get { return str_GetRegistory("Version"); } }
            }
            // Contract
            public static class Contract
            {
                private static string str_GetRegistory(string str_Key, bool bool_EndBackSlash = false)
                { return class_Path_And_Name.GetRegistory.str_GetRegistory(strC_Contract, str_Key, bool_EndBackSlash); }

                public static string InstallPathName { get { return str_GetRegistory("InstallPathName", true); } }
            }
            // 証明書
            public static class SecureWare
            {
                private static string str_GetRegistory(string str_Key, bool bool_EndBackSlash = false)
                { return class_Path_And_Name.GetRegistory.str_GetRegistory(strC_SecureWare, str_Key, bool_EndBackSlash); }

                public static string installdir { get { return str_GetRegistory("installdir", true); } }
                public static string swpenv_getenv { get { return str_GetRegistory("swpenv_getenv"); } }
            }
        }
        /// <summary>
        /// Reads the Remote.mak file found through Mak.Remote.
        /// </summary>
        public static class GetMakContent
        {
            /// <summary>
            /// Remote.makを使用して取得
            /// </summary>
            /// <returns>Remoteの中身</returns>
            public static string Remote()
            {
                try
                {
                    // Mak.Remote is null when the file is missing; StreamReader then throws, and
                    // the catch turns both that case and any read error into an empty string.
                    using (StreamReader rer_StreamReader_Read_Remote = new StreamReader(class_Path_And_Name.Mak.Remote, Encoding.UTF8))
                    { return rer_StreamReader_Read_Remote.ReadToEnd(); }
                }
                catch (Exception ex)
                {
                    class_Developer_LorviDor.Console_Write("GetMakContent.Remote", ex);
                    return "";
                }
            }
        }
        /// <summary>
        /// Apart from ProgramFolder, every folder getter here goes through str_Folder and so
        /// creates its folder on first read.
        /// </summary>
        public class Dir
        {
            /// <summary>
            /// Places a folder under the Cloud subdirectory, for example Certs as InstallPath +
            /// "Cloud" + separator + "Certs".
            /// </summary>
            private static string str_Cloud(string str_Dir)
            { return class_Path_And_Name.str_Folder(str_Dir, "Cloud"); }

            /// <summary>
            /// Combines the common Start Menu programs folder with the registry value and is never
            /// created. If the registry read fails, Path.Combine with an empty second part returns
            /// the programs folder itself, and a backslash is appended.
            /// </summary>
            public static string ProgramFolder
            { get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonPrograms), class_Path_And_Name.GetRegistory.JalleLio.ProgramFolder) + @"\"; } }
            public static string Cloud
            { get { return class_Path_And_Name.str_Folder("Cloud"); } }
            public static string Certs
            { get { return str_Cloud("Certs"); } }
            public static string GeneConFolders
            { get { return str_Cloud("GeneConFolders"); } }
            public static string Cloud_Installer
            { get { return str_Cloud("Installer"); } }
            public static string PatchFile
            { get { return str_Cloud("PatchFile"); } }
            public static string UpdateFiles
            { get { return str_Cloud("UpdateFiles"); } }

            public static string CONTRACT
            { get { return class_Path_And_Name.str_Folder("CONTRACT"); } }
            public static string Etrade
            { get { return class_Path_And_Name.str_Folder("Etrade"); } }
            public static string GeneCon
            { get { return class_Path_And_Name.str_Folder("GeneCon"); } }
            public static string NecessaryFile
            { get { return class_Path_And_Name.str_Folder("NecessaryFile"); } }

            public static string KEYMANAGE
            { get { return class_Path_And_Name.str_Folder("KEYMANAGE"); } }

            public static string EasyEDI
            { get { return class_Path_And_Name.str_Folder("EasyEDI"); } }
            public static string HardEDI
            { get { return class_Path_And_Name.str_Folder("HardEDI"); } }
            /// <summary>
            /// The folder name uses the pattern yyyyMMdd(ddd)HHmmss.fffff. The ddd part is the
            /// day-name abbreviation in the current culture, and the five fractional digits keep
            /// calls made close together apart. Reading HardEDI first ensures the parent exists.
            /// Null is returned when bol_CreateDirectory reports false.
            /// </summary>
            public static string CreateHardEDI()
            {
                // ハードEDIフォルダ作成(フォルダが存在しない場合は作成)
                string str_HardEDIPath = HardEDI + DateTime.Now.ToString("yyyyMMdd(ddd)HHmmss.fffff") + "\\";
                if (class_Standard_LorviDorFunction_Aggregate.bol_CreateDirectory(str_HardEDIPath)) return str_HardEDIPath;
                else return null;
            }
            public static string ENCNTLOG
            { get { return class_Path_And_Name.str_Folder("ENCNTLOG"); } }
            public static string CONTLOG
            { get { return class_Path_And_Name.str_Folder("CONTLOG"); } }

            public static string Setup
            { get { return class_Path_And_Name.str_Folder("Setup"); } }
            /// <summary>
            /// The Installer folder under Setup, not the one under Cloud returned by
            /// Cloud_Installer.
            /// </summary>
            public static string Setup_Installer
            { get { return class_Path_And_Name.str_Folder("Installer", "Setup"); } }

            public static string logs
            { get { return class_Path_And_Name.str_Folder("logs", "Setup"); } }

            public static string Temp
            { get { return class_Path_And_Name.str_Folder("Temp"); } }
            public static string Temp_Logfile
            { get { return class_Path_And_Name.str_Folder("Logfile", "Temp"); } }
            public static string Temp_RecvMail
            { get { return class_Path_And_Name.str_Folder("RecvMail", "Temp"); } }
            public static string Temp_SendMail
            { get { return class_Path_And_Name.str_Folder("SendMail", "Temp"); } }
        }
        /// <summary>
        /// Properties that pass false return their path even when the executable is absent; the
        /// rest return null when it is missing, so callers must check.
        /// </summary>
        public class Exe
        {
            public static string EUUCW_M_MAIN
            { get { return class_Path_And_Name.str_File("EUUCW_M_MAIN.exe"); } }
            public static string EUUCW_M_LAUNCHER
            { get { return class_Path_And_Name.str_File("EUUCW_M_LAUNCHER.exe", null, false); } }
            public static string EUUCW_R_LAUNCHER
            { get { return class_Path_And_Name.str_File("EUUCW_R_LAUNCHER.exe", null, false); } }
            public static string EUUCW_C_LAUNCHER
            { get { return class_Path_And_Name.str_File("EUUCW_C_LAUNCHER.exe", null, false); } }
            public static string EUUCW_M_WRAPPER
            { get { return class_Path_And_Name.str_File("EUUCW_M_WRAPPER.exe"); } }
            public static string ENCRT_C_AUTOALTERCHECK
            { get { return class_Path_And_Name.str_File("ENCRT_C_AUTOALTERCHECK.exe"); } }
            public static string SCHEDULEBACKUP
            { get { return class_Path_And_Name.str_File("SCHEDULEBACKUP.exe"); } }
            public static string EnCnt_MailCheck
            { get { return class_Path_And_Name.str_File("EnCnt_MailCheck.exe"); } }
            public static string rsl_cens_
            { get { return class_Path_And_Name.str_File("rsl_cens_.exe"); } }
            /// <summary>
            /// Reading this creates the Cloud\Installer folder through Dir.Cloud_Installer, but the
            /// executable itself is not checked.
            /// </summary>
            public static string JalleLio_VerUp_Installer
            { get { return class_Path_And_Name.Dir.Cloud_Installer + @"JalleLio_VerUp_Installer.exe"; } }
        }
        public class Pdf
        {
            public static string Manual
            { get { return class_Path_And_Name.str_File("操作ガイド(総合).pdf"); } }
        }
        public class Ini
        {
            public static string EuUcw
            { get { return class_Path_And_Name.str_File("EuUcw.ini"); } }
            public static string EDITRL
            { get { return class_Path_And_Name.str_File("EDITRL.ini"); } }
            public static string RSMail
            { get { return class_Path_And_Name.str_File("RSMail.ini"); } }
            public static string MailCheck
            { get { return class_Path_And_Name.str_File("MailCheck.ini"); } }
            /// <summary>
            /// Path.Combine bypasses str_File, so this is never null even when the file is absent,
            /// unlike its siblings.
            /// </summary>
            public static string CensLimit
            { get { return Path.Combine(class_Path_And_Name.GetRegistory.JalleLio.InstallPath, "CensLimit.ini"); } }
            public static string CinetAPI
            { get { return class_Path_And_Name.str_File("CinetAPI.ini"); } }
            public static string MSDE_DBTOOL
            { get { return class_Path_And_Name.str_File("MSDE_DBTOOL.INI"); } }

            /// <summary>
            /// Same file names as EDITRL and RSMail, but resolved inside the CONTRACT subfolder.
            /// </summary>
            public static string CONTRACT_EDITRL
            { get { return class_Path_And_Name.str_File("EDITRL.ini", "CONTRACT"); } }
            public static string CONTRACT_RSMail
            { get { return class_Path_And_Name.str_File("RSMail.ini", "CONTRACT"); } }
        }
        public class Mak
        {
            /// <summary>
            /// All three files live in the NecessaryFile subfolder and are null when missing.
            /// </summary>
            public static string EuUcw
            { get { return class_Path_And_Name.str_File("EuUcw.mak", "NecessaryFile"); } }
            public static string Remote
            { get { return class_Path_And_Name.str_File("Remote.mak", "NecessaryFile"); } }
            public static string LMIS
            { get { return class_Path_And_Name.str_File("LMIS.mak", "NecessaryFile"); } }

        }
        public class Xml
        {
            /// <summary>
            /// Reading this creates Cloud\UpdateFiles if needed; the XML file's existence is not
            /// checked.
            /// </summary>
            public static string Failure_UpdateFiles
            { get { return Path.Combine(class_Path_And_Name.Dir.UpdateFiles, "Failure_UpdateFiles.xml"); } }
        }
        public class Def
        {
            public static string RSMailCert
            { get { return class_Path_And_Name.str_File("RSMailCert.def", "KEYMANAGE"); } }
        }
        public class Csv
        {
            /// <summary>
            /// The path is the desktop path from p_str_GetPath_DeskTop plus a fixed subfolder, the
            /// target name and ".csv". Nothing is created or checked here.
            /// </summary>
            private static string str_LMIS(string str_Target)
            { return class_Standard_LorviDorFunction_Aggregate.p_str_GetPath_DeskTop + @"LMIS出力\" + str_Target + ".csv"; }

            public static string Account
            { get { return str_LMIS("Account"); } }
            public static string Contact
            { get { return str_LMIS("Contact"); } }
            public static string Event
            { get { return str_LMIS("Event"); } }
            public static string Incident
            { get { return str_LMIS("Incident"); } }
            /// <summary>
            /// The User property maps to a file named LmisUser.csv, not User.csv.
            /// </summary>
            public static string User
            { get { return str_LMIS("LmisUser"); } }
            public static string Step2
            { get { return str_LMIS("Step2"); } }
        }
        public class mdb
        {
            public static string JALLELIO_Compact
            { get { return class_Path_And_Name.str_File("JALLELIO_Compact.mdb", "NecessaryFile"); } }
        }
        public class Mst
        {
            /// <summary>
            /// Path.Combine joins the four parts without checking for the file. The trailing
            /// backslash on InstallPath does not double up.
            /// </summary>
            public static string CUSTM
            { get { return Path.Combine(class_Path_And_Name.GetRegistory.JalleLio.InstallPath, "EasyEDI", "SYSTEM", "CUSTM.MST"); } }
        }

        public class assembly
        {
            /// <summary>
            /// GetCustomAttribute returns null when the assembly lacks the attribute. The getters
            /// below cast that result and read a property from it, so they then throw
            /// NullReferenceException.
            /// </summary>
            private static Attribute GetAttribute(System.Type tp)
            { return Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), tp); }

            /// <summary>
            /// Taken from the assembly name, as a four-part dotted string.
            /// </summary>
            public static string Version
            { get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); } }
            public static string InformationalVersion
            { get { return ((AssemblyInformationalVersionAttribute)(GetAttribute(typeof(AssemblyInformationalVersionAttribute)))).InformationalVersion; } }
            public static string Title
            { get { return ((AssemblyTitleAttribute)(GetAttribute(typeof(AssemblyTitleAttribute)))).Title; } }
            public static string Description
            { get { return ((AssemblyDescriptionAttribute)(GetAttribute(typeof(AssemblyDescriptionAttribute)))).Description; } }
            public static string Company
            { get { return ((AssemblyCompanyAttribute)(GetAttribute(typeof(AssemblyCompanyAttribute)))).Company; } }
            public static string Product
            { get { return ((AssemblyProductAttribute)(GetAttribute(typeof(AssemblyProductAttribute)))).Product; } }
            public static string Copyright
            { get { return ((AssemblyCopyrightAttribute)(GetAttribute(typeof(AssemblyCopyrightAttribute)))).Copyright; } }
            public static string Trademark
            { get { return ((AssemblyTrademarkAttribute)(GetAttribute(typeof(AssemblyTrademarkAttribute)))).Trademark; } }
        }
    }
}

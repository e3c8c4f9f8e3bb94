/*
 * Writes an InstallPath to the Mono registry that TestEnv set up, then checks that
 * class_Path_And_Name builds its folders and files under it. These tests need no SQL server, so
 * the class is not in the "SqlServer" collection. Resource checks compare class_Rsources strings
 * with the files in src/ValdaLor/Resources.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using GalveVia;
using Microsoft.Win32;
using ValdaLor;
using Xunit;
using P = ValdaLor.class_Path_And_Name;

namespace Tests.ValdaLor
{
    /// <summary>
    /// V11 class_Path_And_Name (Mono のレジストリの InstallPath を根にしたパス、読むと作られるフォルダ、CreateHardEDI) と
    /// V12 class_Rsources (アイコンと ini の雛形)。
    /// </summary>
    public class PathAndResourceTests
    {
        public PathAndResourceTests() { TestEnv.Init(); }

        [Fact]
        public void EveryPath_RootedAtInstallPath_FoldersCreatedOnRead()
        {
            var inst = ValdaLorTry.NewInstall();
            // Reflection covers every public static property of P.Dir except ProgramFolder. Each
            // property is expected to return a path under inst that ends in a separator and whose
            // folder exists once it has been read.
            foreach (var prop in typeof(P.Dir).GetProperties(BindingFlags.Public | BindingFlags.Static).Where(p => p.Name != "ProgramFolder"))
            {
                var dir = (string)prop.GetValue(null);
                Assert.StartsWith(inst, dir);
                Assert.EndsWith(Path.DirectorySeparatorChar.ToString(), dir);
                Assert.True(Directory.Exists(dir), prop.Name);
            }
            // inst ends in the platform separator, "/" on Mono, so the expected paths join it with
            // "Setup/logs/" directly.
            Assert.Equal(inst + "Setup/logs/", P.Dir.logs);
            Assert.Equal(inst + "Cloud/Certs/", P.Dir.Certs);

            var hard = P.Dir.CreateHardEDI();
            // CreateHardEDI is expected to create exactly one subfolder under HardEDI and return
            // its path ending in a backslash.
            Assert.Equal(hard, Directory.GetDirectories(inst + "HardEDI").Single() + "\\");

            // ファイルは有る時だけ (ランチャーと CensLimit は無くても) パスを返す
            Assert.Null(P.Ini.EuUcw);
            File.WriteAllText(inst + "EuUcw.ini", "");
            Assert.Equal(inst + "EuUcw.ini", P.Ini.EuUcw);
            Assert.Equal(inst + "EUUCW_M_LAUNCHER.exe", P.Exe.EUUCW_M_LAUNCHER);
            Assert.Equal(inst + "CensLimit.ini", P.Ini.CensLimit);
            Assert.Null(P.Def.RSMailCert);
            Directory.CreateDirectory(inst + "KEYMANAGE");
            File.WriteAllText(inst + "KEYMANAGE/RSMailCert.def", "");
            Assert.Equal(inst + "KEYMANAGE/RSMailCert.def", P.Def.RSMailCert);
            // Expected as the desktop path plus a backslash-separated relative path.
            Assert.Equal(class_Standard_LorviDorFunction_Aggregate.p_str_GetPath_DeskTop + "LMIS出力\\LmisUser.csv", P.Csv.User);
        }

        [Fact]
        public void InstallPath_GetsEndSeparator_MissingGivesEmpty()
        {
            var inst = TestEnv.NewDir("inst");
            // CreateSubKey opens the key if it exists and creates it if not. With
            // MONO_REGISTRY_PATH set, the key is stored under TestEnv.Temp.
            using (var key = Registry.LocalMachine.CreateSubKey(P.GetRegistory.strC_JalleLio))
            {
                key.SetValue("InstallPath", inst);
                // The value is stored without a trailing separator, and "/" is expected to be
                // added when it is read.
                Assert.Equal(inst + "/", P.GetRegistory.JalleLio.InstallPath);
                key.DeleteValue("InstallPath");
                // With the value deleted, InstallPath is expected to be an empty string, and EuUcw
                // null.
                Assert.Equal("", P.GetRegistory.JalleLio.InstallPath);
                Assert.Null(P.Ini.EuUcw);
            }
        }

        [Fact]
        public void Resources_IconsAndIniTexts()
        {
            foreach (var icon in new[] { class_Rsources.icon_appserver, class_Rsources.icon_jallelio, class_Rsources.icon_mail })
                Assert.True(icon.Width > 0);
            var res = Path.Combine(TestEnv.Root, "src", "ValdaLor", "Resources");
            // The file is read as UTF-8 and compared exactly with the embedded text.
            Assert.Equal(File.ReadAllText(Path.Combine(res, "EuUcw.ini"), Encoding.UTF8), class_Rsources.str_EuUcw_ini);
            Assert.Equal(File.ReadAllText(Path.Combine(res, "MSDE_DBTOOL.INI"), Encoding.UTF8), class_Rsources.str_MSDE_DBTOOL_ini);
            // These templates are only checked to be non-null.
            Assert.All(new[] { class_Rsources.str_CensLimit_ini, class_Rsources.str_CinetAPI_ini, class_Rsources.str_CONTRACT_EDITRL_ini, class_Rsources.str_CONTRACT_RSMail_ini,
                class_Rsources.str_EDITRL_ini, class_Rsources.str_MailCheck_ini, class_Rsources.str_RSMail_ini }, s => Assert.NotNull(s));
        }
    }
}

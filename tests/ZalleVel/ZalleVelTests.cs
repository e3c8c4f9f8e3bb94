/*
 * Tests for the form that deletes files and backs up, restores or deletes registry keys and
 * environment values. The tests run it the way the program's entry point would, under Xvfb. The
 * form's behaviour is chosen by boolean settings reached by reflection as Switches. Each test sets
 * the switches, shows the form, lets the Shown handler run through DoEvents and reads txt_Result.
 * It then checks the files, registry values and log files under the fresh install path. Dispose
 * reloads the settings and restores the working directory, so switch changes and directory moves
 * made by one test do not reach the next.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace Tests.ZalleVel
{
    /// <summary>
    /// 修正プログラム（frm_FileRegEnv_DeleteRecovery）を Main と同じように作り、Xvfb 上で結果まで走らせる。
    /// スイッチ（execute_type）はインデクサで切り替え、終了時に戻す。
    /// </summary>
    public class ZalleVelTests : IDisposable
    {
        const string PKI = @"SecureWare/PKIｱﾌﾟﾘｹｰｼｮﾝ開発ｷｯﾄ", Env = @"SYSTEM\CurrentControlSet\Control\Session Manager\Environment";
        const string Uninstall = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        // バックアップと削除が見る NEC ブランチ（64 ビット OS では 32 ビット側の WOW6432Node）
        static readonly string NEC = Environment.Is64BitOperatingSystem ? @"SOFTWARE\WOW6432Node\NEC" : @"SOFTWARE\NEC";
        /// <summary>
        /// Gets the static Default instance of the execute_type settings class by reflection, so
        /// the tests can set its values through the settings indexer.
        /// </summary>
        static readonly ApplicationSettingsBase Switches = (ApplicationSettingsBase)typeof(global::ZalleVel.frm_FileRegEnv_DeleteRecovery)
            .Assembly.GetType("ZalleVel.execute_type").GetProperty("Default").GetValue(null);
        readonly string cwd = Environment.CurrentDirectory;
        readonly string inst;

        /// <summary>
        /// Each test starts with no vendor keys in either the native or the WOW6432Node view, no
        /// uninstall entries, no SWPENV value and a new, empty install folder recorded in the
        /// registry.
        /// </summary>
        public ZalleVelTests()
        {
            TestEnv.Init();
            foreach (var key in new[] { @"SOFTWARE\NEC", @"SOFTWARE\WOW6432Node", Uninstall }) Registry.LocalMachine.DeleteSubKeyTree(key, false);
            using (var key = Registry.LocalMachine.CreateSubKey(Env)) key.DeleteValue("SWPENV", false);
            inst = TestEnv.NewDir("inst") + Path.DirectorySeparatorChar;
            using (var key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\GarroBex Corp.\JalleLio")) key.SetValue("InstallPath", inst);
        }

        public void Dispose()
        {
            // Reload discards the in-memory switch values set by this test and reads the stored
            // settings again.
            Switches.Reload();
            Environment.CurrentDirectory = cwd;
        }

        /// <summary>フォームを表示し、Shown の処理が終わった後の結果テキストを返す</summary>
        internal static string str_RunForm(out Form form)
        {
            form = new global::ZalleVel.frm_FileRegEnv_DeleteRecovery();
            form.Show();
            // Show queues the Shown event; DoEvents processes it, so the whole run has finished
            // before the result text is read.
            Application.DoEvents();
            // Single throws unless exactly one control named txt_Result exists anywhere in the
            // form's control tree.
            return form.Controls.Find("txt_Result", true).Single().Text;
        }

        /// <summary>指定のスイッチだけを入れて実行し、閉じる</summary>
        static string str_Run(params string[] on)
        {
            // Switches not named in the arguments are turned off, so only the requested steps run.
            foreach (var name in new[] { "FileDelete", "RegBackUp", "RegEnvRecovery", "RegEnvDelete" }) Switches["bolC_" + name] = on.Contains(name);
            string result = str_RunForm(out Form form);
            form.Close();
            return result;
        }

        /// <summary>
        /// Single fails unless exactly one run folder exists under that log path; the tests that
        /// read it run the form only once.
        /// </summary>
        string LogDir => Directory.GetDirectories(inst + "Setup/logs/2.1.7.000修正プログラム").Single();
        /// <summary>
        /// Returns null when the key is missing or the value is not a string.
        /// </summary>
        static string Value(string key, string name) { using (var k = Registry.LocalMachine.OpenSubKey(key)) return k?.GetValue(name) as string; }

        [Fact]
        public void DefaultSwitches_RunToResultAndWriteExecuteLog()
        {
            string result = str_RunForm(out Form form);
            form.Close();

            // With no switches changed, the run must still reach the final message and write an
            // execute log that records the start of registry deletion.
            Assert.Contains("ログ出力先", result);
            Assert.Contains("自動で閉じます", result);
            var log = Directory.GetFiles(inst, "ExecuteLog.txt", SearchOption.AllDirectories).Single();
            Assert.Contains("【レジストリの削除処理開始】", File.ReadAllText(log));
        }

        [Fact]
        public void Z1_FileDelete_RecordsBothFoldersAndDeletesSecureWare()
        {
            Directory.CreateDirectory(inst + "_SecureWare/bin"); File.WriteAllText(inst + "_SecureWare/bin/swp.dll", "x");
            Directory.CreateDirectory(inst + "_swpkiadk"); File.WriteAllText(inst + "_swpkiadk/kit.dll", "x");

            string result = str_Run("FileDelete");

            Assert.False(Directory.Exists(inst + "_SecureWare"));
            // Only the first folder is deleted; the second is only listed in a log, so its file
            // must still exist.
            Assert.True(File.Exists(inst + "_swpkiadk/kit.dll"));
            Assert.Contains("swp.dll", File.ReadAllText(LogDir + "/(削除前)Navi_SecureWare_dir.txt"));
            Assert.Contains("kit.dll", File.ReadAllText(LogDir + "/(確認)Navi_swpkiadk_tree.txt"));
            Assert.Contains("フォルダ削除結果：True", File.ReadAllText(LogDir + "/ExecuteLog.txt"));
        }

        [Fact]
        public void Z2_RegBackUp_AloneSavesTheNecBranchIntoItsOwnLogFolder()
        {
            // The key is created under the 64-bit-aware branch, because that is the branch the
            // backup step reads.
            using (var key = Registry.LocalMachine.CreateSubKey(NEC + @"\SWPEBEUT")) key.SetValue("Version", "5.2.0");

            string result = str_Run("RegBackUp");

            Assert.Contains("SubKey：swpebeut", result, StringComparison.OrdinalIgnoreCase); // Mono の名前は小文字
            Assert.Contains("レジストリバックアップを保存しました。", result);
            Assert.Contains("\"Version\"=\"5.2.0\"", File.ReadAllText(LogDir + "/RegBackUp.hiv"));
        }

        [Fact]
        public void Z3_RegEnvRecovery_RestoresNecDefaultsWhenTheBiddingSystemIsListed()
        {
            // Both the display name and the publisher match here, which is the condition for the
            // restore step to run.
            AddUninstall("電子入札対応システム", "NEC Corporation");
            using (var key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\NEC\" + PKI)) { key.SetValue("installdir", @"C:\Other\"); key.SetValue("swpenv_getenv", "1"); }
            using (var key = Registry.LocalMachine.CreateSubKey(Env)) key.SetValue("SWPENV", @"C:\Other\CMDB");
            // Mono は相対の C:\… を作業フォルダ内の 1 つの名前として扱う
            Environment.CurrentDirectory = TestEnv.NewDir("drive");
            // The expected default paths depend on the OS bitness in the same way as the branch
            // field above.
            string swpebeut = Environment.Is64BitOperatingSystem ? @"C:\Program Files (x86)\NEC\SWPEBEUT" : @"C:\Program Files\NEC\SWPEBEUT", cmdb = @"C:\ProgramData\NEC\swpebeut\CMDB";
            // The default folders must exist, because the restore step is expected to write these
            // paths only when they are present.
            Directory.CreateDirectory(swpebeut); Directory.CreateDirectory(cmdb);

            string result = str_Run("RegEnvRecovery");

            Assert.Equal(swpebeut, Value(@"SOFTWARE\NEC\" + PKI, "installdir"));
            // Restoring also removes swpenv_getenv, not just resets installdir.
            Assert.Null(Value(@"SOFTWARE\NEC\" + PKI, "swpenv_getenv"));
            Assert.Equal(cmdb, Value(Env, "SWPENV"));
            // 読み直すと既定値と判定される（末尾の区切り文字は / でも \ でも同じ）
            result = str_Run("RegEnvRecovery");
            Assert.Contains("installdirは既にNECデフォルト値です。", result);
            Assert.Contains("SWPENVは既にNECデフォルト値です。", result);
        }

        [Fact]
        public void Z3_RegEnvRecovery_SkipsUnlessNameAndPublisherBothMatch()
        {
            // The name matches but the publisher does not, so the step must skip and leave SWPENV
            // as it was.
            AddUninstall("電子入札対応システム", "Other Corp");
            using (var key = Registry.LocalMachine.CreateSubKey(Env)) key.SetValue("SWPENV", @"C:\Other\CMDB");

            string result = str_Run("RegEnvRecovery");

            Assert.Contains("【レジストリ,環境変数 確認/復元処理のスキップ】", result);
            Assert.Equal(@"C:\Other\CMDB", Value(Env, "SWPENV"));
        }

        [Fact]
        public void Z4_RegEnvDelete_DeletesPkiKeyAndSwpenv_AndSkipsWhenAbsent()
        {
            using (var key = Registry.LocalMachine.CreateSubKey(NEC + @"\" + PKI)) key.SetValue("installdir", @"C:\x\");
            using (var key = Registry.LocalMachine.CreateSubKey(Env)) key.SetValue("SWPENV", @"C:\x\CMDB");

            string result = str_Run("RegEnvDelete");

            // The second run on the next lines checks that deleting keys and values that are
            // already gone reports a skip rather than a failure.
            Assert.Contains(PKI + "の削除：成功", result);
            Assert.Contains("SWPENVの削除：成功", result);
            Assert.Null(Registry.LocalMachine.OpenSubKey(NEC + @"\" + PKI));
            Assert.Null(Value(Env, "SWPENV"));
            result = str_Run("RegEnvDelete");
            Assert.Contains("レジストリは存在しない為、処理をスキップします。", result);
            Assert.Contains("環境変数は存在しない為、処理をスキップします。", result);
        }

        [Fact]
        public void Z5_VisibleWindow_DoubleClickOpensTheLogFolder()
        {
            // Fresh file the test expects the folder opener to write to, through the XDG_OPEN_LOG
            // variable.
            var opened = TestEnv.NewDir("xdg") + "/opened.log";
            Environment.SetEnvironmentVariable("XDG_OPEN_LOG", opened);
            Switches["bolC_FormVisible"] = true;
            str_RunForm(out Form form);
            // With bolC_FormVisible on, the form must be fully opaque.
            Assert.Equal(1.0, form.Opacity);

            DoubleClick(form);
            Func<bool> listed = () => File.Exists(opened) && File.ReadAllText(opened).Contains("ExecuteLog.txt");
            // Polls up to 50 times, 100 ms apart (about 5 seconds), for the opener log to name
            // ExecuteLog.txt; opening runs asynchronously, so a single check could miss it.
            for (int i = 0; i < 50 && !listed(); i++) System.Threading.Thread.Sleep(100);
            form.Close();
            // Cleared before the assert so a failing test does not leave the variable set.
            Environment.SetEnvironmentVariable("XDG_OPEN_LOG", null);
            Assert.True(listed());
        }

        [Fact]
        public void Z5_MissingInstallPath_IsShownAndNothingRuns()
        {
            // With the install-path key gone, every step must be refused; the missing
            // administrator marker shows the checks after that point never ran.
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\GarroBex Corp.\JalleLio");

            string result = str_Run("FileDelete", "RegBackUp", "RegEnvRecovery", "RegEnvDelete");

            Assert.Contains("JalleLioレジストリが存在しません。全ての処理を中断します。", result);
            Assert.DoesNotContain("★管理者権限", result);
            // ログフォルダが無くても、結果のダブルクリックで落ちない
            str_RunForm(out Form form);
            DoubleClick(form);
            form.Close();
        }

        /// <summary>
        /// Calls the protected OnMouseDoubleClick of txt_Result through reflection, raising its
        /// double-click handler with a left-button, two-click event at (9, 9) without real input.
        /// </summary>
        static void DoubleClick(Form form) => typeof(Control).GetMethod("OnMouseDoubleClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .Invoke(form.Controls.Find("txt_Result", true).Single(), new object[] { new MouseEventArgs(MouseButtons.Left, 2, 9, 9, 0) });

        [Fact]
        public void Z5_CancelAtThePrompt_RunsNoStep()
        {
            Directory.CreateDirectory(inst + "_SecureWare");
            Switches["bolC_ExecuteOkCancel"] = true;
            // モーダルの確認と続く警告に、キャンセルで答える
            var answer = new Timer { Interval = 300 };
            // The Windows Forms timer ticks on the UI thread even inside a modal dialog's message
            // loop, so every open modal form is cancelled, the confirmation and then the warning.
            answer.Tick += (s, e) => { foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) if (f.Modal) f.DialogResult = DialogResult.Cancel; };
            answer.Start();
            string result = str_Run("FileDelete");
            answer.Dispose();

            Assert.StartsWith("処理をキャンセルしました。", result);
            Assert.True(Directory.Exists(inst + "_SecureWare"));
            // No execute log anywhere means cancelling stops before any logging starts.
            Assert.Empty(Directory.GetFiles(inst, "ExecuteLog.txt", SearchOption.AllDirectories));
        }

        [DllImport("libc")] static extern int seteuid(uint uid);
        [DllImport("libc")] static extern int chmod(string path, int mode);

        [Fact]
        public void NotAdmin_KeepsSecureWareAndReportsTheRefusedKeyDelete()
        {
            // 実効 UID を nobody に落として走らせる。書けるのはログ先だけで、レジストリと _SecureWare は root のもの
            Directory.CreateDirectory(inst + "_SecureWare");
            Directory.CreateDirectory(inst + "Setup/logs");
            // 0x1FF is mode 777, so the unprivileged user can write logs there while everything
            // else stays owned by root.
            chmod(inst + "Setup/logs", 0x1FF);
            using (var key = Registry.LocalMachine.CreateSubKey(NEC + @"\" + PKI)) key.SetValue("installdir", @"C:\x\");
            using (new Form()) { } // X への接続は root のうちに

            // 65534 is the nobody account; the assert makes sure the drop really happened before
            // the run.
            Assert.Equal(0, seteuid(65534));
            string result;
            // finally restores root even if the run throws, so the cleanup and later tests keep
            // full rights.
            try { result = str_Run("FileDelete", "RegEnvDelete"); } finally { seteuid(0); }

            Assert.Contains("管理者権限で実行していない為、(Navi)_SecureWareフォルダを削除しません。", result);
            Assert.True(Directory.Exists(inst + "_SecureWare"));
            Assert.Contains(PKI + "の削除：許可されていない操作を実行しようとしました。", result);
            // The key must still exist, proving the refused delete changed nothing.
            Assert.NotNull(Registry.LocalMachine.OpenSubKey(NEC + @"\" + PKI));
        }

        static void AddUninstall(string name, string publisher)
        {
            // Adds " 共存版" after the name, so the matching in Z3 has to accept a display name that
            // contains the product name, not only one equal to it.
            using (var key = Registry.LocalMachine.CreateSubKey(Uninstall + @"\{6A1B2C3D-0000-4E5F-8A9B-123456789ABC}"))
            { key.SetValue("DisplayName", name + " 共存版"); key.SetValue("Publisher", publisher); }
        }
    }
}

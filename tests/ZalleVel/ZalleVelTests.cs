using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace Tests.ZalleVel
{
    /// <summary>
    /// 修正プログラム（frm_FileRegEnv_DeleteRecovery）を Main と同じように作り、Xvfb 上で表示して結果まで走らせる。
    /// </summary>
    public class ZalleVelTests
    {
        public ZalleVelTests() { TestEnv.Init(); }

        /// <summary>フォームを表示し、Shown の処理が終わった後の結果テキストを返す</summary>
        internal static string str_RunForm(out Form form)
        {
            form = new global::ZalleVel.frm_FileRegEnv_DeleteRecovery();
            form.Show();
            Application.DoEvents();
            return form.Controls.Find("txt_Result", true).Single().Text;
        }

        [Fact]
        public void DefaultSwitches_RunToResultAndWriteExecuteLog()
        {
            var inst = TestEnv.NewDir("inst") + Path.DirectorySeparatorChar;
            using (var key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\GarroBex Corp.\JalleLio"))
                key.SetValue("InstallPath", inst);

            string result = str_RunForm(out Form form);
            form.Close();

            Assert.Contains("ログ出力先", result);
            Assert.Contains("自動で閉じます", result);
            var log = Directory.GetFiles(inst, "ExecuteLog.txt", SearchOption.AllDirectories).Single();
            Assert.Contains("【レジストリの削除処理開始】", File.ReadAllText(log));
        }
    }
}

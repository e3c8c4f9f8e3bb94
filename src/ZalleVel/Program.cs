/*
 * Starts the ZalleVel Windows Forms app with visual styles on an STA thread and runs
 * frm_FileRegEnv_DeleteRecovery as the main form until it closes.
 */
using System;
using System.Windows.Forms;

namespace ZalleVel {
  static class Program {
    /// <summary>
    /// アプリケーションのメイン エントリ ポイント
    /// </summary>
    [STAThread]
    static void Main() {
      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);
      Application.Run(new frm_FileRegEnv_DeleteRecovery());
    }
  }
}

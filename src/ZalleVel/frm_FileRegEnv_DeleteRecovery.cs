/*
 * Runs a one-shot maintenance pass when the form is first shown. It requires the JalleLio install
 * path to be known, then creates a per-run log folder and runs up to four steps chosen by the
 * execute_type flags: inspecting and deleting a folder beside the install path, backing up a
 * registry hive, restoring a registry value and SWPENV when a matching uninstall entry is found,
 * and deleting that key and variable. Each step appends timestamped lines to the shared strb
 * buffer, which finally fills the text box and ExecuteLog.txt. Afterwards the form can close
 * itself on a timer, and it stays invisible unless bolC_FormVisible is set.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using GalveVia;
using static GalveVia.class_Standard_LorviDorFunction_Aggregate;
using static GalveVia.class_Standard_Instance;
using static GalveVia.class_Standard_Instance.DB_Instance;
using static GalveVia.class_From_Control_DefaultSettings;
using static GalveVia.class_From_Control_DefaultSettings_instance;
using static GalveVia.class_InformationGet;
using StringBuilder = GalveVia.class_Standard_Instance.StringBuilder_MR;
using ValdaLor;
using System.Data;

namespace ZalleVel {
  public partial class frm_FileRegEnv_DeleteRecovery : Form {
    /// <summary>
    /// Stays null unless Shown finds an install path; every dir/tree output, the hive backup and
    /// ExecuteLog.txt are built from it.
    /// </summary>
    string logDir { get; set; }
    /// <summary>
    /// p_int_Get_OS_Bit picks the layout: 32 gives the plain Program Files folder, and any other
    /// value gives Program Files (x86).
    /// </summary>
    string nec_SWPEBEUT { get => p_int_Get_OS_Bit == 32 ? @"C:\Program Files\NEC\SWPEBEUT" : @"C:\Program Files (x86)\NEC\SWPEBEUT"; }
    /// <summary>
    /// The same bitness test picks the key: on a 64-bit OS the WOW6432Node path is used, so backup
    /// and deletion act on the 32-bit view of the key.
    /// </summary>
    string NEC_RegKeyName { get => p_int_Get_OS_Bit == 32 ? @"HKEY_LOCAL_MACHINE\SOFTWARE\NEC" : @"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\NEC"; }
    string nec_CMDB { get => @"C:\ProgramData\NEC\swpebeut\CMDB"; }

    /// <summary>
    /// Sole output buffer for the run; every fn_ step and bol_DirExistsCheck only appends to it,
    /// and Shown copies it out once at the end.
    /// </summary>
    StringBuilder strb = new StringBuilder();

    #region 初期化
    public frm_FileRegEnv_DeleteRecovery() {
      InitializeComponent();
      this.Icon = ValdaLor.class_Rsources.icon_jallelio;
    }

    /// <summary>
    /// Prefix for each log line, in the form "[yyyy/MM/dd HH:mm:ss.fff] " with a trailing space,
    /// evaluated anew on each read.
    /// </summary>
    private string t => DateTime.Now.ToString("[yyyy/MM/dd HH:mm:ss.fff]") + " ";

    private void frm_FileRegEnv_DeleteRecovery_Load(object sender, EventArgs e) {
      // Lets Escape close the form and has the resize helper keep txt_Result in step with the form
      // size.
      class_From_Control_DefaultSettings.this_ESC_Close(this);
      Control_Resize_SizeLocation_Change __Control_Resize_SizeLocation_Change = new Control_Resize_SizeLocation_Change(this);
      __Control_Resize_SizeLocation_Change.Add_HW(this.txt_Result, 1);
    }

    private void frm_FileRegEnv_DeleteRecovery_Shown(object sender, EventArgs e) {
      // A blank or missing install path stops everything: no log folder is made, logDir stays
      // null, and only the message is shown.
      if (string.IsNullOrWhiteSpace(class_Path_And_Name.GetRegistory.JalleLio.InstallPath)) {
        strb.AppendLine("{0}JalleLioレジストリが存在しません。全ての処理を中断します。", t);
        txt_Result.Text = strb.ToString();
      } else {
        // Folder name is the logs directory, then the form caption, then a seconds-resolution
        // stamp such as 20240101_093000. Runs started within the same second share a folder.
        logDir = class_Path_And_Name.Dir.logs + this.Text + @"\" + DateTime.Now.ToString("yyyyMMdd_HHmmss");
        // Short-circuit: with bolC_ExecuteOkCancel false (its default) the confirmation dialog is
        // never shown and processing starts at once.
        if (execute_type.Default.bolC_ExecuteOkCancel == false || bol_MsgBox_OKCancel_Q(this.Text + " 処理を開始します。", null, MessageBoxIcon.Question) == true) {
          // logDir must exist before the steps' dir/tree redirection, reg save and the log writer use it.
          bol_CreateDirectory(logDir, true);
          strb.AppendLine("{0}★管理者権限：{1}", t, p_bol_Admin);
          strb.AppendLine();

          // Order matters: the hive backup runs before recovery or deletion change the key. With
          // the defaults True/True/False/True, files are handled, the backup is taken and the key
          // and variable are deleted, while recovery is skipped.
          if (execute_type.Default.bolC_FileDelete) fn_FileDelete();
          if (execute_type.Default.bolC_RegBackUp) fn_RegBackUp();
          if (execute_type.Default.bolC_RegEnvRecovery) fn_RegEnvRecovery();
          if (execute_type.Default.bolC_RegEnvDelete) fn_RegEnvDelete();

          strb.AppendLine("{0}ログ出力先：{1}", t, logDir);

          // The text box gets the buffer before the file write, so the results still show if
          // writing ExecuteLog.txt throws. The file is opened for append in UTF-8.
          txt_Result.Text = strb.ToString();
          using (System.IO.StreamWriter writer = new System.IO.StreamWriter(logDir + @"\" + "ExecuteLog.txt", true, System.Text.Encoding.UTF8)) {
            writer.Write(strb.ToString());
          }
        } else {
          // Cancelling creates no log folder and writes no log file; the message is shown only in
          // the dialog and the text box.
          string message = "処理をキャンセルしました。\r\n処理を再度開始する場合はアプリケーションを開き直して下さい。";
          MsgBox_W(message);
          txt_Result.Text = message;
        }
      }
      btn_Close.Select();//単にfocusだけだとformが開き直した時に効かないので(要は初回のみ有効)selectとセットにしておく
      btn_Close.Focus();
      // Runs even after an abort or a cancel. With the designer interval of 10000 ms the note
      // reads 10 seconds, and the first Tick closes the form.
      if (execute_type.Default.bolC_AutoClose) {
        txt_Result.AppendText("\r\n\r\n★この画面は" + ToStr(timer_close.Interval / 1000) + "秒後に自動で閉じます。");
        timer_close.Start();
      }
      // The designer sets Opacity to 0, so unless this flag is on, the form runs unseen and is
      // also removed from the taskbar.
      if (execute_type.Default.bolC_FormVisible) {
        this.Opacity = 1.0;
        this.TopMost = true;
        this.Update();

      } else {
        this.ShowInTaskbar = false;
      }
    }

    /// <summary>
    /// path(dir)を情報取得
    /// </summary>
    /// <param name="path"></param>
    /// <param name="logName"></param>
    /// <returns></returns>
    private bool bol_DirExistsCheck(string path, string logName) {
      // Returns true only when the folder exists, and callers use that result to decide whether to
      // delete or restore. File and folder counts are recursive, and both listings are appended
      // with >> into logDir, so logDir must already exist.
      strb.AppendLine("{0}確認対象：{1}", t, path);
      if (System.IO.Directory.Exists(path) == true) {
        strb.AppendLine("{0}フォルダは存在します。フォルダ数：{1} ファイル数：{2}", t,
          System.IO.Directory.EnumerateDirectories(path, "*.*", System.IO.SearchOption.AllDirectories).Count(),
          System.IO.Directory.EnumerateFiles(path, "*.*", System.IO.SearchOption.AllDirectories).Count());
        str_CommandExecute(@"dir /s """ + path + @""" >> """ + logDir + @"\" + logName + @"_dir.txt""", false, System.Diagnostics.ProcessWindowStyle.Hidden);
        str_CommandExecute(@"tree /f """ + path + @""" >> """ + logDir + @"\" + logName + @"_tree.txt""", false, System.Diagnostics.ProcessWindowStyle.Hidden);
        return true;
      } else {
        strb.AppendLine("{0}フォルダは存在しません。", t);
        return false;
      }
    }

    /// <summary>
    /// ファイル削除処理開始
    /// </summary>
    private void fn_FileDelete() {
      #region Navi_SecureWare
      // Sibling of the install folder, e.g. C:\JalleLio gives C:\JalleLio_SecureWare.
      string dirNavi_SecureWare = class_Path_And_Name.GetRegistory.JalleLio.InstallPath + "_SecureWare";

      strb.AppendLine("{0}【(Navi)_SecureWareフォルダの確認/削除処理開始】", t);
      // Deletion is tried only with admin rights and only when the folder exists; without admin
      // rights the folder is neither listed nor deleted.
      if (p_bol_Admin == true) {
        //▼フォルダが存在していたら「dir及びtree」で情報取得してファイルを削除
        if (bol_DirExistsCheck(dirNavi_SecureWare, "(削除前)Navi_SecureWare") == true)
          strb.AppendLine("{0}フォルダ削除結果：{1}", t, bol_File_And_Directory_Delete(dirNavi_SecureWare, false, true, false));
      } else {
        strb.AppendLine("{0}管理者権限で実行していない為、(Navi)_SecureWareフォルダを削除しません。", t);
      }
      #endregion Navi_SecureWare
      strb.AppendLine();

      #region Navi_swpkiadk
      // The _swpkiadk sibling is only listed and is never deleted.
      string dirNavi_swpkiadk = class_Path_And_Name.GetRegistory.JalleLio.InstallPath + "_swpkiadk";

      strb.AppendLine("{0}【(Navi)_swpkiadkフォルダの確認処理開始】", t);
      //▼フォルダが存在していたら「dir及びtree」で情報取得
      bol_DirExistsCheck(dirNavi_swpkiadk, "(確認)Navi_swpkiadk");
      strb.AppendLine();
      #endregion Navi_swpkiadk
    }

    /// <summary>
    /// レジストリ取得処理開始
    /// </summary>
    private void fn_RegBackUp() {
      strb.AppendLine("{0}【レジストリの確認/バックアップ処理開始】", t);
      // Logs the current installdir and swpenv_getenv values before any later step can change
      // them.
      strb.AppendLine("{0}installdir：{1}", t, class_Path_And_Name.GetRegistory.SecureWare.installdir);
      strb.AppendLine("{0}swpenv_getenv：{1}", t, class_Path_And_Name.GetRegistory.SecureWare.swpenv_getenv);

      strb.AppendLine("{0}レジストリのバックアップを保存します。", t);
      strb.AppendLine("{0}対象レジストリ：{1}", t, NEC_RegKeyName);
      // Registry.LocalMachine needs a path relative to the hive, so the HKEY_LOCAL_MACHINE\ prefix
      // is stripped, leaving for example SOFTWARE\WOW6432Node\ followed by the vendor key. The key
      // is opened read-only.
      Microsoft.Win32.RegistryKey rkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(NEC_RegKeyName.Replace(@"HKEY_LOCAL_MACHINE\", ""), false);
      if (rkey == null) {
        strb.AppendLine("{0}Key NotExists.", t);
      } else {
        if (rkey.SubKeyCount == 0) {
          strb.AppendLine("{0}SubKey NotExists.", t);
        } else {
          foreach (string sname in rkey.GetSubKeyNames()) strb.AppendLine("{0}SubKey：{1}", t, sname);
        }
        rkey.Close();
      }
      try {
        // Success is judged from the output file rather than the command: a missing file or a file
        // of 0 bytes is reported as a failed backup.
        str_CommandExecute(@"reg save " + NEC_RegKeyName + @" " + str_DoubleQuart(logDir + @"\" + "RegBackUp.hiv"), true, System.Diagnostics.ProcessWindowStyle.Hidden);
        if (System.IO.File.Exists(logDir + @"\" + "RegBackUp.hiv") == false) {
          strb.AppendLine("{0}バックアップデータは存在しません。管理者権限で実行していないか、レジストリが存在しません。", t);
        } else {
          if (new System.IO.FileInfo(logDir + @"\" + "RegBackUp.hiv").Length == 0) {
            strb.AppendLine("{0}バックアップデータは0KBです。管理者権限で実行していないか、レジストリが存在しません。", t);
          } else {
            strb.AppendLine("{0}レジストリバックアップを保存しました。", t);
          }
        }
        strb.AppendLine();
      } catch (Exception ex) {
        // An exception here reaches only the console; nothing is added to strb, so the log shows
        // no backup result.
        class_Developer_LorviDor.Console_Write(ex, System.Reflection.MethodBase.GetCurrentMethod());
      }
    }

    /// <summary>
    /// レジストリ、環境変数 復元。
    /// フォルダが存在する、電子入札対応システムが存在するの場合
    /// </summary>
    private void fn_RegEnvRecovery() {
      strb.AppendLine("{0}【(NEC)SWPEBEUTフォルダの確認処理開始】", t);
      // Both folder checks run first, and their results later gate the registry part and the
      // environment part of the restore separately.
      bool bolNec_SWPEBEUT = bol_DirExistsCheck(nec_SWPEBEUT, "(確認)nec_SWPEBEUT");
      strb.AppendLine();

      strb.AppendLine("{0}【(NEC)CMDBフォルダの確認処理開始】", t);
      bool bolNec_CMDB = bol_DirExistsCheck(nec_CMDB, "(確認)nec_CMDB");
      strb.AppendLine();

      bool bolElectronicBid = false;//この変数がTrueだと復元処理する
      #region 電子入札対応システムがあるか
      try {
        strb.AppendLine("{0}【電子入札対応システムの存在確認処理開始】", t);
        // Matches uninstall entries whose DisplayName and Publisher both contain the searched
        // texts (tested with bol_Including); one or more matches turn the restore on.
        System.Data.DataTable dt = class_GetDefaultDB.GetData_CurrentVersion_Uninstall();
        strb.AppendLine("{0}プログラム数：{1}", t, dt.Rows.Count);
        EnumerableRowCollection<DataRow> rowsElectronicBid = dt.AsEnumerable().Where(w => bol_Including(w.Field<string>("DisplayName"), @"電子入札対応システム") && bol_Including(w.Field<string>("Publisher"), @"NEC"));
        if (rowsElectronicBid.Count() > 0) {
          #region 存在
          foreach (DataRow dr in rowsElectronicBid) {
            strb.AppendLine("{0}電子入札対応システム情報", t);
            strb.AppendLine("{0}GUID            : {1}", t, dr["GUID"]);
            strb.AppendLine("{0}DisplayName     : {1}", t, dr["DisplayName"]);
            strb.AppendLine("{0}DisplayVersion  : {1}", t, dr["DisplayVersion"]);
            strb.AppendLine("{0}InstallDate     : {1}", t, dr["InstallDate"]);
            strb.AppendLine("{0}InstallSource   : {1}", t, dr["InstallSource"]);
            strb.AppendLine("{0}Publisher       : {1}", t, dr["Publisher"]);
            strb.AppendLine("{0}UninstallString : {1}", t, dr["UninstallString"]);
            strb.AppendLine();
          }
          bolElectronicBid = true;
          #endregion 存在
        } else {
          #region 不存在
          strb.AppendLine("{0}共存するタイプの電子入札対応システムは導入されていません。", t);
          #endregion 不存在
        }
      } catch (Exception ex) {
        // If reading the uninstall data throws, bolElectronicBid stays false, so the whole restore
        // falls through to the skip branch.
        strb.AppendLine("{0}Error!電子入札対応システム情報の確認中にエラーが発生しました。{1}", t, ex.Message);
      }
      strb.AppendLine();
      #endregion 電子入札対応システムがあるか

      if (bolElectronicBid == true) {
        #region レジストリ
        strb.AppendLine("{0}【レジストリの確認/復元処理開始】", t);
        strb.AppendLine("{0}電子入札対応システムが存在する為レジストリを復元します。", t);
        // installdir is rewritten only when it differs from nec_SWPEBEUT, but swpenv_getenv is
        // deleted whenever the folder exists.
        if (bolNec_SWPEBEUT == true) {
          // Trailing separators are trimmed (InstallPath-style reads end in '/' under Mono) and case
          // ignored, so C:\Program Files\NEC\SWPEBEUT\ equals the default.
          if (class_Path_And_Name.GetRegistory.SecureWare.installdir.Trim(new char[] { '\\', '/' }).ToLower().Trim() == nec_SWPEBEUT.ToLower().Trim()) {
            strb.AppendLine("{0}installdirは既にNECデフォルト値です。", t);
          } else {
            //レジストリの値ではなく、現状でのPath判定
            strb.AppendLine("{0}installdirの復元：{1}", t, bol_SetRegistry__HKEY_LOCAL_MACHINE(@"SOFTWARE\NEC\SecureWare/PKIｱﾌﾟﾘｹｰｼｮﾝ開発ｷｯﾄ", "installdir", nec_SWPEBEUT, Microsoft.Win32.RegistryValueKind.String));
          }
          strb.AppendLine("{0}swpenv_getenvの削除：{1}", t, bol_DeleteRegistry_One__HKEY_LOCAL_MACHINE(@"SOFTWARE\NEC\SecureWare/PKIｱﾌﾟﾘｹｰｼｮﾝ開発ｷｯﾄ", "swpenv_getenv"));
        } else {
          strb.AppendLine("{0}Error!電子入札対応システムが存在するにもかかわらず復元先が存在しません。", t);
          strb.AppendLine("{0}→本来あるべきフォルダ：{1}", t, nec_SWPEBEUT);
        }
        strb.AppendLine();
        #endregion レジストリ

        #region 環境変数
        strb.AppendLine("{0}【環境変数の確認/復元処理開始】", t);
        strb.AppendLine("{0}存在の有無：{1}", t, class_Share.IsEnvironmentVariableReady());
        strb.AppendLine("{0}値：{1}", t, bol_GetSystemEnvironmentVariable("SWPENV"));
        strb.AppendLine("{0}電子入札対応システムが存在する為環境変数を復元します。", t);
        if (bolNec_CMDB == true) {
          // Only backslashes are trimmed here, so a value equal to nec_CMDB with a trailing
          // backslash, in any letter case, counts as already correct and is left alone.
          if (bol_GetSystemEnvironmentVariable("SWPENV").Trim(new char[] { '\\' }).ToLower().Trim() == nec_CMDB.ToLower().Trim()) {
            strb.AppendLine("{0}SWPENVは既にNECデフォルト値です。", t);
          } else {
            //レジストリの値ではなく、現状でのPath判定
            strb.AppendLine("{0}SWPENVの復元：{1}",t , bol_SetSystemEnvironmentVariable(@"SWPENV", nec_CMDB));
          }
        } else {
          strb.AppendLine("{0}Error!電子入札対応システムが存在するにもかかわらず復元先が存在しません。", t);
          strb.AppendLine("{0}→本来あるべきフォルダ：{1}", t, nec_CMDB);
        }
        strb.AppendLine();
        #endregion 環境変数
      } else {
        #region スキップ
        strb.AppendLine("{0}【レジストリ,環境変数 確認/復元処理のスキップ】", t);
        strb.AppendLine("{0}共存するタイプの電子入札対応システムは導入されていません。", t);
        strb.AppendLine("{0}レジストリ, 環境変数の処理をスキップします。", t);
        strb.AppendLine();
        #endregion スキップ
      }
    }

    /// <summary>
    /// レジストリ、環境変数 指定された物を必ず削除する
    /// </summary>
    private void fn_RegEnvDelete() {
      #region レジストリ
      strb.AppendLine("{0}【レジストリの削除処理開始】", t);
      // Built from NEC_RegKeyName, so on a 64-bit OS this subkey lies under WOW6432Node.
      string keyName = NEC_RegKeyName + "\\SecureWare/PKIｱﾌﾟﾘｹｰｼｮﾝ開発ｷｯﾄ";
      Microsoft.Win32.RegistryKey rkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyName.Replace(@"HKEY_LOCAL_MACHINE\", ""), false);
      strb.AppendLine("{0}存在の有無：{1}", t, rkey != null);
      // The key is opened only to test that it exists; it is closed at once, and the later null
      // test still uses the variable.
      rkey?.Close();
      string message;
      if (rkey == null) {
        strb.AppendLine("{0}レジストリは存在しない為、処理をスキップします。", t);
      } else {
        strb.AppendLine("{0}レジストリを削除します。", t);
        strb.AppendLine("{0}対象レジストリ：{1}", t, keyName);
        // The success text is passed in by ref. If the helper replaces it and the process lacks
        // admin rights, the log shows a permission message in its place.
        message = "成功";
        bol_DeleteRegistry_Key__HKEY_LOCAL_MACHINE(keyName, ref message);
        if (message != "成功" && p_bol_Admin == false) message = "許可されていない操作を実行しようとしました。";
        strb.AppendLine("{0}SecureWare/PKIｱﾌﾟﾘｹｰｼｮﾝ開発ｷｯﾄの削除：{1}", t, message);
      }
      strb.AppendLine();
      #endregion レジストリ

      #region 環境変数
      strb.AppendLine("{0}【環境変数の確認/削除処理開始】", t);
      strb.AppendLine("{0}存在の有無：{1}", t, class_Share.IsEnvironmentVariableReady());
      // The variable is read and deleted only when class_Share.IsEnvironmentVariableReady() is
      // true; otherwise the step is logged as skipped.
      if (class_Share.IsEnvironmentVariableReady()) {
        strb.AppendLine("{0}値：{1}", t, bol_GetSystemEnvironmentVariable("SWPENV"));
        message = "成功";
        bol_DeleteSystemEnvironmentVariable("SWPENV", ref message);
        strb.AppendLine("{0}SWPENVの削除：{1}", t, message);
      } else {
        strb.AppendLine("{0}環境変数は存在しない為、処理をスキップします。", t);
      }
      strb.AppendLine();
      #endregion 環境変数
    }

    /// <summary>
    /// The button and the auto-close timer end the form the same way, by closing it directly.
    /// </summary>
    private void btn_Close_Click(object sender, EventArgs e) => Close();
    private void timer_close_Tick(object sender, EventArgs e) => Close();

    private void txt_Result_MouseDoubleClick(object sender, MouseEventArgs e) {
      TopMost = false;
      // Opens the log folder of this run in Explorer (xdg-open under Mono); TopMost is dropped first so
      // the window can come to the front. Without a log folder the failure is only written to the console.
      int_ProcessStart(logDir, null);
    }
    #endregion 初期化
  }
}

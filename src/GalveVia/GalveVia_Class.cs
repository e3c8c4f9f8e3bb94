/*
 * Helpers for a Windows Forms program. They build DataTables from XML resources and from the
 * machine's uninstall registry key, and take snapshots of monitors, the active network adapter and
 * running processes. Developer utilities add logging, error dialogs and guarded calls. Every
 * settings property goes through Standard.GetString, which reloads the assembly's config file on
 * each read, so logging flags take effect without a restart. Transactional file work pairs
 * TransactionFile, which opens an ambient TransactionScope, with operations that know how to undo
 * themselves.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Xml;
using System.Xml.Linq;
using System.Data; // DataTable, DataRow
using Microsoft.Win32; // RegistryKey
using System.Windows.Forms;
using GalveVia.db.MR;
using GalveVia.db;
using ChinhDo.Transactions.FileManager;

namespace GalveVia
{
#region 基本機能
#region 基本機能.この一覧表に無い場合はここから。
  public static class class_GetDefaultDB
  {
    /// <summary>
    /// Each getter parses a fresh DataTable from the XML text held in the named resource, so
    /// callers never share a table.
    /// </summary>
    public static DataTable GetData_m_japanPrimeMinister() { return convertStringToDataTable(ResDefaultDB.m_japanPrimeMinister); }
    public static DataTable GetData_m_tags() { return convertStringToDataTable(ResDefaultDB.m_tags); }

    /// <summary>
    /// Builds one row per uninstall entry under HKLM that has a non-blank DisplayName. Any
    /// exception returns an empty, schema-less DataTable instead of a partial
    /// CurrentVersion_UninstallDataTable.
    /// </summary>
    public static DataTable GetData_CurrentVersion_Uninstall()
    {
      CurrentVersion_UninstallDataTable o_Entity = new CurrentVersion_UninstallDataTable();
      var str_RegPath               = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
      var sstr_SearchFolders        = (string[])null;
      var str_Error_CurrentFolderName = (string)null;
      // If the Uninstall key cannot be opened, key is null, GetSubKeyNames throws, and the catch
      // below returns an empty table.
      try
      {
        using (RegistryKey key = Registry.LocalMachine.OpenSubKey(str_RegPath))
        {
          foreach (var str_FolderName in key.GetSubKeyNames())
          {
            using (RegistryKey SubKey = Registry.LocalMachine.OpenSubKey(str_RegPath + @"\" + str_FolderName, false))
            {
              // Both values are recorded before the DisplayName check, so the catch can report the
              // last subkey opened, even one that was being skipped.
              sstr_SearchFolders    = SubKey.GetSubKeyNames();
              str_Error_CurrentFolderName = str_FolderName;
              if (String.IsNullOrWhiteSpace(class_Standard_LorviDorFunction_Aggregate.ToStr(SubKey.GetValue("DisplayName")))) continue;

              var dr            = o_Entity.NewRow();
              // For key names such as "{...}", the GUID column takes what str_Pinch returns for
              // the braces. Other names leave GUID unset.
              if (class_Standard_LorviDorFunction_Aggregate.bol_Including(str_FolderName, "{")) dr["GUID"]   = class_Standard_LorviDorFunction_Aggregate.str_Pinch(str_FolderName, "{", "}");
              // Copies the raw registry object, not its string form, into the column of the same
              // name. Blank or missing values leave the column at its default.
              var actSetObj_DS   = new Action<string>(s_KeyName =>
              {
                var str     = class_Standard_LorviDorFunction_Aggregate.ToStr(SubKey.GetValue(s_KeyName));
                if (!String.IsNullOrWhiteSpace(str)) dr[s_KeyName] = SubKey.GetValue(s_KeyName);
              });
              actSetObj_DS("DisplayName");
              actSetObj_DS("Comments");
              actSetObj_DS("DisplayVersion");
              actSetObj_DS("InstallSource");
              actSetObj_DS("Publisher");
              actSetObj_DS("UninstallString");
              // InstallDate is parsed by dtt_Parse whenever the value exists, even if it is blank.
              var o_InstallDate   = SubKey.GetValue("InstallDate");
              if (o_InstallDate != null) dr["InstallDate"] = class_Standard_LorviDorFunction_Aggregate.dtt_Parse(o_InstallDate);
              o_Entity.Rows.Add(dr);
            }
          }
          return o_Entity;
        }
      }
      catch (Exception ex)
      {
        GalveVia.class_Developer_LorviDor.Console_Write(ex, System.Reflection.MethodBase.GetCurrentMethod());
        // Diagnostic aid: it prints how many child keys the failing entry had and their names,
        // then falls through to the empty result.
        if (sstr_SearchFolders != null)
        {
          Console.WriteLine("{0}.Length:{1}", str_Error_CurrentFolderName, sstr_SearchFolders.Length);
          foreach (var str in sstr_SearchFolders) Console.WriteLine(str);
        }
        return new DataTable();
      }
    }
    /// <summary>
    /// Reads the whole XML string into a DataSet and keeps only the first table. XML that yields no
    /// table makes Tables[0] throw, and that exception reaches the caller.
    /// </summary>
    static DataTable convertStringToDataTable(string xmlString)
    {
      DataSet dataSet = new DataSet();

      System.IO.StringReader stringReader = new System.IO.StringReader(xmlString);
      dataSet.ReadXml(stringReader);

      return dataSet.Tables[0];
    }
  }
#endregion
#region クラス. M O N I T O R
  /// <summary>CreateDate:2015/11/1   UpdateDate:2015/11/13</summary>
  public class class_Monitor
  {
    public struct struct_Monitor
    {
      public int int_x;             // モニターの左上の位置
      public int int_y;             // モニターの左上の位置
      public long lng_Resolution;    // ピクセル数
      public int int_Width;         // 解像度。横。ピクセル数
      public int int_Height;        // 解像度。縦。ピクセル数
      public int int_WorkingArea_Width; // タスクトレイを除いた表示領域の解像度。横。ピクセル数
      public int int_WorkingArea_Height; // タスクトレイを除いた表示領域の解像度。縦。ピクセル数
      public int int_WorkingArea_x; // タスクトレイを除いた表示領域の左上の位置
      public int int_WorkingArea_y; // タスクトレイを除いた表示領域の左上の位置
    }
    /// <summary>
    /// Filled once in the constructor, in the order Screen.AllScreens reports. It is not refreshed
    /// when displays change.
    /// </summary>
    public System.Collections.Generic.List<struct_Monitor> sL_Monitor;

    public class_Monitor()
    {
      sL_Monitor = new System.Collections.Generic.List<struct_Monitor>();
      foreach (Screen o_Screen in Screen.AllScreens)
      {
        struct_Monitor o_Monitor;
        o_Monitor.int_x           = o_Screen.Bounds.X;
        o_Monitor.int_y           = o_Screen.Bounds.Y;
        // Pixel count of the full bounds, not the working area. For example, 1920 × 1080 gives
        // 2073600.
        o_Monitor.lng_Resolution   = o_Screen.Bounds.Width * o_Screen.Bounds.Height;
        o_Monitor.int_Width       = o_Screen.Bounds.Width;
        o_Monitor.int_Height       = o_Screen.Bounds.Height;
        o_Monitor.int_WorkingArea_Width = o_Screen.WorkingArea.Width;
        o_Monitor.int_WorkingArea_Height = o_Screen.WorkingArea.Height;
        o_Monitor.int_WorkingArea_x = o_Screen.WorkingArea.X;
        o_Monitor.int_WorkingArea_y = o_Screen.WorkingArea.Y;
        sL_Monitor.Add(o_Monitor);
      }
    }
  }
#endregion
#region クラス. NetworkInformation
  /// <summary>CreateDate:2015/5/1   UpdateDate:2015/11/13</summary>
  public class class_NetworkInformation
  {
    /// <summary>
    /// Set true only when at least one interface passed the filter below. When it stays false,
    /// every other field keeps its initial value.
    /// </summary>
    public bool bol_Success = false;
    public string str_Name       = null;
    public string str_Description  = null;
    public string str_Type       = null;
    public long lng_Speed        = 0;
    public string str_MACaddress   = null;
    public System.Collections.Generic.List<string> list_str_Address    = null;
    public System.Collections.Generic.List<string> list_str_IPv4Mask    = null;
    public System.Collections.Generic.List<string> list_str_DnsAddress   = null;
    public System.Collections.Generic.List<string> list_str_DhcpServerAddress = null;
    public System.Collections.Generic.List<string> list_str_GatewayAddress  = null;
    public System.Collections.Generic.List<string> list_str_WinsServersAddress = null;
    public long lng_BytesRecv          = 0;
    public long lng_BytesSend          = 0;
    public long lng_UnicastPacketsRecv   = 0;
    public long lng_UnicastPacketsSend   = 0;

    public class_NetworkInformation()
    {
      // When class_InformationGet reports no network, the object stays in its default,
      // unsuccessful state.
      if (!class_InformationGet.p_bol_Network)
      {
        class_Developer_LorviDor.Console_Write("class_NetworkInformation \r\n ネットワークに接続されていません。");
        return;
      }
      System.Net.NetworkInformation.NetworkInterface[] Ni = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();
      foreach (System.Net.NetworkInformation.NetworkInterface item in Ni)
      {
        // Only interfaces that are up and are neither loopback nor tunnel qualify. When several
        // qualify, each one overwrites the fields, so the object ends up describing the last one
        // enumerated.
        if (item.OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up &&
          item.NetworkInterfaceType != System.Net.NetworkInformation.NetworkInterfaceType.Loopback &&
          item.NetworkInterfaceType != System.Net.NetworkInformation.NetworkInterfaceType.Tunnel)
        {
          this.str_Name = item.Name;
          this.str_Description = item.Description;
          this.str_Type = item.NetworkInterfaceType.ToString();
          this.lng_Speed = item.Speed;
          this.str_MACaddress = item.GetPhysicalAddress().ToString();

          System.Net.NetworkInformation.IPInterfaceProperties ip = item.GetIPProperties();
          if (ip != null)
          {
            // The lists are recreated for every qualifying interface, so addresses from earlier
            // interfaces do not accumulate.
            this.list_str_Address = new System.Collections.Generic.List<string>();
            this.list_str_IPv4Mask = new System.Collections.Generic.List<string>();
            this.list_str_DnsAddress = new System.Collections.Generic.List<string>();
            this.list_str_DhcpServerAddress = new System.Collections.Generic.List<string>();
            this.list_str_GatewayAddress = new System.Collections.Generic.List<string>();
            this.list_str_WinsServersAddress = new System.Collections.Generic.List<string>();

            // Address and mask are added in pairs, so index i in list_str_Address matches index i
            // in list_str_IPv4Mask.
            foreach (System.Net.NetworkInformation.UnicastIPAddressInformation unicastAddress in ip.UnicastAddresses)
            {
              this.list_str_Address.Add(unicastAddress.Address.ToString());
              this.list_str_IPv4Mask.Add(unicastAddress.IPv4Mask.ToString());
            }
            foreach (System.Net.IPAddress address in ip.DnsAddresses)
            {
              this.list_str_DnsAddress.Add(address.ToString());
            }
            foreach (System.Net.IPAddress address in ip.DhcpServerAddresses)
            {
              this.list_str_DhcpServerAddress.Add(address.ToString());
            }
            foreach (var gateway in ip.GatewayAddresses)
            {
              this.list_str_GatewayAddress.Add(gateway.ToString());
            }
            foreach (System.Net.IPAddress address in ip.WinsServersAddresses)
            {
              this.list_str_WinsServersAddress.Add(address.ToString());
            }
          }

          // The traffic counters are filled only when the interface supports IPv4. Otherwise they
          // stay at 0, or at the values of an earlier qualifying interface.
          if (item.Supports(System.Net.NetworkInformation.NetworkInterfaceComponent.IPv4))
          {
            System.Net.NetworkInformation.IPv4InterfaceStatistics ipinfo = item.GetIPv4Statistics();
            this.lng_BytesRecv = ipinfo.BytesReceived;
            this.lng_BytesSend = ipinfo.BytesSent;
            this.lng_UnicastPacketsRecv = ipinfo.UnicastPacketsReceived;
            this.lng_UnicastPacketsSend = ipinfo.UnicastPacketsSent;
          }
          this.bol_Success = true;
        }
      }
    }
  }
#endregion
#region クラス.ActiveProcesses
  /// <summary>CreateDate:2015/4/19   UpdateDate:2015/11/13</summary>
  public class class_ActiveProcesses
  {
    public struct struct_ProcessBasicInfo
    {
      public System.Diagnostics.Process pro_Element;             // プロセス情報
      public string str_FileName;                               // 実行モジュールの絶対パス
      public string str_MainWindowTitle;                         // ウィンドウのタイトル。
      public string str_ProcessName;                             // プロセス名
      public int int_PID;                                       // プロセスID
      public System.TimeSpan tsp_TotalProcessorTime;             // プロセッサーを使用した時間。
      public long lng_WorkingSet64;                              // ワーキングセット
    }

    /// <summary>
    /// One entry per process that could still be queried. Each entry holds the live Process object
    /// as well as the copied values.
    /// </summary>
    public System.Collections.Generic.List<struct_ProcessBasicInfo> list_ProcessBasicInfo = new System.Collections.Generic.List<struct_ProcessBasicInfo>();

    public class_ActiveProcesses()
    {
      foreach (var pro_Element in System.Diagnostics.Process.GetProcesses())
      {
        struct_ProcessBasicInfo o_ProcessBasicInfo = new struct_ProcessBasicInfo();
        o_ProcessBasicInfo.pro_Element = pro_Element;
        o_ProcessBasicInfo.int_PID = pro_Element.Id;
        // A process that ended after the listing throws here and is left out.
        try
        {
          o_ProcessBasicInfo.str_MainWindowTitle = pro_Element.MainWindowTitle;
          o_ProcessBasicInfo.str_ProcessName = pro_Element.ProcessName;
          o_ProcessBasicInfo.lng_WorkingSet64 = pro_Element.WorkingSet64;
        }
        catch (InvalidOperationException) { continue; }
        // MainModule can throw, for example for system processes or when access is denied. The
        // entry is still kept, with str_FileName left null.
        try
        {
          o_ProcessBasicInfo.str_FileName = pro_Element.MainModule.FileName;
        }
        catch { }
        // When TotalProcessorTime cannot be read, the field stays TimeSpan.Zero and the entry is
        // kept.
        try
        {
          o_ProcessBasicInfo.tsp_TotalProcessorTime = pro_Element.TotalProcessorTime;
        }
        catch { }
        list_ProcessBasicInfo.Add(o_ProcessBasicInfo);
      }
    }
  }
#endregion
#endregion
#region 開発者メソッド
  /// <summary>Created:2012/10/02     Updated:2016/11/01</summary>
  static public class class_Developer_LorviDor
  {
    #region コードメッセージ・システム変数
    public const string strC_DoubleRunMessage = "多重起動はできません。\r\nプログラムを終了します。";
    public const string strC_Encryption_Decryption_Key = "YOUR_ENCRYPTION_KEY";
    public const string strC_Registry_ODBC_Root = @"SOFTWARE\ODBC\ODBC.INI\ODBC Data Sources\";
    #endregion
    /// <summary>
    /// None of these properties are cached: each read goes through Standard.GetString or
    /// Standard.GetBool, which reload the config file.
    /// </summary>
    public static bool bol_Debug          { get { return Standard.GetBool("bol_Debug"); } }           // デバッグのモードを呼ぶよ
    public static bool bol_ArgsCheck_Console { get { return Standard.GetBool("bol_ArgsCheck_Console"); } } // MAIN関数引数チェックの結果表示するかしないか?
    public static bool bol_SQL_Console    { get { return Standard.GetBool("bol_SQL_Console"); } }      // コンソールにSQL文を表示するさせるかどうか
    public static bool bol_FunctionWatch  { get { return Standard.GetBool("bol_FunctionWatch"); } }    // 関数の実施速度のFLDMを出すかどうか
    public static bool bol_TraceAssert    { get { return Standard.GetBool("bol_TraceAssert"); } }      // エラー検知後のトレースを出すか否か
    public static string APP_Name        { get { return Standard.GetString("APP_Name"); } }
    public static string APP_Title        { get { return Standard.GetString("APP_Title"); } }
    public static string APP_Version      { get { return Standard.GetString("APP_Version"); } }
    public static string APP_Copyright    { get { return Standard.GetString("APP_Copyright"); } }
    public static string APP_Description   { get { return Standard.GetString("APP_Description"); } }
    public static string APP_Company      { get { return Standard.GetString("APP_Company"); } }
    public static string FLDM_SaveDir     { get { return Standard.GetString("FLDM_SaveDir"); } }
    public static bool bol_Console_Visible  { get { return Standard.GetBool("bol_Console_Visible"); } }
    public static bool bol_Console_Save     { get { return Standard.GetBool("bol_Console_Save"); } }

    /// <summary>
    /// Evaluated once, when the class is first used, so later config edits to title or version do
    /// not change it.
    /// </summary>
    public static string strC_MutexCode = APP_Title + APP_Version;
    public static bool bol_Developer { get { return bol_Dev(); } }
    /// <summary>
    /// Returns true when the machine UUID matches a listed value, or when the computer name and
    /// user name match one of the two listed name/user groups. Otherwise it returns false.
    /// </summary>
    private static bool bol_Dev()
    {
      string computerName = class_InformationGet.p_str_Get_ComputerName_NetBIOSName;
      string userName     = class_InformationGet.p_str_Get_UserName;
      var str_UUID      = class_InformationGet.p_str_Get_UUID;
      foreach (var str in new string[]
      {
        "D7A60000-3853-0B4F-8DCC-DBCE72007555",     // PC　ディスク
        "75BB4D56-B91D-B55D-6F43-B4AC7EC48916",     // PC　ディスク
        "4C4C4544-004C-4410-8034-B4C04F585831",       // VMware      ディスク 
        "0D6A8640-C022-11D3-8F6A-10C37BA2188F",     // サーバー　ディスク
        "4C4C4544-004D-3210-805A-B1C04F423132",   // サーバー　ディスク
      })
      {
        if (str_UUID == str)
        {
          return true;
        }
      }
      // The user name is checked only inside a matching computer name, so a listed user on an
      // unlisted machine does not count.
      foreach (var str in new string[] {"DEVPC-01",
                                         "DEVPC-02"})
        if (computerName == str)
        {
          foreach (var userStr in new string[] {"devuser-a", "devuser_b"})
            if (userName == userStr) return true;
        }
      foreach (var str in new string[] {"homepc-a", "HOMEPC-B"})
        if (computerName == str)
        {
          foreach (var userStr in new string[] { "devuser_b", "win8admin" })
            if (userName == userStr) return true;
        }
      return false;
    }

    /// <summary>Created:2012/10/02 Updated:2013/7/5</summary>
    /// <param name="str_ApplicationName">スタートアップが没頭で実行したいソフトの名前</param>
    public static bool RunMeTopMost1(string str_ApplicationName = null)
    {
      // A null argument defaults to APP_Title, which is read from config.
      if (str_ApplicationName == null) str_ApplicationName = APP_Title;
      // Substring, case-sensitive match on process names. The first hit triggers the activation
      // call and returns its result; no hit returns false.
      foreach (var ps in System.Diagnostics.Process.GetProcesses(System.Environment.MachineName))
        if (ps.ProcessName.IndexOf(str_ApplicationName) >= 0) return class_Standard_Win32API.fn_ShowWindow_Activate1(str_ApplicationName);
      return false;
    }
    // 最前面ウィンドウにするソフトの出力名を配置
    /// <summary>Created:2012/10/02 Updated:2013/7/5</summary>
    /// <param name="str_ApplicationName">スタートアップが没頭で実行したいソフトの名前</param>
    public static void RunMeTopMost2(string str_ApplicationName = null)
    {
      if (str_ApplicationName == null) str_ApplicationName = APP_Title;
      class_Standard_Win32API.fn_ShowWindow_Activate2(str_ApplicationName);
    }

    /// <summary>Created:2012/10/30 Updated:</summary>
    public static void AddExceptionEventHandler()
    {
      // The global handlers are attached only when bol_Debug is false, so in debug mode exceptions
      // reach the debugger. Each call attaches them again, and duplicates would show duplicate
      // dialogs.
      if (!bol_Debug)
      {
        System.Windows.Forms.Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);
        System.Threading.Thread.GetDomain().UnhandledException += new UnhandledExceptionEventHandler(Application_UnhandledException);
      }
    }
    /// <summary>Created:2012/10/30 Updated:2013/7/5</summary>
    public static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
    {
      fn_MsgBox_Error(e.Exception, "Thread");
    }
    /// <summary>Created:2012/10/30 Updated:2013/7/5</summary>
    public static void Application_UnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
      // ExceptionObject need not be an Exception; in that case no dialog is shown.
      Exception ex = e.ExceptionObject as Exception;
      if (ex != null)
      {
        fn_MsgBox_Error(ex, "Unhandled");
      }
    }

    /// <summary>Created:2012/10/30     Updated:2013/7/5</summary>
    public static void fn_MsgBox_Error(System.Exception ex, string str_Title)
    {
      // Two dialogs in sequence: first the message under the app title and source tag, then the
      // stack trace.
      class_Standard_LorviDorFunction_Aggregate.MsgBox_E("エラーが発生しました。\r\n\r\n 1.発生したタイミング\r\n 2.エラーの内容\r\n\r\n上記を開発者にお知らせ下さい。\r\n---------------\r\n【エラーの内容】\r\n" + ex.Message, APP_Title + " " + str_Title);
      class_Standard_LorviDorFunction_Aggregate.MsgBox_E(ex.StackTrace, "エラーの内容2");
    }
    public static void MsgShow_VersionInfo()
    {
      class_Standard_LorviDorFunction_Aggregate.MsgBox_I("Program \t： " + APP_Title + "\r\nVersion \t： Ver" + APP_Version + "\r\nFunction\t： " + APP_Description + "\r\n\r\n" + APP_Copyright);
    }
    
    #region FLDM 関数ネストデバッグ ///////////////////////////////////////////////////////////////
    /// <summary>Created:2010/07/18   UpdateDate:2014/02/30
    ///          FLDM取得。</summary>
    public static string GetFLDM(string message, [System.Runtime.CompilerServices.CallerLineNumber] int lineNumber = 0,
                                 [System.Runtime.CompilerServices.CallerMemberName] string caller = null, [System.Runtime.CompilerServices.CallerFilePath] string file = null)
    {
      return string.Format("{0}[{1}]{2}'{3}':{4}", Path.GetFileName(file), lineNumber.ToString("00000"), DateTime.Now.ToString("HH:mm:ss.fff"), caller, message);
    }
    // 引数を加えて色々対応
    internal static string fnInfo(System.Reflection.MethodBase TryName)
    { return TryName == null ? "TryName=blank" : TryName.DeclaringType.Namespace + "." + TryName.DeclaringType.Name + "." + TryName.Name; }
    /// <summary>
    /// Runs the action under FunctionWatch with the given label. It returns true if nothing
    /// escaped; otherwise it logs the label with the exception and returns false.
    /// </summary>
    public static bool Try(Action ac, string str_Message)
    {
      try { class_Standard_LorviDorFunction_Aggregate.FunctionWatch(() => ac(), str_Message, 1); return true; }
      catch (Exception exc_Msg) { Console_Write(str_Message, exc_Msg); return false; }
    }
    public static bool Try(Action ac, System.Reflection.MethodBase TryName) { return Try(ac, fnInfo(TryName)); }
    /// <summary>
    /// False is returned both when fn returns false and when it throws, so the two cases look the
    /// same to the caller.
    /// </summary>
    public static bool Try(Func<bool> fn, string str_Message)
    {
      try
      {
        var bol_Return = false;
        // The lambda stores fn's result in a captured local, because FunctionWatch takes an Action
        // and cannot return it.
        class_Standard_LorviDorFunction_Aggregate.FunctionWatch(() => bol_Return = fn(), str_Message, 1); return bol_Return;
      }
      catch (Exception exc_Msg) { Console_Write(str_Message, exc_Msg); return false; }
    }
    public static bool Try(Func<bool> fn, System.Reflection.MethodBase TryName) { return Try(fn, fnInfo(TryName)); }

    /// <summary>FLDM[yyyy/MM/dd hh:mm:ss.fff(ファイル名 関数名() 実施した行番号)内容]を出力（出力先：コンソール＋ファイル）</summary>
    public static void DosFLDM(string message, [System.Runtime.CompilerServices.CallerLineNumber] int lineNumber = 0,
                               [System.Runtime.CompilerServices.CallerMemberName] string caller = null, [System.Runtime.CompilerServices.CallerFilePath] string file = null, params object[] args)
    {
      // String.Format runs only when arguments were given, so a message with braces and no args is
      // printed literally.
      if (args.Length != 0) message = String.Format(message, args);
      // A multi-line message is pushed onto its own line, but only when the first line break is at
      // index 2 or later. "ab\r\nc" gets the prefix; "\r\nc" does not.
      if (message.IndexOf("\r\n") > 1) message = "\r\n" + message;
      var str_Message = string.Format("{0}[{1}]{2}'{3}':{4}", Path.GetFileName(file), lineNumber.ToString("00000"), DateTime.Now.ToString("yyyy/MM/dd(ddd)HH:mm:ss.fff"), caller, message);
      Console.WriteLine(str_Message);
      // Every line is written to the console; it is appended to DosFLDM.log only when FLDM_SaveDir
      // exists.
      if (Directory.Exists(FLDM_SaveDir))
      {
        // Up to 10 append attempts, 5 ms apart, cover a log file briefly locked by another writer.
        // If all fail, the line is only on the console.
        for (int int_ii = 0; int_ii < 10; int_ii++)
        {
          try
          {
            using (StreamWriter sw = new StreamWriter(Path.Combine(FLDM_SaveDir, "DosFLDM.log"), true, System.Text.Encoding.UTF8))
            {
              sw.WriteLine(str_Message);
            }
            break;
          }
          catch
          {
            System.Threading.Thread.Sleep(5);
          }
        }
      }
      else Console_Write("存在しません。" + FLDM_SaveDir);
    }
    #endregion
    #region コンソール出力 //////////////////////////////////////////////////////////////////
    /// <summary>コンソール出力の部品。Developer_bol_Debug_Console_Visible、Developer_bol_Debug_Console_Saveの状態に応じる。日付はつく。ローカル変数は使用不可。</summary>
    /// <param name="str_Message">コンソール出力するメッセージ</param>
    private static void _Console_Write(string str_Message, System.Reflection.MethodBase TryName = null)
    {
      // Nothing is built unless saving or showing is on, so disabled logging skips the stack walk.
      if (!bol_Console_Save && !bol_Console_Visible) return;
      var o_SB     = new class_Standard_Instance.StringBuilder_MR();
      // Frame 0 is this method and frame 1 is the public Console_Write overload, so frames 2–5
      // start at the code that asked to log.
      for (int ii = 2; ii <= 5; ii++)
      {
        var stackFrame = new System.Diagnostics.StackFrame(ii, true);
        o_SB.AppendLine("Trace[{0}] : {1}({2},{3}){4}", ii, Path.GetFileName(stackFrame.GetFileName()), stackFrame.GetFileLineNumber(), stackFrame.GetFileColumnNumber(), stackFrame.GetMethod());
      }
      // With a method given, its full type name and method name head the message; otherwise only a
      // blank line separates trace and message.
      if (TryName == null) o_SB.AppendLine();
      else o_SB.AppendLine("Method   : {0}.{1}\r\n", TryName.DeclaringType.FullName, TryName.Name);
      str_Message = o_SB.ToString() + str_Message;
      // The saved copy has no timestamp header; that header is added only to the console copy
      // below.
      if (bol_Console_Save)
      {
        class_Standard_LorviDorFunction_Aggregate.LogTextOutput(str_Message, class_Standard_LorviDorFunction_Aggregate.p_str_GetPath_DeskTop + "Console.mura");
      }
      if (bol_Console_Visible)
      {
        str_Message = "\r\n----- " + DateTime.Now.ToString("HH:mm:ss.ffff") + " -----\r\n" + str_Message;
        Console.WriteLine(str_Message);
        Console.WriteLine("-------------------------");
      }
    }
    public static void Console_Write(string str_Message, System.Reflection.MethodBase TryName = null)
    {
      _Console_Write(str_Message, TryName);
    }
    public static void Console_Write(Exception exc_Msg, System.Reflection.MethodBase TryName = null)
    {
      // With bol_TraceAssert on, a failing Trace.Assert goes to the trace listeners before the
      // exception is logged.
      if (bol_TraceAssert) System.Diagnostics.Trace.Assert(false);
      _Console_Write(exc_Msg.GetType() + "\r\n" + exc_Msg.Message, TryName);
    }
    public static void Console_Write(string str_Message, Exception exc_Msg, System.Reflection.MethodBase TryName = null)
    {
      if (bol_TraceAssert) System.Diagnostics.Trace.Assert(false);
      _Console_Write(str_Message + "\r\n\r\n" + exc_Msg.GetType() + "\r\n" + exc_Msg.Message, TryName);
    }
    #endregion
  }
#endregion
#region Settings
  public static class Standard
  {
    /// <summary>
    /// Resolves a setting by name. It starts from the compiled default in Settings.Default, then
    /// prefers a value found in the config file next to the executable.
    /// </summary>
    public static string GetString(string Variable)
    {
      var str_Assembly    = "GalveVia";
      var str_SettingName  = "GalveVia_Settings.Standard";
      var str_Return     = (string)null;
      // The name must exist in Settings.Default; that lookup runs before the file is checked.
      var str_DefaultValue = class_Standard_LorviDorFunction_Aggregate.ToStr(GalveVia.GalveVia_Settings.Standard.Default[Variable]);
      // Reads GalveVia.dll.config at the path from str_ExePath(true). When the file is missing or
      // unreadable, the compiled default is used.
      var str_XmlPath     = class_Standard_LorviDorFunction_Aggregate.str_ExePath(true) + str_Assembly + ".dll.config";
      if (!File.Exists(str_XmlPath)) return str_DefaultValue;

      var oXD = new XmlDocument();
      try
      { oXD.Load(str_XmlPath); }
      catch { return str_DefaultValue; }
      // When several elements share the name, the last one wins. A missing applicationSettings
      // section or settings group falls back to the default as well.
      var xe_Settings = oXD.DocumentElement["applicationSettings"]?[str_Assembly + "." + str_SettingName];
      if (xe_Settings == null) return str_DefaultValue;
      // Each child element whose name attribute equals Variable overwrites str_Return with its
      // value element's text.
      foreach (XmlElement item in xe_Settings)
        if (item.GetAttribute("name") == Variable) str_Return = item["value"].InnerText;
      if (str_Return == null) return str_DefaultValue;
      return str_Return;
    }
    /// <summary>
    /// The setting text must parse as "True" or "False" (case-insensitive, surrounding whitespace
    /// allowed). Any other text, including empty, makes bool.Parse throw FormatException.
    /// </summary>
    public static bool GetBool(string Variable) { return bool.Parse(GetString(Variable)); }
  }
#endregion
#region クラス.トランザクション
  /// <summary>
  /// File manager bound to its own TransactionScope. Create it, do the file work, call Complete,
  /// then Dispose; disposing without Complete lets the scope roll the transaction back.
  /// </summary>
  public class TransactionFile : TxFileManager, System.IDisposable
  {
    private System.Transactions.TransactionScope _TransactionScope;
    #region IDisposable Support
    private bool disposedValue = false;  // 重複する呼び出しを検出するには
    private bool CompletedValue = false;

    /// <summary>
    /// TransactionScope sets the ambient transaction for this thread, so use and disposal belong on
    /// the creating thread.
    /// </summary>
    public TransactionFile()
    {
      // トランザクション開始
      _TransactionScope = new System.Transactions.TransactionScope();
    }
    protected virtual void Complete(bool Completing)
    {
      // Only the first call has effect. Complete(false) marks the object completed without
      // committing, so a later Complete() can no longer commit.
      if (!CompletedValue)
      {
        if (Completing) _TransactionScope.Complete();
        CompletedValue = true;
      }
    }
    public void Complete()
    {
      Complete(true);
    }

    protected virtual void Dispose(bool disposing)
    {
      if (!disposedValue)
      {
        // The scope is disposed only on the first Dispose(true); later calls just keep
        // disposedValue true.
        if (disposing) _TransactionScope.Dispose();
      }
      disposedValue = true;
    }
    public void Dispose()
    {
      Dispose(true);
    }
    #endregion
  }

  // https://sourceshare.codeplex.com/discussions/277060
  // http://msdn.microsoft.com/en-us/magazine/cc163388.aspx#S9
  // http://msdn.microsoft.com/en-us/library/dd465151.aspx

  internal sealed class CreateDirectory : IRollbackableOperation
  {
    /// <summary>
    /// Directory to create; after Execute, backupPath holds the topmost directory that Execute
    /// created, or null if nothing was created.
    /// </summary>
    readonly string path;
    string backupPath;

    public CreateDirectory(string path)
    {
      this.path = path;
    }

    public void Execute()
    {
      // Trailing separators are trimmed so that GetDirectoryName returns the real parent. For
      // "C:\a\b\", the parent is "C:\a" rather than "C:\a\b".
      var existingDirectory = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
      var parentDirectory = Path.GetDirectoryName(existingDirectory);

      // Climbs until the parent exists. Example: creating C:\a\b\c where only C:\a exists stops
      // with existingDirectory = C:\a\b.
      while
        (
          parentDirectory != null &&
          !Directory.Exists(parentDirectory)
        )
      {
        existingDirectory = parentDirectory;
        parentDirectory = Path.GetDirectoryName(existingDirectory);
      }

      // If the target path already exists there is nothing to undo, and backupPath stays null.
      if (Directory.Exists(existingDirectory))
      {
        return;
      }
      Directory.CreateDirectory(path);
      // With the example above, backupPath is C:\a\b, so Rollback removes every directory this
      // call created and nothing older.
      backupPath = existingDirectory;
    }
    public void Rollback()
    {
      if (backupPath != null)
      {
        // Recursive delete: anything placed inside the created tree after Execute is removed as
        // well.
        Directory.Delete(backupPath, true);
      }
    }
  }

  internal sealed class Move : IRollbackableOperation
  {
    readonly string sourceFileName;
    readonly string destFileName;

    public Move(string sourceFileName, string destFileName)
    {
      this.sourceFileName = sourceFileName;
      this.destFileName = destFileName;
    }

    public void Execute()
    {
      // File.Move throws if the destination already exists; in that case nothing is moved.
      File.Move(sourceFileName, destFileName);
    }

    public void Rollback()
    {
      // Undo moves the file back. It relies on the source name being free again and the
      // destination still holding the moved file.
      File.Move(destFileName, sourceFileName);
    }
  }

  internal static class FileUtils
  {
    /// <summary>
    /// Fixed folder under the user's temp path, computed once per process.
    /// </summary>
    static readonly string tempFolder = Path.Combine(Path.GetTempPath(), "CdFileMgr");

    public static void EnsureTempFolderExists()
    {
      if (!Directory.Exists(tempFolder))
      {
        Directory.CreateDirectory(tempFolder);
      }
    }

    /// <summary>
    /// Only builds a name: it creates neither the file nor the folder, so EnsureTempFolderExists
    /// must run before the name is used.
    /// </summary>
    public static string GetTempFileName(string extension)
    {
      var temp = Guid.NewGuid();
      // Uses the first 16 characters of the GUID's hyphenated form, two hyphens included, then
      // appends the extension unchanged. Pass ".tmp", not "tmp", to get a dotted extension.
      var path = Path.Combine(tempFolder, temp.ToString().Substring(0, 16)) + extension;

      return path;
    }
  }
#endregion

}

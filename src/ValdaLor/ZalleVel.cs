/*
 * Keeps an in-memory notification log. The constructor loads a master table of notification
 * definitions and creates an empty log table. Add looks up a code in the master and appends a
 * formatted entry unless the definition forbids repeats, while the counts, the user view and
 * dttb_GetUser all read that shared log table. Upload copies the log to a cloud database under a
 * run id. Alongside sit two argument classes, a routine that replaces six local LMIS tables with
 * desktop CSV contents behind a progress form, static accessors over embedded icons and text
 * resources, and settings classes holding default select queries, key strings and an Access
 * connection string.
 */
namespace ValdaLor {
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Diagnostics;
    using System.Linq;
    using GalveVia;
    
    
    /// <summary>
    /// Both tables are set in the constructor; within this class dttb_m_Log is only read and
    /// dttb_t_Logs is written only by Add, so members reading the log see entries in the order they
    /// were added.
    /// </summary>
    public class class_t_notification_log {
        
        /// <summary>
        /// Master of notification definitions keyed by notification_code; Add reads redundancy,
        /// user_can_watch, notification_type_code and the content template from it, and
        /// dttb_GetUser reads the type name and title.
        /// </summary>
        private ValdaLor.DB.JALLELIO_Compact.v_notificationDataTable dttb_m_Log;
        
        /// <summary>
        /// Log entries in insertion order, each holding its code, the user_can_watch flag and type
        /// code copied from the master, and the formatted content.
        /// </summary>
        public System.Data.DataTable dttb_t_Logs;
        
        public System.Data.DataTable dttb_t_Logs_User {
            get {
                // Copies only entries flagged user_can_watch into a fresh table on each read, so
                // edits to the result do not reach the log; with no such entry CopyToDataTable
                // throws InvalidOperationException instead of returning an empty table.
                return this.dttb_t_Logs.AsEnumerable().Where(
                            w => w.Field<bool>("user_can_watch")).CopyToDataTable();
            }
        }
        
        private string str_DisplayCode(int int_code) {
            // Pads the code to four digits after the prefix: 7 gives "CLSx0007", while 12345 keeps
            // all five digits as "CLSx12345".
            return ("CLSx" + int_code.ToString("0000"));
        }
        
        /// <summary>
        /// Reverses str_DisplayCode by stripping the prefix and parsing the rest, so "CLSx0007" gives 7.
        /// </summary>
        private int int_DisplayCode(string str_code) {
            return class_Standard_LorviDorFunction_Aggregate.int_Parse(str_code.Replace("CLSx", ""));
        }
        
        private bool codeCompare(DataRow r, int int_code) {
            // Reads notification_code as a non-null int, so a row holding DBNull there makes
            // Field<int> throw.
            return r.Field<int>("notification_code") == int_code;
        }
        
        public class_t_notification_log() {
            // The master is loaded once here, so definitions changed in the database later are not
            // seen by this instance; the log starts empty with the t_notification_log schema.
            this.dttb_m_Log = new ValdaLor.DB.JALLELIO_CompactTableAdapters.v_notificationTableAdapter().GetData();
            this.dttb_t_Logs = new ValdaLor.DB.JALLELIO_Compact.t_notification_logDataTable();
        }
        
        public int int_InfoCount {
            get {
                // Type code 0, counted over user-visible entries only; the Warning and Error
                // counts below use 1 and 2 the same way.
                return this.int_code_Count(0);
            }
        }
        
        public int int_WarningCount {
            get {
                return this.int_code_Count(1);
            }
        }
        
        public int int_ErrorCount {
            get {
                return this.int_code_Count(2);
            }
        }
        
        private int int_code_Count(int int_code) {
            // Entries with user_can_watch false are left out even when their type matches, so
            // hidden entries never show in any of the three totals.
            return this.dttb_t_Logs.AsEnumerable().Where(
                        w => (((w.Field<int>("notification_type_code") == int_code) 
                                    && w.Field<bool>("user_can_watch")))).Count();
        }
        
        public bool bol_Already(int int_code) {
            // Looks at every entry regardless of user_can_watch, so a hidden entry still counts as
            // already present for the repeat check in Add.
            return this.dttb_t_Logs.AsEnumerable().Where(
                        w => codeCompare(w, int_code)).ToList().Count > 0;
        }
        
        /// <summary>
        /// Appends one entry for int_code. Any exception in the lookup, formatting or insertion is
        /// caught and written out with the code and argument count, so the caller sees no failure
        /// and the log is left without that entry.
        /// </summary>
        public void Add(int int_code, params object[] obj_Args) {
            try {
                // An unknown code leaves the filter empty and CopyToDataTable throws, which lands
                // in the catch below; if several master rows share a code, the first is used.
                DataRow m_log = this.dttb_m_Log.AsEnumerable().Where(
                            w => codeCompare(w, int_code)).CopyToDataTable().Rows[0];
                // When the definition's redundancy is false, a second Add of a code already logged
                // is dropped; with redundancy true the same code can appear many times.
                if ((!((bool)(m_log["redundancy"])) 
                            && this.bol_Already(int_code))) {
                    return;
                }
                DataRow t_log = this.dttb_t_Logs.NewRow();
                // Ids follow the row count before insertion, so the first three entries get 0, 1
                // and 2.
                t_log["notification_log_id"] = this.dttb_t_Logs.Rows.Count;
                t_log["notification_code"] = int_code;
                t_log["user_can_watch"] = m_log["user_can_watch"];
                t_log["notification_type_code"] = m_log["notification_type_code"];
                // The master content serves as a format template: "{0} of {1}" with arguments 3
                // and 5 gives "3 of 5". With no arguments it is stored verbatim, braces included;
                // a template naming more placeholders than arguments makes String.Format throw
                // FormatException, caught below.
                if ((obj_Args.Length > 0)) {
                    t_log["notification_content"] = String.Format(m_log["notification_content"].ToString(), obj_Args);
                }
                else {
                    t_log["notification_content"] = m_log["notification_content"];
                }
                // The row joins the table only after every field is set, so a failure above leaves
                // the table unchanged.
                this.dttb_t_Logs.Rows.Add(t_log);
            }
            catch (Exception err) {
                class_Developer_LorviDor.Console_Write("class_t_notification_log.Add int_code[" 
                                + int_code + "] obj_Args.Length[" + obj_Args.Length + "]", err);
            }
        }
        
        /// <summary>
        /// Sends every entry, hidden or not, to t_notification_log in the cloud database tagged
        /// with run_log_id; only the code and content travel, not the visibility flag or type. The
        /// body runs inside class_Developer_LorviDor.Try under a label naming this method.
        /// </summary>
        public void Upload(long run_log_id) {
            class_JalleLio_Cloud_SQL SQL_Cloud = new class_JalleLio_Cloud_SQL(class_Share.p_str_Cloud_JalleLio_ConnectionString);
            GalveVia.class_Developer_LorviDor.Try(() => {
                // The query filters on id -1, and each log entry is added to the edit table it
                // returns as a new row; the using block disposes the edit interface once the body
                // ends.
                using (class_SQL.class_EditInterface SQL = new class_SQL.class_EditInterface(SQL_Cloud, "select * from t_notification_log where notification_log_id = -1")) {
                    // When the edit table is null nothing is written and no error is raised here.
                    if ((SQL.cls_dttb_Edit != null)) {
                        foreach (DataRow t_log in this.dttb_t_Logs.Rows) {
                            DataRow new_t_log = SQL.cls_dttb_Edit.NewRow();
                            new_t_log["run_log_id"] = run_log_id;
                            new_t_log["notification_code"] = t_log["notification_code"];
                            new_t_log["notification_content"] = t_log["notification_content"];
                            SQL.cls_dttb_Edit.Rows.Add(new_t_log);
                        }
                        // Save runs once after all rows are added, so the whole log is submitted
                        // in a single call.
                        SQL.Save(-1);
                    }
                }
            }, "ValdaLor.class_t_notification_log.Upload");
        }
        
        /// <summary>
        /// Builds the user display table: type name, display code and title from the master, plus
        /// the formatted content from the log, ordered by notification code. The four string
        /// columns are created before the empty check, so an empty log still returns a table with
        /// its headers.
        /// </summary>
        public System.Data.DataTable dttb_GetUser() {
            System.Data.DataTable dataTable = new System.Data.DataTable();
            dataTable.Columns.Add("種別", typeof(string));
            dataTable.Columns.Add("コード", typeof(string));
            dataTable.Columns.Add("概要", typeof(string));
            dataTable.Columns.Add("内容", typeof(string));
            if ((dttb_t_Logs.Rows.Count > 0)) {
                // The rows are loaded into dataTable as the query runs, so an all-hidden log gives
                // an empty table. An entry whose code is missing from the master leaves m_log null, and
                // reading a field from it throws.
                (from t_log in dttb_t_Logs.Select().OrderBy(r => r.Field<int>("notification_code"))
                        join m_row in dttb_m_Log.AsEnumerable() on t_log.Field<int>("notification_code") equals m_row.Field<int>("notification_code") into m_rows
                        from m_log in m_rows.DefaultIfEmpty()
                        where m_log.Field<bool>("user_can_watch")
                        select dataTable.LoadDataRow(new object[] {
                                    m_log.Field<string>("notification_type_name"), 
                                    str_DisplayCode(m_log.Field<int>("notification_code")), 
                                    m_log.Field<string>("notification_title"), 
                                    t_log.Field<string>("notification_content")
                                }, false)).ToList();
            }
            // Rows went in through LoadDataRow with acceptChanges false, so they come back in the
            // Added state.
            return dataTable;
        }
    }
}
namespace ValdaLor {
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Diagnostics;
    using System.Linq;
    using GalveVia;
    
    
    /// <summary>
    /// Carries a display name and a service name on top of the base class_XmlArgs members.
    /// </summary>
    public class class_ServiceRun_XmlArgs : GalveVia.class_XmlArgs {
        
        public string DisplayName { get ; set; }
        
        public string ServiceName { get ; set; }
    }
}
namespace ValdaLor {
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Diagnostics;
    using System.Linq;
    using GalveVia;
    using System.Security.Cryptography;
    using System.Text;
    
    
    /// <summary>
    /// Adds a run log id to the base class_XmlArgs members.
    /// </summary>
    public class class_GlobalIP_XmlArgs : class_XmlArgs {
        
        public long p_lng_run_log_id { get ; set; }
    }
}
namespace ValdaLor {
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Diagnostics;
    using System.Linq;
    using GalveVia;
    using System.Security.Cryptography;
    using System.Text;
    
    
    public class class_LMIS_Step2 {
        
        /// <summary>
        /// Loads six CSV files into tables named after their target tables, then for each table
        /// deletes all rows in the local LMIS database and inserts the CSV rows, reporting progress
        /// after every read and every write. The work runs in the delegate handed to
        /// fn_delegateStart and reports through frm_progress.bgw_Run.
        /// </summary>
        public static void fn_DesktopCSV_To_DB() {
            GalveVia.forms.frm_delegate_Progress frm_progress = new GalveVia.forms.frm_delegate_Progress(6, 0, 0);
            frm_progress.Text = "CSV Read And DB Insert";
            frm_progress.Show();
            frm_progress.fn_delegateStart(() => {
                List<DataTable> list_dtts = new List<DataTable>();
                // Only Step2 rows whose enabled column is exactly "TRUE" are kept, so "true" or
                // "True" are dropped; with none left, CopyToDataTable throws
                // InvalidOperationException.
                list_dtts.Add(class_Standard_LorviDorFunction_Aggregate.dttb_CSV_To_Datatable(class_Path_And_Name.Csv.Step2, "m_step2", true).AsEnumerable().Where(
                                w => (w.Field<string>("enabled") == "TRUE")).CopyToDataTable());
                // CopyToDataTable returns a table without the source name, and the write loop
                // builds its SQL from TableName, so the name is set again here.
                list_dtts[0].TableName = "m_step2";
                frm_progress.bgw_Run.ReportProgress(0);
                list_dtts.Add(class_Standard_LorviDorFunction_Aggregate.dttb_CSV_To_Datatable(class_Path_And_Name.Csv.User, "m_lmis_user", true));
                frm_progress.bgw_Run.ReportProgress(0);
                list_dtts.Add(class_Standard_LorviDorFunction_Aggregate.dttb_CSV_To_Datatable(class_Path_And_Name.Csv.Account, "m_company", true));
                frm_progress.bgw_Run.ReportProgress(0);
                list_dtts.Add(class_Standard_LorviDorFunction_Aggregate.dttb_CSV_To_Datatable(class_Path_And_Name.Csv.Contact, "m_company_person", true));
                frm_progress.bgw_Run.ReportProgress(0);
                list_dtts.Add(class_Standard_LorviDorFunction_Aggregate.dttb_CSV_To_Datatable(class_Path_And_Name.Csv.Incident, "t_incident", true));
                frm_progress.bgw_Run.ReportProgress(0);
                list_dtts.Add(class_Standard_LorviDorFunction_Aggregate.dttb_CSV_To_Datatable(class_Path_And_Name.Csv.Event, "t_event", true));
                frm_progress.bgw_Run.ReportProgress(0);
                // Raises the maximum by one per loaded table, matching the ReportProgress call
                // after each table write.
                frm_progress.cls_int_Maximum = frm_progress.cls_int_Maximum + list_dtts.Count();
                class_SQL SQL = new class_SQL(class_Share.p_str_Local_LMIS_ConnectionString, 30);
                foreach (DataTable edit_dtt in list_dtts) {
                    using class_SQL.class_EditInterface SQL_Edit = new class_SQL.class_EditInterface(SQL, "select * from " + edit_dtt.TableName);
                    // Every existing row is deleted first, so the CSV replaces the table's
                    // contents rather than adding to them.
                    SQL.bol_SQL("delete from " + edit_dtt.TableName);
                    class_Developer_LorviDor.Console_Write("Start : " + edit_dtt.TableName);
                    // Columns are taken from the database table, so each must exist in the CSV
                    // table or the row indexer below throws ArgumentException; CSV columns the
                    // database lacks are ignored.
                    List<string> list_column_name = SQL.strL_GetColumnNameList(edit_dtt.TableName);
                    for (int i = 0; (i < edit_dtt.Rows.Count); i = (i + 1)) {
                        DataRow new_dttb_edit = SQL_Edit.cls_dttb_Edit.NewRow();
                        foreach (string str_column_name in list_column_name) {
                            new_dttb_edit[str_column_name] = edit_dtt.Rows[i][str_column_name];
                        }
                        SQL_Edit.cls_dttb_Edit.Rows.Add(new_dttb_edit);
                    }
                    // Rows are built in memory first and saved in one call per table.
                    SQL_Edit.Save(1000);
                    frm_progress.bgw_Run.ReportProgress(0);
                }
            });
        }
    }
}
namespace ValdaLor {
    using System;
    using System.Drawing;
    
    
    /// <summary>
    /// Static string fields are read from the resources once, when the class is first used, so a
    /// later change to Resources.Culture does not alter them; the icon properties go back to the
    /// resources on every read.
    /// </summary>
    public class class_Rsources {
        
        public static System.Drawing.Icon icon_appserver {
            get {
                return ValdaLor.Properties.Resources.appserver;
            }
        }
        
        public static System.Drawing.Icon icon_jallelio {
            get {
                return ValdaLor.Properties.Resources.JalleLio;
            }
        }
        
        public static System.Drawing.Icon icon_mail {
            get {
                return ValdaLor.Properties.Resources.EnCnt_MailCheck;
            }
        }
        
        public static string str_CensLimit_ini = ValdaLor.Properties.Resources.CensLimit;
        
        public static string str_CinetAPI_ini = ValdaLor.Properties.Resources.CinetAPI;
        
        public static string str_CONTRACT_EDITRL_ini = ValdaLor.Properties.Resources.CONTRACT_EDITRL;
        
        public static string str_CONTRACT_RSMail_ini = ValdaLor.Properties.Resources.CONTRACT_RSMail;
        
        public static string str_EDITRL_ini = ValdaLor.Properties.Resources.EDITRL;
        
        public static string str_EuUcw_ini = ValdaLor.Properties.Resources.EuUcw;
        
        public static string str_MailCheck_ini = ValdaLor.Properties.Resources.MailCheck;
        
        public static string str_MSDE_DBTOOL_ini = ValdaLor.Properties.Resources.MSDE_DBTOOL;
        
        public static string str_RSMail_ini = ValdaLor.Properties.Resources.RSMail;
    }
}
namespace ValdaLor.Properties
{
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {

        /// <summary>
        /// Built on first use of ResourceManager and reused afterwards.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Null by default, which makes every lookup below use the current thread's UI culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        /// <summary>
        ///   このクラスで使用されるキャッシュされた ResourceManager のインスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // Lazily builds the manager from the resource base name and this assembly on first
                // access.
                if ((resourceMan is null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ValdaLor.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての資源の現在のスレッドの CurrentUICulture
        ///   プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                // Setting this changes the culture for every later lookup through this class.
                resourceCulture = value;
            }
        }

        internal static System.Drawing.Icon appserver
        {
            get
            {
                // The stored object is cast to Icon, so a resource of another type under this name
                // throws InvalidCastException.
                object obj = ResourceManager.GetObject("appserver", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        internal static string CensLimit
        {
            get
            {
                // GetString returns null when no resource has this name in the chosen culture or
                // its fallbacks.
                return ResourceManager.GetString("CensLimit", resourceCulture);
            }
        }

        internal static string CinetAPI
        {
            get
            {
                return ResourceManager.GetString("CinetAPI", resourceCulture);
            }
        }

        internal static string CONTRACT_EDITRL
        {
            get
            {
                return ResourceManager.GetString("CONTRACT_EDITRL", resourceCulture);
            }
        }

        internal static string CONTRACT_RSMail
        {
            get
            {
                return ResourceManager.GetString("CONTRACT_RSMail", resourceCulture);
            }
        }

        internal static string EDITRL
        {
            get
            {
                return ResourceManager.GetString("EDITRL", resourceCulture);
            }
        }

        internal static System.Drawing.Icon EnCnt_MailCheck
        {
            get
            {
                object obj = ResourceManager.GetObject("EnCnt_MailCheck", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        internal static string EuUcw
        {
            get
            {
                return ResourceManager.GetString("EuUcw", resourceCulture);
            }
        }

        internal static System.Drawing.Icon JalleLio
        {
            get
            {
                object obj = ResourceManager.GetObject("JalleLio", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        internal static string MailCheck
        {
            get
            {
                return ResourceManager.GetString("MailCheck", resourceCulture);
            }
        }

        internal static string MSDE_DBTOOL
        {
            get
            {
                return ResourceManager.GetString("MSDE_DBTOOL", resourceCulture);
            }
        }

        internal static string RSMail
        {
            get
            {
                return ResourceManager.GetString("RSMail", resourceCulture);
            }
        }
    }
}
namespace ValdaLor
{


    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0.0" +
        ".0")]
    public sealed partial class mdb_SelectQuery : global::System.Configuration.ApplicationSettingsBase
    {

        /// <summary>
        /// Synchronized wraps the single shared instance so its settings can be read from several
        /// threads.
        /// </summary>
        private static mdb_SelectQuery defaultInstance = ((mdb_SelectQuery)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new mdb_SelectQuery())));

        public static mdb_SelectQuery Default
        {
            get
            {
                return defaultInstance;
            }
        }

        /// <summary>
        /// Application-scoped, so it has no setter; the attribute's query is used when the config
        /// file gives no value.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("select * from [m_notification] order by [notification_code]")]
        public string m_notification
        {
            get
            {
                return ((string)(this["m_notification"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("select * from [m_notification_type] order by [notification_type_code]")]
        public string m_notification_type
        {
            get
            {
                return ((string)(this["m_notification_type"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("select * from [m_kill_list] order by [file_name]")]
        public string m_kill_list
        {
            get
            {
                return ((string)(this["m_kill_list"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("select * from [m_program_type] order by [program_type_code]")]
        public string m_program_type
        {
            get
            {
                return ((string)(this["m_program_type"]));
            }
        }
    }
}
namespace ValdaLor
{


    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0.0" +
        ".0")]
    public sealed partial class XmlArgs : global::System.Configuration.ApplicationSettingsBase
    {

        private static XmlArgs defaultInstance = ((XmlArgs)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new XmlArgs())));

        public static XmlArgs Default
        {
            get
            {
                return defaultInstance;
            }
        }

        /// <summary>
        /// Each key here defaults to a string equal to its own property name unless the config file
        /// sets another.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("keyget")]
        public string keyget
        {
            get
            {
                return ((string)(this["keyget"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ssp_adduser")]
        public string ssp_adduser
        {
            get
            {
                return ((string)(this["ssp_adduser"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("kill")]
        public string kill
        {
            get
            {
                return ((string)(this["kill"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("set_ini")]
        public string set_ini
        {
            get
            {
                return ((string)(this["set_ini"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("service_run")]
        public string service_run
        {
            get
            {
                return ((string)(this["service_run"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("global_ip")]
        public string global_ip
        {
            get
            {
                return ((string)(this["global_ip"]));
            }
        }
    }
}
namespace ValdaLor.Properties
{


    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0.0" +
        ".0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {

        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        /// <summary>
        /// |DataDirectory| is replaced at connection time by the application's data directory, so
        /// the Access file is looked up in NecessaryFile under it.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
        [global::System.Configuration.DefaultSettingValueAttribute("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=|DataDirectory|\\NecessaryFile\\JALLELIO_" +
            "Compact.mdb;Persist Security Info=True")]
        public string JALLELIO_Compact_ConnectionString
        {
            get
            {
                return ((string)(this["JALLELIO_Compact_ConnectionString"]));
            }
        }
    }
}

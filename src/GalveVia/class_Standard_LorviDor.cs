/*
 * Provides OLE DB access to Access database files, opens an Excel workbook through COM, and
 * serializes settings objects to XML. It also copies values between those objects and Windows
 * Forms controls by reflection. class_MicrosoftOffice_Access builds a connection string from the
 * file extension or a chosen provider and runs each SQL statement on its own short-lived
 * connection and transaction. A transaction the caller begins is kept in a shared field until
 * bol_Transaction commits or rolls it back. class_XML and class_derivation_XML pick an
 * XmlSerializer from a main type plus optional extra types, write files only after serializing
 * into memory, and pass a file that fails to load to bol_File_And_Directory_Delete. The Bind
 * methods pair each public property with the form control of the same prefixed name, and
 * class_sXML and class_XmlArgs turn objects into XML strings and back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Data.OleDb;
using static GalveVia.class_Developer_LorviDor;
using static GalveVia.class_InformationGet;
using System.Runtime.InteropServices;
using System.Data;
using System.Xml.Serialization;
using Excel = Microsoft.Office.Interop.Excel;
using static GalveVia.class_Standard_LorviDorFunction_Aggregate;
using System.Data.SqlClient;

namespace GalveVia
{
    /// <summary>
    /// Each SQL call opens and disposes its own connection built from p_str_AccessFullPath, so
    /// calls share no connection; only cls_OleDbTransaction and p_dttb_Result persist between
    /// calls.
    /// </summary>
    public class class_MicrosoftOffice_Access
    {

        #region 【API】

        /// <summary>
        /// ProviderがJet4.0
        /// </summary>
        private const string strC_Provider_mdb = "Provider=Microsoft.Jet.OLEDB.4.0;";

        /// <summary>
        /// ProviderがACE12
        /// </summary>
        private const string strC_Provider_accdb = "Provider=Microsoft.ACE.OLEDB.12.0;";

        /// <summary>
        /// Used as the Data Source of every connection string; its extension also picks the
        /// provider when AnyProvider is requested.
        /// </summary>
        public string p_str_AccessFullPath { get; set; }
        /// <summary>
        /// Set only by the constructor, and only when a non-null table name is passed; otherwise it
        /// stays null.
        /// </summary>
        public string p_str_StandardTable { get; set; }
        /// <summary>
        /// Replaced with a new DataTable at the start of each dttb_SQL_Execute call, so a table
        /// returned earlier is not refilled by a later query.
        /// </summary>
        public DataTable p_dttb_Result { get; private set; }
        /// <summary>
        /// Holds a transaction started by BeginTransaction until bol_Transaction ends it; the SQL
        /// methods borrow the field for their own transaction and restore the caller's value before
        /// returning.
        /// </summary>
        private OleDbTransaction cls_OleDbTransaction = null;
        /// <summary>
        /// Jet4 and ACE12 force a provider; AnyProvider picks one from the file extension in
        /// str_OleDbConectionStringForAccess.
        /// </summary>
        public enum enum_TargetProvider { Jet4,ACE12,AnyProvider};
        public enum enum_Transaction { Commit,Rollback};

        /// <summary>
        /// Only stores the path and table name; no file or connection is touched until a SQL method
        /// runs.
        /// </summary>
        public class_MicrosoftOffice_Access(string str_AccessFullPath, string str_StandardTable = null)
        {

            this.p_str_AccessFullPath = str_AccessFullPath;

            if (str_StandardTable != null) this.p_str_StandardTable = str_StandardTable;

        }

        /// <summary>
        /// ProviderがJet4.0参照かACE12参照か拡張子でAccessの接続文字列を作成する
        /// </summary>
        /// <param name="e_TargetProvider">指定対象参照用enum</param>
        /// <returns>String型文字列→Accessの接続文字列</returns>
        private string str_OleDbConectionStringForAccess(enum_TargetProvider e_TargetProvider)
        {

            // Stays empty if the enum value matches no case, leaving a connection string with only
            // the Data Source part.
            string str_Proviider = string.Empty;

            switch (e_TargetProvider)
            {

                case enum_TargetProvider.Jet4:

                    str_Proviider = strC_Provider_mdb;

                    break;

                case enum_TargetProvider.ACE12:

                    str_Proviider = strC_Provider_accdb;

                    break;

                case enum_TargetProvider.AnyProvider:

                    // The comparison is exact and case-sensitive: "data.mdb" gets Jet 4.0, while
                    // "data.MDB", "data.accdb" or a path without an extension get ACE 12.0.
                    str_Proviider = Path.GetExtension(p_str_AccessFullPath) == ".mdb" ? strC_Provider_mdb : strC_Provider_accdb;

                    break;

                default:
                    break;

            }

            // Example: AnyProvider with path data.mdb gives Provider=Microsoft.Jet.OLEDB.4.0;Data
            // Source="data.mdb", with the path wrapped in double quotes.
            return str_Proviider + "Data Source=\"" + p_str_AccessFullPath + "\"";

        }

        /// <summary>
        /// SQL文を実行し結果をSelect文であればDataTableで返す。SQL文実行時エラーでもp_dttb_Resultを返す
        /// </summary>
        /// <param name="str_SQL_Command">SQL文</param>
        /// <param name="e_TargetProvider">指定対象参照用enum</param>
        /// <param name="int_CommandTimeout">コマンドタイムアウト時間</param>
        /// <returns>Select文であればDataTableで返す。SQL文実行時エラーでもp_dttb_Resultを返す</returns>
        public DataTable dttb_SQL_Execute(string str_SQL_Command, enum_TargetProvider e_TargetProvider = enum_TargetProvider.AnyProvider, int int_CommandTimeout = 10)
        {

            // A fresh table per call; on failure this same object is returned, and the exception
            // is reported only through Console_Write.
            p_dttb_Result = new DataTable();
            // The transaction a caller began with BeginTransaction is set aside for this call and
            // put back when it ends.
            OleDbTransaction tran_Caller = this.cls_OleDbTransaction;
            this.cls_OleDbTransaction = null;

            // The using block closes the connection on every path, including the returns inside
            // try and catch, after finally has restored the caller's transaction.
            using (OleDbConnection Connection = new OleDbConnection(this.str_OleDbConectionStringForAccess(e_TargetProvider)))
            {

                try
                {

                    Connection.Open();

                    // Every statement runs in its own transaction, so a failure in Fill or Commit
                    // rolls back only this statement.
                    this.cls_OleDbTransaction = Connection.BeginTransaction();

                    using (OleDbCommand Command = new OleDbCommand(str_SQL_Command, Connection, this.cls_OleDbTransaction))
                    {

                        // CommandTimeout is in seconds; the default of 10 applies unless a caller
                        // passes another value.
                        Command.CommandTimeout = int_CommandTimeout;
                        using (OleDbDataAdapter Adapter = new OleDbDataAdapter(Command))
                        {

                            // Fill executes the command; a non-query statement leaves the table
                            // without rows but still runs and is committed.
                            Adapter.Fill(p_dttb_Result);

                            // Commit comes after Fill, so a statement that fails while reading is
                            // never committed.
                            this.cls_OleDbTransaction.Commit();

                            return this.p_dttb_Result;

                        }
                    }

                }
                catch (Exception ex)
                {

                    Console_Write(ex);

                    // The null check covers a failure in Open or BeginTransaction, where no
                    // transaction was created for this call, because the field was cleared before
                    // the try.
                    if (this.cls_OleDbTransaction != null) this.cls_OleDbTransaction.Rollback();

                    return this.p_dttb_Result;

                }
                finally
                {

                    // Put back on every path, so bol_Transaction called afterwards finds the
                    // caller's own transaction, or none (and then returns false).
                    this.cls_OleDbTransaction = tran_Caller;

                }

            }

        }

        /// <summary>
        /// SQL文を実行し結果をInt型で返す。SQL文実行時エラーは戻り値に-1を返す
        /// </summary>
        /// <param name="str_SQL_Command">SQL文</param>
        /// <param name="e_TargetProvider">指定対象参照用enum</param>
        /// <param name="int_CommandTimeout">コマンドタイムアウト時間</param>
        /// <returns>実行結果をInt型で。SQL文実行時エラーは戻り値に-1を返す</returns>
        public int int_SQL_Execute(string str_SQL_Command, enum_TargetProvider e_TargetProvider = enum_TargetProvider.AnyProvider, int int_CommandTimeout = 10)
        {

            // The transaction a caller began with BeginTransaction is set aside for this call and
            // put back when it ends.
            OleDbTransaction tran_Caller = this.cls_OleDbTransaction;
            // Clearing the field first lets the catch block tell whether this call got as far as
            // creating its own transaction.
            this.cls_OleDbTransaction = null;
            using (OleDbConnection Connection = new OleDbConnection(this.str_OleDbConectionStringForAccess(e_TargetProvider)))
            {

                try
                {

                    Connection.Open();
                    this.cls_OleDbTransaction = Connection.BeginTransaction();
                    using (OleDbCommand Command = new OleDbCommand(str_SQL_Command, Connection, this.cls_OleDbTransaction))
                    {

                        Command.CommandTimeout = int_CommandTimeout;
                        // ADO.NET returns -1 for statements other than INSERT, UPDATE and DELETE,
                        // so a -1 from this method does not by itself mean failure.
                        int int_Result = Command.ExecuteNonQuery();
                        this.cls_OleDbTransaction.Commit();
                        return int_Result;

                    }
                }
                catch (Exception ex)
                {

                    // Logs the statement text along with the exception so the failing SQL can be
                    // found in the output.
                    Console_Write("int_SQL_Execute : " + str_SQL_Command, ex);
                    if (this.cls_OleDbTransaction != null) this.cls_OleDbTransaction.Rollback();
                    // -1 marks failure; callers that sum results, such as the List overload, add
                    // it as is.
                    return -1;

                }
                finally
                {

                    // Runs after the return value is computed, so the restore happens on success
                    // and failure alike.
                    this.cls_OleDbTransaction = tran_Caller;

                }

            }

        }

        /// <summary>
        /// SQL文を実行し結果をInt型で返す。SQL文実行時エラーは戻り値に-1を返す(StringBuilder参照先版)
        /// </summary>
        /// <param name="strb_SQL_Command">SQL文</param>
        /// <param name="e_TargetProvider">指定対象参照用enum</param>
        /// <param name="int_CommandTimeout">コマンドタイムアウト時間</param>
        /// <returns>実行結果をInt型で。SQL文実行時エラーは戻り値に-1を返す</returns>
        public int int_SQL_Execute(StringBuilder strb_SQL_Command, enum_TargetProvider e_TargetProvider = enum_TargetProvider.AnyProvider, int int_CommandTimeout = 10)
        {

            // A null StringBuilder throws here, before any connection is opened, since ToString is
            // called on it directly.
            return this.int_SQL_Execute(strb_SQL_Command.ToString(), e_TargetProvider, int_CommandTimeout);

        }

        /// <summary>
        /// StringのListに指定されたSQL文を全て実行し結果の合計をInt型で返す。
        /// SQL文実行時エラーの文は-1として加算される
        /// </summary>
        /// <param name="strL_SQL_Command">SQL文</param>
        /// <param name="e_TargetProvider">指定対象参照用enum</param>
        /// <param name="int_CommandTimeout">コマンドタイムアウト時間</param>
        /// <returns>実行結果の合計をInt型で</returns>
        public int int_SQL_Execute(List<string> strL_SQL_Command, enum_TargetProvider e_TargetProvider = enum_TargetProvider.AnyProvider, int int_CommandTimeout = 10)
        {

            // An empty list returns 0 without opening any connection; a null list throws in the
            // foreach.
            int int_Result = 0;

            foreach (string str in strL_SQL_Command)
            {

                // Each statement commits on its own, so earlier ones stay applied when a later one
                // fails. Example: results 2, a failure, then 5 give 2 + (-1) + 5 = 6.
                int_Result += this.int_SQL_Execute(str, e_TargetProvider, int_CommandTimeout);

            }

            return int_Result;

        }

        /// <summary>
        /// 引数に指定されたOleDbConnectionでトランザクションを開始する
        /// </summary>
        /// <param name="_OleDbConnection"></param>
        public void BeginTransaction(OleDbConnection _OleDbConnection)
        {

            // The transaction belongs to the caller's connection, which must already be open; on
            // failure the error is logged and the field keeps its previous value.
            try
            {

                this.cls_OleDbTransaction = _OleDbConnection.BeginTransaction();

            }
            catch (Exception ex)
            {

                Console_Write(ex);

            }

        }

        /// <summary>
        /// 開始済みのトランザクションをCommitまたはRollbackする
        /// </summary>
        public bool bol_Transaction(enum_Transaction _enum_Transaction)
        {

            // Returns false without touching anything when no transaction is held, for example on
            // a second call after one already ended it.
            if (this.cls_OleDbTransaction == null)
            {

                Console_Write("cls_OleDbTransactionがnull");

                return false;

            }

            try
            {

                switch (_enum_Transaction)

                {

                    case enum_Transaction.Commit:

                        this.cls_OleDbTransaction.Commit();

                        break;

                    case enum_Transaction.Rollback:

                        this.cls_OleDbTransaction.Rollback();

                        break;

                    default:
                        break;

                }

                // True means the switch finished without an exception; an enum value matching
                // neither case also returns true without ending the transaction, though finally
                // still clears the field.
                return true;

            }
            catch (Exception ex)
            {

                Console_Write(ex);

                return false;

            }
            finally
            {

                // Cleared on every path, including failure, so each begun transaction is ended by
                // at most one call.
                this.cls_OleDbTransaction = null;

            }

        }

        #endregion

    }

    /// <summary>
    /// Starts Excel through COM, opens one workbook in it and keeps one selected sheet; Dispose
    /// quits that Excel instance.
    /// </summary>
    public class class_MicrosoftOffice_Excel : IDisposable
    {

        #region 【プロパティー】

        public string p_str_ExcelFullPath
        {
            get
            {
                return cls_str_ExcelFullPath;
            }

            private set
            {
                cls_str_ExcelFullPath = value;
            }
        }
        private string cls_str_ExcelFullPath;

        #endregion

        #region 【API】

        /// <summary>
        /// COM操作用型。
        /// Excel操作用型
        /// </summary>
        Excel.Application ExcelApp;

        /// <summary>
        /// COM操作用型。
        /// 操作Excelブック用
        /// </summary>
        Excel.Workbook WorkBook;

        /// <summary>
        /// COM操作用型。
        /// 操作Excelのシート用
        /// </summary>
        Excel.Worksheet sheet;

        #endregion

        /// <summary>
        /// 引数指定で対象Excelブックを開くコンストラクタ
        /// </summary>
        /// <param name="str_ExcelFullPath">「Excelフルパス」ここに指定</param>
        public class_MicrosoftOffice_Excel(string str_ExcelFullPath, int int_SheetNo = 1)
        {

            cls_str_ExcelFullPath = str_ExcelFullPath;
            // The COM object is created from a fixed class id and cast to Excel.Application, the
            // type the rest of the class uses.
            ExcelApp = (Excel.Application)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046")));
            // Turns off Excel's prompts and alert dialogs so automation calls do not wait for a
            // user response.
            ExcelApp.DisplayAlerts = false;

            try
            {

                // Type.Missing fills each optional COM parameter of Open, so Excel uses its
                // defaults for everything but the file name.
                WorkBook = ExcelApp.Workbooks.Open(str_ExcelFullPath, Type.Missing,
                                                                            Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                                                            Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                                                            Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                                                            Type.Missing);

                // Sheet numbers follow Excel's Sheets collection, which starts at 1, matching the
                // constructor's default.
                fn_SheetSelect(int_SheetNo);

            }
            catch (Exception ex)
            {

                Console_Write(nameof(class_MicrosoftOffice_Excel), ex);
                // After a failed open Excel is quit and the error goes on to the caller. A failure
                // in fn_SheetSelect is caught there and does not reach this point.
                Dispose();
                throw;

            }

        }

        /// <summary>
        /// メインシートを取得、主に再取得したい時に使います
        /// </summary>
        public void fn_SheetSelect(int int_SheetNo)
        {

            try
            {

                // Indexes Sheets by position; an index past the last sheet raises an error that is
                // logged, leaving sheet at its previous value, which is null on the first call.
                this.sheet = this.WorkBook.Sheets[int_SheetNo];
                this.sheet.Select();

            }
            catch (Exception ex)
            {

                Console_Write(nameof(fn_SheetSelect), ex);

            }

        }

        #region "IDisposable Support"

        /// <summary>
        /// Only the disposing path quits Excel; with disposing false the object is just marked as
        /// disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {

            // The flag makes repeated Dispose calls do nothing after the first.
            if (!this.disposedValue)
            {

                if (disposing)
                {

                    this.sheet = null;
                    this.WorkBook = null;
                    // With DisplayAlerts off, Quit shows no prompt about unsaved changes in the
                    // workbook.
                    this.ExcelApp.Quit();
                    this.ExcelApp = null;

                }

                this.disposedValue = true;

            }

        }

        private bool disposedValue = false;

        /// <summary>
        /// Also called by the constructor when opening the workbook fails, before the exception is
        /// rethrown.
        /// </summary>
        public void Dispose()

        {

            this.Dispose(true);

        }

        #endregion

    }

    /// <summary>
    /// XMLの読込保存を行う。
    /// 基本型のみが対象
    /// </summary>
    public class class_XML
    {

        /// <summary>
        /// XML全体の型
        /// 設定が大きい場合使用
        /// </summary>
        public Type p_type_Main_Type { get; set; }

        /// <summary>
        /// XMLに対応する型
        /// </summary>
        public Type[] p_typeA_Sub_Type { get; set; }

        /// <summary>
        /// XMLファイルIO制御
        /// </summary>
        public string p_str_XML_Path { get; set; }

        /// <summary>
        /// XML読み書きを行う1、2又は3つの型を指定する
        /// </summary>
        /// <param name="str_Path">XMLのフルパス</param>
        /// <param name="TypeA_XML_Types">XML読み込み書き込み対象クラス型</param>
        public class_XML(string str_Path, params Type[] TypeA_XML_Types)
        {

            p_str_XML_Path = str_Path;

            // The count decides the serializer: 0 sets no type, 1 sets only the main type, and 2
            // or more make the first the main type and pass the whole array, first one included,
            // as extra types. Example: (path, A, B) gives main A and extra types {A, B}.
            switch (TypeA_XML_Types.Length)
            {

                // With no types, Save and Load have no main type until a caller sets
                // p_type_Main_Type.
                case 0:
                    break;

                case 1:
                    p_type_Main_Type = TypeA_XML_Types[0];
                    p_typeA_Sub_Type = null;
                    break;

                default:
                    p_type_Main_Type = TypeA_XML_Types[0];
                    p_typeA_Sub_Type = TypeA_XML_Types;
                    break;

            }

        }

        /// <summary>
        /// XML保存
        /// </summary>
        /// <param name="obj_Target">保存対象</param>
        public void Save(object obj_Target)
        {

            System.Xml.Serialization.XmlSerializer serializer;

            // Null extra types means the one-type XmlSerializer constructor; otherwise the extra
            // types are handed to the serializer along with the main type.
            if (p_typeA_Sub_Type == null)
            {
                serializer = new System.Xml.Serialization.XmlSerializer(p_type_Main_Type);
            }
            else
            {
                serializer = new System.Xml.Serialization.XmlSerializer(p_type_Main_Type, p_typeA_Sub_Type);
            }

            // Serialized into memory first and written only when that succeeds, so if Serialize
            // fails an existing file is left as it was and the exception goes on to the caller.
            using (MemoryStream IO_XML = new MemoryStream())
            {

                try
                {

                    serializer.Serialize(IO_XML, obj_Target);
                    // WriteAllBytes creates or overwrites the whole file in one call.
                    File.WriteAllBytes(p_str_XML_Path, IO_XML.ToArray());

                }
                catch (Exception ex)
                {

                    Console_Write("class_XML_IO : Save \r\n str_Path : " + this.p_str_XML_Path, ex);
                    throw;

                }

            }

        }

        /// <summary>
        /// XML読込
        /// </summary>
        /// <returns>読込結果を対応する型で返す</returns>
        public object Load()
        {

            // Returns null before creating a serializer when bol_File_And_Directory_Check rejects
            // the path; callers must cast the object result and handle null.
            if (bol_File_And_Directory_Check(p_str_XML_Path) == false) return null;

            System.Xml.Serialization.XmlSerializer serializer;

            if (p_typeA_Sub_Type == null)
            {
                serializer = new System.Xml.Serialization.XmlSerializer(p_type_Main_Type);

            }
            else
            {
                serializer = new System.Xml.Serialization.XmlSerializer(p_type_Main_Type, p_typeA_Sub_Type);

            }
            try
            {

                // FileMode.Open requires the file to exist; the using block closes the stream
                // before the catch hands the file to the delete helper.
                using (FileStream IO_XML = new FileStream(p_str_XML_Path, FileMode.Open))
                {

                    return serializer.Deserialize(IO_XML);

                }

            }
            catch (Exception ex)
            {

                Console_Write("class_XML_IO : Load \r\n str_Path : " + this.p_str_XML_Path, ex);
                // A file that fails to deserialize is handed to bol_File_And_Directory_Delete,
                // with flags taken from class_Developer_LorviDor.bol_Debug.
                bol_File_And_Directory_Delete(p_str_XML_Path, false, bol_ErrerDelete: !class_Developer_LorviDor.bol_Debug, bol_CancelDelete: class_Developer_LorviDor.bol_Debug);
                // Null is returned both for a rejected path and for content that fails to
                // deserialize.
                return null;

            }

        }

        /// <summary>
        /// Returns false unconditionally; no file or object state is compared.
        /// </summary>
        public bool bol_XML_Changed()
        {

            return false;

        }

        #region 【Bind3.0 旧式】

        /// <summary>
        /// BindFrom
        /// コントロールの指定したプロパティーに対応した値を読み込む
        /// 
        /// txt_　　　　　 ：Text
        /// chk_　　　　　 ：Checked
        /// rdb_　　　　　 ：Checked
        /// cmb_　　　　　 ：SelectedIndex
        /// </summary>
        /// <param name="class_FromTarget">ここに指定したクラスのプロパティーの値を</param>
        /// <param name="frm_ToTarget">ここに指定したfrmに設定する</param>
        public static void Bind<T>(T class_FromTarget, Form frm_ToTarget)
        {

            // For each public property of the source, every control from ctrlA_GetAllControls is
            // scanned; a control gets a value only when its name equals the property name and both
            // start with one of the four prefixes. The work grows with properties times controls.
            Try(() =>
            {

                foreach (PropertyInfo property in class_FromTarget.GetType().GetProperties())
                {

                    foreach (Control ctrl in ctrlA_GetAllControls(frm_ToTarget))
                    {

                        // Example: property txt_User and control txt_User match for "txt_";
                        // control txt_User and property txt_UserName do not, because the full
                        // names differ.
                        Func<string, bool> fn_Switch = s => Left(ctrl.Name, 4) == s && Left(property.Name, 4) == s && ctrl.Name == property.Name;

                        // The casts assume the property type fits the prefix: string for txt_,
                        // bool for chk_ and rdb_, int for cmb_; a mismatch throws an invalid cast.
                        if (fn_Switch("txt_") == true) ctrl.Text = (string)property.GetValue(class_FromTarget);

                        if (fn_Switch("chk_") == true) (ctrl as CheckBox).Checked = (bool)property.GetValue(class_FromTarget);

                        if (fn_Switch("rdb_") == true) (ctrl as RadioButton).Checked = (bool)property.GetValue(class_FromTarget);

                        // The combo box must already hold its items, and the stored index must be
                        // in range or -1, or setting SelectedIndex throws.
                        if (fn_Switch("cmb_") == true) (ctrl as ComboBox).SelectedIndex = (int)property.GetValue(class_FromTarget);

                    }

                }

            }, MethodBase.GetCurrentMethod()

            );

        }

        /// <summary>
        /// BindTo
        /// </summary>
        /// <param name="frm_FromTarget">コントロールの指定したプロパティーに対応した値を</param>
        /// <param name="class_ToTarget">ここに指定したクラスのプロパティーに書き出す</param>
        public static void Bind<T>(Form frm_FromTarget, T class_ToTarget)
        {

            // Reverse of the other overload: the same name and prefix matching, with values read
            // from controls and written with SetValue.
            Try(() =>
            {

                foreach (PropertyInfo property in class_ToTarget.GetType().GetProperties())
                {

                    foreach (Control ctrl in ctrlA_GetAllControls(frm_FromTarget))
                    {

                        Func<string, bool> fn_Switch = s => Left(ctrl.Name, 4) == s && Left(property.Name, 4) == s && ctrl.Name == property.Name;

                        if (fn_Switch("txt_") == true) property.SetValue(class_ToTarget, ctrl.Text);

                        if (fn_Switch("chk_") == true) property.SetValue(class_ToTarget, (ctrl as CheckBox).Checked);

                        if (fn_Switch("rdb_") == true) property.SetValue(class_ToTarget, (ctrl as RadioButton).Checked);

                        // The index, not the item text, is saved; -1 is stored when nothing is
                        // selected.
                        if (fn_Switch("cmb_") == true) property.SetValue(class_ToTarget, (ctrl as ComboBox).SelectedIndex);

                    }

                }

            }, MethodBase.GetCurrentMethod()

            );

        }
        #endregion

    }

    /// <summary>
    /// Base class for a settings type that saves and loads itself as XML and binds its prefixed
    /// properties to a form. fn_InfoSet must run before Save, Load or the Bind helpers, since they
    /// read the path, types and form it sets.
    /// </summary>
    public class class_derivation_XML
    {

        /// <summary>
        /// XmlIgnore keeps the form reference out of the XML; on properties the same attribute also
        /// makes Load skip them when copying values back.
        /// </summary>
        [XmlIgnore]
        public System.Windows.Forms.Form cls_frm_Bind;

        /// <summary>
        /// XMLファイルIO制御
        /// </summary>
        [XmlIgnore]
        public string p_str_XML_Path { get; set; }

        /// <summary>
        /// XML読み書きの型指定
        /// </summary>
        [XmlIgnore]
        private Type p_type_Main_Type { get; set; }

        /// <summary>
        /// XMLの中身の型指定
        /// </summary>
        [XmlIgnore]
        private Type[] p_typeA_Sub_Type { get; set; }

        /// <summary>
        /// XMLのパス、Bind先のForm、XMLの中身の型を取り込む
        /// </summary>
        public void fn_InfoSet(string str_XML_Path, Form frm_BindTarget, params Type[] typeA_Sub_Type)
        {

            // GetType gives the derived runtime type, so the serializer writes the derived class's
            // properties rather than only this base class.
            p_type_Main_Type = this.GetType();
            p_str_XML_Path = str_XML_Path;

            // An empty params array becomes null so Save and Load pick the one-type serializer
            // constructor.
            if (typeA_Sub_Type.Length == 0)
            {

                p_typeA_Sub_Type = null;

            }
            else
            {

                p_typeA_Sub_Type = typeA_Sub_Type;

            }

            cls_frm_Bind = frm_BindTarget;

        }

        /// <summary>
        /// Sets the info first, because Load reads the path and types that fn_InfoSet stores.
        /// </summary>
        public void fn_InfoSet_And_Load(string str_XML_Path, Form frm_BindTarget, params Type[] typeA_Sub_Type)
        {

            fn_InfoSet(str_XML_Path, frm_BindTarget, typeA_Sub_Type);
            Load();

        }

        public void Save()
        {

            class_ArgsCheck check = new class_ArgsCheck(MethodInfo.GetCurrentMethod());
            // Returns without writing when bol_string_check does not accept the path.
            if(check.bol_string_check(p_str_XML_Path) == false) return;

            System.Xml.Serialization.XmlSerializer serializer;

            if (p_typeA_Sub_Type == null)
            {
                serializer = new System.Xml.Serialization.XmlSerializer(p_type_Main_Type);
            }
            else
            {
                serializer = new System.Xml.Serialization.XmlSerializer(p_type_Main_Type, p_typeA_Sub_Type);
            }

            // Serialized into memory first, so a failing Serialize leaves an existing file as it was
            // and the exception goes on to the caller.
            using (MemoryStream IO_XML = new MemoryStream())
            {

                try
                {

                    // Serializes this object itself; XmlIgnore members such as the path and the
                    // form reference are not written.
                    serializer.Serialize(IO_XML, this);
                    File.WriteAllBytes(p_str_XML_Path, IO_XML.ToArray());

                }
                catch (Exception ex)
                {

                    Console_Write("class_XML_IO : Save \r\n str_Path : " + this.p_str_XML_Path, ex);
                    throw;

                }

            }

        }

        /// <summary>
        /// XML読込
        /// 読込結果を自身のプロパティーに設定する
        /// </summary>
        public void Load()
        {

            class_ArgsCheck check = new class_ArgsCheck(MethodInfo.GetCurrentMethod());
            // Both checks must pass; if either fails the method returns with the object's current
            // values unchanged.
            if (check.bol_string_check(p_str_XML_Path) == false || check.bol_File_check(p_str_XML_Path) == false) return;

            System.Xml.Serialization.XmlSerializer serializer;

            if (p_typeA_Sub_Type == null)
            {
                serializer = new System.Xml.Serialization.XmlSerializer(p_type_Main_Type);

            }
            else
            {
                serializer = new System.Xml.Serialization.XmlSerializer(p_type_Main_Type, p_typeA_Sub_Type);

            }
            try
            {

                using (FileStream IO_XML = new FileStream(p_str_XML_Path, FileMode.Open))
                {

                   // A new instance is deserialized and its values copied onto this object,
                   // because XmlSerializer only creates new objects and cannot fill an existing
                   // one.
                   object objResult = serializer.Deserialize(IO_XML);

                    // Because objResult has the same type as this, each property meets its own
                    // counterpart; the XmlIgnore test keeps the path and other ignored properties
                    // at their current values.
                    foreach (PropertyInfo property in this.GetType().GetProperties())
                    {
                        foreach (PropertyInfo deserializedProperty in objResult.GetType().GetProperties())
                        {

                            if (property.Name == deserializedProperty.Name && property.GetCustomAttributes(typeof(System.Xml.Serialization.XmlIgnoreAttribute)).Count() == 0)
                            {

                                // IndexOf(...) == 0 means the name starts with txt_.
                                if (property.Name.IndexOf("txt_") == 0)
                                {

                                    // XML reading turns line breaks into single \n characters, and
                                    // the replacement restores \r\n so multi-line text boxes show
                                    // them as breaks. Example: "a\nb" becomes "a\r\nb".
                                    property.SetValue(this, ToStr(deserializedProperty.GetValue(objResult)).Replace("\n", "\r\n"));

                                }
                                else
                                {

                                    property.SetValue(this, deserializedProperty.GetValue(objResult));

                                }

                            }

                        }

                    }

                }

            }
            catch (Exception ex)
            {

                Console_Write("class_XML_IO : Load \r\n str_Path : " + this.p_str_XML_Path, ex);
                // Unlike class_XML.Load, nothing is returned or rethrown here; after logging, the
                // method simply ends.
                bol_File_And_Directory_Delete(p_str_XML_Path, false, bol_ErrerDelete: !class_Developer_LorviDor.bol_Debug, bol_CancelDelete: class_Developer_LorviDor.bol_Debug);

            }

        }

        /// <summary>
        /// Writes this object's values into the form stored by fn_InfoSet, using this class's Bind
        /// overloads, which also handle mtb_ and clp_ names.
        /// </summary>
        public void BindToForm()
        {

            Bind(this, cls_frm_Bind);

        }

        /// <summary>
        /// Reads the stored form's controls back into this object; call it before Save so the file
        /// holds what the user entered.
        /// </summary>
        public void BindToXmlClass()
        {

            Bind(cls_frm_Bind, this);

        }

        #region 【Bind4.0（.1）】

        /// <summary>
        /// FromTargetにあるプロパティの値をfrm_Toに書き込む
        /// Bindをするクラスにはclass_derivation_XMLを継承すること
        /// </summary>
        /// <param name="class_From">読込先Class型</param>
        /// <param name="frm_To">書込先Form型</param>
        public static void Bind<T>(T class_From, Form frm_To)
        {

            // Same matching as class_XML.Bind, with two more prefixes: mtb_ sets
            // OBMELIOTrackBar.Value from an int and clp_ sets ColorPicker.SelectedText from a
            // string.
            Try(() => {

                foreach (PropertyInfo property in class_From.GetType().GetProperties())
                {

                    foreach (Control ctrl in ctrlA_GetAllControls(frm_To))
                    {

                        Func<string, bool> fn_Switch = s => Left(ctrl.Name, 4) == s && Left(property.Name, 4) == s && ctrl.Name == property.Name;

                        if (fn_Switch("txt_")) ctrl.Text = (string)property.GetValue(class_From);

                        if (fn_Switch("chk_")) (ctrl as System.Windows.Forms.CheckBox).Checked = (bool)property.GetValue(class_From);

                        if (fn_Switch("rdb_")) (ctrl as System.Windows.Forms.RadioButton).Checked = (bool)property.GetValue(class_From);

                        if (fn_Switch("cmb_")) (ctrl as System.Windows.Forms.ComboBox).SelectedIndex = (int)property.GetValue(class_From);

                        // A control named with mtb_ must be an OBMELIOTrackBar; otherwise the as
                        // cast yields null and the assignment throws.
                        if (fn_Switch("mtb_")) (ctrl as GalveVia_Controls.OBMELIOTrackBar).Value = (int)property.GetValue(class_From);

                        if (fn_Switch("clp_")) (ctrl as GalveVia_Controls.ColorPicker).SelectedText = (string)property.GetValue(class_From);

                    }

                }

            }, MethodBase.GetCurrentMethod()

            );

        }

        /// <summary>
        /// frm_Fromにあるコントロールの値をclass_Toに書き込む
        /// Bindをするクラスにはclass_derivation_XMLを継承すること
        /// </summary>
        /// <param name="frm_From">読込先Form型</param>
        /// <param name="class_To">書込先Class型</param>
        public static void Bind<T>(Form frm_From, T class_To)
        {

            Try(() => {

                // The stored value types follow the prefixes: string for txt_ and clp_, bool for
                // chk_ and rdb_, int for cmb_ and mtb_.
                foreach (PropertyInfo property in class_To.GetType().GetProperties())
                {

                    foreach (Control ctrl in ctrlA_GetAllControls(frm_From))
                    {

                        Func<string, bool> fn_Switch = s => Left(ctrl.Name, 4) == s && Left(property.Name, 4) == s && ctrl.Name == property.Name;

                        if (fn_Switch("txt_")) property.SetValue(class_To, ctrl.Text);

                        if (fn_Switch("chk_")) property.SetValue(class_To, (ctrl as System.Windows.Forms.CheckBox).Checked);

                        if (fn_Switch("rdb_")) property.SetValue(class_To, (ctrl as System.Windows.Forms.RadioButton).Checked);

                        if (fn_Switch("cmb_")) property.SetValue(class_To, (ctrl as System.Windows.Forms.ComboBox).SelectedIndex);

                        if (fn_Switch("mtb_")) property.SetValue(class_To, (ctrl as GalveVia_Controls.OBMELIOTrackBar).Value);

                        if (fn_Switch("clp_")) property.SetValue(class_To, (ctrl as GalveVia_Controls.ColorPicker).SelectedText);

                    }

                }

            }, MethodBase.GetCurrentMethod()

            );

        }

        #endregion

    }

    /// <summary>
    /// Extension helpers that serialize objects to XML strings and deserialize strings or files,
    /// logging failures instead of throwing them.
    /// </summary>
    public static class class_sXML
    {

        #region【XMLの基本形拡張版 string型出力】

        /// <summary>
        /// シリアライズ
        /// </summary>
        /// <typeparam name="T">型</typeparam>
        /// <param name="toSerialize"></param>
        /// <returns>String型で結果を返す</returns>
        public static string str_Serialize<T>(this T toSerialize)
        {

            // The serializer uses the runtime type, so a derived object is written with its own
            // members; a null argument throws here, outside the try.
            System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(toSerialize.GetType());

            try
            {

                // StringWriter reports UTF-16, so the XML declaration in the returned string names
                // utf-16 whatever encoding the text is later saved with.
                using (StringWriter textWriter = new StringWriter())
                {

                    xmlSerializer.Serialize(textWriter, toSerialize);

                    return textWriter.ToString();

                }

            }
            catch (Exception ex)
            {

                Console_Write("class_sXML.str_Serialize<T>", ex);

            }

            // Reached only after a logged failure, so null means serialization failed.
            return null;
        }

        #endregion

        #region 【XMLの基本形拡張版 XMLファイル読込】

        /// <summary>
        /// str_XML_PathのXMLファイルをXMLデシリアライズします。
        /// class_sXML2.0 xmlファイルを取り込む方式を採用
        /// </summary>
        /// <typeparam name="T">任意型</typeparam>
        /// <param name="str_XML_Path">XMLファイルのフルパス</param>
        /// <param name="ref_T_ReturnXML">ここにデシリアライズしたXMLをバインド</param>
        public static void fn_Deserialize_File<T>(this string str_XML_Path, ref T ref_T_ReturnXML)
        {

            //ファイルの存在を確認する

            if (File.Exists(str_XML_Path) == false) return;

            // When the file is missing the method has already returned, and ref_T_ReturnXML keeps
            // its value.
            string str_XML = "";

            //XMLファイルを読み込む

            using (StreamReader sr = new StreamReader(new FileStream(
                                                                                  str_XML_Path,
                                                                FileMode.Open,
                                                                FileAccess.Read),

                                                           Encoding.GetEncoding(932)))
            {

                // The file is read whole as text decoded with code page 932, then parsed from the
                // string by fn_Deserialize.
                str_XML = sr.ReadToEnd();

            }

            //指定された値をリファレンス型に代入する

            fn_Deserialize(str_XML, ref ref_T_ReturnXML);

        }

        #endregion

        #region【XMLの基本形直下】

        /// <summary>
        /// str_XMLの文字列をXMLデシリアライズします。
        /// class_sXML2.0 自分を取り込む方式を採用
        /// </summary>
        /// <typeparam name="T">任意型</typeparam>
        /// <param name="str_XML">デシリアライズしたい文字列</param>
        /// <param name="ref_T_ReturnXML">ここにデシリアライズしたXMLをバインド</param>
        public static void fn_Deserialize<T>(this string str_XML, ref T ref_T_ReturnXML)
        {

            // The target type is taken from the incoming value, so ref_T_ReturnXML must hold an
            // instance before the call; a null one throws before the try.
            System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(ref_T_ReturnXML.GetType());

            try
            {

                using (StringReader textReader = new StringReader(str_XML))
                {

                    // On failure the assignment does not happen, and ref_T_ReturnXML keeps the
                    // value it came in with.
                    ref_T_ReturnXML = (T)xmlSerializer.Deserialize(textReader);

                }

            }
            catch (Exception ex)
            {

                Console_Write("class_sXML :  fn_Deserialize<T> \r\n【str_XML】\r\n" + str_XML, ex);

            }

        }

        /// <summary>
        /// str_XMLの文字列をXMLデシリアライズします。
        /// class_sXML1.0  戻り値に値を返す方式
        /// </summary>
        /// <typeparam name="T">任意型</typeparam>
        /// <param name="str_XML">デシリアライズしたい文字列</param>
        public static T Deserialize<T>(string str_XML) where T : new()
        {

            // The new() constraint supplies both the serializer type and the fallback result.
            T obj_T_ReturnXML = new T();

            System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(obj_T_ReturnXML.GetType());

            try
            {

                using (StringReader textReader = new StringReader(str_XML))
                {

                    return (T)xmlSerializer.Deserialize(textReader);

                }

            }
            catch (Exception ex)
            {

                Console_Write("class_sXML :  T Deserialize<T> \r\n【str_XML】\r\n" + str_XML, ex);

            }

            // Returned only after a logged failure: a default-constructed T, not null.
            return obj_T_ReturnXML;

        }

        #endregion

    }

    /// <summary>
    /// Base for objects passed around as XML; the two properties serialize the current instance by
    /// its runtime type, so derived members are included.
    /// </summary>
    public class class_XmlArgs
    {

        /// <summary>
        /// XmlIgnore keeps these computed properties out of the XML they produce.
        /// </summary>
        [XmlIgnore]
        public string GetThisSerialize_CommandLineParameter
        {
            get
            {
                // The XML string is passed to str_ConversionToCommandLineParameter; if
                // serialization failed, the argument is null.
                return str_ConversionToCommandLineParameter(class_sXML.str_Serialize(this));
            }

        }

        [XmlIgnore]
        public string GetThisSerialize
        {
            get
            {
                return class_sXML.str_Serialize(this);
            }

        }

    }

}

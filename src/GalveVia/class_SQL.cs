/*
 * Runs SQL Server statements built up in a per-instance buffer. Each p_str_SQL assignment appends
 * a line, and every execute method passes that text, or a given string, to bol_Execute.
 * bol_Execute empties the buffer, opens a new connection, runs the command through a delegate and
 * closes it again. Failures there are caught; they set p_str_Error and give false, null or DBNull.
 * Insert_Update fills three parallel lists, which Insert_Update_from turns into one parameterized
 * insert or update and then clears. class_EditInterface keeps its own adapter and connection for
 * fill-then-save editing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Text;

namespace GalveVia
{
    /// <summary>
    /// SQL Server 用クラス。p_str_SQL に断片を積み上げ、実行メソッドで流す。
    /// 実行メソッドは毎回接続を開いて閉じ、積み上げた SQL を空にする。
    /// </summary>
    public class class_SQL
    {
        #region 定数・フィールド
        /// <summary>パラメータ名 @ + 連番 の書式</summary>
        protected const string strC_ParameterDigit = "000";
        /// <summary>コンソール出力の元スイッチ</summary>
        protected const bool bolC_Console = true;

        /// <summary>Insert_Update で積んだ列名</summary>
        protected List<string> cls_list_str_ColumnName = new List<string>();
        /// <summary>Insert_Update で積んだ値</summary>
        protected ArrayList cls_aryl_Value = new ArrayList();
        /// <summary>Insert_Update で積んだ型（Udt は値をそのまま SQL 文として書く）</summary>
        protected List<SqlDbType> cls_list_SqlDbType = new List<SqlDbType>();

        /// <summary>
        /// Buffer behind p_str_SQL; it is shared by all execute methods of this instance, and each
        /// of them empties it.
        /// </summary>
        private StringBuilder cls_sb_SQL = new StringBuilder();
        #endregion
        #region プロパティ
        /// <summary>接続文字列</summary>
        public string p_str_ConnectionString { get; set; }
        /// <summary>準備ができているか（接続文字列があるか）</summary>
        public bool p_bol_Stanby { get; set; }
        /// <summary>コマンドのタイムアウト（秒）</summary>
        public int p_int_Timeout { get; set; }
        /// <summary>ログに出す呼び出し元メソッド</summary>
        public MethodBase p_mb_SQL { get; set; }
        /// <summary>最後のエラーメッセージ</summary>
        public string p_str_Error { get; set; }
        /// <summary>Insert_Update_from の結果（output inserted.*）</summary>
        public DataSet cls_dts_Result { get; protected set; }
        /// <summary>Insert_Update_from の結果の最初のテーブル</summary>
        public DataTable cls_dttb_Result { get; protected set; }

        /// <summary>
        /// SQL 文。セットすると値と改行を後ろに追加する。ゲットは積み上げた全文。
        /// </summary>
        public string p_str_SQL
        {
            get { return cls_sb_SQL.ToString(); }
            // Assignment appends rather than replaces. p_str_SQL = "select *"; p_str_SQL = "from
            // t"; leaves "select *\r\nfrom t\r\n".
            set { cls_sb_SQL.Append(value).Append("\r\n"); }
        }
        #endregion
        #region コンストラクタ
        /// <summary>
        /// 派生クラス用（接続文字列は派生クラスがセットする）
        /// </summary>
        public class_SQL()
        {
            // p_bol_Stanby stays false here; a derived class must set both the connection string
            // and the flag.
            p_int_Timeout = 30;
        }

        /// <param name="str_ConnectionString">接続文字列</param>
        /// <param name="int_Timeout">タイムアウト（秒）</param>
        public class_SQL(string str_ConnectionString, int int_Timeout)
        {
            p_str_ConnectionString = str_ConnectionString;
            p_int_Timeout = int_Timeout;
            p_bol_Stanby = !string.IsNullOrEmpty(str_ConnectionString);
        }
        #endregion
        #region SQL 文の組み立て
        /// <summary>積み上げた SQL 文を空にする</summary>
        public void Init_SQL()
        {
            cls_sb_SQL.Clear();
        }

        /// <summary>string.Format の結果を SQL 文に追加する</summary>
        public void str_SQL(string str_Format, params object[] args)
        {
            p_str_SQL = string.Format(str_Format, args);
        }

        private string str_Query(string str_SQLOrFormat, object[] args)
        {
            // Null takes the buffered text. Without args the string is used as is, so braces need
            // no escaping, e.g. bol_SQL("select '{x}'") runs unchanged.
            if (str_SQLOrFormat == null) return p_str_SQL;
            return args == null || args.Length == 0 ? str_SQLOrFormat : string.Format(str_SQLOrFormat, args);
        }
        #endregion
        #region 実行
        /// <summary>
        /// 接続を開いてコマンドを実行する共通部。積み上げた SQL 文を空にし、失敗時は p_str_Error をセットして false。
        /// </summary>
        private bool bol_Execute(string str_Method, string str_Query, Action<SqlCommand> act_Execute, bool bol_Console = true)
        {
            // The buffer is emptied first, even when the command then fails. The query was already
            // read from the buffer while the arguments were evaluated, so the buffered text still
            // runs.
            Init_SQL();
            try
            {
                using (SqlConnection dbc = new SqlConnection(p_str_ConnectionString))
                using (SqlCommand dbs = new SqlCommand(str_Query, dbc))
                {
                    dbs.CommandTimeout = p_int_Timeout;
                    dbc.Open();
                    // The delegate runs while the connection is open; the using blocks close the
                    // command and connection afterwards, also after an exception.
                    act_Execute(dbs);
                }
                // Success is logged only when the caller allows it and the bol_SQL_Console switch
                // is on. A failure, below, is logged whenever bol_Console is true.
                if (bolC_Console & bol_Console && class_Developer_LorviDor.bol_SQL_Console) class_Developer_LorviDor.Console_Write(str_Method + " Success.\r\n\r\n" + str_Query, p_mb_SQL);
                return true;
            }
            catch (Exception ex)
            {
                p_str_Error = ex.Message;
                if (bol_Console) class_Developer_LorviDor.Console_Write(str_Method + "\r\n\r\n ↓Failure Query↓ \r\n\r\n" + str_Query, ex, p_mb_SQL);
                return false;
            }
        }

        /// <summary>
        /// SELECT。sql が null なら積み上げた SQL 文を流す。失敗時は null。
        /// </summary>
        public DataTable dttb_SQL_Select(string str_SQL = null)
        {
            DataTable dttb = new DataTable();
            // Fill runs while the connection is open. On failure the partly filled table is
            // dropped and null is returned.
            return bol_Execute("dttb_SQL_Select", str_Query(str_SQL, null), dbs => new SqlDataAdapter(dbs).Fill(dttb)) ? dttb : null;
        }

        /// <summary>積み上げた SELECT の最初の行。無い時・失敗時は null</summary>
        public DataRow dtr_SQL_Select()
        {
            DataTable dttb = dttb_SQL_Select();
            // Runs the buffered text, since no SQL is passed; an empty result and a failure both
            // give null.
            return dttb != null && dttb.Rows.Count > 0 ? dttb.Rows[0] : null;
        }

        /// <summary>
        /// 結果を返さない SQL。null なら積み上げた SQL 文、引数があれば string.Format する。
        /// </summary>
        public bool bol_SQL(string str_SQLOrFormat = null, params object[] args)
        {
            return bol_Execute("bol_SQL", str_Query(str_SQLOrFormat, args), dbs => dbs.ExecuteNonQuery());
        }

        /// <summary>
        /// 先頭行先頭列の値。行が無い時・失敗時・値が NULL の時は DBNull (呼び出し側は null を見ずに ToString する)。
        /// </summary>
        public object SQL_Result_OneCell(string str_SQLOrFormat = null, params object[] args)
        {
            object obj = null;
            // ExecuteScalar gives null for no rows and DBNull for a NULL value, and a failure
            // leaves obj null. All three become DBNull below.
            bol_Execute("SQL_Result_OneCell", str_Query(str_SQLOrFormat, args), dbs => obj = dbs.ExecuteScalar());
            return obj ?? DBNull.Value;
        }

        /// <summary>先頭行先頭列の値を T で。値が無い時は null</summary>
        public T? SQL_Result_OneCell<T>(string str_SQLOrFormat = null, params object[] args) where T : struct
        {
            object obj = SQL_Result_OneCell(str_SQLOrFormat, args);
            if (obj is DBNull) return null;
            // Convert.ChangeType converts across types, e.g. an int column read as long. An
            // incompatible or overflowing value throws here, outside bol_Execute's error handling.
            return (T)Convert.ChangeType(obj, typeof(T));
        }

        /// <summary>select * from table where column = @000（値はパラメータ）。失敗時は null</summary>
        public DataTable dttb_SQL_SelectWhere(string str_TableName, string str_ColumnName, object obj_Value, SqlDbType _SqlDbType)
        {
            DataTable dttb = new DataTable();
            string str_Parameter = "@" + 0.ToString(strC_ParameterDigit);
            // Only the value is a parameter: the column name is wrapped in brackets, and the table
            // name is inserted as given.
            return bol_Execute("dttb_SQL_SelectWhere", "select * from " + str_TableName + " where [" + str_ColumnName + "] = " + str_Parameter, dbs =>
            {
                // Null becomes DBNull.Value, because a parameter whose Value is null counts as not
                // supplied.
                dbs.Parameters.Add(str_Parameter, _SqlDbType).Value = obj_Value ?? DBNull.Value;
                new SqlDataAdapter(dbs).Fill(dttb);
            }) ? dttb : null;
        }

        /// <summary>テーブル・ビューの列だけを持つ空のテーブル。存在しない時は null</summary>
        public DataTable dttb_GetSchema(string str_TableOrView)
        {
            // top 0 returns the column set with no rows; a missing table makes the select fail and
            // gives null.
            return dttb_SQL_Select("select top 0 * from " + str_TableOrView);
        }

        /// <summary>テーブルの列名一覧（DB の列順）</summary>
        public List<string> strL_GetColumnNameList(string str_TableName)
        {
            DataTable dttb = dttb_GetSchema(str_TableName);
            // A missing table yields an empty list rather than null.
            return dttb == null ? new List<string>() : dttb.Columns.Cast<DataColumn>().Select(s => s.ColumnName).ToList();
        }
        #endregion
        #region Insert / Update
        /// <summary>
        /// Insert_Update_from 用に列と値を積む。Udt は値（getdate() やサブクエリ、null）をそのまま SQL に書く。
        /// </summary>
        public void Insert_Update(string str_ColumnName, object obj_Value, SqlDbType _SqlDbType = SqlDbType.NVarChar)
        {
            // The three lists stay aligned by index, so entry i of each describes column i.
            cls_list_str_ColumnName.Add(str_ColumnName);
            cls_aryl_Value.Add(obj_Value);
            cls_list_SqlDbType.Add(_SqlDbType);
        }

        /// <summary>積んだ列と値を空にする</summary>
        public void Insert_Update_ReSet()
        {
            cls_list_str_ColumnName.Clear();
            cls_aryl_Value.Clear();
            cls_list_SqlDbType.Clear();
        }

        /// <summary>
        /// 積んだ列と値で Insert（where が null）または Update … where。どちらも output inserted.* を
        /// cls_dts_Result / cls_dttb_Result に入れる（失敗時は行の無いテーブル）。積んだ列と値は空にする。
        /// </summary>
        /// <param name="str_TableName">テーブル名</param>
        /// <param name="str_where">WHERE 句 ※指定がない場合は Insert</param>
        /// <param name="bol_Console">コンソールに出すか</param>
        public virtual bool Insert_Update_from(string str_TableName, string str_where = null, bool bol_Console = true)
        {
            StringBuilder sb_SQL = new StringBuilder();
            List<string> list_str_Value = new List<string>();
            // Example: A as NVarChar "x" and B as Udt "getdate()" give "@000, getdate()".
            // Parameter names follow the column index, so @001 is never created. A Udt value must
            // not be null, or ToString throws here, outside bol_Execute.
            for (int i = 0; i < cls_list_str_ColumnName.Count; i++)
                list_str_Value.Add(cls_list_SqlDbType[i] == SqlDbType.Udt ? cls_aryl_Value[i].ToString() : "@" + i.ToString(strC_ParameterDigit));

            if (str_where == null)
            {
                // Insert form: insert into T ([A], [B]) output inserted.* values (@000,
                // getdate()).
                sb_SQL.Append("insert into " + str_TableName + "\r\n (");
                sb_SQL.Append(string.Join(", ", cls_list_str_ColumnName.Select(s => "[" + s + "]")));
                sb_SQL.Append(")\r\noutput inserted.*\r\nvalues\r\n (" + string.Join(", ", list_str_Value) + ")");
            }
            else
            {
                // Update form: update T set [A] = @000, [B] = getdate() output inserted.* where,
                // followed by str_where as given.
                sb_SQL.Append("update " + str_TableName + "\r\nset\r\n ");
                sb_SQL.Append(string.Join(",\r\n ", cls_list_str_ColumnName.Select((s, i) => "[" + s + "] = " + list_str_Value[i])));
                sb_SQL.Append("\r\noutput inserted.*\r\nwhere\r\n " + str_where);
            }

            DataSet dts_Result = new DataSet();
            // Results are reset before the run, so after a failure cls_dts_Result is an empty set
            // and cls_dttb_Result a table with no rows.
            cls_dts_Result = dts_Result;
            cls_dttb_Result = new DataTable();
            bool bol_Result = bol_Execute("Insert_Update_from", sb_SQL.ToString(), dbs =>
            {
                for (int i = 0; i < cls_list_str_ColumnName.Count; i++)
                {
                    // Udt entries already sit in the SQL text and get no parameter; null values
                    // are sent as DBNull.
                    if (cls_list_SqlDbType[i] != SqlDbType.Udt) dbs.Parameters.Add("@" + i.ToString(strC_ParameterDigit), cls_list_SqlDbType[i]).Value = cls_aryl_Value[i] ?? DBNull.Value;
                }
                // Fill reads the output inserted.* rows, one for each inserted or updated row.
                new SqlDataAdapter(dbs).Fill(dts_Result);
            }, bol_Console);
            // The lists are cleared whether or not the statement ran, so a retry must add its
            // columns again.
            Insert_Update_ReSet();
            if (bol_Result) cls_dttb_Result = dts_Result.Tables[0];
            return bol_Result;
        }
        #endregion
        #region 編集用インターフェース
        /// <summary>
        /// SELECT で取った編集用テーブル。行を足して Save すると INSERT される（SqlCommandBuilder）。
        /// </summary>
        public class class_EditInterface : IDisposable
        {
            private class_SQL cls_SQL;
            private SqlConnection cls_dbc;
            private SqlDataAdapter cls_dba;
            private SqlCommandBuilder cls_dbb;

            /// <summary>編集用テーブル。取得に失敗した時は null</summary>
            public DataTable cls_dttb_Edit { get; private set; }

            /// <param name="_cls_SQL">接続文字列・タイムアウトの元</param>
            /// <param name="str_SelectSQL">編集するテーブルの SELECT 文</param>
            public class_EditInterface(class_SQL _cls_SQL, string str_SelectSQL)
            {
                cls_SQL = _cls_SQL;
                try
                {
                    // The connection is not opened here; Fill opens and closes it itself, and
                    // Update does the same later.
                    cls_dbc = new SqlConnection(cls_SQL.p_str_ConnectionString);
                    cls_dba = new SqlDataAdapter(str_SelectSQL, cls_dbc);
                    cls_dba.SelectCommand.CommandTimeout = cls_SQL.p_int_Timeout;
                    // SqlCommandBuilder derives insert, update and delete commands from the
                    // select. For that it needs a single-table query, and for update and delete
                    // the key columns must be included.
                    cls_dbb = new SqlCommandBuilder(cls_dba);
                    DataTable dttb = new DataTable();
                    cls_dba.Fill(dttb);
                    cls_dttb_Edit = dttb;
                }
                catch (Exception ex)
                {
                    // On failure cls_dttb_Edit stays null.
                    cls_SQL.p_str_Error = ex.Message;
                    class_Developer_LorviDor.Console_Write("class_EditInterface\r\n\r\n ↓Failure Query↓ \r\n\r\n" + str_SelectSQL, ex, cls_SQL.p_mb_SQL);
                }
            }

            /// <summary>
            /// 編集用テーブルの変更を DB に書く。
            /// </summary>
            /// <param name="int_BatchSize">1 回に送る行数（-1 は既定）</param>
            public void Save(int int_BatchSize)
            {
                try
                {
                    // A negative size keeps the adapter's current setting; 0 lets the adapter use
                    // the largest batch it can, and 1 sends rows one at a time.
                    if (int_BatchSize >= 0) cls_dba.UpdateBatchSize = int_BatchSize;
                    // Only rows whose RowState shows a change are written; a null table left by a
                    // failed fill ends in the catch below.
                    cls_dba.Update(cls_dttb_Edit);
                }
                catch (Exception ex)
                {
                    cls_SQL.p_str_Error = ex.Message;
                    class_Developer_LorviDor.Console_Write("class_EditInterface.Save", ex, cls_SQL.p_mb_SQL);
                }
            }

            public void Dispose()
            {
                // Disposed in reverse order of creation; any of them may be null when the
                // constructor failed early.
                if (cls_dbb != null) cls_dbb.Dispose();
                if (cls_dba != null) cls_dba.Dispose();
                if (cls_dbc != null) cls_dbc.Dispose();
            }
        }
        #endregion
    }
}

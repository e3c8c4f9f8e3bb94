/*
 * Extends GalveVia.class_SQL with writes that also leave an audit trail. Insert_Update_from runs
 * an insert or update built from the column, type and value lists queued beforehand, and reads the
 * affected row back through an OUTPUT clause. It then writes a header row to t_db_log and one row
 * per column to t_db_pk_log, t_db_image_log or t_db_ntext_log. Delete_Row deletes rows with OUTPUT
 * deleted.* and logs only their primary-key values, and struct_date_log_Get reads those key log
 * rows back to find the first and last logged change for one key. Insert_Update_from consumes and
 * clears the shared column lists, so they must be filled again before each call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using GalveVia;

namespace ValdaLor
{
    /// <summary>
    /// データベースへのクエリファンクション
    /// </summary>
    public class class_JalleLio_Cloud_SQL : GalveVia.class_SQL
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="str_ConnectionString">接続文字列</param>
        public class_JalleLio_Cloud_SQL(string str_ConnectionString)
        {
            p_str_ConnectionString = str_ConnectionString;
            // The instance counts as ready only when a non-empty connection string was given; both
            // null and "" leave p_bol_Stanby false.
            p_bol_Stanby = p_str_ConnectionString != null && p_str_ConnectionString != "";
        }

        /// <summary>
        /// SQL文字列リテラル用にシングルクォートをエスケープ
        /// </summary>
        private static string str_Escape(string str_Value)
        {
            // Doubles every single quote so the value can sit inside a '...' literal, for example
            // O'Neil becomes O''Neil. Null passes through, and concatenating null into the SQL
            // adds nothing.
            return str_Value == null ? null : str_Value.Replace("'", "''");
        }

        /// <summary>
        /// データベースへのクエリファンクション(プロパティで指定したWHERE句で Update,Insert)
        /// </summary>
        /// <param name="str_TableName"></param>
        /// <param name="str_where">WHERE句 ※指定がない場合は Insert</param>
        /// <param name="bol_Console"></param>
        /// <returns></returns>
        public override bool Insert_Update_from(string str_TableName, string str_where = null, bool bol_Console = true)
        {
            DataSet dts_Result = new DataSet();
            DataTable dttb_value = new DataTable();

            // The widest column name, measured with LengthB, sets the padding so the trailing
            // "--@" value comments in the generated SQL line up. Max throws on an empty list, so
            // at least one column must be queued before this method is called.
            List<int> lis_ColumnNameLength = new List<int>();
            foreach (string str_ColumnName in cls_list_str_ColumnName) lis_ColumnNameLength.Add(GalveVia.class_Standard_LorviDorFunction_Aggregate.LengthB(str_ColumnName));
            int int_Max_LengthB = lis_ColumnNameLength.Max();

            //テーブルのPKない場合バグるので ※ ログ用に使いたい気持ちもある…
            p_str_SQL = "select";
            // These assignments are laid out as the lines of one catalog query returning the
            // primary-key column names of str_TableName. It yields no rows when the table has no
            // primary key, and then no column is marked (PK) in the logging below.
            p_str_SQL = " cols.name AS 'PK_ColumnName'";
            p_str_SQL = "from";
            p_str_SQL = " sys.tables AS TargetTable";
            p_str_SQL = "  INNER JOIN sys.key_constraints AS key_const ON TargetTable.object_id = key_const.parent_object_id AND key_const.type = 'PK' AND TargetTable.name = '" + str_Escape(str_TableName) + "'";
            p_str_SQL = "  INNER JOIN sys.index_columns AS idx_cols ON key_const.parent_object_id = idx_cols.object_id AND key_const.unique_index_id  = idx_cols.index_id";
            p_str_SQL = "  INNER JOIN sys.columns AS cols ON idx_cols.object_id = cols.object_id AND idx_cols.column_id = cols.column_id";
            DataTable dttb_PK_ColumnName = dttb_SQL_Select();

            // A null str_where selects the insert branch; any other value builds an update.
            if (str_where == null)
            {
                string sql;
                string strColumnWithEllipsis;

                p_str_SQL = "insert into";
                p_str_SQL = " " + str_TableName;
                p_str_SQL = "(";
                for (int i = 0; i < cls_list_str_ColumnName.Count; i++)
                {
                    sql = " " + cls_list_str_ColumnName[i];
                    if (i + 1 < cls_list_str_ColumnName.Count) sql = sql + ", ";
                    else sql = sql + "  ";
                    for (int hi = 0; hi < int_Max_LengthB - class_Standard_LorviDorFunction_Aggregate.LengthB(cls_list_str_ColumnName[i]); hi++) sql = sql + " ";

                    // Non-Udt columns become @ parameters, and the line carries a SQL comment with
                    // the current value for readability in the console output. Udt columns get no
                    // parameter, and their value text is written straight into the statement
                    // instead.
                    if (cls_list_SqlDbType[i] != SqlDbType.Udt) p_str_SQL = sql + "--@" + i.ToString(strC_ParameterDigit) + " " + (cls_aryl_Value[i] == null ? "null" : cls_aryl_Value[i].ToString());
                    else p_str_SQL = sql;
                }
                p_str_SQL = ")";
                p_str_SQL = "output";
                p_str_SQL = " inserted.*";
                p_str_SQL = "values";
                strColumnWithEllipsis = " (";
                for (int i = 0; i < cls_list_str_ColumnName.Count; i++)
                {
                    if (cls_list_SqlDbType[i] != SqlDbType.Udt) strColumnWithEllipsis = strColumnWithEllipsis + " @" + i.ToString(strC_ParameterDigit) + ",";
                    else strColumnWithEllipsis = strColumnWithEllipsis + " " + cls_aryl_Value[i].ToString() + ",";
                }
                // The loop leaves a comma after every entry, and Right_Delete is applied with 1
                // before the closing parenthesis is appended.
                p_str_SQL = class_Standard_LorviDorFunction_Aggregate.Right_Delete(strColumnWithEllipsis, 1) + " )";
            }
            else
            {
                string strSetColumn;

                p_str_SQL = "update";
                p_str_SQL = " " + str_TableName;
                p_str_SQL = "set";
                for (int i = 0; i < cls_list_str_ColumnName.Count; i++)
                {
                    strSetColumn = " " + cls_list_str_ColumnName[i] + " = ";
                    if (cls_list_SqlDbType[i] != SqlDbType.Udt) strSetColumn = strSetColumn + "@" + i.ToString(strC_ParameterDigit);
                    else strSetColumn = strSetColumn + cls_aryl_Value[i].ToString();
                    if (i + 1 < cls_list_str_ColumnName.Count) strSetColumn = strSetColumn + ", ";
                    else strSetColumn = strSetColumn + "  ";
                    for (int hi = 0; hi < int_Max_LengthB - class_Standard_LorviDorFunction_Aggregate.LengthB(cls_list_str_ColumnName[i]); hi++) strSetColumn = strSetColumn + " ";
                    if (cls_list_SqlDbType[i] != SqlDbType.Udt) p_str_SQL = strSetColumn + " --@" + i.ToString(strC_ParameterDigit) + " " + (cls_aryl_Value[i] == null ? "null" : cls_aryl_Value[i].ToString());
                    else p_str_SQL = strSetColumn;
                }
                p_str_SQL = "output";
                // Returning both deleted.* and inserted.* gives a result row whose first half
                // holds the old values and whose second half holds the new values, in the same
                // column order. The update logging below depends on this layout.
                p_str_SQL = " deleted.*, inserted.* ";
                p_str_SQL = "where";
                p_str_SQL = " " + str_where;
            }

            try
            {
                using (SqlConnection dbc = new SqlConnection(p_str_ConnectionString))
                using (SqlCommand dbs = new SqlCommand(p_str_SQL, dbc))
                {
                    for (int i = 0; i < cls_list_str_ColumnName.Count; i++)
                    {
                        switch (cls_list_SqlDbType[i])
                        {
                            // Image parameters are sized to the byte array length, or 0 when the
                            // value is null, and a null value is sent as DBNull.
                            case SqlDbType.Image:
                                //他にもあるかもしれないので！
                                dbs.Parameters.Add("@" + i.ToString(strC_ParameterDigit), cls_list_SqlDbType[i], ((byte[])cls_aryl_Value[i])?.Length ?? 0).Value = cls_aryl_Value[i] ?? DBNull.Value;
                                break;
                            // Udt values were already written into the SQL text, so no parameter
                            // is added for them.
                            case SqlDbType.Udt:
                                break;
                            default:
                                dbs.Parameters.Add("@" + i.ToString(strC_ParameterDigit), cls_list_SqlDbType[i]).Value = cls_aryl_Value[i];
                                break;
                        }
                    }
                    dbs.CommandTimeout = p_int_Timeout;

                    using (SqlDataAdapter dba = new SqlDataAdapter(dbs))
                    {
                        dbc.Open();
                        dba.Fill(dts_Result);
                        dttb_value = dts_Result.Tables[0];
                        // The success message needs both the class-wide bolC_Console flag and this
                        // call's bol_Console to be true.
                        if (bolC_Console & bol_Console) class_Developer_LorviDor.Console_Write("Insert_Update_from Success.\r\n\r\n" + p_str_SQL, (MethodBase)null);
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure the query and connection string go to the console, the message is
                // kept in p_str_Error, and false is returned before any t_db_log row is written.
                // The result fields keep their previous values.
                if (bol_Console) class_Developer_LorviDor.Console_Write("Insert_Update_from " + "\r\n\r\n ↓Failure Query↓ \r\n\r\n" + p_str_SQL + "\r\n\r\n ***** \r\n  Connection : " + p_str_ConnectionString + " \r\n", ex);
                p_str_Error = ex.Message;
                Init_SQL();
                Insert_Update_ReSet();
                return false;
            }

            Init_SQL();
            // One t_db_log header row is written per call, recording the user, "insert" or
            // "update", and the target table. Its generated db_log_id is read back through OUTPUT
            // and cast to long, which throws unless the column comes back as a 64-bit integer.
            p_str_SQL = "insert into t_db_log";
            p_str_SQL = "  ( updated_by, instruction, table_name )";
            p_str_SQL = "output";
            p_str_SQL = " inserted.*";
            p_str_SQL = "values";
            p_str_SQL = " ( N'" + str_Escape(class_InformationGet.p_str_Get_UserName) + "', N'" + (str_where == null ? "insert" : "update") + "', N'" + str_Escape(str_TableName) + "' )";
            long lng_db_log_id = (long)dttb_SQL_Select().Rows[0]["db_log_id"];

            // The same column lists are reused through Insert_Update to queue each per-column log
            // row, so they are emptied here first.
            cls_list_str_ColumnName.Clear();
            cls_aryl_Value.Clear();
            cls_list_SqlDbType.Clear();

            // This is the longest column name in characters, unlike LengthB above, and it only
            // pads the names in the console summary.
            int int_ColumnNameMaxLength = 0;
            foreach (DataColumn dtt_column in dttb_value.Columns)
            {
                if (int_ColumnNameMaxLength < dtt_column.ColumnName.Length) int_ColumnNameMaxLength = dtt_column.ColumnName.Length;
            }

            // Per-column logging runs only when bol_DataTable_check accepts the returned table.
            class_ArgsCheck arg_chk = new class_ArgsCheck(MethodInfo.GetCurrentMethod().Name);
            if (arg_chk.bol_DataTable_check(dttb_value))
            {
                if (str_where == null)
                {
                    string strWrite = "Insert To " + str_TableName + " [T_値履歴]\r\n\r\n";
                    for (int i = 0; i < dttb_value.Columns.Count; i++)
                    {
                        string strColumnWithEllipsis = "";
                        string strColumNname = dttb_value.Columns[i].ColumnName;
                        string PK = null;
                        for (int ii = 0; ii < dttb_PK_ColumnName.Rows.Count; ii++)
                        {
                            if (dttb_PK_ColumnName.Rows[ii]["PK_ColumnName"].ToString() == strColumNname)
                            {
                                PK = "(PK)";
                                break;
                            }
                        }

                        // Every log row carries the header id and the column name. A key column
                        // goes to t_db_pk_log as pk_value, a Byte[] column goes to t_db_image_log,
                        // and everything else goes to t_db_ntext_log.
                        Insert_Update("db_log_id", lng_db_log_id);
                        Insert_Update("column_name", strColumNname);
                        if (PK != null)
                        {
                            Insert_Update("pk_value", dttb_value.Rows[0][i]);
                            // str_TableName is reused to hold the log table's name. The summary
                            // header has already captured the real table name above.
                            str_TableName = "t_db_pk_log";
                        }
                        else if (dttb_value.Columns[i].DataType.Name == "Byte[]")
                        {
                            Insert_Update("image_value", dttb_value.Rows[0][i], SqlDbType.Image);
                            str_TableName = "t_db_image_log";
                        }
                        else
                        {
                            Insert_Update("ntext_value", dttb_value.Rows[0][i]);
                            str_TableName = "t_db_ntext_log";
                        }

                        strColumnWithEllipsis = strColumNname;
                        for (int ii = 0; ii < int_ColumnNameMaxLength - strColumNname.Length; ii++) strColumnWithEllipsis = strColumnWithEllipsis + " ";
                        // base.Insert_Update_from calls the parent implementation, not this
                        // override, so writing a log row does not start another round of logging.
                        // A null PK adds nothing to the text, so a line reads like "code : ok" or
                        // "id   : (PK)ok".
                        strWrite = strWrite + strColumnWithEllipsis + " : " + PK + ( base.Insert_Update_from( str_TableName ,null, false ) ? "ok" : "NG!!") + "\r\n";
                    }
                    // Right_Delete with 2 is applied to the summary before printing, and the
                    // summary prints only when bol_SQL_Console is on.
                    if (class_Developer_LorviDor.bol_SQL_Console) class_Developer_LorviDor.Console_Write(GalveVia.class_Standard_LorviDorFunction_Aggregate.Right_Delete(strWrite, 2), (MethodBase)null);
                }
                else
                {
                    string strWrite = "Update To " + str_TableName + " [T_値履歴]\r\n\r\n";
                    string strColumNname;
                    string strColumNnameAfter;
                    // Half the columns are the deleted (old) values and half are the inserted
                    // (new) values. For a 3-column table there are 6 columns, so i runs 0 to 2 and
                    // the matching new-value column is i + 3.
                    for (int i = 0; i < dttb_value.Columns.Count / 2; i++)
                    {
                        string strColumnWithEllipsis = "";
                        strColumNname = dttb_value.Columns[i].ColumnName;
                        strColumNnameAfter = dttb_value.Columns[i + dttb_value.Columns.Count / 2].ColumnName;
                        string PK = null;
                        for (int ii = 0; ii < dttb_PK_ColumnName.Rows.Count; ii++)
                        {
                            if (dttb_PK_ColumnName.Rows[ii]["PK_ColumnName"].ToString() == strColumNname )
                            {
                                PK = "(PK)";
                                break;
                            }
                        }
                        Insert_Update("db_log_id", lng_db_log_id);
                        Insert_Update("column_name", strColumNname);
                        // Key columns are always logged, changed or not, so every update can later
                        // be found by its key value. The value stored is the old one from the
                        // deleted half.
                        if (PK != null)
                        {
                            Insert_Update("pk_value", dttb_value.Rows[0][i]);
                            str_TableName = "t_db_pk_log";
                            strColumnWithEllipsis = strColumNname;
                            for (int ii = 0; ii < int_ColumnNameMaxLength - strColumNname.Length; ii++) strColumnWithEllipsis = strColumnWithEllipsis + " ";
                            strWrite = strWrite + strColumnWithEllipsis + " : " + PK + ( base.Insert_Update_from( str_TableName, null, false ) ? "ok" : "NG!!" ) + "\r\n";
                        }
                        else if (!System.Collections.StructuralComparisons.StructuralEqualityComparer.Equals(dttb_value.Rows[0][i], dttb_value.Rows[0][strColumNnameAfter]))
                        {
                            if (dttb_value.Columns[i].DataType.Name == "Byte[]")
                            {
                                Insert_Update("image_value", dttb_value.Rows[0][i],SqlDbType.Image);
                                str_TableName = "t_db_image_log";
                            }
                            else
                            {
                                Insert_Update("ntext_value", dttb_value.Rows[0][i]);
                                str_TableName = "t_db_ntext_log";
                            }
                            strColumnWithEllipsis = strColumNname;
                            for (int ii = 0; ii < int_ColumnNameMaxLength - strColumNname.Length; ii++) strColumnWithEllipsis = strColumnWithEllipsis + " ";
                            strWrite = strWrite + strColumnWithEllipsis + " : " + PK + ( base.Insert_Update_from( str_TableName, null, false ) ? "ok" : "NG!!" ) + "\r\n";
                        }
                        else
                        {
                            // For an unchanged column, the db_log_id and column_name already
                            // queued are discarded so they don't carry into the next column's log
                            // row.
                            cls_list_str_ColumnName.Clear();
                            cls_aryl_Value.Clear();
                            cls_list_SqlDbType.Clear();
                        }
                    }
                    if (class_Developer_LorviDor.bol_SQL_Console) class_Developer_LorviDor.Console_Write(class_Standard_LorviDorFunction_Aggregate.Right_Delete(strWrite, 2), (MethodBase)null);
                }
            }

            //必要な結果のみ出力
            cls_dts_Result = dts_Result;
            // The result fields are set only on success and only after logging. They hold the full
            // OUTPUT result, which for an update has both old and new columns.
            cls_dttb_Result = dttb_value;

            return true;
        }

        /// <summary>
        /// データベースへのクエリファンクション(true/false 戻り値)
        /// </summary>
        /// <param name="str_where">WHERE句</param>
        /// <returns>OK or NG</returns>
        public bool Delete_Row( string str_TableName, string str_where = "" )
        {
            // The delete runs first and returns the removed rows through OUTPUT. An empty
            // str_where adds no WHERE clause, so every row in the table is deleted. A null result
            // from dttb_SQL_Select is treated as failure.
            p_str_SQL = "-- Delete_Row --";
            p_str_SQL = "delete from";
            p_str_SQL = " " + str_TableName;
            p_str_SQL = "output";
            p_str_SQL = " deleted.*";
            if( str_where != "" ) {
                p_str_SQL = "where";
                p_str_SQL = " " + str_where;
            }
            DataTable dttb_Delete_Row = dttb_SQL_Select();
            if (dttb_Delete_Row == null) return false ;
            p_str_SQL = "select";
            p_str_SQL = " cols.name AS 'PK_ColumnName'";
            p_str_SQL = "from";
            p_str_SQL = " sys.tables AS TargetTable";
            p_str_SQL = " INNER JOIN sys.key_constraints AS key_const ON TargetTable.object_id = key_const.parent_object_id AND key_const.type = 'PK' AND TargetTable.name = '" + str_Escape(str_TableName) + "'";
            p_str_SQL = " INNER JOIN sys.index_columns AS idx_cols ON key_const.parent_object_id = idx_cols.object_id AND key_const.unique_index_id  = idx_cols.index_id";
            p_str_SQL = " INNER JOIN sys.columns AS cols ON idx_cols.object_id = cols.object_id AND idx_cols.column_id = cols.column_id";
            // The primary-key lookup runs after the delete, because it reads only the system
            // catalog and not the deleted rows.
            DataTable dttb_PK_ColumnName = dttb_SQL_Select();
            for (int i = 0; i < dttb_Delete_Row.Rows.Count; i++)
            {
                //任意データを削除前にログ取得。pkも取得。
                p_str_SQL = "-- Delete_Row --";
                // Each deleted row gets its own t_db_log header marked "delete".
                p_str_SQL = "insert into t_db_log";
                p_str_SQL = " ( updated_by, instruction, table_name )";
                p_str_SQL = "output";
                p_str_SQL = " inserted.*";
                p_str_SQL = "values";
                p_str_SQL = " ( N'" + str_Escape(class_InformationGet.p_str_Get_UserName) + "', N'delete', N'" + str_Escape(str_TableName) + "' )";
                long lng_db_log_id = (long)dttb_SQL_Select().Rows[0]["db_log_id"];
                // For deletes, only primary-key columns are logged, each as its value's text in
                // t_db_pk_log. A composite key produces one row per key column under the same
                // db_log_id.
                for (int ii = 0; ii < dttb_Delete_Row.Columns.Count; ii++)
                {
                    for (int iii = 0; iii < dttb_PK_ColumnName.Rows.Count; iii++)
                    {
                        string strColumNname = dttb_Delete_Row.Columns[ii].ToString();
                        string PK = dttb_PK_ColumnName.Rows[iii]["PK_ColumnName"].ToString();
                        if (strColumNname == PK)
                        {
                            p_str_SQL = "-- Delete_Row --";
                            p_str_SQL = "insert into t_db_pk_log";
                            p_str_SQL = " ( db_log_id, column_name, pk_value )";
                            p_str_SQL = "values";
                            p_str_SQL = " ( " + lng_db_log_id.ToString() + ",'" + str_Escape(PK) + "' ,'" + str_Escape(dttb_Delete_Row.Rows[i][ii].ToString()) + "' )";
                            // The delete above has already run by this point, so a false result
                            // here does not mean that no rows were removed.
                            if (!bol_SQL()) return false;
                            break;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// テーブルログ構造体 ※最新の更新日時すらわからない場合はマクロでの自動化は厳しいと判断
        /// </summary>
        public struct struct_date_log
        {
            /// <summary>
            /// The First fields describe the earliest matching log entry and the Last fields
            /// describe the latest one. Each time is kept both as a DateTime and as display text.
            /// </summary>
            public DateTime dtt_First_created;        //データ新規登録
            public string str_First_created;         //データ新規登録
            public string str_First_updated_by;      //データ新規登録
            public DateTime dtt_Last_created;         //最後の更新？
            public string str_Last_created;          //最後の更新？
            public string str_Last_updated_by;       //最後の更新？者
        }

        /// <summary>
        /// テーブル、項目名、PK値で履歴を探す
        /// </summary>
        /// <returns></returns>
        public struct_date_log struct_date_log_Get(string str_TableName, string str_PK_ColumnName, string str_PK_Value)
        {
            // Log rows are numbered by db_log_id in both directions, and only the rows numbered 1
            // either way are kept, ordered oldest first. For example, matching ids 5, 9 and 12
            // give rows for 5 and 12. The match covers insert, update and delete entries, because
            // all three write t_db_pk_log.
            p_str_SQL = "with NumberingTable as";
            p_str_SQL = "(";
            p_str_SQL = " select";
            p_str_SQL = "  created,";
            p_str_SQL = "  updated_by,";
            p_str_SQL = "  ROW_NUMBER() over (order by t_db_log.db_log_id asc) as RowNumber1,";
            p_str_SQL = "  ROW_NUMBER() over (order by t_db_log.db_log_id desc) as RowNumber2";
            p_str_SQL = " from";
            p_str_SQL = "  t_db_pk_log";
            p_str_SQL = "  inner join t_db_log on t_db_log.db_log_id = t_db_pk_log.db_log_id";
            p_str_SQL = " where";
            p_str_SQL = "  table_name = '" + str_Escape(str_TableName) + "'";
            p_str_SQL = "  and";
            p_str_SQL = "   column_name = '" + str_Escape(str_PK_ColumnName) + "' ";
            p_str_SQL = "  and";
            p_str_SQL = "   pk_value = N'" + str_Escape(str_PK_Value) + "'";
            p_str_SQL = ")";
            p_str_SQL = "select";
            p_str_SQL = " created,";
            p_str_SQL = " updated_by";
            p_str_SQL = "from";
            p_str_SQL = " NumberingTable ";
            p_str_SQL = "where";
            p_str_SQL = "  RowNumber1 = 1 --Rows[0] : First!!";
            p_str_SQL = " or";
            p_str_SQL = "  RowNumber2 = 1 --Rows[1] : Last!!";
            p_str_SQL = "order by";
            p_str_SQL = " RowNumber1";
            DataTable dttb = dttb_SQL_Select();
            struct_date_log CDL = new struct_date_log();
            // With no matching log rows, both times are left at the default DateTime value and
            // both texts show the "(登録無し)" placeholder.
            if (dttb.Rows.Count == 0)
            {
                //ログ登録されてない場合
                CDL.dtt_First_created = new DateTime() ;
                CDL.str_First_created = "(登録無し)";
                CDL.str_First_updated_by = "";
                CDL.dtt_Last_created = new DateTime();
                CDL.str_Last_created = "(登録無し)";
                CDL.str_Last_updated_by = "";
            }
            else
            {
                // When only one log row matches, it is numbered 1 both ways and comes back once,
                // so Rows[0] serves as both the first and the last entry.
                int int_LastRow = dttb.Rows.Count == 1 ? 0 : 1;
                CDL.dtt_First_created = GalveVia.class_Standard_LorviDorFunction_Aggregate.dtt_Parse(dttb.Rows[0]["created"]);
                // The display text is year/month/day without leading zeros, followed by the
                // abbreviated weekday of the current culture and a 24-hour time.
                CDL.str_First_created = CDL.dtt_First_created.ToString("yyyy/M/d (ddd) H:mm");
                CDL.str_First_updated_by = dttb.Rows[0]["updated_by"].ToString();
                CDL.dtt_Last_created = GalveVia.class_Standard_LorviDorFunction_Aggregate.dtt_Parse(dttb.Rows[int_LastRow]["created"]);
                CDL.str_Last_created = CDL.dtt_Last_created.ToString("yyyy/M/d (ddd) H:mm");
                CDL.str_Last_updated_by = dttb.Rows[int_LastRow]["updated_by"].ToString();
            }

            return CDL;
        }
    }
}

/*
 * Drives class_SQL against the "cloud" database from SqlServerFixture, in the ways its callers use
 * it. The tests cover stacked SQL fragments, single-row and single-cell reads, parameter binding,
 * schema lookup, building inserts and updates, the edit interface and how failures are reported.
 * Tests in the "SqlServer" collection share the fixture, and xUnit does not run them in parallel
 * with each other.
 */
using System;
using System.Data;
using System.Linq;
using GalveVia;
using Xunit;

namespace Tests.SQL
{
    /// <summary>
    /// L16 GalveVia.class_SQL を SQL Server の代役 (cloud DB) に対して呼び出し側と同じように使う。
    /// </summary>
    [Collection("SqlServer")]
    public class ClassSqlTests
    {
        private readonly class_SQL sql;

        public ClassSqlTests(SqlServerFixture fx)
        {
            // xUnit builds a new instance for each test, so each test gets a fresh class_SQL whose
            // p_str_SQL, p_str_Error and result table are not shared with other tests.
            sql = new class_SQL(fx.ConnectionString("cloud"), 30);
        }

        [Fact]
        public void NonQuery_Select_OneRow_Scalar()
        {
            // The extra arguments fill {0} and {1} in the statement text.
            Assert.True(sql.bol_SQL("insert into m_user (censno, user_company_code) values (N'{0}', N'{1}')", "1000001", "C01"));
            Assert.True(sql.bol_SQL("insert into m_user (censno, user_company_code) values (N'1000002', N'C02')"));

            // 断片を積み上げて流すと、積んだ SQL は空になる
            sql.p_str_SQL = "select censno, user_company_code from m_user";
            sql.p_str_SQL = "where censno in ('1000001', '1000002') order by censno";
            DataTable dttb = sql.dttb_SQL_Select();
            Assert.Equal(new[] { "C01", "C02" }, dttb.Rows.Cast<DataRow>().Select(r => (string)r["user_company_code"]));
            Assert.Equal("", sql.p_str_SQL);

            sql.str_SQL("select user_company_code from m_user where censno = '{0}'", "1000002");
            // dtr_SQL_Select returns the first row of the result, and null when the query returns
            // no rows, as the next two lines check.
            Assert.Equal("C02", sql.dtr_SQL_Select()["user_company_code"]);
            sql.p_str_SQL = "select * from m_user where censno = 'none'";
            Assert.Null(sql.dtr_SQL_Select());

            Assert.Equal("C01", sql.SQL_Result_OneCell("select user_company_code from m_user where censno = '{0}'", "1000001"));
            Assert.Equal(2, sql.SQL_Result_OneCell<int>("select count(*) from m_user where censno like '100000%'"));
            // The untyped form gives DBNull.Value when no row exists, while the generic form gives
            // null, so its result is nullable.
            Assert.Equal(DBNull.Value, sql.SQL_Result_OneCell("select censno from m_user where censno = 'none'"));
            Assert.Null(sql.SQL_Result_OneCell<int>("select root_group_code from m_cert where 1 = 0"));
        }

        [Fact]
        public void SelectWhere_BindsTheValue()
        {
            sql.bol_SQL("insert into m_user (censno, user_company_code) values (N'2000001', N'O''Brien')");
            // The value contains a single quote and is passed as an NVarChar parameter, yet it
            // still matches the row that was inserted with the quote doubled.
            DataTable dttb = sql.dttb_SQL_SelectWhere("m_user", "user_company_code", "O'Brien", SqlDbType.NVarChar);
            Assert.Equal("2000001", dttb.Rows.Cast<DataRow>().Single()["censno"]);
        }

        [Fact]
        public void Schema_And_ColumnList()
        {
            DataTable dttb = sql.dttb_GetSchema("t_db_pk_log");
            // The schema table has the columns but no rows. The column list keeps table order, and
            // an unknown table gives null or an empty list rather than throwing.
            Assert.Equal(0, dttb.Rows.Count);
            Assert.Equal(new[] { "db_log_id", "column_name", "pk_value" }, sql.strL_GetColumnNameList("t_db_pk_log"));
            Assert.Null(sql.dttb_GetSchema("no_such_table"));
            Assert.Empty(sql.strL_GetColumnNameList("no_such_table"));
        }

        [Fact]
        public void InsertUpdateFrom_InsertThenUpdate_WithOutputAndRawValues()
        {
            sql.Insert_Update("cert_company_code", "K01");
            sql.Insert_Update("cert_data", new byte[] { 1, 2, 3 }, SqlDbType.Image);
            // Values typed as Udt are written as raw SQL text, so getdate() is evaluated by the
            // server and "null" stores DBNull.
            sql.Insert_Update("cert_valid_from", "getdate()", SqlDbType.Udt);
            sql.Insert_Update("root_group_code", "null", SqlDbType.Udt);
            Assert.True(sql.Insert_Update_from("m_cert"));
            // cls_dttb_Result holds the inserted row, including the cert_code the database
            // generated.
            DataRow row = sql.cls_dttb_Result.Rows[0];
            int code = (int)row["cert_code"];
            Assert.Equal(new byte[] { 1, 2, 3 }, row["cert_data"]);
            Assert.Equal(DateTime.Now.Year.ToString(), ((string)row["cert_valid_from"]).Substring(0, 4));
            Assert.Equal(DBNull.Value, row["root_group_code"]);

            // 積んだ列は空になっているので、次は更新の列だけ
            sql.Insert_Update("cert_company_name", "株式会社");
            // Passing a WHERE clause makes this an update. The result row still shows K01 from the
            // insert, and the count of 1 shows no second row was inserted.
            Assert.True(sql.Insert_Update_from("m_cert", "cert_code = " + code));
            Assert.Equal("K01", sql.cls_dttb_Result.Rows[0]["cert_company_code"]);
            Assert.Equal("株式会社", sql.SQL_Result_OneCell("select cert_company_name from m_cert where cert_code = {0}", code));
            Assert.Equal(1, sql.SQL_Result_OneCell<int>("select count(*) from m_cert where cert_company_code = 'K01'"));
        }

        [Fact]
        public void EditInterface_LoadAndSave()
        {
            using (var edit = new class_SQL.class_EditInterface(sql, "select * from t_notification_log"))
            {
                DataRow row = edit.cls_dttb_Edit.NewRow();
                row["run_log_id"] = 7L;
                row["notification_code"] = 26;
                row["notification_content"] = "設定値なし";
                edit.cls_dttb_Edit.Rows.Add(row);
                // Rows added to cls_dttb_Edit reach the table through Save; the check after the
                // using block reads the row back from the database.
                edit.Save(-1);
            }
            Assert.Equal("設定値なし", sql.SQL_Result_OneCell("select notification_content from t_notification_log where run_log_id = 7"));
        }

        [Fact]
        public void FailedStatements_SetErrorAndReturnNothing()
        {
            Assert.Null(sql.dttb_SQL_Select("select * from no_such_table"));
            Assert.Contains("no_such_table", sql.p_str_Error);
            // Clearing the error ensures the next assertion sees a message set by the failed
            // insert, not the one left over from the earlier select.
            sql.p_str_Error = null;
            Assert.False(sql.bol_SQL("insert into m_user (censno) values (null)"));
            Assert.NotNull(sql.p_str_Error);
            sql.Insert_Update("no_such_column", 1, SqlDbType.Int);
            Assert.False(sql.Insert_Update_from("m_cert"));
            // A failed Insert_Update_from returns false and leaves cls_dttb_Result with no rows.
            Assert.Equal(0, sql.cls_dttb_Result.Rows.Count);
            // A query that fails leaves cls_dttb_Edit null instead of throwing from the
            // constructor.
            Assert.Null(new class_SQL.class_EditInterface(sql, "select * from no_such_table").cls_dttb_Edit);
        }
    }
}

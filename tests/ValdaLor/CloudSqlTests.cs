/*
 * Runs class_JalleLio_Cloud_SQL against the SQL Server shared by the "SqlServer" collection. It
 * checks that insert, update and delete write a t_db_log row plus per-column rows in t_db_pk_log,
 * t_db_ntext_log and t_db_image_log, keyed by db_log_id. Values are staged with Insert_Update and
 * applied by Insert_Update_from or Delete_Row; the affected row comes back in cls_dttb_Result.
 * strA_Logged and lng_LastLog read the log tables back for the assertions.
 */
using System;
using System.Data;
using System.Linq;
using GalveVia;
using Tests.SQL;
using ValdaLor;
using Xunit;

namespace Tests.ValdaLor
{
    /// <summary>
    /// V6 class_JalleLio_Cloud_SQL: 追加・更新・削除が t_db_log と列ごとのログを書き、struct_date_log_Get が履歴を読む。
    /// </summary>
    [Collection("SqlServer")]
    public class CloudSqlTests
    {
        private readonly class_JalleLio_Cloud_SQL sql;

        /// <summary>
        /// The fixture is injected only so that the database exists; the connection string comes
        /// from class_Share.
        /// </summary>
        public CloudSqlTests(SqlServerFixture fx)
        {
            sql = new class_JalleLio_Cloud_SQL(class_Share.p_str_Cloud_JalleLio_ConnectionString);
        }

        private string[] strA_Logged(string table, string valueColumn, long id)
        {
            // Each row becomes "column=value", ordered by column name, and byte arrays are joined
            // with commas, so {9, 8} reads "9,8".
            return sql.dttb_SQL_Select("select column_name, " + valueColumn + " from " + table + " where db_log_id = " + id + " order by column_name")
                .Rows.Cast<DataRow>().Select(r => r[0] + "=" + (r[1] is byte[] b ? string.Join(",", b) : r[1].ToString())).ToArray();
        }

        private long lng_LastLog(string instruction)
        {
            // Returns the newest log id for the given instruction on m_cert, so it must be called
            // right after the matching operation.
            return (long)sql.SQL_Result_OneCell("select top 1 db_log_id from t_db_log where instruction = '{0}' and table_name = 'm_cert' order by db_log_id desc", instruction);
        }

        [Fact]
        public void InsertUpdateDelete_WriteAuditRows_AndHistoryReadsThem()
        {
            sql.Insert_Update("cert_company_code", "A01");
            sql.Insert_Update("cert_company_name", "甲");
            sql.Insert_Update("cert_data", new byte[] { 9, 8 }, SqlDbType.Image);
            Assert.True(sql.Insert_Update_from("m_cert"));
            // The generated key is read from the result row of the insert.
            int code = (int)sql.cls_dttb_Result.Rows[0]["cert_code"];
            long ins = lng_LastLog("insert");
            Assert.Equal(new[] { "cert_code=" + code }, strA_Logged("t_db_pk_log", "pk_value", ins));
            Assert.Equal(new[] { "cert_data=9,8" }, strA_Logged("t_db_image_log", "image_value", ins));
            Assert.Contains("cert_company_name=甲", strA_Logged("t_db_ntext_log", "ntext_value", ins));

            // 更新は値の変わった列だけ (変更前の値) を残す
            sql.Insert_Update("cert_company_name", "乙");
            sql.Insert_Update("cert_data", new byte[] { 9, 8 }, SqlDbType.Image);
            Assert.True(sql.Insert_Update_from("m_cert", "cert_code = " + code));
            Assert.Equal("乙", sql.cls_dttb_Result.Rows[0]["cert_company_name1"]);
            long upd = lng_LastLog("update");
            Assert.Equal(new[] { "cert_code=" + code }, strA_Logged("t_db_pk_log", "pk_value", upd));
            // The update logs only the changed column, with its old value 甲.
            Assert.Equal(new[] { "cert_company_name=甲" }, strA_Logged("t_db_ntext_log", "ntext_value", upd));
            // The unchanged image produces no image log row.
            Assert.Empty(strA_Logged("t_db_image_log", "image_value", upd));

            Assert.True(sql.Delete_Row("m_cert", "cert_code = " + code));
            Assert.Equal(DBNull.Value, sql.SQL_Result_OneCell("select cert_code from m_cert where cert_code = " + code));
            Assert.Equal(new[] { "cert_code=" + code }, strA_Logged("t_db_pk_log", "pk_value", lng_LastLog("delete")));

            var log = sql.struct_date_log_Get("m_cert", "cert_code", code.ToString());
            Assert.Equal(Environment.UserName, log.str_First_updated_by);
            Assert.Equal(DateTime.Today, log.dtt_First_created.Date);
            Assert.True(log.dtt_Last_created >= log.dtt_First_created);
            // The history's last timestamp must equal the created time of the delete log row.
            Assert.Equal((DateTime)sql.SQL_Result_OneCell("select created from t_db_log where db_log_id = " + lng_LastLog("delete")), log.dtt_Last_created);
        }

        [Fact]
        public void NoRows_DeleteAndHistoryAreEmpty_FailedUpdateReturnsFalse()
        {
            // A delete that matches no rows still returns true, and the history for that key is
            // the "(登録無し)" marker.
            Assert.True(sql.Delete_Row("m_cert", "cert_code = -1"));
            Assert.Equal("(登録無し)", sql.struct_date_log_Get("m_cert", "cert_code", "-1").str_First_created);
            // An unknown table makes Delete_Row return false.
            Assert.False(sql.Delete_Row("no_such_table"));

            sql.Insert_Update("no_such_column", "x");
            // Staging an unknown column makes the update fail, with the reason in p_str_Error.
            Assert.False(sql.Insert_Update_from("m_cert", "cert_code = -1"));
            Assert.NotNull(sql.p_str_Error);
        }

        [Fact]
        public void Insert_NullImage_IsSaved()
        {
            sql.Insert_Update("cert_company_code", "A03");
            // A null image is stored as DBNull.
            sql.Insert_Update("cert_data", null, SqlDbType.Image);
            Assert.True(sql.Insert_Update_from("m_cert"));
            Assert.Equal(DBNull.Value, sql.cls_dttb_Result.Rows[0]["cert_data"]);
        }

        [Fact]
        public void RejectedInsert_TheNextUpdateOnTheSameObjectIsAudited()
        {
            sql.Insert_Update("cert_company_code", "A02");
            Assert.True(sql.Insert_Update_from("m_cert"));
            int code = (int)sql.cls_dttb_Result.Rows[0]["cert_code"];
            // Staging the existing key makes the second insert fail.
            sql.Insert_Update("cert_code", code);
            Assert.False(sql.Insert_Update_from("m_cert"));

            sql.Insert_Update("cert_company_name", "丙");
            // After the rejected insert, an update on the same object still writes a pk log row
            // for that key.
            Assert.True(sql.Insert_Update_from("m_cert", "cert_code = " + code));
            Assert.Equal(new[] { "cert_code=" + code }, strA_Logged("t_db_pk_log", "pk_value", lng_LastLog("update")));
        }
    }
}

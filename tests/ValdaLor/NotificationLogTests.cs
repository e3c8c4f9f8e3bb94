/*
 * Uses the master built by ValdaLorTry.NewLog (codes 1, 2, 26, 90) to check which Add calls keep a
 * row, the counts per level, the list shown to users, and the upload. Uploaded rows are read back
 * from the cloud catalog by run id 4242.
 */
using System.Data;
using System.Linq;
using Tests.SQL;
using Xunit;

namespace Tests.ValdaLor
{
    /// <summary>
    /// V1 class_t_notification_log: Add、件数、利用者向け一覧、クラウドの t_notification_log への Upload。
    /// </summary>
    [Collection("SqlServer")]
    public class NotificationLogTests
    {
        private readonly SqlServerFixture fx;

        public NotificationLogTests(SqlServerFixture fx) { this.fx = fx; }

        [Fact]
        public void Add_Count_ListForUser_Upload()
        {
            var nlog = ValdaLorTry.NewLog();
            nlog.Add(26, "Localデータベース設定値");
            nlog.Add(1, "EuUcw.ini");
            nlog.Add(1, "other.ini");   // 重複なしのコードは最初の一件だけ
            nlog.Add(2);
            nlog.Add(2);                // 重複ありのコードは毎回
            nlog.Add(90, "x");          // 利用者に見せない
            nlog.Add(12345);            // マスタに無いコードは足さない

            // Seven calls give five rows: the second code-1 call and unknown code 12345 are
            // dropped.
            Assert.Equal(5, nlog.dttb_t_Logs.Rows.Count);
            Assert.True(nlog.bol_Already(90));
            // The expected error count is 2, the two code-2 rows; the code-90 row (also level 2)
            // is not counted.
            Assert.Equal(new[] { 1, 1, 2 }, new[] { nlog.int_InfoCount, nlog.int_WarningCount, nlog.int_ErrorCount });

            var user = nlog.dttb_GetUser().Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray)).ToArray();
            // The expected list is not in Add order and has no code-90 row. Each {0} in a template
            // is filled with the Add argument, for example "EuUcw.iniが見つかりません".
            Assert.Equal(new[] {
                "警告|CLSx0001|ファイルなし|EuUcw.iniが見つかりません",
                "エラー|CLSx0002|DB|データベースを読めません",
                "エラー|CLSx0002|DB|データベースを読めません",
                "情報|CLSx0026|設定値なし|Localデータベース設定値がありません" }, user);

            nlog.Upload(4242);
            var sql = new GalveVia.class_SQL(fx.ConnectionString("cloud"), 30);
            // Ordering by notification_log_id brings back Add order. Unlike the user list, the
            // upload is expected to include code 90.
            var up = sql.dttb_SQL_Select("select notification_code, notification_content from t_notification_log where run_log_id = 4242 order by notification_log_id")
                .Rows.Cast<DataRow>().Select(r => r[0] + ":" + r[1]).ToArray();
            Assert.Equal(new[] { "26:Localデータベース設定値がありません", "1:EuUcw.iniが見つかりません", "2:データベースを読めません", "2:データベースを読めません", "90:内部 x" }, up);
        }

        [Fact]
        public void ListForUser_EmptyWhenNothingVisible()
        {
            var nlog = ValdaLorTry.NewLog();
            // Empty both before any Add and when only a hidden code has been added.
            Assert.Equal(0, nlog.dttb_GetUser().Rows.Count);
            nlog.Add(90, "x");
            Assert.Equal(0, nlog.dttb_GetUser().Rows.Count);
        }
    }
}

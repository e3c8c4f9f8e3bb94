/*
 * Writes six CSV files in code page 932 to the desktop folder "LMIS出力" and seeds LMIS with an
 * "old" row in m_step2 and t_event. It then runs fn_DesktopCSV_To_DB and pumps messages until the
 * progress form closes. Table contents are compared as rows joined with "|". Each test writes its
 * own Step2.csv: the first expects every table replaced, the second expects none touched when no
 * step is enabled.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using GalveVia;
using Tests.SQL;
using ValdaLor;
using Xunit;

namespace Tests.ValdaLor
{
    /// <summary>
    /// V10 class_LMIS_Step2.fn_DesktopCSV_To_DB: デスクトップの LMIS出力 の六つの CSV を、進捗画面の裏で LMIS の表へ入れ直す。
    /// </summary>
    [Collection("SqlServer")]
    public class LmisStep2Tests : IDisposable
    {
        private readonly class_SQL lmis;
        private readonly string dir = Path.Combine(class_Standard_LorviDorFunction_Aggregate.p_str_GetPath_DeskTop, "LMIS出力");
        /// <summary>
        /// Dispose deletes the folder only if this test created it, so a folder that already
        /// existed stays.
        /// </summary>
        private readonly bool bol_Existed;

        public LmisStep2Tests(SqlServerFixture fx)
        {
            lmis = new class_SQL(fx.ConnectionString("LMIS"), 30);
            bol_Existed = Directory.Exists(dir);
            Directory.CreateDirectory(dir);
            // The "old" rows show whether a table was replaced or left alone.
            Assert.True(lmis.bol_SQL("delete from m_step2; delete from t_event; insert into m_step2 values ('old', '前', 'TRUE'); insert into t_event values ('old', '前')"));
            // The extra CSV column is expected to be dropped: the row becomes "U1|利用者一".
            Csv("LmisUser", "user_code,user_name,extra", "U1,利用者一,x");
            // A quoted field that contains a comma is expected to arrive as one value.
            Csv("Account", "company_code,company_name", "C1,\"甲建設, 本社\"");
            Csv("Contact", "person_code,company_code,person_name", "P1,C1,丙");
            Csv("Incident", "incident_code,subject", "I1,件名");
            Csv("Event", "event_code,subject", "E1,予定一", "E2,予定二");
        }

        public void Dispose()
        {
            if (!bol_Existed) Directory.Delete(dir, true);
        }

        private void Csv(string name, params string[] lines)
        {
            // Lines end in CRLF, including the last one.
            File.WriteAllText(Path.Combine(dir, name + ".csv"), string.Join("\r\n", lines) + "\r\n", Encoding.GetEncoding(932));
        }

        private static void Run()
        {
            class_LMIS_Step2.fn_DesktopCSV_To_DB();
            // The import runs behind a progress form. DoEvents keeps its messages flowing until no
            // frm_delegate_Progress is open, or until 30 seconds have passed.
            var end = DateTime.Now.AddSeconds(30);
            while (Application.OpenForms.OfType<GalveVia.forms.frm_delegate_Progress>().Any() && DateTime.Now < end) Application.DoEvents();
        }

        private string[] Rows(string table)
        {
            // "order by 1" sorts on the first column, so the order is stable; each row's values
            // are joined with "|".
            return lmis.dttb_SQL_Select("select * from " + table + " order by 1").Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray)).ToArray();
        }

        [Fact]
        public void CsvFilesReplaceTheTables()
        {
            Csv("Step2", "step_code,step_name,enabled", "S1,一,TRUE", "S2,二,FALSE", "S3,三,true");
            Run();
            // "S2,FALSE" and "S3,true" (lower case) are both expected to be left out; only "TRUE"
            // counts.
            Assert.Equal(new[] { "S1|一|TRUE" }, Rows("m_step2"));
            Assert.Equal(new[] { "U1|利用者一" }, Rows("m_lmis_user"));
            Assert.Equal(new[] { "C1|甲建設, 本社" }, Rows("m_company"));
            Assert.Equal(new[] { "P1|C1|丙" }, Rows("m_company_person"));
            Assert.Equal(new[] { "I1|件名" }, Rows("t_incident"));
            Assert.Equal(new[] { "E1|予定一", "E2|予定二" }, Rows("t_event"));
        }

        [Fact]
        public void NoEnabledStep_TouchesNoTable()
        {
            Csv("Step2", "step_code,step_name,enabled", "S2,二,FALSE");
            Run();
            Assert.Equal(new[] { "old|前|TRUE" }, Rows("m_step2"));
            Assert.Equal(new[] { "old|前" }, Rows("t_event"));
        }
    }
}

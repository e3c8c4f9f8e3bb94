/*
 * Tests for the partner-company record class against a shared SQL Server fixture. The constructor
 * resets the partner rows with codes starting with S, the certificate row for the test serial and
 * the own-company row J09, then reinserts J09. Each test then saves partners, with or without a
 * certificate, and reads the rows back through the same connection. It checks that a second save
 * updates the row and raises the counter, each loading route, the existence check, and that soft
 * delete keeps the row with its flag set.
 */
using System.Data;
using System.Linq;
using GalveVia;
using Tests.SQL;
using ValdaLor;
using Xunit;
using static ValdaLor.class_tashaM;

namespace Tests.ValdaLor
{
    /// <summary>
    /// V5 class_tashaM: 他社M への保存 (証明書つきは証明書M も)、e_WhereType ごとの読み込み、有無、論理削除。
    /// </summary>
    [Collection("SqlServer")]
    public class TashaMTests
    {
        /// <summary>
        /// Separate connection used only to seed and check tables, independent of whatever
        /// connection the class under test opens itself.
        /// </summary>
        private readonly class_SQL local;

        /// <summary>
        /// Runs before every test, so each test starts with no S-coded partners, no certificate row
        /// for the test serial and exactly one J09 row.
        /// </summary>
        public TashaMTests(SqlServerFixture fx)
        {
            ValdaLorTry.PutKeyManage(ValdaLorTry.NewInstall());
            local = new class_SQL(fx.ConnectionString("JalleLio"), 30);
            // The {0} is filled with the test serial, so only that certificate row is removed and
            // other rows survive between tests.
            Assert.True(local.bol_SQL("delete from 他社M where 他社CD like 'S%'; delete from 証明書M where シリアルナンバー = '{0}'; delete from 自社M where 自社CD = 'J09'", ValdaLorTry.EeSerial));
            Assert.True(local.bol_SQL("insert into 自社M (自社CD, 自社名, 証明書MID) values ('J09', N'自社', 50)"));
        }

        [Fact]
        public void Save_InsertThenUpdate_WritesTashaMAndShohoM()
        {
            // Carries a certificate, so the save must also write a certificate row, which the test
            // reads back under MID 51 below.
            var t = new class_tashaM { str_company_code = "S01", str_company_name = "戊工務店", str_CensNo = "7000001", str_mail_address = "bo@example.jp", bol_List_Visible = true, cls_cert = new class_CINET_Cert(ValdaLorTry.Cert("ee.der")) };
            Assert.Equal(0, t.int_tashaM_Save());
            DataRow row = local.dttb_SQL_Select("select * from 他社M where 他社CD = 'S01'").Rows[0];
            Assert.Equal(new object[] { "戊工務店", "7000001", "1", "0", (short)0, 51, "1234567890", "kou@example.jp" },
                new[] { row["他社名"], row["CensNo"], row["会社一覧表示フラグ"], row["削除区分"], row["更新カウンタ"], row["証明書MID"], row["他社証明書標準企業CD"], row["他社証明書メールアドレス"] });
            Assert.Equal(ValdaLorTry.EeSerial, local.SQL_Result_OneCell("select シリアルナンバー from 証明書M where 証明書MID = 51"));

            // 同じ CensNo で保存し直すと更新: カウンタが上がり、証明書M は同じ行を使う
            t.str_company_name = "戊工務店２";
            // The return value reflects the second save (0 first, 1 now), matching the update
            // counter read back on the next line.
            Assert.Equal(1, t.int_tashaM_Save());
            Assert.Equal(new object[] { "戊工務店２", (short)1, 51 }, local.dttb_SQL_Select("select 他社名, 更新カウンタ, 証明書MID from 他社M where 他社CD = 'S01'").Rows[0].ItemArray);
            // Exactly one certificate row for the serial proves the update reused the existing row
            // instead of inserting a second one.
            Assert.Equal(1, local.SQL_Result_OneCell<int>("select count(*) from 証明書M where シリアルナンバー = '{0}'", ValdaLorTry.EeSerial));

            // 証明書の無い会社は 他社M だけ (証明書MID は新しい番号、標準企業CD は空)
            Assert.Equal(0, new class_tashaM { str_company_code = "S02", str_company_name = "己", str_mail_address = "ki@example.jp" }.int_tashaM_Save());
            // Without a certificate the save still assigns a fresh MID (52, one past S01's 51) and
            // leaves the standard company code as an empty string rather than null.
            Assert.Equal(new object[] { 52, "" }, local.dttb_SQL_Select("select 証明書MID, 他社証明書標準企業CD from 他社M where 他社CD = 'S02'").Rows[0].ItemArray);
        }

        [Fact]
        public void Load_ByEachWhereType_Exists_SoftDelete()
        {
            new class_tashaM { str_company_code = "S03", str_company_name = "庚建設", str_CensNo = "7000003", str_mail_address = "kou3@example.jp", cls_cert = new class_CINET_Cert(ValdaLorTry.Cert("ee.der")) }.int_tashaM_Save();

            // Both the CensNo route and the company-code route must load identical fields,
            // including a ready certificate.
            foreach (var t in new[] { new class_tashaM(e_WhereType.CensNo, "7000003"), new class_tashaM(e_WhereType.company_code, "S03") })
            {
                Assert.Equal(new[] { "S03", "庚建設", "7000003", "kou3@example.jp", "0" }, new[] { t.str_company_code, t.str_company_name, t.str_CensNo, t.str_mail_address, t.str_Delete_Type });
                Assert.True(t.cls_cert.bol_Stanby);
            }
            var byCode = new class_tashaM("S03");
            Assert.Equal("庚建設", byCode.str_company_name);
            // True only for a CensNo that exists in a stored row, as the unknown 7999999 on the
            // next line shows.
            Assert.True(new class_tashaM().bol_SetCensNo("7000003"));
            Assert.False(new class_tashaM().bol_SetCensNo("7999999"));
            var none = new class_tashaM(e_WhereType.company_code, "S99");
            // Loading an unknown code leaves the fields unset and the certificate not ready,
            // instead of throwing.
            Assert.Null(none.str_company_code);
            Assert.False(none.cls_cert.bol_Stanby);

            Assert.True(byCode.bol_tashaM_Already());
            Assert.False(byCode.bol_tashaM_Already("S99"));
            Assert.True(byCode.bol_tashaM_Delete());
            Assert.Equal("1", local.SQL_Result_OneCell("select 削除区分 from 他社M where 他社CD = 'S03'"));
            // Still true after deletion: deletion only sets the flag to "1" and keeps the row, so
            // the existence check still finds it.
            Assert.True(byCode.bol_tashaM_Already());
        }

        [Fact]
        public void Save_MidTablesEmpty_EachCompanyGetsItsOwnMID()
        {
            // Empties the own-company, partner, certificate and ID tables so that MID numbering
            // starts from nothing.
            Assert.True(local.bol_SQL("delete from 自社M; delete from 他社M; delete from 証明書M; delete from ID管理"));
            Assert.Equal(0, new class_tashaM { str_company_code = "S05", str_company_name = "壬", str_mail_address = "jin@example.jp" }.int_tashaM_Save());
            Assert.Equal(0, new class_tashaM { str_company_code = "S06", str_company_name = "癸", str_mail_address = "ki2@example.jp" }.int_tashaM_Save());
            // With every source of numbers empty, S05 gets MID 1 and S06 gets MID 2, so no two
            // partners share an MID.
            Assert.Equal(new object[] { 1, 2 }, local.dttb_SQL_Select("select 証明書MID from 他社M where 他社CD in ('S05', 'S06') order by 他社CD").Rows.Cast<DataRow>().Select(r => r[0]));
        }

        [Fact]
        public void Load_PartnerSavedWithoutCert_HasNoCertReady()
        {
            Assert.Equal(0, new class_tashaM { str_company_code = "S04", str_company_name = "辛", str_CensNo = "7000004", str_mail_address = "shin@example.jp" }.int_tashaM_Save());
            // Covers all three loading routes, the third filled afterwards through bol_SetCensNo
            // on the next line.
            var loaded = new[] { new class_tashaM("S04"), new class_tashaM(e_WhereType.company_code, "S04"), new class_tashaM() };
            Assert.True(loaded[2].bol_SetCensNo("7000004"));
            foreach (var t in loaded)
            {
                Assert.Equal("辛", t.str_company_name);
                Assert.False(t.cls_cert.bol_Stanby);
            }
        }
    }
}

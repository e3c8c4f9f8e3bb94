/*
 * Tests class_JalleLio loading its own company, staff, certificates and partners from the local
 * database, and enum_SetCensNo reconciling EuUcw.ini with m_user in the cloud database. The
 * constructor reseeds the tables before every test: one own company J01, two staff rows inserted
 * out of MID order, certificates 1 and 2 (only 1 has a passphrase), and partners T01 and T02.
 * NewInstall makes a fresh install folder and writes EuUcw.ini in Shift_JIS unless given null.
 * Notifications are read from the dttb_t_Logs table of the log object from NewLog.
 */
using System.IO;
using System.Linq;
using System.Text;
using GalveVia;
using Tests.SQL;
using ValdaLor;
using Xunit;
using static ValdaLor.class_JalleLio;

namespace Tests.ValdaLor
{
    /// <summary>
    /// V2 class_JalleLio (自社・担当者・証明書・他社の読み込みと通知) と V3 enum_SetCensNo (EuUcw.ini とクラウドの m_user)。
    /// </summary>
    [Collection("SqlServer")]
    public class JalleLioTests
    {
        private readonly SqlServerFixture fx;
        private readonly class_SQL local, cloud;

        public JalleLioTests(SqlServerFixture fx)
        {
            this.fx = fx;
            local = new class_SQL(fx.ConnectionString("JalleLio"), 30);
            cloud = new class_SQL(fx.ConnectionString("cloud"), 30);
            // 自社は一社だけ (enum_SetCensNo は最初の自社を使う)。パスワードは CCCom の代役を通る
            Assert.True(local.bol_SQL("delete from 自社M; delete from 自社担当者M; delete from 証明書M where 証明書MID in (1, 2); delete from 他社M where 他社CD in ('T01', 'T02')"));
            Assert.True(local.bol_SQL("insert into 自社M (自社CD, 自社名, 証明書MID, 自社代表者氏名, 受信サーバー, 受信ポート, 送信サーバー, 送信ポート, メールアカウント, メールパスワード, 自社メールアドレス, SMTP認証, SMTPユーザID, SMTPパスワード)"
                + " values (N'J01', N'甲建設', 1, N'甲 太郎', N'127.0.0.1', 110, N'127.0.0.1', 25, N'kou', N'mailpw', N'kou@example.jp', 1, N'kou', N'mailpw')"));
            Assert.True(local.bol_SQL("insert into 自社担当者M (自社担当者MID, 自社CD, 自社決裁者名, 自社担当者名, 担当者パスワード, 自社担当部署名) values (2, N'J01', N'乙', N'丙', N'staffpw', N'工務部'), (1, N'J01', N'乙', N'丁', N'pw1', N'総務部')"));
            // The {0} placeholder is filled with ValdaLorTry.EeSerial through bol_SQL's format
            // arguments.
            Assert.True(local.bol_SQL("insert into 証明書M (証明書MID, パスフレーズ, シリアルナンバー) values (1, N'secret', N'{0}'), (2, null, N'{0}')", ValdaLorTry.EeSerial));
            Assert.True(local.bol_SQL("insert into 他社M (他社CD, 他社名, 他社メールアドレス, 証明書MID, 会社一覧表示フラグ, 削除区分, 更新カウンタ) values (N'T01', N'乙工業', N'otsu@example.jp', 2, N'1', N'0', 3), (N'T02', N'丙商事', N'hei@example.jp', null, N'0', N'1', 0)"));
        }

        private static string NewInstall(string censNo)
        {
            var inst = ValdaLorTry.NewInstall();
            ValdaLorTry.PutKeyManage(inst);
            // The install path is used as a prefix, so it ends with a path separator.
            if (censNo != null) File.WriteAllText(inst + "EuUcw.ini", "[Agreement]\r\nCensNo=" + censNo + "\r\n", Encoding.GetEncoding(932));
            return inst;
        }

        [Fact]
        public void Example_BuildKeepsItsOwnSettings()
        {
            // README の ValdaLor の例は出力フォルダの ValdaLor.dll.config で代役 (14330) へつなぐ。ライブラリの既定 (空) ではないこと
            var ex = Path.Combine(TestEnv.Root, "examples", "ValdaLor");
            // The parent of the assembly's folder names the build configuration, which locates the
            // example's output folder.
            var conf = new DirectoryInfo(Path.GetDirectoryName(typeof(JalleLioTests).Assembly.Location)).Parent.Name;
            Assert.Equal(File.ReadAllText(Path.Combine(ex, "ValdaLor.dll.config")), File.ReadAllText(Path.Combine(ex, "bin", conf, "net48", "ValdaLor.dll.config")));
        }

        [Fact]
        public void Load_OwnCompanyWithStaffAndCert_AndPartners()
        {
            // An empty CensNo is enough for loading.
            NewInstall("");
            var nlog = ValdaLorTry.NewLog();
            var jl = new class_JalleLio(nlog);

            Assert.True(jl.p_bol_Stanby);
            Assert.Equal(0, nlog.dttb_t_Logs.Rows.Count);
            var own = jl.cls_list_jishaM.Single();
            Assert.Equal(new[] { "J01", "甲建設", "甲 太郎" }, new[] { own.str_company_code, own.str_company_name, own.str_CEO });
            Assert.Equal(new[] { "kou", "mailpw", "mailpw" }, new[] { own.cls_Mail.p_str_Account, own.cls_Mail.p_str_Password, own.cls_Mail.p_str_SMTP_Password });
            // SMTP authentication is on and the SMTP password equals the mail password, which sets
            // p_bol_SMTP_Same.
            Assert.True(own.cls_Mail.p_bol_SMTP_Authentication && own.cls_Mail.p_bol_SMTP_Same);
            Assert.Equal(new[] { "1:丁:pw1:総務部", "2:丙:staffpw:工務部" }, own.list_jishaTantoshaM.Select(s => s.int_MID + ":" + s.str_Name + ":" + s.str_Password + ":" + s.str_Department));
            Assert.True(own.cls_cert.bol_Stanby);
            Assert.Equal("1234567890", own.cls_cert.str_company_code);

            var partners = jl.cls_list_tashaM.Where(t => t.str_company_code.StartsWith("T0")).OrderBy(t => t.str_company_code).ToList();
            // The list flag and delete type come from the '1'/'0' text columns, and the counter
            // comes from 更新カウンタ.
            Assert.Equal(new[] { "T01:乙工業:True:0:3", "T02:丙商事:False:1:0" }, partners.Select(t => t.str_company_code + ":" + t.str_company_name + ":" + t.bol_List_Visible + ":" + t.str_Delete_Type + ":" + t.int_Counter));
            // T01's certificate is ready even though certificate 2 has no passphrase; T02 has no
            // certificate MID and is not ready.
            Assert.True(partners[0].cls_cert.bol_Stanby);
            Assert.False(partners[1].cls_cert.bol_Stanby);
        }

        [Fact]
        public void Load_MissingIniOrDatabase_GivesNotification()
        {
            NewInstall(null);
            var nlog = ValdaLorTry.NewLog();
            Assert.False(new class_JalleLio(nlog).p_bol_Stanby);
            // A missing ini stops loading, and only this message is logged.
            Assert.Equal("EuUcw.iniが見つかりません", nlog.dttb_t_Logs.Rows[0]["notification_content"]);

            NewInstall("");
            try
            {
                fx.SetValdaLorSetting("Local_JalleLio_ConnectionString", "");
                nlog = ValdaLorTry.NewLog();
                Assert.False(new class_JalleLio(nlog).p_bol_Stanby);
                // An empty connection string gives notification code 26.
                Assert.Equal(26, nlog.dttb_t_Logs.Rows[0]["notification_code"]);

                fx.SetValdaLorSetting("Local_JalleLio_ConnectionString", fx.ConnectionString("nodb"));
                nlog = ValdaLorTry.NewLog();
                Assert.False(new class_JalleLio(nlog).p_bol_Stanby);
                // An unreachable database gives code 2.
                Assert.Equal(2, nlog.dttb_t_Logs.Rows[0]["notification_code"]);

                // 自社M は読めて 自社担当者M が読めない
                fx.SetValdaLorSetting("Local_JalleLio_ConnectionString", fx.ConnectionString("JalleLio"));
                // Renaming a column that the staff query reads makes only the second table fail,
                // which also gives code 2.
                Assert.True(local.bol_SQL("alter table 自社担当者M rename column 自社担当FAX番号 to 自社担当FAX"));
                nlog = ValdaLorTry.NewLog();
                Assert.False(new class_JalleLio(nlog).p_bol_Stanby);
                Assert.Equal(2, nlog.dttb_t_Logs.Rows[0]["notification_code"]);
            }
            finally
            {
                // The setting and the column name are restored even if an assertion fails, because
                // the other tests share them.
                fx.SetValdaLorSetting("Local_JalleLio_ConnectionString", fx.ConnectionString("JalleLio"));
                local.bol_SQL("alter table 自社担当者M rename column 自社担当FAX to 自社担当FAX番号");
            }
        }

        [Fact]
        public void SetCensNo_EachResult()
        {
            Assert.True(cloud.bol_SQL("delete from m_user where user_company_code = 'J01'"));
            var inst = NewInstall("");
            var jl = new class_JalleLio(ValdaLorTry.NewLog());
            // Reads the ini again on each call, so the assertions see what enum_SetCensNo wrote.
            string Ini() { return File.ReadAllText(inst + "EuUcw.ini"); }

            // 設定も契約も無い → クラウド接続失敗
            Assert.Equal(enum_SettingResult.Failure_CloudConnect, jl.enum_SetCensNo());
            // Each failure leaves its own marker in p_CensNo.
            Assert.Equal("-#3----", jl.p_CensNo);

            Assert.True(cloud.bol_SQL("insert into m_user (censno, user_company_code) values ('0000009', 'J01'), ('0000005', 'J01')"));
            // With two contracts, the lower CensNo, 0000005, is chosen and written to the ini.
            Assert.Equal(enum_SettingResult.OK_Setting, jl.enum_SetCensNo());
            Assert.Equal("0000005", jl.p_CensNo);
            Assert.Contains("CensNo=0000005", Ini());

            // A matching ini value gives OK_FromTheBeginning.
            Assert.Equal(enum_SettingResult.OK_FromTheBeginning, jl.enum_SetCensNo());

            File.WriteAllText(inst + "EuUcw.ini", "[Agreement]\r\nCensNo=0000001\r\n");
            // A different ini value is overwritten with the cloud value.
            Assert.Equal(enum_SettingResult.OK_SettingAgain, jl.enum_SetCensNo());
            Assert.Contains("CensNo=0000005", Ini());

            Assert.True(cloud.bol_SQL("delete from m_user where user_company_code = 'J01'"));
            Assert.Equal(enum_SettingResult.Failure_Check, jl.enum_SetCensNo());
            Assert.Equal("-#2----", jl.p_CensNo);

            File.Delete(inst + "EuUcw.ini");
            Assert.Equal(enum_SettingResult.Failure_Check, jl.enum_SetCensNo());
            Assert.Equal("-#1----", jl.p_CensNo);
        }
    }
}

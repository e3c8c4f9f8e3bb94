/*
 * Tests class_CINET_Cert against the "cloud" catalog of the shared server. The first test builds a
 * certificate from root, intermediate and end-entity certificates and checks the parsed subject
 * fields. It then registers the certificate, checks the rows written, reloads the bare DER file to
 * get the stored codes and chain back, and exports it. The second test answers the password dialog
 * from a WinForms timer.
 */
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using GalveVia;
using Tests.SQL;
using ValdaLor;
using Xunit;
using static ValdaLor.class_CINET_Cert;

namespace Tests.ValdaLor
{
    /// <summary>
    /// V4 class_CINET_Cert: ファイル・バイト列・コレクションからの読み込み (パスワード画面つき)、
    /// 証明書と中間・ルートの登録 (m_cert, m_root_group, m_cert_root, m_cert_private)、書き出し。
    /// </summary>
    [Collection("SqlServer")]
    public class CinetCertTests
    {
        private readonly class_SQL cloud;

        public CinetCertTests(SqlServerFixture fx)
        {
            TestEnv.Init();
            cloud = new class_SQL(fx.ConnectionString("cloud"), 30);
            // The server and its data persist across the collection, so each test empties the four
            // certificate tables first.
            Assert.True(cloud.bol_SQL("delete from m_cert; delete from m_root_group; delete from m_cert_root; delete from m_cert_private"));
        }

        /// <summary>
        /// Reads files from ValdaLorTry.CertDir, which openssl fills on first use.
        /// </summary>
        private static X509Certificate2 Cert(string name) { return new X509Certificate2(ValdaLorTry.Cert(name)); }

        [Fact]
        public void Register_CertAndChain_ThenLoadTheCertAloneWithItsChain()
        {
            var p12 = new X509Certificate2Collection();
            // The PKCS#12 file holds only the end-entity certificate with its key, so p12[0] is
            // that certificate.
            p12.Import(ValdaLorTry.Cert("ee.p12"), "secret", X509KeyStorageFlags.Exportable);
            var cert = new class_CINET_Cert(new X509Certificate2Collection(new[] { Cert("root.der"), Cert("mid.der"), p12[0] }), "secret");
            Assert.True(cert.bol_Stanby);
            // The expected values come from the end-entity subject that ValdaLorTry passes to
            // openssl: three OU values, CN and email. The issuer's O gives "TestCA".
            Assert.Equal(new[] { "1234567890", "甲建設", "1234567890123", "営業部", "kou@example.jp", "TestCA", "sha256RSA" },
                new[] { cert.str_company_code, cert.str_company_name, cert.str_houjin_bangou, cert.str_duties_authority, cert.str_mail_address, cert.str_issuer, cert.str_publickey_algorithm });

            int code = cert.int_Cert_Insert();
            Assert.True(code > 0);
            Assert.Equal(ValdaLorTry.EeSerial, cloud.SQL_Result_OneCell("select cert_serial_number from m_cert where cert_code = {0}", code));
            int group = (int)cloud.SQL_Result_OneCell<int>("select root_group_code from m_cert where cert_code = {0}", code);
            Assert.Equal("TestCA", cloud.SQL_Result_OneCell("select cert_root_issuer from m_root_group where root_group_code = {0}", group));
            // Priority 1 is expected to hold the intermediate (mid.der), the certificate that
            // directly signed the end-entity.
            Assert.Equal(Cert("mid.der").RawData, cloud.SQL_Result_OneCell("select cert_root_data from m_cert_root where root_group_code = {0} and cert_root_priority = 1", group));
            // The stored private-table bytes are expected to equal plain ee.der.
            Assert.Equal(Cert("ee.der").RawData, cloud.SQL_Result_OneCell("select cert_private_data from m_cert_private where cert_code = {0}", code));
            Assert.Equal(code, cert.int_Cert_Insert());   // 二度目は登録済みのコード

            // 証明書だけを読むと、登録済みのコードと中間・ルートが DB から付く
            var dir = TestEnv.NewDir("cert");
            File.WriteAllBytes(Path.Combine(dir, "ee.der"), ValdaLorTry.Cert("ee.der"));
            // Only the DER file is given here, so the code, group and chain can come only from the
            // rows registered above.
            var alone = new class_CINET_Cert(Path.Combine(dir, "ee.der"));
            Assert.Equal(new[] { code, group }, new[] { alone.int_cert_code, alone.int_root_group_code });
            Assert.True(alone.int_cert_private_code > 0);
            // The chain is expected in root, intermediate, end-entity order; the end-entity's CN
            // is 営業部.
            Assert.Equal(new[] { "TestRoot", "TestSub", "営業部" }, alone.x509_cert.Cast<X509Certificate2>().Select(c => c.GetNameInfo(X509NameType.SimpleName, false)));

            // 書き出し: Mono で読み戻せるのは der だけ (PKCS#7 は Mono では書けず false、pfx は読めない物になる)
            var path = Path.Combine(dir, "out");
            Assert.True(alone.bol_cert_Export(path, enum_CertExtensionType.der));
            Assert.Equal(ValdaLorTry.Cert("ee.der"), File.ReadAllBytes(path + ".der"));
            Assert.True(alone.bol_cert_Multi_Export(Path.Combine(dir, "multi"), enum_CertExtensionType.der));
            Assert.Equal(ValdaLorTry.Cert("ee.der"), File.ReadAllBytes(Path.Combine(dir, "multi.der")));
            Assert.False(alone.bol_cert_Export(path, enum_CertExtensionType.p7b));
        }

        [Fact]
        public void Pkcs12WithoutPassword_AsksInTheDialog()
        {
            // 画面が出るたびに答える: 一度目はパスワード、二度目は入れずに閉じる
            var answers = new System.Collections.Generic.Queue<string>(new[] { "secret", null });
            string title = null;
            var timer = new Timer { Interval = 200 };
            // The Tick handler runs on the UI thread, which the modal dialog's own message loop
            // keeps pumping. That lets it fill in and close the dialog while the constructor
            // waits.
            timer.Tick += (s, e) =>
            {
                var frm = Application.OpenForms.OfType<frm_Cert_PW_Imput>().FirstOrDefault();
                // Ticks that fire with no dialog open do nothing, so the timer can run through
                // both constructor calls.
                if (frm == null) return;
                title = frm.Text;
                var pw = answers.Dequeue();
                if (pw == null) { frm.Close(); return; }
                // Find searches child controls by name, recursively. [0] throws if no control has
                // that name.
                frm.Controls.Find("txt_Password", true)[0].Text = pw;
                ((Button)frm.Controls.Find("btn_ok", true)[0]).PerformClick();
            };
            timer.Start();
            var cert = new class_CINET_Cert(ValdaLorTry.Cert("ee.p12"));
            Assert.Equal("電子証明書　パスワード入力", title);
            Assert.True(cert.bol_Stanby);
            Assert.Equal("1234567890", cert.str_company_code);

            // Mono では読めないデータでも画面が出る。入れずに閉じれば準備できない
            Assert.False(new class_CINET_Cert(new byte[] { 1, 2, 3 }).bol_Stanby);
            timer.Dispose();
            // An empty queue shows that both dialogs appeared and used their answers.
            Assert.Empty(answers);
        }
    }
}

/*
 * Integration tests for mail receiving. Before each test, the constructor starts a Python POP3
 * stub that serves the files in a mailbox folder and reads its port from the stub's first output
 * line. It then clears the mail tables in SQL Server and inserts one own-company row that points
 * at the stub and one partner-company row, and imports the own certificate. Each test drops .eml
 * files into the folder, calls cinetMailReceiveAndSave, and checks the returned count, the
 * database rows, and the files under the install folder's HardEDI directory. The CINT message is
 * built once with OpenSSL from a Shift_JIS TSV body and a small compiled exe attachment. Dispose
 * stops the stub after each test.
 */
using System;
using System.CodeDom.Compiler;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using GalveVia;
using Tests.SQL;
using Tests.Vendor;
using ValdaLor;
using Xunit;

namespace Tests.CinetMail
{
    /// <summary>
    /// V9 cinetMailReceiveAndSave / cinetFunc: 自社M の設定で POP3 の代役から受け、HardEDI と t_mail_* に保存、
    /// CINT メールは RSMail（復号・検証）、添付 exe、ETDLL を経て t_cint0101 / t_ci_net_* と受信確認ファイルへ。
    /// </summary>
    [Collection("SqlServer")]
    public class CinetMailTests : IDisposable
    {
        /// <summary>
        /// The message is built once, when the class is first used, and every test shares it.
        /// Building it compiles an exe and runs OpenSSL twice.
        /// </summary>
        private static readonly string CintMail = MakeCintMail();
        /// <summary>
        /// A plain message with no CINT subject or S/MIME content, used to check that ordinary mail
        /// is saved but not translated.
        /// </summary>
        private const string PlainMail = "From: a@example.com\r\nTo: jisha@example.com\r\nSubject: hello\r\n\r\nplain body\r\n";
        private readonly string inst, box;
        private readonly Process pop;
        private readonly class_SQL sql;

        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets a fresh install folder,
        /// mailbox, stub and tables. Tests in the SqlServer collection do not run in parallel.
        /// </summary>
        public CinetMailTests(SqlServerFixture fx)
        {
            inst = Certs.NewInstall("cinet");
            box = TestEnv.NewDir("mailbox");
            pop = Process.Start(new ProcessStartInfo("python3", "\"" + Path.Combine(TestEnv.Root, "stubs", "mail", "mailstub.py") + "\" \"" + box + "\" 0 0 jisha pw")
            { UseShellExecute = false, RedirectStandardOutput = true });
            // ReadLine blocks until the stub prints its first line, so the stub is listening
            // before any test runs. The port is the text after the colon in the second
            // space-separated word.
            string port = pop.StandardOutput.ReadLine().Split(' ')[1].Split(':')[1];

            sql = new class_SQL(fx.ConnectionString("JalleLio"), 30);
            // 自社M is emptied so that the row inserted below is the only own-company setting.
            foreach (var t in new[] { "自社M", "t_mail_overview", "t_mail_breakdown", "t_ci_net_mail_info", "t_ci_net_mail_attach", "t_ci_net_clear_signature" })
                Assert.True(sql.bol_SQL("delete from " + t));
            // The table is created only when the schema lookup returns null, then emptied on every
            // run.
            if (sql.dttb_GetSchema("t_cint0101") == null)
                Assert.True(sql.bol_SQL("create table t_cint0101 (mail_id bigint, recv_date datetime, x1 nvarchar(400), x2 nvarchar(400), x1006 nvarchar(400))"));
            Assert.True(sql.bol_SQL("delete from t_cint0101"));
            // The partner row is deleted and then inserted again, so each run starts with exactly
            // one P01. CintMail_SignerNotAPartner_AttachmentNotRun deletes it again.
            Assert.True(sql.bol_SQL("delete from 他社M where 他社CD = 'P01'; insert into 他社M (他社CD, 他社名, 他社証明書標準企業CD) values ('P01', N'相手社', '222205000004')"));
            // The stub's port and the password encrypted with str_Encryption_S fill the {0} and
            // {1} placeholders.
            Assert.True(sql.bol_SQL("insert into 自社M (自社CD, 自社名, 受信サーバー, 受信ポート, メールアカウント, メールパスワード) values ('1', N'自社', '127.0.0.1', {0}, 'jisha', N'{1}')",
                port, class_JalleLio_DLL_Declare.str_Encryption_S("pw")));
            // The own PKCS#12 must import with a null result, which the test treats as success,
            // before any mail is received.
            Assert.Null(class_RSMail_DLL_Declare.RSMailImportPKCS12(Path.Combine(Certs.Dir, "own.p12"), Certs.Pass));
        }

        public void Dispose()
        {
            // The stub is killed and waited on so that it has exited before the next test starts a
            // new one.
            pop.Kill();
            pop.WaitForExit();
            pop.Dispose();
        }

        private DataRow[] Rows(string str_SQL) => sql.dttb_SQL_Select(str_SQL).Rows.Cast<DataRow>().ToArray();

        [Fact]
        public void PlainAndCintMails_SavedTranslatedAndAcknowledged_DuplicateAgain()
        {
            File.WriteAllText(Path.Combine(box, "1.eml"), PlainMail);
            File.WriteAllText(Path.Combine(box, "2.eml"), CintMail);
            // The same encrypted message is delivered twice, to check that a duplicate is still
            // saved and translated a second time.
            File.WriteAllText(Path.Combine(box, "3.eml"), CintMail);   // 同じメールがもう一度

            Assert.Equal(2, class_RSMail_DLL_Declare.cinetMailReceiveAndSave());

            var overview = Rows("select * from t_mail_overview").Single();
            Assert.Equal(3, overview["mail_count"]);
            Assert.Equal(2, overview["ci_net_count"]);
            var mails = Rows("select mail_id, subject, ci_net from t_mail_breakdown order by mail_id");
            // Rows are ordered by mail_id, so the expected order matches the arrival order 1.eml,
            // 2.eml, 3.eml.
            Assert.Equal(new[] { "hello:False", "CINT0101:True", "CINT0101:True" }, mails.Select(r => r["subject"] + ":" + r["ci_net"]));
            // The translated rows must carry the mail_id of the two CINT messages from
            // t_mail_breakdown.
            Assert.Equal(mails.Skip(1).Select(r => r["mail_id"]), Rows("select mail_id from t_cint0101 order by mail_id").Select(r => r["mail_id"]));
            Assert.Equal("山田建設", Rows("select x1006 from t_cint0101").First()["x1006"]);
            Assert.Equal(new[] { "工事A", "工事A" }, Rows("select x2 from t_ci_net_mail_info").Select(r => r["x2"]));
            // The attachment data is the output of the exe, which shows that the attachment was
            // actually run.
            Assert.Equal(new[] { "図面.txt:drawing", "図面.txt:drawing" }, Rows("select file_name, file_data from t_ci_net_mail_attach").Select(r => r["file_name"] + ":" + Encoding.ASCII.GetString((byte[])r["file_data"])));
            Assert.StartsWith("MIME-Version: 1.0\r\nContent-Type: multipart/signed", (string)Rows("select clear_signature_data from t_ci_net_clear_signature").First()[0]);

            var hardEDI = Path.Combine(inst, "HardEDI");
            // The pattern "?" matches only one-character file names, which is how the saved
            // received mails are named here.
            Assert.Equal(3, Directory.GetFiles(hardEDI, "?", SearchOption.AllDirectories).Length);   // 受信メール 0, 1, 2
            var acks = Directory.GetFiles(hardEDI, "_6thMailFile_Ack.txt", SearchOption.AllDirectories);
            Assert.Equal(2, acks.Length);
            // The acknowledgement file is Shift_JIS and starts with the header row of the TSV.
            Assert.StartsWith("H001\t工事A", File.ReadAllText(acks[0], Encoding.GetEncoding(932)));
            Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(acks[0]), "Attach", "図面.txt")));
        }

        [Fact]
        public void CintMail_SignerNotAPartner_AttachmentNotRun()
        {
            Assert.True(sql.bol_SQL("delete from 他社M where 他社CD = 'P01'"));
            File.WriteAllText(Path.Combine(box, "1.eml"), CintMail);
            Assert.Equal(0, class_RSMail_DLL_Declare.cinetMailReceiveAndSave());
            // When the signer is not in 他社M, the attachment exe must not run, so its output file
            // must not appear anywhere.
            Assert.Empty(Directory.GetFiles(Path.Combine(inst, "HardEDI"), "図面.txt", SearchOption.AllDirectories));
        }

        [Fact]
        public void NoMail_OnlyTheOverview()
        {
            Assert.Equal(0, class_RSMail_DLL_Declare.cinetMailReceiveAndSave());
            // Even with an empty mailbox, exactly one overview row is written, with a count of 0.
            Assert.Equal(0, Rows("select mail_count from t_mail_overview").Single()[0]);
            Assert.Empty(Rows("select * from t_mail_breakdown"));
        }

        [Fact]
        public void OverviewNotSaved_MailsStillSavedAndTranslated()
        {
            File.WriteAllText(Path.Combine(box, "1.eml"), PlainMail);
            File.WriteAllText(Path.Combine(box, "2.eml"), CintMail);
            Assert.True(sql.bol_SQL("drop table t_mail_overview"));
            try
            {
                // The overview table is dropped, but the CINT mail must still be translated. The
                // result counts only that one message.
                Assert.Equal(1, class_RSMail_DLL_Declare.cinetMailReceiveAndSave());
            }
            finally
            {
                // The table is recreated in finally so that later tests have it even if the
                // assertion above fails.
                sql.bol_SQL("create table t_mail_overview (mail_overview_id bigint identity(1,1) primary key, start_date datetime, end_date datetime, mail_count int, ci_net_count int, ci_net_retry_count int)");
            }
            Assert.Equal(2, Directory.GetFiles(Path.Combine(inst, "HardEDI"), "?", SearchOption.AllDirectories).Length);
            Assert.Empty(Rows("select * from t_mail_breakdown"));
            // With no breakdown rows saved, the translated row still arrives, with mail_id -1.
            Assert.Equal(-1L, Rows("select mail_id from t_cint0101").Single()[0]);
        }

        /// <summary>相手社が署名し自社宛に暗号化した CINT0101: 訳文になる TSV（鑑と明細2行）と、図面.txt を書き出す exe の添付</summary>
        private static string MakeCintMail()
        {
            var dir = Certs.Dir;
            var exe = Path.Combine(dir, "sfx.exe");
            // The exe is compiled from source at run time. When run, it writes 図面.txt into its
            // working directory.
            var res = new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromSource(new CompilerParameters { GenerateExecutable = true, OutputAssembly = exe },
                "class P { static void Main() { System.IO.File.WriteAllText(\"図面.txt\", \"drawing\"); } }");
            Assert.False(res.Errors.HasErrors);
            // InsertLineBreaks wraps the base64 text into short lines, as MIME bodies need.
            Func<byte[], string> b64 = b => Convert.ToBase64String(b, Base64FormattingOptions.InsertLineBreaks);
            // A header row and two detail rows, encoded in Shift_JIS to match the charset declared
            // in the part header.
            var tsv = Encoding.GetEncoding(932).GetBytes("H001\t工事A\t山田建設\r\nD1\t材料\t10\r\nD2\t運搬\t2\r\n");
            File.WriteAllText(Path.Combine(dir, "inner.txt"), "Content-Type: multipart/mixed; boundary=\"B\"\r\n\r\n--B\r\n"
                + "Content-Type: text/plain; charset=Shift_JIS\r\nContent-Transfer-Encoding: base64\r\n\r\n" + b64(tsv) + "\r\n--B\r\n"
                + "Content-Type: application/octet-stream\r\nContent-Transfer-Encoding: base64\r\n\r\n" + b64(File.ReadAllBytes(exe)) + "\r\n--B--\r\n");
            // The partner signs the multipart body. The result is the multipart/signed text that
            // the first test later finds in t_ci_net_clear_signature.
            Certs.Openssl("smime -sign -in inner.txt -signer partner.pem -inkey partner.key -out signed.txt");
            // The signed text is encrypted with AES-256 for own.pem. From, To and the CINT0101
            // subject are added as headers of the message the stub will serve.
            Certs.Openssl("smime -encrypt -aes256 -in signed.txt -from partner@example.com -to jisha@example.com -subject CINT0101 -out cint.eml own.pem");
            return File.ReadAllText(Path.Combine(dir, "cint.eml"));
        }
    }
}

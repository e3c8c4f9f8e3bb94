/*
 * Drives GalveVia library entry points from xUnit facts against local resources: temporary INI
 * files, a python mail server process, hand-made TCP and HTTP listeners, a SQLite-backed database
 * provider, registry keys and temporary folders. Each test makes its own folder through
 * TestEnv.NewDir, so tests never read each other's files. WithSettings rewrites the library's
 * config file on disk around a callback and always puts the original text back. The mail tests
 * wrap MailStub in using, so the server process is killed even when an assertion fails.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using GalveVia;
using Microsoft.Win32;
using Xunit;

namespace Tests.GalveVia_Library
{
    /// <summary>
    /// GalveVia のライブラリ呼び出し（L1-L6, L9-L12, L14, L15）を、呼び出し側と同じく公開メソッドから走らせる。
    /// INI は stubs/native の kernel32 代役、メールは stubs/mail、Oracle は tests/App.config で SQLite を当てる。
    /// </summary>
    public class GalveViaLibraryTests
    {
        /// <summary>
        /// ISO-2022-JP (code page 50220); it writes the raw .eml bytes and the B-encoded subject
        /// word, so the receive path has to decode JIS rather than UTF-8.
        /// </summary>
        private static readonly Encoding Jis = Encoding.GetEncoding(50220);

        /// <summary>
        /// xUnit builds a new instance for every fact, so TestEnv.Init runs before each test.
        /// </summary>
        public GalveViaLibraryTests() { TestEnv.Init(); }

        /// <summary>GalveVia.dll.config の設定を一時的に書き換えて act を走らせる（null: applicationSettings を外す）</summary>
        private static void WithSettings(Dictionary<string, string> values, Action act)
        {
            // The test edits the real config file that sits next to the test assembly, not a copy.
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GalveVia.dll.config");
            // The original text is kept so that the finally block can restore it exactly, even if
            // act or the XML edit throws.
            var original = File.ReadAllText(path);
            try
            {
                var doc = new XmlDocument();
                doc.LoadXml(original);
                // Inside applicationSettings, FirstChild is taken as the settings group; each of
                // its children carries a name attribute and a value child element.
                var section = doc.DocumentElement["applicationSettings"];
                // With null the whole section is dropped, so the library falls back to its
                // built-in defaults (L3 relies on this). With a dictionary, only settings whose
                // names appear are overwritten, and unknown keys are ignored.
                if (values == null) doc.DocumentElement.RemoveChild(section);
                else foreach (XmlElement e in section.FirstChild.ChildNodes)
                        if (values.ContainsKey(e.GetAttribute("name"))) e["value"].InnerText = values[e.GetAttribute("name")];
                // The edited document is saved before act runs, so the library sees the new values
                // while act is running.
                doc.Save(path);
                act();
            }
            finally { File.WriteAllText(path, original); }
        }

        [Fact]
        public void L1_Ini_ReadWriteDeleteAndList_ThroughTheProfileApi()
        {
            // Each run gets a fresh directory, so the INI contents below are the only input.
            var file = Path.Combine(TestEnv.NewDir("ini"), "a.ini");
            // The input mixes a comment line, a value with leading zeros, spaces around '=' with a
            // quoted value, and a second section.
            File.WriteAllText(file, "; c\r\n[Agreement]\r\nCensNo=0012345\r\nName = \"山田\"\r\n[Mail]\r\nPort=110\r\n");
            // "Agreement" becomes the default section, which the one-argument getters and
            // fn_Key_Delete use.
            var ini = new class_ini(file, "Agreement");

            // The value is read as a string, so the leading zeros are kept.
            Assert.Equal("0012345", ini.str_getValue("CensNo"));
            // Section and key names match regardless of case, and the surrounding quotes are
            // stripped from the value.
            Assert.Equal("山田", ini.str_getValue("agreement", "NAME"));
            Assert.Equal(110, ini.int_getValue("Mail", "Port"));
            ini.fn_setValue("Mail", "Port", 995);
            ini.fn_setValue_WritingIfBlank("Mail", "User", "alice");
            // Port already holds 995, so the write-if-blank call leaves it alone; User was missing
            // on the line before, so it was written.
            ini.fn_setValue_WritingIfBlank("Mail", "Port", "1");
            ini.fn_Key_Delete("Name");
            ini.fn_setValue("Gone", "k", "v");
            ini.fn_Section_Delete("Gone");

            Assert.Equal(new[] { "Agreement", "Mail" }, ini.strA_getSectionList());
            // Existing keys keep their order, and the new key User is appended after Port.
            Assert.Equal(new[] { "Port", "User" }, ini.strA_getKeyList("Mail"));
            Assert.Equal(995, ini.int_getValue("Mail", "Port"));
            Assert.Equal(new[] { "CensNo" }, ini.strA_getKeyList("Agreement"));
            // An unknown section gives an empty array, not null.
            Assert.Empty(ini.strA_getKeyList("NoSuchSection"));
        }

        [Fact]
        public void L1_Ini_StaticSortMergeAndCrLf()
        {
            var dir = TestEnv.NewDir("inis");
            // Sorting content input puts section a before b and key a=2 before z=1, with a blank
            // line between sections; CRLF is normalised only for the comparison.
            Assert.Equal("[a]\nk=v\n\n[b]\na=2\nz=1\n",
                class_ini.str_Sort("[b]\r\nz=1\r\na=2\r\n[a]\r\nk=v\r\n", class_ini.e_ArgsType.Content, class_ini.e_SortType.Section_Key).Replace("\r\n", "\n"));

            // 無いファイルへのマージは、作ったうえで書く
            var target = Path.Combine(dir, "new", "m.ini");
            // Neither the target file nor its "new" folder exists yet, and the merge creates both.
            class_ini.str_Merge("[s]\r\nk1=base\r\nk2=b2\r\n", class_ini.e_ArgsType.Content, target, class_ini.e_ArgsType.FilePath);
            Assert.Equal("[s]\nk1=base\nk2=b2\n", File.ReadAllText(target).Replace("\r\n", "\n"));
            // The existing target is written in Shift_JIS (code page 932); k1 is blank and k3
            // exists only in the target.
            File.WriteAllText(target, "[s]\r\nk1=\r\nk3=t\r\n", Encoding.GetEncoding(932));
            // The merge fills the blank k1 from the source, keeps k3 where it is, and appends the
            // missing k2 at the end of the section.
            class_ini.str_Merge("[s]\r\nk1=base\r\nk2=b2\r\n", class_ini.e_ArgsType.Content, target, class_ini.e_ArgsType.FilePath);
            Assert.Equal("[s]\nk1=base\nk3=t\nk2=b2\n", File.ReadAllText(target, Encoding.GetEncoding(932)).Replace("\r\n", "\n"));

            File.WriteAllText(target, "; c\r\n[a]\r\nx=1\r\n\r\n[b]\r\ny=2\r\n[c]\r\n");
            // A blank line is inserted before each section header that lacks one, including the
            // first header after the comment. The existing blank line before [b] is not doubled,
            // and true is returned.
            Assert.True(class_ini.bol_ini_Section_CrLf_Adjustment(target));
            Assert.Equal("; c\r\n\r\n[a]\r\nx=1\r\n\r\n[b]\r\ny=2\r\n\r\n[c]\r\n", File.ReadAllText(target));
        }

        [Fact]
        public void L2_ArgsCheck_FailsOnBlankArguments_AndLogsWhenAsked()
        {
            var ck = new class_ArgsCheck("caller");
            Assert.False(ck.bol_check("a", ""));
            Assert.False(ck.bol_stringA_check(new[] { "a", " " }));
            // Zero passes the minus check and -1 fails it.
            Assert.True(ck.bol_int_minus_check(0) && !ck.bol_int_minus_check(-1));

            // Console output is captured only for the duration of the call and restored in
            // finally, so later tests still write to the real console.
            var sw = new StringWriter();
            var old = Console.Out;
            // The log line is expected only with both console settings switched on.
            WithSettings(new Dictionary<string, string> { { "bol_ArgsCheck_Console", "True" }, { "bol_Console_Visible", "True" } }, () =>
            {
                Console.SetOut(sw);
                try { ck.bol_string_check(null); } finally { Console.SetOut(old); }
            });
            // A null string is logged as its type in brackets followed by null, prefixed with the
            // caller name.
            Assert.Contains("caller : [string]null", sw.ToString());
        }

        [Fact]
        public void L3_Developer_SettingsFromConfig_FLDM_AndTry()
        {
            var dir = TestEnv.NewDir("fldm");
            // "R&D" has an '&', which the XML save escapes, so this also checks that the value
            // survives the config round trip.
            WithSettings(new Dictionary<string, string> { { "APP_Title", "R&D" }, { "FLDM_SaveDir", dir } }, () =>
            {
                Assert.Equal("R&D", class_Developer_LorviDor.APP_Title);
                // The formatted message goes to DosFLDM.log in the FLDM_SaveDir folder.
                class_Developer_LorviDor.DosFLDM("値 {0}", args: new object[] { 42 });
                // Try swallows the exception and returns false; a lambda that returns true gives
                // true.
                Assert.False(class_Developer_LorviDor.Try(() => { throw new InvalidOperationException(); }, "t"));
                Assert.True(class_Developer_LorviDor.Try(() => true, "t"));
            });
            // The log line names the calling source file with a five-digit line number in
            // brackets, then the calling method in quotes, then the formatted text.
            Assert.Matches(@"GalveViaLibraryTests\.cs\[\d{5}\].*'L3_Developer_SettingsFromConfig_FLDM_AndTry':値 42", File.ReadAllText(Path.Combine(dir, "DosFLDM.log")));
            // applicationSettings が無い設定ファイルでは既定値
            WithSettings(null, () => Assert.Equal("GalveVia", class_Developer_LorviDor.APP_Title));
        }

        [Fact]
        public void L4_MachineFacts_UserNetworkDrivesScreensProcesses()
        {
            // The loopback address must be in the list of local IPv4 addresses.
            Assert.Contains("127.0.0.1", class_InformationGet.strA_Get_Local_IPv4());
            // "/" is passed as the drive root, and the total size may not be smaller than the used
            // space.
            Assert.True(class_InformationGet.lng_Get_Drive_TotalSize("/") >= class_InformationGet.lng_Get_Drive_UsingSpace("/"));
            Assert.NotEmpty(new class_Monitor().sL_Monitor);
            // Single requires exactly one entry with the test process's own PID.
            var me = new class_ActiveProcesses().list_ProcessBasicInfo.Single(p => p.int_PID == Process.GetCurrentProcess().Id);
            Assert.False(string.IsNullOrEmpty(me.str_ProcessName));
            Assert.True(me.lng_WorkingSet64 > 0);
        }

        /// <summary>stubs/mail/mailstub.py を専用の受信箱で起動する</summary>
        private sealed class MailStub : IDisposable
        {
            /// <summary>
            /// Every instance gets its own store folder, so mail from other tests never shows up.
            /// </summary>
            public readonly string Store = TestEnv.NewDir("mail");
            public readonly int Pop3, Smtp;
            private readonly Process proc;

            public MailStub()
            {
                // The script path, the store folder and the account arguments go on one command
                // line; stdout is redirected so the ports can be read back.
                proc = Process.Start(new ProcessStartInfo("python3", string.Join(" ", Path.Combine(TestEnv.Root, "stubs", "mail", "mailstub.py"), Store, "0 0 alice secret"))
                { UseShellExecute = false, RedirectStandardOutput = true });
                // The first stdout line is split on spaces; words 1 and 3 each hold a value after
                // a colon, so a word like "x:40001" gives 40001.
                var w = proc.StandardOutput.ReadLine().Split(' ');
                Pop3 = int.Parse(w[1].Split(':')[1]);
                Smtp = int.Parse(w[3].Split(':')[1]);
            }

            /// <summary>
            /// Builds a class_Mail2 pointed at this server's POP3 port; the SMTP port is passed per
            /// call. The password parameter lets a test use a wrong one.
            /// </summary>
            public class_Mail2 Mail2(string password = "secret")
            {
                return new class_Mail2 { p_str_Recv_Server = "127.0.0.1", p_int_Recv_PORT = Pop3, p_str_Send_Server = "127.0.0.1", p_str_Account = "alice",
                    p_str_Password = password, p_str_SMTP_Account = "alice", p_str_SMTP_Password = password, p_str_Address = "alice@example.com" };
            }

            /// <summary>
            /// The process is killed and awaited, so it is gone before the next test starts.
            /// </summary>
            public void Dispose() { proc.Kill(); proc.WaitForExit(); }
        }

        [Fact]
        public void L5_Mail_AuthSendAndPlainSend_ThenPop3Receive()
        {
            using (var stub = new MailStub())
            {
                // The body begins and ends with lines starting with '.', so dot-stuffing on send
                // and un-stuffing on receive must round-trip exactly.
                Assert.True(stub.Mail2().bol_Send_SMTP_AUTH("alice@example.com", "件名です", ".点の行\r\n本文\r\n.", stub.Smtp));
                // The constructor takes the receive server, send server, account, password and
                // address, in that order.
                var m = new class_Mail("127.0.0.1", "127.0.0.1", "alice", "secret", "alice@example.com") { p_int_Recv_PORT = stub.Pop3 };
                Assert.True(m.bol_Send_SMTP("alice@example.com", "plain", "plain body", stub.Smtp));

                var recv = stub.Mail2();
                // RETR mode fetches whole messages and returns the count, 2 here: the AUTH send
                // and the plain send.
                Assert.Equal(2, recv.int_POP3(class_Mail2.e_GetDbType.RETR));
                // Rows come back in arrival order, so row 0 is the AUTH message.
                var rows = recv.dttb_Mail.Rows.Cast<global::GalveVia.db.MR.MailRow>().ToArray();
                Assert.Equal("件名です", rows[0].subject);
                Assert.Equal(".点の行\r\n本文\r\n.", rows[0].content);
                Assert.Contains("plain body", rows[1].full_text);

                // class_Mail reads the same first message again, which shows that int_POP3 left
                // the messages on the server.
                Assert.True(m.bol_Recv_POP3());
                Assert.Equal("件名です", m.p_MailList[0].str_Subject);
                Assert.Equal(".点の行\r\n本文\r\n.", m.p_MailList[0].str_Content);
            }
        }

        [Fact]
        public void L5_Mail_Receive_DecodesHeadersAndKeepsTheWholeBody()
        {
            using (var stub = new MailStub())
            {
                // The subject is folded over two lines: a B-encoded ISO-2022-JP word, then a
                // Q-encoded UTF-8 word where '_' means space, then plain text. The expected "件名あ b
                // my_file" shows that the two encoded words are joined without the fold
                // whitespace, that the Q '_' becomes a space, and that the plain-text underscore
                // is kept.
                var subject = "=?ISO-2022-JP?B?" + Convert.ToBase64String(Jis.GetBytes("件名")) + "?=\r\n =?UTF-8?Q?=E3=81=82_b?= my_file";
                File.WriteAllBytes(Path.Combine(stub.Store, "1.eml"), Jis.GetBytes("Delivered-To: wrong@example.com\r\nFrom: bob@example.com\r\nTo: alice@example.com\r\nSubject: "
                    + subject + "\r\nDate: Mon, 1 Jan 2024 10:00:00 +0900\r\n\r\n本文\r\n.hidden\r\nHELLO WORLD\r\n"));

                var m2 = stub.Mail2();
                Assert.Equal(1, m2.int_POP3(class_Mail2.e_GetDbType.RETR));
                var row = (global::GalveVia.db.MR.MailRow)m2.dttb_Mail.Rows[0];
                Assert.Equal("件名あ b my_file", row.subject);
                Assert.Equal("本文\r\n.hidden\r\nHELLO WORLD", row.content);

                // A null send server is accepted when the object is only used for receiving.
                var m = new class_Mail("127.0.0.1", null, "alice", "secret") { p_int_Recv_PORT = stub.Pop3 };
                Assert.True(m.bol_Recv_POP3());
                Assert.Equal("alice@example.com", m.p_MailList[0].str_To);
                Assert.Equal("件名あ b my_file", m.p_MailList[0].str_Subject);
            }
        }

        [Fact]
        public void L5_Mail_PopBeforeSmtp_LogsInToTheReceiveServerBeforeThePlainSend()
        {
            using (var stub = new MailStub())
            {
                // 受信サーバー役: 全てに +OK で答え、受けたコマンドとその時点で届いていたメールの数を返す
                var pop = new TcpListener(IPAddress.Loopback, 0);
                pop.Start();
                int port = ((IPEndPoint)pop.LocalEndpoint).Port;
                // Each call accepts one connection and answers +OK to everything. It records the
                // commands until QUIT or end of stream, then counts the .eml files in the store at
                // that moment.
                Func<Task<string>> Login = () => Task.Run(() =>
                {
                    using (var c = pop.AcceptTcpClient())
                    {
                        var s = c.GetStream();
                        var r = new StreamReader(s);
                        var ok = Encoding.ASCII.GetBytes("+OK\r\n");
                        var cmds = new List<string>();
                        // +OK is written before each read, so the first one is the greeting.
                        // cmds.Add runs after every ReadLine, so QUIT itself is recorded.
                        for (string line = ""; line != "QUIT" && line != null; line = r.ReadLine(), cmds.Add(line)) s.Write(ok, 0, ok.Length);
                        return string.Join(",", cmds) + " " + Directory.GetFiles(stub.Store, "*.eml").Length;
                    }
                });

                var seen = Login();
                // With p_bol_SMTP_Authentication set, the plain send first logs in to the receive
                // port (POP before SMTP).
                var m = new class_Mail("127.0.0.1", "127.0.0.1", "alice", "secret", "alice@example.com") { p_int_Recv_PORT = port, p_bol_SMTP_Authentication = true };
                Assert.True(m.bol_Send_SMTP("alice@example.com", "x", "y", stub.Smtp));
                Assert.True(seen.Wait(5000));
                // A count of 0 shows that the POP login finished before the SMTP delivery stored
                // anything.
                Assert.Equal("USER alice,PASS secret,STAT,QUIT 0", seen.Result);

                seen = Login();
                var m2 = stub.Mail2();
                m2.p_int_Recv_PORT = port;
                m2.p_bol_SMTP_Authentication = true;
                Assert.True(m2.bol_Send_SMTP("alice@example.com", "x", "y", stub.Smtp));
                Assert.True(seen.Wait(5000));
                // The store already holds the first mail, so a count of 1 shows that class_Mail2
                // also logged in before its own delivery.
                Assert.Equal("USER alice,PASS secret,STAT,QUIT 1", seen.Result);
                pop.Stop();
            }
        }

        [Fact]
        public void L5_Mail_LocalData_FillsOneRowPerText()
        {
            var m2 = new class_Mail2();
            // Raw texts are parsed without any network; each text becomes one row, and mail_index
            // counts from 1.
            m2.POP3_LocalData(new[] { "From: a@example.jp\r\nSubject: one\r\n\r\nbody1", "From: b@example.jp\r\nSubject: two\r\n\r\nbody2" });
            var rows = m2.dttb_Mail.Rows.Cast<global::GalveVia.db.MR.MailRow>().ToArray();
            Assert.Equal(new[] { "1 one body1", "2 two body2" }, rows.Select(r => r.mail_index + " " + r.subject + " " + r.content));
        }

        [Fact]
        public void L5_Mail_WrongPassword_FailsAtOnce()
        {
            using (var stub = new MailStub())
            {
                // The 2000 ms bound checks that both wrong-password receives return at once rather
                // than waiting for a timeout.
                var sw = Stopwatch.StartNew();
                // HEADER mode with a rejected login returns -1.
                Assert.Equal(-1, stub.Mail2("wrong").int_POP3(class_Mail2.e_GetDbType.HEADER));
                Assert.False(new class_Mail("127.0.0.1", null, "alice", "wrong") { p_int_Recv_PORT = stub.Pop3 }.bol_Recv_POP3());
                Assert.InRange(sw.ElapsedMilliseconds, 0, 2000);
                // SMTP AUTH with a wrong password returns false instead of throwing.
                Assert.False(stub.Mail2("wrong").bol_Send_SMTP_AUTH("bob@example.com", "x", "y", stub.Smtp));
            }
        }

        [Fact]
        public void L5_Mail_ServerClosingAfterRejectedLogin_FailsInsteadOfSpinning()
        {
            // 受信サーバー役: ログインを断ったあと送信側を閉じる（以後の応答は来ない）
            var pop = new TcpListener(IPAddress.Loopback, 0);
            pop.Start();
            int port = ((IPEndPoint)pop.LocalEndpoint).Port;
            // The server sends the greeting, +OK to USER and -ERR to PASS, then shuts down its
            // sending side so the client only sees end of stream. It then drains input until the
            // client closes.
            Action serve = () => Task.Run(() =>
            {
                using (var c = pop.AcceptTcpClient())
                {
                    var s = c.GetStream();
                    var r = new StreamReader(s);
                    foreach (var reply in new[] { "+OK\r\n", "+OK\r\n", "-ERR authentication failed\r\n" })
                    {
                        // reply.Length works as a byte count here only because every reply is
                        // ASCII.
                        s.Write(Encoding.ASCII.GetBytes(reply), 0, reply.Length);
                        if (reply.StartsWith("-ERR")) c.Client.Shutdown(SocketShutdown.Send); else r.ReadLine();
                    }
                    while (r.ReadLine() != null) { }
                }
            });
            try
            {
                serve();
                // The call runs on a worker task with a 5-second wait, so a client that kept
                // looping after end of stream would fail the test instead of hanging it.
                var m2 = Task.Run(() => new class_Mail2 { p_str_Recv_Server = "127.0.0.1", p_int_Recv_PORT = port, p_str_Account = "alice", p_str_Password = "wrong" }.int_POP3(class_Mail2.e_GetDbType.RETR));
                Assert.True(m2.Wait(5000));
                Assert.Equal(-1, m2.Result);
                // The listener is still open, so a second serve accepts the class_Mail connection.
                serve();
                var m = Task.Run(() => new class_Mail("127.0.0.1", null, "alice", "wrong") { p_int_Recv_PORT = port }.bol_Recv_POP3());
                Assert.True(m.Wait(5000));
                Assert.False(m.Result);
            }
            finally { pop.Stop(); }
        }

        [Fact]
        public void L6_Oracle_BatchAndSelect_ThroughTheRegisteredProvider()
        {
            // SQLite にはログインが無い: パスワードは null（接続文字列に載せない）で渡す
            var ora = new class_Oracle(Path.Combine(TestEnv.NewDir("ora"), "o.db"), "scott", null);
            // The list overload runs the create and inserts as one batch.
            ora.dttb_Get(new List<string> { "create table emp (empno integer, ename text)", "insert into emp values (7369, 'SMITH')", "insert into emp values (7499, '山田')" }, false);

            var t = ora.dttb_Get("select empno, ename from emp order by empno");
            // SQLite returns integer columns as long, hence 7369L.
            Assert.Equal(new object[] { 7369L, "SMITH", 7499L, "山田" }, t.Rows.Cast<DataRow>().SelectMany(r => r.ItemArray));
            // A query with no matching rows gives a table with no columns at all.
            Assert.Equal(0, ora.dttb_Get("select * from emp where empno = 0").Columns.Count);
            // A failing query returns null instead of throwing.
            Assert.Null(ora.dttb_Get("select * from nosuch"));
        }

        /// <summary>
        /// The property names equal the control names, which is how the binding pairs properties
        /// with controls.
        /// </summary>
        public class Conf : class_derivation_XML
        {
            public string txt_Memo { get; set; }
            public bool chk_On { get; set; }
        }

        public class Item { public string Name { get; set; } public int Count { get; set; } }

        [Fact]
        public void L9_Xml_SaveLoadObjects_AndBindFormControls()
        {
            var dir = TestEnv.NewDir("xml");
            var x = new class_XML(Path.Combine(dir, "i.xml"), typeof(Item));
            // The '&', '<' and Japanese text in Name must survive save and load.
            x.Save(new Item { Name = "日本 & <x>", Count = 3 });
            Assert.Equal("日本 & <x>", ((Item)x.Load()).Name);
            var it = new Item();
            // str_Serialize output is deserialized into the ref variable, replacing its Count.
            new Item { Name = "s", Count = 9 }.str_Serialize().fn_Deserialize(ref it);
            Assert.Equal(9, it.Count);

            // Each call builds an identical form. txt_Memo sits inside a Panel, so binding has to
            // search nested controls; chk_On is a direct child.
            Func<Form> form = () =>
            {
                var f = new Form();
                var pnl = new Panel();
                pnl.Controls.Add(new TextBox { Name = "txt_Memo", Multiline = true });
                f.Controls.AddRange(new Control[] { pnl, new CheckBox { Name = "chk_On" } });
                return f;
            };
            var f1 = form();
            f1.Controls.Find("txt_Memo", true)[0].Text = "1行\r\n2行";
            ((CheckBox)f1.Controls["chk_On"]).Checked = true;
            var c1 = new Conf();
            // The order matters: fn_InfoSet gives the path and form, BindToXmlClass copies control
            // values into the properties, and Save writes the file.
            c1.fn_InfoSet(Path.Combine(dir, "c.xml"), f1);
            c1.BindToXmlClass();
            c1.Save();

            var f2 = form();
            var c2 = new Conf();
            // The reverse order: load the file, then BindToForm pushes the properties into the new
            // form's controls, keeping the multi-line CRLF text.
            c2.fn_InfoSet_And_Load(Path.Combine(dir, "c.xml"), f2);
            c2.BindToForm();
            Assert.Equal("1行\r\n2行", f2.Controls.Find("txt_Memo", true)[0].Text);
            Assert.True(((CheckBox)f2.Controls["chk_On"]).Checked);
        }

        /// <summary>
        /// Value is typed object, so the serializer accepts the string but throws
        /// InvalidOperationException for an Item value.
        /// </summary>
        public class Box : class_derivation_XML { public object Value { get; set; } }

        [Fact]
        public void L9_Xml_FailedSave_KeepsTheFileAndThrows()
        {
            var dir = TestEnv.NewDir("xmlfail");
            var x = new class_XML(Path.Combine(dir, "b.xml"), typeof(Box));
            x.Save(new Box { Value = "a" });
            // The save that throws must leave the file written by the first save unchanged.
            Assert.Throws<InvalidOperationException>(() => x.Save(new Box { Value = new Item() }));
            Assert.Equal("a", ((Box)x.Load()).Value);

            var b = new Box { Value = "a" };
            // A null form is accepted when only Save and Load are used.
            b.fn_InfoSet(Path.Combine(dir, "c.xml"), null);
            b.Save();
            b.Value = new Item();
            Assert.Throws<InvalidOperationException>(() => b.Save());
            var b2 = new Box();
            b2.fn_InfoSet_And_Load(Path.Combine(dir, "c.xml"), null);
            Assert.Equal("a", b2.Value);
        }

        [Fact]
        public void L10_DefaultDB_InstalledProgramsFromTheUninstallKey()
        {
            // This writes under HKEY_LOCAL_MACHINE, so the test process needs rights to create
            // keys there.
            using (var u = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall"))
            {
                // The braces around the subkey name are stripped to give GUID "aaaa-1", and the
                // eight-digit InstallDate string comes back as a DateTime.
                using (var k = u.CreateSubKey("{aaaa-1}")) { k.SetValue("DisplayName", "L10 電子入札"); k.SetValue("Publisher", "NEC"); k.SetValue("InstallDate", "20240115"); }
                // This subkey has no DisplayName, so the lookup on the "L10" prefix can only
                // select the named entry.
                using (var k = u.CreateSubKey("L10NoName")) k.SetValue("Comments", "hidden");
            }
            var row = class_GetDefaultDB.GetData_CurrentVersion_Uninstall().Rows.Cast<DataRow>().Single(r => r["DisplayName"].ToString().StartsWith("L10"));
            Assert.Equal("aaaa-1", row["GUID"]);
            Assert.Equal(new DateTime(2024, 1, 15), row["InstallDate"]);
            // The built-in tables are checked by column 1 of their first row.
            Assert.Equal("伊藤博文", class_GetDefaultDB.GetData_m_japanPrimeMinister().Rows[0][1]);
            Assert.Equal("tag1", class_GetDefaultDB.GetData_m_tags().Rows[0][1]);
        }

        [Fact]
        public void L11_TransactionFile_CommitsOrRollsBack()
        {
            var d = TestEnv.NewDir("tx");
            File.WriteAllText(Path.Combine(d, "a.txt"), "A");
            File.WriteAllText(Path.Combine(d, "b.txt"), "B");
            // This transaction calls Complete, so the directory creation and the move stay in
            // place.
            using (var tf = new TransactionFile()) { tf.CreateDirectory(Path.Combine(d, "n1", "s")); tf.Move(Path.Combine(d, "a.txt"), Path.Combine(d, "n1", "s", "a.txt")); tf.Complete(); }
            // This one is disposed without Complete, so n2 is removed and b.txt returns to its
            // starting place.
            using (var tf = new TransactionFile()) { tf.CreateDirectory(Path.Combine(d, "n2", "s")); tf.Move(Path.Combine(d, "b.txt"), Path.Combine(d, "n2", "s", "b.txt")); }

            Assert.Equal("A", File.ReadAllText(Path.Combine(d, "n1", "s", "a.txt")));
            Assert.False(File.Exists(Path.Combine(d, "a.txt")));
            Assert.False(Directory.Exists(Path.Combine(d, "n2")));
            Assert.Equal("B", File.ReadAllText(Path.Combine(d, "b.txt")));
        }

        /// <summary>
        /// Records the last progress percentage and the completion error. Error starts non-null, so
        /// a download that never completes fails Assert.Null.
        /// </summary>
        private sealed class Download : File_Asynchronously_DownLoad
        {
            public int Progress;
            public Exception Error = new Exception("not done");
            public readonly ManualResetEvent Done = new ManualResetEvent(false);
            public Download(string uri, string path) : base(uri, path) { }
            public override void fn_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e) { Progress = e.ProgressPercentage; }
            public override void fn_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e) { Error = e.Error; Done.Set(); }
        }

        [Fact]
        public void L12_Download_ReportsProgressAndCompletion()
        {
            // 300000 bytes, enough to produce several progress events before reaching 100.
            var data = Enumerable.Range(0, 300000).Select(i => (byte)(i * 7)).ToArray();
            // A free port is found by binding a TcpListener to port 0 and releasing it, because
            // HttpListener prefixes need an explicit port.
            var tcp = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            tcp.Start();
            int port = ((IPEndPoint)tcp.LocalEndpoint).Port;
            tcp.Stop();
            var http = new HttpListener();
            http.Prefixes.Add("http://127.0.0.1:" + port + "/");
            http.Start();
            // Exactly one request is served, with ContentLength64 set so the client knows the
            // total and the percentage can reach 100.
            http.BeginGetContext(ar => { var r = http.EndGetContext(ar).Response; r.ContentLength64 = data.Length; r.OutputStream.Write(data, 0, data.Length); r.Close(); }, null);
            try
            {
                var path = Path.Combine(TestEnv.NewDir("dl"), "f.bin");
                var dl = new Download("http://127.0.0.1:" + port + "/f.bin", path);
                dl.fn_RunAsync();
                // The wait is up to 20 seconds; on a timeout, Error still holds "not done" and the
                // next assertion fails.
                dl.Done.WaitOne(20000);
                Assert.Null(dl.Error);
                Assert.Equal(100, dl.Progress);
                Assert.Equal(data, File.ReadAllBytes(path));
            }
            finally { http.Close(); }
        }

        [Fact]
        public void L14_LZ4_RoundTrip_SmallAndLarge()
        {
            // Inputs of 100 and 200000 bytes repeating 0 to 9, so both must compress to fewer
            // bytes than the input.
            foreach (int n in new[] { 100, 200000 })
            {
                var src = Enumerable.Range(0, n).Select(i => (byte)(i % 10)).ToArray();
                // The 32-bit compressor's output has to decode through whatever decompressor the
                // factory returns.
                var z = new LZ4Sharp.LZ4Compressor32().Compress(src);
                Assert.True(z.Length < n);
                Assert.Equal(src, LZ4Sharp.LZ4DecompressorFactory.CreateNew().Decompress(z));
            }
        }

        [Fact]
        public void L15_StringBuilderMR_FormatPrependAndWidths()
        {
            var sb = new class_Standard_Instance.StringBuilder_MR("本文");
            sb.Append("-{0}-", 7);
            // AppendTopLine inserts the formatted text plus CRLF at the start; the no-argument
            // call then puts a bare CRLF above it, giving "\r\n3件\r\n本文-7-".
            sb.AppendTopLine("{0}件", 3);
            sb.AppendTopLine();
            Assert.Equal("\r\n3件\r\n本文-7-", sb.ToString());
            // A full-width katakana plus an ASCII letter gives 3.
            Assert.Equal(3, new class_Standard_Instance.StringBuilder_MR("ガa").Length_1byte);
            // Half-width katakana with its voiced mark plus an ASCII letter (three chars) gives 2.
            Assert.Equal(2, new class_Standard_Instance.StringBuilder_MR("ｶﾞa").Length_2byte);
        }
    }
}

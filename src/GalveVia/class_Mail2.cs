/*
 * Implements a mail client. It receives mail over POP3 with raw socket commands and parses each
 * message into rows of a MailDataTable. It sends mail over SMTP, either through a hand-written
 * protocol exchange or through System.Net.Mail.SmtpClient. int_POP3 connects, logs in, then hands
 * the stream to one of three fetch routines chosen by e_GetDbType, and those routines call
 * SetMailRow, which splits header from body and decodes MIME encoded words. Every command and
 * reply is appended to one text log through the p_str_CommandLog setter, and assigning null clears
 * that log. The nested class_Send_SMTP runs a full SMTP session with optional CRAM-MD5, LOGIN or
 * PLAIN authentication, and bol_Send_SMTP_AUTH copies this object's settings into it before
 * running it.
 */
using GalveVia.db;
using GalveVia.db.MR;
using System;
using System.Linq;
using System.Data.SqlClient;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceProcess;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Management;
using System.Security.Cryptography;

namespace GalveVia
{
    /// <summary>
    /// Disposing releases only the mail table; every socket is opened and closed inside the call
    /// that uses it.
    /// </summary>
    public class class_Mail2 : IDisposable
    {
        #region p_メソッド
        public string p_str_Recv_Server { get; set; }
        public int p_int_Recv_PORT { get; set; }
        public string p_str_Send_Server { get; set; }
        public int p_int_Send_PORT { get; set; }
        public string p_str_Account { get; set; }
        public string p_str_Password { get; set; }
        public string p_str_SMTP_Account { get; set; }
        public string p_str_SMTP_Password { get; set; }
        public string p_str_Address { get; set; }
        /// <summary>
        /// When true, POP3_RETR and POP3_HEADER send DELE for each message right after reading it.
        /// </summary>
        public bool p_bol_Recv_Del { get; set; }
        /// <summary>
        /// Size in bytes of the read buffer str_nws_Recv allocates on each call; a reply longer
        /// than this is still collected over several reads.
        /// </summary>
        public int p_int_Recv_Buffer { get; set; }
        /// <summary>
        /// Holds seconds; the public property below reports milliseconds.
        /// </summary>
        private int _int_TimeOut_Second = 3;
        /// <summary>
        /// Setting 3 and reading back gives 3000, which is the unit TcpClient timeouts expect.
        /// </summary>
        public int p_int_TimeOut_Second { get { return _int_TimeOut_Second * 1000; } set { _int_TimeOut_Second = value; } }
        private string _str_CommandLog;
        /// <summary>
        /// Assigning a value appends it plus CRLF to the existing log, so each assignment is one
        /// log line; assigning null resets the log.
        /// </summary>
        public string p_str_CommandLog { get { return _str_CommandLog; } set { _str_CommandLog = value == null ? null : _str_CommandLog + value + "\r\n"; } }
        /// <summary>
        /// When true, bol_Send_SMTP first logs in to the POP3 server (POP-before-SMTP) before
        /// sending.
        /// </summary>
        public bool p_bol_SMTP_Authentication { get; set; }
        #endregion

        /// <summary>
        /// MIMEエンコードされた文字列をデコードする
        /// </summary>
        /// <param name="mimeString">件名</param>
        /// <returns></returns>
        public static string str_DecodeEncodedWordValue(string mimeString)
        {
            //	== パターン =====================================
            //	?charset ?encoding ?encoded-text?=
            var regex = new Regex(@"=\?(?<charset>.*?)\?(?<encoding>[qQbB])\?(?<value>.*?)\?=");
            // value is the unprocessed remainder; each loop pass consumes text up to and including
            // one encoded word.
            string value = mimeString;
            string decodedString = string.Empty;
            // Becomes true once one encoded word has been seen, so later whitespace-only gaps
            // between words can be dropped.
            bool afterWord = false;

            // Ends either when the remainder is empty or when no more encoded words are found.
            while (value.Length > 0)
            {
                //	パターンに相当する最初の文字列を取得する
                Match m = regex.Match(value);

                //	パターンを含まない
                if (!m.Success)
                {
                    //	残りの部分を連結して戻る
                    decodedString += value;
                    break;
                }
                else
                {
                    //	パターンより前の部分を変数に保持しておく（エンコード部分どうしの間の空白は捨てる）
                    if (!afterWord || value.Substring(0, m.Index).Trim().Length != 0) decodedString += value.Substring(0, m.Index);
                    afterWord = true;
                }

                //	文字コード名
                string charset = m.Groups["charset"].Value;

                //	エンコードの種類は
                //	bは, "b"ase64 -> "b"
                //	qは, "q"uoted-printable -> "q" か "_"(SPのエンコード)
                string encoding = m.Groups["encoding"].Value.ToUpper();

                // The raw text between the encoding letter and the closing "?=".
                string encodedWord = m.Groups["value"].Value;

                //	base64でエンコードされている場合は, デコード
                if (encoding.Equals("B"))
                {
                    // A malformed Base64 payload or an unknown charset name throws here, and the
                    // exception propagates to the caller.
                    byte[] bBuf = System.Convert.FromBase64String(encodedWord);
                    decodedString += Encoding.GetEncoding(charset).GetString(bBuf);
                }
                //	quoted-printableでエンコードされている場合は, デコード
                else if (encoding.Equals("Q"))
                {
                    // Matches "=" followed by two hex digits, case-insensitively.
                    var qRegex = new Regex("(\\=([0-9A-F][0-9A-F]))", RegexOptions.IgnoreCase);

                    //	SPのエンコードは"_"が使われている
                    string bytes = qRegex.Replace(encodedWord.Replace('_', ' '), delegate(Match m2)
                    {
                        // "=E3" yields the character with code 227, one character per encoded
                        // byte.
                        string v = m2.Groups[2].Value;									//	2文字の16進数
                        // Each resulting char stands for a single byte value 0–255, so the string
                        // can be converted back into the raw byte sequence.
                        return ((char)System.Convert.ToInt32(v, 16)).ToString();		//	1バイトを1文字に
                    });
                    //	バイト列にまとめてから文字コードに変換し, 文字列に戻す（1文字が複数バイトのため）
                    decodedString += Encoding.GetEncoding(charset).GetString(Encoding.GetEncoding(28591).GetBytes(bytes));
                }
                else
                {
                    decodedString += value;
                    break;
                }

                //	次の処理対象部分の設定
                value = value.Substring(m.Index + m.Length);

            }

            // Returns the concatenated plain and decoded parts; an empty input returns an empty
            // string.
            return decodedString;
        }

        /// <summary>
        /// value is passed as the attachment name with empty content, and the result is whatever
        /// Name the attachment then reports.
        /// </summary>
        public string DecodeQuotedPrintable(string value)
        {
            //Attachmentクラスのコードを利用
            return System.Net.Mail.Attachment.CreateAttachmentFromString("", value).Name;
        }


        /// <summary>
        /// Defaults: no deletion after reading, POP3 port 110, SMTP port 587, 3-second timeouts.
        /// </summary>
        public class_Mail2()
        {
            p_bol_Recv_Del = false;
            p_int_Recv_Buffer = 501760;
            p_int_Recv_PORT = 110;
            p_int_Send_PORT = 587;
            p_int_TimeOut_Second = 3;
        }

        /// <summary>
        /// Holds the rows built by the latest int_POP3 call, plus any appended by POP3_LocalData.
        /// </summary>
        public GalveVia.db.MR.MailDataTable dttb_Mail = new MailDataTable();

        /// <summary>
        /// Selects which fetch routine int_POP3 runs after login.
        /// </summary>
        public enum e_GetDbType
        {
            RETR,
            LIST,
            HEADER
        }

        /// <summary>
        /// Returns the number of rows collected, or -1 when any step throws.
        /// </summary>
        public int int_POP3(e_GetDbType e)
        {
            // A fresh table each call drops rows from earlier calls or from POP3_LocalData.
            dttb_Mail = new MailDataTable();

            // Clears the log so it holds only this session.
            p_str_CommandLog = null;
            p_str_CommandLog = "＿＿＿＿＿";
            p_str_CommandLog = "POP Start.";
            p_str_CommandLog = "￣￣￣￣￣";
            p_str_CommandLog = class_Developer_LorviDor.APP_Title + "> " + "RecvServer : " + p_str_Recv_Server + ", PORT : " + p_int_Recv_PORT.ToString();

            using (TcpClient tcpClient = new TcpClient())
            {
                // Both timeouts come from the millisecond getter; a Read that blocks longer
                // throws, which the catch below turns into -1.
                tcpClient.ReceiveTimeout = p_int_TimeOut_Second;
                tcpClient.SendTimeout = p_int_TimeOut_Second;
                try
                {
                    tcpClient.Connect(p_str_Recv_Server, p_int_Recv_PORT);
                    using (NetworkStream netStream = tcpClient.GetStream())
                    {
                        //初回
                        p_str_CommandLog = str_nws_Recv(netStream, false);

                        //USER ユーザーID
                        fn_nws_Send_And_Recv(netStream, "USER " + p_str_Account, false);

                        //PASS パスワード
                        fn_nws_Send_And_Recv(netStream, "PASS " + p_str_Password, false);

                        // Each routine sends its own QUIT before returning.
                        switch (e)
                        {
                            case e_GetDbType.RETR:
                                POP3_RETR(netStream);
                                break;

                            case e_GetDbType.LIST:
                                POP3_LIST(netStream);
                                break;

                            case e_GetDbType.HEADER:
                                POP3_HEADER(netStream);
                                break;

                            default:
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    class_Developer_LorviDor.Console_Write(ex, MethodBase.GetCurrentMethod());
                    p_str_CommandLog = ex.Message;
                    // The finally block still appends the end markers before this value returns.
                    return -1;
                }
                finally
                {
                    p_str_CommandLog = "＿＿＿＿";
                    p_str_CommandLog = "POP End.";
                    p_str_CommandLog = "￣￣￣￣";
                }
                // In LIST mode this counts list entries; in RETR and HEADER modes it counts parsed
                // messages.
                return dttb_Mail.Rows.Count;
            }
        }

        /// <summary>
        /// Parses message texts already held in memory, numbering them from 1 and appending to the
        /// current table without clearing it.
        /// </summary>
        public void POP3_LocalData(string[] strA_full_text)
        {
            for (int i = 0; i < strA_full_text.Length; i++) SetMailRow(i + 1, strA_full_text[i]);
        }

        private void POP3_RETR(NetworkStream nws_Temp)
        {
            // The STAT reply has the form "+OK 3 1200", so field 1 is the message count, 3 in this
            // example.
            string str_Get = fn_nws_Send_And_Recv(nws_Temp, "STAT");
            int mail_count = int.Parse(str_Get.Split(' ')[1]);
            for (int i = 1; i <= mail_count; i++)
            {
                // Messages are numbered from 1 up to the count, as POP3 numbers them.
                fn_nws_Send(nws_Temp, "RETR " + i.ToString());
                // A multi-line read continues until the "\r\n.\r\n" terminator; the Replace undoes
                // the server's dot-stuffing of lines that begin with ".".
                string full_text = str_nws_Recv(nws_Temp, true).Replace("\r\n..", "\r\n.");
                // Drops the first line, which is the "+OK" status line.
                string body_text = full_text.Substring(full_text.IndexOf("\r\n") + 2);
                // 5 is the length of the "\r\n.\r\n" terminator that ends the multi-line reply.
                body_text = class_Standard_LorviDorFunction_Aggregate.Right_Delete(body_text, 5);
                SetMailRow(i, body_text);

                // Under POP3, messages marked with DELE are removed only when the session ends
                // with QUIT.
                if (p_bol_Recv_Del)
                {
                    fn_nws_Send(nws_Temp, "DELE " + i.ToString());
                    p_str_CommandLog = str_nws_Recv(nws_Temp);
                }
            }
            fn_nws_Send_And_Recv(nws_Temp, "QUIT");
        }
        /// <summary>
        /// Builds rows that hold only index and size, taken from the LIST reply.
        /// </summary>
        private void POP3_LIST(NetworkStream nws_Temp)
        {
            fn_nws_Send_And_Recv(nws_Temp, "NOOP");
            fn_nws_Send_And_Recv(nws_Temp, "STAT");
            // LIST is read as multi-line so the whole listing up to the terminator is returned.
            string list = fn_nws_Send_And_Recv(nws_Temp, "LIST", true);
            // QUIT is sent before parsing because the listing is already held in a string.
            fn_nws_Send_And_Recv(nws_Temp, "QUIT");

            #region SetDataTable
            string[] row_text_list = class_Standard_LorviDorFunction_Aggregate.strA_GetLine(list);
            foreach (string row_text in row_text_list)
            {
                string[] column_list = row_text.Split(' ');
                // Only entries like "1 1024" become rows (index 1, size 1024); the "." terminator
                // has one field and is skipped.
                if (column_list.Length == 2)
                {
                    MailRow new_Mail_Row = dttb_Mail.NewMailRow();
                    new_Mail_Row.mail_index = class_Standard_LorviDorFunction_Aggregate.int_Parse(column_list[0]);
                    new_Mail_Row.size = class_Standard_LorviDorFunction_Aggregate.lng_Parse(column_list[1]);
                    dttb_Mail.Rows.Add(new_Mail_Row);
                }
            }
            #endregion
        }
        /// <summary>
        /// Downloads every message in full with RETR like POP3_RETR, but stores only the parsed
        /// header fields.
        /// </summary>
        private void POP3_HEADER(NetworkStream nws_Temp)
        {
            // The LIST reply is only logged here; it is not kept.
            fn_nws_Send_And_Recv(nws_Temp, "LIST", true);
            fn_nws_Send_And_Recv(nws_Temp, "NOOP");
            string str_Get = fn_nws_Send_And_Recv(nws_Temp, "STAT");
            int mail_count = int.Parse(str_Get.Split(' ')[1]);
            for (int i = 1; i <= mail_count; i++)
            {
                fn_nws_Send(nws_Temp, "RETR " + i.ToString());
                string full_text = str_nws_Recv(nws_Temp, true).Replace("\r\n..", "\r\n.");
                string body_text = full_text.Substring(full_text.IndexOf("\r\n") + 2);
                body_text = class_Standard_LorviDorFunction_Aggregate.Right_Delete(body_text, 5);
                // true tells SetMailRow to leave full_text and content unset.
                SetMailRow(i, body_text, true);

                if (p_bol_Recv_Del)
                {
                    fn_nws_Send(nws_Temp, "DELE " + i.ToString());
                    p_str_CommandLog = str_nws_Recv(nws_Temp);
                }
            }
            fn_nws_Send_And_Recv(nws_Temp, "QUIT");
        }

        /// <summary>
        /// Adds one row for a message text; the header is the part before the first blank line.
        /// </summary>
        private void SetMailRow(int mail_index, string full_text, bool Cut_FullTextAndContent = false)
        {
            MailRow new_Mail_Row = dttb_Mail.NewMailRow();
            new_Mail_Row.mail_index = mail_index;
            // Size is the value LengthB reports for the text after the status line and terminator
            // have been stripped.
            new_Mail_Row.size = class_Standard_LorviDorFunction_Aggregate.LengthB(full_text);

            // The first empty line marks where the header ends and the body begins.
            int header_INT = full_text.IndexOf("\r\n\r\n");
            if (!Cut_FullTextAndContent)
            {
                new_Mail_Row.full_text = full_text;
                // Content starts after the four characters of "\r\n\r\n"; with no blank line there
                // is no body and content is empty.
                new_Mail_Row.content = header_INT == -1 ? "" : full_text.Substring(full_text.IndexOf("\r\n\r\n") + 4);
            }
            // With no blank line the whole text is treated as header.
            string header = header_INT == -1 ? full_text : full_text.Substring(0, header_INT);
            string[] headerA = class_Standard_LorviDorFunction_Aggregate.strA_GetLine(header);

            // These flags record which header the next folded continuation line belongs to;
            // starting any of the three headers clears the other two.
            bool subject = false;
            bool from = false;
            bool to = false;
            foreach (string line in headerA)
            {
                #region Subject
                // Matching is case-sensitive and only at the start of a line, so "Reply-To: " does
                // not set the To field.
                if (line.IndexOf("Subject: ") == 0)
                {
                    subject = true;
                    from = false;
                    to = false;
                    new_Mail_Row.subject = str_DecodeEncodedWordValue(class_Standard_LorviDorFunction_Aggregate.Delete(line, "Subject: "));
                }
                else
                {
                    if (subject)
                    {
                        // A continuation counts when it starts with " =" or "\t=", or with a space
                        // and has no ": ". For " =?a?B?x?=" the leading space is cut because "=?"
                        // sits at index 1.
                        if (line.IndexOf(" =") == 0 || line.IndexOf("\t=") == 0 || (line.IndexOf(" ") == 0 && line.IndexOf(": ") == -1))
                            new_Mail_Row.subject += str_DecodeEncodedWordValue(line.Substring(line.IndexOf("=?") == 1 ? 1 : 0));
                        else
                            subject = false;
                    }
                }
                #endregion
                #region From
                if (line.IndexOf("From: ") == 0)
                {
                    subject = false;
                    from = true;
                    to = false;
                    new_Mail_Row.from = str_DecodeEncodedWordValue(class_Standard_LorviDorFunction_Aggregate.Delete(line, "From: "));
                }
                else
                {
                    if (from)
                    {
                        // Unlike Subject, a continuation line starting with a tab ends the From
                        // value.
                        if (line.IndexOf(" =") == 0 || (line.IndexOf(" ") == 0 && line.IndexOf(": ") == -1))
                            new_Mail_Row.from += str_DecodeEncodedWordValue(line.Substring(line.IndexOf("=?") == 1 ? 1 : 0));
                        else
                            from = false;
                    }
                }
                #endregion
                #region To
                if (line.IndexOf("To: ") == 0)
                {
                    subject = false;
                    from = false;
                    to = true;
                    new_Mail_Row.to = str_DecodeEncodedWordValue(class_Standard_LorviDorFunction_Aggregate.Delete(line, "To: "));
                }
                else
                {
                    if (to)
                    {
                        // Same folding rule as From: space-led lines continue the value; anything
                        // else ends it.
                        if (line.IndexOf(" =") == 0 || (line.IndexOf(" ") == 0 && line.IndexOf(": ") == -1))
                            new_Mail_Row.to += str_DecodeEncodedWordValue(line.Substring(line.IndexOf("=?") == 1 ? 1 : 0));
                        else
                            to = false;
                    }
                }
                #endregion
                #region MIME Version
                // The only header matched case-insensitively.
                if (line.ToLower().IndexOf("MIME-Version: ".ToLower()) == 0)
                {
                    // 14 is the length of "MIME-Version: ", so the rest of the line is kept as is.
                    new_Mail_Row.mime = line.Substring(14);
                }
                #endregion
                #region Date

                if (line.IndexOf("Date: ") == 0)
                {
                    // The value after "Date: " is passed to dtt_Parse as it is.
                    new_Mail_Row.date = class_Standard_LorviDorFunction_Aggregate.dtt_Parse(class_Standard_LorviDorFunction_Aggregate.Delete(line, "Date: "));
                }
                #endregion
            }   //header
            // The raw header is stored with its encoded words left undecoded.
            new_Mail_Row.header = header;
            dttb_Mail.Rows.Add(new_Mail_Row);
        }

        #region テスト関数 1/3
        /// <summary>
        /// Sends one command, reads its reply, and appends the reply to the log.
        /// </summary>
        string fn_nws_Send_And_Recv(NetworkStream nws_Target, string str_Command, bool bol_MultiLine = false)
        {
            fn_nws_Send(nws_Target, str_Command);
            string str_Get = str_nws_Recv(nws_Target, bol_MultiLine);
            p_str_CommandLog = str_Get;
            return str_Get;
        }
        void fn_nws_Send(NetworkStream nws_Target, string str_Command, Encoding _Encoding = null)
        {
            // Commands are encoded as ASCII unless another encoding is passed; CRLF is appended
            // here, so callers must not add it.
            byte[] buffer = (_Encoding ?? System.Text.Encoding.ASCII).GetBytes(str_Command + "\r\n");
            // Only the log entry hides the password; the bytes written below still carry it.
            p_str_CommandLog = class_Developer_LorviDor.APP_Title + "> " + (str_Command.StartsWith("PASS ") ? "PASS ********" : str_Command);
            nws_Target.Write(buffer, 0, buffer.Length);
        }

        /// <summary>
        /// Reads until a full reply has arrived: a single-line reply ends at CRLF, and a multi-line
        /// "+OK" reply ends at "\r\n.\r\n".
        /// </summary>
        string str_nws_Recv(NetworkStream nws_Target, bool bol_MultiLine = false)
        {
            // Reply bytes are decoded with code page 50220.
            Encoding _Encoding = System.Text.Encoding.GetEncoding(50220);
            string str_Get = "";
            byte[] buffer = new byte[p_int_Recv_Buffer];
            using (MemoryStream ms = new MemoryStream())
            {
                Console.Write("LengthB:");
                while (true)
                {
                    // Read blocks until data arrives or the stream's receive timeout expires.
                    int intRead = nws_Target.Read(buffer, 0, buffer.Length);
                    //0はサーバーが応答の途中で接続を閉じたことを示す
                    if (intRead == 0) throw new IOException("サーバーが応答の途中で接続を閉じました。");
                    ms.Write(buffer, 0, intRead);
                    // Re-decodes everything received so far, so a multibyte sequence split across
                    // reads is decoded only once it is joined.
                    str_Get = _Encoding.GetString(ms.ToArray());
                    Console.Write("{0},", class_Standard_LorviDorFunction_Aggregate.LengthB(str_Get));
                    // The completion checks run only once no more bytes are waiting.
                    if (!nws_Target.DataAvailable)
                    {
                        // Single-line reply: stop at a trailing CRLF, otherwise read again.
                        // Multi-line "+OK": keep reading until "\r\n.\r\n". Multi-line "-ERR":
                        // stop at the first trailing CRLF.
                        if ((bol_MultiLine && !str_Get.StartsWith("-ERR")) || str_Get.EndsWith("\r\n"))
                            if (bol_MultiLine && !str_Get.StartsWith("-ERR") && (!(str_Get.EndsWith("\r\n.\r\n"))))
                                continue;
                            else
                                break;
                    }
                }
                Console.WriteLine();
                ms.Close();
            }
            return str_Get;
        }
        #endregion
        #region class_Send_SMTP
        /// <summary>
        /// Runs one SMTP session over a raw socket; the caller fills in server, credentials and
        /// message, calls Main_Method, then reads p_bol_Result and the log.
        /// </summary>
        class class_Send_SMTP : class_Mail_Element, IDisposable
        {
            private string _str_CommandLog;

            public bool p_bol_Result { get; set; }
            /// <summary>
            /// Unlike the outer log, every assignment appends, including null, which adds an empty
            /// line.
            /// </summary>
            public string p_str_CommandLog { get { return _str_CommandLog; } set { _str_CommandLog += value + "\r\n"; } }
            public string p_str_From { get; set; }
            public string p_str_To { get; set; }
            public string p_str_Subject { get; set; }
            public string p_str_Body { get; set; }

            /// <summary>
            /// Chosen from the EHLO reply inside Main_Method.
            /// </summary>
            public enum_SMTP_AUTH _enum_SMTP_AUTH { get; set; }

            TcpClient p_TcpClient { get; set; }
            NetworkStream p_NetworkStream { get; set; }
            StreamReader p_StreamReader { get; set; }
            StreamWriter p_StreamWriter { get; set; }
            string p_str_ReceivedMessage { get; set; }
            int p_int_ReceivedCode { get; set; }
            Encoding _encoding { get; set; }
            /// <summary>
            /// Any failure at any step leaves p_bol_Result false. Both paths end in fn_End, which
            /// closes the connection.
            /// </summary>
            public void Main_Method()
            {
                p_str_CommandLog = "＿＿＿＿＿＿＿＿＿";
                p_str_CommandLog = "Okey. SMTP Start.";
                p_str_CommandLog = "￣￣￣￣￣￣￣￣￣";
                p_str_CommandLog = class_Developer_LorviDor.APP_Title + "> " + "SendServer : " + p_str_Send_Server + ", PORT : " + p_int_Send_PORT.ToString();
                // Code page 50220 is used for the stream reader and writer and for the Base64
                // helper.
                _encoding = System.Text.Encoding.GetEncoding(50220);
                try
                {
                    #region Connect.通信速度改善の為にEHLOを最初だけ送信
                    p_TcpClient = new System.Net.Sockets.TcpClient();
                    p_TcpClient.Connect(p_str_Send_Server, p_int_Send_PORT);
                    p_NetworkStream = p_TcpClient.GetStream();
                    p_StreamReader = new StreamReader(p_NetworkStream, _encoding);
                    p_StreamWriter = new StreamWriter(p_NetworkStream, _encoding);
                    // Reads the server greeting; a code other than 220 aborts the session.
                    fn_Recv();
                    if (p_int_ReceivedCode != 220)
                        throw new class_SMTP_Exception(p_str_ReceivedMessage);

                    // Falls back to HELO if the server rejects EHLO.
                    fn_Send_And_Recv("EHLO " + class_InformationGet.p_str_Get_LocalHostName_DNSName);
                    if (p_int_ReceivedCode != 250)
                    {
                        fn_Send_And_Recv("HELO " + class_InformationGet.p_str_Get_LocalHostName_DNSName);
                        if (p_int_ReceivedCode != 250)

                            throw new class_SMTP_Exception(p_str_ReceivedMessage);
                    }
                    #endregion
                    #region Authentication
                    // Capabilities are searched as plain text in the last reply, preferring
                    // CRAM-MD5, then LOGIN, then PLAIN.
                    if (p_str_ReceivedMessage.IndexOf("CRAM-MD5") != -1)
                        _enum_SMTP_AUTH = enum_SMTP_AUTH.CramMd5;
                    else if (p_str_ReceivedMessage.IndexOf("LOGIN") != -1)
                        _enum_SMTP_AUTH = enum_SMTP_AUTH.Login;
                    else if (p_str_ReceivedMessage.IndexOf("PLAIN") != -1)
                        _enum_SMTP_AUTH = enum_SMTP_AUTH.Plain;
                    else
                        _enum_SMTP_AUTH = enum_SMTP_AUTH.None;




                    switch (_enum_SMTP_AUTH)
                    {
                        case enum_SMTP_AUTH.CramMd5:
                            #region CRAM-MD5
                            fn_Send_And_Recv("AUTH CRAM-MD5");
                            // A 502 reply skips authentication and goes straight on to MAIL FROM.
                            if (p_int_ReceivedCode == 502)
                                break;
                            else if (p_int_ReceivedCode != 334)
                                throw new class_SMTP_Exception(p_str_ReceivedMessage);
                            // Substring(4) skips the "334 " prefix to get the Base64 challenge.
                            byte[] challenge = Convert.FromBase64String(p_str_ReceivedMessage.Substring(4));
                            // The HMAC key is the password's UTF-8 bytes.
                            HMACMD5 hmac = new HMACMD5(System.Text.Encoding.UTF8.GetBytes(p_str_SMTP_Password));
                            byte[] hash = hmac.ComputeHash(challenge);
                            hmac.Clear();
                            // Produces "account hexdigest" with 32 lowercase hex characters for
                            // the 16-byte MD5 result.
                            string response =
                                p_str_SMTP_Account + " " +
                                BitConverter.ToString(hash).Replace("-", "").ToLower();
                            fn_Send_And_Recv(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(response)));
                            if (p_int_ReceivedCode != 235)
                                throw new class_SMTP_Exception(p_str_ReceivedMessage);
                            break;
                            #endregion
                        case enum_SMTP_AUTH.Login:
                            #region LOGIN
                            fn_Send_And_Recv("AUTH LOGIN");
                            if (p_int_ReceivedCode == 502)
                                break;
                            else if (p_int_ReceivedCode != 334)
                                throw new class_SMTP_Exception(p_str_ReceivedMessage);
                            // LOGIN sends the account and then the password, each Base64-encoded
                            // on its own line.
                            fn_Send_And_Recv(str_GetBase64String(p_str_SMTP_Account));
                            if (p_int_ReceivedCode != 334)
                                throw new class_SMTP_Exception(p_str_ReceivedMessage);
                            // true masks this line in the log.
                            fn_Send_And_Recv(str_GetBase64String(p_str_SMTP_Password), true);
                            if (p_int_ReceivedCode != 235)
                                throw new class_SMTP_Exception(p_str_ReceivedMessage);
                            break;
                            #endregion
                        case enum_SMTP_AUTH.Plain:
                            #region PLAIN
                            fn_Send_And_Recv("AUTH PLAIN");
                            if (p_int_ReceivedCode == 502)
                                break;
                            else if (p_int_ReceivedCode != 334)
                                throw new class_SMTP_Exception(p_str_ReceivedMessage);
                            // PLAIN data is authorization id, login id and password joined by NUL
                            // characters, with the account used for both ids.
                            string str_AuthData = p_str_SMTP_Account + "\0" + p_str_SMTP_Account + "\0" + p_str_SMTP_Password;
                            fn_Send_And_Recv(str_GetBase64String(str_AuthData), true);
                            if (p_int_ReceivedCode != 235)
                                throw new class_SMTP_Exception(p_str_ReceivedMessage);
                            break;
                            #endregion
                        case enum_SMTP_AUTH.None:
                        default:
                            break;
                    }
                    #endregion
                    #region Send
                    // 送信元アドレス
                    fn_Send_And_Recv("MAIL FROM:<" + p_str_From + ">");
                    if (p_int_ReceivedCode != 250)
                        throw new class_SMTP_Exception(p_str_ReceivedMessage);

                    // 送信先アドレス
                    fn_Send_And_Recv("RCPT TO:<" + p_str_To + ">");
                    // Accepts 250 and 251 only.
                    if (p_int_ReceivedCode < 250 || p_int_ReceivedCode > 251)
                        throw new class_SMTP_Exception(p_str_ReceivedMessage);

                    // メールの本文
                    fn_Send_And_Recv("DATA");
                    // 354 means the server is now waiting for the message text.
                    if (p_int_ReceivedCode != 354)
                        throw new class_SMTP_Exception(p_str_ReceivedMessage);
                    StringBuilder strB_Data = new StringBuilder();
                    // メールの本文
                    strB_Data.Append("From: ").Append(p_str_From).Append("\r\n");
                    strB_Data.Append("To: ").Append(p_str_To).Append("\r\n");
                    // The subject is sent as a Base64 encoded word under the session encoding.
                    strB_Data.Append("Subject: =?" + _encoding.BodyName + "?B?").Append(str_GetBase64String(p_str_Subject)).Append("?=").Append("\r\n");
                    strB_Data.Append("MIME-Version: 1.0\r\n");
                    strB_Data.Append("MR-Mailer: " + class_Developer_LorviDor.APP_Title + "\r\n");
                    strB_Data.Append("MR-Version: " + class_Developer_LorviDor.APP_Version + "\r\n");
                    strB_Data.Append("SendAlgorithmCreator: dalritia\r\n");
                    strB_Data.Append("Content-Transfer-Encoding: 7bit\r\n");
                    strB_Data.Append("Content-Type: text/plain; charset=" + _encoding.BodyName + "\r\n");
                    strB_Data.Append("Content-Language: ja\r\n");
                    // Lines beginning with "." are doubled ("." becomes ".."), so the body cannot
                    // end the DATA section early.
                    strB_Data.Append("\r\n").Append(Regex.Replace(p_str_Body, "(?m)^\\.", ".."));
                    // fn_Send_And_Recv appends CRLF, so the data ends with "\r\n.\r\n" as SMTP
                    // requires.
                    strB_Data.Append("\r\n.");
                    // The whole message goes out as one command; the logging splits it into
                    // indented lines.
                    fn_Send_And_Recv(strB_Data.ToString());
                    if (p_int_ReceivedCode != 250)
                        throw new class_SMTP_Exception(p_str_ReceivedMessage);

                    fn_Send_And_Recv("QUIT");
                    // The only place the result becomes true before fn_End.
                    p_bol_Result = true;
                    #endregion
                }
                catch (Exception ex)
                {
                    // Logs the last server reply with the exception to help locate the step that
                    // failed.
                    class_Developer_LorviDor.Console_Write("class_Send_SMTP.Send " + "\r\n"
                        + " LastMessage : " + p_str_ReceivedMessage, ex);
                    fn_End(false);
                    return;
                }
                fn_End(true);
            }
            /* class_Send_SMTP */
            void fn_Send_And_Recv(string str_Command, bool bol_Secret = false)
            {
                // After Dispose, p_TcpClient is null, so any later command throws here.
                if (p_TcpClient == null)
                    throw new class_SMTP_Exception("サーバーに接続していません。");

                // Multi-line text such as the DATA body is logged line by line, with later lines
                // indented under the prompt.
                if (str_Command.IndexOf("\r\n") != -1)
                {
                    // The indent is as wide as LengthB reports for the prompt prefix.
                    int int_Length = class_Standard_LorviDorFunction_Aggregate.LengthB(class_Developer_LorviDor.APP_Title + "> ");
                    string str_Indent = "";
                    for (int i = 0; i < int_Length; i++)
                        str_Indent += " ";

                    using (var sr = new System.IO.StringReader(str_Command))
                    {
                        int int_Count = 0;
                        while (sr.Peek() > -1)
                        {
                            if (int_Count == 0)
                                p_str_CommandLog = class_Developer_LorviDor.APP_Title + "> " + sr.ReadLine();
                            else
                                p_str_CommandLog = str_Indent + sr.ReadLine();
                            int_Count++;
                        }
                    }
                }
                else
                    p_str_CommandLog = class_Developer_LorviDor.APP_Title + "> " + (bol_Secret ? "********" : str_Command);
                p_StreamWriter.Write(str_Command + "\r\n");
                // Without Flush the command could stay in the writer's buffer while fn_Recv waits
                // for a reply.
                p_StreamWriter.Flush();
                fn_Recv();
            }
            /* class_Send_SMTP */
            void fn_Recv()
            {
                // Collects one SMTP reply, which may span several lines, and sets the received
                // message and code.
                StringBuilder sb = new StringBuilder();
                String line;

                // A line like "250-SIZE" means more lines follow; "250 OK" is the final line.
                do
                {
                    line = p_StreamReader.ReadLine();

                    // A null line means the server closed the stream.
                    if (line == null)
                    {
                        break;
                    }
                    sb.Append(line).Append("\r\n");
                    p_str_CommandLog = line;
                } while (Regex.IsMatch(line, @"^\d+-"));
                // Adds a blank line to the log after each reply.
                p_str_CommandLog = "";
                p_str_ReceivedMessage = sb.ToString();
                // The first three characters are the status code; an empty reply throws here,
                // which Main_Method catches as a failure.
                p_int_ReceivedCode = Int32.Parse(p_str_ReceivedMessage.Substring(0, 3));
            }
            /// <summary>
            /// Uses _encoding, so it is only valid after Main_Method has set it.
            /// </summary>
            string str_GetBase64String(string str)
            {
                return Convert.ToBase64String(_encoding.GetBytes(str));
            }
            /* class_Send_SMTP */
            void fn_End(bool bol_Result = false)
            {
                // Records the result, closes the connection, then appends the end markers to the
                // log.
                p_bol_Result = bol_Result;
                Dispose();
                p_str_CommandLog = "＿＿＿＿＿＿＿＿";
                p_str_CommandLog = "Okey. SMTP End.";
                p_str_CommandLog = "￣￣￣￣￣￣￣￣";
            }
            #region IDisposable Support
            /// <summary>
            /// Closes reader, writer, stream and socket in that order and may be called more than
            /// once.
            /// </summary>
            public void Dispose()
            {
                if (p_StreamReader != null)
                    p_StreamReader.Close();
                if (p_StreamWriter != null)
                    p_StreamWriter.Close();
                if (p_NetworkStream != null)
                    p_NetworkStream.Close();
                if (p_TcpClient != null)
                    p_TcpClient.Close();
                p_TcpClient = null;
            }
            #endregion

            #region 列挙型
            /// <summary>
            /// Thrown whenever a reply code does not match the expected one; the message is the
            /// server's reply text.
            /// </summary>
            public class class_SMTP_Exception : Exception
            {
                public class_SMTP_Exception(String message) : base(message) { }
            }
            /// <summary>
            /// The authentication method chosen from the server's capability text.
            /// </summary>
            public enum enum_SMTP_AUTH
            {
                None,
                Plain,
                Login,
                CramMd5
            }
            #endregion
        }
        #endregion
        #region リリース
        /// <summary>
        /// Set after the first Dispose so later calls skip the release.
        /// </summary>
        private bool disposedValue = false;        // 重複する呼び出しを検出するには

        /// <summary>
        /// Only an explicit Dispose call releases the mail table; the finalizer path passes false
        /// and leaves it alone.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    dttb_Mail.Dispose();
                }
            }
            disposedValue = true;
        }

        /// <summary>
        /// Runs Dispose(false), which releases nothing.
        /// </summary>
        ~class_Mail2()
        {
            Dispose(false);
        }
        #endregion
        /// <summary>
        /// Sends a message through SmtpClient with credentials and optional attachments; returns
        /// true on success, and on any exception logs it and returns false.
        /// </summary>
        static bool bol_SmtpSend(string serv, int port, string user, string pass, string str_From, string str_To
            , string subj, string body, string fils = null)
        {
            try
            {
                using (MailMessage msg = new MailMessage())
                {
                    Encoding _Encoding = System.Text.Encoding.GetEncoding(50220);
                    msg.Subject = subj;
                    msg.SubjectEncoding = _Encoding;
                    msg.Body = body;
                    msg.BodyEncoding = _Encoding;
                    msg.From = new MailAddress(str_From);
                    msg.Sender = new MailAddress(str_From);

                    // Several recipients are separated by commas; empty entries are skipped.
                    string[] strMail = str_To.Split(',');
                    for (int intC = 0; intC <= strMail.Length - 1; intC++)
                    {
                        if (strMail[intC] != "")
                        {
                            msg.To.Add(new MailAddress(strMail[intC]));
                        }
                    }

                    //TAB区切り
                    if (fils != null)
                    {
                        // Attachment paths are separated by tabs; paths that do not exist are
                        // skipped.
                        string[] strFile = fils.Split('\t');
                        for (int intC = 0; intC <= strFile.Length - 1; intC++)
                        {
                            if (strFile[intC] != "")
                            {
                                if (File.Exists(strFile[intC]))
                                {
                                    Attachment at = new Attachment(strFile[intC]);             //ネームエンコーディングを変更
                                    at.NameEncoding = _Encoding;
                                    msg.Attachments.Add(at);
                                }
                            }
                        }
                    }

                    //SmtpClientオブジェクトを作成
                    using (SmtpClient sc = new SmtpClient())
                    {
                        sc.Host = serv;
                        sc.Port = port;

                        // Timeout is 5000 milliseconds.
                        sc.Timeout = 5000;

                        sc.Credentials = new NetworkCredential(user, pass);//userIDとパスワード
                        sc.Send(msg); //送信
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write("SmtpSend", ex);
            }
            return false;
        }

        /// <summary>
        /// Copies this object's server and account settings into a class_Send_SMTP, runs it, and
        /// returns its result.
        /// </summary>
        public bool bol_Send_SMTP_AUTH(string str_To, string str_Subject, string str_Body, int int_Send_PORT = 587)
        {
            class_Send_SMTP _SMTP = new class_Send_SMTP();
            _SMTP.p_str_Send_Server = p_str_Send_Server;
            // The port comes from the parameter, not from p_int_Send_PORT.
            _SMTP.p_int_Send_PORT = int_Send_PORT;
            _SMTP.p_str_From = p_str_Address;
            _SMTP.p_str_Account = p_str_Account;
            _SMTP.p_str_Password = p_str_Password;
            _SMTP.p_str_SMTP_Account = p_str_SMTP_Account;
            _SMTP.p_str_SMTP_Password = p_str_SMTP_Password;
            _SMTP.p_str_To = str_To;
            _SMTP.p_str_Subject = str_Subject;
            _SMTP.p_str_Body = str_Body;
            _SMTP.Main_Method();
            // Writing the field directly replaces this object's log with the SMTP session log
            // instead of appending to it.
            _str_CommandLog = _SMTP.p_str_CommandLog;
            return _SMTP.p_bol_Result;
        }

        /// <summary>
        /// Sends through SmtpClient without credentials; returns false and logs on any exception.
        /// </summary>
        public bool bol_Send_SMTP(string str_To, string str_Subject, string str_Body, int int_Send_PORT = 25)
        {
            try
            {
                // POP-before-SMTP uses the receive server and port with the POP account.
                if (p_bol_SMTP_Authentication) fn_PopBeforeSmtp(p_str_Recv_Server, p_int_Recv_PORT, p_str_Account, p_str_Password);
                using (MailMessage msg = new MailMessage(p_str_Address, str_To))
                {
                    using (SmtpClient smtpClient = new SmtpClient())
                    {
                        smtpClient.Port = int_Send_PORT;
                        smtpClient.DeliveryMethod = SmtpDeliveryMethod.Network; 
                        // No credentials are sent to the SMTP server itself.
                        smtpClient.UseDefaultCredentials = false; 
                        smtpClient.Host = p_str_Send_Server;
                        msg.Subject = str_Subject;
                        msg.Body = str_Body;
                        smtpClient.Send(msg); //送信(o)
                    }
                }
                return true;
            }
            catch (Exception Err)
            {
                class_Developer_LorviDor.Console_Write("bol_Send_SMTP", Err);
                return false;
            }
        }
        /// <summary>
        /// Logs in to a POP3 server and issues STAT then QUIT; any failure is logged and swallowed,
        /// so callers continue either way.
        /// </summary>
        private static void fn_PopBeforeSmtp(string str_Send_Server, int int_Send_PORT, string str_user, string str_pass)
        {
            try
            {
                using (TcpClient tcpClient = new TcpClient())
                {
                    //	   pop3サーバーのホスト名とポートを渡して、サーバーに接続を行います
                    tcpClient.Connect(str_Send_Server, int_Send_PORT);
                    using (NetworkStream nws_Target = tcpClient.GetStream())
                    {
                        // An empty command sends nothing and only waits for the server greeting.
                        string str_Get = str_Send_And_Recv(nws_Target, "");
                        // Each reply must start with "+OK", otherwise an exception with a
                        // step-specific message is thrown.
                        if (str_Get.IndexOf("+OK") != 0)
                        {
                            throw new Exception("POPサーバー接続エラー");
                        }
                        // This helper does not add CRLF, so each command carries its own.
                        str_Get = str_Send_And_Recv(nws_Target, "USER " + str_user + "\r\n");
                        if (str_Get.IndexOf("+OK") != 0)
                        {
                            throw new Exception("ユーザIDエラー");
                        }
                        str_Get = str_Send_And_Recv(nws_Target, "PASS " + str_pass + "\r\n");
                        if (str_Get.IndexOf("+OK") != 0)
                        {
                            throw new Exception("パスワードエラー");
                        }
                        str_Get = str_Send_And_Recv(nws_Target, "STAT\r\n");
                        if (str_Get.IndexOf("+OK") != 0)
                        {
                            throw new Exception("STATエラー");
                        }
                        str_Get = str_Send_And_Recv(nws_Target, "QUIT\r\n");
                    }
                }
            }
            catch (Exception e)
            {
                class_Developer_LorviDor.Console_Write("fn_PopBeforeSmtp", e);
            }
        }
        /// <summary>
        /// POP3サーバに送信して受信するだけのメソッド。
        /// </summary>
        /// <param name="nws_Target"></param>
        /// <param name="str_Command"></param>
        /// <returns></returns>
        static string str_Send_And_Recv(NetworkStream nws_Target, string str_Command)
        {
            // Nothing is written when the command is empty.
            if (str_Command != "")
            {
                //送信
                byte[] byteData = System.Text.Encoding.ASCII.GetBytes(str_Command);
                nws_Target.Write(byteData, 0, byteData.Length);
            }
            //ここから受信待ち
            int ib_Count = 1;
            // Polls every 10 ms for up to 299 rounds, about three seconds, and stops as soon as
            // data is waiting.
            while (ib_Count < 300) //3秒待つ
            {
                ib_Count = ib_Count + 1;
                if (nws_Target.DataAvailable == true)
                {
                    break;
                }
                Thread.Sleep(10); //0.01秒待つ
            }
            //データを受信
            string str_Get = "";
            byte[] readBytes = new byte[1024];

            // Reads only while bytes are already waiting; it does not block for more.
            while (nws_Target.DataAvailable == true)
            {
                int readCount = nws_Target.Read(readBytes, 0, readBytes.Length);
                if (readCount > 0)
                {
                    Array.Resize(ref readBytes, readCount);
                    str_Get = str_Get + System.Text.Encoding.ASCII.GetString(readBytes);
                }
            }
            // Returns an empty string when nothing arrived within the wait, which makes the "+OK"
            // checks in fn_PopBeforeSmtp fail.
            return str_Get;
        }
        /// <summary>
        /// Releases the mail table through Dispose(true).
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
    }
}

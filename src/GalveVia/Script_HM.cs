/*
 * Wraps two outside services: class_Oracle runs SQL through the Oracle.DataAccess.Client provider
 * factory and returns the results as a DataTable, and class_Mail speaks POP3 and SMTP. Receiving
 * opens a TcpClient and drives the POP3 session by hand. It splits each RETR reply into header
 * fields and body, collects them in p_MailList and can mark each message with DELE. Sending goes
 * one of three ways: bol_Send_SMTP_AUTH drives the nested class_Send_SMTP, which speaks SMTP line
 * by line and picks CRAM-MD5, LOGIN or PLAIN from the EHLO reply; bol_Send_SMTP uses SmtpClient,
 * optionally after a POP login; and the private bol_SmtpSend also handles several recipients and
 * attachments. Settings live in class_Mail_Element, failures mostly come back as false or null,
 * and the command log records each POP3 or SMTP exchange, with each receive call starting it
 * afresh.
 */
using System;
using System.Text;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Management;
using System.Security.Principal;
using System.Linq;
using System.Windows.Forms;
using System.Security;
using System.Security.Cryptography;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.IO.Compression;
using System.DirectoryServices.ActiveDirectory;
using System.Collections.Generic;
using System.Net.Mail;
using System.Runtime.CompilerServices;
using System.ServiceProcess;
using System.Diagnostics.Tracing;
using System.Windows.Forms.VisualStyles;
using System.Runtime.ExceptionServices;
using Microsoft.VisualBasic;
using Microsoft.CSharp;

namespace GalveVia
{
    /// <summary>
    /// Keeps the connection settings given to the constructor and opens a fresh connection inside
    /// every dttb_Get call, so nothing stays open between calls.
    /// </summary>
    public class class_Oracle
    {
        //////////////////////////////////////////////////////////////////////////////////
        #region 構造体
        
        public struct s_Connection
        {
            public string str_DataSource { get; set; }
            public string str_UserID     { get; set; }
            public string str_Password   { get; set; }
        }
        #endregion
        /// <summary>
        /// A public field, not a property, so the constructor can set members of the struct in
        /// place; through a property the getter would return a copy and those assignments would not
        /// compile.
        /// </summary>
        public s_Connection cls_s_Connection;
        #region コンストラクタ

        /// <summary>
        /// Only stores the three values; nothing is checked or opened here, so a wrong data source
        /// or password shows up later as a null result from dttb_Get.
        /// </summary>
        public class_Oracle(string str_DataSource, string str_UserID, string str_Password)
        {
            cls_s_Connection.str_DataSource = str_DataSource;
            cls_s_Connection.str_UserID     = str_UserID;
            cls_s_Connection.str_Password   = str_Password;
        }
        #endregion
        #region データテーブル値取得 dttb_Get
        /// <summary>
        ///  データテーブル値取得
        /// </summary>
        /// <param name="strL_query">返値無しの場合はクエリをリストに入れ順番に実行。
        ///                        返値有りの場合は第一要素にクエリを入れ、そのSELECT結果を取得。基本的にクエリは１つ
        /// </param>
        /// <param name="bol_SelectQuery">返値有りの場合はtrue、返値無しの場合はfalse</param>
        /// <returns>データテーブル値。失敗時は null</returns>
        public DataTable dttb_Get(List<string> strL_query, bool bol_SelectQuery)
        {
            // Created before the try so that a successful non-select run returns this empty,
            // column-less table; only the catch replaces it with null. A caller can tell failure
            // (null) from success, but learns nothing about affected rows.
            DataTable dttb_Gets = new DataTable();
            try
            {
                //DLL読込
                DbProviderFactory fact = DbProviderFactories.GetFactory("Oracle.DataAccess.Client");

                // DBへの接続文字列を生成
                DbConnectionStringBuilder connStrBuilder = fact.CreateConnectionStringBuilder();
                // Values go through the provider's builder, which quotes them as the
                // connection-string syntax needs, instead of being concatenated by hand.
                connStrBuilder["Data Source"] = cls_s_Connection.str_DataSource;
                connStrBuilder["User ID"]     = cls_s_Connection.str_UserID;
                connStrBuilder["Password"]    = cls_s_Connection.str_Password;

                // The using blocks close the command and connection on every path, including when
                // an exception is turned into a null result.
                using (DbConnection connection = fact.CreateConnection())
                {
                    // コネクションのプロパティ設定
                    connection.ConnectionString = connStrBuilder.ConnectionString;

                    // DBへ接続
                    connection.Open();
                    using (DbCommand command = fact.CreateCommand())
                    {
                        // コマンドのコネクションとタイプを設定
                        command.Connection  = connection;
                        command.CommandType = CommandType.Text;

                        // In select mode only the first element is run and the rest are ignored.
                        // An empty list throws on [0] and gives null.
                        if (bol_SelectQuery)
                        {
                            // DBデータ取得
                            command.CommandText = strL_query[0];

                            using (DbDataReader reader = command.ExecuteReader())
                            {
                                // With no rows, no columns are created either, so the caller gets
                                // a table with zero columns. A duplicate column name throws on
                                // Columns.Add and ends the call with null.
                                if (reader.HasRows)
                                {
                                    //テーブル生成時 列情報作成
                                    foreach (DataRow row in reader.GetSchemaTable().Rows)
                                        dttb_Gets.Columns.Add(row["ColumnName"].ToString(), (Type)row["DataType"]);

                                    //値取得追加
                                    while (reader.Read())
                                    {
                                        // Values are copied by ordinal, which lines up because the
                                        // columns were added in schema-table order; DBNull values
                                        // are stored as they are.
                                        DataRow newRow = dttb_Gets.NewRow();
                                        for (int int_I = 0; int_I < reader.FieldCount; int_I++)
                                            newRow[int_I] = reader[int_I];
                                        dttb_Gets.Rows.Add(newRow);
                                    }
                                }
                            }
                        }
                        else
                        {
                            //データ作成
                            foreach (string str_query in strL_query)
                            {
                                // Queries run one after another on the same open connection, with
                                // no transaction opened here; if one throws, the later ones are
                                // skipped and the call returns null, whatever the earlier ones
                                // already did.
                                command.CommandText = str_query;
                                command.ExecuteNonQuery();
                            }
                        }
                    }
                }
            }
            catch (Exception) { dttb_Gets = null; }
            // null comes back for any exception, including the provider not being registered; a
            // query with no rows gives an empty DataTable.
            return dttb_Gets;
        }
        /// <summary>
        /// 単体データ取得専用
        /// </summary>
        /// <typeparam name="T">string</typeparam>
        /// <param name="t_query">DB文</param>
        /// <returns></returns>
        public DataTable dttb_Get<T>(T t_query)
        {
            // ToString runs before dttb_Get's try block, so a null argument throws
            // NullReferenceException to the caller instead of giving null. Any T whose ToString
            // yields the SQL works, such as a StringBuilder.
            List<string> strL_query = new List<string> { t_query.ToString() };
            return dttb_Get(strL_query, true);
        }
        #endregion
        //////////////////////////////////////////////////////////////////////////////////
    }
    //------------------------
    public class class_Mail_Element
    {
        //////////////////////////////////////////////////////////////////////////////////
        #region 要素宣言

        /// <summary>
        /// SMTPのAccountとPasswordがPOPと同じであることを示すFlag
        /// </summary>
        private bool bol_SMTP_Same;
        /// <summary>
        /// 受信サーバー
        /// </summary>
        public string p_str_Recv_Server { get; set; }
        /// <summary>
        /// 受信PORT
        /// </summary>
        public int p_int_Recv_PORT{ get; set; }

        /// <summary>
        /// 送信サーバー
        /// </summary>
        public string p_str_Send_Server { get; set; }
        /// <summary>
        /// 送信PORT
        /// </summary>
        public int p_int_Send_PORT{ get; set; }

        /// <summary>
        /// アカウント
        /// </summary>
        public string p_str_Account{ get; set; }
        /// <summary>
        /// パスワード
        /// </summary>
        public string p_str_Password{ get; set; }

        /// <summary>
        /// アドレス
        /// </summary>
        public string p_str_Address{ get; set; }
        /// <summary>
        /// SMTPアカウント
        /// </summary>
        public string p_str_SMTP_Account{ get; set; }
        /// <summary>
        /// SMTPパスワード
        /// </summary>
        public string p_str_SMTP_Password{ get; set; }
        /// <summary>
        /// POP before SMTPを使用するかどうか
        /// </summary>
        public bool p_bol_SMTP_Authentication{ get; set; }
        /// <summary>
        /// SMTPのAccountとPasswordがPOPと同じかどうか
        /// </summary>
        public bool p_bol_SMTP_Same
        {
            get { return bol_SMTP_Same; }
            // Setting true copies the POP account and password as they are at that moment; later
            // changes to p_str_Account or p_str_Password are not followed, so set those first.
            // Setting false leaves the SMTP values unchanged.
            set
            {
                bol_SMTP_Same = value;
                if (value)
                {
                    p_str_SMTP_Account  = p_str_Account;
                    p_str_SMTP_Password = p_str_Password;
                }
            }
        }
        #endregion
        //////////////////////////////////////////////////////////////////////////////////
    }
    /// <summary>
    /// メール操作クラス
    /// </summary>
    public class class_Mail : class_Mail_Element
    {
        //////////////////////////////////////////////////////////////////////////////////
        #region 要素宣言
        #region 構造体
        /// <summary>
        /// メール読み取り構造体
        /// </summary>
        public struct struct_Recv_POP3
        {
            #region 要素
            /// <summary>
            /// 添付ファイル名
            /// </summary>
            public List<string> list_str_Attach_FileName;
            /// <summary>
            /// 添付ファイル
            /// </summary>
            public List<byte[]> list_byteA_Attach_File;
            /// <summary>
            /// 全文
            /// </summary>
            public string str_FullText;
            /// <summary>
            /// ヘッダー
            /// </summary>
            public string str_Header;
            /// <summary>
            /// 送信者
            /// </summary>
            public string str_From;
            /// <summary>
            /// 宛先
            /// </summary>
            public string str_To;
            /// <summary>
            /// 送信日
            /// </summary>
            public DateTime dtt_Date;
            /// <summary>
            /// タイトル
            /// </summary>
            public string str_Subject;
            /// <summary>
            /// MIMEバージョン
            /// </summary>
            public string str_MIME;
            /// <summary>
            /// 本文
            /// </summary>
            public string str_Content;
            /// <summary>
            /// サイズ
            /// </summary>
            public long lng_Size;
            #endregion
        }
        #endregion
        #region コンストラクタ

        /// <summary>
        /// Every argument may be left null. Ports default to 110 for receiving and 587 for sending
        /// and the timeout to 3 seconds; the sending methods take their port as a parameter and do
        /// not read p_int_Send_PORT.
        /// </summary>
        public class_Mail(string str_Recv_Server = null, string str_Send_Server = null, string str_Account = null, string str_Password = null, string str_Address = null)
        {
            this.p_str_Recv_Server = str_Recv_Server;
            this.p_str_Send_Server = str_Send_Server;
            this.p_str_Account     = str_Account;
            this.p_str_Password    = str_Password;
            this.p_str_Address     = str_Address;
            this.p_bol_Recv_AfterDel = false;

            this.p_int_Recv_PORT = 110;
            this.p_int_Send_PORT = 587;

            this.p_int_TimeOut_Second = 3;
        }
        #endregion

        /// <summary>
        /// 受信したメッセージ一覧
        /// </summary>
        public List<struct_Recv_POP3> p_MailList{ get; set; }
        /// <summary>
        /// 受信したメッセージ件数
        /// </summary>
        private int _int_MailCount;
        /// <summary>
        /// bol_Recv_POP3 resets this to 0 and then sets it from the STAT reply, so after a receive
        /// that fails partway it can be larger than p_MailList.Count.
        /// </summary>
        public int p_int_MailCount { get { return _int_MailCount; } }
        /// <summary>
        /// タイムアウト時間
        /// </summary>
        private int _int_TimeOut_Second;
        /// <summary>
        /// Stored in seconds but read back in milliseconds, as TcpClient's timeouts expect:
        /// assigning 3 makes the getter return 3000. Reading the value and assigning it back
        /// multiplies it by 1000.
        /// </summary>
        public int p_int_TimeOut_Second
        {
            set { _int_TimeOut_Second = value; }
            get { return _int_TimeOut_Second * 1000; }
        }

        /// <summary>
        /// When true, DELE is sent after each retrieved message; under POP3 the server removes
        /// marked messages only once the session ends with QUIT, so a receive that throws before
        /// QUIT leaves them on the server.
        /// </summary>
        public bool p_bol_Recv_AfterDel { get; set; }

        /// <summary>
        /// 通信ログ
        /// 代入した値は改行繋ぎで追記される
        /// </summary>
        private string _str_CommandLog;
        public string p_str_CommandLog
        {
            // Every assignment appends the value plus CRLF; assigning null clears the log.
            set { this._str_CommandLog = value == null ? null : _str_CommandLog + value + "\r\n"; }
            get { return _str_CommandLog; }
        }
        #endregion
        //////////////////////////////////////////////////////////////////////////////////

        //=========================================================================================
        #region ○歯車 Mail操作
        //-----------------------------------------------------------------------------------------
        public bool bol_Recv_POP3()
        {
            // Clears the log of an earlier call.
            p_str_CommandLog = null;
            //初期化
            _int_MailCount = 0;

            #region Log
            p_str_CommandLog = "＿＿＿＿＿＿＿＿";
            p_str_CommandLog = "Okey. POP Start.";
            p_str_CommandLog = "￣￣￣￣￣￣￣￣";
            p_str_CommandLog = class_Developer_LorviDor.APP_Title + "> " +
                               "RecvServer : " + this.p_str_Recv_Server +
                               ", PORT : " + this.p_int_Recv_PORT;
            #endregion

            // A new list on each call, so messages from an earlier receive are gone even if this
            // one fails before fetching anything.
            p_MailList = new List<struct_Recv_POP3>();

            //クライアントソケットを作成
            using (TcpClient tClient = new TcpClient())
            {
                // Both timeouts are in milliseconds; a Read that waits longer throws an
                // IOException, which the catch below turns into false.
                tClient.ReceiveTimeout = this.p_int_TimeOut_Second;
                tClient.SendTimeout    = this.p_int_TimeOut_Second;
                try
                {
                    // Connection errors, timeouts, replies that do not parse and decoding errors
                    // all end in the catch below; p_MailList keeps the messages parsed before the
                    // failure.
                    tClient.Connect(this.p_str_Recv_Server, this.p_int_Recv_PORT);//サーバーに接続
                    using (NetworkStream nStream = tClient.GetStream())
                    {
                        #region Log
                        // The greeting is read and logged but not checked for +OK.
                        p_str_CommandLog = str_nws_Recv(nStream);
                        #endregion

                        #region 最初の通信
                        //ユーザ名を送る
                        fn_nws_Send_And_Recv(nStream, "USER " + this.p_str_Account);
                        //パスワードを送る
                        fn_nws_Send_And_Recv(nStream, "PASS " + this.p_str_Password);
                        //メール一覧を取得
                        fn_nws_Send_And_Recv(nStream, "LIST", true);
                        #endregion

                        #region 状態の確認
                        //NOOPを送って正常に通信できるか確認
                        fn_nws_Send_And_Recv(nStream, "NOOP");
                        //STATを送ってメッセージサイズを取得
                        fn_nws_Send(nStream, "STAT");
                        //応答文の最初がメッセージの数を表す
                        string str_Recv_Result = str_nws_Recv(nStream);
                        #region Log
                        // STAT answers "+OK count size", so the second space-separated token is
                        // the count: "+OK 3 4520" gives 3. Replies to USER and PASS are only
                        // logged, so a rejected login surfaces here when the "-ERR" reply's second
                        // word is not a number and int.Parse throws.
                        p_str_CommandLog = str_Recv_Result;
                        #endregion

                        //メッセージの数を取得
                        _int_MailCount = int.Parse(str_Recv_Result.Split(' ')[1]);
                        #endregion

                        // POP3 numbers messages from 1, so the loop runs from 1 to the STAT count;
                        // a count of zero skips it.
                        for (int int_I = 1; int_I <= p_int_MailCount; int_I++)
                        {
                            //メッセージを取り出す
                            fn_nws_Send(nStream, "RETR " + int_I);
                            // Read in multi-line mode, so str_nws_Recv keeps reading until the
                            // reply ends with the lone-dot terminator line.
                            str_Recv_Result = str_nws_Recv(nStream, true);

                            // default leaves every string and list null and the date
                            // DateTime.MinValue; the fields set below overwrite most of that, and
                            // the attachment lists are not filled.
                            struct_Recv_POP3 struct_ReadMail = default(struct_Recv_POP3);
                            // Lines the server dot-stuffed ("..x") get their first dot back.
                            str_Recv_Result = str_Recv_Result.Replace("\r\n..", "\r\n.");
                            // The status line is skipped by starting after the reply's first CRLF,
                            // and the tail is trimmed through Right_Delete; str_FullText is what
                            // the body search below works on.
                            struct_ReadMail.str_FullText          = class_Standard_LorviDorFunction_Aggregate.Right_Delete(
                                                                                class_Standard_LorviDorFunction_Aggregate.Mid(
                                                                                    str_Recv_Result,
                                                                                    str_Recv_Result.IndexOf("\r\n") + 3), 5);
                            // The body follows the first empty line.
                            int int_Body = struct_ReadMail.str_FullText.IndexOf("\r\n\r\n");
                            // Without a blank line the whole text counts as header and the body is
                            // empty. Example: "Subject: a\r\n\r\nhi" has the blank line at index
                            // 10, so the body starts at 14 and is "hi".
                            struct_ReadMail.str_Content           = int_Body == -1 ? "" : struct_ReadMail.str_FullText.Substring(int_Body + 4);
                            struct_ReadMail.str_Header            = class_Standard_LorviDorFunction_Aggregate.str_Pinch(str_Recv_Result, "\r\n", "\r\n\r\n");
                            // The size is whatever LengthB gives for the decoded reply text, not
                            // the size the server reported in LIST.
                            struct_ReadMail.lng_Size              = class_Standard_LorviDorFunction_Aggregate.LengthB(str_Recv_Result);
                            // Fields are looked up at the start of a header line only (so "To: "
                            // inside "Delivered-To: " does not match), with folded lines unfolded.
                            string str_Head = "\r\n" + Regex.Replace(struct_ReadMail.str_Header, "\r\n(?=[ \t])", "") + "\r\n";
                            // From and To are kept as raw header text; only Subject goes through
                            // str_DecodeEncodedWordValue, so an encoded display name in From or To
                            // stays encoded.
                            struct_ReadMail.str_From              = class_Standard_LorviDorFunction_Aggregate.str_Pinch(str_Head, "\r\nFrom: "       , "\r\n");
                            struct_ReadMail.str_To                = class_Standard_LorviDorFunction_Aggregate.str_Pinch(str_Head, "\r\nTo: "         , "\r\n");
                            // A malformed encoded word or unknown charset in the subject throws
                            // here and ends the whole receive with false.
                            struct_ReadMail.str_Subject           = str_DecodeEncodedWordValue(class_Standard_LorviDorFunction_Aggregate.str_Pinch(str_Head, "\r\nSubject: ", "\r\n"));
                            struct_ReadMail.str_MIME              = class_Standard_LorviDorFunction_Aggregate.str_Pinch(str_Head, "\r\nMIME-Version: ", "\r\n");
                            struct_ReadMail.dtt_Date              = class_Standard_LorviDorFunction_Aggregate.dtt_Parse(class_Standard_LorviDorFunction_Aggregate.str_Pinch(str_Head, "\r\nDate: "        , "\r\n"));

                            // struct_Recv_POP3 is a value type, so the list holds this copy;
                            // changing an item read back from p_MailList changes only that copy
                            // unless it is stored again.
                            p_MailList.Add(struct_ReadMail);

                            if (p_bol_Recv_AfterDel)
                            {
                                //メッセージを削除
                                fn_nws_Send(nStream, "DELE " + int_I);
                                // The DELE reply is logged but not checked, so a refused delete
                                // does not stop the loop.
                                p_str_CommandLog = str_nws_Recv(nStream);
                            }
                        }
                        // Adds a blank log line after the loop, only when at least one message was
                        // fetched.
                        if (p_int_MailCount != 0) p_str_CommandLog = "";

                        //切断
                        fn_nws_Send_And_Recv(nStream, "QUIT");

                        #region Log
                        p_str_CommandLog = "＿＿＿＿＿＿＿";
                        p_str_CommandLog = "Okey. POP End.";
                        p_str_CommandLog = "￣￣￣￣￣￣￣";
                        #endregion
                    }
                }
                catch (Exception Exc)
                {
                    // Returns false with p_MailList and p_int_MailCount left as far as the receive
                    // got; the using blocks still close the stream and the client.
                    class_Developer_LorviDor.Console_Write("bol_Recv_POP3", Exc);
                    return false;
                }
                #region 処理終了

                return true;

                #endregion
            }
        }
        //-----------------------------------------------------------------------------------------
        #region NetworkStream操作
        //Recv
        private void fn_nws_Send_And_Recv(NetworkStream nws_Target, string str_Command, bool bol_MultiLine = false)
        {
            // Sends one command and logs its reply without checking it; STAT and RETR need the
            // reply text, so they call fn_nws_Send and str_nws_Recv separately.
            fn_nws_Send(nws_Target, str_Command);
            p_str_CommandLog = str_nws_Recv(nws_Target, bol_MultiLine);
        }
        //Send
        private void fn_nws_Send(NetworkStream nws_Target, string str_Command, Encoding _Encoding = null)
        {
            // ASCII is the default, so a non-ASCII character in an account name or password is
            // sent as "?".
            if (_Encoding == null) _Encoding = Encoding.ASCII;//デフォルトはASCII

            //byte a(バイト配列) はNULL許容しないので
            byte[] byte_wk = _Encoding.GetBytes(str_Command + "\r\n");

            #region Log
            // A PASS command is logged with asterisks so the password does not reach
            // p_str_CommandLog; the bytes sent are not changed.
            p_str_CommandLog = class_Developer_LorviDor.APP_Title + "> " +
                               (str_Command.StartsWith("PASS ") ? "PASS ********" : str_Command);
            #endregion

            //byte a　を送る
            nws_Target.Write(byte_wk, 0, byte_wk.Length);
        }
        /// <summary>
        /// POPサーバーから応答を取得する
        /// </summary>
        /// <param name="nws_Target"></param>
        /// <param name="bol_MultiLine"></param>
        /// <returns></returns>
        private string str_nws_Recv(NetworkStream nws_Target, bool bol_MultiLine = false)
        {
            // Replies are decoded with code page 50220, the same code page the SMTP side uses for
            // outgoing text.
            Encoding Enc = Encoding.GetEncoding(50220);
            string recv_Result = "";
            // One Read takes at most this many bytes; a longer reply just takes several passes of
            // the loop.
            byte[] byteA = new byte[502040];

            // All bytes of one reply collect here, so each decode starts from the first byte of
            // the reply.
            using (MemoryStream mStream = new MemoryStream())
            {
                bool bol_loop = true;
                do
                {
                    //受信成功時の処理
                    int int_Read = nws_Target.Read(byteA, 0, byteA.Length);
                    // 0 means the server closed the connection before the reply was complete.
                    if (int_Read == 0) throw new IOException("サーバーが応答の途中で接続を閉じました。");
                    mStream.Write(byteA, 0, int_Read);

                    recv_Result = Enc.GetString(mStream.ToArray());
                    // Replies are decoded whole on every pass, so a multi-byte sequence split
                    // across two reads is decoded once all its bytes have arrived. Reading stops
                    // only when nothing more is pending. A single-line reply must also end with
                    // CRLF, and a multi-line reply must end with the "\r\n.\r\n" terminator; an
                    // "-ERR" reply to a multi-line command is a single line.
                    if (nws_Target.DataAvailable == false &&
                        ((bol_MultiLine && !recv_Result.StartsWith("-ERR")) ||
                         recv_Result.EndsWith("\r\n")))
                         bol_loop = (bol_MultiLine && !recv_Result.StartsWith("-ERR") && !recv_Result.EndsWith("\r\n.\r\n"));
                    else             bol_loop = true;
                } while (bol_loop);
            }
            // Example: a LIST reply "+OK\r\n1 120\r\n.\r\n" with nothing pending ends the loop;
            // the same text without the ".\r\n" line keeps it waiting on Read until more data
            // comes or the receive timeout throws an IOException.
            return recv_Result;
        }
        #endregion
        //-----------------------------------------------------------------------------------------
        #region SMTP
        /// <summary>
        /// メールを送信します。認証したい場合はこちらを使用してください。
        /// </summary>
        /// <param name="str_To">宛先アドレス</param>
        /// <param name="str_Subject">メールのタイトル</param>
        /// <param name="str_Body">メールの本文</param>
        /// <param name="int_Send_PORT">送信PORT</param>
        /// <returns>送信が成功したかどうか</returns>
        public bool bol_Send_SMTP_AUTH(string str_To, string str_Subject, string str_Body, int int_Send_PORT = 587)
        {
            //SMTPクラスのインスタンス作成
            class_Send_SMTP _SMTP  = new class_Send_SMTP();
            // Copies this object's settings into a new class_Send_SMTP on each call. It
            // authenticates with p_str_SMTP_Account and p_str_SMTP_Password, so set those directly
            // or through p_bol_SMTP_Same; the port comes from the parameter.
            _SMTP.p_str_Send_Server   = p_str_Send_Server;
            _SMTP.p_int_Send_PORT     = int_Send_PORT;
            _SMTP.p_str_From          = p_str_Address;
            _SMTP.p_str_Account       = p_str_Account;
            _SMTP.p_str_Password      = p_str_Password;
            _SMTP.p_str_SMTP_Account  = p_str_SMTP_Account;
            _SMTP.p_str_SMTP_Password = p_str_SMTP_Password;
            
            // One recipient only: class_Send_SMTP sends a single RCPT TO with this text.
            _SMTP.p_str_To      = str_To;
            _SMTP.p_str_Subject = str_Subject;
            _SMTP.p_str_Body    = str_Body;

            //メール送信
            _SMTP.Main_Method();

            // The field is assigned directly, so the log is replaced by the SMTP session's log
            // instead of appended to, as the property setter would do.
            this._str_CommandLog = _SMTP.p_str_CommandLog;

            // p_bol_Result is true only when Main_Method got through QUIT; every failure, a failed
            // connection included, comes back as false.
            return _SMTP.p_bol_Result;
        }

        public bool bol_Send_SMTP(string str_To, string str_Subject, string str_Body, int int_Send_PORT = 25)
        {
            // fn_PopBeforeSmtp catches and logs its own errors, so a failed POP login does not
            // stop this send; only the SMTP server's answer decides the result.
            try
            {
                // POP before SMTP: 送信の前に受信サーバーへログインする
                if (p_bol_SMTP_Authentication) fn_PopBeforeSmtp(p_str_Recv_Server, p_int_Recv_PORT, p_str_Account, p_str_Password);
                // A null, empty or malformed sender or recipient address throws here, and the
                // method returns false.
                using (MailMessage Msg = new MailMessage(p_str_Address, str_To))
                {
                    using (SmtpClient sc = new SmtpClient())
                    {
                        sc.Port = int_Send_PORT;
                        sc.DeliveryMethod = SmtpDeliveryMethod.Network;
                        // No credentials are set after this, so the mail goes out unauthenticated,
                        // with only the optional POP login before it.
                        sc.UseDefaultCredentials = false;

                        sc.Host = p_str_Send_Server;
                        Msg.Subject = str_Subject;
                        Msg.Body = str_Body;

                        //メールの送信
                        sc.Send(Msg);
                    }
                }
                return true;
            }
            catch (Exception Exc)
            {
                class_Developer_LorviDor.Console_Write("bol_Send_SMTP", Exc);
                return false;
            }
        }
        /// <summary>
        /// メールを送信する
        /// </summary>
        /// <param name="serv">SMTPサーバー名</param>
        /// <param name="port">ポート番号</param>
        /// <param name="user">SMTPユーザー名</param>
        /// <param name="pass">SMTPパスワード</param>
        /// <param name="str_From">送信者アドレス</param>
        /// <param name="str_To">受信者アドレス</param>
        /// <param name="subj">件名</param>
        /// <param name="body">本文</param>
        /// <param name="fils">添付ファイルのパス 複数ある場合はタブを入れる C:\test.txt\tC:\test2.txt</param>
        /// <returns>成功/失敗</returns>
        private static bool bol_SmtpSend(string serv, int port, string user, string pass, string str_From, string str_To, string subj, string body, string fils = null)
        {
            try
            {
                // Builds one message whose subject, body and attachment names use code page 50220
                // and sends it with the given user and password; From and Sender are both
                // str_From.
                using (MailMessage Msg = new MailMessage())
                {
                    //エンコード
                    Encoding enc = Encoding.GetEncoding(50220);
                    //件名
                    Msg.Subject = subj;
                    Msg.SubjectEncoding = enc;
                    //本文
                    Msg.Body = body;
                    Msg.BodyEncoding = enc;
                    //送信者
                    Msg.From = new MailAddress(str_From);
                    //メールとは異なる送信者
                    Msg.Sender = new MailAddress(str_From);

                    //受信者
                    string[] to_ary = str_To.Split(',');
                    // str_To may hold several addresses separated by commas; empty entries, such
                    // as those from "a@x,,b@x" or a trailing comma, are skipped.
                    for (int i = 0; i <= to_ary.Length - 1; i++)
                    {
                        if (to_ary[i] != "") Msg.To.Add(new MailAddress(to_ary[i]));
                    }
                    //添付ファイル
                    if (fils != null)
                    {
                        // Paths are tab-separated; empty entries and paths that do not exist are
                        // skipped without error, so a mistyped path just sends the mail without
                        // that file.
                        string[] file_ary = fils.Split('\t');
                        for (int i = 0; i <= file_ary.Length - 1; i++)
                        {
                            if (file_ary[i] != "") if (File.Exists(file_ary[i]))
                                {
                                    // NameEncoding gives the file name the same code page as the
                                    // subject and body.
                                    Attachment at = new Attachment(file_ary[i]);
                                    at.NameEncoding = enc;
                                    Msg.Attachments.Add(at);
                                }
                        }
                    }
                    using (SmtpClient sc = new SmtpClient())
                    {
                        //SMTPサーバーの設定
                        sc.Host = serv;
                        sc.Port = port;
                        // SmtpClient's timeout is in milliseconds, so Send gives up after 5
                        // seconds and throws, which gives false.
                        sc.Timeout = 5000;
                        sc.Credentials = new NetworkCredential(user, pass);
                        //メールの送信
                        sc.Send(Msg);
                        // Returning inside the using blocks still disposes the client and the
                        // message.
                        return true;
                    }
                }
            }
            catch (Exception Exc)
            {
                class_Developer_LorviDor.Console_Write("SmtpSend", Exc);
            }
            // Reached only after an exception has been logged.
            return false;
        }
        #endregion
        /// <summary>
        /// POP認証して送信サーバを使用可能にすることにより
        /// POPの後にSMTPを送信できるようにする。
        /// </summary>
        /// <param name="str_Send_Server">POPサーバー名</param>
        /// <param name="int_Send_PORT">ポート番号</param>
        /// <param name="str_user">POPユーザー名</param>
        /// <param name="str_pass">POPパスワード</param>
        private static void fn_PopBeforeSmtp(string str_Send_Server, int int_Send_PORT, string str_user, string str_pass)
        {
            // Errors are logged and never rethrown, so the caller cannot tell whether the login
            // worked; bol_Send_SMTP passes the POP receive server and port here.
            try
            {
                using (TcpClient tClient = new TcpClient())
                {
                    tClient.Connect(str_Send_Server, int_Send_PORT);//サーバーに接続
                    using (NetworkStream tStream = tClient.GetStream())
                    {
                        // An empty command sends nothing and only reads the greeting.
                        string res = str_Send_And_Recv(tStream, "");
                        // Each reply must begin with "+OK" (IndexOf 0); a "-ERR" reply, or an
                        // empty one because nothing arrived in time, throws and ends the login.
                        if (res.IndexOf("+OK") != 0) throw new Exception("POPサーバー接続エラー");
                        //USER送信
                        res = str_Send_And_Recv(tStream, "USER " + str_user + "\r\n");
                        if (res.IndexOf("+OK") != 0) throw new Exception("ユーザIDエラー");
                        //PASS送信
                        res = str_Send_And_Recv(tStream, "PASS " + str_pass + "\r\n");
                        if (res.IndexOf("+OK") != 0) throw new Exception("パスワードエラー");
                        //STAT送信
                        res = str_Send_And_Recv(tStream, "STAT\r\n");
                        if (res.IndexOf("+OK") != 0) throw new Exception("STATエラー");

                        //QUIT送信
                        res = str_Send_And_Recv(tStream, "QUIT\r\n");
                    }
                }
            }
            catch (Exception Exc)
            {
                class_Developer_LorviDor.Console_Write("fn_PopBeforeSmtp", Exc);
            }
        }
        /// <summary>
        /// NetworkStreamを使った送受を行う
        /// </summary>
        /// <param name="nws_Target">接続に使うNetworkStream</param>
        /// <param name="str_Command">サーバに送信する文字列( it is empty 受け取るだけ)</param>
        /// <returns>サーバから送られてきた文字列</returns>
        private static string str_Send_And_Recv(NetworkStream nws_Target, string str_Command)
        {
            // Nothing is appended to the command, so callers include the CRLF themselves, as the
            // USER, PASS, STAT and QUIT strings do.
            if (str_Command != "")
            {
                //文字列をbyte型配列に変換
                byte[] bytes = Encoding.ASCII.GetBytes(str_Command);
                //データをサーバに送信
                nws_Target.Write(bytes, 0, bytes.Length);
            }

            //データがくるまで待つ
            for (int i = 1; i < 300; i++)
            {
                // Polls up to 299 times with 10 ms sleeps, about 3 seconds, for the first bytes;
                // if none arrive, the method returns an empty string instead of throwing.
                if (nws_Target.DataAvailable)
                {
                    break;
                }
                else
                {
                    Thread.Sleep(10);
                }
            }
            //受信したデータを蓄積する変数
            string returnstr = "";

            //受信用バッファ
            byte[] rcvBytes = new byte[1024];

            //受信データがある限りループ
            while (nws_Target.DataAvailable)
            {
                //受信開始
                int readCount = nws_Target.Read(rcvBytes, 0, rcvBytes.Length);

                //受信したデータがあったら変換
                if (readCount > 0)
                {
                    // The buffer is cut to the bytes actually read so GetString decodes only
                    // those; the shorter array is then used for later reads.
                    Array.Resize<byte>(ref rcvBytes, readCount);
                    // Reading stops as soon as DataAvailable is false, so the result is whatever
                    // had arrived by then.
                    returnstr = returnstr + Encoding.ASCII.GetString(rcvBytes);
                }
            }

            //返答
            return returnstr;
        }
        //-----------------------------------------------------------------------------------------
        // クラスメンバ
        class class_Send_SMTP : class_Mail_Element, IDisposable
        {
            /// <summary>
            /// Runs one SMTP session per Main_Method call over a TcpClient with a text reader and
            /// writer, logging each command and reply line; bol_Send_SMTP_AUTH copies this log out
            /// afterwards. Unlike class_Mail's log, assigning null here only adds an empty line.
            /// </summary>
            string _str_CommandLog;
            #region プロパティ
            /// <summary>
            /// False until fn_End sets it; only the success path calls fn_End(true).
            /// </summary>
            public bool p_bol_Result { get; set; }
            /// <summary>
            /// 通信ログ
            /// 代入した値は改行繋ぎで追記される
            /// </summary>
            public string p_str_CommandLog
            {
                set { this._str_CommandLog = _str_CommandLog + value + "\r\n"; }
                get { return _str_CommandLog; }
            }
            /// <summary>
            /// 送信者
            /// </summary>
            public string p_str_From { get; set; }
            /// <summary>
            /// 宛先
            /// </summary>
            public string p_str_To { get; set; }
            /// <summary>
            /// 件名
            /// </summary>
            public string p_str_Subject { get; set; }
            /// <summary>
            /// 本文
            /// </summary>
            public string p_str_Body { get; set; }

            /// <summary>
            /// 認証方式
            /// </summary>
            public enum_SMTP_AUTH _enum_SMTP_AUTH { get; set; }
            /// <summary>
            /// The order of these values does not decide anything; Main_Method picks one by
            /// searching the EHLO reply.
            /// </summary>
            public enum enum_SMTP_AUTH
            {
                None    = 0x00,
                Plain   = 0x01,
                Login   = 0x02,
                CramMd5 = 0x03
            }
            #endregion




            //////////////////////////////////////////////////////////////////////////////////
            #region 要素宣言
            /// <summary>
            /// TCP
            /// </summary>
            TcpClient tcpClient { get; set; }
            /// <summary>
            /// ネットワークストリーム
            /// </summary>
            NetworkStream networkStream { get; set; }
            /// <summary>
            /// Both wrap networkStream with the encoding set in Main_Method, so commands, headers
            /// and body text all go out in that code page.
            /// </summary>
            StreamReader streamReader { get; set; }
            StreamWriter streamWriter { get; set; }
            /// <summary>
            /// サーバーからの応答メッセージ
            /// </summary>
            string lastServerResonse { get; set; }
            /// <summary>
            /// サーバーからの応答メッセージ(Int)
            /// </summary>
            int lastServerResonseCode { get; set; }
            /// <summary>
            /// 使用する文字コード
            /// </summary>
            private Encoding encoding { get; set; }
            #endregion
            //////////////////////////////////////////////////////////////////////////////////

            //=========================================================================================
            #region ○歯車 Main
            public void Main_Method()
            {
                // Each step checks the reply code and throws class_SMTP_Exception on anything
                // unexpected; the catch logs the last reply and calls fn_End with false, so the
                // connection is closed on both the failure and success paths.
                p_str_CommandLog = "＿＿＿＿＿＿＿＿＿";
                p_str_CommandLog = "Okey. SMTP Start.";
                p_str_CommandLog = "￣￣￣￣￣￣￣￣￣";
                p_str_CommandLog = class_Developer_LorviDor.APP_Title + "> " +
                                   "SendServer : " + this.p_str_Send_Server + 
                                   ", PORT : "    + this.p_int_Send_PORT;

                // Set before connecting because the reader, the writer and str_GetBase64String all
                // use it.
                this.encoding = System.Text.Encoding.GetEncoding(50220);

                try
                {
                    tcpClient = new TcpClient();
                    // No timeouts are set on this TcpClient, so ReadLine in fn_Recv waits for as
                    // long as the server keeps the connection open without answering.
                    tcpClient.Connect(p_str_Send_Server, p_int_Send_PORT);

                    networkStream = tcpClient.GetStream();
                    streamReader  = new StreamReader(networkStream, encoding);
                    streamWriter  = new StreamWriter(networkStream, encoding);

                    // サーバーからの歓迎の言葉を受信
                    fn_Recv();
                    // 220 is the SMTP service-ready greeting; any other code stops before EHLO.
                    if (lastServerResonseCode != 220) throw new class_SMTP_Exception(this.lastServerResonse);

                    // HELOコマンド送信。ESMTPを使用する場合はEHLOコマンド
                    fn_Send_And_Recv("EHLO " + class_InformationGet.p_str_Get_LocalHostName_DNSName);
                    // EHLO must answer 250, otherwise HELO is tried; after that fallback
                    // lastServerResonse holds the HELO reply, and the authentication search below
                    // reads that instead.
                    if (lastServerResonseCode != 250)
                    {
                        //失敗した場合はHELO(古いサーバー用)
                        fn_Send_And_Recv("HELO " + class_InformationGet.p_str_Get_LocalHostName_DNSName);
                        if (lastServerResonseCode != 250) throw new class_SMTP_Exception(this.lastServerResonse);
                    }

                    //認証方法の確認
                    if (lastServerResonse.IndexOf("CRAM-MD5") != -1) _enum_SMTP_AUTH = enum_SMTP_AUTH.CramMd5;
                    else if (lastServerResonse.IndexOf("LOGIN") != -1) _enum_SMTP_AUTH = enum_SMTP_AUTH.Login;
                    else if (lastServerResonse.IndexOf("PLAIN") != -1) _enum_SMTP_AUTH = enum_SMTP_AUTH.Plain;
                    else _enum_SMTP_AUTH = enum_SMTP_AUTH.None;
                    
                    // The search is a plain substring test over the whole reply in the order
                    // CRAM-MD5, LOGIN, PLAIN, so a server listing "AUTH LOGIN PLAIN CRAM-MD5" gets
                    // CRAM-MD5. With None, mail is sent without AUTH.
                    if (_enum_SMTP_AUTH != enum_SMTP_AUTH.None)
                    {
                        switch (_enum_SMTP_AUTH)
                        {
                            //CRAM-MD5
                            case enum_SMTP_AUTH.CramMd5:
                                fn_Send_And_Recv("AUTH CRAM-MD5");
                                // 502 means the command is not implemented; the switch is left and
                                // the session carries on unauthenticated.
                                if  (lastServerResonseCode == 502) break;
                                if (lastServerResonseCode != 334) throw new class_SMTP_Exception(this.lastServerResonse);

                                // The reply is "334 " followed by the base64 challenge, so
                                // Substring(4) skips the code and the space; FromBase64String
                                // ignores the trailing CRLF as whitespace.
                                byte[] challenge = Convert.FromBase64String(lastServerResonse.Substring(4));

                                // The HMAC key is the UTF-8 bytes of the SMTP password, while
                                // LOGIN and PLAIN encode their values with the session's code
                                // page.
                                var hmac = new HMACMD5(System.Text.Encoding.UTF8.GetBytes(p_str_SMTP_Password));
                                var hash = hmac.ComputeHash(challenge);

                                hmac.Clear();

                                // The digest is written as lowercase hex without separators: bytes
                                // AB 01 become "AB-01" from BitConverter and then "ab01". The
                                // answer sent is the base64 of "account digest".
                                string str_data = p_str_SMTP_Account + " " + BitConverter.ToString(hash).Replace("-", "").ToLower();
                                fn_Send_And_Recv(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(str_data)));

                                // 235 means authentication succeeded; any other code ends the
                                // session.
                                if (lastServerResonseCode != 235) throw new class_SMTP_Exception(this.lastServerResonse);
                                break;

                            //LOGIN
                            case enum_SMTP_AUTH.Login:
                                fn_Send_And_Recv("AUTH LOGIN");
                                if (lastServerResonseCode == 502) break;
                                if (lastServerResonseCode != 334) throw new class_SMTP_Exception(this.lastServerResonse);

                                // The account and then the password are each sent as base64 after
                                // a 334 prompt; the password passes bol_Secret, so the log shows
                                // asterisks.
                                fn_Send_And_Recv(str_GetBase64String(this.p_str_SMTP_Account));
                                if (lastServerResonseCode != 334) throw new class_SMTP_Exception(this.lastServerResonse);

                                fn_Send_And_Recv(str_GetBase64String(this.p_str_SMTP_Password), true);
                                if (lastServerResonseCode != 235) throw new class_SMTP_Exception(this.lastServerResonse);

                                break;

                            //PLAIN
                            case enum_SMTP_AUTH.Plain:
                                fn_Send_And_Recv("AUTH PLAIN");
                                if (lastServerResonseCode == 502) break;
                                if (lastServerResonseCode != 334) throw new class_SMTP_Exception(this.lastServerResonse);

                                // PLAIN data is authorization identity, NUL, authentication
                                // identity, NUL, password, with the account filling both
                                // identities; account "u" and password "p" give "u\0u\0p" before
                                // base64.
                                string str_AuthData = this.p_str_SMTP_Account +
                                                    "\0" + this.p_str_SMTP_Account +
                                                    "\0" + this.p_str_SMTP_Password;
                                fn_Send_And_Recv(str_GetBase64String(str_AuthData), true);
                                if (lastServerResonseCode != 235) throw new class_SMTP_Exception(this.lastServerResonse);

                                break;
                        }
                    }
                    
                    // 送信元アドレスをセット
                    fn_Send_And_Recv("MAIL FROM:<" + this.p_str_From + ">");
                    if (lastServerResonseCode != 250) throw new class_SMTP_Exception(this.lastServerResonse);

                    // 宛先アドレスをセット
                    fn_Send_And_Recv("RCPT TO:<" + this.p_str_To + ">");
                    // 250 and 251 are both accepted; 251 is the standard reply when the server
                    // will forward the mail.
                    if (lastServerResonseCode < 250 || 251 < lastServerResonseCode)
                        throw new class_SMTP_Exception(this.lastServerResonse);

                    // メール本体
                    fn_Send_And_Recv("DATA");
                    // 354 is the go-ahead for message content; the headers and body below are sent
                    // as one command.
                    if (lastServerResonseCode != 354) throw new class_SMTP_Exception(this.lastServerResonse);

                    StringBuilder sb = new StringBuilder();
                    sb.Append("From: ").Append(this.p_str_From).Append("\r\n");
                    sb.Append("To: ").Append(this.p_str_To).Append("\r\n");
                    // The subject goes out as an encoded word, =?charset?B?base64?=, named by the
                    // encoding's BodyName, so a non-ASCII subject fits a header line;
                    // str_DecodeEncodedWordValue reads this form back.
                    sb.Append("Subject: =?" + this.encoding.BodyName + "?B?").Append(
                        str_GetBase64String(this.p_str_Subject)).Append("?=").Append("\r\n");
                    sb.Append("MIME-Version: 1.0\r\n");
                    sb.Append("MR-Mailer: " + class_Developer_LorviDor.APP_Title + "\r\n");
                    sb.Append("MR-Version: " + class_Developer_LorviDor.APP_Version + "\r\n");
                    sb.Append("SendAlgorithmCreator: dalritia\r\n");
                    sb.Append("Content-Transfer-Encoding: 7bit\r\n");
                    sb.Append("Content-Type: text/plain; charset=" + this.encoding.BodyName + "\r\n");
                    sb.Append("Content-Language: ja\r\n");
                    //行頭の"."は".."に置き換える
                    sb.Append("\r\n").Append(Regex.Replace(this.p_str_Body, "(?m)^\\.", ".."));

                    // 終端
                    sb.Append("\r\n.");

                    // DATAの送信と、サーバーからの応答受け付け
                    fn_Send_And_Recv(sb.ToString());
                    // The text ends with "\r\n." and fn_Send_And_Recv adds "\r\n", so the server
                    // sees the end-of-data line; the dot-stuffing above keeps a body line that
                    // starts with "." from ending the data early. This 250 answers the whole
                    // message.
                    if (lastServerResonseCode != 250) throw new class_SMTP_Exception(this.lastServerResonse);

                    //QUIT
                    fn_Send_And_Recv("QUIT");

                    this.p_bol_Result = true;
                }
                catch (Exception Exc)
                {
                    // The last reply is logged with the exception so the server's refusal text is
                    // visible; it is empty if the failure came before any reply.
                    class_Developer_LorviDor.Console_Write("class_Send_SMTP.Send \r\n LastMessage : " + lastServerResonse, Exc);
                    fn_End();
                    return;
                }

                // Reached only on success; fn_End(true) records the result and closes the
                // connection.
                fn_End(true);
            }
            #endregion






            ///////////////////////////////
            //-----------------------------------------------------------------------------------------
            #region 送受
            /// <summary>
            /// コマンドをログに書いて送信し、応答を受信する
            /// </summary>
            /// <param name="str_Command">送信</param>
            /// <param name="bol_Secret">ログに内容を書かないかどうか</param>
            private  void fn_Send_And_Recv(string str_Command, bool bol_Secret = false)
            {
                // Dispose sets tcpClient to null, so any send after fn_End throws
                // class_SMTP_Exception instead of writing to a closed stream.
                if (this.tcpClient == null) throw new class_SMTP_Exception("サーバーに接続していません。");

                #region MultiCommand

                // Secret commands are logged as asterisks only, and the command text itself still
                // goes out unchanged below.
                if (bol_Secret) p_str_CommandLog = class_Developer_LorviDor.APP_Title + "> ********";
                else if (str_Command.IndexOf("\r\n") != -1)
                {
                    //次の行頭までの長さ計算
                    int int_Length = class_Standard_LorviDorFunction_Aggregate.LengthB(class_Developer_LorviDor.APP_Title + "> ");
                    // Commands with line breaks, such as the DATA block, are logged one line per
                    // entry, with later lines indented by as many spaces as LengthB gives for the
                    // prompt.
                    string str_Indent = "";
                    for (int int_I = 0; int_I < int_Length; int_I++) str_Indent += " ";

                    #region LOGOUT
                    using (StringReader sReader = new StringReader(str_Command))
                    {
                        int int_Count = 0;
                        while (sReader.Peek() > -1)
                        {
                            if (int_Count == 0) p_str_CommandLog = class_Developer_LorviDor.APP_Title + "> " + sReader.ReadLine();
                            else                p_str_CommandLog = str_Indent + sReader.ReadLine();
                            int_Count++;
                        }
                    }
                    #endregion
                }
                else p_str_CommandLog = class_Developer_LorviDor.APP_Title + "> " + str_Command;

                #endregion


                #region Send

                // データの送信
                streamWriter.Write(str_Command + "\r\n");
                // Flush pushes the buffered text onto the network; without it the server would not
                // see the command and fn_Recv would wait.
                streamWriter.Flush();

                #endregion


                //応答受け付け
                fn_Recv();
            }
            /// <summary>
            /// サーバーから応答メッセージを受信する
            /// </summary>
            private void fn_Recv()
            {
                // Reads one complete reply: a line starting with digits and "-" continues it, and
                // the first other line ends it. Example: "250-host", "250-AUTH LOGIN", "250 OK"
                // are read as one reply with code 250.
                StringBuilder messages = new StringBuilder();
                while (true)
                {
                    //  サーバーからの応答メッセージを受信
                    string str_line = streamReader.ReadLine();
                    // ReadLine returns null once the server closes the connection, and the loop
                    // stops with what it has.
                    if (null == str_line)//応答が無い場合
                    {
                        break;
                    }

                    messages.Append(str_line).Append("\r\n");
                    p_str_CommandLog = str_line;

                    //複数行のレスポンスが返ってくる場合はその行が"NNN-"で始まる。続きのメッセージが返ってくるのをここで待つ。
                    if (System.Text.RegularExpressions.Regex.IsMatch(str_line, "^\\d+-"))
                    {
                        continue;
                    }

                    //最終応答
                    break;
                }

                // A blank log line separates replies.
                p_str_CommandLog = "";
                this.lastServerResonse   = messages.ToString();
                // The code is the first three characters of the first line; if the connection
                // closed before any line arrived, the text is empty and Substring throws, which
                // Main_Method's catch handles.
                this.lastServerResonseCode = int.Parse(this.lastServerResonse.Substring(0, 3));
            }
            /// <summary>
            /// Used for the subject and for the LOGIN and PLAIN values; it needs encoding, which is
            /// set only once Main_Method has started.
            /// </summary>
            private string str_GetBase64String(string str)
            {
                return Convert.ToBase64String(this.encoding.GetBytes(str));
            }
            #endregion
            //////////////////////////////////////////////////////////////////////////////////
            #region SMTP強制終了
            private void fn_End(bool bol_Result = false)
            {
                // Records the result, closes everything and then adds the closing banner; the log
                // can still be written because it is only a string field.
                this.p_bol_Result = bol_Result;
                Dispose();
                p_str_CommandLog = "＿＿＿＿＿＿＿＿";
                p_str_CommandLog = "Okey. SMTP End.";
                p_str_CommandLog = "￣￣￣￣￣￣￣￣";
            }
            /// <summary>
            /// 使用しているすべてのリソースを破棄する
            /// </summary>
            public void Dispose()
            {
                // Each member is closed only if it was created, so Dispose works after a failure
                // at any step of Main_Method; clearing tcpClient marks the session as ended for
                // fn_Send_And_Recv.
                if (streamReader != null) streamReader.Close();
                if (streamWriter != null) streamWriter.Close();
                if (networkStream != null) networkStream.Close();
                if (tcpClient != null) tcpClient.Close();
                this.tcpClient = null;
            }
            #endregion
            //////////////////////////////////////////////////////////////////////////////////

            public class class_SMTP_Exception : System.Exception
            {
                /// <summary>
                /// Carries the server's reply text as its message, so the log shows why the session
                /// stopped.
                /// </summary>
                public class_SMTP_Exception(string message) : base(message) { }
            }
        }

        //-----------------------------------------------------------------------------------------
        /// <summary>
        /// MIMEエンコードされた文字列をデコードします。
        /// </summary>
        /// <param name="mimeString">エンコードされた文字列</param>
        /// <returns>デコード後の文字列</returns>
        public static string str_DecodeEncodedWordValue(string mimeString)
        {
            // Walks the text left to right, decoding each encoded word and copying the text around
            // it, with blanks between two adjacent encoded words dropped. Example: "Re:
            // =?UTF-8?Q?a?= =?UTF-8?Q?b?=" keeps "Re: ", adds "a", drops the space, adds "b" and
            // returns "Re: ab". A null argument, unknown charset or bad base64 throws to the
            // caller.
            Regex regex_EncodedWord = new Regex("=\\?(?<charset>.*?)\\?(?<encoding>[qQbB])\\?(?<value>.*?)\\?=");
            string str_Rest   = mimeString;
            string str_Result = string.Empty;
            // False until the first word has been decoded, so blank text before the first word is
            // kept.
            bool bol_AfterWord = false;
            while (str_Rest.Length > 0)
            {
                Match match_Word = regex_EncodedWord.Match(str_Rest);
                if (match_Word.Success)
                {
                    //エンコード部分より前はそのまま（エンコード部分どうしの間の空白は捨てる）
                    string str_Before = str_Rest.Substring(0, match_Word.Index);
                    // Text before a word is dropped only when it follows another word and is
                    // blank.
                    if (!bol_AfterWord || str_Before.Trim().Length != 0) str_Result += str_Before;
                    bol_AfterWord = true;
                    string str_Charset  = match_Word.Groups["charset"].Value;
                    // Upper-cased so "b" and "q" work like "B" and "Q".
                    string str_Encoding = match_Word.Groups["encoding"].Value.ToUpper();
                    string str_Value    = match_Word.Groups["value"].Value;
                    if (str_Encoding.Equals("B"))
                    {
                        //Base64
                        byte[] byteA_Value = Convert.FromBase64String(str_Value);
                        str_Result += Encoding.GetEncoding(str_Charset).GetString(byteA_Value);
                    }
                    else if (str_Encoding.Equals("Q"))
                    {
                        //Quoted-Printable
                        // In Q encoding an underscore stands for a space. Each =XX is one byte;
                        // the bytes of the word are decoded together, since one character may
                        // take several of them.
                        Regex regex_Hex = new Regex("(\\=([0-9A-F][0-9A-F]))", RegexOptions.IgnoreCase);
                        // Underscores become spaces before the =XX codes are replaced, so an
                        // underscore written as an =XX code stays an underscore.
                        string str_Bytes = regex_Hex.Replace(str_Value.Replace('_', ' '), new MatchEvaluator((Match match_Hex) =>
                            ((char)Convert.ToInt32(match_Hex.Groups[2].Value, 16)).ToString()));
                        // Each character now stands for one byte; they are turned back into bytes
                        // with code page 28591, and those bytes are decoded in the word's own
                        // charset.
                        str_Result += Encoding.GetEncoding(str_Charset).GetString(Encoding.GetEncoding(28591).GetBytes(str_Bytes));
                    }
                    else
                    {
                        str_Result += str_Rest;
                        break;
                    }
                    // Decoding resumes right after the encoded word. Text between words is copied
                    // on the next pass unless it is only blanks.
                    str_Rest = str_Rest.Substring(match_Word.Index + match_Word.Length);
                }
                else
                {
                    // No encoded word is left, so the rest is copied as it is, blanks included.
                    str_Result += str_Rest;
                    break;
                }
            }
            return str_Result;
        }
        #endregion
        //=========================================================================================
    }
}

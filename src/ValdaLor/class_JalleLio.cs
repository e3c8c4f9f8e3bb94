/*
 * Loads the company's own records (自社M, with their staff, mail settings and certificates) and
 * other companies (他社M) from the local database into lists. It also reconciles a CensNo value
 * stored in the EuUcw ini file with the values a cloud m_user table holds for a company code. The
 * constructor runs its checks in order and loads 自社M before 他社M, and p_bol_Stanby becomes true
 * only when every step succeeds. enum_SetCensNo relies on that load, because it queries the cloud
 * with the first loaded own company's code. The cloud lookups are static and build a fresh
 * class_SQL per call from the cloud connection string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using GalveVia;

namespace ValdaLor
{
    /// <summary>
    /// The two lists are filled once, by the constructor; nothing in this class clears or reloads
    /// them, so a fresh load needs a new instance.
    /// </summary>
    public class class_JalleLio
    {
        /// <summary>
        /// 待機中か？
        /// </summary>
        public bool p_bol_Stanby { get; set; }

        /// <summary>
        /// ライツナビ１様の選択された会社CD　リビルド毎に設定される制約があるので要注意
        /// </summary>
        public string p_CensNo { get; set; }

        // LOCALSERVERのDB
        private class_SQL cls_SQL_Local = new class_SQL(class_Share.p_str_Local_JalleLio_ConnectionString, 30);
        // CLOUDのDB
        private class_JalleLio_Cloud_SQL cls_SQL_Cloud = new class_JalleLio_Cloud_SQL(class_Share.p_str_Cloud_JalleLio_ConnectionString);

        /// <summary>
        /// 自社Mのデータテーブル
        /// </summary>
        public DataTable dttb_jishaM;

        /// <summary>
        /// 自社担当者Mのデータテーブル
        /// </summary>
        public DataTable dttb_jishaTantoM;

        /// <summary>
        /// 他社M
        /// </summary>
        public DataTable dttb_tashaM;

        /// <summary>
        /// このJalleLioが認識している自社M
        /// </summary>
        public List<class_jishaM> cls_list_jishaM;

        /// <summary>
        /// このJalleLioが認識している他社M
        /// </summary>
        public List<class_tashaM> cls_list_tashaM;

        /// <summary>
        /// 自社M入ってるか
        /// </summary>
        public bool p_bol_jishaM_Count
        {
            get
            {
                // The list is created in the constructor before any check can return, so after
                // construction this reads false instead of throwing, even when loading failed.
                return cls_list_jishaM.Count > 0;
            }
        }

        /// <summary>
        /// Logです
        /// </summary>
        public class_t_notification_log cls_nlog;

        /// <summary>
        /// enum_SetCensNoの戻りタイプです
        /// </summary>
        public enum enum_SettingResult
        {
            /// <summary>
            /// ライツナビ１様をはじめて起動したのですぐにOKです
            /// </summary>
            OK_FromTheBeginning,

            /// <summary>
            /// ライツナビ１様の設定済の会社CDが自社Mに入ってたのでOKです
            /// </summary>
            OK_SettingAgain,

            /// <summary>
            /// ライツナビ１様の設定済みCDがなかったのでクラウドから取ってOKです
            /// </summary>
            OK_Setting,

            /// <summary>
            /// クラウド接続先が設定ファイルがなかったのでNGです
            /// </summary>
            Failure_CloudConnect,

            /// <summary>
            /// 自社M入ってないNGです
            /// </summary>
            Failure_Check
        }

        /// <summary>
        /// class_JalleLio 初期化メソッド
        /// </summary>
        /// <param name="nlog">ErrorLog</param>
        public class_JalleLio(class_t_notification_log nlog)
        {
            // Stored first so that every early-return path below can log through it.
            cls_nlog = nlog;

            // Both lists are created before any check, so a failed construction still leaves
            // empty, non-null lists for callers and for p_bol_jishaM_Count.
            cls_list_jishaM = new List<class_jishaM>();
            cls_list_tashaM = new List<class_tashaM>();

            // Each guard below returns early and leaves p_bol_Stanby at its default false; callers
            // must check it before using the lists.
            if (class_Path_And_Name.Ini.EuUcw is null)
            {
                cls_nlog.Add(1, "EuUcw.ini");
                return;
            }

            if (class_Share.p_str_Local_JalleLio_ConnectionString is null)
            {
                cls_nlog.Add(26, "Localデータベース設定値");
                return;
            }

            if (!cls_SQL_Local.p_bol_Stanby)
            {
                cls_nlog.Add(1, "EuUcw.ini");
                return;
            }

            // 他社M is read only after 自社M loaded; if 他社M fails, cls_list_jishaM keeps its rows but
            // p_bol_Stanby stays false.
            if (!bol_jishaM_GetAll()) return;
            if (!bol_tashaM_GetAll()) return;

            p_bol_Stanby = true;
        }

        /// <summary>
        /// 自社関係をすべて持ってくるよ
        /// </summary>
        private bool bol_jishaM_GetAll()
        {
            // The statement is handed to cls_SQL_Local piece by piece through p_str_SQL, in the
            // order the SQL reads, starting with an SQL comment line.
            cls_SQL_Local.p_str_SQL = "-- fn_jishaM_GetAll --";
            cls_SQL_Local.p_str_SQL = "select";
            cls_SQL_Local.p_str_SQL = " a.自社CD,";
            cls_SQL_Local.p_str_SQL = " a.自社名,";
            cls_SQL_Local.p_str_SQL = " a.証明書MID,";
            cls_SQL_Local.p_str_SQL = " rtrim(a.自社代表者氏名) as 自社代表者氏名,";
            cls_SQL_Local.p_str_SQL = " a.受信サーバー,";
            cls_SQL_Local.p_str_SQL = " a.受信ポート,";
            cls_SQL_Local.p_str_SQL = " a.送信サーバー,";
            cls_SQL_Local.p_str_SQL = " a.送信ポート,";
            cls_SQL_Local.p_str_SQL = " a.メールアカウント,";
            cls_SQL_Local.p_str_SQL = " a.メールパスワード,";
            cls_SQL_Local.p_str_SQL = " a.自社メールアドレス,";
            cls_SQL_Local.p_str_SQL = " a.SMTP認証,";
            cls_SQL_Local.p_str_SQL = " a.SMTPユーザID,";
            cls_SQL_Local.p_str_SQL = " a.SMTPパスワード,";
            cls_SQL_Local.p_str_SQL = " rtrim(b.パスフレーズ) as パスフレーズ,";
            cls_SQL_Local.p_str_SQL = " rtrim(b.シリアルナンバー) as シリアルナンバー";
            cls_SQL_Local.p_str_SQL = "from";
            cls_SQL_Local.p_str_SQL = " 自社M a left join 証明書M b";
            cls_SQL_Local.p_str_SQL = " on a.証明書MID = b.証明書MID";
            cls_SQL_Local.p_str_SQL = "where";
            // Rows with company code '0' are left out of the own-company set.
            cls_SQL_Local.p_str_SQL = " 自社CD <> '0'";
            // Only a null table counts as failure; an empty result passes, and the loop below then
            // adds no companies.
            dttb_jishaM = cls_SQL_Local.dttb_SQL_Select();

            if (dttb_jishaM is null)
            {
                cls_nlog.Add(2);
                return false;
            }

            // Staff rows for all companies are read in one query and matched to their company in
            // memory below.
            cls_SQL_Local.p_str_SQL = "-- bol_jishaM_GetAll --";
            cls_SQL_Local.p_str_SQL = "select";
            cls_SQL_Local.p_str_SQL = " rtrim(自社担当者MID) as 自社担当者MID,";
            cls_SQL_Local.p_str_SQL = " 自社CD,";
            cls_SQL_Local.p_str_SQL = " rtrim(自社決裁者名) as 自社決裁者名,";
            cls_SQL_Local.p_str_SQL = " rtrim(自社担当者名) as 自社担当者名,";
            cls_SQL_Local.p_str_SQL = " rtrim(担当者パスワード) as 担当者パスワード,";
            cls_SQL_Local.p_str_SQL = " rtrim(自社担当部署名) as 自社担当部署名,";
            cls_SQL_Local.p_str_SQL = " rtrim(自社担当郵便番号) as 自社担当郵便番号,";
            cls_SQL_Local.p_str_SQL = " rtrim(自社担当住所) as 自社担当住所,";
            cls_SQL_Local.p_str_SQL = " rtrim(自社担当電話番号) as 自社担当電話番号,";
            cls_SQL_Local.p_str_SQL = " rtrim(自社担当FAX番号) as 自社担当FAX番号";
            cls_SQL_Local.p_str_SQL = "from ";
            cls_SQL_Local.p_str_SQL = " 自社担当者M";
            // Sorting by company and then staff MID puts each company's staff list, built below,
            // in ascending MID order.
            cls_SQL_Local.p_str_SQL = "order by";
            cls_SQL_Local.p_str_SQL = " 自社CD,自社担当者MID";
            dttb_jishaTantoM = cls_SQL_Local.dttb_SQL_Select();

            if (dttb_jishaTantoM is null)
            {
                cls_nlog.Add(2);
                return false;
            }

            // Builds one class_jishaM per company row, attaching its staff, mail settings and
            // certificate before adding it to the list.
            foreach (DataRow row in dttb_jishaM.Rows)
            {
                var cls_jishaM = new class_jishaM();

                // Staff rows are matched by comparing the code text; a company with no staff rows
                // gets an empty list_jishaTantoshaM.
                foreach (var r in from w in dttb_jishaTantoM.AsEnumerable() where w.Field<string>("自社CD") == row["自社CD"].ToString() select w)
                {
                    var cls_jishaTantoM = new class_jishaTantoshaM();
                    cls_jishaTantoM.int_MID = class_Standard_LorviDorFunction_Aggregate.int_Parse(r["自社担当者MID"].ToString());
                    cls_jishaTantoM.str_Approva = r["自社決裁者名"].ToString();
                    cls_jishaTantoM.str_Name = r["自社担当者名"].ToString();
                    // Stored passwords pass through str_Decryption_S on load, so the staff object
                    // holds the decrypted value.
                    cls_jishaTantoM.str_Password = class_JalleLio_DLL_Declare.str_Decryption_S(r["担当者パスワード"].ToString());
                    cls_jishaTantoM.str_Department = r["自社担当部署名"].ToString();
                    cls_jishaTantoM.str_PostNo = r["自社担当郵便番号"].ToString();
                    cls_jishaTantoM.str_State = r["自社担当住所"].ToString();
                    cls_jishaTantoM.str_TEL = r["自社担当電話番号"].ToString();
                    cls_jishaTantoM.str_FAX = r["自社担当FAX番号"].ToString();

                    cls_jishaM.list_jishaTantoshaM.Add(cls_jishaTantoM);
                }

                // Company fields are set after the staff loop; the order does not matter because
                // each row builds a new object.
                cls_jishaM.str_company_code = row["自社CD"].ToString();
                cls_jishaM.str_company_name = row["自社名"].ToString();
                cls_jishaM.int_cert_MID = class_Standard_LorviDorFunction_Aggregate.int_Parse(row["証明書MID"].ToString());
                cls_jishaM.str_CEO = row["自社代表者氏名"].ToString();

                // メール関係
                cls_jishaM.cls_Mail.p_str_Recv_Server = row["受信サーバー"].ToString();
                // Ports arrive as column text and are converted with int_Parse.
                cls_jishaM.cls_Mail.p_int_Recv_PORT = class_Standard_LorviDorFunction_Aggregate.int_Parse(row["受信ポート"].ToString());
                cls_jishaM.cls_Mail.p_str_Send_Server = row["送信サーバー"].ToString();
                cls_jishaM.cls_Mail.p_int_Send_PORT = class_Standard_LorviDorFunction_Aggregate.int_Parse(row["送信ポート"].ToString());
                cls_jishaM.cls_Mail.p_str_Account = row["メールアカウント"].ToString();
                cls_jishaM.cls_Mail.p_str_Password = class_JalleLio_DLL_Declare.str_Decryption_S(row["メールパスワード"].ToString());
                cls_jishaM.cls_Mail.p_str_Address = row["自社メールアドレス"].ToString();
                // Authentication is on only when the column parses to 1; for example "1" gives
                // true and "0" gives false.
                cls_jishaM.cls_Mail.p_bol_SMTP_Authentication = class_Standard_LorviDorFunction_Aggregate.int_Parse(row["SMTP認証"].ToString()) == 1;
                // The comparison uses the stored column values before decryption: true only when
                // both the SMTP user ID and the SMTP password columns equal the mail account and
                // mail password columns.
                cls_jishaM.cls_Mail.p_bol_SMTP_Same = row["メールアカウント"].ToString() == row["SMTPユーザID"].ToString() &&
                                                      row["メールパスワード"].ToString() == row["SMTPパスワード"].ToString();
                cls_jishaM.cls_Mail.p_str_SMTP_Account = row["SMTPユーザID"].ToString();
                cls_jishaM.cls_Mail.p_str_SMTP_Password = class_JalleLio_DLL_Declare.str_Decryption_S(row["SMTPパスワード"].ToString());

                // 証明書クラス
                var strFileName = class_CINET_Cert.str_der_FileName(row["シリアルナンバー"].ToString()) ?? "";
                // The certificate path is the KEYMANAGE directory plus the .der name with ".der"
                // swapped for ".p12"; for example "X.der" gives KEYMANAGE + "X.p12". The
                // passphrase is decrypted before being passed in.
                cls_jishaM.cls_cert = new class_CINET_Cert(class_Path_And_Name.Dir.KEYMANAGE + strFileName.Replace(".der", ".p12"), class_JalleLio_DLL_Declare.str_Decryption_S(row["パスフレーズ"].ToString()));

                cls_list_jishaM.Add(cls_jishaM);
            }

            return true;
        }

        /// <summary>
        /// 他社M取得
        /// </summary>
        private bool bol_tashaM_GetAll()
        {
            // Same piece-by-piece query building as the 自社M load, against 他社M joined to 証明書M for
            // the serial number.
            cls_SQL_Local.p_str_SQL = "-- fn_tashaM_GetAll --";
            cls_SQL_Local.p_str_SQL = "select";
            cls_SQL_Local.p_str_SQL = " a.他社CD,";
            cls_SQL_Local.p_str_SQL = " a.他社名,";
            cls_SQL_Local.p_str_SQL = " a.他社メールアドレス,";
            cls_SQL_Local.p_str_SQL = " a.証明書MID,";
            cls_SQL_Local.p_str_SQL = " a.他社転送先メールアドレス１,";
            cls_SQL_Local.p_str_SQL = " a.会社一覧表示フラグ,";
            cls_SQL_Local.p_str_SQL = " a.削除区分,";
            cls_SQL_Local.p_str_SQL = " a.更新カウンタ,";
            cls_SQL_Local.p_str_SQL = " b.シリアルナンバー";
            cls_SQL_Local.p_str_SQL = "from";
            cls_SQL_Local.p_str_SQL = " 他社M a left join";
            cls_SQL_Local.p_str_SQL = " 証明書M b on a.証明書MID = b.証明書MID";
            cls_SQL_Local.p_str_SQL = "where";
            cls_SQL_Local.p_str_SQL = " a.他社CD <> '0'";                                                     // 自社情報はじく

            // A null result is only written to the developer console here and is not added to
            // cls_nlog, unlike the 自社M failures.
            var dttb = cls_SQL_Local.dttb_SQL_Select();
            if (dttb == null)
            {
                GalveVia.class_Developer_LorviDor.Console_Write("fn_tashaM_GetAll \r\n\r\n 他社Mの取得に失敗");
                return false;
            }

            foreach (DataRow row in dttb.Rows)
            {
                var cls_tashaM = new class_tashaM();

                // Columns go through ToStr before int_Parse or comparison, so each field is read
                // as text first.
                cls_tashaM.int_Counter = class_Standard_LorviDorFunction_Aggregate.int_Parse(class_Standard_LorviDorFunction_Aggregate.ToStr(row["更新カウンタ"]));
                cls_tashaM.str_Delete_Type = class_Standard_LorviDorFunction_Aggregate.ToStr(row["削除区分"]);
                cls_tashaM.str_company_code = class_Standard_LorviDorFunction_Aggregate.ToStr(row["他社ＣＤ"]);
                cls_tashaM.str_company_name = class_Standard_LorviDorFunction_Aggregate.ToStr(row["他社名"]);
                cls_tashaM.str_mail_address = class_Standard_LorviDorFunction_Aggregate.ToStr(row["他社メールアドレス"]);
                cls_tashaM.str_Transfer_mail_address = class_Standard_LorviDorFunction_Aggregate.ToStr(row["他社転送先メールアドレス１"]);
                // Only the exact text "1" makes the company visible in the list; any other value
                // gives false.
                cls_tashaM.bol_List_Visible = class_Standard_LorviDorFunction_Aggregate.ToStr(row["会社一覧表示フラグ"]) == "1";
                cls_tashaM.int_cert_MID = class_Standard_LorviDorFunction_Aggregate.int_Parse(class_Standard_LorviDorFunction_Aggregate.ToStr(row["証明書MID"]));

                // 証明書クラス
                cls_tashaM.cls_cert = new class_CINET_Cert(class_Path_And_Name.Dir.KEYMANAGE + class_CINET_Cert.str_der_FileName(class_Standard_LorviDorFunction_Aggregate.ToStr(row["シリアルナンバー"])), null);

                cls_list_tashaM.Add(cls_tashaM);
            }

            return true;
        }

        /// <summary>
        /// ライツナビ１様用の制約のある情報を取るメソッド
        /// この情報は、クラウドから持ってくるけど
        /// ライツナビ１様の場合は設定ファイルに持たせて
        /// 参照する。というロジックをとる。
        /// しかし、それでは永遠に変更できないので
        /// ライツナビ１様起動時に、クラウドから持ってきて
        /// この情報が、自社Mに入ってない場合は
        /// クラウドから取ってこれた最初のに
        /// 自動で設定しなおすというアップデートメソッドです
        /// </summary>
        public enum_SettingResult enum_SetCensNo()
        {
            // The check object is labelled with this method's name.
            var cls_ArgsCheck = new class_ArgsCheck("enum_SetCensNo");

            // All three must pass: the cloud connection string passes the string check, the ini
            // file passes the file check, and at least one own company is loaded. Otherwise no
            // cloud query is made.
            if (!cls_ArgsCheck.bol_string_check(class_Share.p_str_Cloud_JalleLio_ConnectionString) ||
                !cls_ArgsCheck.bol_File_check(class_Path_And_Name.Ini.EuUcw) ||
                !p_bol_jishaM_Count)
            {
                // Each failure path leaves its own marker in p_CensNo, so callers can tell which
                // check stopped the method.
                p_CensNo = "-#1----";
                return enum_SettingResult.Failure_Check;
            }

            // The value lives under the Agreement section of EuUcw.ini.
            var cls_ini = new class_ini(class_Path_And_Name.Ini.EuUcw, "Agreement");
            p_CensNo = cls_ini.str_getValue("CensNo");

            // Only the first loaded own company's code is used for the lookup; the cloud is
            // queried before the stored value is checked.
            var list_CensNo = str_GetCensNo(cls_list_jishaM[0].str_company_code);
            // A stored value counts as set only if it passes the decimal-only check and is exactly
            // 7 characters long.
            if (GalveVia.class_Standard_LorviDorFunction_Aggregate.bol_RegexIsDecimalOnly(p_CensNo) && p_CensNo.Length == 7)
            {
                // With a valid stored value but no cloud result, the stored value is not kept and
                // the result is Failure_Check.
                if (list_CensNo is null)
                {
                    p_CensNo = "-#2----";
                    return enum_SettingResult.Failure_Check;
                }

                // Example: stored "1234567" and cloud values {"1000001","1234567"} return here
                // with p_CensNo still "1234567" and the ini untouched.
                for (var int_counter = 0; int_counter < list_CensNo.Length; int_counter++)
                    if (p_CensNo == list_CensNo[int_counter])
                        return enum_SettingResult.OK_FromTheBeginning;

                // No cloud value matched, so the first value in the query's ascending order is
                // written back to the ini and adopted; for example cloud {"1000001"} makes both
                // "1000001".
                cls_ini.fn_setValue("CensNo", list_CensNo[0]);
                p_CensNo = list_CensNo[0];
                return enum_SettingResult.OK_SettingAgain;
            }
            // Reached when the stored value is missing or malformed; then a missing cloud result
            // is reported as Failure_CloudConnect rather than Failure_Check.
            if (list_CensNo is null)
            {
                p_CensNo = "-#3----";
                return enum_SettingResult.Failure_CloudConnect;
            }
            // The first cloud value replaces whatever the ini held, and the method reports
            // OK_Setting.
            cls_ini.fn_setValue("CensNo", list_CensNo[0]);
            p_CensNo = list_CensNo[0];
            return enum_SettingResult.OK_Setting;
        }

        /// <summary>
        /// 会社CD指定でクラウドからCensNoを取る
        /// </summary>
        /// <param name="str_company_code">会社CD</param>
        private static string[] str_GetCensNo(string str_company_code)
        {
            // The current method is passed to both the check object and the query object through
            // p_mb_SQL.
            var method = MethodBase.GetCurrentMethod();
            var cls_ArgsCheck = new class_ArgsCheck(method);

            // A new class_SQL is created on each call from the cloud connection string, with the
            // same 30 used for the local connection.
            var cls_SQL = new class_SQL(class_Share.p_str_Cloud_JalleLio_ConnectionString, 30);
            cls_SQL.p_mb_SQL = method;
            cls_SQL.p_str_SQL = "select";
            cls_SQL.p_str_SQL = " censno";
            cls_SQL.p_str_SQL = "from";
            cls_SQL.p_str_SQL = " m_user";
            cls_SQL.p_str_SQL = "where";
            // A null code becomes empty text, and single quotes are doubled so the value stays
            // inside the SQL string literal.
            cls_SQL.p_str_SQL = " user_company_code = '" + (str_company_code ?? "").Replace("'", "''") + "'";
            cls_SQL.p_str_SQL = "order by";
            cls_SQL.p_str_SQL = " censno asc";
            var dttb = cls_SQL.dttb_SQL_Select();

            // Rows are read only when the table passes class_ArgsCheck's DataTable check;
            // otherwise the method returns null.
            if (cls_ArgsCheck.bol_DataTable_check(dttb))
            {
                var list_CensNo = new List<string>();
                for (var int_counter = 0; int_counter < dttb.Rows.Count; int_counter++)
                    list_CensNo.Add(dttb.Rows[int_counter]["censno"].ToString());

                // The array keeps the query's censno ascending order, so index 0 is what
                // enum_SetCensNo falls back to.
                return list_CensNo.ToArray();
            }

            return null;
        }

        /// <summary>
        /// CensNo指定でクラウドから会社CDを取る
        /// </summary>
        /// <param name="str_CensNo">CensNo</param>
        private static string str_GetCompanyCode(string str_CensNo)
        {
            // Reverse of str_GetCensNo: looks up the company code for a given CensNo in the same
            // cloud table.
            var method = MethodBase.GetCurrentMethod();
            var cls_ArgsCheck = new class_ArgsCheck(method);

            var cls_SQL = new class_SQL(class_Share.p_str_Cloud_JalleLio_ConnectionString, 30);
            cls_SQL.p_mb_SQL = method;
            cls_SQL.p_str_SQL = "select";
            cls_SQL.p_str_SQL = " user_company_code";
            cls_SQL.p_str_SQL = "from";
            cls_SQL.p_str_SQL = " m_user";
            cls_SQL.p_str_SQL = "where";
            // Same null-to-empty and quote-doubling handling as in str_GetCensNo.
            cls_SQL.p_str_SQL = " censno = '" + (str_CensNo ?? "").Replace("'", "''") + "'";
            var dttb = cls_SQL.dttb_SQL_Select();

            if (cls_ArgsCheck.bol_DataTable_check(dttb))
                return dttb.Rows[0]["user_company_code"].ToString();
            return null;
        }
    }
}

/*
 * Maps company master rows in the local JalleLio database onto objects. class_CINET_Company holds
 * the fields shared by the own company and other companies, class_jishaM adds own-company data,
 * and class_tashaM loads, soft-deletes and saves rows of 他社M together with their certificate.
 * class_tashaM reads through cls_SQL_Local by CensNo or company code, copies the row into its
 * properties and builds a class_CINET_Cert from a file named after the serial number found in
 * 証明書M. Saving chooses between insert and update, adds a 証明書M row when the certificate is new, and
 * queues every column on cls_SQL_Local before a single Insert_Update_from call. class_t_run_log is
 * a plain record of one run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlTypes;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using GalveVia;

namespace ValdaLor {
	/// <summary>
	/// 会社情報の親クラス
	/// </summary>
	public class class_CINET_Company {
		/// <summary>
		/// Company certificate. Both loading paths of class_tashaM set it, to an empty
		/// class_CINET_Cert when no row is found, and int_tashaM_Save reads it to decide whether
		/// certificate data is written. The empty class_tashaM constructor leaves it null.
		/// </summary>
		public class_CINET_Cert cls_cert;

		public string str_CensNo { get; set; }
		public string str_company_code { get; set; }
		public string str_company_name { get; set; }
		/// <summary>
		/// Copied from 更新カウンタ on load. int_tashaM_Save does not read it; it writes 0 for a new row,
		/// or the stored counter plus one through a subquery.
		/// </summary>
		public int int_Counter { get; set; }
		/// <summary>
		/// Holds the 削除区分 text as read. bol_tashaM_Delete sets the column to '1', and
		/// int_tashaM_Save writes '0' back, so saving a deleted row makes it active again.
		/// </summary>
		public string str_Delete_Type { get; set; }
		/// <summary>
		/// Key into 証明書M. On load it fetches the serial number that names the certificate file.
		/// </summary>
		public int int_cert_MID { get; set; }
	}

	/// <summary>
	/// 自社Ｍの格納クラス
	/// </summary>
	public class class_jishaM : class_CINET_Company {
		public string str_CEO { get; set; }
		public class_Mail_Element cls_Mail;
		public List<class_jishaTantoshaM> list_jishaTantoshaM;
		/// <summary>
		/// Creates the mail element and an empty contact list, so both are non-null right after
		/// construction.
		/// </summary>
		public class_jishaM() {
			cls_Mail = new class_Mail_Element();
			list_jishaTantoshaM = new List<class_jishaTantoshaM>();
		}
	}

	/// <summary>
	/// 自社Ｍ担当者Ｍの格納クラス
	/// </summary>
	public class class_jishaTantoshaM {
        public int int_MID { get; set; }
		public string str_Approva { get; set; }
		public string str_Name { get; set; }
		public string str_Password { get; set; }
		public string str_Department { get; set; }
		public string str_PostNo { get; set; }
		public string str_State { get; set; }
		public string str_TEL { get; set; }
		public string str_FAX { get; set; }
	}

	/// <summary>
	/// JalleLio DB上の他社分情報
	/// </summary>
	public class class_tashaM : class_CINET_Company {
		public string str_mail_address { get; set; }
		/// <summary>
		/// True only when 会社一覧表示フラグ reads exactly "1". Saving writes "1" or "0" back.
		/// </summary>
		public bool bol_List_Visible { get; set; }
		public string str_Transfer_mail_address { get; set; }

		/// <summary>
		/// Field initializers run for every constructor, the empty one included, so each instance
		/// creates both SQL helpers.
		/// </summary>
		private class_JalleLio_Cloud_SQL cls_SQL_Cloud = new class_JalleLio_Cloud_SQL(class_Share.p_str_Cloud_JalleLio_ConnectionString);
		private class_SQL cls_SQL_Local = new class_SQL(class_Share.p_str_Local_JalleLio_ConnectionString, 30);

		/// <summary>
		/// 他社M referenceの為のダミー処理
		/// </summary>
		public class_tashaM() { }

		/// <summary>
		/// Loads one 他社M row chosen by e. CensNo compares the CensNo column and company_code
		/// compares 他社ＣＤ, each with Value quote-escaped. The query text is passed fragment by
		/// fragment through p_str_SQL, and the condition is passed through str_SQL.
		/// </summary>
		public class_tashaM(e_WhereType e, string Value) {
			// The same MethodBase goes to the SQL helper and, on failure, to the error log.
			MethodBase mb = MethodInfo.GetCurrentMethod();
			cls_SQL_Local.p_mb_SQL = mb;
			cls_SQL_Local.p_str_SQL = "select";
            cls_SQL_Local.p_str_SQL = " 更新日,";
            cls_SQL_Local.p_str_SQL = " 更新操作者,";
            cls_SQL_Local.p_str_SQL = " 更新画面ＩＤ,";
            cls_SQL_Local.p_str_SQL = " 更新カウンタ,";
            cls_SQL_Local.p_str_SQL = " 削除区分,";
            cls_SQL_Local.p_str_SQL = " 表示Ｎｏ,";
			cls_SQL_Local.p_str_SQL = " CensNo,";
			cls_SQL_Local.p_str_SQL = " 他社ＣＤ,";
			cls_SQL_Local.p_str_SQL = " 他社ＣＤ２,";
			cls_SQL_Local.p_str_SQL = " 他社証明書標準企業ＣＤ,";
			cls_SQL_Local.p_str_SQL = " 他社名,";
			cls_SQL_Local.p_str_SQL = " 他社代表者氏名,";
			cls_SQL_Local.p_str_SQL = " 証明書MID,";
			cls_SQL_Local.p_str_SQL = " 他社メールアドレス,";
			cls_SQL_Local.p_str_SQL = " 他社証明書メールアドレス,";
			cls_SQL_Local.p_str_SQL = " 他社転送先メールアドレス１,";
			cls_SQL_Local.p_str_SQL = " 会社一覧表示フラグ";
			cls_SQL_Local.p_str_SQL = "from";
			cls_SQL_Local.p_str_SQL = " 他社M ";
			cls_SQL_Local.p_str_SQL = "where ";

			switch (e) {
				case e_WhereType.CensNo:
					cls_SQL_Local.str_SQL(" CensNo = '{0}'", str_SQL_Escape(Value));
					break;
				case e_WhereType.company_code:
					cls_SQL_Local.str_SQL(" 他社ＣＤ = '{0}'", str_SQL_Escape(Value));
					break;
			}
			// A failing select is logged and swallowed. DR then stays null and the object falls
			// back to the default certificate, so the caller cannot tell a failure from a missing
			// row.
			DataRow DR = null;
			try {
				DR = cls_SQL_Local.dtr_SQL_Select();
			} catch (Exception ex) {
				class_Developer_LorviDor.Console_Write(ex, mb);
			}
			
			if (DR == null) {
				// でフォルト値
				cls_cert = new class_CINET_Cert();
			} else {
				int_Counter = class_Standard_LorviDorFunction_Aggregate.int_Parse(DR["更新カウンタ"].ToString());
				str_Delete_Type = DR["削除区分"].ToString();
				str_CensNo = DR["CensNo"].ToString();
				str_company_code = DR["他社ＣＤ"].ToString();
				str_company_name = DR["他社名"].ToString();
				str_mail_address = DR["他社メールアドレス"].ToString();
				str_Transfer_mail_address = DR["他社転送先メールアドレス１"].ToString();
				bol_List_Visible = (DR["会社一覧表示フラグ"].ToString() == "1");
				int_cert_MID = class_Standard_LorviDorFunction_Aggregate.int_Parse(DR["証明書MID"].ToString());				
				// The certificate path is KEYMANAGE joined with the name that str_der_FileName
				// derives from the serial number stored under int_cert_MID in 証明書M. This second
				// query runs only when a row was found.
				cls_cert = new class_CINET_Cert( class_Path_And_Name.Dir.KEYMANAGE + class_CINET_Cert.str_der_FileName(cls_SQL_Local.SQL_Result_OneCell("select シリアルナンバー from 証明書M where 証明書MID = {0}", int_cert_MID).ToString()));
			}
		}
		/// <summary>
		/// Shared loader for the string constructor and bol_SetCensNo. str_Where goes in verbatim
		/// after where, so callers escape the values themselves. bol_CensNo adds the CensNo column
		/// and copies it; otherwise str_CensNo keeps its value. Unlike the (e, Value) constructor
		/// there is no try/catch, so a failing select reaches the caller.
		/// </summary>
		private bool bol_Instance(string str_Where, bool bol_CensNo) {
			// Init_SQL resets the helper before the new query is built. This matters because
			// bol_SetCensNo can be called on an object that has already run queries.
			cls_SQL_Local.Init_SQL();
			cls_SQL_Local.p_str_SQL = "select";
			cls_SQL_Local.p_str_SQL = " 更新日,";
			cls_SQL_Local.p_str_SQL = " 更新操作者,";
			cls_SQL_Local.p_str_SQL = " 更新画面ＩＤ,";
			cls_SQL_Local.p_str_SQL = " 更新カウンタ,";
			cls_SQL_Local.p_str_SQL = " 削除区分,";
			cls_SQL_Local.p_str_SQL = " 表示Ｎｏ,";
			if (bol_CensNo)
				cls_SQL_Local.p_str_SQL = " CensNo,";
			cls_SQL_Local.p_str_SQL = " 他社ＣＤ,";
			cls_SQL_Local.p_str_SQL = " 他社ＣＤ２,";
			cls_SQL_Local.p_str_SQL = " 他社証明書標準企業ＣＤ,";
			cls_SQL_Local.p_str_SQL = " 他社名,";
			cls_SQL_Local.p_str_SQL = " 他社代表者氏名,";
			cls_SQL_Local.p_str_SQL = " 証明書MID,";
			cls_SQL_Local.p_str_SQL = " 他社メールアドレス,";
			cls_SQL_Local.p_str_SQL = " 他社証明書メールアドレス,";
			cls_SQL_Local.p_str_SQL = " 他社転送先メールアドレス１,";
			cls_SQL_Local.p_str_SQL = " 会社一覧表示フラグ";
			cls_SQL_Local.p_str_SQL = "from";
			cls_SQL_Local.p_str_SQL = " 他社M ";
			cls_SQL_Local.p_str_SQL = "where ";
			cls_SQL_Local.p_str_SQL = " " + str_Where;
			DataTable DT = cls_SQL_Local.dttb_SQL_Select();
			// No match returns false with an empty certificate and leaves the other properties as
			// they were.
			if (DT.Rows.Count == 0) {
				// でフォルト値
				cls_cert = new class_CINET_Cert();
				return false;
			}

			// When several rows match, only the first is copied.
			int_Counter = class_Standard_LorviDorFunction_Aggregate.int_Parse(DT.Rows[0]["更新カウンタ"].ToString());
			str_Delete_Type = DT.Rows[0]["削除区分"].ToString();
			if (bol_CensNo)
				str_CensNo = DT.Rows[0]["CensNo"].ToString();
			str_company_code = DT.Rows[0]["他社ＣＤ"].ToString();
			str_company_name = DT.Rows[0]["他社名"].ToString();
			str_mail_address = DT.Rows[0]["他社メールアドレス"].ToString();
			str_Transfer_mail_address = DT.Rows[0]["他社転送先メールアドレス１"].ToString();
			bol_List_Visible = (DT.Rows[0]["会社一覧表示フラグ"].ToString() == "1");
			int_cert_MID = class_Standard_LorviDorFunction_Aggregate.int_Parse(DT.Rows[0]["証明書MID"].ToString());
			cls_cert = new class_CINET_Cert( class_Path_And_Name.Dir.KEYMANAGE + class_CINET_Cert.str_der_FileName(cls_SQL_Local.SQL_Result_OneCell("select シリアルナンバー from 証明書M where 証明書MID = {0}", int_cert_MID).ToString()));
			return true;
		}
		
		/// <summary>
		/// Loads by company code without the CensNo column and ignores bol_Instance's result. On no
		/// match, cls_cert is an empty certificate. A null code escapes to null and yields 他社CD =
		/// ''.
		/// </summary>
		public class_tashaM(string _str_company_code) {
			bol_Instance("他社CD = '" + str_SQL_Escape(_str_company_code) + "'", false);
		}
		/// <summary>
		/// CensNOを使用して他社情報（CensNoは現状一つであって重複することがないと思われる。
		/// </summary>
		public bool bol_SetCensNo(string str_CensNo) {
			// Returns false when no row has this CensNo. On success, str_CensNo is overwritten
			// from the row.
			return bol_Instance("CensNo = '" + str_SQL_Escape(str_CensNo) + "'", true);
		}

		public bool bol_tashaM_Delete(string str_company_code = null) {
			// Soft delete: sets 削除区分 to '1' for the given code, or for this object's code when the
			// argument is null, and returns bol_SQL's result. The row itself stays.
			return cls_SQL_Local.bol_SQL("update 他社M set 削除区分 = '1' where 他社CD = '{0}'", str_SQL_Escape(str_company_code ?? base.str_company_code));
		}

		/// <summary>
		/// Counts 他社M rows with the code, taken from the argument or else from this object. A null
		/// result maps to -1, so a null result and a zero count both give false; a count of one or
		/// more gives true.
		/// </summary>
		public bool bol_tashaM_Already(string str_company_code = null) {
			cls_SQL_Local.p_str_SQL = "select";
			cls_SQL_Local.p_str_SQL = " count(*)";
			cls_SQL_Local.p_str_SQL = "from";
			cls_SQL_Local.p_str_SQL = " 他社M";
			cls_SQL_Local.p_str_SQL = "where";
			cls_SQL_Local.p_str_SQL = " 他社CD = '" + str_SQL_Escape(str_company_code ?? base.str_company_code) + "' ";
			return (cls_SQL_Local.SQL_Result_OneCell<int>() ?? -1) > 0;
		}

		/// <summary>
		/// Inserts or updates this object's 他社M row. Returns 0 after an insert, 1 after an update
		/// and -1 when Insert_Update_from fails. Columns are queued with Insert_Update and written
		/// by the final call; entries typed SqlDbType.Udt carry SQL text such as getdate(), a
		/// subquery or null.
		/// </summary>
		public int int_tashaM_Save() {
			// With a CensNo, the row counts as new unless exactly one row has that CensNo, so zero
			// or two matches both lead to an insert. Without one, bol_tashaM_Already on the
			// company code decides. For example, CensNo set with count 1 gives an update; CensNo
			// blank with the code absent gives an insert.
			bool bol_BlandNew = !string.IsNullOrWhiteSpace(str_CensNo) ? cls_SQL_Local.SQL_Result_OneCell<int>("select count(*) from 他社M where CensNo = '{0}'", str_SQL_Escape(str_CensNo)) != 1 : !bol_tashaM_Already(str_company_code);
			
			cls_SQL_Local.Insert_Update("更新日", "getdate()", SqlDbType.Udt);
			cls_SQL_Local.Insert_Update("更新操作者", "Azure", SqlDbType.NVarChar);
			cls_SQL_Local.Insert_Update("更新画面ID", "NewMain", SqlDbType.NVarChar);
			// A new row starts its counter at 0. An existing row gets its stored counter plus one
			// through a subquery keyed like the final where clause.
			if (bol_BlandNew)
				cls_SQL_Local.Insert_Update("更新カウンタ", 0, SqlDbType.SmallInt);
			else {
				if (string.IsNullOrWhiteSpace(str_CensNo) == false)
					cls_SQL_Local.Insert_Update("更新カウンタ", "(select 更新カウンタ + 1 from 他社M where CensNo = '" + str_SQL_Escape(str_CensNo) + "')", SqlDbType.Udt);
				else
					cls_SQL_Local.Insert_Update("更新カウンタ", "(select 更新カウンタ + 1 from 他社M where 他社CD = '" + str_SQL_Escape(str_company_code) + "')", SqlDbType.Udt);
			}
			
			cls_SQL_Local.Insert_Update("削除区分", "0", SqlDbType.NVarChar);
			// Columns written only for new rows (表示No, 他社CD2 and the placeholders further down)
			// keep their stored values on update.
			if (bol_BlandNew)
				cls_SQL_Local.Insert_Update("表示No", "0", SqlDbType.NVarChar);
			cls_SQL_Local.Insert_Update("他社CD", str_company_code, SqlDbType.NVarChar);
			if (bol_BlandNew) 
				cls_SQL_Local.Insert_Update("他社CD2", "0000000000", SqlDbType.NVarChar);
			cls_SQL_Local.Insert_Update("他社名", str_company_name, SqlDbType.NVarChar);
			// CensNo is written only when present, so an update by company code never blanks a
			// stored CensNo.
			if (string.IsNullOrWhiteSpace(str_CensNo) == false)
				cls_SQL_Local.Insert_Update("CensNo", str_CensNo, SqlDbType.NVarChar);			

			// Certificate data is registered only for a certificate that reports bol_Stanby. A
			// null cls_cert takes the else branch.
			if (cls_cert != null && cls_cert.bol_Stanby) {
				// 証明書シリアルナンバーに基づいて既に登録されているかチェック
				cls_SQL_Local.p_str_SQL = "select 証明書MID ";
				cls_SQL_Local.p_str_SQL = "from 証明書M";
				cls_SQL_Local.p_str_SQL = "where";
				cls_SQL_Local.p_str_SQL = " シリアルナンバー = '" + str_SQL_Escape(cls_cert.str_serial_number) + "' and";
				// An existing 証明書M row must match both the serial number and the start date, in
				// the same yyyy/MM/dd HH:mm:ss text used for the insert below. A certificate with
				// the same serial but a new start date therefore gets a new MID.
				cls_SQL_Local.p_str_SQL = " 開始有効期限 = '" + str_SQL_Escape(cls_cert.dtt_valid_from.ToString("yyyy/MM/dd HH:mm:ss")) + "'";
				DataTable DT = cls_SQL_Local.dttb_SQL_Select();
				bool bol_update = false;
				if (DT.Rows.Count > 0) {
					int_cert_MID = class_Standard_LorviDorFunction_Aggregate.int_Parse(DT.Rows[0][0].ToString());
				} else {
					int_cert_MID = int_Get_NewCertMID();
					bol_update = true;
				}
				// 証明書登録
				string str_file = class_Path_And_Name.Dir.Certs + cls_cert.str_company_code;
				cls_cert.bol_cert_Export(str_file, class_CINET_Cert.enum_CertExtensionType.p7b);
				class_RSMail_DLL_Declare.RSMailImportPKCS7(str_file + ".p7b", this.str_company_name, true);
				if (bol_update) {
					// A separate helper builds the 証明書M insert, so its columns do not mix with the
					// 他社M columns already queued on cls_SQL_Local.
					class_SQL cls_SQL_localupdate = new class_SQL(class_Share.p_str_Local_JalleLio_ConnectionString, 30);
					cls_SQL_localupdate.Insert_Update("更新日", "getdate()", SqlDbType.Udt);
					cls_SQL_localupdate.Insert_Update("更新操作者", class_InformationGet.p_str_Get_UserName, SqlDbType.NVarChar);
					cls_SQL_localupdate.Insert_Update("更新画面ID", "Azure", SqlDbType.NVarChar);
					// 表示No reuses the new MID.
					cls_SQL_localupdate.Insert_Update("表示No", int_cert_MID, SqlDbType.Int);
					cls_SQL_localupdate.Insert_Update("証明書MID", int_cert_MID, SqlDbType.Int);
					cls_SQL_localupdate.Insert_Update("証明書タイプ", 1, SqlDbType.SmallInt);
					cls_SQL_localupdate.Insert_Update("パスフレーズ", "null", SqlDbType.Udt);
					cls_SQL_localupdate.Insert_Update("証明書発行機関", cls_cert.str_issuer_all, SqlDbType.NVarChar);
					cls_SQL_localupdate.Insert_Update("所有者", class_Standard_LorviDorFunction_Aggregate.Left(cls_cert.str_inner_all, 128), SqlDbType.NVarChar);
					cls_SQL_localupdate.Insert_Update("証明書フィンガプリント", cls_cert.str_thumbprint, SqlDbType.NVarChar);
					cls_SQL_localupdate.Insert_Update("シリアルナンバー", cls_cert.str_serial_number, SqlDbType.NVarChar);
					cls_SQL_localupdate.Insert_Update("開始有効期限", cls_cert.dtt_valid_from.ToString("yyyy/MM/dd HH:mm:ss"), SqlDbType.NVarChar);
					cls_SQL_localupdate.Insert_Update("終了有効期限", cls_cert.dtt_valid_To.ToString("yyyy/MM/dd HH:mm:ss"), SqlDbType.NVarChar);
					cls_SQL_localupdate.Insert_Update("備考", "null", SqlDbType.Udt);
					cls_SQL_localupdate.Insert_Update_from("証明書M");
				}

				cls_SQL_Local.Insert_Update("証明書MID", int_cert_MID, SqlDbType.Int);
				cls_SQL_Local.Insert_Update("他社証明書標準企業CD", cls_cert.str_company_code, SqlDbType.NVarChar);
				cls_SQL_Local.Insert_Update("他社証明書メールアドレス", cls_cert.str_mail_address, SqlDbType.NVarChar);
			} else {
				// Without a ready certificate, a fresh MID is still allocated and stored, so each
				// such save takes the next MID. The standard company code is cleared, and
				// 他社証明書メールアドレス is not written.
				cls_SQL_Local.Insert_Update("証明書MID", int_Get_NewCertMID(), SqlDbType.Int);
				cls_SQL_Local.Insert_Update("他社証明書標準企業CD", "", SqlDbType.NVarChar);
			}

			if (bol_BlandNew) 
				cls_SQL_Local.Insert_Update("BPID", "CINTLT20        ", SqlDbType.NVarChar);
			cls_SQL_Local.Insert_Update("他社メールアドレス", str_mail_address, SqlDbType.NVarChar);
			// A null transfer address is stored as an empty string; str_mail_address is written as
			// it is.
			cls_SQL_Local.Insert_Update("他社転送先メールアドレス１", str_Transfer_mail_address ?? "", SqlDbType.NVarChar);
			if (bol_BlandNew)
				cls_SQL_Local.Insert_Update("他社転送先メールアドレス２", "", SqlDbType.NVarChar);
			if (bol_BlandNew)
				cls_SQL_Local.Insert_Update("他社転送先メールアドレス３", "", SqlDbType.NVarChar);
			if (bol_BlandNew)
				cls_SQL_Local.Insert_Update("建設業許可区分", "　　　　　　　　　　　　第　　　　　　号", SqlDbType.NVarChar);
			if (bol_BlandNew)
				cls_SQL_Local.Insert_Update("建設業許可日", "　　　　年　　月　　日          ", SqlDbType.NVarChar);
			cls_SQL_Local.Insert_Update("会社一覧表示フラグ", (bol_List_Visible ? "1" : "0"), SqlDbType.NVarChar);
			if (bol_BlandNew)
				cls_SQL_Local.Insert_Update("他社代表者氏名", "                            ", SqlDbType.NVarChar);
			if (bol_BlandNew)
				cls_SQL_Local.Insert_Update("備考", "", SqlDbType.NVarChar);
			if (bol_BlandNew)
				cls_SQL_Local.Insert_Update("請求算定方式ＣＤ", "", SqlDbType.NVarChar);

			// New rows pass a null where clause. Updates target the row by CensNo when present,
			// else by company code, matching the test made at the start.
			if (cls_SQL_Local.Insert_Update_from("他社M", (bol_BlandNew) ? null : (string.IsNullOrWhiteSpace(str_CensNo)) ? "他社CD = '" + str_SQL_Escape(str_company_code) + "'" : "CensNo = '" + str_SQL_Escape(str_CensNo) + "'"))
				return (bol_BlandNew) ? 0 : 1;
			else
				return -1;
		}

		/// <summary>
		/// Allocates one above the largest certificate MID found in 自社M, 他社M, 証明書M and the ID管理
		/// counter, so it cannot collide with any of them. For example, maxima of 3, 7, 5 and 9
		/// give 10. If every maximum is zero or below, it returns 1, the first MID.
		/// </summary>
		private int int_Get_NewCertMID() {
			List<int> l_int = new List<int>();
			l_int.Add(class_Standard_LorviDorFunction_Aggregate.int_Parse(cls_SQL_Local.SQL_Result_OneCell("select max(証明書MID) from 自社M")));
			l_int.Add(class_Standard_LorviDorFunction_Aggregate.int_Parse(cls_SQL_Local.SQL_Result_OneCell("select max(証明書MID) from 他社M")));
			l_int.Add(class_Standard_LorviDorFunction_Aggregate.int_Parse(cls_SQL_Local.SQL_Result_OneCell("select max(証明書MID) from 証明書M")));
			l_int.Add(class_Standard_LorviDorFunction_Aggregate.int_Parse(cls_SQL_Local.SQL_Result_OneCell("select max(IDカウンタ) from ID管理 where テーブル名称 = '証明書Ｍ'")));
			if (class_Standard_LorviDorFunction_Aggregate.int_Max(l_int) <= 0 )
				return 1;
			else
				return class_Standard_LorviDorFunction_Aggregate.int_Max(l_int) + 1;
		}

		/// <summary>
		/// Doubles single quotes for use inside quoted SQL literals; for example, O'Hara becomes
		/// O''Hara. Null stays null.
		/// </summary>
		private static string str_SQL_Escape(string str_Value) {
			return str_Value == null ? null : str_Value.Replace("'", "''");
		}

		/// <summary>
		/// Chooses the column the (e, Value) constructor filters on.
		/// </summary>
		public enum e_WhereType {
			CensNo,
			company_code,
		};
	}
	/// <summary>
	/// JalleLioDB上の起動ログ情報
	/// </summary>
	public class class_t_run_log {
		/// <summary>
		/// Holds one run-log row as plain properties with no behavior. The DateTime and long
		/// members stay at DateTime.MinValue and 0 until set.
		/// </summary>
		public long lng_run_log_id { get; set; }
		public string str_censno { get; set; }
		public DateTime dtt_start_time { get; set; }
		public DateTime dtt_end_time { get; set; }
		public string str_execute_assembly { get; set; }
		public string str_jallelio_version { get; set; }
		public string str_assembly_version { get; set; }
		public string str_uuid { get; set; }
		public string str_os_name { get; set; }
		public string str_os_bit { get; set; }
		public string str_cpu_name { get; set; }
		public long lng_total_visible_memory { get; set; }
		public long lng_total_virtual_memory { get; set; }
		public string str_computer_name { get; set; }
		public string str_pc_maker { get; set; }
		public string str_pc_model { get; set; }
		public string str_pc_identifyingnumber { get; set; }
		public string str_local_ip { get; set; }
		public string str_obmelio_address { get; set; }
		public long lng_ethernet_speed { get; set; }
		public string str_global_ip { get; set; }
		public string str_global_ip_host_name { get; set; }
	}
}

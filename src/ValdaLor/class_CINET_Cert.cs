/*
 * Loads an X.509 certificate from a file, a byte array or an existing collection, reads company,
 * key and validity details from the last certificate's Subject and Issuer, and matches it against
 * certificate tables in the cloud database. Each constructor runs setup once.
 * fn_class_CINET_Cert_SetUp resets the parsed fields and imports the data, asking for a password
 * in a dialog when the PKCS#12 password is wrong. fn_x509_Set then fills the fields and looks up
 * the registration, root group and private-key codes. int_Cert_Insert later writes the
 * certificate, its root and intermediate certificates, and the certificate holding a key into
 * m_cert, m_root_group, m_cert_root and m_cert_private. Export methods write the collection or a
 * rebuilt chain to disk, and str_der_FileName looks a serial number up in a text definition file.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Linq;
using System.Text;
using System.IO;
using System.Data.SqlClient;
using System.Windows.Forms;
using GalveVia;
using System.Data;

namespace ValdaLor
{
	/// <summary>
	/// An instance whose bol_Stanby is false has not finished setup. The file and byte-array
	/// constructors can return before setup runs, which leaves x509_cert null and every other
	/// member at its type default.
	/// </summary>
	public class class_CINET_Cert
	{
		/// <summary>
		/// All database work in this class goes through this object. Queries are assembled through
		/// p_str_SQL and run by dttb_SQL_Select. Writes stage columns with Insert_Update and then
		/// call Insert_Update_from, and generated codes are read back from cls_dttb_Result.
		/// </summary>
		class_JalleLio_Cloud_SQL cls_SQL_Cloud = new class_JalleLio_Cloud_SQL(class_Share.p_str_Cloud_JalleLio_ConnectionString);
		class_SQL cls_SQL_Local = new class_SQL(class_Share.p_str_Local_JalleLio_ConnectionString, 30);
		// ◆◆◆◆◆ プロパティ

		/// <summary>★ インスタンスの準備が終了しているかどうか取得します。</summary>
		public bool bol_Stanby { get; set; }
		/// <summary>★ 登録されている　ＣＩＮＥＴ　公開鍵証明書　バイナリを取得します。</summary>
		public byte[] p_byteA_cert_pkcs7 { get; set; }
		/// <summary>★ 登録されている　ＣＩＮＥＴ　公開鍵証明書を取得します。</summary>
		public X509Certificate2Collection x509_cert { get; private set; }

		/// <summary>★ 公開鍵証明書を発行した会社の法人名を取得します。</summary>
		public string str_company_name { get; set; }
		/// <summary>★ 公開鍵証明書を発行した会社の会社コードを取得します。</summary>
		public string str_company_code { get; set; }
		/// <summary>★ 公開鍵証明書を発行した会社のメールアドレスを取得します。</summary>
		public string str_mail_address { get; set; }
		/// <summary>★ 公開鍵証明書の鍵長を取得します。</summary>
		public Int32 int_publickey_size { get; set; }
		/// <summary>★ 公開鍵証明書の鍵生成アルゴリズムを取得します。</summary>
		public string str_publickey_algorithm { get; set; }
		/// <summary>★ 公開鍵証明書を発行した会社の法人番号を取得します。</summary>
		public string str_houjin_bangou { get; set; }
		/// <summary>★ shaRSA鍵を使用していれば、その担当者部署を取得します。</summary>
		public string str_duties_authority { get; set; }
		/// <summary>★ 公開鍵証明書発行元認証局を取得します。
		/// 最後の証明書から取得します。</summary>
		public string str_issuer { get; set; }
		/// <summary>★ 公開鍵証明書発行元認証局のシリアル番号を取得します。</summary>
		public string str_serial_number { get; set; }
		/// <summary>★ 公開鍵証明書の拇印を取得します。</summary>
		public string str_thumbprint { get; set; }
		/// <summary>★ 公開鍵証明書の有効期間（開始）を取得します。</summary>
		public DateTime dtt_valid_from { get; set; }
		/// <summary>★ 公開鍵証明書の有効期間（終了）を取得します。</summary>
		public DateTime dtt_valid_To { get; set; }
		/// <summary>★ 公開鍵証明書の Ｓｕｂｊｅｃｔ 全体を取得します。</summary>
		public string str_inner_all { get; set; }
		/// <summary>★ 公開鍵証明書の Ｉｓｓｕｅｒ 全体を取得します。</summary>
		public string str_issuer_all { get; set; }

		/// <summary>★ ＬｉｔｅｓＮａｖｉに登録されている　公開鍵証明書登録コード　を取得します。</summary>
		public Int32 int_cert_code {get; set;}
		/// <summary>★ ＬｉｔｅｓＮａｖｉに登録されている　秘密鍵証明書登録コード　を取得します。</summary>
		public Int32 int_cert_private_code { get; set; }
		/// <summary>★ ＬｉｔｅｓＮａｖｉに登録されている　ルート証明書グループコード　を取得します。</summary>
		public Int32 int_root_group_code { get; set; }

		// ◆◆◆◆◆ コンストラクタ

		public class_CINET_Cert()
		{
			// No data and no password are passed, so setup only creates an empty collection, sets
			// the codes to -1, and leaves bol_Stanby false.
			fn_class_CINET_Cert_SetUp();
		}

		/// <summary>★ 電子証明書ファイルから　ＣＩＮＥＴ　公開鍵証明書を取得します。</summary>
		public class_CINET_Cert(string str_cert_Path, string str_PW = null)
		{
			// Only the presence of a password reaches the developer log, never its value.
			if (str_PW != null)
			{
				class_Developer_LorviDor.Console_Write("class_CINET_Cert(string, string) \r\n パスワード有で初期化されました。 \r\n str_cert_Path : " + str_cert_Path);
			}
			class_ArgsCheck cls_ArgsCheck = new class_ArgsCheck("class_CINET_Cert(string, string)");
			// When the file check fails, the constructor returns before setup, so x509_cert stays
			// null. bol_cert_Export tests for that null.
			if (!cls_ArgsCheck.bol_File_check(str_cert_Path)) { return; }
			fn_class_CINET_Cert_SetUp(class_Standard_LorviDorFunction_Aggregate.byteA_Load_From_BinaryFile(str_cert_Path), null, str_PW);
		}

		/// <summary>★ バイト配列から　ＣＩＮＥＴ　公開鍵証明書を取得します。</summary>
		public class_CINET_Cert(byte[] _byteA_cert, string str_PW = null)
		{
			if (str_PW != null) class_Developer_LorviDor.Console_Write("class_CINET_Cert(byte[], string) \r\n パスワード有で初期化されました。");

			// Null or empty input also skips setup entirely, unlike the default constructor, which
			// at least creates an empty collection.
			if ((_byteA_cert == null) || (_byteA_cert.Length == 0)) { return; }
			fn_class_CINET_Cert_SetUp(_byteA_cert, null, str_PW);
		}

		public class_CINET_Cert(X509Certificate2Collection _x509_cert, string str_PW = null)
		{
			if (str_PW != null)
			{
				class_Developer_LorviDor.Console_Write("class_CINET_Cert(X509Certificate2Collection, string) \r\n パスワード有で初期化されました。");
			}
			// The given collection becomes x509_cert itself, so any import during setup adds
			// entries to the caller's collection object.
			fn_class_CINET_Cert_SetUp(null, _x509_cert, str_PW);
		}

		/// <summary>
		/// Resets the parsed fields, imports the data, and calls fn_x509_Set. Every branch treats
		/// the last entry of the collection as the subject certificate.
		/// </summary>
		private void fn_class_CINET_Cert_SetUp(byte[] byteA_Args = null, X509Certificate2Collection x509_Args = null, string str_PW = null)
		{
			x509_cert = new X509Certificate2Collection();
			str_company_name = "";
			str_company_code = "";
			str_mail_address = "";
			int_publickey_size = 0;
			str_publickey_algorithm = "";
			str_houjin_bangou = "";
			str_duties_authority = "";
			str_issuer = "";
			str_serial_number = "";
			str_thumbprint = "";
			dtt_valid_from = new DateTime();
			dtt_valid_To = new DateTime();
			int_cert_code = -1;
			int_root_group_code = -1;
			int_cert_private_code = -1;

			// There is nothing to import, so only the defaults above apply.
			if ((byteA_Args == null) && ( x509_Args == null) && (str_PW == null)) { return; }


			int int_x509_Count = 0;
			try
			{
				// When both a collection and bytes are given, the bytes are added to that
				// collection.
				if (x509_Args != null) x509_cert = x509_Args;
				if (str_PW == null)
				{
					if (byteA_Args != null)
						x509_cert.Import(byteA_Args);
					// An empty collection makes this index -1, and the indexer then throws into
					// the catch below. p_byteA_cert_pkcs7 receives the DER encoding of the last
					// certificate, which is a single certificate and not a PKCS#7 bundle.
					int_x509_Count = x509_cert.Count - 1;
					p_byteA_cert_pkcs7 = x509_cert[int_x509_Count].Export(X509ContentType.Cert);
				}
				else
				{
					if (byteA_Args != null)
						x509_cert.Import(byteA_Args, str_PW, X509KeyStorageFlags.Exportable);
					int_x509_Count = x509_cert.Count - 1;
					p_byteA_cert_pkcs7 = x509_cert[int_x509_Count].Export(X509ContentType.Cert, str_PW);

					// 証明書は、pkcs12データじゃなくて、
					// まだPKCSで暗号化してないので、第2引数パスワードなし
					x509_cert.Import(x509_cert.Export(X509ContentType.Cert, str_PW));
				}

				// In the password branch, the re-import above appends a copy without a private key
				// as the last entry. A PKCS#12 file holding three certificates therefore yields
				// four entries, which is the count fn_Cert_private_Insert requires.
				fn_x509_Set();
			}
			catch (System.Exception e)
			{
				class_Developer_LorviDor.Console_Write("fn_class_CINET_Cert_SetUp", e);

				// Only the invalid-password error opens the password dialog: 0x80070056 (Win32), or
				// under Mono 0x80131430, which it gives for a missing or wrong PKCS#12 password (and
				// for any data it cannot decode); every other failure is logged and leaves the
				// instance with empty fields and bol_Stanby false.
				if (e.HResult == -2147024810 || (e.HResult == -2146233296 && Type.GetType("Mono.Runtime") != null))
				{
					// The dialog is modal. Closing it without pressing OK leaves str_Password
					// null, and the check below returns with the fields still empty.
					using (frm_Cert_PW_Imput frm_cert_PW_imput = new frm_Cert_PW_Imput()) 
					{
						frm_cert_PW_imput.ShowDialog();
						str_PW = frm_cert_PW_imput.str_Password;

						if (string.IsNullOrWhiteSpace(str_PW)) return;

						// The retry repeats the password branch with the entered password. A
						// second failure shows an error message and gives up without asking again.
						try
						{
							if (byteA_Args != null)
								x509_cert.Import(byteA_Args, str_PW, X509KeyStorageFlags.Exportable);
							int_x509_Count = x509_cert.Count - 1;
							p_byteA_cert_pkcs7 = x509_cert[int_x509_Count].Export(X509ContentType.Cert, str_PW);
							x509_cert.Import(x509_cert.Export(X509ContentType.Cert, str_PW));

							fn_x509_Set();
						}
						catch (System.Exception e2)
						{
							class_Developer_LorviDor.Console_Write(e2);
							class_Standard_LorviDorFunction_Aggregate.MsgBox_E("パスワードが違います。");
							return;
						}
					}
				}
				else
				{
					class_Developer_LorviDor.Console_Write("fn_class_CINET_Cert_SetUp", e);
					return;
				}
			}
		}

		/// <summary>
		/// Fills every field from the last certificate, then consults the database for the
		/// registration code, for the root group and chain of a lone certificate, and for the
		/// private-key record. bol_Stanby becomes true only when this runs to the end without
		/// throwing.
		/// </summary>
		private void fn_x509_Set()
		{
			Int32 int_x509_Count = x509_cert.Count - 1;

			str_publickey_algorithm = x509_cert[int_x509_Count].SignatureAlgorithm.FriendlyName;
			str_inner_all = x509_cert[int_x509_Count].Subject;
			str_issuer_all = x509_cert[int_x509_Count].Issuer;

			class_cert_tag_get cls_get_inner = new class_cert_tag_get(str_inner_all);
			class_cert_tag_get cls_get_issuer = new class_cert_tag_get(str_issuer_all);

			// str_GetTag returns null for an absent tag, so these fields can end up null rather
			// than the empty strings set during reset.
			str_company_code = cls_get_inner.str_GetTag(@"OU=CompanyCode-");
			str_mail_address = cls_get_inner.str_GetTag(@"E=");

			// A sha256RSA subject carries the company name in an OU=CPN- part, the corporate
			// number in an OU=CMN- part, and its CN goes to str_duties_authority. Any other
			// algorithm takes the company name from CN.
			if (str_publickey_algorithm == @"sha256RSA")
			{
				str_company_name = cls_get_inner.str_GetTag(@"OU=CPN-");
				str_houjin_bangou = cls_get_inner.str_GetTag(@"OU=CMN-");
				str_duties_authority = cls_get_inner.str_GetTag(@"CN=");
			}
			else
			{
				str_company_name = cls_get_inner.str_GetTag(@"CN=");
			}
			str_issuer = cls_get_issuer.str_GetTag(@"O=");

			int_publickey_size = x509_cert[int_x509_Count].PublicKey.Key.KeySize;
			str_serial_number = x509_cert[int_x509_Count].SerialNumber;
			str_thumbprint = x509_cert[int_x509_Count].Thumbprint;

			dtt_valid_from = x509_cert[int_x509_Count].NotBefore;
			dtt_valid_To = x509_cert[int_x509_Count].NotAfter;

			// 登録済みかどうかチェック
			int_cert_code = int_cert_code_Already();

			// A lone certificate arrives without its chain. When exactly one root group matches
			// its signature algorithm and issuer organization, the collection is rebuilt as root,
			// intermediate, leaf, which is the order int_Cert_root_Insert relies on. Zero or
			// several matches leave the collection as imported and int_root_group_code at -1.
			if (x509_cert.Count == 1)
			{
				// ルート証明書グループを除く証明書の場合
				// ルート情報登録済みかどうかチェック
				cls_SQL_Cloud.p_str_SQL = @"select";
				cls_SQL_Cloud.p_str_SQL = @" root_group_code";
				cls_SQL_Cloud.p_str_SQL = @"from";
				cls_SQL_Cloud.p_str_SQL = @" m_root_group";
				cls_SQL_Cloud.p_str_SQL = @"where";
				// str_SQL_Escape doubles single quotes, for example ab'c becomes ab''c, so the
				// value stays inside its literal.
				cls_SQL_Cloud.p_str_SQL = @"  cert_root_publickey_algorithm = '" + str_SQL_Escape(str_publickey_algorithm) + @"'";
				cls_SQL_Cloud.p_str_SQL = @" and";
				cls_SQL_Cloud.p_str_SQL = @"  cert_root_issuer = '" + str_SQL_Escape(str_issuer) + @"'";

				DataTable dttb_RootGroup = cls_SQL_Cloud.dttb_SQL_Select();

				if (dttb_RootGroup.Rows.Count == 1)
				{
					int_root_group_code = (Int32)dttb_RootGroup.Rows[0][@"root_group_code"];
					x509_cert = new X509Certificate2Collection();
					
					// SHA-1またはSHA256RSA公開鍵ルート証明書登録済み
					cls_SQL_Cloud.p_str_SQL = @"select";
					cls_SQL_Cloud.p_str_SQL = @" a.cert_root_data as 'ルート証明書',";
					cls_SQL_Cloud.p_str_SQL = @" b.cert_root_data as '中間証明書'";
					cls_SQL_Cloud.p_str_SQL = @"from";
					// Priority 0 holds the root and priority 1 the intermediate. The two
					// subqueries join on the group code, giving one row with both certificates
					// when both exist.
					cls_SQL_Cloud.p_str_SQL = @" (select a.root_group_code, a.cert_root_data from m_cert_root a where cert_root_priority = 0 and a.root_group_code = " + int_root_group_code.ToString() + @") a,";
					cls_SQL_Cloud.p_str_SQL = @" (select a.root_group_code, a.cert_root_data from m_cert_root a where cert_root_priority = 1 and a.root_group_code = " + int_root_group_code.ToString() + @") b";
					cls_SQL_Cloud.p_str_SQL = @"where";
					cls_SQL_Cloud.p_str_SQL = @" a.root_group_code = b.root_group_code";

					DataTable dttb_CertRootPlusMiddle = cls_SQL_Cloud.dttb_SQL_Select();
					// Rows[0] throws when the join found nothing, and setup's catch then logs the
					// error. The stored leaf bytes are appended last.
					fn_AddCert(dttb_CertRootPlusMiddle.Rows[0]["ルート証明書"], dttb_CertRootPlusMiddle.Rows[0]["中間証明書"], p_byteA_cert_pkcs7);
				}
			}

			// 秘密鍵情報を証明書取得
			DataTable dttb_CertPrivate = cls_SQL_Cloud.dttb_SQL_Select(@"select * from m_cert_private where cert_code = " + int_cert_code.ToString());
			// Only exactly one m_cert_private row sets the private code; otherwise it stays -1.
			if (dttb_CertPrivate.Rows.Count == 1)
				int_cert_private_code = (Int32)dttb_CertPrivate.Rows[0]["cert_private_code"];

			bol_Stanby = true;
		}

		/// <summary>
		/// Doubles each single quote so the value can sit inside a quoted SQL literal. Null passes
		/// through, and concatenating null into the query yields an empty literal.
		/// </summary>
		private static string str_SQL_Escape(string str_Value)
		{
			return str_Value == null ? null : str_Value.Replace("'", "''");
		}

		/// <summary>
		/// Each argument must be a byte array holding at least one certificate, and only its first
		/// certificate is appended, in argument order. A DBNull or any other type fails the cast
		/// and throws.
		/// </summary>
		private void fn_AddCert(params object[] obj_Target)
		{
			foreach (object obj_Cert in obj_Target)
			{
				X509Certificate2Collection x509_Cert_temp = new X509Certificate2Collection();
				x509_Cert_temp.Import((byte[])obj_Cert);
				x509_cert.Add(x509_Cert_temp[0]);
			}
		}

		/// <summary>
		/// Replaces the collection with the given one and rereads every field and database code
		/// from it.
		/// </summary>
		private void fn_x509_Set(X509Certificate2Collection x509_Args)
		{
			x509_cert = x509_Args;
			fn_x509_Set();
		}


		/// <summary>
		/// With None, PKCS#7 is written to the path as given. Every other value appends its own
		/// extension.
		/// </summary>
		public enum enum_CertExtensionType
		{
			None,
			p7b,
			p7c,
			der,
			sst,
			pfx,
		}

		/// <summary>
		/// Exports the whole collection in the chosen format, appending the extension
		/// unconditionally. A value not listed in the switch returns false.
		/// </summary>
		public bool bol_cert_Export(string str_Save_Path, enum_CertExtensionType _enum_CertExtensionType)
		{
			if (x509_cert == null)
			{
				class_Developer_LorviDor.Console_Write("fn_cert_Export \r\n 電子証明書が空です。");
				return false;
			}

			switch (_enum_CertExtensionType)
			{
				case enum_CertExtensionType.None:
					return class_Standard_LorviDorFunction_Aggregate.Save_byteA_To_BinaryFile(x509_cert.Export(X509ContentType.Pkcs7), str_Save_Path);
				case enum_CertExtensionType.p7b:
					return class_Standard_LorviDorFunction_Aggregate.Save_byteA_To_BinaryFile(x509_cert.Export(X509ContentType.Pkcs7), str_Save_Path + ".p7b");
				case enum_CertExtensionType.p7c:
					return class_Standard_LorviDorFunction_Aggregate.Save_byteA_To_BinaryFile(x509_cert.Export(X509ContentType.Pkcs7), str_Save_Path + ".p7c");
				case enum_CertExtensionType.der:
					return class_Standard_LorviDorFunction_Aggregate.Save_byteA_To_BinaryFile(x509_cert.Export(X509ContentType.Cert), str_Save_Path + ".der");
				case enum_CertExtensionType.sst:
					return class_Standard_LorviDorFunction_Aggregate.Save_byteA_To_BinaryFile(x509_cert.Export(X509ContentType.SerializedCert), str_Save_Path + ".sst");
				case enum_CertExtensionType.pfx:
					return class_Standard_LorviDorFunction_Aggregate.Save_byteA_To_BinaryFile(x509_cert.Export(X509ContentType.Pfx), str_Save_Path + ".pfx");
			}
			return false;
		}

		/// <summary>
		/// Unlike bol_cert_Export, this builds its output from p_byteA_cert_pkcs7 and the database,
		/// and adds the extension only when the path lacks it. Only p7b, p7c and der are handled.
		/// Any other type, and any exception such as missing root rows, returns false.
		/// </summary>
		public bool bol_cert_Multi_Export(string str_Save_Path, enum_CertExtensionType _enum_CertExtensionType)
		{
			string str_ext = "";
			try
			{
				X509Certificate2Collection x509_Collection = new X509Certificate2Collection();
				x509_Collection.Import(p_byteA_cert_pkcs7);
				switch (_enum_CertExtensionType)
				{
					// The p7b case stacks root (priority 0), intermediate (priority 1) and the
					// first certificate of the stored bytes into one PKCS#7 bundle. It depends on
					// int_root_group_code having been set during setup.
					case enum_CertExtensionType.p7b:
						if (Path.GetExtension(str_Save_Path) != ".p7b") str_ext = ".p7b";
						X509Certificate2Collection x509_Collection2 = new X509Certificate2Collection();
						x509_Collection = new X509Certificate2Collection();
						x509_Collection.Import((byte[])cls_SQL_Cloud.dttb_SQL_Select(@"select * from m_cert_root where root_group_code = '" + int_root_group_code.ToString() + @"' and cert_root_priority = 0 ").Rows[0][@"cert_root_data"]);
						x509_Collection2.Add(x509_Collection[0]);

						x509_Collection = new X509Certificate2Collection();
						x509_Collection.Import((byte[])cls_SQL_Cloud.dttb_SQL_Select(@"select * from m_cert_root where root_group_code = '" + int_root_group_code.ToString() + @"' and cert_root_priority = 1 ").Rows[0][@"cert_root_data"]);
						x509_Collection2.Add(x509_Collection[0]);

						x509_Collection = new X509Certificate2Collection();
						x509_Collection.Import(p_byteA_cert_pkcs7);
						x509_Collection2.Add(x509_Collection[0]);

						return class_Standard_LorviDorFunction_Aggregate.Save_byteA_To_BinaryFile(x509_Collection2.Export(X509ContentType.Pkcs7), str_Save_Path + str_ext);
					case enum_CertExtensionType.p7c:
						if (Path.GetExtension(str_Save_Path) != ".p7c") str_ext = ".p7c";
						return class_Standard_LorviDorFunction_Aggregate.Save_byteA_To_BinaryFile(x509_Collection.Export(X509ContentType.Pkcs7), str_Save_Path + str_ext);
					case enum_CertExtensionType.der:
						if (Path.GetExtension(str_Save_Path) != ".der") str_ext = ".der";
						return class_Standard_LorviDorFunction_Aggregate.Save_byteA_To_BinaryFile(x509_Collection.Export(X509ContentType.Cert), str_Save_Path + str_ext);
				}
			}
			catch (System.Exception e)
			{
				class_Developer_LorviDor.Console_Write("bol_cert_Multi_Export", e);
				return false;
			}
			return false;
		}

		/// <summary>
		/// Returns the m_cert code for the given bytes, or for p_byteA_cert_pkcs7 when none are
		/// passed. The last certificate's OU=CompanyCode- value and serial number must match
		/// exactly one row. Import failure, or zero or several rows, gives -1. The local x509_cert
		/// and str_company_code hide the instance members, so the instance is left unchanged.
		/// </summary>
		public Int32 int_cert_code_Already(byte[] byteA_Cert = null)
		{
			byteA_Cert = byteA_Cert ?? p_byteA_cert_pkcs7;

			X509Certificate2Collection x509_cert = new X509Certificate2Collection();
			try
			{
				x509_cert.Import(byteA_Cert);
			}
			catch (System.Exception e)
			{
				class_Developer_LorviDor.Console_Write("int_cert_code_Already", e);
				return -1;
			}

			string str_company_code = class_cert_tag_get.str_GetTag(x509_cert[x509_cert.Count - 1].Subject, @"OU=CompanyCode-");
			string str_serial_number = x509_cert[x509_cert.Count - 1].SerialNumber;

			cls_SQL_Cloud.p_str_SQL = @"-- int_cert_code_Already --";
			cls_SQL_Cloud.p_str_SQL = @"select";
			cls_SQL_Cloud.p_str_SQL = @" cert_code";
			cls_SQL_Cloud.p_str_SQL = @"from";
			cls_SQL_Cloud.p_str_SQL = @" m_cert";
			cls_SQL_Cloud.p_str_SQL = @"where";
			cls_SQL_Cloud.p_str_SQL = @" cert_company_code = N'" + str_SQL_Escape(str_company_code) + @"' and ";
			cls_SQL_Cloud.p_str_SQL = @" cert_serial_number = N'" + str_SQL_Escape(str_serial_number) + @"' ";

			DataTable dttb_CertCodeAlready;
			dttb_CertCodeAlready = cls_SQL_Cloud.dttb_SQL_Select();

			if (dttb_CertCodeAlready.Rows.Count == 1)
				return (Int32)dttb_CertCodeAlready.Rows[0][@"cert_code"];
			else
				return -1;
		}

		/// <summary>
		/// Registers the certificate if needed and returns its code. It returns -1 when the m_cert
		/// insert or a root row insert fails. It writes the parsed fields, so it belongs after a
		/// completed setup.
		/// </summary>
		public Int32 int_Cert_Insert()
		{
			int_cert_code = int_cert_code_Already(p_byteA_cert_pkcs7);
			if (int_cert_code == -1)
			{// 登録されている情報ではない場合
				// 電子証明書を　ＤＢ　に登録したい
				cls_SQL_Cloud.Insert_Update(@"cert_company_code", str_company_code, SqlDbType.NVarChar);
				cls_SQL_Cloud.Insert_Update(@"cert_company_name", str_company_name, SqlDbType.NVarChar);
				cls_SQL_Cloud.Insert_Update(@"cert_mail_address", str_mail_address, SqlDbType.NVarChar);
				cls_SQL_Cloud.Insert_Update(@"cert_publickey_size", int_publickey_size, SqlDbType.NVarChar);
				cls_SQL_Cloud.Insert_Update(@"cert_publickey_algorithm", str_publickey_algorithm, SqlDbType.NVarChar);
				cls_SQL_Cloud.Insert_Update(@"cert_houjin_bangou", str_houjin_bangou, SqlDbType.NVarChar);
				cls_SQL_Cloud.Insert_Update(@"cert_duties_authority", str_duties_authority, SqlDbType.NVarChar);
				cls_SQL_Cloud.Insert_Update(@"cert_issuer", str_issuer, SqlDbType.NVarChar);
				cls_SQL_Cloud.Insert_Update(@"cert_serial_number", str_serial_number, SqlDbType.NVarChar);
				cls_SQL_Cloud.Insert_Update(@"cert_thumbprint", str_thumbprint, SqlDbType.NVarChar);
				cls_SQL_Cloud.Insert_Update(@"cert_valid_from", dtt_valid_from, SqlDbType.NVarChar);
				cls_SQL_Cloud.Insert_Update(@"cert_valid_to", dtt_valid_To, SqlDbType.NVarChar);
				cls_SQL_Cloud.Insert_Update(@"cert_data", p_byteA_cert_pkcs7, SqlDbType.Image);

				if (!cls_SQL_Cloud.Insert_Update_from(@"m_cert", null, true))
				{ // 登録できなかった場合
					class_Developer_LorviDor.Console_Write("int_Cert_Insert : m_cert \r\n\r\n 登録できませんでした。");
					return -1;
				}
				else
				{ // 電子証明書登録ができた場合
					int_cert_code = (int)cls_SQL_Cloud.cls_dttb_Result.Rows[0]["cert_code"];

					return int_Cert_root_Insert();
				}
			}
			else
			{ // 登録されていた場合
				// For an already registered certificate, a chain that was never grouped is stored
				// now; otherwise only a missing private-key record is added.
				if (int_root_group_code == -1 && x509_cert.Count > 1) return int_Cert_root_Insert();
				if (int_cert_private_code == -1) fn_Cert_private_Insert();
				return int_cert_code;
			}
		}

		/// <summary>
		/// Needs at least three entries, with the root at index 0 and the intermediate at index 1;
		/// smaller collections return the code unchanged. A root issuer not yet in m_root_group
		/// gets a new group plus two m_cert_root rows, with priority equal to the index.
		/// Afterwards, ungrouped m_cert rows are linked and the private key is stored.
		/// </summary>
		private Int32 int_Cert_root_Insert()
		{
			if (x509_cert.Count < 3) return int_cert_code;

			cls_SQL_Cloud.p_str_SQL = @"-- int_Cert_root_private_Insert --";
			cls_SQL_Cloud.p_str_SQL = @"select";
			cls_SQL_Cloud.p_str_SQL = @" root_group_code";
			cls_SQL_Cloud.p_str_SQL = @"from";
			cls_SQL_Cloud.p_str_SQL = @" m_root_group";
			cls_SQL_Cloud.p_str_SQL = @"where";
			cls_SQL_Cloud.p_str_SQL = @" cert_root_issuer_all = '" + str_SQL_Escape(x509_cert[0].Issuer) + @"'";

			DataTable dttb_CertRootCodeAlready = cls_SQL_Cloud.dttb_SQL_Select();
			// The lookup uses the full issuer string of index 0. A found group skips every insert
			// below.
			if (dttb_CertRootCodeAlready.Rows.Count == 0)
			{
				cls_SQL_Cloud.Insert_Update(@"cert_root_publickey_algorithm", x509_cert[0].SignatureAlgorithm.FriendlyName, SqlDbType.NVarChar);
				cls_SQL_Cloud.Insert_Update(@"cert_root_issuer", class_cert_tag_get.str_GetTag(x509_cert[0].Issuer, @"O="), SqlDbType.NVarChar);
				cls_SQL_Cloud.Insert_Update(@"cert_root_issuer_all", x509_cert[0].Issuer, SqlDbType.NVarChar);
				cls_SQL_Cloud.Insert_Update_from(@"m_root_group", null, true);

				Int32 root_group_code = (Int32)cls_SQL_Cloud.cls_dttb_Result.Rows[0][@"root_group_code"];

				// インサート情報配列
				for (Int32 int_roop = 0; int_roop < 2; int_roop++)
				{
					cls_SQL_Cloud.Insert_Update(@"root_group_code", root_group_code, SqlDbType.NVarChar);
					cls_SQL_Cloud.Insert_Update(@"cert_root_priority", int_roop, SqlDbType.NVarChar);

					cls_SQL_Cloud.Insert_Update(@"cert_root_thumbprint", x509_cert[int_roop].Thumbprint, SqlDbType.NVarChar);
					cls_SQL_Cloud.Insert_Update(@"cert_root_valid_from", x509_cert[int_roop].NotBefore, SqlDbType.NVarChar);
					cls_SQL_Cloud.Insert_Update(@"cert_root_valid_to", x509_cert[int_roop].NotAfter, SqlDbType.NVarChar);
					cls_SQL_Cloud.Insert_Update(@"cert_root_data", x509_cert[int_roop].Export(X509ContentType.Cert), SqlDbType.Image);

					if (!cls_SQL_Cloud.Insert_Update_from(@"m_cert_root", null, true))
					{// 登録できなかった場合
						class_Standard_LorviDorFunction_Aggregate.MsgBox_E("登録できませんでした。");
						return -1;
					}
				}
			}

			fn_cert_root_code_NullCheck();

			fn_Cert_private_Insert();

			return int_cert_code;
		}

		/// <summary>
		/// Only a four-entry collection without a stored private record qualifies, and the first
		/// certificate whose PrivateKey is non-null is saved. X509ContentType.Cert writes that
		/// certificate's DER form, not its key.
		/// </summary>
		private void fn_Cert_private_Insert()
		{
			if ((x509_cert.Count == 4) && (int_cert_private_code == -1))
			{
				Int32 int_cert_Private = -1;
				// 証明書数分ループ
				for (Int32 int_roop = 0; int_roop < x509_cert.Count; int_roop++)
				{
					if (x509_cert[int_roop].PrivateKey != null)
					{
						// 秘密鍵を持つ証明書のインデックスを保持
						int_cert_Private = int_roop;
						break;
					}
				}

				if (int_cert_Private > -1)
				{
					// 秘密鍵が存在してた場合、
					cls_SQL_Cloud.Insert_Update(@"cert_code", int_cert_code, SqlDbType.Int);
					cls_SQL_Cloud.Insert_Update(@"cert_private_data", x509_cert[int_cert_Private].Export(X509ContentType.Cert), SqlDbType.Image);
					if (cls_SQL_Cloud.Insert_Update_from(@"m_cert_private", null, true)) int_cert_private_code = (Int32)cls_SQL_Cloud.cls_dttb_Result.Rows[0]["cert_private_code"];
				}
			}
		}

		/// <summary>
		/// Rescans all of m_cert, not just this certificate. Each row without root_group_code is
		/// linked to the first m_root_group row whose algorithm and issuer organization equal its
		/// own. Rows with no match stay ungrouped.
		/// </summary>
		private void fn_cert_root_code_NullCheck()
		{
			cls_SQL_Cloud.p_str_SQL = @"-- fn_cert_root_code_NullCheck --";
			cls_SQL_Cloud.p_str_SQL = @"select";
			cls_SQL_Cloud.p_str_SQL = @" cert_code,";
			cls_SQL_Cloud.p_str_SQL = @" cert_publickey_algorithm,";
			cls_SQL_Cloud.p_str_SQL = @" cert_issuer ";
			cls_SQL_Cloud.p_str_SQL = @"from";
			cls_SQL_Cloud.p_str_SQL = @" m_cert ";
			cls_SQL_Cloud.p_str_SQL = @"where";
			cls_SQL_Cloud.p_str_SQL = @" root_group_code is NULL";

			DataTable dttb_AttentionCert = cls_SQL_Cloud.dttb_SQL_Select();

			for (int int_roop = 0; int_roop < dttb_AttentionCert.Rows.Count; int_roop++)
			{
				cls_SQL_Cloud.p_str_SQL = @"-- fn_cert_root_code_NullCheck --";
				cls_SQL_Cloud.p_str_SQL = @"select";
				cls_SQL_Cloud.p_str_SQL = @" root_group_code";
				cls_SQL_Cloud.p_str_SQL = @"from";
				cls_SQL_Cloud.p_str_SQL = @" m_root_group";
				cls_SQL_Cloud.p_str_SQL = @"where";
				cls_SQL_Cloud.p_str_SQL = @"  cert_root_publickey_algorithm = N'" + str_SQL_Escape(dttb_AttentionCert.Rows[int_roop]["cert_publickey_algorithm"].ToString()) + @"'";
				cls_SQL_Cloud.p_str_SQL = @" and";
				cls_SQL_Cloud.p_str_SQL = @"  cert_root_issuer = N'" + str_SQL_Escape(dttb_AttentionCert.Rows[int_roop]["cert_issuer"].ToString()) + @"'";

				DataTable dttb_RootGroup = cls_SQL_Cloud.dttb_SQL_Select();

				if (dttb_RootGroup.Rows.Count > 0)
				{
					cls_SQL_Cloud.Insert_Update(@"root_group_code", dttb_RootGroup.Rows[0]["root_group_code"], SqlDbType.NVarChar);
					cls_SQL_Cloud.Insert_Update_from(@"m_cert", @"cert_code = '" + str_SQL_Escape(dttb_AttentionCert.Rows[int_roop]["cert_code"].ToString()) + @"'", true);
				}
			}
		}

		#region スタティック・メソッド

		/// <summary>
		/// Finds the file name listed for a serial number in the RSMailCert definition file, read
		/// as Shift_JIS. Returns null when the argument check fails, the file is missing or
		/// unreadable, the built serial is empty, or no entry matches.
		/// </summary>
		public static string str_der_FileName(string str_serial_number)
		{
			class_ArgsCheck cls_ArgsCheck = new class_ArgsCheck(@"str_der_FileName");
			if (!cls_ArgsCheck.bol_string_check(str_serial_number)) return null;
			if (!File.Exists(class_Path_And_Name.Def.RSMailCert)) return null;

			string str_RSMailCert;
			try
			{
				using (StreamReader sr = new StreamReader(class_Path_And_Name.Def.RSMailCert, Encoding.GetEncoding(@"Shift_JIS")))
				{
					str_RSMailCert = sr.ReadToEnd();
				}
			}
			catch (System.Exception e)
			{
				class_Developer_LorviDor.Console_Write("str_der_FileName", e);
				return null;
			}

			// The serial passes through str_Replace with a space and both the ASCII and full-width
			// colon before colons are placed again below.
			str_serial_number
				= class_Standard_LorviDorFunction_Aggregate.str_Replace(
					str_serial_number
					, @""
					, @" "
					, @":"
					, @"：");

			// A colon follows every second character, so 0A1B2C becomes 0A:1B:2C: and ABC becomes
			// AB:C.
			StringBuilder sb_serial_number = new StringBuilder();
			Int32 int_loop = 0;
			foreach (var item in str_serial_number)
			{
				sb_serial_number.Append(item);
				int_loop++;

				if (int_loop == 2)
				{
					sb_serial_number.Append(':');
					int_loop = 0;
				}
			}

			// Right_Delete is given 1 for the trailing colon that an even-length serial leaves.
			str_serial_number = class_Standard_LorviDorFunction_Aggregate.Right_Delete(sb_serial_number.ToString(), 1);
			if (str_serial_number != @"")
			{
				// An entry is expected as the serial, a line break, then File=. The result is the
				// rest of that File= line, cut at its next line break.
				string str_serial_number2 = str_serial_number + "\r\nFile=";
				Int32 serial_number_pos = str_RSMailCert.IndexOf(str_serial_number2);
				
				if (serial_number_pos >= 0)
				{
					str_RSMailCert = class_Standard_LorviDorFunction_Aggregate.Mid(str_RSMailCert, serial_number_pos + str_serial_number2.Length + 1);
					str_RSMailCert = class_Standard_LorviDorFunction_Aggregate.Right_Delete(str_RSMailCert, str_RSMailCert.Length - str_RSMailCert.IndexOf("\r\n"));
					class_Developer_LorviDor.Console_Write("list_str_der_FileName \r\n str_RSMailCert : " + str_RSMailCert);
					return str_RSMailCert;
				}
				else
				{
					class_Developer_LorviDor.Console_Write("list_str_der_FileName \r\n str_serial_number : " + str_serial_number + "\r\n KEYMANAGE ( RSMailCert.def ) 内に存在しない模様。");
					return null;
				}
			}
			else
			{
				class_Developer_LorviDor.Console_Write("list_str_der_FileName\r\nstr_RSMailCert : 取得できず。");
				return null;
			}
		}
		#endregion

		/// <summary>
		/// Splits a distinguished name such as CN=Name, O=Org, C=JP into its parts and finds a part
		/// by key.
		/// </summary>
		private class class_cert_tag_get
		{
			public String p_str_Target { get; set; }
			public List<String> p_strL_Target { get; set; }

			public class_cert_tag_get(String str_Target)
			{
				String str_temp = "";

				p_strL_Target = new List<string>();
				// カンマ区切りの要素を後ろから走査し、＝を含む要素をリストに入れていく
				foreach (String str_Roop in str_Target.Split(new char[]{','}).Reverse())
				{
					// A piece without = is a fragment of a value that contained a comma. It is
					// held and glued, without the comma, to the next piece on its left, so O=Foo,
					// Inc., C=JP yields O=Foo Inc. and C=JP.
					String str_Roop_trim = str_Roop.Trim();
					if (str_Roop_trim.IndexOf(@"=") >= 0)
					{
						if (str_temp != "")
						{
							str_Roop_trim += str_temp;
							str_temp = "";
						}
						p_strL_Target.Insert(0, str_Roop_trim.Replace("\"", ""));
					}
					else
						str_temp = str_Roop;
				}
				
			}

			/// <summary>
			/// Returns the first part containing the key anywhere, not only at its start, with
			/// every occurrence of the key removed, or null when none matches. For example, key CN=
			/// on part CN=Name gives Name.
			/// </summary>
			public String str_GetTag(String str_Key)
			{
				foreach (String str_Roop in p_strL_Target)
				{
					if (str_Roop.IndexOf(str_Key) >= 0) return str_Roop.Replace(str_Key, "");
				}
				return null;
			}

			/// <summary>
			/// Parses the string and searches it in one call, for single lookups.
			/// </summary>
			public static String str_GetTag(String str_Target, String str_Key)
			{
				class_cert_tag_get cls_class_cert_tag_get = new class_cert_tag_get(str_Target);
				return cls_class_cert_tag_get.str_GetTag(str_Key);
			}
		}

		#region ◆◆◆◆◆証明書パスワード入力

		/// <summary>
		/// Modal password prompt used by setup. str_Password stays null and p_bol_ok false unless
		/// OK is pressed with a non-blank entry.
		/// </summary>
		public class frm_Cert_PW_Imput : Form
		{
			public bool p_bol_ok { get; set; }

			public String str_Password { get; set; }
			private Button btn_ok;
			private TextBox txt_Password;
			private Button btn_PW_mask;

			private System.ComponentModel.IContainer components = null;

			public frm_Cert_PW_Imput()
			{
				this.ShowInTaskbar = false;
				this.MaximizeBox = false;
				this.MinimizeBox = false;
				this.StartPosition = FormStartPosition.CenterScreen;
				InitializeComponent();

				// Locking minimum and maximum to the size laid out by InitializeComponent keeps
				// the window fixed, so InitializeComponent must run first.
				this.MinimumSize = this.Size;
				this.MaximumSize = this.Size;
			}

			public frm_Cert_PW_Imput(Form frm_Main)
			{
				this.ShowInTaskbar = false;
				this.MaximizeBox = false;
				this.MinimizeBox = false;
				InitializeComponent();

				this.MinimumSize = this.Size;
				this.MaximumSize = this.Size;

				// This overload positions the dialog over the given main form through a helper
				// instead of centring it on the screen.
				class_From_Control_DefaultSettings.SubForm_CenterPosition(frm_Main, this);
			}

			private void frm_Cert_PW_Imput_Shown(object sender, EventArgs e)
			{
				txt_Password.Focus();
			}

			private void btn_ok_Click(object sender, EventArgs e)
			{
				// Blank or whitespace-only input is refused with a warning, and the dialog stays
				// open with focus on the text box.
				if (string.IsNullOrWhiteSpace(txt_Password.Text))
				{
					class_Standard_LorviDorFunction_Aggregate.MsgBox_W("パスワードが空欄または空白のみです。");
					txt_Password.Focus();
				}
				else
				{
					p_bol_ok = true;
					str_Password = txt_Password.Text;
					this.Close();
				}
			}

			private void btn_PW_mask_Click(object sender, EventArgs e)
			{
				// Toggles masking: the null character shows the typed text, and an asterisk hides
				// it again.
				if (txt_Password.PasswordChar == '*')
					txt_Password.PasswordChar = '\0';
				else
					txt_Password.PasswordChar = '*';
			}

			private void txt_Password_KeyDown(object sender, KeyEventArgs e)
			{
				// Ctrl+A selects the whole entry, and Enter runs the OK button's own checks
				// through PerformClick.
				if ((e.KeyCode == Keys.A) && e.Control) (sender as TextBox).SelectAll();
				if (e.KeyCode == Keys.Return) btn_ok.PerformClick();
			}

			protected override void Dispose(bool disposing)
			{
				if (disposing && (components != null))
				{
					components.Dispose();
				}
				base.Dispose(disposing);
			}

			/// <summary>
			/// Lays out the mask button, password box and OK button in one row, with the box
			/// starting masked.
			/// </summary>
			private void InitializeComponent()
			{
				System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(frm_Cert_PW_Imput));
				this.btn_ok = new System.Windows.Forms.Button();
				this.txt_Password = new System.Windows.Forms.TextBox();
				this.btn_PW_mask = new System.Windows.Forms.Button();
				this.SuspendLayout();
				// 
				// btn_PW_mask
				// 
				this.btn_PW_mask.Font = new System.Drawing.Font("MS UI Gothic", 8F);
				this.btn_PW_mask.Location = new System.Drawing.Point(12, 10);
				this.btn_PW_mask.Name = "btn_PW_mask";
				this.btn_PW_mask.Size = new System.Drawing.Size(45, 19);
				this.btn_PW_mask.TabIndex = 0;
				this.btn_PW_mask.Text = "表示";
				this.btn_PW_mask.UseVisualStyleBackColor = true;
				this.btn_PW_mask.Click += new System.EventHandler(this.btn_PW_mask_Click);
				// 
				// txt_Password
				// 
				this.txt_Password.Location = new System.Drawing.Point(63, 10);
				this.txt_Password.Name = "txt_Password";
				this.txt_Password.PasswordChar = '*';
				this.txt_Password.Size = new System.Drawing.Size(159, 19);
				this.txt_Password.TabIndex = 1;
				this.txt_Password.KeyDown += new KeyEventHandler(txt_Password_KeyDown);
				// 
				// btn_ok
				// 
				this.btn_ok.Font = new System.Drawing.Font("MS UI Gothic", 8F);
				this.btn_ok.Location = new System.Drawing.Point(228, 10);
				this.btn_ok.Name = "btn_ok";
				this.btn_ok.Size = new System.Drawing.Size(42, 19);
				this.btn_ok.TabIndex = 2;
				this.btn_ok.Text = "OK";
				this.btn_ok.UseVisualStyleBackColor = true;
				this.btn_ok.Click += new System.EventHandler(this.btn_ok_Click);
				// 
				// frm_Cert_PW_Imput
				// 
				this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
				this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
				this.ClientSize = new System.Drawing.Size(280, 37);
				this.Controls.Add(this.btn_PW_mask);
				this.Controls.Add(this.txt_Password);
				this.Controls.Add(this.btn_ok);
				this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
				this.Name = "frm_Cert_PW_Imput";
				this.Text = "電子証明書　パスワード入力";
				this.Shown += new System.EventHandler(this.frm_Cert_PW_Imput_Shown);
				this.ResumeLayout(false);
				this.PerformLayout();
			}
		}


		#endregion
	}
}

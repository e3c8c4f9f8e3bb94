/*
 * Reads, writes and deletes values in one INI file through the Windows profile-string functions,
 * using the path and optional default section set at construction. The value, write and delete
 * overloads that take no section argument use that default section. Separate static helpers work
 * on the text directly, reading and writing files in code page 932. They parse lines into a
 * Section/Key/Value DataTable that can be sorted and written back out, merged into another INI, or
 * re-spaced so a blank line comes before each section header.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using static GalveVia.class_Standard_LorviDorFunction_Aggregate;

namespace GalveVia
{
    #region class_ini:INI関連関数
    /// <summary>
    /// INI系
    /// </summary>
    public class class_ini : IDisposable
    {
        #region DLL Import
        /// <summary>
        /// Fills the StringBuilder with the value of one key, or with the default when the key is
        /// missing; values longer than the buffer are cut off.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetPrivateProfileString")]
        public static extern uint GetPrivateProfileString(
            string str_AppName,
            string str_KeyName,
            string str_Default,
            StringBuilder strb_ReturnedString,
            uint int_Size,
            string str_FileName);

        /// <summary>
        /// Returns the key's value read as an unsigned integer, or the given default when the key
        /// is missing.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetPrivateProfileInt")]
        public static extern uint GetPrivateProfileInt(
            string str_AppName,
            string str_KeyName,
            int int_Default,
            string str_FileName);

        /// <summary>
        /// With a null value the key is deleted, and with a null key the whole section is deleted;
        /// the delete methods below rely on this.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "WritePrivateProfileString")]
        private static extern int WritePrivateProfileString(
             string str_ApplicationName,
             string str_KeyName,
             string str_Value,
             string str_FileName);

        /// <summary>
        /// ANSI entry point taking a raw byte buffer, so the null-separated name lists it returns
        /// survive intact for decoding and splitting.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetPrivateProfileStringA")]
        public static extern uint GetPrivateProfileStringByByteArray(
            string str_ApplicationName,
            string str_KeyName,
            string lpDefault,
            byte[] byteA_Return,
            uint uint_Size,
            string str_FileName);

        #endregion DLL Import

        #region プロパティ
        /// <summary>
        /// INIまでのフルパス
        /// </summary>
        public string p_str_ini_FullPath { get; set; }

        /// <summary>
        /// 使用上のセクション
        /// </summary>
        public string p_str_Section { get; set; }
        #endregion プロパティ

        #region CONSTRUCTOR
        /// <summary>
        /// Set once by Dispose; no member shown here reads it except Dispose(bool).
        /// </summary>
        private bool disposedValue = false;

        /// <summary>
        /// クラス初期化
        /// </summary>
        /// <remarks>コンストラクタ</remarks>
        /// <param name="str_ini_Path">INIファイルのフルパス</param>
        public class_ini(string str_ini_Path, string str_Section = null)
        {
            class_ArgsCheck fnCheck = new class_ArgsCheck("class_ini_IO");
            // On an empty path or a failed file/directory check the object is still built, but
            // both properties stay null and it is marked disposed.
            if (!fnCheck.bol_string_check(str_ini_Path) || !bol_File_And_Directory_Check(str_ini_Path)) { Dispose(); }
            else {
                p_str_ini_FullPath = str_ini_Path;
                p_str_Section = str_Section;
            }
        }
        #endregion

        #region Function

        #region get
        /// <summary>
        /// セクション一覧を配列で取得
        /// </summary>
        /// <remarks>外部から使用する関数</remarks>
        /// <returns>セクション配列</returns>
        public string[] strA_getSectionList() { return strA_GetPrivateProfileStringByByteArray(); }

        /// <summary>
        /// キー一覧を配列で取得
        /// </summary>
        /// <remarks>外部から使用する関数／セクションは任意指定</remarks>
        /// <param name="str_Section">セクション</param>
        /// <returns>キー配列</returns>
        public string[] strA_getKeyList(string str_Section) { return strA_GetPrivateProfileStringByByteArray(str_Section); }

        /// <summary>
        /// セクション内のキー一覧配列，全体のセクション一覧の配列を取得
        /// </summary>
        /// <remarks>内部処理関数</remarks>
        private string[] strA_GetPrivateProfileStringByByteArray(string str_Section = null)
        {
            try
            {
                // 1024 bytes caps the total length of the returned name list.
                byte[] byteA_Ret = new byte[1024];
                // A null key makes the API list names rather than one value: with a null section
                // it lists section names, otherwise the keys of that section.
                uint uint_Ret = GetPrivateProfileStringByByteArray(str_Section, null, "", byteA_Ret, (uint)byteA_Ret.Length, p_str_ini_FullPath);
                // Names come back separated by null characters; dropping one trailing character
                // lets Split yield just the names. When nothing is found uint_Ret is 0, so the
                // count is -1, GetString throws and the catch returns an empty array.
                return Encoding.Default.GetString(byteA_Ret, 0, (int)uint_Ret - 1).Split('\0');
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write(ex);
                return new string[0];
            }
        }

        /// <summary>
        /// 指定したセクション-キーに対する値取得
        /// </summary>
        /// <remarks>外部から使用する関数（値はstring型で返却する）</remarks>
        /// <param name="str_Section">セクション</param>
        /// <param name="str_Key">キー</param>
        /// <returns>指定したセクション-キーに対する値</returns>
        public string str_getValue(string str_Section, string str_Key)
        {
            // A missing key and a key with an empty value both come back as "".
            var str_Value = new StringBuilder(1024);
            GetPrivateProfileString(str_Section, str_Key, "", str_Value, Convert.ToUInt32(str_Value.Capacity), p_str_ini_FullPath);
            return str_Value.ToString();
        }
        /// <summary>
        /// Same as above but reads from p_str_Section.
        /// </summary>
        public string str_getValue(string str_Key)
        {
            var str_Value = new StringBuilder(1024);
            GetPrivateProfileString(p_str_Section, str_Key, "", str_Value, Convert.ToUInt32(str_Value.Capacity), p_str_ini_FullPath);
            return str_Value.ToString();

        }

        /// <summary>
        /// 指定したセクション-キーに対する値取得（整数値のみ）
        /// </summary>
        /// <remarks>外部から使用する関数</remarks>
        /// <param name="str_Section">取得セクション</param>
        /// <param name="str_Key">取得キー</param>
        /// <returns>指定したセクション-キーに対する値</returns>
        public int int_getValue(string str_Section, string str_Key) { return int_Parse(GetPrivateProfileInt(str_Section, str_Key, 0, p_str_ini_FullPath)); }
        /// <summary>
        /// A missing key yields 0, the default passed to GetPrivateProfileInt.
        /// </summary>
        public int int_getValue(string str_Key) { return int_getValue(p_str_Section, str_Key); }
        #endregion get

        #region set
        /// <summary>
        /// 指定したセクション-キーに対する値書き込み（整数値のみ）
        /// </summary>
        /// <remarks>外部から使用する関数</remarks>
        /// <param name="str_Section">セクション</param>
        /// <param name="str_Key">キー</param>
        public void fn_setValue(string str_Section, string str_Key, int int_Value) { fn_setValue(str_Section, str_Key, int_Value.ToString()); }
        /// <summary>
        /// The int is written as its decimal string, e.g. 42 becomes "42".
        /// </summary>
        public void fn_setValue(string str_Key, int int_Value) { fn_setValue(p_str_Section, str_Key, int_Value.ToString()); }

        /// <summary>
        /// 指定したセクション-キーに対する値書き込み
        /// </summary>
        /// <remarks>外部から使用する関数</remarks>
        /// <param name="str_Section">セクション</param>
        /// <param name="str_Key">キー</param>
        public void fn_setValue(string str_Section, string str_Key, string str_Value) { WritePrivateProfileString(str_Section, str_Key, str_Value, p_str_ini_FullPath); }
        public void fn_setValue(string str_Key, string str_Value) { WritePrivateProfileString(p_str_Section, str_Key, str_Value, p_str_ini_FullPath); }
        #endregion set

        #region set_用途別

        /// <summary>
        /// 指定したセクション-キーに対する値が未指定（""）だった場合のみ書き込む
        /// </summary>
        /// <remarks>外部から使用する関数</remarks>
        public void fn_setValue_WritingIfBlank(string str_Section, string str_Key, string str_Value)
        {
            // Because a missing key also reads as "", both absent keys and keys with empty values
            // get written.
            var strValue = str_getValue(str_Section, str_Key);
            if (strValue == "") fn_setValue(str_Section, str_Key, str_Value);
        }
        /// <summary>
        /// 指定したセクション-キーに対する値が未指定（""）だった場合のみ書き込む
        /// </summary>
        /// <remarks>外部から使用する関数</remarks>
        public void fn_setValue_WritingIfBlank(string str_Key, string str_Value)
        {
            fn_setValue_WritingIfBlank(p_str_Section, str_Key, str_Value);
        }
        #endregion set

        #region DELETE

        /// <summary>
        /// 指定したセクション-キーに対する値を削除する
        /// </summary>
        /// <remarks>外部から使用する関数</remarks>
        /// <param name="str_Section">セクション</param>
        /// <param name="str_Key">キー</param>
        public void fn_Key_Delete(string str_Section, string str_Key) { WritePrivateProfileString(str_Section, str_Key, null, p_str_ini_FullPath); }
        /// <summary>
        /// Deletes the key from p_str_Section.
        /// </summary>
        public void fn_Key_Delete(string str_Key) { WritePrivateProfileString(p_str_Section, str_Key, null, p_str_ini_FullPath); }

        /// <summary>
        /// 指定したセクションを削除する
        /// </summary>
        /// <remarks>外部から使用する関数</remarks>
        /// <param name="str_Section">セクション</param>
        public void fn_Section_Delete(string str_Section) { WritePrivateProfileString(str_Section, null, null, p_str_ini_FullPath); }
        /// <summary>
        /// Deletes p_str_Section itself with all its keys.
        /// </summary>
        public void fn_Section_Delete() { WritePrivateProfileString(p_str_Section, null, null, p_str_ini_FullPath); }

        #endregion DELETE


        #region Sort

        /// <summary>
        /// セクション間に改行を整えるメソッド
        /// </summary>
        /// <remarks>外部から直接使用する関数。ファイルパスから直接改行トリートメント</remarks>
        /// <param name="str_Path">INIファイルのフルパス</param>
        /// <returns>true:処理成功, false:処理失敗</returns>
        public static bool bol_ini_Section_CrLf_Adjustment(string str_Path)
        {
            try
            {
                string strAll = string.Empty;
                using (StreamReader sR = new StreamReader(str_Path, Encoding.GetEncoding(932)))
                {
                    // The whole file is read and the reader closed before the writer below
                    // truncates the same path.
                    strAll = sR.ReadToEnd();
                }
                using (StreamWriter sW = new StreamWriter(str_Path, false, Encoding.GetEncoding(932)))
                {
                    // Every line-leading "[" gains a blank line before it, e.g. "a=1\r\n[s]"
                    // becomes "a=1\r\n\r\n[s]". The result is then passed to str_ReplaceLoop with
                    // the triple and double CRLF strings. A header on the file's first line has no
                    // CRLF before it and is left as is.
                    sW.Write(str_ReplaceLoop(strAll.Replace("\r\n[", "\r\n\r\n["), "\r\n\r\n\r\n", "\r\n\r\n"));
                }
                return true;
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write("bol_ini_Section_CrLf_Adjustment", ex);

                return false;
            }
        }

        //インスタンスメソッド用
        public bool bol_ini_Section_CrLf_Adjustment() { return bol_ini_Section_CrLf_Adjustment(p_str_ini_FullPath); }

        /// <summary>
        /// Tells the static helpers whether their string argument is a file path or the INI text
        /// itself.
        /// </summary>
        public enum e_ArgsType
        {
            FilePath,
            Content
        }

        /// <summary>
        /// Which columns the rows are ordered by before being written back; None keeps file order.
        /// </summary>
        public enum e_SortType
        {
            Section_Key,
            Section,
            Key,
            None
        }
        /// <summary>
        /// ソート関数
        /// </summary>
        public static string str_Sort(string str_ini, e_ArgsType e = e_ArgsType.FilePath, e_SortType s = e_SortType.Section)
        {
            // Lines starting with "//" and lines without a usable "=" are dropped while parsing,
            // so they do not appear in the returned or rewritten text.
            System.Data.DataTable dttb_ini = dttb_Create_iniTable(strA_GetIniContent(str_ini, e));
            string strRt = str_Sort(dttb_ini, s);

            // Only a path argument is overwritten; for Content the sorted text is just returned.
            if (e == e_ArgsType.FilePath)
                using (StreamWriter sW = new StreamWriter(str_ini, false, Encoding.GetEncoding(932)))
                {
                    sW.Write(strRt);
                }
            return strRt;
        }
        private static string str_Sort(System.Data.DataTable dttb_ini, e_SortType s)
        {
            // Returns null for no entries; this also keeps CopyToDataTable below from being called
            // on an empty sequence.
            if (dttb_ini.Rows.Count == 0) return null;
            System.Data.DataTable dttb_tmp = new System.Data.DataTable();
            switch (s)
            {
                case e_SortType.Section_Key:
                    // OrderBy is stable, so rows with equal section and key keep their original
                    // relative order.
                    dttb_tmp = (from System.Data.DataRow w in dttb_ini.AsEnumerable()
                                orderby w.Field<string>("Section"), w.Field<string>("Key")
                                select w).CopyToDataTable();
                    break;
                case e_SortType.Section:
                    // Keys keep their file order within each section because the sort is stable.
                    dttb_tmp = (from System.Data.DataRow w in dttb_ini.AsEnumerable()
                                orderby w.Field<string>("Section")
                                select w).CopyToDataTable();
                    break;
                case e_SortType.Key:
                    // Sorting by key alone can interleave sections; the header logic below then
                    // repeats a section header each time it changes back.
                    dttb_tmp = (from System.Data.DataRow w in dttb_ini.AsEnumerable()
                                orderby w.Field<string>("Key")
                                select w).CopyToDataTable();
                    break;
                case e_SortType.None:
                    dttb_tmp = dttb_ini;
                    break;
            }
            // Starting at "" means rows with an empty section, from lines before any header, get
            // no header line at all.
            string str_HeadSec = "";
            System.Text.StringBuilder strb = new System.Text.StringBuilder();
            for (int i = 0; i < dttb_tmp.Rows.Count; i++)
            {
                string str_Sec = dttb_tmp.Rows[i]["Section"].ToString();
                // A header is emitted whenever the section differs from the previous row. For
                // example, Key-sorted rows (B,a),(A,b),(B,c) produce [B] a=, [A] b=, [B] c=.
                if (str_HeadSec != str_Sec)
                {
                    str_HeadSec = str_Sec;
                    // Every header after the first is preceded by a blank line.
                    if (i == 0)
                        strb.AppendLine("[" + str_Sec + "]");
                    else
                        strb.AppendLine("\r\n[" + str_Sec + "]");
                }
                // Written as Key=Value with no spaces added, so text from the parsed line comes
                // back unchanged.
                strb.AppendLine(dttb_tmp.Rows[i]["Key"].ToString() + "=" + dttb_tmp.Rows[i]["Value"].ToString());
            }
            return strb.ToString();
        }

        #endregion Sort


        /// <summary>
        /// iniファイルのマージ関数
        /// </summary>
        public static string str_Merge(string str_Base_ini, e_ArgsType eBase, string str_Target_ini, e_ArgsType eTarget, e_SortType s = e_SortType.Section)
        {
            //マージ先のDataTable
            System.Data.DataTable dttb_Base_ini = dttb_Create_iniTable(strA_GetIniContent(str_Base_ini, eBase));
            //マージ対象のDataTable（まだ無いファイルは空として扱い、下で作成する）
            System.Data.DataTable dttb_Tag_ini = dttb_Create_iniTable(eTarget == e_ArgsType.FilePath && !File.Exists(str_Target_ini) ? null : strA_GetIniContent(str_Target_ini, eTarget));

            //マージ対象のRow数ループ
            for (int i = 0; i < dttb_Base_ini.Rows.Count; i++)
            {
                // Each base entry is looked up in the target by exact Section and Key; this is a
                // linear scan of the target for every base row.
                string str_b_s = dttb_Base_ini.Rows[i]["Section"].ToString();
                string str_b_k = dttb_Base_ini.Rows[i]["Key"].ToString();
                string str_b_v = dttb_Base_ini.Rows[i]["Value"].ToString();

                //target_iniを検索
                var tmp = from System.Data.DataRow row in dttb_Tag_ini.AsEnumerable()
                          let Section = row.Field<string>("Section")
                          let Key = row.Field<string>("Key")
                          where Section == str_b_s && Key == str_b_k
                          select row;


                // With duplicate keys in the target only the first match is considered.
                System.Data.DataRow[] drA = tmp.ToArray();
                // Entries missing from the target are added, so the result is the union of both
                // files.
                if (drA.Length == 0)
                {
                    //　なかったら入れます
                    var drtmp = dttb_Tag_ini.NewRow();
                    drtmp["Section"] = str_b_s;
                    drtmp["Key"] = str_b_k;
                    drtmp["Value"] = str_b_v;
                    dttb_Tag_ini.Rows.Add(drtmp);
                }
                else
                {
                    // An existing target value wins unless it is empty or whitespace, in which
                    // case the base value fills it. For example, target "a=" with base "a=1" gives
                    // "a=1", while target "a=2" stays "2".
                    if (string.IsNullOrWhiteSpace(drA[0]["Value"].ToString())) drA[0]["Value"] = str_b_v;
                }
            }
            // Returns null when both base and target yield no entries.
            string strRt = str_Sort(dttb_Tag_ini, s);

            if (eTarget == e_ArgsType.FilePath)
            {
                //指定されていた場合、上書き保存
                if (str_Target_ini != null)
                {

                    // Calls bol_CreateDirectory on the target's folder before writing, because a
                    // target file that did not exist was treated as empty above.
                    class_Standard_LorviDorFunction_Aggregate.bol_CreateDirectory(Path.GetDirectoryName(str_Target_ini), true);


                    // Overwrites the target with the merged, sorted text in code page 932.
                    using (StreamWriter sW = new StreamWriter(str_Target_ini, false, Encoding.GetEncoding(932)))
                    {
                        sW.Write(strRt);
                    }

                }
            }
            return strRt;

        }

        /// <summary>
        /// Returns the input as lines: read from the file in code page 932, or split from the given
        /// text.
        /// </summary>
        private static string[] strA_GetIniContent(string str_ini, e_ArgsType e)
        {
            switch (e)
            {
                case e_ArgsType.FilePath:
                    return class_Standard_LorviDorFunction_Aggregate.strA_GetLineByFile(str_ini, 932);
                case e_ArgsType.Content:
                    return class_Standard_LorviDorFunction_Aggregate.strA_GetLine(str_ini);
            }
            // Any other enum value gives null, which dttb_Create_iniTable turns into an empty
            // table.
            return null;
        }

        /// <summary>
        /// Builds a Section/Key/Value table, one row per key line, tagged with the most recent
        /// section header.
        /// </summary>
        private static System.Data.DataTable dttb_Create_iniTable(string[] strA_Content)
        {
            System.Data.DataTable dttb_tmp = new System.Data.DataTable("ini");
            dttb_tmp.Columns.Add("Section", typeof(string));
            dttb_tmp.Columns.Add("Key", typeof(string));
            dttb_tmp.Columns.Add("Value", typeof(string));

            // Key lines that appear before any header get the empty section "".
            string str_Section = "";
            if (strA_Content != null && strA_Content.Length > 0)
                foreach (string val in strA_Content)
                {
                    // Skipping whitespace-only lines also guarantees the Substring(0, 1) below has
                    // a character to read.
                    if (string.IsNullOrWhiteSpace(val) || val.StartsWith("//", StringComparison.Ordinal)) continue;
                    if (val.Substring(0, 1) == "[")
                    {
                        // str_Replace gets the header line with "", "[" and "]", and its result
                        // becomes the current section.
                        str_Section = str_Replace(val, "", "[", "]");
                    }
                    else
                    {
                        int rIndex = val.IndexOf("=");
                        // Lines without "=" or starting with "=" are ignored, since they have no
                        // key.
                        if (rIndex <= 0) continue;
                        var drtmp = dttb_tmp.NewRow();
                        drtmp["Section"] = str_Section;
                        drtmp["Key"] = val.Substring(0, rIndex);
                        // Splits at the first "=" with no trimming: "a=b=c" gives key "a" and
                        // value "b=c", and "a = 1" gives key "a " and value " 1".
                        drtmp["Value"] = val.Substring(rIndex + 1);
                        dttb_tmp.Rows.Add(drtmp);
                    }
                }
            return dttb_tmp;
        }


        #endregion

        #region union IDisposable Support
        /// <summary>
        /// Releases nothing; it only records that disposal happened, and repeat calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {

            if (!disposedValue)
            {

                if (disposing)
                {
                }

                disposedValue = true;

            }

        }

        /// <summary>
        /// Called by the constructor itself when the path check fails.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion

    }
    #endregion class_ini:INI関連関数
}

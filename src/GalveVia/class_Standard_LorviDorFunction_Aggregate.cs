/*
 * Static helpers used across the program for string cutting and conversion, lenient number and
 * date parsing, file and folder work, process launching, message boxes, and reads and writes under
 * HKEY_LOCAL_MACHINE. Where a Windows-only path misbehaves under Mono on Linux, the file, process
 * and command helpers check bol_Unix and take a Linux route instead: the trash folder, xdg-open,
 * or single-quoted arguments. Many helpers catch every exception, log it through
 * class_Developer_LorviDor.Console_Write and return false, -1 or null, so callers test the return
 * value rather than catching. The extension class at the end forwards to the static versions so
 * both call styles give the same results.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.VisualBasic.FileIO;
using Strings = Microsoft.VisualBasic.Strings;
using VbStrConv = Microsoft.VisualBasic.VbStrConv;
using Microsoft.Win32;

namespace GalveVia
{
    #region class_Standard_LorviDorFunction_Aggregate:汎用関数の集約
    /// <summary>
    /// 汎用関数の集約（文字列・数値変換・ファイル・プロセス・メッセージ・レジストリ）
    /// </summary>
    public static class class_Standard_LorviDorFunction_Aggregate
    {
        /// <summary>
        /// Shift_JIS（cp932）。バイト数は全角 2、半角 1 で数える
        /// </summary>
        private static Encoding enc_932 { get { return Encoding.GetEncoding(932); } }

        /// <summary>
        /// Windows がマシン環境変数を置くレジストリキー（HKEY_LOCAL_MACHINE 配下）
        /// </summary>
        private const string strC_Registry_SystemEnvironment = @"SYSTEM\CurrentControlSet\Control\Session Manager\Environment";

        #region 文字列
        /// <summary>
        /// 文字列化（null、DBNull は ""）
        /// </summary>
        public static string ToStr(object o) { return o == null || o is DBNull ? "" : o.ToString(); }

        /// <summary>
        /// 文字列を含むか（対象が null なら false）
        /// </summary>
        public static bool bol_Including(string str, string str_Part) { return str != null && str.Contains(str_Part); }

        /// <summary>
        /// 最初の str_From と次の str_To に挟まれた文字列（無ければ ""）
        /// </summary>
        public static string str_Pinch(string str, string str_From, string str_To)
        {
            // A null source is treated as not found, so str_From is only dereferenced once a match
            // exists; an empty str_From matches at 0, so the text starts at the beginning.
            int int_From = str == null ? -1 : str.IndexOf(str_From, StringComparison.Ordinal);
            if (int_From < 0) return "";
            // str_To is searched only after the end of str_From, so the two markers never overlap.
            // For "a[b]c" with "[" and "]", the start is 1+1=2, the end is 3, and Substring(2,1)
            // gives "b".
            int_From += str_From.Length;
            int int_To = str.IndexOf(str_To, int_From, StringComparison.Ordinal);
            return int_To < 0 ? "" : str.Substring(int_From, int_To - int_From);
        }

        /// <summary>
        /// 左から n 文字（VB の Left）
        /// </summary>
        public static string Left(string str, int int_Length) { return Strings.Left(str, int_Length); }

        /// <summary>
        /// 右から n 文字（VB の Right）
        /// </summary>
        public static string Right(string str, int int_Length) { return Strings.Right(str, int_Length); }

        /// <summary>
        /// 開始位置（1 始まり）から末尾まで（VB の Mid）
        /// </summary>
        public static string Mid(string str, int int_Start) { return Strings.Mid(str, int_Start); }

        /// <summary>
        /// 右から n 文字を削除
        /// </summary>
        public static string Right_Delete(string str, int int_Length) { return Strings.Left(str, Math.Max(0, Strings.Len(str) - int_Length)); }

        /// <summary>
        /// 指定文字列をすべて削除（null は ""）
        /// </summary>
        public static string Delete(string str, params string[] strA_Delete)
        {
            // Null input returns "" before the loop, so callers can chain further string calls on
            // the result.
            if (str == null) return "";
            foreach (var s in strA_Delete) str = str.Replace(s, "");
            return str;
        }

        /// <summary>
        /// バイト数（cp932）
        /// </summary>
        public static int LengthB(string str) { return str == null ? 0 : enc_932.GetByteCount(str); }

        /// <summary>
        /// 末尾に区切り文字が無ければ付ける
        /// </summary>
        public static string str_EndBackSlash(this string str_Path)
        {
            // This is an extension method, but the class also calls it directly. A path that
            // already ends with the separator is returned unchanged, so calling it twice adds only
            // one separator.
            return str_Path.EndsWith(Path.DirectorySeparatorChar.ToString()) ? str_Path : str_Path + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// 半角に変換（VB の StrConv Narrow）
        /// </summary>
        public static string str_1Byte_Only(string str) { return Strings.StrConv(str, VbStrConv.Narrow, 1041); }

        /// <summary>
        /// 全角に変換（VB の StrConv Wide）
        /// </summary>
        public static string str_2Byte_Only(string str) { return Strings.StrConv(str, VbStrConv.Wide, 1041); }

        /// <summary>
        /// 対象文字列をすべて str_New に置換
        /// </summary>
        public static string str_Replace(string str, string str_New, params string[] strA_Old)
        {
            // Replacements run in array order, and each works on the output of the previous one,
            // so an earlier str_New can be replaced again by a later entry.
            foreach (var s in strA_Old) str = str.Replace(s, str_New);
            return str;
        }

        /// <summary>
        /// str_Old が無くなるまで置換を繰り返す（str_New が str_Old を含む場合は呼び出し元で除外）
        /// </summary>
        public static string str_ReplaceLoop(string str, string str_Old, string str_New)
        {
            while (str.Contains(str_Old)) str = str.Replace(str_Old, str_New);
            // Each pass replaces every occurrence that is not overlapping. The loop repeats until
            // nothing is left, so "aaa" with old "aa" and new "a" becomes "aa" and then "a".
            return str;
        }

        /// <summary>
        /// ダブルクォートで囲む
        /// </summary>
        public static string str_DoubleQuart(string str) { return "\"" + str + "\""; }

        /// <summary>
        /// C# のコメント（// と /* */）を削除。文字列・文字リテラル内はそのまま
        /// </summary>
        /// <param name="bol_CrLfDelete">重複する改行（空行）を削除</param>
        /// <param name="bol_Trim">各行の左右のインデントを削除</param>
        public static string str_CS_PerfectComment_Delete(string str, bool bol_CrLfDelete, bool bol_Trim)
        {
            // A single scan copies code to sb and skips comments. String and char literals are
            // copied as whole units, so comment markers inside them are never seen as comments.
            var sb = new StringBuilder();
            for (int i = 0; i < str.Length;)
            {
                // A line comment is skipped up to, but not including, the line break, so the line
                // itself stays and can later be trimmed or dropped as blank.
                if (str[i] == '/' && i + 1 < str.Length && str[i + 1] == '/') { while (i < str.Length && str[i] != '\r' && str[i] != '\n') i++; continue; }
                if (str[i] == '/' && i + 1 < str.Length && str[i + 1] == '*') { int e = str.IndexOf("*/", i + 2, StringComparison.Ordinal); i = e < 0 ? str.Length : e + 2; continue; }
                // By default one character is copied. j moves further only when a literal starts
                // here.
                int j = i + 1;
                // The literal runs to the next matching quote. In a normal literal a backslash
                // skips the next character, so "a\"b" stays as one literal.
                if (str[i] == '"' || str[i] == '\'')
                {
                    // 逐語的文字列（@"…"）は "" がエスケープ、それ以外は \ がエスケープ
                    bool bol_Verbatim = str[i] == '"' && i > 0 && str[i - 1] == '@';
                    while (j < str.Length && str[j] != str[i]) j += !bol_Verbatim && str[j] == '\\' ? 2 : 1;
                    // j moves past the closing quote. It is clamped so an unterminated literal
                    // copies only to the end of the input.
                    j = Math.Min(j + 1, str.Length);
                    // After a closing quote in a verbatim string, another quote means it was a
                    // doubled "" escape, so the scan goes on to the next quote. For @"a""b" the
                    // literal ends after b.
                    while (bol_Verbatim && j < str.Length && str[j] == '"') { j++; while (j < str.Length && str[j] != '"') j++; j = Math.Min(j + 1, str.Length); }
                }
                // This copies the range from i to j, which is one character or a whole literal.
                sb.Append(str, i, j - i);
                i = j;
            }
            // The newline style is taken from the whole input. If any CRLF is present, splitting
            // is done on CRLF only.
            var str_NewLine = str.Contains("\r\n") ? "\r\n" : "\n";
            IEnumerable<string> strL = sb.ToString().Split(new[] { str_NewLine }, StringSplitOptions.None);
            // Select and Where are lazy. Trimming and blank-line removal run only when Join
            // enumerates the lines.
            if (bol_Trim) strL = strL.Select(s => s.Trim());
            // Lines that were all whitespace or held only a comment are dropped here, whether or
            // not bol_Trim is set.
            if (bol_CrLfDelete) strL = strL.Where(s => s.Trim() != "");
            return string.Join(str_NewLine, strL);
        }

        /// <summary>
        /// XML 文字列をコマンドライン引数 1 つ分に変換（" で囲み、" と直前の \ をエスケープ）
        /// </summary>
        public static string str_ConversionToCommandLineParameter(string str_XML)
        {
            // Backslashes that come right before a quote are doubled and the quote gets its own
            // backslash. Trailing backslashes are doubled so they do not escape the closing quote.
            // This matches the usual Windows argument parsing. For example, x\"y becomes "x\\\"y"
            // and c\ becomes "c\\".
            return "\"" + Regex.Replace(Regex.Replace(str_XML, @"(\\*)""", @"$1$1\"""), @"(\\+)$", "$1$1") + "\"";
        }

        /// <summary>
        /// 改行（CRLF）で分割
        /// </summary>
        public static string[] strA_GetLine(string str) { return str.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None); }

        /// <summary>
        /// ファイルを指定コードページで読み、行に分割
        /// </summary>
        public static string[] strA_GetLineByFile(string str_Path, int int_CodePage) { return File.ReadAllLines(str_Path, Encoding.GetEncoding(int_CodePage)); }

        /// <summary>
        /// 指定文字の出現数
        /// </summary>
        public static int int_CountCharcter(string str, char[] chrA) { return str.Count(c => chrA.Contains(c)); }

        /// <summary>
        /// 改行（CRLF）の数
        /// </summary>
        public static int int_CountCrLf(string str) { return (str.Length - str.Replace("\r\n", "").Length) / 2; }

        /// <summary>
        /// 数字のみか
        /// </summary>
        public static bool bol_RegexIsDecimalOnly(string str) { return str != null && Regex.IsMatch(str, "^[0-9]+$"); }
        #endregion

        #region 変換
        /// <summary>
        /// int 変換（文字列・数値・DBNull 可。変換できなければ 0）
        /// </summary>
        public static int int_Parse(object o)
        {
            // Any value outside the int range, for example "3000000000", gives 0 rather than a
            // wrapped number.
            long lng = lng_Parse(o);
            return lng < int.MinValue || lng > int.MaxValue ? 0 : (int)lng;
        }

        /// <summary>
        /// long 変換（変換できなければ 0）
        /// </summary>
        public static long lng_Parse(object o)
        {
            decimal dec;
            // Parsing goes through decimal with NumberStyles.Any and the current culture, so
            // separators, signs and exponents are accepted. The cast to long truncates toward
            // zero, so "1,234.9" gives 1234. null, DBNull and values outside the long range give
            // 0.
            return decimal.TryParse(ToStr(o).Trim(), NumberStyles.Any, null, out dec) && dec >= long.MinValue && dec <= long.MaxValue ? (long)dec : 0;
        }

        /// <summary>
        /// 日時変換（yyyyMMdd、RFC 5322 の Date、DB の値。変換できなければ MinValue）
        /// </summary>
        public static DateTime dtt_Parse(object o)
        {
            // A value that is already a DateTime, such as a database field, is returned unchanged.
            if (o is DateTime) return (DateTime)o;
            DateTime dtt;
            var str = ToStr(o).Trim();
            // The exact compact digit format is tried first, so an eight-digit string is read as
            // year, month and day and not as a number.
            if (DateTime.TryParseExact(str, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out dtt)) return dtt;
            // "Mon, 1 Jan 2024 10:00:00 +0900 (JST)" → 注釈を外し、+0900 を +09:00 に
            str = Regex.Replace(Regex.Replace(str, @"\s*\([^)]*\)$", ""), @"([+-]\d\d)(\d\d)$", "$1:$2");
            // The current culture is tried first, then the invariant culture. If both fail, the
            // result is DateTime.MinValue, which callers must check for.
            if (DateTime.TryParse(str, out dtt) || DateTime.TryParse(str, CultureInfo.InvariantCulture, DateTimeStyles.None, out dtt)) return dtt;
            return DateTime.MinValue;
        }

        /// <summary>
        /// 最大値
        /// </summary>
        public static int int_Max(List<int> intL) { return intL.Max(); }
        #endregion

        #region ファイル・フォルダ
        /// <summary>
        /// フォルダを作成（親も含む）。作成後に存在すれば true
        /// </summary>
        /// <param name="bol_Option">呼び出し元は常に true（意味は不明のため未使用）</param>
        public static bool bol_CreateDirectory(string str_Path, bool bol_Option = true)
        {
            // CreateDirectory also succeeds when the folder already exists, so an existing folder
            // returns true. bol_Option is not read.
            try { Directory.CreateDirectory(str_Path); return Directory.Exists(str_Path); }
            catch (Exception ex) { class_Developer_LorviDor.Console_Write(ex, System.Reflection.MethodBase.GetCurrentMethod()); return false; }
        }

        /// <summary>
        /// ファイルまたはフォルダが存在するか
        /// </summary>
        public static bool bol_File_And_Directory_Check(string str_Path) { return File.Exists(str_Path) || Directory.Exists(str_Path); }

        /// <summary>
        /// ファイルまたはフォルダ（配下ごと）を削除。成功で true
        /// </summary>
        /// <param name="bol_AllDialogs">true:全ダイアログ表示 false:エラー時のみ</param>
        /// <param name="bol_ErrerDelete">true:完全に削除 false:ごみ箱へ送る</param>
        /// <param name="bol_CancelDelete">true:ダイアログでのキャンセルを失敗（false）とする</param>
        public static bool bol_File_And_Directory_Delete(string str_Path, bool bol_AllDialogs, bool bol_ErrerDelete, bool bol_CancelDelete)
        {
            try
            {
                // Mono の VB ランタイムは SendToRecycleBin でも完全に削除するため、Linux ではデスクトップのごみ箱（freedesktop.org）へ移す
                if (!bol_ErrerDelete && bol_Unix) { MoveToTrash(str_Path); return true; }
                var ui = bol_AllDialogs ? UIOption.AllDialogs : UIOption.OnlyErrorDialogs;
                var recycle = bol_ErrerDelete ? RecycleOption.DeletePermanently : RecycleOption.SendToRecycleBin;
                // With DoNothing, a cancel in the dialog still reaches return true. With
                // ThrowException, the cancel is caught below and returns false.
                var cancel = bol_CancelDelete ? UICancelOption.ThrowException : UICancelOption.DoNothing;
                // Any path that is not a folder is deleted as a file. A path that does not exist
                // throws and returns false.
                if (Directory.Exists(str_Path)) FileSystem.DeleteDirectory(str_Path, ui, recycle, cancel);
                else FileSystem.DeleteFile(str_Path, ui, recycle, cancel);
                return true;
            }
            catch (Exception ex) { class_Developer_LorviDor.Console_Write(ex, System.Reflection.MethodBase.GetCurrentMethod()); return false; }
        }

        /// <summary>
        /// ホームのごみ箱（$XDG_DATA_HOME/Trash）へ移し、復元用の .trashinfo を書く
        /// </summary>
        private static void MoveToTrash(string str_Path)
        {
            // This check comes first, so a missing path fails before any folder or info file is
            // created.
            if (!bol_File_And_Directory_Check(str_Path)) throw new FileNotFoundException(null, str_Path);
            // When XDG_DATA_HOME is not set, the trash is under ~/.local/share/Trash.
            var str_Trash = Path.Combine(Environment.GetEnvironmentVariable("XDG_DATA_HOME") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share"), "Trash");
            Directory.CreateDirectory(Path.Combine(str_Trash, "info"));
            // The trailing separator is trimmed so that a folder path still has a file name. A
            // name already in the trash gets _1, _2 and so on, up to 9999.
            var str_To = str_Get_NotExistName_File(Path.Combine(str_Trash, "files", Path.GetFileName(Path.GetFullPath(str_Path).TrimEnd(Path.DirectorySeparatorChar))), "_", 9999);
            Directory.CreateDirectory(Path.GetDirectoryName(str_To));
            // The info file shares the trashed item's name plus .trashinfo. It stores the
            // URI-escaped original full path and the local deletion time, which lets the desktop
            // restore the item. It is written before the move.
            File.WriteAllText(Path.Combine(str_Trash, "info", Path.GetFileName(str_To) + ".trashinfo"),
                "[Trash Info]\nPath=" + Uri.EscapeUriString(Path.GetFullPath(str_Path)) + "\nDeletionDate=" + DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss") + "\n");
            if (Directory.Exists(str_Path)) Directory.Move(str_Path, str_To); else File.Move(str_Path, str_To);
        }

        /// <summary>
        /// フォルダ配下のファイルサイズ合計（失敗時 -1）
        /// </summary>
        public static long lng_GetDirectorySize(string str_Path)
        {
            try
            {
                // A file gone between listing and measuring counts as 0.
                return Directory.GetFiles(str_Path, "*", System.IO.SearchOption.AllDirectories).Sum(s =>
                {
                    try { return new FileInfo(s).Length; }
                    catch (FileNotFoundException) { return 0L; }
                });
            }
            catch (Exception ex) { Console.WriteLine(ex.Message); return -1; }
        }

        /// <summary>
        /// フォルダを配下ごとコピー（失敗時は例外）
        /// </summary>
        public static void CopyDirectory(string str_From, string str_To)
        {
            // Subfolders are copied by recursion, and each level creates its own target folder, so
            // empty subfolders are copied too. File.Copy does not overwrite, so an existing target
            // file throws.
            Directory.CreateDirectory(str_To);
            foreach (var s in Directory.GetFiles(str_From)) File.Copy(s, Path.Combine(str_To, Path.GetFileName(s)));
            foreach (var s in Directory.GetDirectories(str_From)) CopyDirectory(s, Path.Combine(str_To, Path.GetFileName(s)));
        }

        /// <summary>
        /// 2 ファイルの内容が同じか
        /// </summary>
        public static bool FileCompare(string str_File1, string str_File2)
        {
            // Different lengths return false without reading any content. Otherwise both files are
            // loaded fully into memory and compared byte by byte.
            return new FileInfo(str_File1).Length == new FileInfo(str_File2).Length && File.ReadAllBytes(str_File1).SequenceEqual(File.ReadAllBytes(str_File2));
        }

        /// <summary>
        /// 配下を再帰的に列挙（bol_Directories:フォルダを含める bol_Files:ファイルを含める）
        /// </summary>
        public static IEnumerable<string> strA_GetAllDirectories(string str_Path, string str_Pattern, bool bol_Directories, bool bol_Files)
        {
            // Enumeration is lazy, so the folder and file checks run as the caller iterates.
            // str_Pattern filters both kinds, and with both flags false the result is empty.
            return Directory.EnumerateFileSystemEntries(str_Path, str_Pattern, System.IO.SearchOption.AllDirectories)
                            .Where(s => bol_Directories && Directory.Exists(s) || bol_Files && File.Exists(s));
        }

        /// <summary>
        /// 存在しないファイル名（name.ext、name_1.ext、name_2.ext … 上限 int_Max。無ければ null）
        /// </summary>
        public static string str_Get_NotExistName_File(string str_Path, string str_Separator, int int_Max)
        {
            // The counter goes between the name and the extension. For dir/b.txt with "_" and a
            // limit of 2, the tries are b.txt, b_1.txt and b_2.txt, then null.
            var str_Base = Path.Combine(Path.GetDirectoryName(str_Path), Path.GetFileNameWithoutExtension(str_Path));
            for (int i = 0; i <= int_Max; i++)
            {
                var str = i == 0 ? str_Path : str_Base + str_Separator + i + Path.GetExtension(str_Path);
                // Both files and folders count as taken, so a folder with the candidate name is
                // skipped as well.
                if (!bol_File_And_Directory_Check(str)) return str;
            }
            return null;
        }

        /// <summary>
        /// 存在しないフォルダ名（name、name_1、name_2 … 上限 int_Max。無ければ null）
        /// </summary>
        /// <param name="bol_Create">true なら見つけたフォルダを作成する</param>
        public static string str_Get_NotExistName_Directory(string str_Path, string str_Separator, int int_Max, bool bol_Create)
        {
            for (int i = 0; i <= int_Max; i++)
            {
                // Here the counter is appended to the whole path, because folder names have no
                // extension to keep.
                var str = i == 0 ? str_Path : str_Path + str_Separator + i;
                if (bol_File_And_Directory_Check(str)) continue;
                // The folder is created only for the name that is returned. The check and the
                // creation are separate steps.
                if (bol_Create) Directory.CreateDirectory(str);
                return str;
            }
            return null;
        }

        /// <summary>
        /// バイナリファイルを読み込む
        /// </summary>
        public static byte[] byteA_Load_From_BinaryFile(string str_Path) { return File.ReadAllBytes(str_Path); }

        /// <summary>
        /// バイト配列をファイルに保存。成功で true
        /// </summary>
        public static bool Save_byteA_To_BinaryFile(byte[] byteA, string str_Path)
        {
            // A write failure is logged and returns false instead of throwing.
            try { File.WriteAllBytes(str_Path, byteA); return true; }
            catch (Exception ex) { class_Developer_LorviDor.Console_Write(ex, System.Reflection.MethodBase.GetCurrentMethod()); return false; }
        }

        /// <summary>
        /// ログファイルに追記（UTF-8）
        /// </summary>
        public static void LogTextOutput(string str_Message, string str_Path) { File.AppendAllText(str_Path, str_Message + "\r\n", Encoding.UTF8); }

        /// <summary>
        /// CSV を DataTable（全列 string）に読み込む。bol_Header なら 1 行目を列名にする。
        /// 文字コードは BOM があればそれ、無ければ cp932
        /// </summary>
        public static DataTable dttb_CSV_To_Datatable(string str_Path, string str_TableName, bool bol_Header)
        {
            var dttb = new DataTable(str_TableName);
            // The true argument lets TextFieldParser switch encoding when it finds a BOM. Quoted
            // fields may contain commas.
            using (var parser = new TextFieldParser(str_Path, enc_932, true) { TextFieldType = FieldType.Delimited, HasFieldsEnclosedInQuotes = true })
            {
                parser.SetDelimiters(",");
                while (!parser.EndOfData)
                {
                    var strA = parser.ReadFields();
                    // The first record fixes the number of columns. With bol_Header its values
                    // become column names, so duplicate names throw. Otherwise the columns are
                    // named Column1, Column2 and so on.
                    if (dttb.Columns.Count == 0)
                    {
                        for (int i = 0; i < strA.Length; i++) dttb.Columns.Add(bol_Header ? strA[i] : "Column" + (i + 1), typeof(string));
                        // The header record is not added as data. An empty file gives a table with
                        // no columns and no rows.
                        if (bol_Header) continue;
                    }
                    // A later record with more fields than the first makes Rows.Add throw. A
                    // record with fewer fields leaves the remaining columns as DBNull.
                    dttb.Rows.Add(strA);
                }
            }
            return dttb;
        }
        #endregion

        #region パス・プロセス
        /// <summary>
        /// デスクトップのパス（末尾に区切り文字あり。無ければ作成）
        /// </summary>
        public static string p_str_GetPath_DeskTop
        {
            get
            {
                // GetFolderPath returns "" when the system does not define a desktop folder. In
                // that case the path falls back to Desktop under the user profile.
                var str = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                if (str == "") str = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Desktop");
                // The folder is created on every read, so callers can write into the returned path
                // right away.
                Directory.CreateDirectory(str);
                return str_EndBackSlash(str);
            }
        }

        /// <summary>
        /// 実行ファイルのフォルダ
        /// </summary>
        /// <param name="bol_EndBackSlash">true なら末尾に区切り文字を付ける</param>
        public static string str_ExePath(bool bol_EndBackSlash)
        {
            // Trailing separators are trimmed first, so both choices of bol_EndBackSlash give a
            // consistent result.
            var str = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
            return bol_EndBackSlash ? str_EndBackSlash(str) : str;
        }

        /// <summary>
        /// カレントディレクトリ
        /// </summary>
        public static string p_CurrentDirectory
        {
            get { return Environment.CurrentDirectory; }
            set { Environment.CurrentDirectory = value; }
        }

        /// <summary>
        /// プロセス起動（str_Args が null なら関連付けで開く）。プロセス ID、失敗時 -1
        /// </summary>
        public static int int_ProcessStart(string str_File, string str_Args)
        {
            try
            {
                // Mono 6.8 のシェル実行は xdg-open を見つけても起動しないため、Linux では xdg-open を直接呼ぶ
                if (str_Args == null && bol_Unix) { str_Args = str_UnixQuote(str_File); str_File = "xdg-open"; }
                // Process.Start can return null when the shell passes the file to an already
                // running program. In that case the result is 0, not an ID. The using statement
                // disposes only the Process object, not the started process.
                using (var p = Process.Start(new ProcessStartInfo(str_File, str_Args) { UseShellExecute = str_Args == null }))
                    return p == null ? 0 : p.Id;
            }
            catch (Exception ex) { class_Developer_LorviDor.Console_Write(ex, System.Reflection.MethodBase.GetCurrentMethod()); return -1; }
        }

        /// <summary>
        /// コマンドを ComSpec（無ければ cmd.exe）の /c で実行。
        /// 終了を待ち、bol_Output なら標準出力を返す。それ以外は ""
        /// </summary>
        public static string str_CommandExecute(string str_Command, bool bol_Output, ProcessWindowStyle pws_Style)
        {
            // On Linux the whole command is quoted so that it reaches the /c option as one
            // argument.
            if (bol_Unix) str_Command = str_UnixQuote(str_Command);
            // The interpreter is the path from class_InformationGet.p_str_Get_CommandPath, or
            // cmd.exe when that is null. Start failures are not caught and reach the caller.
            var psi = new ProcessStartInfo(class_InformationGet.p_str_Get_CommandPath ?? "cmd.exe", "/c " + str_Command)
            {
                UseShellExecute = false,
                WindowStyle = pws_Style,
                CreateNoWindow = pws_Style == ProcessWindowStyle.Hidden,
                RedirectStandardOutput = bol_Output,
            };
            using (var p = Process.Start(psi))
            {
                // Standard output is read to the end before waiting. Waiting first can block
                // forever once the child fills the pipe buffer.
                var str = bol_Output ? p.StandardOutput.ReadToEnd() : "";
                p.WaitForExit();
                return str;
            }
        }

        /// <summary>
        /// Linux（Mono）か
        /// </summary>
        private static bool bol_Unix { get { return Environment.OSVersion.Platform == PlatformID.Unix; } }

        /// <summary>
        /// Mono は Linux で引数をシェルの規則で分割する（\ と " が消える）ため、' で囲んで 1 つの引数のまま渡す
        /// </summary>
        private static string str_UnixQuote(string str) { return "'" + str.Replace("'", @"'\''") + "'"; }

        /// <summary>
        /// 関数を int_Count 回実行（例外はそのまま呼び出し元へ）。bol_FunctionWatch なら所要時間を出力
        /// </summary>
        public static void FunctionWatch(Action ac, string str_Message, int int_Count)
        {
            // The reported time is the total for all int_Count runs, not an average. With a count
            // of 0 the action never runs.
            var sw = Stopwatch.StartNew();
            for (int i = 0; i < int_Count; i++) ac();
            if (class_Developer_LorviDor.bol_FunctionWatch) class_Developer_LorviDor.Console_Write(string.Format("{0} : {1}ms", str_Message, sw.ElapsedMilliseconds));
        }
        #endregion

        #region メッセージ
        /// <summary>
        /// エラーメッセージ
        /// </summary>
        public static void MsgBox_E(string str_Message, string str_Title = null) { MessageBox.Show(str_Message, str_Title ?? "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error); }

        /// <summary>
        /// 情報メッセージ
        /// </summary>
        public static void MsgBox_I(string str_Message) { MessageBox.Show(str_Message, "情報", MessageBoxButtons.OK, MessageBoxIcon.Information); }

        /// <summary>
        /// 警告メッセージ
        /// </summary>
        public static void MsgBox_W(string str_Message) { MessageBox.Show(str_Message, "警告", MessageBoxButtons.OK, MessageBoxIcon.Warning); }

        /// <summary>
        /// OK/キャンセルの確認。OK で true
        /// </summary>
        public static bool bol_MsgBox_OKCancel_Q(string str_Message, string str_Title, MessageBoxIcon icon)
        {
            // Closing the dialog without choosing counts as Cancel and returns false. A null title
            // is shown as the default confirmation title.
            return MessageBox.Show(str_Message, str_Title ?? "確認", MessageBoxButtons.OKCancel, icon) == DialogResult.OK;
        }

        /// <summary>
        /// はい/いいえ/キャンセルの確認
        /// </summary>
        public static DialogResult dlr_MsgBox_YesNoCancel_Q(string str_Message, string str_Title, MessageBoxIcon icon)
        {
            return MessageBox.Show(str_Message, str_Title ?? "確認", MessageBoxButtons.YesNoCancel, icon);
        }
        #endregion

        #region レジストリ・環境変数（HKEY_LOCAL_MACHINE）
        /// <summary>
        /// 値を取得（失敗時 null）
        /// </summary>
        public static string str_Get_RegistryValue__HKEY_LOCAL_MACHINE(string str_SubKey, string str_Name, RegistryView view)
        {
            try
            {
                // The view selects which registry view is read, 32-bit or 64-bit. A missing key or
                // value ends in the catch and returns null.
                using (var rk_Base = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
                using (var rk = rk_Base.OpenSubKey(str_SubKey))
                    return rk.GetValue(str_Name).ToString();
            }
            catch { return null; }
        }

        /// <summary>
        /// 値を設定（キーが無ければ作成）。成功で true
        /// </summary>
        public static bool bol_SetRegistry__HKEY_LOCAL_MACHINE(string str_SubKey, string str_Name, string str_Value, RegistryValueKind kind)
        {
            try
            {
                // CreateSubKey creates any missing keys on the path and opens the key for writing.
                // Registry.LocalMachine uses the process's default view, unlike the read above.
                // Denied access returns false.
                using (var rk = Registry.LocalMachine.CreateSubKey(str_SubKey)) rk.SetValue(str_Name, str_Value, kind);
                return true;
            }
            catch (Exception ex) { class_Developer_LorviDor.Console_Write(ex, System.Reflection.MethodBase.GetCurrentMethod()); return false; }
        }

        /// <summary>
        /// 値を 1 つ削除。成功で true
        /// </summary>
        public static bool bol_DeleteRegistry_One__HKEY_LOCAL_MACHINE(string str_SubKey, string str_Name)
        {
            try
            {
                // A missing key or value throws and returns false.
                using (var rk = Registry.LocalMachine.OpenSubKey(str_SubKey, true)) rk.DeleteValue(str_Name);
                return true;
            }
            catch (Exception ex) { class_Developer_LorviDor.Console_Write(ex, System.Reflection.MethodBase.GetCurrentMethod()); return false; }
        }

        /// <summary>
        /// キーを配下ごと削除（HKEY_LOCAL_MACHINE\ から始まる名前）。失敗時のみ str_Message にエラーを入れる
        /// </summary>
        public static bool bol_DeleteRegistry_Key__HKEY_LOCAL_MACHINE(string str_FullKey, ref string str_Message)
        {
            // The prefix is removed wherever it appears, so "HKEY_LOCAL_MACHINE\SOFTWARE\X"
            // becomes "SOFTWARE\X". A missing key returns false and sets the message. On success,
            // str_Message is left unchanged.
            try { Registry.LocalMachine.DeleteSubKeyTree(str_FullKey.Replace(@"HKEY_LOCAL_MACHINE\", "")); return true; }
            catch (Exception ex) { str_Message = ex.Message; return false; }
        }

        /// <summary>
        /// マシン環境変数を取得（無ければ ""）
        /// </summary>
        public static string bol_GetSystemEnvironmentVariable(string str_Name)
        {
            try
            {
                // A missing key gives null, which becomes "". RegistryKey.GetValue expands
                // expandable string values by default, so the result holds expanded paths.
                using (var rk = Registry.LocalMachine.OpenSubKey(strC_Registry_SystemEnvironment)) return ToStr(rk == null ? null : rk.GetValue(str_Name));
            }
            catch { return ""; }
        }

        /// <summary>
        /// マシン環境変数を設定。成功で true
        /// </summary>
        public static bool bol_SetSystemEnvironmentVariable(string str_Name, string str_Value)
        {
            // The value is always stored as a plain string (REG_SZ), whatever kind it had before.
            return bol_SetRegistry__HKEY_LOCAL_MACHINE(strC_Registry_SystemEnvironment, str_Name, str_Value, RegistryValueKind.String);
        }

        /// <summary>
        /// マシン環境変数を削除。失敗時のみ str_Message にエラーを入れる
        /// </summary>
        public static bool bol_DeleteSystemEnvironmentVariable(string str_Name, ref string str_Message)
        {
            try
            {
                // A missing value throws here, so str_Message reports it and false is returned.
                using (var rk = Registry.LocalMachine.OpenSubKey(strC_Registry_SystemEnvironment, true)) rk.DeleteValue(str_Name);
                return true;
            }
            catch (Exception ex) { str_Message = ex.Message; return false; }
        }
        #endregion
    }
    #endregion

    #region class_Standard_LorviDorFunction_Aggregate_Extension:拡張メソッド版
    /// <summary>
    /// 拡張メソッド版（using static では拡張メソッドを単純名で呼べず、同じクラスに両方は置けないため別クラス。
    /// LeftB、IsNullOrWhiteSpace も、using GalveVia と using static の併用で mcs が曖昧と判定しないようこちらに置く）
    /// </summary>
    public static class class_Standard_LorviDorFunction_Aggregate_Extension
    {
        /// <summary>
        /// 文字列化（null、DBNull は ""）
        /// </summary>
        public static string ToStr(this object o) { return class_Standard_LorviDorFunction_Aggregate.ToStr(o); }

        /// <summary>
        /// 指定文字列をすべて削除
        /// </summary>
        public static string Delete(this string str, params string[] strA_Delete) { return class_Standard_LorviDorFunction_Aggregate.Delete(str, strA_Delete); }

        /// <summary>
        /// バイト数（cp932）
        /// </summary>
        public static int LengthB(this string str) { return class_Standard_LorviDorFunction_Aggregate.LengthB(str); }

        /// <summary>
        /// 左から n バイト（cp932）。文字の途中では切らない
        /// </summary>
        public static string LeftB(this string str, int int_Byte)
        {
            // i ends at the first character whose bytes would go past int_Byte. A double-byte
            // character is never split.
            int int_Sum = 0, i = 0;
            // For "aあb" with a limit of 2, "a" brings the sum to 1 and "あ" brings it to 3, which
            // is over the limit, so the result is "a". A limit of 0 or less gives "".
            for (; i < str.Length && (int_Sum += str[i].ToString().LengthB()) <= int_Byte; i++) ;
            return str.Substring(0, i);
        }

        /// <summary>
        /// 要素のいずれかが null または空白のみなら true
        /// </summary>
        public static bool IsNullOrWhiteSpace(this string[] strA) { return strA.Any(s => string.IsNullOrWhiteSpace(s)); }
    }
    #endregion
}

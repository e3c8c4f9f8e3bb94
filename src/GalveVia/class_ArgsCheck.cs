using System;
using System.Data;
using System.IO;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Security;
using System.Security.Principal;
using System.Windows.Forms;

namespace GalveVia
{
/// <summary>
/// 引数チェッカークラスのインスタンス化と利用メソッドの実行
/// </summary>
public class class_ArgsCheck
    {
/// <summary>
/// 引数チェックを調べたいメソッド名を入れてください
/// </summary>
public string str_fnName;

/// <summary>
/// 引数チェックを調べたいメソッド名を入れてください
/// </summary>
/// <param name="_str_fnName">引数チェックを調べたいメソッド名</param>
public class_ArgsCheck(string _str_fnName)
            {
str_fnName = _str_fnName;
            }

/// <summary>
/// 引数チェックを調べたいメソッド名を入れると、引数チェッカークラスをインスタンス化します。
/// </summary>
/// <param name="TryName">（固定） MethodBase.GetCurrentMethod()</param>
public class_ArgsCheck(MethodBase TryName)
        {
// The log prefix for every check is whatever fnInfo returns for the passed method, so pass
// MethodBase.GetCurrentMethod() from the method being checked.
str_fnName = class_Developer_LorviDor.fnInfo(TryName);
        }

/// <summary>
/// 引数に入力したもののいずれかが、 null or ""（空文字）　ならfalse を返します。
/// </summary>
/// <param name="objA_Target">引数に null or "" が入っているならfalse</param>
/// <returns></returns>
public bool bol_check(params object[] objA_Target)
        {
//引数null("")チェック

foreach (object obj in objA_Target)
    {
    // Checks stop at the first failing argument, so only that one is logged. A call with no
    // arguments returns true.
    if (obj == null)
        {
        // The log is written only when bol_ArgsCheck_Console is set. The return value is the same
        // either way.
        if (class_Developer_LorviDor.bol_ArgsCheck_Console) class_Developer_LorviDor.Console_Write(str_fnName + " : 引数の文字列 が null");
        return false;
        }
    // Any object whose ToString() gives empty text fails here, not only strings. An empty
    // StringBuilder, for example, fails, while whitespace such as " " passes.
    if (obj.ToString() == "")
        {
        if (class_Developer_LorviDor.bol_ArgsCheck_Console) class_Developer_LorviDor.Console_Write(str_fnName + " : 引数の文字列 が 空欄");
        return false;
        }
    }

return true;
        }




/// <summary>
/// null or ""（空文字）　ならfalse を返します。
/// </summary>
/// <param name="str_Target"></param>
/// <returns></returns>
public bool bol_string_check(string str_Target)
        {
//引数null("")チェック

if (str_Target == null)
        {
        if (class_Developer_LorviDor.bol_ArgsCheck_Console) class_Developer_LorviDor.Console_Write(str_fnName + " : [string]null");
        return false;
        }

if (str_Target == "")
        {
        if (class_Developer_LorviDor.bol_ArgsCheck_Console) class_Developer_LorviDor.Console_Write(str_fnName + " : [string]空欄");
        return false;
        }

return true;
        }


/// <summary>
/// 空の配列 or 配列内に　null or ""（空文字） or 空白のみ　ならfalse を返します。
/// </summary>
/// <param name="strA_Target"></param>
/// <returns></returns>
public bool bol_stringA_check(string[] strA_Target)
        {
//引数null("")チェック

if (strA_Target.Length == 0)
        {
        if (class_Developer_LorviDor.bol_ArgsCheck_Console) class_Developer_LorviDor.Console_Write(str_fnName + " : 引数なし");
        return false;
        }


foreach (string str_now in strA_Target)
    {
    // Null and "" are tested first so each gets its own message; the whitespace test below then
    // only catches text such as "  " or "\t".
    if (str_now == null)
        {
        if (class_Developer_LorviDor.bol_ArgsCheck_Console) class_Developer_LorviDor.Console_Write(str_fnName + " : 引数の文字列 が null");
        return false;
        }

    if (str_now == "")
        {
        if (class_Developer_LorviDor.bol_ArgsCheck_Console) class_Developer_LorviDor.Console_Write(str_fnName + " : 引数の文字列 が 空欄");
        return false;
        }

    if (String.IsNullOrWhiteSpace(str_now))
        {
        if (class_Developer_LorviDor.bol_ArgsCheck_Console) class_Developer_LorviDor.Console_Write(str_fnName + " : 引数の文字列 が 空白のみ");
        return false;
        }
    }

return true;
        }



/// <summary>
/// 配列 null" or "空 ならfalse を返します。
/// </summary>
/// <param name="byteA_Target"></param>
/// <returns></returns>
public bool bol_byteA_check(byte[] byteA_Target)
        {
//引数null("")チェック

if (byteA_Target == null)
        {
        if (class_Developer_LorviDor.bol_ArgsCheck_Console) class_Developer_LorviDor.Console_Write(str_fnName + " : 引数のbyte[] が null");
        return false;
        }

// A non-null array of length 0 fails, while a single zero byte, new byte[] { 0 }, passes.
if (byteA_Target.Length == 0)
        {
        if (class_Developer_LorviDor.bol_ArgsCheck_Console) class_Developer_LorviDor.Console_Write(str_fnName + " : 引数のbyte[] が 空");
        return false;
        }

return true;
        }


/// <summary>
/// ファイルの存在をチェック　ファイルが無いならfalse を返します。
/// </summary>
/// <param name="str_Path">ファイルのパスを入れてください</param>
/// <returns></returns>
public bool bol_File_check(string str_Path)
        {
//引数未入力チェック

if (!File.Exists(str_Path))
        {
        // File.Exists also returns false for a directory path, a null or empty path, or a path the
        // caller cannot access, so all of these log this message.
        if (class_Developer_LorviDor.bol_ArgsCheck_Console) class_Developer_LorviDor.Console_Write(str_fnName + " : 引数がファイルではない \r\n[" + str_Path + "]");
        return false;
        }

return true;
        }



/// <summary>
/// フォルダの存在をチェック　無いならfalse を返します。
/// </summary>
/// <param name="str_Path">フォルダのパスを入れてください</param>
/// <returns></returns>
public bool bol_Directory_check(string str_Path)
        {
//引数未入力チェック

if (!Directory.Exists(str_Path))
        {
        // Directory.Exists also returns false for a file path, a null or empty path, or a path the
        // caller cannot access.
        if (class_Developer_LorviDor.bol_ArgsCheck_Console) class_Developer_LorviDor.Console_Write(str_fnName + " : 引数がフォルダではない \r\n[" + str_Path + "]");
        return false;
        }

return true;
        }




/// <summary>
/// DataTableオブジェクトが null　or 要素数0　ならfalse を返します。
/// </summary>
/// <param name="dttb_Target">DataTable型の変数</param>
/// <returns></returns>
public bool bol_DataTable_check(DataTable dttb_Target)
        {
//引数未入力チェック

if (dttb_Target == null)
        {
        if (class_Developer_LorviDor.bol_ArgsCheck_Console) class_Developer_LorviDor.Console_Write(str_fnName + " : 引数のDataTableがnull");
        return false;
        }

// A table that has columns but no rows fails here; use bol_DataTable_n_check when an empty table
// is acceptable.
if (dttb_Target.Rows.Count == 0)
        {
        if (class_Developer_LorviDor.bol_ArgsCheck_Console) class_Developer_LorviDor.Console_Write(str_fnName + " : 引数のDataTableの行数が 0");
        return false;
        }

return true;
        }



/// <summary>
/// DataTableオブジェクトが null" ならfalse を返します。
/// </summary>
/// <param name="dttb_Target"></param>
/// <returns></returns>
public bool bol_DataTable_n_check(DataTable dttb_Target)
        {
//引数未入力チェック

if (dttb_Target == null)
        {
        if (class_Developer_LorviDor.bol_ArgsCheck_Console) class_Developer_LorviDor.Console_Write(str_fnName + " : 引数のDataTableがnull");
        return false;
        }

return true;
        }


/// <summary>
/// 値が マイナス（-1以下）　ならfalse を返します。
/// </summary>
/// <param name="int_Target"></param>
/// <returns></returns>
public bool bol_int_minus_check(int int_Target)
        {
//引数未入力チェック

if (int_Target < 0)
        {
        // Zero passes and only negatives fail: 0 returns true, -1 returns false.
        if (class_Developer_LorviDor.bol_ArgsCheck_Console) class_Developer_LorviDor.Console_Write(str_fnName + " : 引数の int が 0未満(-1以下)");
        return false;
        }

return true;
        }

    }

}

/*
 * Optionally points the registry InstallPath at a folder, then loads company data through
 * class_JalleLio and prints it. The notification log is created only outside Mono and is passed to
 * the constructor. The console output covers the own companies with their mail, certificate and
 * staff, then the other companies, the contract number and the notification rows. The exit code is
 * 0 only when jl.p_bol_Stanby is true.
 */
using System;
using System.Data;
using Microsoft.Win32;

namespace ValdaLor.Example
{
    /// <summary>
    /// ValdaLor の使用例: class_JalleLio で会社の情報 (自社・担当者・証明書・他社、契約番号) を読み、見つけた物を表示する。
    /// 使い方: ValdaLor.Example.exe [InstallPath]
    /// 接続先は出力フォルダの ValdaLor.dll.config (SQL Server の代役 127.0.0.1,14330)。InstallPath を渡すと
    /// HKLM\SOFTWARE\GarroBex Corp.\JalleLio の InstallPath に書いてから読む (EuUcw.ini と KEYMANAGE はその下)。
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // Writing under HKLM needs the right to create the key; without it CreateSubKey throws
            // and the example stops there.
            if (args.Length > 0)
                using (var key = Registry.LocalMachine.CreateSubKey(class_Path_And_Name.GetRegistory.strC_JalleLio))
                    key.SetValue("InstallPath", args[0]);

            // 通知マスタは Access の mdb から OLE DB で読む。Mono には OLE DB が無いので、Mono では通知を記録しない
            class_t_notification_log nlog = Type.GetType("Mono.Runtime") == null ? new class_t_notification_log() : null;
            class_JalleLio jl;
            // The filter catches a NullReferenceException only when no log was created; when a log
            // exists, the exception is not caught here.
            try { jl = new class_JalleLio(nlog); }
            catch (NullReferenceException) when (nlog == null)
            {
                Console.WriteLine("読み込めませんでした (EuUcw.ini・接続文字列・ローカル DB を確かめてください)");
                return 1;
            }

            Console.WriteLine("InstallPath: " + class_Path_And_Name.GetRegistory.JalleLio.InstallPath + "  準備: " + jl.p_bol_Stanby);
            foreach (var m in jl.cls_list_jishaM)
            {
                Console.WriteLine("自社 {0} {1} 代表 {2} メール {3} ({4}:{5}) 証明書MID {6}", m.str_company_code, m.str_company_name, m.str_CEO, m.cls_Mail.p_str_Address, m.cls_Mail.p_str_Recv_Server, m.cls_Mail.p_int_Recv_PORT, m.int_cert_MID);
                Console.WriteLine("  証明書: " + (m.cls_cert.bol_Stanby ? m.cls_cert.str_company_code + " " + m.cls_cert.str_company_name + " " + m.cls_cert.str_serial_number + " ～" + m.cls_cert.dtt_valid_To.ToString("yyyy/MM/dd") : "なし"));
                foreach (var t in m.list_jishaTantoshaM)
                    Console.WriteLine("  担当 {0} {1} {2} {3}", t.int_MID, t.str_Name, t.str_Department, t.str_TEL);
            }
            foreach (var t in jl.cls_list_tashaM)
                Console.WriteLine("他社 {0} {1} {2} 一覧表示 {3} 削除区分 {4} 証明書 {5}", t.str_company_code, t.str_company_name, t.str_mail_address, t.bol_List_Visible, t.str_Delete_Type, t.cls_cert.bol_Stanby ? t.cls_cert.str_serial_number : "なし");
            // enum_SetCensNo runs before p_CensNo is read, because the concatenation is evaluated
            // left to right.
            if (jl.p_bol_Stanby)
                Console.WriteLine("契約番号: " + jl.enum_SetCensNo() + " " + jl.p_CensNo);
            if (nlog != null)
                foreach (DataRow r in nlog.dttb_GetUser().Rows) Console.WriteLine("通知 " + string.Join(" ", r.ItemArray));
            return jl.p_bol_Stanby ? 0 : 1;
        }
    }
}

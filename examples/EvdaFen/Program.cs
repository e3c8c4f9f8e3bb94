using System;
using Microsoft.Win32;

namespace EvdaFen.Example
{
    /// <summary>
    /// EvdaFen の使用例: 契約ファイルを GENPON_Read で読む(三つの Check の結果がコンソールと HardEDI の作業フォルダへ出る)。
    /// 使い方: EvdaFen.Example.exe 契約ファイル [InstallPath]
    /// InstallPath を渡すと、HKLM\SOFTWARE\GarroBex Corp.\JalleLio の InstallPath に書いてから読む。
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 1) { Console.WriteLine("使い方: EvdaFen.Example.exe 契約ファイル [InstallPath]"); return 1; }
            if (args.Length > 1)
                using (var key = Registry.LocalMachine.CreateSubKey(ValdaLor.class_Path_And_Name.GetRegistory.strC_JalleLio))
                    key.SetValue("InstallPath", args[1]);
            class_CLContract.GENPON_Read(args[0]);
            return 0;
        }
    }
}

/*
 * Copies files from one or two chosen folders into a new date-named results folder under the
 * desktop path, in one of three modes picked by radio buttons. btn_Run_Click prepares that folder
 * and calls the checked mode's setup method, which checks its inputs on the UI thread, fills the
 * shared cls_strL_Items list and hands its worker routine to fn_bgw_SetAndStart. The worker
 * routine walks that list on a background thread, copying each file and reporting "source -> copy"
 * to the item log and progress bar. p_str_Path_Result and the list must be set before the worker
 * starts, and a new run is refused while one is busy.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;

namespace GalveVia.forms
{
    public partial class frm_Files_MergeRenameDelete : frm_BASE
    {
        /// <summary>
        /// Null until the first run and replaced by each new run; btn_Run_Click checks it so two
        /// runs never overlap.
        /// </summary>
        private BackgroundWorker cls_bgw_Run;
        /// <summary>
        /// Filled on the UI thread by a setup method, then only read by the worker routine it
        /// starts.
        /// </summary>
        private List<string> cls_strL_Items;
        public frm_Files_MergeRenameDelete()
        {
            InitializeComponent();
        }

        private void frm_Files_MergeRenameDelete_Load(object sender, EventArgs e)
        {
            // Setting Checked fires rdb_Merge_CheckedChanged, so the description and the enabled
            // state of Target 2 are set before any click.
            rdb_Merge.Checked = true;
        }

        private void btn_Run_Click(object sender, EventArgs e)
        {
            // Returns without a log line while copying is still under way, so the shared list and
            // result path are not swapped mid-run.
            if (cls_bgw_Run != null && cls_bgw_Run.IsBusy) return;

            // The folder name is appended straight onto the desktop path, with no separator added
            // here.
            p_str_Path_Result = class_Standard_LorviDorFunction_Aggregate.p_str_GetPath_DeskTop + "Files_MergeRenameDelete";

            if (!Directory.Exists(p_str_Path_Result))
            {
                // Only this base folder's creation is checked; if it fails, nothing runs.
                if(class_Standard_LorviDorFunction_Aggregate.bol_CreateDirectory(p_str_Path_Result, true)) fn_SystemLog("結果出力フォルダを作成しました。");
                else
                {
                    fn_SystemLog("結果出力フォルダを作成できませんでした。");
                    return;
                }
            }

            pgb_Run.Value = 0;
            // Each run gets its own subfolder named by the date as yyyyMMdd; the helper is given
            // "_" and 9999 to pick a name not yet taken.
            p_str_Path_Result = class_Standard_LorviDorFunction_Aggregate.str_Get_NotExistName_Directory(p_str_Path_Result + "\\" + DateTime.Now.ToString("yyyyMMdd"), "_", 9999, false);
            class_Standard_LorviDorFunction_Aggregate.bol_CreateDirectory(p_str_Path_Result, true);

            // The three radio buttons share one container, so only one is checked and one mode
            // runs.
            if (rdb_Merge.Checked)                 fn_Merge();
            if (rdb_Rename.Checked)                fn_Rename();
            if (rdb_DeleteRedundant.Checked)       fn_DeleteRedundant();
        }

        private string p_str_Path_Result { get; set; }

        private void fn_Merge()
        {
            var fn_Name = "Merge";
            fn_SystemLog(fn_Name + ":開始");

            // Plain text comparison, so paths that differ only in case or a trailing separator are
            // treated as different folders.
            if(txt_Target_1.Text == txt_Target_2.Text)
            {
                fn_SystemLog("対象の1と2が同じ為処理する必要なし。");
                return;
            }

            if (!Directory.Exists(txt_Target_1.Text))
            {
                fn_SystemLog("対象1が存在しない。");
                return;
            }

            if (!Directory.Exists(txt_Target_2.Text))
            {
                fn_SystemLog("対象2が存在しない。");
                return;
            }

            // Both trees are read recursively and Target 1's files are added first, so on a name
            // clash they keep the plain name and Target 2's get a numbered one.
            var strl_1 = Directory.EnumerateFiles(txt_Target_1.Text, "*.*", SearchOption.AllDirectories).ToList();
            var strl_2 = Directory.EnumerateFiles(txt_Target_2.Text, "*.*", SearchOption.AllDirectories).ToList();

            cls_strL_Items = new List<string>();
            cls_strL_Items.AddRange(strl_1);
            cls_strL_Items.AddRange(strl_2);

            if (cls_strL_Items.Count == 0)
            {
                fn_SystemLog("ファイルが1つもない。");
                return;
            }

            fn_bgw_SetAndStart(new Action(fn_Merge_Main), fn_Name);
        }

        private void fn_Merge_Main()
        {
            foreach (var str_Item in cls_strL_Items)
            {
                // Only the file name is kept, so files from any depth land side by side in the
                // results folder.
                var restPath = p_str_Path_Result + "\\" + Path.GetFileName(str_Item);

                if (File.Exists(restPath)) restPath = class_Standard_LorviDorFunction_Aggregate.str_Get_NotExistName_File(restPath, "_", 9999);

                File.Copy(str_Item, restPath);
                cls_bgw_Run.ReportProgress(0, str_Item + " -> " + restPath);
            }
        }

        private void rdb_Merge_CheckedChanged(object sender, EventArgs e)
        {
            // Only Merge enables Target 2; the other two modes read Target 1 alone.
            txt_Discription.Clear();
            txt_Discription.AppendText("対象1と対象2のフォルダをマージします。"      );
            txt_Discription.AppendText("サブディレクトリが含まれる場合、全てバラバラ(同一階層)にします。");
            txt_Discription.AppendText("マージしたフォルダはデスクトップに作成されます。"              );
            txt_Discription.AppendText("同じ名前のアイテムは連番を作成してコピーされます。"            );

            txt_Target_2.Enabled = true;
        }

        private void fn_Rename()
        {
            var fn_Name = "Rename";
            fn_SystemLog(fn_Name + ":開始");

            if(!Directory.Exists(txt_Target_1.Text))
            {
                fn_SystemLog("対象が存在しない。");
                return;
            }

            cls_strL_Items = Directory.EnumerateFiles(txt_Target_1.Text, "*.*", SearchOption.AllDirectories).ToList();

            if (cls_strL_Items.Count == 0)
            {
                fn_SystemLog("ファイルが1つもない。");
                return;
            }

            fn_bgw_SetAndStart(new Action(fn_Rename_Main), fn_Name);
        }

        private void fn_Rename_Main()
        {
            foreach (var str_Item in cls_strL_Items)
            {
                FileInfo fil = new FileInfo(str_Item);

                String strName_Extension = fil.Extension.ToLower();

                // A file "a.JPG" last written at 09:05:07 becomes "jpg_<yyyyMMdd>_090507.jpg"; a
                // file with no extension becomes "_<yyyyMMdd>_<HHmmss>". Files sharing extension
                // and write second collide and fall to the numbering below.
                var restPath = p_str_Path_Result + "\\" + strName_Extension.Replace(".", "") + "_" + fil.LastWriteTime.ToString("yyyyMMdd_HHmmss") + strName_Extension;

                if (File.Exists(restPath)) restPath = class_Standard_LorviDorFunction_Aggregate.str_Get_NotExistName_File(restPath, "_", 9999);

                File.Copy(str_Item, restPath);
                cls_bgw_Run.ReportProgress(0, str_Item + " -> " + restPath);
            }
        }

        private void rdb_Rename_CheckedChanged(object sender, EventArgs e)
        {
            txt_Discription.Clear();
            txt_Discription.AppendText("対象1のフォルダ内のファイルを'拡張子_更新日時.拡張子'にリネームします。"  );
            txt_Discription.AppendText("リネームしたアイテムが入ったフォルダはデスクトップに作成されます。"      );
            txt_Discription.AppendText("同じ名前になるアイテムは連番を作成してコピーします。"                  );

            txt_Target_2.Enabled = false;
        }

        private void fn_DeleteRedundant()
        {
            var fn_Name = "DeleteRedundant";
            fn_SystemLog(fn_Name + ":開始");

            if(!Directory.Exists(txt_Target_1.Text))
            {
                fn_SystemLog("対象が存在しない。");
                return;
            }

            cls_strL_Items = Directory.EnumerateFiles(txt_Target_1.Text, "*.*", SearchOption.AllDirectories).ToList();

            if (cls_strL_Items.Count == 0)
            {
                fn_SystemLog("ファイルが1つもない。");
                return;
            }

            fn_bgw_SetAndStart(new Action(fn_DeleteRedundant_Main), fn_Name);
        }

        private void fn_DeleteRedundant_Main()
        {
            foreach (var str_Item in cls_strL_Items)
            {
                var restPath = p_str_Path_Result + "\\" + Path.GetFileName(str_Item);

                if (File.Exists(restPath)) restPath = class_Standard_LorviDorFunction_Aggregate.str_Get_NotExistName_File(restPath, "_", 9999);

                // The .Redundant name is built from the already de-duplicated name and then
                // checked for a clash of its own.
                String restPath_Redundant        = restPath + ".Redundant";

                if (File.Exists(restPath_Redundant)) restPath_Redundant = class_Standard_LorviDorFunction_Aggregate.str_Get_NotExistName_File(restPath_Redundant, "_", 9999);

                // The results folder is listed again for every source file, so each file is
                // compared with all copies made so far, .Redundant ones included; the work grows
                // with the square of the file count.
                var strl_Result = Directory.EnumerateFiles(p_str_Path_Result, "*.*", SearchOption.AllDirectories).ToList();

                // Only the first file of a run sees an empty folder, since the run's folder is
                // created fresh.
                if (strl_Result.Count == 0)
                {
                    File.Copy(str_Item, restPath);
                }
                else
                {
                    // Stays true when no earlier copy has the same content; the first match sets
                    // it false, and false sends the file to the .Redundant name.
                    bool bol_Redundant = true;

                    foreach (var str_Result in strl_Result)
                    {
                        if (class_Standard_LorviDorFunction_Aggregate.FileCompare(str_Item, str_Result))
                        {
                            bol_Redundant = false;
                            break;
                        }
                    }

                    if (bol_Redundant) File.Copy(str_Item, restPath);
                    else File.Copy(str_Item, restPath = restPath_Redundant);
                }

                // restPath was reassigned in the duplicate branch, so the log shows the name
                // actually written.
                cls_bgw_Run.ReportProgress(0, str_Item + " -> " + restPath);
            }
        }

        private void rdb_DeleteRedundant_CheckedChanged(object sender, EventArgs e)
        {
            txt_Discription.Clear();
            txt_Discription.AppendText("対象1のサブディレクトリを含むフォルダ内のアイテムについて、"    );
            txt_Discription.AppendText("マトリクス的な比較を行い、"                            );
            txt_Discription.AppendText("中身が同一と判断されたアイテムを拡張子'.Redundant'にします。"  );
            txt_Discription.AppendText("全てのアイテムが入ったフォルダはデスクトップに作成されます。"      );

            txt_Target_2.Enabled = false;
        }

        private void fn_bgw_SetAndStart(Action ac_Main, string str_fnName)
        {
            // The bar moves one step per copied file, so its maximum is the item count and
            // ReportProgress sends 0 as a count-free tick, with the item ("source -> copy") as its state.
            pgb_Run.Maximum = cls_strL_Items.Count;

            // A new worker per run, so handlers from a finished run are never attached to the next
            // one.
            cls_bgw_Run = new BackgroundWorker();
            cls_bgw_Run.WorkerReportsProgress = true;
            cls_bgw_Run.DoWork += (ss, _DoWorkEventArgs) =>
            {
                ac_Main();
            };
            cls_bgw_Run.ProgressChanged += (ss, _ProgressChangedEventArgs) =>
            {
                // Raised on the UI thread because RunWorkerAsync is called from it, so the
                // controls can be touched here; after N reports the bar reaches the Maximum of N.
                pgb_Run.Value++;
                fn_ItemLog((string)_ProgressChangedEventArgs.UserState);
            };
            cls_bgw_Run.RunWorkerCompleted += (ss, _RunWorkerCompletedEventArgs) =>
            {
                // A copy that threw ends the run there, so the log says it failed and why.
                fn_SystemLog(str_fnName + (_RunWorkerCompletedEventArgs.Error == null ? ":完了" : ":失敗 " + _RunWorkerCompletedEventArgs.Error.Message));
            };
            cls_bgw_Run.RunWorkerAsync();
        }

        /// <summary>
        /// The newest entry goes on top: each call rebuilds the whole text with the timestamped
        /// line first.
        /// </summary>
        private void fn_SystemLog(string str_Message) =>     txt_Log_System.Text = "[" + DateTime.Now.ToString("HH:mm:ss.fff") + "]" + str_Message + "\r\n" + txt_Log_System.Text;
        private void fn_ItemLog(string str_Message)   =>     txt_Log_Item.Text   = "[" + DateTime.Now.ToString("HH:mm:ss.fff") + "]" + str_Message + "\r\n" + txt_Log_Item.Text;
    }
}

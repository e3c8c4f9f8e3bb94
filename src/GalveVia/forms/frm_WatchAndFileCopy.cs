/*
 * Watches a folder and its subfolders and copies each file that is created, changed or renamed
 * into a new output folder named by the start time. Start builds the watcher, fixes that output
 * folder in str_ToPath and resets dec_Count. Each event bumps the counter and hands the path to
 * copy, which prefixes the copy with the five-digit number. A failed copy leaves a text file
 * holding the exception message. Stop disposes the watcher so that Start can run again.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.IO;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using System.Reflection.Emit;
using System.Security;
using System.Transactions;
using System.Data.SqlClient;
using System.Dynamic;

namespace GalveVia.forms
{
    public partial class frm_WatchAndFileCopy : frm_BASE
    {

        /// <summary>
        /// Counts events since the last Start, so every copy within one run gets a different
        /// prefix.
        /// </summary>
        decimal dec_Count;

        /// <summary>遠隔監視</summary>
        FileSystemWatcher watcher = null;

        /// <summary>
        /// Output folder for the current run; it is read by copy for every event until the next
        /// Start replaces it.
        /// </summary>
        string str_ToPath;

        public frm_WatchAndFileCopy()
        {
            InitializeComponent();
        }


        /// <summary>
        /// ロード時。
        /// </summary>
        private void frm_WatchAndFileCopy_Load(object sender, EventArgs e)
        {


        }


        /// <summary>
        /// 開始クリック
        /// </summary>
        private void btn_Start_Click(object sender, EventArgs e)
        {
            // A running watcher is kept as it is, so a second Start neither resets the counter nor
            // moves the output folder.
            if (watcher != null)
            {
                lbl_State.Text = "既に開始しています。";
                return;
            }

            // The folder is given to the constructor, so an empty or missing folder throws before
            // the field is set and a later start is not refused.
            watcher = new FileSystemWatcher(txt_FromWatch.Text);
            dec_Count = 0;

            // The trailing backslash lets copy build file paths by plain concatenation.
            str_ToPath = System.IO.Path.Combine(txt_To.Text, "frm_WatchAndFileCopy", System.DateTime.Now.ToString("yyyyMMddHHmmssfff")) + @"\";

            class_Standard_LorviDorFunction_Aggregate.bol_CreateDirectory(str_ToPath, true);

            watcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.Size | NotifyFilters.LastWrite | NotifyFilters.CreationTime;//監視する内容（LastAccess は除く：コピーのための読み取りにも反応し、コピーが止まらなくなる）
            watcher.Filter = "*.*";//全てのファイルを監視
            // Handlers run on the form's thread, so dec_Count++ and the number read in copy are not shared
            // across threads.
            watcher.SynchronizingObject = this;//フォームに通知

            watcher.IncludeSubdirectories = true; //サブディレクトリも含める

            //変更、作成、削除、名前の変更をしたときイベントを発生させる
            //(イベントハンドラの登録)
            Action<object, dynamic> act_Copy = (ss, ee) =>
            {
                dec_Count++;

                copy(ee.FullPath);

            };

            // One lambda serves all four events; for Renamed, FullPath is the new name.
            watcher.Changed += new FileSystemEventHandler(act_Copy);
            watcher.Created += new FileSystemEventHandler(act_Copy);
            watcher.Deleted += new FileSystemEventHandler(act_Copy);
            watcher.Renamed += new RenamedEventHandler(act_Copy);

            //イベントを取得を開始
            watcher.EnableRaisingEvents = true;

            lbl_State.Text = "監視を開始しました。";
        }


        /// <summary>
        /// 停止クリック
        /// </summary>
        private void btn_Stop_Click(object sender, EventArgs e)
        {
            if (watcher == null)
            {
                lbl_State.Text = "既に終了しています。";
                return;
            }

            // Setting the field to null after disposing is what lets the guard in Start allow a
            // fresh watcher.
            watcher.Dispose();
            watcher = null;
            lbl_State.Text = "監視を終了しました。";
        }


        private void btn_Desktop_Click(object sender, EventArgs e)
        {
            // This only fills in the text box; the output folder changes at the next Start.
            txt_To.Text = class_Standard_LorviDorFunction_Aggregate.p_str_GetPath_DeskTop;
        }

        /// <summary>
        /// The caller does not await this async void method, so the event handler returns at the
        /// first await while the file work runs on a pool thread.
        /// </summary>
        public async void copy(string From)
        {
            // The number is read before the await, so each event keeps the number it started with,
            // e.g. dec_Count = 7 gives "00007".
            var str_No = dec_Count.ToString("00000");

            try
            {
                // Folder events are ignored, but a deleted path is no folder and goes on to the
                // copy.
                if (Directory.Exists(From)) { return; }

                await Task.Run(() =>
                {

                    //ファイルコピー
                    var To = str_ToPath + str_No + "_" + System.IO.Path.GetFileName(From);
                    // Copy does not overwrite, and a file already deleted throws here and lands in
                    // the catch.
                    System.IO.File.Copy(From, To);

                    byte[] byt_File;

                    using (System.IO.FileStream fs = new System.IO.FileStream(
                        From,
                        System.IO.FileMode.Open,
                        System.IO.FileAccess.Read))
                    {
                        byt_File = new byte[fs.Length];
                        fs.Read(byt_File, 0, byt_File.Length);
                    }

                    //byte型配列を書く
                    using (System.IO.FileStream fs = new FileStream(To, FileMode.Create, FileAccess.Write))
                    {
                        //書き込む
                        fs.Write(byt_File, 0, byt_File.Length);
                    }

                });
            }
            catch (Exception exc_Msg)
            {
                // With number 00007 and a file a.txt, the error file is 00007_×_a.txt.
                var To_Error = str_ToPath + str_No + "_×_" + System.IO.Path.GetFileName(From);

                using (StreamWriter sw = new StreamWriter(To_Error))
                {
                    sw.WriteLine(exc_Msg.Message);
                }

                return;
            }

        }

    }

}

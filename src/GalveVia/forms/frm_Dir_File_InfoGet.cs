/*
 * Scans a folder given by path and lists either its subfolders with their sizes or its files with
 * name parts, timestamps, text lengths and version fields, as tab-separated rows in a text box. A
 * click checks the path, resets the shared text buffer and counters, and starts a
 * BackgroundWorker. The worker's work handler fills the buffer row by row. The progress handler
 * shows the counters in the title, and the completion handler copies the buffer into the text box.
 * The AllDirectories box decides whether the scan covers every level below the folder or only its
 * top level.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.ComponentModel;
using System.Collections.Generic;
using static GalveVia.class_Standard_LorviDorFunction_Aggregate;

namespace GalveVia.forms
{
    public class frm_Dir_File_InfoGet : frm_BASE
    {
        private System.Windows.Forms.Button btn_run;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txt_result;
        private System.Windows.Forms.CheckBox chk_AllDirectories;
        private System.Windows.Forms.RadioButton rdb_DirectorySize;
        private System.Windows.Forms.RadioButton rdb_FIleInfo;
        private GalveVia_Controls.TextBox_GalbeFen txt_path;
        /// <summary>
        /// A new worker is created for every run. It is kept in a field so that a second click can
        /// see whether the previous run is still busy.
        /// </summary>
        private BackgroundWorker cls_bgw = null;
        /// <summary>
        /// Holds the first line, the header and every row of a run. The worker thread writes it,
        /// and it is read into the text box only in the completion handler, after the work has
        /// finished.
        /// </summary>
        private StringBuilder cls_strb = null;
        /// <summary>
        /// Holds the number of folders or files found for the current run. Together with the
        /// processed count it gives the title text, e.g. Executing... (3/10).
        /// </summary>
        private int cls_int_Total = 0;
        private int cls_int_Count = 0;
        #region Component Designer

        private System.ComponentModel.IContainer components = null;

        #endregion

        public frm_Dir_File_InfoGet()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hands the check box, the path box and the result box to the resize helper constructed on
        /// this form.
        /// </summary>
        private void frm_Dir_File_InfoGet_Load(object sender, EventArgs e)
        {
            class_From_Control_DefaultSettings_instance.Control_Resize_SizeLocation_Change __Control_Resize_SizeLocation_Change = new
                class_From_Control_DefaultSettings_instance.Control_Resize_SizeLocation_Change(this);
            __Control_Resize_SizeLocation_Change.Add_L(chk_AllDirectories, 1D);
            __Control_Resize_SizeLocation_Change.Add_W(txt_path, 1D);
            __Control_Resize_SizeLocation_Change.Add_HW(txt_result, 1D);
        }

        private void txt_result_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+A selects the whole result, so all rows can be copied out in one step.
            if (e.Control && e.KeyCode == Keys.A) ((TextBox)sender).SelectAll();
        }

        private void btn_run_Click(object sender, EventArgs e)
        {
            // Only one scan runs at a time, because a new worker would reset the shared buffer and
            // counters while the old one is still writing to them.
            if (cls_bgw != null && cls_bgw.IsBusy)
            {
                MsgBox_W("実行中です。");
                return;
            }
            String path = txt_path.Text;
            // The path is checked before any state is reset, so an invalid path leaves the
            // previous result and title untouched.
            if (!Directory.Exists(path))
            {
                MsgBox_E("存在するフォルダのPathを指定して下さい。");
                return;
            }
            // The output always starts with a line naming the searched folder, then a header row,
            // then one row per folder or file.
            cls_strb = new StringBuilder();
            cls_strb.AppendLine("検索対象：" + path);
            cls_int_Total = 0;
            cls_int_Count = 0;
            cls_bgw = new BackgroundWorker();
            cls_bgw.WorkerReportsProgress = true;
            cls_bgw.DoWork += (ss, ee) =>
            {
                if (rdb_DirectorySize.Checked)
                {
                    cls_strb.AppendLine(str_AddTab(
                        "フルパス", "フォルダ名", "サイズ"
                    ));
                    string[] strA_FullPath = strA_GetDirectories(path, chk_AllDirectories.Checked);
                    // The total is known before the first row because the whole list is fetched up
                    // front. An enumeration error gives an empty list, so only the first line and
                    // the header appear.
                    cls_int_Total = strA_FullPath.Count();
                    foreach (string str in strA_FullPath)
                    {
                        cls_strb.AppendLine(str_AddTab(
                            str,
                            new DirectoryInfo(str).Name,
                            lng_GetDirectorySize(str).ToString("#,0")
                        ));
                        cls_int_Count++;
                        // The percentage is unused; the progress handler reads the counters
                        // instead.
                        cls_bgw.ReportProgress(0);
                    }
                }
                if (rdb_FIleInfo.Checked)
                {
                    cls_strb.AppendLine(str_AddTab(
                        "FullName", "FullName(Len)", "FullName(LenB)", "FullName(Cut)", "FullName(CutTop)",
                        "DirectoryName", "FolderName", "Name", "WithoutExtension", "Extension",
                        "CreationTime", "LastWriteTime",
                        "Length", "LengthB", "CRLF", 
                        "FileVersion", "FileDescription", "LegalCopyright", "CompanyName",
                        "LegalTrademarks", "Comments", "ProductName", "ProductVersion"
                    ));
                    string[] strA_FullPath = strA_GetFiles(path, chk_AllDirectories.Checked);
                    cls_int_Total = strA_FullPath.Count();
                    foreach (string str in strA_FullPath)
                    {
                        FileInfo __FileInfo = new FileInfo(str);
                        FileVersionInfo __FileVersionInfo = FileVersionInfo.GetVersionInfo(str);
                        string str_yyyyMdHHmmss = "yyyy/M/d HH:mm:ss";
                        // Builds the path relative to the searched folder by removing the folder
                        // text from the full name and trimming leading separators. For example,
                        // with path C:\data the file C:\data\sub\a.txt gives sub\a.txt.
                        string str_FullPath_for_CutTop =
                            __FileInfo.FullName.Replace(path, "").TrimStart(Path.DirectorySeparatorChar);
                        // Takes the first folder of the relative path: sub for sub\a.txt. A file
                        // directly in the searched folder has no separator in its relative path,
                        // so it gets an empty string.
                        string str_Cut_CutTop_FirstName =
                            str_FullPath_for_CutTop.IndexOf(Path.DirectorySeparatorChar) != -1 &&
                            str_FullPath_for_CutTop.Length != 0 ?
                            str_FullPath_for_CutTop.Substring(0,
                                str_FullPath_for_CutTop.IndexOf(Path.DirectorySeparatorChar)) : "";
                        string str_All = "";
                        try
                        {
                            // The whole file is read as text. The Length, LengthB and CRLF columns
                            // are therefore measured on the decoded text, not on FileInfo.Length.
                            using (StreamReader __StreamReader = new StreamReader(str))
                            {
                                str_All = __StreamReader.ReadToEnd();
                            }
                            // A file with no extension keeps its full name in the WithoutExtension
                            // column, e.g. readme stays readme while a.txt becomes a.
                            cls_strb.AppendLine(str_AddTab(
                                __FileInfo.FullName, __FileInfo.FullName.Length, LengthB(__FileInfo.FullName),
                                str_FullPath_for_CutTop,
                                str_Cut_CutTop_FirstName,
                                __FileInfo.DirectoryName, new DirectoryInfo(__FileInfo.DirectoryName).Name,
                                __FileInfo.Name, string.IsNullOrWhiteSpace(__FileInfo.Extension) ?
                                    __FileInfo.Name : Path.GetFileNameWithoutExtension(__FileInfo.Name),
                                __FileInfo.Extension,
                                __FileInfo.CreationTime.ToString(str_yyyyMdHHmmss),
                                __FileInfo.LastWriteTime.ToString(str_yyyyMdHHmmss),
                                str_All.Length.ToString("#,0"), LengthB(str_All).ToString("#,0"),
                                int_CountCrLf(str_All),
                                __FileVersionInfo.FileVersion, __FileVersionInfo.FileDescription, __FileVersionInfo.LegalCopyright, __FileVersionInfo.CompanyName,
                                __FileVersionInfo.LegalTrademarks, Delete(__FileVersionInfo.Comments, new[] { "\r", "\n" }),
                                __FileVersionInfo.ProductName, __FileVersionInfo.ProductVersion
                            ));
                        }
                        catch (Exception exp)
                        {
                            // Any failure while reading the file or building its row drops that
                            // row and logs the path with the exception. The count still advances,
                            // so progress reaches the total.
                            class_Developer_LorviDor.Console_Write(str, exp);
                        }
                        cls_int_Count++;
                        cls_bgw.ReportProgress(0);
                    }
                }
            };
            cls_bgw.ProgressChanged += (ss, ee) =>
            {
                // This handler runs on the thread that started the worker, the UI thread here, so
                // the title can be set directly.
                this.Text = String.Format("Executing... ({0}/{1})", cls_int_Count, cls_int_Total);
            };
            // The text box is filled only once, when the run ends. If the worker threw, the rows
            // built so far are shown and the title gives the error instead of Success.
            cls_bgw.RunWorkerCompleted += (ss, ee) =>
            {
                txt_result.Text = cls_strb.ToString();
                this.Text = (ee.Error == null ? "Success. " : "Error. " + ee.Error.Message + " ") + DateTime.Now.ToString("yyyy/M/d HH:mm:ss");
            };
            cls_bgw.RunWorkerAsync();
        }




        /// <summary>
        /// Appends each value followed by a tab and passes the text with 1 to Right_Delete. A null
        /// value appends nothing, so a missing version field becomes an empty cell.
        /// </summary>
        private static string str_AddTab(params object[] content)
        {
            StringBuilder __StringBuilder = new StringBuilder();
            foreach (object obj_Value in content)
            {
                __StringBuilder.Append(obj_Value);
                __StringBuilder.Append('\t');
            }
            return Right_Delete(__StringBuilder.ToString(), 1);
        }


        /// <summary>
        /// Returns the full paths of files or of folders under the target, from the top level only
        /// or from every level. ToArray runs the whole walk inside the try. An error anywhere, even
        /// in a nested subfolder, discards every path found, writes the message to the console and
        /// returns an empty array.
        /// </summary>
        private static string[] strA_GetFilesOrDirectories(string str_Target, bool bol_AllDirectories, bool bol_Files)
        {
            try
            {
                SearchOption __SearchOption = bol_AllDirectories ?
                    SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
                IEnumerable<string> strA = bol_Files ?
                    Directory.EnumerateFiles(str_Target, "*", __SearchOption) : Directory.EnumerateDirectories(str_Target, "*", __SearchOption);
                return strA.ToArray();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return new string[0];
            }
        }
        private static string[] strA_GetFiles(string str_Target, bool bol_AllDirectories)
            => strA_GetFilesOrDirectories(str_Target, bol_AllDirectories, true);
        private static string[] strA_GetDirectories(string str_Target, bool bol_AllDirectories)
            => strA_GetFilesOrDirectories(str_Target, bol_AllDirectories, false);
        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        private void InitializeComponent()
        {
            this.btn_run = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.txt_result = new System.Windows.Forms.TextBox();
            this.chk_AllDirectories = new System.Windows.Forms.CheckBox();
            this.rdb_DirectorySize = new System.Windows.Forms.RadioButton();
            this.rdb_FIleInfo = new System.Windows.Forms.RadioButton();
            this.txt_path = new GalveVia_Controls.TextBox_GalbeFen();
            this.SuspendLayout();
            // 
            // btn_run
            // 
            this.btn_run.BackColor = System.Drawing.Color.Silver;
            this.btn_run.Location = new System.Drawing.Point(12, 41);
            this.btn_run.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btn_run.Name = "btn_run";
            this.btn_run.Size = new System.Drawing.Size(62, 31);
            this.btn_run.TabIndex = 0;
            this.btn_run.Text = "Run";
            this.btn_run.UseVisualStyleBackColor = false;
            this.btn_run.Click += new System.EventHandler(this.btn_run_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(80, 47);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(34, 18);
            this.label1.TabIndex = 1;
            this.label1.Text = "Path";
            // 
            // txt_result
            // 
            this.txt_result.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.txt_result.Location = new System.Drawing.Point(12, 80);
            this.txt_result.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txt_result.MaxLength = 0;
            this.txt_result.Multiline = true;
            this.txt_result.Name = "txt_result";
            this.txt_result.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txt_result.Size = new System.Drawing.Size(577, 190);
            this.txt_result.TabIndex = 3;
            this.txt_result.WordWrap = false;
            this.txt_result.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txt_result_KeyDown);
            // 
            // chk_AllDirectories
            // 
            this.chk_AllDirectories.AutoSize = true;
            this.chk_AllDirectories.Location = new System.Drawing.Point(482, 46);
            this.chk_AllDirectories.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.chk_AllDirectories.Name = "chk_AllDirectories";
            this.chk_AllDirectories.Size = new System.Drawing.Size(104, 22);
            this.chk_AllDirectories.TabIndex = 4;
            this.chk_AllDirectories.Text = "AllDirectories";
            this.chk_AllDirectories.UseVisualStyleBackColor = true;
            // 
            // rdb_DirectorySize
            // 
            this.rdb_DirectorySize.AutoSize = true;
            this.rdb_DirectorySize.Checked = true;
            this.rdb_DirectorySize.Location = new System.Drawing.Point(13, 12);
            this.rdb_DirectorySize.Name = "rdb_DirectorySize";
            this.rdb_DirectorySize.Size = new System.Drawing.Size(104, 22);
            this.rdb_DirectorySize.TabIndex = 6;
            this.rdb_DirectorySize.TabStop = true;
            this.rdb_DirectorySize.Text = "DirectorySize";
            this.rdb_DirectorySize.UseVisualStyleBackColor = true;
            // 
            // rdb_FIleInfo
            // 
            this.rdb_FIleInfo.AutoSize = true;
            this.rdb_FIleInfo.Location = new System.Drawing.Point(123, 12);
            this.rdb_FIleInfo.Name = "rdb_FIleInfo";
            this.rdb_FIleInfo.Size = new System.Drawing.Size(69, 22);
            this.rdb_FIleInfo.TabIndex = 6;
            this.rdb_FIleInfo.Text = "FileInfo";
            this.rdb_FIleInfo.UseVisualStyleBackColor = true;
            //
            //txt_path
            //
            this.txt_path.AllowDrop = true;
            this.txt_path.Location = new System.Drawing.Point(120, 44);
            this.txt_path.Name = "txt_path";
            this.txt_path.Size = new System.Drawing.Size(356, 25);
            this.txt_path.TabIndex = 7;
            // 
            // frm_Dir_File_InfoGet
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(601, 283);
            this.Controls.Add(this.txt_path);
            this.Controls.Add(this.rdb_FIleInfo);
            this.Controls.Add(this.rdb_DirectorySize);
            this.Controls.Add(this.chk_AllDirectories);
            this.Controls.Add(this.txt_result);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btn_run);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.Name = "frm_Dir_File_InfoGet";
            this.Text = "frm_Dir_File_InfoGet";
            this.Load += new System.EventHandler(this.frm_Dir_File_InfoGet_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        #endregion
    }
}

using System;
using System.Text;
using System.Windows.Forms;

namespace GalveVia.forms
{
    public partial class frm_OpenAllTextFile : frm_BASE
    {
        /// <summary>
        /// Constructor only builds the designer layout; resize rules are registered later in Load.
        /// </summary>
        public frm_OpenAllTextFile()
        {
            InitializeComponent();
        }

        /// <summary>
        /// load時にリサイズ設定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frm_OpenAllTextFile_Load(object sender, EventArgs e)
        {
            // The factors split added space between the two panes: list width 0.25, result left
            // 0.25 and result width 0.75, so the shares sum to 1.0.
            var __Control_Resize_SizeLocation_Change = new class_From_Control_DefaultSettings_instance.Control_Resize_SizeLocation_Change(this);
            __Control_Resize_SizeLocation_Change.Add_H(lstb_FileList, 1);
            __Control_Resize_SizeLocation_Change.Add_W(lstb_FileList, 0.25);
            __Control_Resize_SizeLocation_Change.Add_H(txt_Result, 1);
            __Control_Resize_SizeLocation_Change.Add_L(txt_Result, 0.25);
            __Control_Resize_SizeLocation_Change.Add_W(txt_Result, 0.75);
            __Control_Resize_SizeLocation_Change.Add_L(lbl_Result, 0.25);

        }

        /// <summary>
        /// 実行ボタンを押したら実行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_run_Click(object sender, EventArgs e)
        {

            StringBuilder __StringBuilder = new StringBuilder();
            // The text box is assigned only after every file is read, so one unreadable or missing
            // file throws and leaves the previous output in place. Files are opened for reading only,
            // shared, so read-only files and files another program holds open are read too.
            foreach (System.IO.FileInfo __FileInfo in lstb_FileList.cls_fiL_Items)
            {
                using (System.IO.FileStream __FileStream = __FileInfo.Open(System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
                using (System.IO.StreamReader __StreamReader = new System.IO.StreamReader(__FileStream, Encoding.GetEncoding(932)))
                {
                    // AppendLine adds a line break after each file, even one that already ends
                    // with one; an empty list yields an empty box.
                    __StringBuilder.AppendLine(__StreamReader.ReadToEnd());
                }
            }

            txt_Result.Text = __StringBuilder.ToString();



        }

        /// <summary>
        /// Ctrl+Aで全選択
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txt_Result_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.A)
                txt_Result.SelectAll();
        }

    }
}

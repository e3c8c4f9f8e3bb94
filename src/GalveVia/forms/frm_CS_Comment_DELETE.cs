/*
 * Processes dropped source files in a batch: dropped folders are expanded, and files are kept when
 * their extension is checked. Each kept file is first copied into a new numbered folder on the
 * desktop. It is then read in the input encoding, optionally tab- and space-normalised, and passed
 * to str_CS_PerfectComment_Delete with the line-break and trim flags. The result is written back
 * to its own path in the output encoding. Encodings come from dttb_Encode, which Load builds
 * before any click reads it, and the sizes before and after are logged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace GalveVia.forms
{
    public partial class frm_CS_Comment_DELETE : frm_BASE
    {
        /// <summary>
        /// Code page and name pairs; the row order matches the item order of both combo boxes, so a
        /// SelectedIndex is also a row index.
        /// </summary>
        System.Data.DataTable dttb_Encode;
        private void dttb_Encode_Set()
        {
            dttb_Encode = new System.Data.DataTable();
            dttb_Encode.Columns.Add("ID", typeof(int));
            dttb_Encode.Columns.Add("Value", typeof(string));
            dttbAdd(932, "shift_jis");
            dttbAdd(1200, "utf-16");
            dttbAdd(20932, "EUC-JP");
            dttbAdd(50220, "iso-2022-jp");
            dttbAdd(65000, "utf-7");
            dttbAdd(65001, "utf-8");

            // Filled only after every row exists, since both lists copy the names row by row.
            dttbComboSet(cmb_I);
            dttbComboSet(cmb_O);
        }
        private void dttbAdd(int int_ID, string str_Value)
        {
            var __DataRow = dttb_Encode.NewRow();
            __DataRow["ID"] = int_ID;
            __DataRow["Value"] = str_Value;
            dttb_Encode.Rows.Add(__DataRow);
        }
        private void dttbComboSet(ComboBox cmb_Target)
        {
            for (int __int = 0; __int < dttb_Encode.Rows.Count; __int++)
                cmb_Target.Items.Add(dttb_Encode.Rows[__int]["Value"]);
            // The default is the first row, code page 932.
            cmb_Target.SelectedIndex = 0;
            // DropDownList blocks typed text, so the selection stays on a table row.
            cmb_Target.DropDownStyle = ComboBoxStyle.DropDownList;
        }
        public frm_CS_Comment_DELETE()
        {
            InitializeComponent();
            // Locking both limits to the current size keeps the form from being resized.
            this.MaximumSize = this.Size;
            this.MinimumSize = this.Size;
        }

        /// <summary>
        /// load時に実行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frm_CS_Comment_DELETE_Load(object sender, EventArgs e)
        {
            // Built here rather than in the constructor; btn_Run_Click reads the table, so it has
            // to exist before the first click.
            dttb_Encode_Set();

            // Every extension starts checked.
            for (int __int = 0; __int < checkedListBox1.Items.Count; __int++)
                checkedListBox1.SetItemChecked(__int, true);
        }

        /// <summary>
        /// ボタンクリック時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Run_Click(object sender, EventArgs e)
        {
            if (checkedListBox1.CheckedItems.Count == 0)
                return;

            // Path.GetExtension keeps the dot, e.g. ".cs", which matches the item text; the
            // comparison is case-sensitive, so "A.CS" is not picked up.
            List<string> lstE_CheckedItems = new List<string>();
            for (int __int = 0; __int < checkedListBox1.CheckedItems.Count; __int++)
                lstE_CheckedItems.Add(checkedListBox1.CheckedItems[__int].ToString());

            List<string> lstSource = new List<string>();
            for (int __int = 0; __int < listb_source.cls_fiL_Items.Count; __int++)
            {
                string str_Path = listb_source.cls_fiL_Items[__int].FullName;
                if (System.IO.Directory.Exists(str_Path))
                {
                    // Only entries that exist as files pass. A file reached both directly and
                    // through a dropped folder is added twice and so processed twice.
                    foreach (string str_SubPath in GalveVia.class_Standard_LorviDorFunction_Aggregate.strA_GetAllDirectories(str_Path, "*", false, true))
                        if (System.IO.File.Exists(str_SubPath)
                         && lstE_CheckedItems.Contains(System.IO.Path.GetExtension(str_SubPath)))
                            lstSource.Add(str_SubPath);
                }
                else if (System.IO.File.Exists(str_Path))
                {
                    if (lstE_CheckedItems.Contains(System.IO.Path.GetExtension(str_Path)))
                        lstSource.Add(str_Path);
                }
            }
            // Returns before any folder is created when nothing matched.
            if (lstSource.Count == 0)
                return;



            //デスクトップにフォルダ追加
            string str_new_Path = GalveVia.class_Standard_LorviDorFunction_Aggregate.p_str_GetPath_DeskTop;
            // Appended without a separator, so the desktop path has to end with one.
            str_new_Path += "CS_Comment_DELETE";
            if (!Directory.Exists(str_new_Path))
                Directory.CreateDirectory(str_new_Path);

            //フォルダ追加
            for (int i = 0; i < 9999; i++)
            {
                // The first unused number wins: with 0 and 1 present, folder 2 is made and the
                // copies go to ...\2\. If 0 to 9998 all exist, nothing is processed.
                string str_new_Path2 = str_new_Path + "\\" + i.ToString();
                if (!Directory.Exists(str_new_Path2))
                {
                    str_new_Path = str_new_Path2 + "\\";
                    Directory.CreateDirectory(str_new_Path2);
                    break;
                }
                else if (i == 9998)
                    return;
            }

            StringBuilder stb_Log = new StringBuilder("元のサイズ,変更後のサイズ,ファイル名,フルパス\r\n");

            // Index 1 on cmb_I reads row 1, which is code page 1200.
            Encoding ecd_I = Encoding.GetEncoding((int)dttb_Encode.Rows[cmb_I.SelectedIndex]["ID"]);
            Encoding ecd_O = Encoding.GetEncoding((int)dttb_Encode.Rows[cmb_O.SelectedIndex]["ID"]);
            string str_Buf;

            foreach (string str_path in lstSource)
            {
                //ファイルサイズ記録
                stb_Log.Append(new FileInfo(str_path).Length);
                //コピー
                // Sources are copied flat, so a same name from another subfolder gets a number
                // (a.cs, a_1.cs, ...).
                System.IO.File.Copy(str_path, GalveVia.class_Standard_LorviDorFunction_Aggregate.str_Get_NotExistName_File(str_new_Path + Path.GetFileName(str_path), "_", 9999));

                //ファイル内容読み取り
                str_Buf = "";
                // This StreamReader overload detects a byte order mark, and a detected mark
                // overrides ecd_I.
                using (var sr = new StreamReader(str_path, ecd_I))
                {
                    str_Buf = sr.ReadToEnd();
                }
                // Tabs become one space each before spaces are collapsed, so "\t  x" ends up as "
                // x" when both boxes are checked. Both steps act on the whole text, literals
                // included.
                if (chk_Tab_To_Space.Checked)
                    str_Buf = str_Buf.Replace("\t", " ");
                if (chk_DoubleSpaceDelete.Checked)
                    str_Buf = GalveVia.class_Standard_LorviDorFunction_Aggregate.str_ReplaceLoop(str_Buf, "  ", " ");
                str_Buf = GalveVia.class_Standard_LorviDorFunction_Aggregate.str_CS_PerfectComment_Delete(str_Buf, chk_CrLf_Delete.Checked, chk_Trim.Checked);

                //代入
                using (var sw = new StreamWriter(str_path, false, ecd_O))
                {
                    // Overwrites the source file itself; only the desktop copy keeps the original
                    // content.
                    sw.Write(str_Buf);
                }

                // Measured after the writer is disposed, so this is the size of the flushed file.
                // With the old size appended earlier, each row reads old,new,name,path.
                stb_Log.AppendLine("," + new FileInfo(str_path).Length.ToString() + "," + Path.GetFileName(str_path) + "," + str_path);
            }

            //ログ記録
            var str_logPath = GalveVia.class_Standard_LorviDorFunction_Aggregate.str_ExePath(true) + "CS_Comment_DELETE_" + DateTime.Now.ToString("yyyyMMddHHmmssfffff") + ".txt";
            // The count line is written ahead of the CSV header held in stb_Log.
            using (var sw = new StreamWriter(str_logPath, false, Encoding.GetEncoding(932)))
            {
                sw.WriteLine("対象：" + lstSource.Count.ToString() + "件");
                sw.Write(stb_Log);
            }
            // Quoted so a path with spaces reaches notepad as one argument.
            GalveVia.class_Standard_LorviDorFunction_Aggregate.int_ProcessStart("notepad", GalveVia.class_Standard_LorviDorFunction_Aggregate.str_DoubleQuart(str_logPath));
            // The log is deleted after a fixed one-second wait; afterwards it exists only in the
            // editor, and only if the editor loaded it in time.
            System.Threading.Thread.Sleep(1000);
            System.IO.File.Delete(str_logPath);
        }

    }
}

/*
 * Extension and helper methods that attach standard behaviour to Windows Forms forms and controls
 * by setting properties and wiring event handlers, with no state kept in the class itself. Several
 * helpers change layout in place (shifting, reparenting, centring, framing), and the rest hook
 * events on the control passed in. After a call, the behaviour lives only in those subscribed
 * handlers and the objects they capture, such as the tray icon or the frame's move helper.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Linq;
using System.Runtime;

namespace GalveVia
{
    /// <summary>
    /// 開発にいつもいるモジュール群
    /// FormLocation__Determine_the_position_based_on_display
    /// dgv_RowNumbering
    /// SetNotifyIcon_In_Tasktray
    /// Form_AddMoveFrame
    /// </summary>
    public static class class_From_Control_DefaultSettings
    {
        public static void this_ESC_Close(this Form frm_this)
        {
            // KeyPreview lets the form see key presses before the focused child control does, so
            // Escape closes the form wherever focus is.
            frm_this.KeyPreview = true;
            frm_this.KeyPress += (ss, ee) => {if (ee.KeyChar == 27)(ss as Form).Close();};
        }


        public static void dgv_RowNumbering(DataGridView dgv_Target, bool bol_Add = true)
        {
            if (bol_Add)
            {
                // Removing before adding stops repeated calls from stacking the handler; this
                // works because the handler is the same static method every time.
                dgv_Target.CellPainting -= dgv_RowNumbering_CellPainting;
                dgv_Target.CellPainting += dgv_RowNumbering_CellPainting;
            }
            else
                dgv_Target.CellPainting -= dgv_RowNumbering_CellPainting;
        }
        /// <summary>
        /// Only row-header cells are drawn here (column index below zero, row index zero or more);
        /// the top-left header and data cells keep default painting. The cell is painted normally
        /// first, then the 1-based number drawn over it, so row index 0 shows "1", and Handled
        /// stops the grid repainting the header.
        /// </summary>
        static void dgv_RowNumbering_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            //行ヘッダのセルのとき
            if (e.ColumnIndex < 0 && e.RowIndex >= 0)
            {
                //セルを描画する
                e.Paint(e.ClipBounds, DataGridViewPaintParts.All);

                //行番号を描画する範囲を決定する
                System.Drawing.Rectangle indexRect = e.CellBounds;
                // Shrinks the text area by 2 pixels on every side so right-aligned numbers stay
                // clear of the cell border.
                indexRect.Inflate(-2, -2);
                //行番号を描画する
                TextRenderer.DrawText(e.Graphics,
                    (e.RowIndex + 1).ToString(),
                    e.CellStyle.Font,
                    indexRect,
                    e.CellStyle.ForeColor,
                    TextFormatFlags.Right | TextFormatFlags.VerticalCenter);

                //描画が完了したことを知らせる
                e.Handled = true;
            }
        }

        /// <summary>
        /// Each returned control whose Top is above the threshold moves up by int_point, clamped at
        /// zero: with int_point 10, Top 30 becomes 20 and Top 5 becomes 0. The parent then shrinks
        /// by the same int_point.
        /// </summary>
        public static void Controls_TopMinus(Control ctrl_this, int int_point, int int_thresholdTop = 0)
        {
            foreach (Control c in class_InformationGet.ctrlA_GetAllControls(ctrl_this))
            {
                if (int_thresholdTop < c.Top)
                    c.Top -= c.Top > int_point ? int_point : c.Top;
            }
            ctrl_this.Height -= int_point;
        }

        /// <summary>
        /// 指定したコントロール上にあるコントロールの文字列をクリアする
        /// </summary>
        /// <param name="ctrl_this"></param>
        public static void Textbox_AllClear(Control ctrl_this)
        {
            foreach(Control c in class_InformationGet.ctrlA_GetAllControls(ctrl_this))
            {
                // The exact runtime type name is compared, so only plain TextBox instances are
                // cleared, not subclasses of TextBox.
                if (c.GetType().ToString() == "System.Windows.Forms.TextBox")
                    c.Text = "";
            }
        }

        /// <summary>
        /// ドロップされたファイルのパスをテキストボックスに設定する
        /// </summary>
        /// <param name="txt_Target"></param>
        public static void TextBox_AddEvent_FileDrop(TextBox txt_Target)
        {
            txt_Target.AllowDrop = true;
            // Copy is allowed only when file-drop data is present; None for anything else means no
            // drop happens.
            txt_Target.DragEnter += (s, e) => { if (e.Data.GetDataPresent(DataFormats.FileDrop)) e.Effect = DragDropEffects.Copy; else e.Effect = DragDropEffects.None; };//カーソル
            // When several files are dropped, only the first path is kept.
            txt_Target.DragDrop += (s, e) => {string[] strA = (string[])e.Data.GetData(DataFormats.FileDrop, false);if (strA.Length > 0)(s as TextBox).Text = strA[0];};
        }


        /// <summary>
        /// Children with a Transparent BackColor show their parent's background, so the child is
        /// added to the parent and its position made relative by subtracting the parent's Top and
        /// Left. Any exception is swallowed and logged only when bol_Console is true.
        /// </summary>
        public static void Control_BackColor_Transparent(Control ctrl_Parent , Control ctrl_Child, bool bol_Console = true)
        {
            try
            {
                ctrl_Child.BackColor = Color.Transparent;

                ctrl_Parent.Controls.Add(ctrl_Child);
                ctrl_Child.Top = ctrl_Child.Top - ctrl_Parent.Top;
                ctrl_Child.Left = ctrl_Child.Left - ctrl_Parent.Left;
            }
            catch (Exception ex)
            {
                if(bol_Console) class_Developer_LorviDor.Console_Write("Control_BackColor_Transparent \r\n 宣言するだけ無駄 : " + ctrl_Child.Name, ex, null);
            }
        }

        public static void Form_Transparency(Form frm_this)
        {
            frm_this.FormBorderStyle = FormBorderStyle.None;
            // Using BackColor as TransparencyKey makes every pixel of that colour see-through,
            // leaving only what is drawn in other colours.
            frm_this.TransparencyKey = frm_this.BackColor;
            frm_this.Update();
        }
        
        public static void SubForm_CenterPosition(Form frm_Main, Form frm_Sub)
        {
            // 親フォームの中央位置を計算する
            int x = frm_Main.Left + (frm_Main.Width / 2);
            // Example: a main form at (100,100) sized 400x300 has centre (300,250); a 200x100 sub
            // form then starts at (200,200).
            int y = frm_Main.Top + (frm_Main.Height / 2);

            // 子フォームの左上位置を計算する
            int sub_x = x - frm_Sub.Width / 2;
            // A sub form larger than the main one can give negative values, which are clamped to
            // zero on each axis.
            int sub_y = y - frm_Sub.Height / 2;

            // 子フォームの起動位置を指定する
            frm_Sub.Location = new Point(sub_x > 0 ? sub_x : 0, sub_y > 0 ? sub_y : 0);
        }
        /// <summary>
        /// Centres on Owner, so Owner has to be set before this overload is called.
        /// </summary>
        public static void SubForm_CenterPosition(this Form frm_Sub) => SubForm_CenterPosition(frm_Sub.Owner, frm_Sub);

        public static void SubForm_MouseRightUpper (Form frm_Sub)
        {
            frm_Sub.Location = Cursor.Position;
            // Places the form's lower-left corner at the cursor so it opens above and to the
            // right; Top is clamped at zero.
            frm_Sub.Top -= frm_Sub.Height; if (frm_Sub.Top < 0) frm_Sub.Top = 0;
        }

        public static void FormLocation__Determine_the_position_based_on_display(Form frm_this)
        {
            Point point_this_LeftTop = frm_this.Location;
            Point point_this_LeftBottom = new Point(frm_this.Location.X, frm_this.Location.Y + frm_this.Height);
            Point point_this_RightTop = new Point(frm_this.Location.X + frm_this.Width, frm_this.Location.Y);
            Point point_this_RightBottom = new Point(frm_this.Location.X + frm_this.Width, frm_this.Location.Y + frm_this.Height);

            class_Monitor monitor = new class_Monitor();

        }
        
        public static void Form_AddMoveFrame(Form frm_this , int int_border ,  Color color)
        {
            // Four strips of thickness int_border cover the top, bottom, left and right edges,
            // sized from the form's size at call time. Each is registered with the move helper
            // bound to this form. For a 300x200 form with a border of 4, the bottom strip sits at
            // y=196 and the right strip at x=296.
            frm_this.FormBorderStyle = FormBorderStyle.None;

            List<PictureBox> pbA = new List<PictureBox>();
            for(int i = 0; i < 4; i++) pbA.Add(new PictureBox());
            class_From_Control_DefaultSettings_instance.ObjectMove_FormMove omv_work = new class_From_Control_DefaultSettings_instance.ObjectMove_FormMove(frm_this,false);

            for (int a = 0; a < 4; a++)
            {
                pbA[a].BackColor = color;
                pbA[a].TabIndex = 0;
                pbA[a].TabStop = false;
                frm_this.Controls.Add(pbA[a]);
                // BringToFront keeps each strip above controls already on the form.
                pbA[a].BringToFront();

                omv_work.Add(pbA[a]);
                switch (a)
                {
                    case 0:
                        pbA[a].Width = frm_this.Width;
                        pbA[a].Height = int_border;
                        pbA[a].Location = new Point(0, 0);
                        break;
                    case 1:
                        pbA[a].Width = frm_this.Width;
                        pbA[a].Height = int_border;
                        pbA[a].Location = new Point(0, frm_this.Height - int_border);
                        break;
                    case 2:
                        pbA[a].Width = int_border;
                        pbA[a].Height = frm_this.Height;
                        pbA[a].Location = new Point(0, 0);
                        break;
                    case 3:
                        pbA[a].Width = int_border;
                        pbA[a].Height = frm_this.Height;
                        pbA[a].Location = new Point(frm_this.Width - int_border, 0);
                        break;
                }

            }
        }
        
        /// <summary>
        /// Minimising hides the form and shows the tray icon; double-clicking the icon runs the
        /// restore action, which by default shows, un-minimises and activates the form and hides
        /// the icon again. The action actually used is returned so the caller can restore the form
        /// from elsewhere. The tooltip is the form's Name.
        /// </summary>
        public static Action SetNotifyIcon_In_Tasktray(Form f , ContextMenuStrip cms ,Action MouseDoubleClick = null)
        {
            NotifyIcon N = new NotifyIcon();
            N.ContextMenuStrip = cms;
            N.Text = f.Name;
            N.Icon = f.Icon;

            f.ClientSizeChanged += (s, e) =>
            {
                if (f.WindowState == FormWindowState.Minimized) { f.Hide(); N.Visible = true; }
            };

            if (MouseDoubleClick == null)
                MouseDoubleClick = () =>
                {
                    f.Visible = true;
                    if (f.WindowState == FormWindowState.Minimized) f.WindowState = FormWindowState.Normal;
                    f.Activate();
                    N.Visible = false;
                };

            N.MouseDoubleClick += (s, e) => MouseDoubleClick();
            // The tray icon is removed when the form closes.
            f.FormClosed += (s, e) => N.Dispose();

            return MouseDoubleClick;
        }

    }
}

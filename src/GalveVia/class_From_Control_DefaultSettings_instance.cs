/*
 * Three independent helpers add behaviour to controls by hooking WinForms events with lambdas that
 * capture state at registration time. ObjectMove_FormMove moves a form while a registered control
 * is dragged with the left button. Control_Resize_SizeLocation_Change changes the size or position
 * of controls by a share of the form's size change. Control_SizeChange_AlignRight keeps a
 * control's right edge fixed. Handlers are never removed, so registering the same control twice
 * runs its handler twice.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GalveVia
{
    /// <summary>
    /// フォームに登録したコントロールへ動きを付けるインスタンス型の部品群
    /// ObjectMove_FormMove : 登録したコントロールのドラッグでフォームを移動
    /// Control_Resize_SizeLocation_Change : フォームのサイズ変更にあわせてコントロールのサイズ/位置を変更
    /// Control_SizeChange_AlignRight : サイズが変わっても右端の位置を保つ
    /// </summary>
    public static class class_From_Control_DefaultSettings_instance
    {
        /// <summary>
        /// 登録したコントロールを左ボタンでドラッグすると、フォーム（枠なしでも）がマウスについて動く。
        /// </summary>
        public class ObjectMove_FormMove
        {
            private Form cls_frm_Target;
            private Point cls_pnt_MouseStart;
            private Point cls_pnt_FormStart;

            /// <param name="frm_Target">動かすフォーム</param>
            /// <param name="bol_Unused">呼び出し元は常に false を渡す。動作には使わない</param>
            public ObjectMove_FormMove(Form frm_Target, bool bol_Unused)
            {
                cls_frm_Target = frm_Target;
            }

            /// <summary>
            /// ドラッグでフォームを動かすコントロールを登録する
            /// </summary>
            public void Add(Control ctrl_Target)
            {
                // 押した時点のマウス（画面座標）とフォームの位置を覚え、その後の移動量だけフォームを動かす。
                ctrl_Target.MouseDown += (s, e) =>
                {
                    if (e.Button != MouseButtons.Left) return;
                    // Screen coordinates are used because the form, and the control with it, moves
                    // during the drag, so e.Location would shift too. Example: pressed at
                    // (100,100) with the form at (50,50), moving to (130,90) puts the form at
                    // (80,40).
                    cls_pnt_MouseStart = Control.MousePosition;
                    cls_pnt_FormStart = cls_frm_Target.Location;
                };
                ctrl_Target.MouseMove += (s, e) =>
                {
                    if (e.Button != MouseButtons.Left) return;
                    Point p = Control.MousePosition;
                    cls_frm_Target.Location = new Point(cls_pnt_FormStart.X + p.X - cls_pnt_MouseStart.X, cls_pnt_FormStart.Y + p.Y - cls_pnt_MouseStart.Y);
                };
            }

            /// <summary>
            /// フォーム上の全コントロール（入れ子を含む）を登録する
            /// </summary>
            public void Add_All()
            {
                // Registers every control found on the form, nested ones included, so dragging on
                // any of them moves the form.
                foreach (Control c in class_InformationGet.ctrlA_GetAllControls(cls_frm_Target)) Add(c);
            }
        }

        /// <summary>
        /// フォームのサイズが変わるたび、登録したコントロールの高さ/幅/上/左を
        /// 登録時の値 + 比率 ×（今のフォームのサイズ − 登録時のフォームのサイズ）にする。
        /// 同じ向きに並ぶコントロールの比率は合計 1.0 になるよう指定する（例：幅 0.25 と 左 0.25・幅 0.75）。
        /// </summary>
        public class Control_Resize_SizeLocation_Change
        {
            private Form cls_frm_Target;

            public Control_Resize_SizeLocation_Change(Form frm_Target)
            {
                cls_frm_Target = frm_Target;
            }

            /// <summary>
            /// 登録時の値とフォームのサイズを覚え、リサイズのたびに set（登録時の値, サイズ差）を呼ぶ。
            /// </summary>
            private void Add(Func<int> fn_Get, Func<Size, int> fn_Diff, Action<int> act_Set, double dbl_Ratio)
            {
                // The values at the time of the call become the base. Example: width 200, ratio
                // 0.25, form width grown from 400 to 600 gives 200 + (int)(0.25 × 200) = 250. The
                // cast drops fractions toward zero.
                int int_Start = fn_Get();
                Size siz_Start = cls_frm_Target.Size;
                cls_frm_Target.Resize += (s, e) =>
                    act_Set(int_Start + (int)(dbl_Ratio * fn_Diff(cls_frm_Target.Size - siz_Start)));
            }

            /// <summary>高さを変える</summary>
            public void Add_H(Control c, double dbl_Ratio) => Add(() => c.Height, d => d.Height, v => c.Height = v, dbl_Ratio);
            /// <summary>幅を変える</summary>
            public void Add_W(Control c, double dbl_Ratio) => Add(() => c.Width, d => d.Width, v => c.Width = v, dbl_Ratio);
            /// <summary>高さと幅を変える</summary>
            public void Add_HW(Control c, double dbl_Ratio) { Add_H(c, dbl_Ratio); Add_W(c, dbl_Ratio); }
            /// <summary>左右に動かす</summary>
            public void Add_L(Control c, double dbl_Ratio) => Add(() => c.Left, d => d.Width, v => c.Left = v, dbl_Ratio);
            /// <summary>上下に動かす</summary>
            public void Add_T(Control c, double dbl_Ratio) => Add(() => c.Top, d => d.Height, v => c.Top = v, dbl_Ratio);
            /// <summary>上下左右に動かす</summary>
            public void Add_TL(Control c, double dbl_Ratio) { Add_T(c, dbl_Ratio); Add_L(c, dbl_Ratio); }
        }

        /// <summary>
        /// 登録したコントロール（AutoSize のラベルなど）のサイズが変わっても右端の位置を保つ（左へ伸びる）。
        /// </summary>
        public class Control_SizeChange_AlignRight
        {
            public void Add(Control c)
            {
                // Right is read only once, here, so the edge stays where it was at registration.
                // Example: with Right 300 and the width growing from 80 to 120, Left becomes 180.
                int int_Right = c.Right;
                EventHandler fix = (s, e) => c.Left = int_Right - c.Width;
                c.SizeChanged += fix;
                // Mono の AutoSize は SizeChanged の後で Left を元に戻すため、位置が変わったときも合わせる
                c.LocationChanged += fix;
            }
        }
    }
}

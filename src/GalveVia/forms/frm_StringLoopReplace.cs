/*
 * Replaces a search string in a target text with a replacement string. The user fills three
 * multiline boxes, and btn_Run_Click reads them and computes the result. The result goes to the
 * read-only output box, or back into the target box when chk_Direct_Replace is checked.
 * btn_Result_AfterToBefore_Click moves the output into the target so a further run can work on it.
 * chk_Direct_Replace_CheckedChanged disables that button and the output box while direct mode is
 * on.
 */
namespace GalveVia.forms
{
    public class frm_StringLoopReplace : frm_BASE
    {
        private System.Windows.Forms.Button btn_Run;
        private System.Windows.Forms.TextBox txt_Replace_Before;
        private System.Windows.Forms.TextBox txt_Replace_After;
        private System.Windows.Forms.TextBox txt_Result_Before;
        private System.Windows.Forms.TextBox txt_Result_After;
        private System.Windows.Forms.Label lbl_Replace_Before;
        private System.Windows.Forms.Label lbl_Replace_After;
        private System.Windows.Forms.Label lbl_Result_After;
        private System.Windows.Forms.Label lbl_Result_Before;
        private System.Windows.Forms.PictureBox pcb_Center;
        private System.Windows.Forms.Label lbl_Left;
        private System.Windows.Forms.Label lbl_Right;
        private System.Windows.Forms.Button btn_Result_AfterToBefore;
        private System.Windows.Forms.Label lbl_Replace_Before_Clear;
        private System.Windows.Forms.Label lbl_Replace_After_Clear;
        private System.Windows.Forms.Label lbl_Result_After_Clear;
        private System.Windows.Forms.Label lbl_Result_Before_Clear;
        private System.Windows.Forms.CheckBox chk_Direct_Replace;

        private System.ComponentModel.IContainer components = null;

        public frm_StringLoopReplace()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// Registers controls with a helper built on this form, each with a factor. Most calls use
        /// 0.5, pcb_Center's height uses 1, and the L entries of the arrow labels and check box use
        /// 0.25 or 0.75. One control may be registered under several methods.
        /// </summary>
        private void frm_StringLoopReplace_Load(object sender, System.EventArgs e)
        {
            var __Control_Resize_SizeLocation_Change = new class_From_Control_DefaultSettings_instance.Control_Resize_SizeLocation_Change(this);
            __Control_Resize_SizeLocation_Change.Add_TL(this.btn_Run, 0.5);
            __Control_Resize_SizeLocation_Change.Add_TL(this.btn_Result_AfterToBefore, 0.5);
            __Control_Resize_SizeLocation_Change.Add_L(this.pcb_Center, 0.5);
            __Control_Resize_SizeLocation_Change.Add_H(this.pcb_Center, 1);
            __Control_Resize_SizeLocation_Change.Add_T(this.lbl_Left, 0.5);
            __Control_Resize_SizeLocation_Change.Add_T(this.lbl_Right, 0.5);
            __Control_Resize_SizeLocation_Change.Add_T(this.chk_Direct_Replace, 0.5);
            __Control_Resize_SizeLocation_Change.Add_L(this.lbl_Left, 0.25);
            __Control_Resize_SizeLocation_Change.Add_L(this.lbl_Right, 0.75);
            __Control_Resize_SizeLocation_Change.Add_L(this.chk_Direct_Replace, 0.75);
            __Control_Resize_SizeLocation_Change.Add_HW(this.txt_Replace_Before, 0.5);
            __Control_Resize_SizeLocation_Change.Add_HW(this.txt_Replace_After, 0.5);
            __Control_Resize_SizeLocation_Change.Add_HW(this.txt_Result_Before, 0.5);
            __Control_Resize_SizeLocation_Change.Add_HW(this.txt_Result_After, 0.5);
            __Control_Resize_SizeLocation_Change.Add_L(this.txt_Result_Before, 0.5);
            __Control_Resize_SizeLocation_Change.Add_L(this.lbl_Result_Before, 0.5);
            __Control_Resize_SizeLocation_Change.Add_L(this.lbl_Result_Before_Clear, 0.5);
            __Control_Resize_SizeLocation_Change.Add_T(this.txt_Replace_After, 0.5);
            __Control_Resize_SizeLocation_Change.Add_T(this.lbl_Replace_After, 0.5);
            __Control_Resize_SizeLocation_Change.Add_T(this.lbl_Replace_After_Clear, 0.5);
            __Control_Resize_SizeLocation_Change.Add_TL(this.txt_Result_After, 0.5);
            __Control_Resize_SizeLocation_Change.Add_TL(this.lbl_Result_After, 0.5);
            __Control_Resize_SizeLocation_Change.Add_TL(this.lbl_Result_After_Clear, 0.5);
            // Set after the registrations, so the form can shrink below its designed size only
            // down to 566 by 227.
            this.MinimumSize = new System.Drawing.Size(566, 227);
        }
        /// <summary>
        /// Shared KeyDown handler of all four text boxes; Ctrl+A selects the whole text of
        /// whichever box raised it.
        /// </summary>
        private void txt_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == System.Windows.Forms.Keys.A) (sender as System.Windows.Forms.TextBox).SelectAll();
        }
        private void btn_Run_Click(object sender, System.EventArgs e)
        {
            // String.Replace throws on an empty search string, so an empty search box stops here.
            // An empty target also returns without touching either box, while an empty replacement
            // passes.
            if (string.IsNullOrEmpty(this.txt_Replace_Before.Text) || string.IsNullOrEmpty(this.txt_Result_Before.Text)) return;
            string result = "";                
            // bol_Including gets (replacement, search). On true, one String.Replace pass runs:
            // target "abab", search "ab" and replacement "x" give "xx". Otherwise str_ReplaceLoop
            // gets target, search and replacement.
            if (class_Standard_LorviDorFunction_Aggregate.bol_Including(this.txt_Replace_After.Text, this.txt_Replace_Before.Text)) result = this.txt_Result_Before.Text.Replace(this.txt_Replace_Before.Text, this.txt_Replace_After.Text);
            else result = class_Standard_LorviDorFunction_Aggregate.str_ReplaceLoop(this.txt_Result_Before.Text, this.txt_Replace_Before.Text, this.txt_Replace_After.Text);
            // In direct mode the result overwrites the target, so the next click works on already
            // replaced text.
            if (this.chk_Direct_Replace.Checked) this.txt_Result_Before.Text = result;
            else this.txt_Result_After.Text = result;
        }

        private void lbl_Replace_Before_Clear_Click(object sender, System.EventArgs e) => this.txt_Replace_Before.Clear();

        private void lbl_Replace_After_Clear_Click(object sender, System.EventArgs e) => this.txt_Replace_After.Clear();

        private void lbl_Result_Before_Clear_Click(object sender, System.EventArgs e) => this.txt_Result_Before.Clear();

        private void lbl_Result_After_Clear_Click(object sender, System.EventArgs e) => this.txt_Result_After.Clear();

        /// <summary>
        /// Chains runs: the output becomes the new target and the output box is emptied.
        /// </summary>
        private void btn_Result_AfterToBefore_Click(object sender, System.EventArgs e)
        {
            this.txt_Result_Before.Text = this.txt_Result_After.Text;
            this.txt_Result_After.Clear();
        }
        /// <summary>
        /// Enables these only while direct mode is off, since in direct mode btn_Run_Click never
        /// writes the output box.
        /// </summary>
        private void chk_Direct_Replace_CheckedChanged(object sender, System.EventArgs e)
        {
            this.btn_Result_AfterToBefore.Enabled = !this.chk_Direct_Replace.Checked;
            this.txt_Result_After.Enabled = !this.chk_Direct_Replace.Checked;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region コードエディタで生成されたコード

        /// <summary>
        /// Creates and places the controls and wires every handler above, including Load; MaxLength
        /// 0 lifts the text boxes' default length limit.
        /// </summary>
        private void InitializeComponent()
        {
            this.btn_Run = new System.Windows.Forms.Button();
            this.txt_Replace_Before = new System.Windows.Forms.TextBox();
            this.txt_Replace_After = new System.Windows.Forms.TextBox();
            this.txt_Result_Before = new System.Windows.Forms.TextBox();
            this.txt_Result_After = new System.Windows.Forms.TextBox();
            this.lbl_Replace_Before = new System.Windows.Forms.Label();
            this.lbl_Replace_After = new System.Windows.Forms.Label();
            this.lbl_Result_After = new System.Windows.Forms.Label();
            this.lbl_Result_Before = new System.Windows.Forms.Label();
            this.pcb_Center = new System.Windows.Forms.PictureBox();
            this.lbl_Left = new System.Windows.Forms.Label();
            this.lbl_Right = new System.Windows.Forms.Label();
            this.btn_Result_AfterToBefore = new System.Windows.Forms.Button();
            this.lbl_Replace_Before_Clear = new System.Windows.Forms.Label();
            this.lbl_Replace_After_Clear = new System.Windows.Forms.Label();
            this.lbl_Result_After_Clear = new System.Windows.Forms.Label();
            this.lbl_Result_Before_Clear = new System.Windows.Forms.Label();
            this.chk_Direct_Replace = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.pcb_Center)).BeginInit();
            this.SuspendLayout();
            // 
            // btn_Run
            // 
            this.btn_Run.BackColor = System.Drawing.Color.Silver;
            this.btn_Run.Location = new System.Drawing.Point(248, 186);
            this.btn_Run.Name = "btn_Run";
            this.btn_Run.Size = new System.Drawing.Size(76, 31);
            this.btn_Run.TabIndex = 4;
            this.btn_Run.Text = "実行";
            this.btn_Run.UseVisualStyleBackColor = false;
            this.btn_Run.Click += new System.EventHandler(this.btn_Run_Click);
            // 
            // txt_Replace_Before
            // 
            this.txt_Replace_Before.AcceptsReturn = true;
            this.txt_Replace_Before.AcceptsTab = true;
            this.txt_Replace_Before.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.txt_Replace_Before.Location = new System.Drawing.Point(12, 30);
            this.txt_Replace_Before.MaxLength = 0;
            this.txt_Replace_Before.Multiline = true;
            this.txt_Replace_Before.Name = "txt_Replace_Before";
            this.txt_Replace_Before.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txt_Replace_Before.Size = new System.Drawing.Size(261, 147);
            this.txt_Replace_Before.TabIndex = 0;
            this.txt_Replace_Before.TabStop = false;
            this.txt_Replace_Before.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txt_KeyDown);
            // 
            // txt_Replace_After
            // 
            this.txt_Replace_After.AcceptsReturn = true;
            this.txt_Replace_After.AcceptsTab = true;
            this.txt_Replace_After.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.txt_Replace_After.Location = new System.Drawing.Point(12, 239);
            this.txt_Replace_After.MaxLength = 0;
            this.txt_Replace_After.Multiline = true;
            this.txt_Replace_After.Name = "txt_Replace_After";
            this.txt_Replace_After.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txt_Replace_After.Size = new System.Drawing.Size(261, 147);
            this.txt_Replace_After.TabIndex = 1;
            this.txt_Replace_After.TabStop = false;
            this.txt_Replace_After.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txt_KeyDown);
            // 
            // txt_Result_Before
            // 
            this.txt_Result_Before.AcceptsReturn = true;
            this.txt_Result_Before.AcceptsTab = true;
            this.txt_Result_Before.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.txt_Result_Before.Location = new System.Drawing.Point(299, 30);
            this.txt_Result_Before.MaxLength = 0;
            this.txt_Result_Before.Multiline = true;
            this.txt_Result_Before.Name = "txt_Result_Before";
            this.txt_Result_Before.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txt_Result_Before.Size = new System.Drawing.Size(261, 147);
            this.txt_Result_Before.TabIndex = 2;
            this.txt_Result_Before.TabStop = false;
            this.txt_Result_Before.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txt_KeyDown);
            // 
            // txt_Result_After
            // 
            this.txt_Result_After.AcceptsReturn = true;
            this.txt_Result_After.AcceptsTab = true;
            this.txt_Result_After.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.txt_Result_After.Location = new System.Drawing.Point(299, 239);
            this.txt_Result_After.MaxLength = 0;
            this.txt_Result_After.Multiline = true;
            this.txt_Result_After.Name = "txt_Result_After";
            this.txt_Result_After.ReadOnly = true;
            this.txt_Result_After.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txt_Result_After.Size = new System.Drawing.Size(261, 147);
            this.txt_Result_After.TabIndex = 3;
            this.txt_Result_After.TabStop = false;
            this.txt_Result_After.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txt_KeyDown);
            // 
            // lbl_Replace_Before
            // 
            this.lbl_Replace_Before.AutoSize = true;
            this.lbl_Replace_Before.Location = new System.Drawing.Point(12, 9);
            this.lbl_Replace_Before.Name = "lbl_Replace_Before";
            this.lbl_Replace_Before.Size = new System.Drawing.Size(92, 18);
            this.lbl_Replace_Before.TabIndex = 5;
            this.lbl_Replace_Before.Text = "検索する文字列";
            // 
            // lbl_Replace_After
            // 
            this.lbl_Replace_After.AutoSize = true;
            this.lbl_Replace_After.Location = new System.Drawing.Point(12, 218);
            this.lbl_Replace_After.Name = "lbl_Replace_After";
            this.lbl_Replace_After.Size = new System.Drawing.Size(92, 18);
            this.lbl_Replace_After.TabIndex = 7;
            this.lbl_Replace_After.Text = "置換後の文字列";
            // 
            // lbl_Result_After
            // 
            this.lbl_Result_After.AutoSize = true;
            this.lbl_Result_After.Location = new System.Drawing.Point(296, 218);
            this.lbl_Result_After.Name = "lbl_Result_After";
            this.lbl_Result_After.Size = new System.Drawing.Size(80, 18);
            this.lbl_Result_After.TabIndex = 8;
            this.lbl_Result_After.Text = "置換後の文章";
            // 
            // lbl_Result_Before
            // 
            this.lbl_Result_Before.AutoSize = true;
            this.lbl_Result_Before.Location = new System.Drawing.Point(296, 9);
            this.lbl_Result_Before.Name = "lbl_Result_Before";
            this.lbl_Result_Before.Size = new System.Drawing.Size(68, 18);
            this.lbl_Result_Before.TabIndex = 6;
            this.lbl_Result_Before.Text = "対象の文章";
            // 
            // pcb_Center
            // 
            this.pcb_Center.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.pcb_Center.Location = new System.Drawing.Point(279, -44);
            this.pcb_Center.Name = "pcb_Center";
            this.pcb_Center.Size = new System.Drawing.Size(14, 450);
            this.pcb_Center.TabIndex = 3;
            this.pcb_Center.TabStop = false;
            // 
            // lbl_Left
            // 
            this.lbl_Left.AutoSize = true;
            this.lbl_Left.Font = new System.Drawing.Font("メイリオ", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lbl_Left.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.lbl_Left.Location = new System.Drawing.Point(118, 185);
            this.lbl_Left.Name = "lbl_Left";
            this.lbl_Left.Size = new System.Drawing.Size(39, 36);
            this.lbl_Left.TabIndex = 9;
            this.lbl_Left.Text = "↓";
            // 
            // lbl_Right
            // 
            this.lbl_Right.AutoSize = true;
            this.lbl_Right.Font = new System.Drawing.Font("メイリオ", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lbl_Right.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.lbl_Right.Location = new System.Drawing.Point(415, 185);
            this.lbl_Right.Name = "lbl_Right";
            this.lbl_Right.Size = new System.Drawing.Size(39, 36);
            this.lbl_Right.TabIndex = 10;
            this.lbl_Right.Text = "↓";
            // 
            // btn_Result_AfterToBefore
            // 
            this.btn_Result_AfterToBefore.BackColor = System.Drawing.Color.Silver;
            this.btn_Result_AfterToBefore.Location = new System.Drawing.Point(330, 186);
            this.btn_Result_AfterToBefore.Name = "btn_Result_AfterToBefore";
            this.btn_Result_AfterToBefore.Size = new System.Drawing.Size(76, 31);
            this.btn_Result_AfterToBefore.TabIndex = 12;
            this.btn_Result_AfterToBefore.Text = "↑";
            this.btn_Result_AfterToBefore.UseVisualStyleBackColor = false;
            this.btn_Result_AfterToBefore.Click += new System.EventHandler(this.btn_Result_AfterToBefore_Click);
            // 
            // lbl_Replace_Before_Clear
            // 
            this.lbl_Replace_Before_Clear.AutoSize = true;
            this.lbl_Replace_Before_Clear.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lbl_Replace_Before_Clear.Font = new System.Drawing.Font("メイリオ", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lbl_Replace_Before_Clear.ForeColor = System.Drawing.Color.Blue;
            this.lbl_Replace_Before_Clear.Location = new System.Drawing.Point(110, 9);
            this.lbl_Replace_Before_Clear.Name = "lbl_Replace_Before_Clear";
            this.lbl_Replace_Before_Clear.Size = new System.Drawing.Size(38, 18);
            this.lbl_Replace_Before_Clear.TabIndex = 13;
            this.lbl_Replace_Before_Clear.Text = "Clear";
            this.lbl_Replace_Before_Clear.Click += new System.EventHandler(this.lbl_Replace_Before_Clear_Click);
            // 
            // lbl_Replace_After_Clear
            // 
            this.lbl_Replace_After_Clear.AutoSize = true;
            this.lbl_Replace_After_Clear.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lbl_Replace_After_Clear.Font = new System.Drawing.Font("メイリオ", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lbl_Replace_After_Clear.ForeColor = System.Drawing.Color.Blue;
            this.lbl_Replace_After_Clear.Location = new System.Drawing.Point(110, 218);
            this.lbl_Replace_After_Clear.Name = "lbl_Replace_After_Clear";
            this.lbl_Replace_After_Clear.Size = new System.Drawing.Size(38, 18);
            this.lbl_Replace_After_Clear.TabIndex = 14;
            this.lbl_Replace_After_Clear.Text = "Clear";
            this.lbl_Replace_After_Clear.Click += new System.EventHandler(this.lbl_Replace_After_Clear_Click);
            // 
            // lbl_Result_After_Clear
            // 
            this.lbl_Result_After_Clear.AutoSize = true;
            this.lbl_Result_After_Clear.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lbl_Result_After_Clear.Font = new System.Drawing.Font("メイリオ", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lbl_Result_After_Clear.ForeColor = System.Drawing.Color.Blue;
            this.lbl_Result_After_Clear.Location = new System.Drawing.Point(382, 218);
            this.lbl_Result_After_Clear.Name = "lbl_Result_After_Clear";
            this.lbl_Result_After_Clear.Size = new System.Drawing.Size(38, 18);
            this.lbl_Result_After_Clear.TabIndex = 15;
            this.lbl_Result_After_Clear.Text = "Clear";
            this.lbl_Result_After_Clear.Click += new System.EventHandler(this.lbl_Result_After_Clear_Click);
            // 
            // lbl_Result_Before_Clear
            // 
            this.lbl_Result_Before_Clear.AutoSize = true;
            this.lbl_Result_Before_Clear.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lbl_Result_Before_Clear.Font = new System.Drawing.Font("メイリオ", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lbl_Result_Before_Clear.ForeColor = System.Drawing.Color.Blue;
            this.lbl_Result_Before_Clear.Location = new System.Drawing.Point(368, 9);
            this.lbl_Result_Before_Clear.Name = "lbl_Result_Before_Clear";
            this.lbl_Result_Before_Clear.Size = new System.Drawing.Size(38, 18);
            this.lbl_Result_Before_Clear.TabIndex = 16;
            this.lbl_Result_Before_Clear.Text = "Clear";
            this.lbl_Result_Before_Clear.Click += new System.EventHandler(this.lbl_Result_Before_Clear_Click);
            // 
            // chk_Direct_Replace
            // 
            this.chk_Direct_Replace.AutoSize = true;
            this.chk_Direct_Replace.Location = new System.Drawing.Point(460, 191);
            this.chk_Direct_Replace.Name = "chk_Direct_Replace";
            this.chk_Direct_Replace.Size = new System.Drawing.Size(111, 22);
            this.chk_Direct_Replace.TabIndex = 17;
            this.chk_Direct_Replace.Text = "Direct Replace";
            this.chk_Direct_Replace.UseVisualStyleBackColor = true;
            this.chk_Direct_Replace.CheckedChanged += new System.EventHandler(this.chk_Direct_Replace_CheckedChanged);
            // 
            // frm_StringLoopReplace
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(572, 395);
            this.Controls.Add(this.chk_Direct_Replace);
            this.Controls.Add(this.lbl_Result_Before_Clear);
            this.Controls.Add(this.lbl_Result_After_Clear);
            this.Controls.Add(this.lbl_Replace_After_Clear);
            this.Controls.Add(this.lbl_Replace_Before_Clear);
            this.Controls.Add(this.btn_Result_AfterToBefore);
            this.Controls.Add(this.btn_Run);
            this.Controls.Add(this.lbl_Right);
            this.Controls.Add(this.lbl_Left);
            this.Controls.Add(this.pcb_Center);
            this.Controls.Add(this.lbl_Result_Before);
            this.Controls.Add(this.lbl_Result_After);
            this.Controls.Add(this.lbl_Replace_After);
            this.Controls.Add(this.lbl_Replace_Before);
            this.Controls.Add(this.txt_Result_After);
            this.Controls.Add(this.txt_Result_Before);
            this.Controls.Add(this.txt_Replace_After);
            this.Controls.Add(this.txt_Replace_Before);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.Name = "frm_StringLoopReplace";
            this.Text = "frm_StringLoopReplace";
            this.Load += new System.EventHandler(this.frm_StringLoopReplace_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pcb_Center)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}

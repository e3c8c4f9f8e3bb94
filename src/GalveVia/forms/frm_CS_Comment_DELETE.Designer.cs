namespace GalveVia.forms
{
    partial class frm_CS_Comment_DELETE
    {
        /// <summary> 
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btn_Run = new System.Windows.Forms.Button();
            this.listb_source = new GalveVia_Controls.ListBox_GalbeFen();
            this.cmb_I = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.cmb_O = new System.Windows.Forms.ComboBox();
            this.chk_Trim = new System.Windows.Forms.CheckBox();
            this.chk_CrLf_Delete = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.chk_Tab_To_Space = new System.Windows.Forms.CheckBox();
            this.chk_DoubleSpaceDelete = new System.Windows.Forms.CheckBox();
            this.checkedListBox1 = new System.Windows.Forms.CheckedListBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btn_Run
            // 
            this.btn_Run.BackColor = System.Drawing.Color.Silver;
            this.btn_Run.Location = new System.Drawing.Point(14, 19);
            this.btn_Run.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btn_Run.Name = "btn_Run";
            this.btn_Run.Size = new System.Drawing.Size(70, 64);
            this.btn_Run.TabIndex = 0;
            this.btn_Run.Text = "実行";
            this.btn_Run.UseVisualStyleBackColor = false;
            this.btn_Run.Click += new System.EventHandler(this.btn_Run_Click);
            // 
            // listb_source
            // 
            this.listb_source.AllowDrop = true;
            this.listb_source.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.listb_source.FormattingEnabled = true;
            this.listb_source.ItemHeight = 18;
            this.listb_source.Location = new System.Drawing.Point(274, 31);
            this.listb_source.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.listb_source.Name = "listb_source";
            this.listb_source.p_int_ItemHeight = 18;
            this.listb_source.Size = new System.Drawing.Size(306, 184);
            this.listb_source.TabIndex = 1;
            // 
            // cmb_I
            // 
            this.cmb_I.FormattingEnabled = true;
            this.cmb_I.Location = new System.Drawing.Point(114, 19);
            this.cmb_I.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmb_I.Name = "cmb_I";
            this.cmb_I.Size = new System.Drawing.Size(140, 26);
            this.cmb_I.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(95, 22);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(13, 18);
            this.label1.TabIndex = 3;
            this.label1.Text = "I";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(93, 61);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(17, 18);
            this.label2.TabIndex = 3;
            this.label2.Text = "O";
            // 
            // cmb_O
            // 
            this.cmb_O.FormattingEnabled = true;
            this.cmb_O.Location = new System.Drawing.Point(114, 57);
            this.cmb_O.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmb_O.Name = "cmb_O";
            this.cmb_O.Size = new System.Drawing.Size(140, 26);
            this.cmb_O.TabIndex = 2;
            // 
            // chk_Trim
            // 
            this.chk_Trim.AutoSize = true;
            this.chk_Trim.Checked = true;
            this.chk_Trim.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chk_Trim.Location = new System.Drawing.Point(14, 92);
            this.chk_Trim.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.chk_Trim.Name = "chk_Trim";
            this.chk_Trim.Size = new System.Drawing.Size(147, 22);
            this.chk_Trim.TabIndex = 4;
            this.chk_Trim.Text = "左右のインデント削除";
            this.chk_Trim.UseVisualStyleBackColor = true;
            // 
            // chk_CrLf_Delete
            // 
            this.chk_CrLf_Delete.AutoSize = true;
            this.chk_CrLf_Delete.Checked = true;
            this.chk_CrLf_Delete.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chk_CrLf_Delete.Location = new System.Drawing.Point(14, 122);
            this.chk_CrLf_Delete.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.chk_CrLf_Delete.Name = "chk_CrLf_Delete";
            this.chk_CrLf_Delete.Size = new System.Drawing.Size(123, 22);
            this.chk_CrLf_Delete.TabIndex = 4;
            this.chk_CrLf_Delete.Text = "重複する改行削除";
            this.chk_CrLf_Delete.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(271, 9);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(132, 18);
            this.label3.TabIndex = 3;
            this.label3.Text = "対象のファイルをDrop";
            // 
            // chk_Tab_To_Space
            // 
            this.chk_Tab_To_Space.AutoSize = true;
            this.chk_Tab_To_Space.Checked = true;
            this.chk_Tab_To_Space.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chk_Tab_To_Space.Location = new System.Drawing.Point(14, 152);
            this.chk_Tab_To_Space.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.chk_Tab_To_Space.Name = "chk_Tab_To_Space";
            this.chk_Tab_To_Space.Size = new System.Drawing.Size(171, 22);
            this.chk_Tab_To_Space.TabIndex = 4;
            this.chk_Tab_To_Space.Text = "タブを半角スペースに変換";
            this.chk_Tab_To_Space.UseVisualStyleBackColor = true;
            // 
            // chk_DoubleSpaceDelete
            // 
            this.chk_DoubleSpaceDelete.AutoSize = true;
            this.chk_DoubleSpaceDelete.Checked = true;
            this.chk_DoubleSpaceDelete.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chk_DoubleSpaceDelete.Location = new System.Drawing.Point(14, 182);
            this.chk_DoubleSpaceDelete.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.chk_DoubleSpaceDelete.Name = "chk_DoubleSpaceDelete";
            this.chk_DoubleSpaceDelete.Size = new System.Drawing.Size(221, 22);
            this.chk_DoubleSpaceDelete.TabIndex = 4;
            this.chk_DoubleSpaceDelete.Text = "2つ以上の半角スペースを1つにする";
            this.chk_DoubleSpaceDelete.UseVisualStyleBackColor = true;
            // 
            // checkedListBox1
            // 
            this.checkedListBox1.FormattingEnabled = true;
            this.checkedListBox1.Items.AddRange(new object[] {
            ".cs",
            ".h",
            ".cpp"});
            this.checkedListBox1.Location = new System.Drawing.Point(586, 33);
            this.checkedListBox1.Name = "checkedListBox1";
            this.checkedListBox1.Size = new System.Drawing.Size(74, 184);
            this.checkedListBox1.TabIndex = 5;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(586, 12);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(68, 18);
            this.label4.TabIndex = 6;
            this.label4.Text = "対象拡張子";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(141, 197);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(126, 18);
            this.label5.TabIndex = 7;
            this.label5.Text = "(リテラルに影響有り)";
            // 
            // frm_CS_Comment_DELETE
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(675, 231);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.checkedListBox1);
            this.Controls.Add(this.chk_DoubleSpaceDelete);
            this.Controls.Add(this.chk_Tab_To_Space);
            this.Controls.Add(this.chk_CrLf_Delete);
            this.Controls.Add(this.chk_Trim);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cmb_O);
            this.Controls.Add(this.cmb_I);
            this.Controls.Add(this.listb_source);
            this.Controls.Add(this.btn_Run);
            this.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.Name = "frm_CS_Comment_DELETE";
            this.Text = "frm_CS_Comment_DELETE";
            this.Load += new System.EventHandler(this.frm_CS_Comment_DELETE_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btn_Run;
        private GalveVia_Controls.ListBox_GalbeFen listb_source;
        private System.Windows.Forms.ComboBox cmb_I;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cmb_O;
        private System.Windows.Forms.CheckBox chk_Trim;
        private System.Windows.Forms.CheckBox chk_CrLf_Delete;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox chk_Tab_To_Space;
        private System.Windows.Forms.CheckBox chk_DoubleSpaceDelete;
        private System.Windows.Forms.CheckedListBox checkedListBox1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
    }
}

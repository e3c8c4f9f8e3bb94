namespace GalveVia.forms
{
    partial class frm_OpenAllTextFile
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
            this.label1 = new System.Windows.Forms.Label();
            this.lstb_FileList = new GalveVia_Controls.ListBox_GalbeFen();
            this.label2 = new System.Windows.Forms.Label();
            this.lbl_Result = new System.Windows.Forms.Label();
            this.btn_run = new System.Windows.Forms.Button();
            this.txt_Result = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(-3, -2);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(392, 18);
            this.label1.TabIndex = 0;
            this.label1.Text = "複数のテキストファイルを開いて中身を連結しテキストボックスに返却";
            // 
            // lstb_FileList
            // 
            this.lstb_FileList.AllowDrop = true;
            this.lstb_FileList.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.lstb_FileList.FormattingEnabled = true;
            this.lstb_FileList.ItemHeight = 16;
            this.lstb_FileList.Location = new System.Drawing.Point(12, 69);
            this.lstb_FileList.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lstb_FileList.Name = "lstb_FileList";
            this.lstb_FileList.p_int_ItemHeight = 16;
            this.lstb_FileList.Size = new System.Drawing.Size(221, 212);
            this.lstb_FileList.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(9, 49);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(80, 18);
            this.label2.TabIndex = 2;
            this.label2.Text = "ファイル一覧";
            // 
            // lbl_Result
            // 
            this.lbl_Result.AutoSize = true;
            this.lbl_Result.Location = new System.Drawing.Point(236, 49);
            this.lbl_Result.Name = "lbl_Result";
            this.lbl_Result.Size = new System.Drawing.Size(32, 18);
            this.lbl_Result.TabIndex = 2;
            this.lbl_Result.Text = "出力";
            // 
            // btn_run
            // 
            this.btn_run.BackColor = System.Drawing.Color.Silver;
            this.btn_run.Location = new System.Drawing.Point(12, 20);
            this.btn_run.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btn_run.Name = "btn_run";
            this.btn_run.Size = new System.Drawing.Size(54, 25);
            this.btn_run.TabIndex = 3;
            this.btn_run.Text = "実行";
            this.btn_run.UseVisualStyleBackColor = false;
            this.btn_run.Click += new System.EventHandler(this.btn_run_Click);
            // 
            // txt_Result
            // 
            this.txt_Result.Location = new System.Drawing.Point(239, 69);
            this.txt_Result.MaxLength = 0;
            this.txt_Result.Multiline = true;
            this.txt_Result.Name = "txt_Result";
            this.txt_Result.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txt_Result.Size = new System.Drawing.Size(215, 212);
            this.txt_Result.TabIndex = 4;
            this.txt_Result.WordWrap = false;
            this.txt_Result.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txt_Result_KeyDown);
            // 
            // frm_OpenAllTextFile
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(460, 289);
            this.Controls.Add(this.txt_Result);
            this.Controls.Add(this.btn_run);
            this.Controls.Add(this.lbl_Result);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lstb_FileList);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.Name = "frm_OpenAllTextFile";
            this.Text = "frm_OpenAllTextFile";
            this.Load += new System.EventHandler(this.frm_OpenAllTextFile_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private GalveVia_Controls.ListBox_GalbeFen lstb_FileList;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lbl_Result;
        private System.Windows.Forms.Button btn_run;
        private System.Windows.Forms.TextBox txt_Result;
    }
}

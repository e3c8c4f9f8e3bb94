namespace GalveVia.forms
{
    partial class frm_Files_MergeRenameDelete
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btn_Run = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.txt_Target_1 = new System.Windows.Forms.TextBox();
            this.txt_Target_2 = new System.Windows.Forms.TextBox();
            this.rdb_Merge = new System.Windows.Forms.RadioButton();
            this.rdb_Rename = new System.Windows.Forms.RadioButton();
            this.pgb_Run = new System.Windows.Forms.ProgressBar();
            this.txt_Log_System = new System.Windows.Forms.TextBox();
            this.txt_Log_Item = new System.Windows.Forms.TextBox();
            this.rdb_DeleteRedundant = new System.Windows.Forms.RadioButton();
            this.txt_Discription = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // btn_Run
            // 
            this.btn_Run.BackColor = System.Drawing.Color.Silver;
            this.btn_Run.Location = new System.Drawing.Point(12, 43);
            this.btn_Run.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btn_Run.Name = "btn_Run";
            this.btn_Run.Size = new System.Drawing.Size(82, 58);
            this.btn_Run.TabIndex = 0;
            this.btn_Run.Text = "実行";
            this.btn_Run.UseVisualStyleBackColor = false;
            this.btn_Run.Click += new System.EventHandler(this.btn_Run_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(106, 46);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(39, 18);
            this.label1.TabIndex = 1;
            this.label1.Text = "対象1";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(106, 79);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(39, 18);
            this.label2.TabIndex = 2;
            this.label2.Text = "対象2";
            // 
            // txt_Target_1
            // 
            this.txt_Target_1.Location = new System.Drawing.Point(150, 43);
            this.txt_Target_1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txt_Target_1.Name = "txt_Target_1";
            this.txt_Target_1.Size = new System.Drawing.Size(729, 25);
            this.txt_Target_1.TabIndex = 3;
            // 
            // txt_Target_2
            // 
            this.txt_Target_2.Location = new System.Drawing.Point(150, 76);
            this.txt_Target_2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txt_Target_2.Name = "txt_Target_2";
            this.txt_Target_2.Size = new System.Drawing.Size(729, 25);
            this.txt_Target_2.TabIndex = 3;
            // 
            // rdb_Merge
            // 
            this.rdb_Merge.AutoSize = true;
            this.rdb_Merge.Location = new System.Drawing.Point(12, 13);
            this.rdb_Merge.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.rdb_Merge.Name = "rdb_Merge";
            this.rdb_Merge.Size = new System.Drawing.Size(62, 22);
            this.rdb_Merge.TabIndex = 4;
            this.rdb_Merge.Text = "Merge";
            this.rdb_Merge.UseVisualStyleBackColor = true;
            this.rdb_Merge.CheckedChanged += new System.EventHandler(this.rdb_Merge_CheckedChanged);
            // 
            // rdb_Rename
            // 
            this.rdb_Rename.AutoSize = true;
            this.rdb_Rename.Location = new System.Drawing.Point(82, 13);
            this.rdb_Rename.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.rdb_Rename.Name = "rdb_Rename";
            this.rdb_Rename.Size = new System.Drawing.Size(74, 22);
            this.rdb_Rename.TabIndex = 4;
            this.rdb_Rename.Text = "Rename";
            this.rdb_Rename.UseVisualStyleBackColor = true;
            this.rdb_Rename.CheckedChanged += new System.EventHandler(this.rdb_Rename_CheckedChanged);
            // 
            // pgb_Run
            // 
            this.pgb_Run.Location = new System.Drawing.Point(296, 9);
            this.pgb_Run.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pgb_Run.Name = "pgb_Run";
            this.pgb_Run.Size = new System.Drawing.Size(583, 26);
            this.pgb_Run.TabIndex = 5;
            // 
            // txt_Log_System
            // 
            this.txt_Log_System.Location = new System.Drawing.Point(12, 159);
            this.txt_Log_System.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txt_Log_System.Multiline = true;
            this.txt_Log_System.Name = "txt_Log_System";
            this.txt_Log_System.Size = new System.Drawing.Size(297, 124);
            this.txt_Log_System.TabIndex = 6;
            // 
            // txt_Log_Item
            // 
            this.txt_Log_Item.Location = new System.Drawing.Point(321, 159);
            this.txt_Log_Item.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txt_Log_Item.Multiline = true;
            this.txt_Log_Item.Name = "txt_Log_Item";
            this.txt_Log_Item.Size = new System.Drawing.Size(558, 124);
            this.txt_Log_Item.TabIndex = 6;
            // 
            // rdb_DeleteRedundant
            // 
            this.rdb_DeleteRedundant.AutoSize = true;
            this.rdb_DeleteRedundant.Location = new System.Drawing.Point(164, 13);
            this.rdb_DeleteRedundant.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.rdb_DeleteRedundant.Name = "rdb_DeleteRedundant";
            this.rdb_DeleteRedundant.Size = new System.Drawing.Size(126, 22);
            this.rdb_DeleteRedundant.TabIndex = 4;
            this.rdb_DeleteRedundant.Text = "DeleteRedundant";
            this.rdb_DeleteRedundant.UseVisualStyleBackColor = true;
            this.rdb_DeleteRedundant.CheckedChanged += new System.EventHandler(this.rdb_DeleteRedundant_CheckedChanged);
            // 
            // txt_Discription
            // 
            this.txt_Discription.Enabled = false;
            this.txt_Discription.Location = new System.Drawing.Point(12, 108);
            this.txt_Discription.Multiline = true;
            this.txt_Discription.Name = "txt_Discription";
            this.txt_Discription.Size = new System.Drawing.Size(867, 44);
            this.txt_Discription.TabIndex = 7;
            this.txt_Discription.Text = "機能説明欄";
            // 
            // frm_Files_MergeRenameDelete
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(891, 297);
            this.Controls.Add(this.txt_Discription);
            this.Controls.Add(this.txt_Log_Item);
            this.Controls.Add(this.txt_Log_System);
            this.Controls.Add(this.pgb_Run);
            this.Controls.Add(this.rdb_DeleteRedundant);
            this.Controls.Add(this.rdb_Rename);
            this.Controls.Add(this.rdb_Merge);
            this.Controls.Add(this.txt_Target_2);
            this.Controls.Add(this.txt_Target_1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btn_Run);
            this.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frm_Files_MergeRenameDelete";
            this.Text = "frm_Files_MergeRenameDelete";
            this.Load += new System.EventHandler(this.frm_Files_MergeRenameDelete_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button btn_Run;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txt_Target_1;
        private System.Windows.Forms.TextBox txt_Target_2;
        private System.Windows.Forms.RadioButton rdb_Merge;
        private System.Windows.Forms.RadioButton rdb_Rename;
        private System.Windows.Forms.ProgressBar pgb_Run;
        private System.Windows.Forms.TextBox txt_Log_System;
        private System.Windows.Forms.TextBox txt_Log_Item;
        private System.Windows.Forms.RadioButton rdb_DeleteRedundant;
        private System.Windows.Forms.TextBox txt_Discription;
    }
}

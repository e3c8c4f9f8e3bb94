namespace GalveVia.forms
{
    partial class frm_WatchAndFileCopy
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
            this.txt_FromWatch = new GalveVia_Controls.TextBox_GalbeFen();
            this.txt_To = new GalveVia_Controls.TextBox_GalbeFen();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btn_Start = new System.Windows.Forms.Button();
            this.btn_Stop = new System.Windows.Forms.Button();
            this.lbl_State = new System.Windows.Forms.Label();
            this.btn_Desktop = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // txt_FromWatch
            // 
            this.txt_FromWatch.AllowDrop = true;
            this.txt_FromWatch.Location = new System.Drawing.Point(6, 24);
            this.txt_FromWatch.Name = "txt_FromWatch";
            this.txt_FromWatch.Size = new System.Drawing.Size(506, 25);
            this.txt_FromWatch.TabIndex = 0;
            this.txt_FromWatch.Text = "C:\\JalleLio";
            // 
            // txt_To
            // 
            this.txt_To.AllowDrop = true;
            this.txt_To.Location = new System.Drawing.Point(6, 24);
            this.txt_To.Name = "txt_To";
            this.txt_To.Size = new System.Drawing.Size(506, 25);
            this.txt_To.TabIndex = 0;
            this.txt_To.Text = "C:\\Users\\sample-user\\Desktop\\";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.txt_FromWatch);
            this.groupBox1.Location = new System.Drawing.Point(12, 49);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(518, 63);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "監視対象";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.txt_To);
            this.groupBox2.Controls.Add(this.btn_Desktop);
            this.groupBox2.Location = new System.Drawing.Point(12, 118);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(518, 85);
            this.groupBox2.TabIndex = 3;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "コピー先";
            // 
            // btn_Start
            // 
            this.btn_Start.Location = new System.Drawing.Point(12, 12);
            this.btn_Start.Name = "btn_Start";
            this.btn_Start.Size = new System.Drawing.Size(48, 23);
            this.btn_Start.TabIndex = 4;
            this.btn_Start.Text = "開始";
            this.btn_Start.UseVisualStyleBackColor = true;
            this.btn_Start.Click += new System.EventHandler(this.btn_Start_Click);
            // 
            // btn_Stop
            // 
            this.btn_Stop.Location = new System.Drawing.Point(66, 12);
            this.btn_Stop.Name = "btn_Stop";
            this.btn_Stop.Size = new System.Drawing.Size(48, 23);
            this.btn_Stop.TabIndex = 4;
            this.btn_Stop.Text = "停止";
            this.btn_Stop.UseVisualStyleBackColor = true;
            this.btn_Stop.Click += new System.EventHandler(this.btn_Stop_Click);
            // 
            // lbl_State
            // 
            this.lbl_State.AutoSize = true;
            this.lbl_State.Location = new System.Drawing.Point(120, 14);
            this.lbl_State.Name = "lbl_State";
            this.lbl_State.Size = new System.Drawing.Size(116, 18);
            this.lbl_State.TabIndex = 5;
            this.lbl_State.Text = "開始していません。";
            // 
            // btn_Desktop
            // 
            this.btn_Desktop.Location = new System.Drawing.Point(6, 56);
            this.btn_Desktop.Name = "btn_Desktop";
            this.btn_Desktop.Size = new System.Drawing.Size(96, 23);
            this.btn_Desktop.TabIndex = 4;
            this.btn_Desktop.Text = "デスクトップ";
            this.btn_Desktop.UseVisualStyleBackColor = true;
            this.btn_Desktop.Click += new System.EventHandler(this.btn_Desktop_Click);
            // 
            // frm_WatchAndFileCopy
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(541, 220);
            this.Controls.Add(this.lbl_State);
            this.Controls.Add(this.btn_Stop);
            this.Controls.Add(this.btn_Start);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Name = "frm_WatchAndFileCopy";
            this.Text = "frm_WatchAndFileCopy";
            this.Load += new System.EventHandler(this.frm_WatchAndFileCopy_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private GalveVia_Controls.TextBox_GalbeFen txt_FromWatch;
        private GalveVia_Controls.TextBox_GalbeFen txt_To;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button btn_Start;
        private System.Windows.Forms.Button btn_Stop;
        private System.Windows.Forms.Label lbl_State;
        private System.Windows.Forms.Button btn_Desktop;
    }
}

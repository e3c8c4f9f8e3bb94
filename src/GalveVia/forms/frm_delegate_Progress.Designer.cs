namespace GalveVia.forms
{
    partial class frm_delegate_Progress
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージド リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pgb_Amazing = new GalveVia_Controls.AmazingProgressBar();
            this.lbl_Value = new System.Windows.Forms.Label();
            this.bgw_Run = new System.ComponentModel.BackgroundWorker();
            this.pcb_Back = new System.Windows.Forms.PictureBox();
            this.lbl_timer = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pcb_Back)).BeginInit();
            this.SuspendLayout();
            // 
            // pgb_Amazing
            // 
            this.pgb_Amazing.BorderColor = System.Drawing.Color.Black;
            this.pgb_Amazing.BorderGradient = false;
            this.pgb_Amazing.BorderRoundCorners = false;
            this.pgb_Amazing.BorderSize = 0;
            this.pgb_Amazing.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.pgb_Amazing.Gradient = GalveVia_Controls.AmazingProgressBar.GradientType.None;
            this.pgb_Amazing.GradientEndColor = System.Drawing.Color.Lime;
            this.pgb_Amazing.GradientStartColor = System.Drawing.Color.PaleGreen;
            this.pgb_Amazing.Location = new System.Drawing.Point(12, 12);
            this.pgb_Amazing.MazeStyle = GalveVia_Controls.AmazingProgressBar.MazeStyleType.SingleRight;
            this.pgb_Amazing.Name = "pgb_Amazing";
            this.pgb_Amazing.RowCount = 3;
            this.pgb_Amazing.Size = new System.Drawing.Size(300, 15);
            this.pgb_Amazing.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.pgb_Amazing.TabIndex = 0;
            this.pgb_Amazing.UnusedColor = System.Drawing.Color.Maroon;
            this.pgb_Amazing.WallColor = System.Drawing.Color.Black;
            this.pgb_Amazing.WallSize = 1;
            // 
            // lbl_Value
            // 
            this.lbl_Value.AutoSize = true;
            this.lbl_Value.Location = new System.Drawing.Point(229, 30);
            this.lbl_Value.Name = "lbl_Value";
            this.lbl_Value.Size = new System.Drawing.Size(88, 18);
            this.lbl_Value.TabIndex = 1;
            this.lbl_Value.Text = "50/200 (25%)";
            // 
            // bgw_Run
            // 
            this.bgw_Run.WorkerReportsProgress = true;
            // 
            // pcb_Back
            // 
            this.pcb_Back.Location = new System.Drawing.Point(0, 0);
            this.pcb_Back.Name = "pcb_Back";
            this.pcb_Back.Size = new System.Drawing.Size(333, 60);
            this.pcb_Back.TabIndex = 2;
            this.pcb_Back.TabStop = false;
            // 
            // lbl_timer
            // 
            this.lbl_timer.AutoSize = true;
            this.lbl_timer.Location = new System.Drawing.Point(10, 30);
            this.lbl_timer.Name = "lbl_timer";
            this.lbl_timer.Size = new System.Drawing.Size(60, 18);
            this.lbl_timer.TabIndex = 3;
            this.lbl_timer.Text = "00:00:12";
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // frm_delegate_Progress
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(324, 53);
            this.Controls.Add(this.lbl_timer);
            this.Controls.Add(this.lbl_Value);
            this.Controls.Add(this.pgb_Amazing);
            this.Controls.Add(this.pcb_Back);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frm_delegate_Progress";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "frm_delegate_Progress";
            this.Load += new System.EventHandler(this.frm_delegate_Progress_Load);
            this.Shown += new System.EventHandler(this.frm_delegate_Progress_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.pcb_Back)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private GalveVia_Controls.AmazingProgressBar pgb_Amazing;
        private System.Windows.Forms.Label lbl_Value;
        public System.ComponentModel.BackgroundWorker bgw_Run;
        private System.Windows.Forms.PictureBox pcb_Back;
        private System.Windows.Forms.Label lbl_timer;
        private System.Windows.Forms.Timer timer1;
    }
}

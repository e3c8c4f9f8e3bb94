namespace ZalleVel {
    partial class frm_FileRegEnv_DeleteRecovery {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージド リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。
        /// このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.txt_Result = new System.Windows.Forms.TextBox();
            this.btn_Close = new System.Windows.Forms.Button();
            this.timer_close = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // txt_Result
            // 
            this.txt_Result.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.txt_Result.Location = new System.Drawing.Point(12, 12);
            this.txt_Result.Multiline = true;
            this.txt_Result.Name = "txt_Result";
            this.txt_Result.ReadOnly = true;
            this.txt_Result.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txt_Result.Size = new System.Drawing.Size(800, 697);
            this.txt_Result.TabIndex = 0;
            this.txt_Result.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.txt_Result_MouseDoubleClick);
            // 
            // btn_Close
            // 
            this.btn_Close.Location = new System.Drawing.Point(1, -62);
            this.btn_Close.Name = "btn_Close";
            this.btn_Close.Size = new System.Drawing.Size(75, 23);
            this.btn_Close.TabIndex = 1;
            this.btn_Close.Text = "閉じる";
            this.btn_Close.UseVisualStyleBackColor = true;
            this.btn_Close.Click += new System.EventHandler(this.btn_Close_Click);
            // 
            // timer_close
            // 
            this.timer_close.Interval = 10000;
            this.timer_close.Tick += new System.EventHandler(this.timer_close_Tick);
            // 
            // frm_FileRegEnv_DeleteRecovery
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(824, 721);
            this.Controls.Add(this.btn_Close);
            this.Controls.Add(this.txt_Result);
            this.Name = "frm_FileRegEnv_DeleteRecovery";
            this.Opacity = 0D;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "2.1.7.000修正プログラム";
            this.Load += new System.EventHandler(this.frm_FileRegEnv_DeleteRecovery_Load);
            this.Shown += new System.EventHandler(this.frm_FileRegEnv_DeleteRecovery_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox txt_Result;
        private System.Windows.Forms.Button btn_Close;
        private System.Windows.Forms.Timer timer_close;
    }
}

using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using static GalveVia.class_From_Control_DefaultSettings_instance;
namespace GalveVia.forms
{
    /// <summary>
    /// A borderless window whose Region is set to the outline of the text, so only the letters
    /// show, in one colour.
    /// </summary>
    public class frm_DispMonitorMessage_Message : frm_BASE
    {
        private PictureBox pictureBox1;
        #region Component Designer

        private System.ComponentModel.IContainer components = null;

        #endregion

        public frm_DispMonitorMessage_Message()
        {
            InitializeComponent();
            // Set before the window exists: changing it in Load makes Mono rebuild the window, and
            // messages still queued for the old one then throw.
            ShowInTaskbar = false;
        }

        private void frm_DispMonitorMessage_Message_Load(object sender, EventArgs e)
        {
            ObjectMove_FormMove __ObjectMove_FormMove = new ObjectMove_FormMove(this, false);
            __ObjectMove_FormMove.Add_All();

            // The fixed large size leaves room for big text. Everything outside the glyph outline
            // is clipped by the Region.
            // Windows keeps a window within the screen; Mono does not, and libgdiplus cannot apply the
            // Region to a 2560x1600 window, so the size is held to the screen here.
            Size = new Size(Math.Min(2560, SystemInformation.VirtualScreen.Width), Math.Min(1600, SystemInformation.VirtualScreen.Height));
            pictureBox1.Size = Size;
        }

        /// <summary>
        /// The Region is replaced on every call. Colour and TopMost are assigned only when they
        /// differ from the current values.
        /// </summary>
        public void SetStyle(GraphicsPath _GraphicsPath, Color _Color, bool _TopMost)
        {
            this.Region = new Region(_GraphicsPath);
            if (pictureBox1.BackColor != _Color) pictureBox1.BackColor = _Color;
            if (this.BackColor != _Color) this.BackColor = _Color;
            if (this.TopMost != _TopMost) this.TopMost = _TopMost;
        }
        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        private void InitializeComponent()
        {
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(596, 357);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // frm_DispMonitorMessage_Message
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(599, 362);
            this.Controls.Add(this.pictureBox1);
            this.Cursor = System.Windows.Forms.Cursors.NoMove2D;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.Name = "frm_DispMonitorMessage_Message";
            this.Text = "frm_DispMonitorMessage_Message";
            this.Load += new System.EventHandler(this.frm_DispMonitorMessage_Message_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        #endregion
    }
}

/*
 * Shows a borderless, half-transparent waiting screen with an activity indicator and a message. On
 * load it sizes itself to the largest monitor listed by class_Monitor and moves to the screen
 * origin. It then starts a timer whose ticks keep the form topmost, focused and in front.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GalveVia.forms
{
    public class frm_Wait_Form : frm_BASE
    {
        private GalveVia_Controls.ActivityIndicator activityIndicator1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Timer timer1;

        private System.ComponentModel.IContainer components = null;

        public frm_Wait_Form()
        {
            this.InitializeComponent();
            this.ShowInTaskbar = false;
        }
        private void frm_Wait_Form_Load(object sender, System.EventArgs e)
        {
            var __Control_Resize_SizeLocation_Change = new class_From_Control_DefaultSettings_instance.Control_Resize_SizeLocation_Change(this);
            __Control_Resize_SizeLocation_Change.Add_TL(this.activityIndicator1, 0.5);
            __Control_Resize_SizeLocation_Change.Add_TL(this.label1, 0.5);
            var f_Monitor = new class_Monitor();
            var o_Monitor_Largest = f_Monitor.sL_Monitor[0];
            // Keeps the entry with the largest width times height: 1920x1080 loses to 2560x1440,
            // and on a tie the earlier entry stays because the test is strict.
            foreach (var item in f_Monitor.sL_Monitor) if (o_Monitor_Largest.int_Height * o_Monitor_Largest.int_Width < item.int_Height * item.int_Width) o_Monitor_Largest = item;
            this.Width = o_Monitor_Largest.int_Width;
            this.Height = o_Monitor_Largest.int_Height;
            this.Location = new Point(0, 0);
            this.timer1.Start();
        }
        /// <summary>
        /// Runs on every tick once Load has started the timer, so the form returns to the front
        /// even after another window is activated.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            this.TopMost = true;
            this.Focus();
            this.BringToFront();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.activityIndicator1 = new GalveVia_Controls.ActivityIndicator();
            this.label1 = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // activityIndicator1
            // 
            this.activityIndicator1.AnimateInterval = 300;
            this.activityIndicator1.CircleCount = 15;
            this.activityIndicator1.CircleDiameter = 15;
            this.activityIndicator1.Location = new System.Drawing.Point(1, 1);
            this.activityIndicator1.MovingCircleColor = System.Drawing.Color.Maroon;
            this.activityIndicator1.Name = "activityIndicator1";
            this.activityIndicator1.Size = new System.Drawing.Size(150, 150);
            this.activityIndicator1.StaticCircleColor = System.Drawing.Color.Black;
            this.activityIndicator1.TabIndex = 0;
            this.activityIndicator1.Text = "activityIndicator1";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(24, 69);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(104, 18);
            this.label1.TabIndex = 1;
            this.label1.Text = "お待ちください...";
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // frm_Wait_Form
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(152, 152);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.activityIndicator1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.Name = "frm_Wait_Form";
            this.Opacity = 0.5D;
            this.Text = "frm_Wait_Form";
            this.Load += new System.EventHandler(this.frm_Wait_Form_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

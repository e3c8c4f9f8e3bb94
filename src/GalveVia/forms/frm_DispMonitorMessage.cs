/*
 * Lets the user pick color, font, style, size, text and topmost state, and shows the text as a
 * borderless window shaped like its glyph outlines. Load fills the choice lists, shows the message
 * window and only then enables SetStyle. After that, a change in any of these controls rebuilds a
 * GraphicsPath from the text. The path goes to the message window with the color and topmost flag,
 * and that window cuts itself to the shape.
 */
using System;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using static GalveVia.class_From_Control_DefaultSettings_instance;
using static GalveVia.class_Standard_LorviDorFunction_Aggregate;
namespace GalveVia.forms
{
    public class frm_DispMonitorMessage : frm_BASE
    {
        private ComboBox cmb_FontCollection;
        private ComboBox cmb_FontSize;
        private Label label1;
        private Label label2;
        private TextBox txt_DispMessage;
        private Label label3;
        private GalveVia_Controls.ColorPicker cmb_Colors;
        private Label label4;
        private CheckBox chk_TopMost;
        private frm_DispMonitorMessage_Message cls_frm_Message = new frm_DispMonitorMessage_Message();
        private DataTable dttb_FontStyle = new DataTable("FontStyle");
        private Label label5;
        private ComboBox cmb_FontStyle;
        /// <summary>
        /// Stays false until Load has filled every list and shown the message window. Filling the
        /// lists raises the change events SetStyle is wired to, so SetStyle returns early until
        /// then.
        /// </summary>
        private bool bol_Shown = false;
        private System.ComponentModel.IContainer components = null;

        public frm_DispMonitorMessage()
        {
            InitializeComponent();
        }
        private void frm_DispMonitorMessage_Load(object sender, EventArgs e)
        {
            InstalledFontCollection __InstalledFontCollection = new InstalledFontCollection();
            foreach (FontFamily __FontFamily in __InstalledFontCollection.Families)
                if (__FontFamily.IsStyleAvailable(FontStyle.Regular))
                    using (Font __Font = new Font(__FontFamily, 8))
                        cmb_FontCollection.Items.Add(__Font.Name);
            // If this font is not installed, FindString returns -1 and the first font is selected
            // instead, so SetStyle never builds a font family from an empty name.
            cmb_FontCollection.SelectedIndex = Math.Max(0, cmb_FontCollection.FindString("メイリオ"));

            // Sizes run from 8 in steps of 8: at 96, which is at most 100, the step is still 8 and
            // gives 104. From then on the step is 4 (108, 112 and so on) up to 300.
            for (int i = 8; i <= 300; i += (i > 100) ? 4 : 8) cmb_FontSize.Items.Add(i);
            cmb_FontSize.Text = "40";

            // Each FontStyle value becomes a row holding its number and name, e.g. 1 and Bold.
            // Index 0 selects the first row, which is Regular (0).
            dttb_FontStyle.Columns.Add("Index", typeof(int));
            dttb_FontStyle.Columns.Add("Value", typeof(string));
            foreach (int int_FontStyle in Enum.GetValues(typeof(FontStyle)))
            {
                DataRow dr = dttb_FontStyle.NewRow();
                dr["Index"] = int_FontStyle;
                dr["Value"] = ((FontStyle)int_FontStyle).ToString();
                dttb_FontStyle.Rows.Add(dr);
            }
            cmb_FontStyle.DataSource = dttb_FontStyle;
            cmb_FontStyle.ValueMember = "Index";
            cmb_FontStyle.DisplayMember = "Value";
            cmb_FontStyle.SelectedIndex = 0;

            cls_frm_Message.Show();
            // The message window goes with this settings window.
            FormClosed += (ss, ee) => cls_frm_Message.Close();
            // Set only once the message window is shown; the call that follows applies the initial
            // style.
            bol_Shown = true;
            SetStyle(null, null);

        }

        private void SetStyle(object sender, EventArgs e)
        {
            if (!bol_Shown) return;

            // The number stored in the Index column is passed to AddString as the font style.
            int int_FontStyle = (int)((DataRowView)cmb_FontStyle.Items[cmb_FontStyle.SelectedIndex])["Index"];

            // Both are disposed after each call; the Region built from the path keeps its own copy.
            using (GraphicsPath __GraphicsPath = new GraphicsPath())
            using (FontFamily __FontFamily = new FontFamily(cmb_FontCollection.Text))
            {
                // The size text is parsed into the em size, and the outline starts at the message
                // window's top-left corner.
                __GraphicsPath.AddString(txt_DispMessage.Text, __FontFamily, int_FontStyle,
                    int_Parse(cmb_FontSize.Text), new Point(0, 0), StringFormat.GenericDefault);

                cls_frm_Message.SetStyle(__GraphicsPath, cmb_Colors.SelectedItem.Color, chk_TopMost.Checked);
            }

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
            this.label3 = new System.Windows.Forms.Label();
            this.txt_DispMessage = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.cmb_FontSize = new System.Windows.Forms.ComboBox();
            this.cmb_FontCollection = new System.Windows.Forms.ComboBox();
            this.cmb_Colors = new GalveVia_Controls.ColorPicker();
            this.label4 = new System.Windows.Forms.Label();
            this.chk_TopMost = new System.Windows.Forms.CheckBox();
            this.label5 = new System.Windows.Forms.Label();
            this.cmb_FontStyle = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(5, 75);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(56, 18);
            this.label3.TabIndex = 7;
            this.label3.Text = "テキスト";
            // 
            // txt_DispMessage
            // 
            this.txt_DispMessage.Location = new System.Drawing.Point(64, 72);
            this.txt_DispMessage.Name = "txt_DispMessage";
            this.txt_DispMessage.Size = new System.Drawing.Size(312, 25);
            this.txt_DispMessage.TabIndex = 6;
            this.txt_DispMessage.Text = "にゅうりょく";
            this.txt_DispMessage.TextChanged += new System.EventHandler(this.SetStyle);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(255, 43);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(44, 18);
            this.label2.TabIndex = 5;
            this.label2.Text = "サイズ";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(5, 43);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(56, 18);
            this.label1.TabIndex = 4;
            this.label1.Text = "フォント";
            // 
            // cmb_FontSize
            // 
            this.cmb_FontSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmb_FontSize.FormattingEnabled = true;
            this.cmb_FontSize.Location = new System.Drawing.Point(305, 40);
            this.cmb_FontSize.Name = "cmb_FontSize";
            this.cmb_FontSize.Size = new System.Drawing.Size(71, 26);
            this.cmb_FontSize.TabIndex = 2;
            this.cmb_FontSize.SelectedIndexChanged += new System.EventHandler(this.SetStyle);
            // 
            // cmb_FontCollection
            // 
            this.cmb_FontCollection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmb_FontCollection.FormattingEnabled = true;
            this.cmb_FontCollection.Location = new System.Drawing.Point(64, 40);
            this.cmb_FontCollection.Name = "cmb_FontCollection";
            this.cmb_FontCollection.Size = new System.Drawing.Size(185, 26);
            this.cmb_FontCollection.TabIndex = 0;
            this.cmb_FontCollection.SelectedIndexChanged += new System.EventHandler(this.SetStyle);
            // 
            // cmb_Colors
            // 
            this.cmb_Colors.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmb_Colors.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmb_Colors.FormattingEnabled = true;
            this.cmb_Colors.Location = new System.Drawing.Point(64, 8);
            this.cmb_Colors.Name = "cmb_Colors";
            this.cmb_Colors.SelectedValue = System.Drawing.Color.White;
            this.cmb_Colors.Size = new System.Drawing.Size(121, 26);
            this.cmb_Colors.TabIndex = 8;
            this.cmb_Colors.SelectedIndexChanged += new System.EventHandler(this.SetStyle);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(5, 11);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(44, 18);
            this.label4.TabIndex = 9;
            this.label4.Text = "カラー";
            // 
            // chk_TopMost
            // 
            this.chk_TopMost.AutoSize = true;
            this.chk_TopMost.Location = new System.Drawing.Point(301, 10);
            this.chk_TopMost.Name = "chk_TopMost";
            this.chk_TopMost.Size = new System.Drawing.Size(87, 22);
            this.chk_TopMost.TabIndex = 10;
            this.chk_TopMost.Text = "手前に表示";
            this.chk_TopMost.UseVisualStyleBackColor = true;
            this.chk_TopMost.CheckedChanged += new System.EventHandler(this.SetStyle);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(194, 11);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(32, 18);
            this.label5.TabIndex = 11;
            this.label5.Text = "字体";
            // 
            // cmb_FontStyle
            // 
            this.cmb_FontStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmb_FontStyle.FormattingEnabled = true;
            this.cmb_FontStyle.Location = new System.Drawing.Point(232, 8);
            this.cmb_FontStyle.Name = "cmb_FontStyle";
            this.cmb_FontStyle.Size = new System.Drawing.Size(63, 26);
            this.cmb_FontStyle.TabIndex = 12;
            this.cmb_FontStyle.SelectedIndexChanged += new System.EventHandler(this.SetStyle);
            // 
            // frm_DispMonitorMessage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(386, 105);
            this.Controls.Add(this.cmb_FontStyle);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.chk_TopMost);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.cmb_Colors);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txt_DispMessage);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cmb_FontSize);
            this.Controls.Add(this.cmb_FontCollection);
            this.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.Name = "frm_DispMonitorMessage";
            this.Text = "frm_DispMonitorMessage";
            this.Load += new System.EventHandler(this.frm_DispMonitorMessage_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        #endregion
    }
}

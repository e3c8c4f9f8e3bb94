/*
 * Text box that accepts only the digits 0 to 9. Typed keys other than digits and backspace are
 * rejected, and text that arrives another way, such as by pasting, is stripped of non-digits and
 * cut to MaxLength. On gaining focus it switches ImeMode to p_ImeMode, Off by default.
 * TextBox_NumericOnly derives from it and only changes the settings its constructor sets.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace GalveVia_Controls
{    
    public class TextBox_MR : TextBox
    {
        // ---------- プロパティ ----------

        [Description("標準ImeMode 規定:ImeMode.off")]
        [Category("Custom")]
        public ImeMode p_ImeMode { get; set; }

        [Description("数値の入力を許可するか 規定:true")]
        [Category("Custom")]
        public bool p_bol_Numeric { get; set; }

        [Description("英字の入力を許可するか 規定:true")]
        [Category("Custom")]
        public bool p_bol_Alphabet { get; set; }

        [Description("大文字/小文字の制限 規定:Dual")]
        [Category("Custom")]
        public enum_AlphabetType p_enum_AlphabetType { get; set; }

        [Description("全角/半角の制限 規定:Dual")]
        [Category("Custom")]
        public enum_ByteType p_enum_ByteType { get; set; }

        // ---------- メソッド ----------      

        public TextBox_MR() : base()
        {                        
            p_ImeMode = ImeMode.Off;
            p_bol_Numeric = true;
            p_bol_Alphabet = true;
            p_enum_AlphabetType = enum_AlphabetType.Dual;
            p_enum_ByteType = enum_ByteType.Dual;
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);

            //指定IMEを起動する
            this.ImeMode = p_ImeMode;
        }
        /// <summary>
        /// Handled = true drops the character: '7' passes, 'a' and '-' are dropped, and backspace
        /// passes so deleting still works.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // 数字とバックスペース以外の入力を無効にする。
            e.Handled = (e.KeyChar < '0' || '9' < e.KeyChar) && e.KeyChar != '\b';

            base.OnKeyPress(e);
        }
        /// <summary>
        /// Setting Text below raises TextChanged again, so this method runs a second time; that
        /// pass finds nothing to strip and falls through. Example: pasting "12-34" becomes "1234",
        /// and with MaxLength 3 it is then cut to "123".
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            //正規表現
            string rep = Regex.Replace(this.Text, @"[^0-9]", "");

            if (this.Text != rep)
            {
                GalveVia.class_Developer_LorviDor.Console_Write("Regex : " + rep, (MethodBase)null);

                this.Text = rep;
                // Replacing Text moves the caret, so it is put back at the end of the remaining
                // digits.
                this.SelectionStart = this.Text.Length;
            }

            //文字数制限
            if (this.MaxLength < this.Text.Length)
                this.Text = this.Text.Substring(0, this.MaxLength);                

            //baseで処理を戻す
            base.OnTextChanged(e);
        }
        public enum enum_AlphabetType
        {
            Only_Upper, //大文字のみ
            Only_Lower, //小文字のみ
            Dual,       //両方
        }

        public enum enum_ByteType
        {
            Only_2byte, //2バイトのみ(全角のみ)
            Only_1byte, //1バイトのみ(半角のみ)
            Dual,       //両方
        }
    }

    //---------------------数値のみ-------------------------

    public class TextBox_NumericOnly : TextBox_MR
    {
        //コンストラクター
        //ただのカスタマイズです。
        public TextBox_NumericOnly() : base()
        {
            // Only these three settings change; the digit filtering is inherited from TextBox_MR
            // as it is.
            p_bol_Alphabet = false;
            p_bol_Numeric = true;                        
            p_enum_ByteType = enum_ByteType.Only_1byte;
        }
    }  
}

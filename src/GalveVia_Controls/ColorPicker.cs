using System;
using System.Drawing;
using System.Windows.Forms;

namespace GalveVia_Controls
{
    /// <summary>
    /// 色見本付きで名前付きの色（Web カラー）を並べるコンボボックスです。
    /// </summary>
    public class ColorPicker : ComboBox
    {
        /// <summary>
        /// 一覧の 1 項目。表示は色の名前です。
        /// </summary>
        public class ColorItem
        {
            public ColorItem(Color color) { Color = color; }
            public Color Color { get; }
            public override string ToString() => Color.Name;
        }

        /// <summary>
        /// KnownColor のうちシステムカラーと Transparent を除いた色を、列挙の順（名前の ABC 順）に並べる。
        /// </summary>
        public ColorPicker()
        {
            DrawMode = DrawMode.OwnerDrawFixed;
            DropDownStyle = ComboBoxStyle.DropDownList;
            foreach (KnownColor k in Enum.GetValues(typeof(KnownColor)))
            {
                Color c = Color.FromKnownColor(k);
                if (!c.IsSystemColor && k != KnownColor.Transparent) Items.Add(new ColorItem(c));
            }
        }

        /// <summary>
        /// 選択中の項目（未選択なら null）。
        /// </summary>
        public new ColorItem SelectedItem
        {
            get { return base.SelectedItem as ColorItem; }
            set { base.SelectedItem = value; }
        }

        /// <summary>
        /// 選択中の色（Color）。Color を設定すると ARGB の等しい最初の項目を選択し、無ければ未選択にする。
        /// DataSource を使わないので、ComboBox 本来の SelectedValue の代わりにこちらで選ぶ。
        /// </summary>
        public new object SelectedValue
        {
            get { return SelectedItem?.Color; }
            set
            {
                int int_Index = -1;
                if (value is Color)
                    for (int i = 0; i < Items.Count; i++)
                        if (((ColorItem)Items[i]).Color.ToArgb() == ((Color)value).ToArgb()) { int_Index = i; break; }
                SelectedIndex = int_Index;
            }
        }

        /// <summary>
        /// 選択中の色の名前（未選択なら ""）。名前を設定するとその色を選択し、無ければ未選択にする。
        /// </summary>
        public new string SelectedText
        {
            get { return SelectedItem?.Color.Name ?? ""; }
            set { SelectedIndex = FindStringExact(value); }
        }

        /// <summary>
        /// 左に色見本、右に名前を描く。
        /// </summary>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0)
            {
                ColorItem item = (ColorItem)Items[e.Index];
                Rectangle rct_Sample = new Rectangle(e.Bounds.Left + 2, e.Bounds.Top + 2, 24, e.Bounds.Height - 5);
                using (SolidBrush b = new SolidBrush(item.Color)) e.Graphics.FillRectangle(b, rct_Sample);
                e.Graphics.DrawRectangle(Pens.Black, rct_Sample);
                TextRenderer.DrawText(e.Graphics, item.Color.Name, e.Font,
                    new Rectangle(rct_Sample.Right + 4, e.Bounds.Top, e.Bounds.Width - rct_Sample.Right - 4, e.Bounds.Height),
                    e.ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
            }
            e.DrawFocusRectangle();
            base.OnDrawItem(e);
        }
    }
}

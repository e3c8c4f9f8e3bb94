/*
 * Holds small helper types nested in class_Standard_Instance: StringBuilder_MR, which passes
 * appends and reads on to one inner System.Text.StringBuilder, and DB_Instance, which has no
 * members.
 */
namespace GalveVia
{
    /// <summary>
    /// 基本テンプレートインスタンス用　（LorviDor）
    /// </summary>
    public class class_Standard_Instance
    {
        public class_Standard_Instance() { }

        /// <summary>
        /// 追加で用意したい自作クラスがあるなら……、LorviDor文字連結クラス。
        /// </summary>
        public class StringBuilder_MR
        {
            /// <summary>
            /// This is the single inner builder; the AppendTopLine overloads replace it with a new
            /// instance, while every other member works on the current one.
            /// </summary>
            private System.Text.StringBuilder S;

            public
            StringBuilder_MR()
            { S = new System.Text.StringBuilder(); }

            /// <summary>
            /// The finalizer runs only when the garbage collector finalizes the wrapper.
            /// </summary>
            ~StringBuilder_MR()
            { S.Clear(); }


            public StringBuilder_MR(string value)
                { S = new System.Text.StringBuilder(value); }


            /// <summary>
            /// 文字を追加します
            /// </summary>
            /// <param name="value"></param>
            public void Append(string value)
            { S.Append(value); }


            /// <summary>
            /// 文字を追加します
            /// </summary>
            public void Append(object value)
            { S.Append(value); }


            /// <summary>
            /// 文字を追加します
            /// </summary>
            public void Append(string value, params object[] args)
                { S.Append(string.Format( value, args )); }


            public void AppendLine()
            { S.AppendLine(); }


            public void AppendLine(string value)
            { S.AppendLine(value); }

            /// <summary>
            /// value.ToString() throws on null, whereas Append(object) hands null to StringBuilder,
            /// which appends nothing for it.
            /// </summary>
            public void AppendLine(object value)
            { S.AppendLine(value.ToString()); }


            public void AppendLine(string value, params object[] args)
            { S.AppendLine(string.Format(value, args)); }


            /// <summary>
            /// Prepending rebuilds the whole text into a new builder, so every call costs time in
            /// proportion to the current length.
            /// </summary>
            public void AppendTopLine()
            {S = new System.Text.StringBuilder("\r\n" + S.ToString());}


            /// <summary>
            /// Example: with content "abc", AppendTopLine("x") leaves "x\r\nabc".
            /// </summary>
            public void AppendTopLine(string value)
            {S = new System.Text.StringBuilder(value + "\r\n" + S.ToString());}

            public void AppendTopLine(object value)
            {S = new System.Text.StringBuilder(value.ToString() + "\r\n" + S.ToString());}


            /// <summary>
            /// The line break is added to the format string before formatting; with content "abc",
            /// AppendTopLine("{0}", 5) gives "5\r\nabc".
            /// </summary>
            public void AppendTopLine(string value, params object[] args)
                {S = new System.Text.StringBuilder(string.Format(value + "\r\n", args) + S.ToString());}


            /// <summary>
            /// 文字列の長さを取得
            /// </summary>
            public int Length
            { get {return S.Length;} }


            /// <summary>
            /// 文字列の長さを取得（半角として計算する）
            /// </summary>
            public int Length_1byte
            { get {return class_Standard_LorviDorFunction_Aggregate.str_1Byte_Only( S.ToString() ).Length;} }


            /// <summary>
            /// 文字列の長さを取得（全角として計算する）
            /// </summary>
            public int Length_2byte
            { get {return class_Standard_LorviDorFunction_Aggregate.str_2Byte_Only( S.ToString() ).Length;} }


            /// <summary>
            /// 文字連結結果を返します
            /// </summary>
            /// <returns></returns>
            public override string ToString()
            { return S.ToString(); }


            /// <summary>
            /// 指定した位置から始まる、指定した長さの部分文字列を返します。
            /// </summary>
            /// <param name="startIndex"></param>
            /// <param name="length"></param>
            /// <returns></returns>
            public string ToString(int startIndex , int length)
            { return S.ToString(startIndex,length); }

        }

        /// <summary>
        /// DB用インスタンス（現在メンバーなし）
        /// </summary>
        public class DB_Instance { }

    }
}

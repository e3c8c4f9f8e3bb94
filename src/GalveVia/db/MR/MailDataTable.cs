namespace GalveVia.db.MR {
    
    
    /// <summary>
    /// 受信メールの一覧表 (class_Mail2.int_POP3 が 1 通 1 行で埋める)。
    /// </summary>
    public partial class MailDataTable : global::System.Data.DataTable {
        
        internal global::System.Data.DataColumn columnmail_index;
        
        internal global::System.Data.DataColumn columnsize;
        
        internal global::System.Data.DataColumn columndate;
        
        internal global::System.Data.DataColumn columnfull_text;
        
        internal global::System.Data.DataColumn columnheader;
        
        internal global::System.Data.DataColumn columnfrom;
        
        internal global::System.Data.DataColumn columnto;
        
        internal global::System.Data.DataColumn columnsubject;
        
        internal global::System.Data.DataColumn columnmime;
        
        internal global::System.Data.DataColumn columncontent;
        
        public MailDataTable() {
            this.TableName = "Mail";
            this.BeginInit();
            this.InitClass();
            this.EndInit();
        }
        
        public MailRow NewMailRow() {
            return ((MailRow)(this.NewRow()));
        }
        
        protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
            return new MailRow(builder);
        }
        
        protected override global::System.Type GetRowType() {
            return typeof(MailRow);
        }
        
        private void InitClass() {
            this.columnmail_index = new global::System.Data.DataColumn("mail_index", typeof(long), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columnmail_index);
            this.columnsize = new global::System.Data.DataColumn("size", typeof(long), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columnsize);
            this.columndate = new global::System.Data.DataColumn("date", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columndate);
            this.columnfull_text = new global::System.Data.DataColumn("full_text", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columnfull_text);
            this.columnheader = new global::System.Data.DataColumn("header", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columnheader);
            this.columnfrom = new global::System.Data.DataColumn("from", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columnfrom);
            this.columnto = new global::System.Data.DataColumn("to", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columnto);
            this.columnsubject = new global::System.Data.DataColumn("subject", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columnsubject);
            this.columnmime = new global::System.Data.DataColumn("mime", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columnmime);
            this.columncontent = new global::System.Data.DataColumn("content", typeof(string), null, global::System.Data.MappingType.Element);
            base.Columns.Add(this.columncontent);
        }
    }
    
    /// <summary>
    /// 文字列の列は未設定 (DBNull) なら空文字を返す。mail_index, size, date は DBNull で読むと StrongTypingException。
    /// date は Date: ヘッダが無いメールでは DBNull のまま (呼び出し側が this["date"] で確かめる)。
    /// </summary>
    public partial class MailRow : global::System.Data.DataRow {
        
        private MailDataTable tableMail;
        
        internal MailRow(global::System.Data.DataRowBuilder rb) : 
                base(rb) {
            this.tableMail = ((MailDataTable)(this.Table));
        }
        
        public long mail_index {
            get {
                try {
                    return ((long)(this[this.tableMail.columnmail_index]));
                }
                catch (global::System.InvalidCastException e) {
                    throw new global::System.Data.StrongTypingException("テーブル 'Mail' にある列 'mail_index' の値は DBNull です。", e);
                }
            }
            set {
                this[this.tableMail.columnmail_index] = value;
            }
        }
        
        public long size {
            get {
                try {
                    return ((long)(this[this.tableMail.columnsize]));
                }
                catch (global::System.InvalidCastException e) {
                    throw new global::System.Data.StrongTypingException("テーブル 'Mail' にある列 'size' の値は DBNull です。", e);
                }
            }
            set {
                this[this.tableMail.columnsize] = value;
            }
        }
        
        public global::System.DateTime date {
            get {
                try {
                    return ((global::System.DateTime)(this[this.tableMail.columndate]));
                }
                catch (global::System.InvalidCastException e) {
                    throw new global::System.Data.StrongTypingException("テーブル 'Mail' にある列 'date' の値は DBNull です。", e);
                }
            }
            set {
                this[this.tableMail.columndate] = value;
            }
        }
        
        public string full_text {
            get {
                if (this.IsNull(this.tableMail.columnfull_text)) {
                    return string.Empty;
                }
                else {
                    return ((string)(this[this.tableMail.columnfull_text]));
                }
            }
            set {
                this[this.tableMail.columnfull_text] = value;
            }
        }
        
        public string header {
            get {
                if (this.IsNull(this.tableMail.columnheader)) {
                    return string.Empty;
                }
                else {
                    return ((string)(this[this.tableMail.columnheader]));
                }
            }
            set {
                this[this.tableMail.columnheader] = value;
            }
        }
        
        public string from {
            get {
                if (this.IsNull(this.tableMail.columnfrom)) {
                    return string.Empty;
                }
                else {
                    return ((string)(this[this.tableMail.columnfrom]));
                }
            }
            set {
                this[this.tableMail.columnfrom] = value;
            }
        }
        
        public string to {
            get {
                if (this.IsNull(this.tableMail.columnto)) {
                    return string.Empty;
                }
                else {
                    return ((string)(this[this.tableMail.columnto]));
                }
            }
            set {
                this[this.tableMail.columnto] = value;
            }
        }
        
        public string subject {
            get {
                if (this.IsNull(this.tableMail.columnsubject)) {
                    return string.Empty;
                }
                else {
                    return ((string)(this[this.tableMail.columnsubject]));
                }
            }
            set {
                this[this.tableMail.columnsubject] = value;
            }
        }
        
        public string mime {
            get {
                if (this.IsNull(this.tableMail.columnmime)) {
                    return string.Empty;
                }
                else {
                    return ((string)(this[this.tableMail.columnmime]));
                }
            }
            set {
                this[this.tableMail.columnmime] = value;
            }
        }
        
        public string content {
            get {
                if (this.IsNull(this.tableMail.columncontent)) {
                    return string.Empty;
                }
                else {
                    return ((string)(this[this.tableMail.columncontent]));
                }
            }
            set {
                this[this.tableMail.columncontent] = value;
            }
        }
    }
}

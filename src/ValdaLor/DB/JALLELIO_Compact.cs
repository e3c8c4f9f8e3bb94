/*
 * Defines a typed DataSet holding two notification tables and a table adapter that reads the
 * v_notification view over OLE DB. The DataSet's constructor builds both tables with fixed columns
 * and adds them to Tables. The adapter builds its OleDbDataAdapter, connection and select command
 * lazily, each on first access of its property. GetData joins them: it sets the select command,
 * fills a new v_notificationDataTable with every row of the view and returns it. Nothing here
 * fills or saves t_notification_log; the DataSet only gives it a shape.
 */
namespace ValdaLor.DB {
    
    
    /// <summary>
    /// NecessaryFile\JALLELIO_Compact.mdb の型指定された DataSet (ValdaLor.class_t_notification_log が使う表だけ)
    /// </summary>
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class JALLELIO_Compact : global::System.Data.DataSet {
        
        /// <summary>
        /// Created once in InitClass and also added to Tables, so this field, the v_notification
        /// property and Tables["v_notification"] all reach the same object.
        /// </summary>
        private v_notificationDataTable tablev_notification;
        
        private t_notification_logDataTable tablet_notification_log;
        
        public JALLELIO_Compact() {
            // InitClass runs between BeginInit and EndInit, so the DataSet treats the table
            // additions as part of its initialization.
            this.BeginInit();
            this.InitClass();
            this.EndInit();
        }
        
        public v_notificationDataTable v_notification {
            get {
                return this.tablev_notification;
            }
        }
        
        public t_notification_logDataTable t_notification_log {
            get {
                return this.tablet_notification_log;
            }
        }
        
        private void InitClass() {
            this.DataSetName = "JALLELIO_Compact";
            this.tablev_notification = new v_notificationDataTable();
            // Tables are added in this order, so v_notification is Tables[0] and
            // t_notification_log is Tables[1].
            base.Tables.Add(this.tablev_notification);
            this.tablet_notification_log = new t_notification_logDataTable();
            base.Tables.Add(this.tablet_notification_log);
        }
        
        /// <summary>
        /// 通知マスタ (ビュー v_notification: m_notification と m_notification_type)。
        /// </summary>
        public partial class v_notificationDataTable : global::System.Data.DataTable {
            
            public v_notificationDataTable() {
                // TableName is set before the columns are added, so every new instance, including
                // the one GetData fills, is named v_notification.
                this.TableName = "v_notification";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }
            
            private void InitClass() {
                // Seven columns with no primary key and no constraints, and each allows DBNull by
                // default. The names must equal the column names in the adapter's SELECT, because
                // its column mappings map each name to itself.
                base.Columns.Add(new global::System.Data.DataColumn("notification_code", typeof(int), null, global::System.Data.MappingType.Element));
                base.Columns.Add(new global::System.Data.DataColumn("redundancy", typeof(bool), null, global::System.Data.MappingType.Element));
                base.Columns.Add(new global::System.Data.DataColumn("user_can_watch", typeof(bool), null, global::System.Data.MappingType.Element));
                base.Columns.Add(new global::System.Data.DataColumn("notification_type_code", typeof(int), null, global::System.Data.MappingType.Element));
                base.Columns.Add(new global::System.Data.DataColumn("notification_content", typeof(string), null, global::System.Data.MappingType.Element));
                base.Columns.Add(new global::System.Data.DataColumn("notification_type_name", typeof(string), null, global::System.Data.MappingType.Element));
                base.Columns.Add(new global::System.Data.DataColumn("notification_title", typeof(string), null, global::System.Data.MappingType.Element));
            }
        }
        
        /// <summary>
        /// この実行で記録した通知 (class_t_notification_log が埋める)。
        /// </summary>
        public partial class t_notification_logDataTable : global::System.Data.DataTable {
            
            public t_notification_logDataTable() {
                this.TableName = "t_notification_log";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }
            
            private void InitClass() {
                // Five columns: notification_log_id, then four that share names and types with
                // v_notification. There is no key or auto-increment, so notification_log_id holds
                // whatever value the code filling the table writes.
                base.Columns.Add(new global::System.Data.DataColumn("notification_log_id", typeof(int), null, global::System.Data.MappingType.Element));
                base.Columns.Add(new global::System.Data.DataColumn("notification_code", typeof(int), null, global::System.Data.MappingType.Element));
                base.Columns.Add(new global::System.Data.DataColumn("user_can_watch", typeof(bool), null, global::System.Data.MappingType.Element));
                base.Columns.Add(new global::System.Data.DataColumn("notification_type_code", typeof(int), null, global::System.Data.MappingType.Element));
                base.Columns.Add(new global::System.Data.DataColumn("notification_content", typeof(string), null, global::System.Data.MappingType.Element));
            }
        }
    }
}
namespace ValdaLor.DB.JALLELIO_CompactTableAdapters {
    
    
    /// <summary>
    /// v_notification を Properties.Settings.Default.JALLELIO_Compact_ConnectionString (Jet 4.0, OLE DB) から読む
    /// </summary>
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class v_notificationTableAdapter : global::System.ComponentModel.Component {
        
        /// <summary>
        /// Null until Adapter is first read; InitAdapter then builds it with the table mapping.
        /// </summary>
        private global::System.Data.OleDb.OleDbDataAdapter _adapter;
        
        /// <summary>
        /// Null until Connection is first read, either directly or from InitCommandCollection.
        /// </summary>
        private global::System.Data.OleDb.OleDbConnection _connection;
        
        private global::System.Data.OleDb.OleDbCommand[] _commandCollection;
        
        public v_notificationTableAdapter() {
        }
        
        protected internal global::System.Data.OleDb.OleDbDataAdapter Adapter {
            get {
                if ((this._adapter == null)) {
                    this.InitAdapter();
                }
                return this._adapter;
            }
        }
        
        internal global::System.Data.OleDb.OleDbConnection Connection {
            get {
                if ((this._connection == null)) {
                    this.InitConnection();
                }
                return this._connection;
            }
        }
        
        protected global::System.Data.OleDb.OleDbCommand[] CommandCollection {
            get {
                if ((this._commandCollection == null)) {
                    this.InitCommandCollection();
                }
                return this._commandCollection;
            }
        }
        
        private void InitAdapter() {
            this._adapter = new global::System.Data.OleDb.OleDbDataAdapter();
            global::System.Data.Common.DataTableMapping tableMapping = new global::System.Data.Common.DataTableMapping();
            // "Table" is the name DbDataAdapter gives the first result set. Mapping it to
            // v_notification, with each column mapped to the same name, puts the view's columns
            // into the matching DataColumns.
            tableMapping.SourceTable = "Table";
            tableMapping.DataSetTable = "v_notification";
            tableMapping.ColumnMappings.Add("notification_code", "notification_code");
            tableMapping.ColumnMappings.Add("redundancy", "redundancy");
            tableMapping.ColumnMappings.Add("user_can_watch", "user_can_watch");
            tableMapping.ColumnMappings.Add("notification_type_code", "notification_type_code");
            tableMapping.ColumnMappings.Add("notification_content", "notification_content");
            tableMapping.ColumnMappings.Add("notification_type_name", "notification_type_name");
            tableMapping.ColumnMappings.Add("notification_title", "notification_title");
            this._adapter.TableMappings.Add(tableMapping);
        }
        
        private void InitConnection() {
            this._connection = new global::System.Data.OleDb.OleDbConnection();
            // The connection string is read only when the connection is first created, so a later
            // change to the setting does not reach this adapter instance. The connection is not
            // opened here.
            this._connection.ConnectionString = global::ValdaLor.Properties.Settings.Default.JALLELIO_Compact_ConnectionString;
        }
        
        private void InitCommandCollection() {
            // Only one command exists, so GetData always uses index 0.
            this._commandCollection = new global::System.Data.OleDb.OleDbCommand[1];
            this._commandCollection[0] = new global::System.Data.OleDb.OleDbCommand();
            // Reading Connection here creates the connection if it does not exist yet.
            this._commandCollection[0].Connection = this.Connection;
            // No WHERE clause, so every row of the view is loaded.
            this._commandCollection[0].CommandText = "SELECT notification_code, redundancy, user_can_watch, notification_type_code, notification_content, notification_type_name, notification_title FROM v_notification";
            this._commandCollection[0].CommandType = global::System.Data.CommandType.Text;
        }
        
        public virtual global::ValdaLor.DB.JALLELIO_Compact.v_notificationDataTable GetData() {
            // The select command is set again on each call because Adapter is built without one.
            this.Adapter.SelectCommand = this.CommandCollection[0];
            global::ValdaLor.DB.JALLELIO_Compact.v_notificationDataTable dataTable = new global::ValdaLor.DB.JALLELIO_Compact.v_notificationDataTable();
            // Fill opens the connection if it is closed and closes it again afterward. An empty
            // view gives an empty table rather than null. A bad connection string or an
            // unreachable database throws from here.
            this.Adapter.Fill(dataTable);
            return dataTable;
        }
    }
}

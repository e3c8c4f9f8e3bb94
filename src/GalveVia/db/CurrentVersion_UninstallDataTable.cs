namespace GalveVia.db {
    
    
    /// <summary>
    /// レジストリ SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall の一覧表 (class_GetDefaultDB が埋める)。
    /// InstallDate だけが DateTime で、他はレジストリの値をそのまま文字列で持つ。
    /// </summary>
    public partial class CurrentVersion_UninstallDataTable : global::System.Data.DataTable {
        
        public CurrentVersion_UninstallDataTable() {
            this.TableName = "CurrentVersion_Uninstall";
            this.BeginInit();
            this.InitClass();
            this.EndInit();
        }
        
        private void InitClass() {
            base.Columns.Add(new global::System.Data.DataColumn("GUID", typeof(string), null, global::System.Data.MappingType.Element));
            base.Columns.Add(new global::System.Data.DataColumn("DisplayName", typeof(string), null, global::System.Data.MappingType.Element));
            base.Columns.Add(new global::System.Data.DataColumn("Comments", typeof(string), null, global::System.Data.MappingType.Element));
            base.Columns.Add(new global::System.Data.DataColumn("DisplayVersion", typeof(string), null, global::System.Data.MappingType.Element));
            base.Columns.Add(new global::System.Data.DataColumn("InstallSource", typeof(string), null, global::System.Data.MappingType.Element));
            base.Columns.Add(new global::System.Data.DataColumn("Publisher", typeof(string), null, global::System.Data.MappingType.Element));
            base.Columns.Add(new global::System.Data.DataColumn("UninstallString", typeof(string), null, global::System.Data.MappingType.Element));
            base.Columns.Add(new global::System.Data.DataColumn("InstallDate", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element));
        }
    }
}

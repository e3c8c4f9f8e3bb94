// CLCONTRACTLib (契約ファイルの COM サーバー、CLSID B334A80E-E2CC-11D5-9B41-00004C97C718) の代役。
// 契約の処理は何も持たない素通しの代役で、コードを動かすためだけにある。Init は三つのフォルダを覚え、
// 以後の呼び出しはどれも、名前と引数を一行ずつ Init で受けた作業フォルダの CLCONTRACT.log に書き、
// 受け取った文面をそのまま返す。CLSID で生成する箇所は Mono では動かない(COM 生成で止まる)。
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace CLCONTRACTLib
{
    /// <summary>
    /// new CryptCtrl() は CryptCtrlClass を作る。本物の IID はコードに無いため、Guid はこの代役のもの。
    /// GetCIData* の結果は dynamic で受ける(Terminate と各 getter を実行時に呼ぶため)。
    /// </summary>
    [ComImport, Guid("E7FAACAA-91CF-44F5-8C11-AB5F08B4CFC4"), CoClass(typeof(CryptCtrlClass))]
    public interface CryptCtrl
    {
        void Init(string str_InstallPath, string str_WorkDir, string str_EtradeDir);
        string CheckData(string str_Text);
        string CheckDataExpFile(string str_Text);
        string CheckDataInterFile(string str_Text);
        dynamic GetCIDataFromClearFile(string str_Text);
        dynamic GetCIDataFromExpFile(string str_Text);
        dynamic GetCIDataFromInterFile(string str_Text);
        string ExportData(string str_Text, string str_Date1, string str_Date2, string str_Address1, string str_Address2);
    }

    public class CryptCtrlClass : CryptCtrl
    {
        private string str_InstallPath;
        private string str_WorkDir;
        private string str_EtradeDir;

        public void Init(string str_InstallPath, string str_WorkDir, string str_EtradeDir)
        {
            this.str_InstallPath = str_InstallPath;
            this.str_WorkDir = str_WorkDir;
            this.str_EtradeDir = str_EtradeDir;
            Log(nameof(Init), str_InstallPath, str_WorkDir, str_EtradeDir);
        }

        public string CheckData(string str_Text) { Log(nameof(CheckData), str_Text); return str_Text; }
        public string CheckDataExpFile(string str_Text) { Log(nameof(CheckDataExpFile), str_Text); return str_Text; }
        public string CheckDataInterFile(string str_Text) { Log(nameof(CheckDataInterFile), str_Text); return str_Text; }

        public dynamic GetCIDataFromClearFile(string str_Text) { Log(nameof(GetCIDataFromClearFile), str_Text); return new CIData(this, str_Text); }
        public dynamic GetCIDataFromExpFile(string str_Text) { Log(nameof(GetCIDataFromExpFile), str_Text); return new CIData(this, str_Text); }
        public dynamic GetCIDataFromInterFile(string str_Text) { Log(nameof(GetCIDataFromInterFile), str_Text); return new CIData(this, str_Text); }

        /// <summary>
        /// 受け取った文面の横に、タブ区切りで日付二つとアドレス二つを並べて返す。
        /// </summary>
        public string ExportData(string str_Text, string str_Date1, string str_Date2, string str_Address1, string str_Address2)
        {
            Log(nameof(ExportData), str_Text, str_Date1, str_Date2, str_Address1, str_Address2);
            return string.Join("\t", str_Text, str_Date1, str_Date2, str_Address1, str_Address2);
        }

        /// <summary>
        /// 呼び出しの名前と引数を一行にして作業フォルダの CLCONTRACT.log に足す(引数中の改行は \r \n と書く)。
        /// </summary>
        internal void Log(string str_Name, params string[] strA_Args)
        {
            string str_Line = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff") + " " + str_Name + "(" + string.Join(", ", strA_Args) + ")";
            File.AppendAllText(Path.Combine(str_WorkDir, "CLCONTRACT.log"), str_Line.Replace("\r", "\\r").Replace("\n", "\\n") + Environment.NewLine, Encoding.UTF8);
        }
    }

    /// <summary>
    /// GetCIData* の結果。14 の getter と Terminate は、受け取った文面に自分の名前を付けて返す。
    /// </summary>
    public class CIData
    {
        private readonly CryptCtrlClass cls_CryptCtrl;
        private readonly string str_Text;

        internal CIData(CryptCtrlClass cls_CryptCtrl, string str_Text)
        {
            this.cls_CryptCtrl = cls_CryptCtrl;
            this.str_Text = str_Text;
        }

        public string get_info() { return Get(nameof(get_info)); }
        public string get_data() { return Get(nameof(get_data)); }
        public string get_header() { return Get(nameof(get_header)); }
        public string get_recvdate() { return Get(nameof(get_recvdate)); }
        public string get_savedate() { return Get(nameof(get_savedate)); }
        public string get_outputdate() { return Get(nameof(get_outputdate)); }
        public string get_fromaddress() { return Get(nameof(get_fromaddress)); }
        public string get_toaddress() { return Get(nameof(get_toaddress)); }
        public string get_createdate() { return Get(nameof(get_createdate)); }
        public string get_bpid() { return Get(nameof(get_bpid)); }
        public string get_sender() { return Get(nameof(get_sender)); }
        public string get_receiver() { return Get(nameof(get_receiver)); }
        public string get_tecfolder() { return Get(nameof(get_tecfolder)); }
        public string get_clearfile() { return Get(nameof(get_clearfile)); }
        public string Terminate() { return Get(nameof(Terminate)); }

        private string Get(string str_Name)
        {
            cls_CryptCtrl.Log(str_Name);
            return str_Name + ": " + str_Text;
        }
    }
}

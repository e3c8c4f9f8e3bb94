/*
 * Shared material for ValdaLor tests. NewInstall writes a fresh InstallPath that every later
 * reader sees. NewLog builds a notification log without running its constructor. CertDir runs
 * openssl once per test process and caches the folder; Cert, EeSerial and PutKeyManage all read
 * from it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Win32;
using ValdaLor;

namespace Tests.ValdaLor
{
    /// <summary>
    /// ValdaLor のテストが共有する試しの材料: InstallPath、通知マスタ、openssl で作った証明書。
    /// </summary>
    internal static class ValdaLorTry
    {
        /// <summary>新しい InstallPath (末尾区切りあり) をレジストリに書く</summary>
        public static string NewInstall()
        {
            // The trailing separator lets callers append file names directly, as in inst +
            // "EuUcw.ini".
            var inst = TestEnv.NewDir("inst") + Path.DirectorySeparatorChar;
            // Every call overwrites the same value, so the latest NewInstall is the one all later
            // path lookups see.
            using (var key = Registry.LocalMachine.CreateSubKey(class_Path_And_Name.GetRegistory.strC_JalleLio))
                key.SetValue("InstallPath", inst);
            return inst;
        }

        /// <summary>
        /// 通知ログ。マスタは Access (OLE DB) から読むが Mono では開けないので、コンストラクタを通さずに
        /// 試し用のマスタ (1: 警告・重複なし, 2: エラー, 26: 情報, 90: 利用者に見せない) を入れる。
        /// </summary>
        public static class_t_notification_log NewLog()
        {
            // GetUninitializedObject skips the constructor and field initializers. Only the two
            // tables set below hold values; every other field keeps its default.
            var nlog = (class_t_notification_log)FormatterServices.GetUninitializedObject(typeof(class_t_notification_log));
            var master = new global::ValdaLor.DB.JALLELIO_Compact.v_notificationDataTable();
            // Values are positional in the typed table's column order.
            master.Rows.Add(1, false, true, 1, "{0}が見つかりません", "警告", "ファイルなし");
            master.Rows.Add(2, true, true, 2, "データベースを読めません", "エラー", "DB");
            master.Rows.Add(26, false, true, 0, "{0}がありません", "情報", "設定値なし");
            master.Rows.Add(90, true, false, 2, "内部 {0}", "エラー", "内部");
            // The private field is found by name. If it is renamed, GetField returns null and
            // SetValue throws.
            typeof(class_t_notification_log).GetField("dttb_m_Log", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(nlog, master);
            nlog.dttb_t_Logs = new global::ValdaLor.DB.JALLELIO_Compact.t_notification_logDataTable();
            return nlog;
        }

        private static string str_CertDir;

        /// <summary>
        /// openssl で作った証明書のフォルダ: root.der, mid.der (中間), ee.der, ee.p12 (鍵付き、3DES、パスワード secret)。
        /// root と mid は O=TestCA、ee は sha256RSA で OU=CompanyCode-/CPN-/CMN-, CN, E を持つ。
        /// </summary>
        public static string CertDir
        {
            get
            {
                // The first access builds the folder, and later accesses reuse it; tests run one
                // at a time.
                if (str_CertDir != null) return str_CertDir;
                var dir = TestEnv.NewDir("certs");
                // The CA extensions let the intermediate sign the end-entity certificate.
                File.WriteAllText(Path.Combine(dir, "ca.ext"), "basicConstraints=critical,CA:true\nkeyUsage=keyCertSign,cRLSign\n");
                // Order matters: the root signs itself, the root signs the intermediate, and the
                // intermediate signs the end-entity. The PKCS#12 export and the DER conversions
                // then read those outputs. -utf8 keeps the Japanese subject values, and -legacy
                // selects the older PKCS#12 encryption.
                foreach (var cmd in new[] {
                    "req -x509 -newkey rsa:2048 -nodes -keyout root.key -out root.pem -days 3650 -subj /C=JP/O=TestCA/CN=TestRoot",
                    "req -newkey rsa:2048 -nodes -keyout mid.key -out mid.csr -subj /C=JP/O=TestCA/CN=TestSub",
                    "x509 -req -in mid.csr -CA root.pem -CAkey root.key -CAcreateserial -out mid.pem -days 3000 -extfile ca.ext",
                    "req -utf8 -newkey rsa:2048 -nodes -keyout ee.key -out ee.csr -subj /C=JP/O=TestCA/OU=CompanyCode-1234567890/OU=CPN-甲建設/OU=CMN-1234567890123/CN=営業部/emailAddress=kou@example.jp",
                    "x509 -req -in ee.csr -CA mid.pem -CAkey mid.key -CAcreateserial -out ee.pem -days 365",
                    "pkcs12 -export -legacy -in ee.pem -inkey ee.key -out ee.p12 -passout pass:secret",
                    "x509 -in root.pem -outform der -out root.der", "x509 -in mid.pem -outform der -out mid.der", "x509 -in ee.pem -outform der -out ee.der" })
                {
                    using (var prc = Process.Start(new ProcessStartInfo("openssl", cmd) { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardError = true }))
                    {
                        // Reading standard error to the end before waiting keeps a full pipe from
                        // blocking openssl.
                        prc.StandardError.ReadToEnd();
                        prc.WaitForExit();
                        // On failure the folder is not cached, so the next access starts again in
                        // a new folder.
                        if (prc.ExitCode != 0) throw new InvalidOperationException("openssl " + cmd);
                    }
                }
                // The folder is cached only after all commands have succeeded.
                return str_CertDir = dir;
            }
        }

        public static byte[] Cert(string name) { return File.ReadAllBytes(Path.Combine(CertDir, name)); }

        /// <summary>ee 証明書のシリアル番号 (X509Certificate2.SerialNumber の形)</summary>
        public static string EeSerial { get { return new X509Certificate2(Cert("ee.der")).SerialNumber; } }

        /// <summary>
        /// KEYMANAGE に ee.der と ee.p12 を置き、RSMailCert.def にシリアル番号 (2 桁ずつ : 区切り) → ee.der を書く
        /// </summary>
        public static void PutKeyManage(string inst)
        {
            var dir = Path.Combine(inst, "KEYMANAGE");
            Directory.CreateDirectory(dir);
            File.Copy(Path.Combine(CertDir, "ee.der"), Path.Combine(dir, "ee.der"), true);
            File.Copy(Path.Combine(CertDir, "ee.p12"), Path.Combine(dir, "ee.p12"), true);
            // Puts ":" after every two characters except at the end: "0A1B2C" becomes "0A:1B:2C".
            var serial = System.Text.RegularExpressions.Regex.Replace(EeSerial, "..(?!$)", "$0:");
            // Written in code page 932 with CRLF lines: a [Cert] section, the serial, then
            // File=ee.der.
            File.WriteAllText(Path.Combine(dir, "RSMailCert.def"), "[Cert]\r\n" + serial + "\r\nFile=ee.der\r\n", System.Text.Encoding.GetEncoding(932));
        }
    }
}

/*
 * Builds the test certificates once per test run, in a fresh folder, by running openssl, and
 * writes the install path into the registry. MakeAll runs when the static Dir field is first read.
 * It creates two self-signed keys and certificates, packs the own one with its key into a
 * passphrase-protected PKCS#12 file and puts the partner one into a DER PKCS#7 bundle. Reading Dir
 * must therefore come before OwnSerial and PartnerSerial, which MakeAll fills in.
 */
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace Tests.Vendor
{
    /// <summary>
    /// テスト用の証明書（openssl で一度だけ作る）と InstallPath の用意。
    /// own: 自社（own.p12 = 鍵付き、パスフレーズ Pass）、partner: 相手社（partner.pem/.key と partner.p7b）。会社コードは OU=CompanyCode-。
    /// </summary>
    internal static class Certs
    {
        public const string Pass = "own-passphrase-over-16";
        /// <summary>
        /// Static initializer: the first access to Certs runs MakeAll, which also fills OwnSerial
        /// and PartnerSerial.
        /// </summary>
        public static readonly string Dir = MakeAll();
        public static string OwnSerial, PartnerSerial;

        /// <summary>新しい InstallPath（末尾に区切り）をレジストリに入れて返す</summary>
        public static string NewInstall(string name)
        {
            TestEnv.Init();
            // The trailing separator is added so callers can append file names directly.
            var inst = TestEnv.NewDir(name) + Path.DirectorySeparatorChar;
            using (var key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\GarroBex Corp.\JalleLio"))
                key.SetValue("InstallPath", inst);
            return inst;
        }

        /// <summary>Dir で openssl を走らせ、標準出力を返す（失敗はテスト失敗）</summary>
        public static string Openssl(string args) => Run(Dir, args);

        private static string MakeAll()
        {
            TestEnv.Init();
            var dir = TestEnv.NewDir("certs");
            foreach (var name in new[] { "own", "partner" })
                Run(dir, "req -x509 -newkey rsa:2048 -nodes -days 30 -keyout " + name + ".key -out " + name + ".pem -subj /OU=CompanyCode-" + (name == "own" ? "222205000001" : "222205000004") + "/CN=" + name);
            // -legacy selects the older PKCS#12 encryption; the passphrase is Pass.
            Run(dir, "pkcs12 -export -legacy -in own.pem -inkey own.key -out own.p12 -passout pass:" + Pass);
            Run(dir, "crl2pkcs7 -nocrl -certfile partner.pem -outform DER -out partner.p7b");
            OwnSerial = Serial(dir, "own");
            PartnerSerial = Serial(dir, "partner");
            return dir;
        }

        /// <summary>.NET の見せ方 (DER の整数のバイト列): 上位ビットが立つ時は先頭に 00 が付く</summary>
        private static string Serial(string dir, string name)
        {
            // openssl prints "serial=HEX"; Substring(7) removes the 7-character "serial=" prefix.
            var str_Serial = Run(dir, "x509 -in " + name + ".pem -noout -serial").Trim().Substring(7);
            // A leading hex digit of 8 or above means the top bit is set, so "8A01" becomes
            // "008A01" to match the form .NET reports.
            return str_Serial[0] >= '8' ? "00" + str_Serial : str_Serial;
        }

        private static string Run(string dir, string args)
        {
            var psi = new ProcessStartInfo("openssl", args) { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (var p = Process.Start(psi))
            {
                // Both streams are read to the end before WaitForExit, so a full pipe cannot block
                // openssl while the test waits for it to exit.
                string str_Out = p.StandardOutput.ReadToEnd(), str_Err = p.StandardError.ReadToEnd();
                p.WaitForExit();
                // A non-zero exit fails the test, and the failure message includes the arguments
                // and stderr.
                Assert.True(p.ExitCode == 0, "openssl " + args + "\n" + str_Err);
                return str_Out;
            }
        }
    }
}

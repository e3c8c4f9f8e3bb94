/*
 * Starts a Python SQL Server substitute from stubs/SqlServer on a free loopback port with a new
 * data folder, and treats its first line on standard output as the sign that it is ready. It then
 * points three connection strings in the ValdaLor assembly's .config file at that server. Dispose
 * puts the file's text and write time back, then kills the process. Through SqlServerCollection,
 * xUnit creates one instance for the whole "SqlServer" collection, so every test in it shares one
 * server, its data and the rewritten config.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Xml;
using Xunit;

namespace Tests.SQL
{
    /// <summary>
    /// SQL Server の代役 (stubs/SqlServer) を空きポート・新しいデータフォルダで起動し、終わったら止める。
    /// ValdaLor.dll.config (テスト出力フォルダ) の接続文字列をこの代役へ向け、終わったら元に戻す。
    /// </summary>
    public sealed class SqlServerFixture : IDisposable
    {
        private readonly Process prc;
        /// <summary>
        /// The assembly path plus ".config" is the standard .NET name for a DLL's configuration
        /// file.
        /// </summary>
        private readonly string str_ValdaLorConfig = typeof(global::ValdaLor.class_Share).Assembly.Location + ".config";
        /// <summary>
        /// The text and the UTC write time are read before any setting is rewritten, so Dispose can
        /// restore the file exactly as it was.
        /// </summary>
        private readonly string str_ValdaLorConfigText;
        private readonly DateTime dtt_ValdaLorConfigTime;

        public int Port { get; }
        public string DataDir { get; }

        public SqlServerFixture()
        {
            TestEnv.Init();
            // Binding to port 0 makes the OS choose a free port. The listener is stopped at once
            // so the script can bind that same port.
            var lsn = new TcpListener(IPAddress.Loopback, 0);
            lsn.Start();
            Port = ((IPEndPoint)lsn.LocalEndpoint).Port;
            lsn.Stop();
            DataDir = TestEnv.NewDir("sqldata");
            prc = Process.Start(new ProcessStartInfo("python3", "\"" + Path.Combine(TestEnv.Root, "stubs", "SqlServer", "sqlserver_standin.py") + "\" --port " + Port + " --data \"" + DataDir + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            // ReadLine blocks until the script prints a line. It returns null only if standard
            // output closes first, which means the script exited without starting.
            if (prc.StandardOutput.ReadLine() == null) throw new InvalidOperationException("SQL Server stand-in did not start");

            str_ValdaLorConfigText = File.ReadAllText(str_ValdaLorConfig);
            dtt_ValdaLorConfigTime = File.GetLastWriteTimeUtc(str_ValdaLorConfig);
            // Each pair maps a setting to a catalog. For example, Local_LMIS_ConnectionString gets
            // "Initial Catalog=LMIS".
            foreach (var pair in new[] { ("Cloud_JalleLio_ConnectionString", "cloud"), ("Local_JalleLio_ConnectionString", "JalleLio"), ("Local_LMIS_ConnectionString", "LMIS") })
                SetValdaLorSetting(pair.Item1, ConnectionString(pair.Item2));
        }

        /// <summary>ValdaLor.dll.config の接続文字列を一つ書き換える (class_Share は毎回ファイルを読む)</summary>
        public void SetValdaLorSetting(string name, string value)
        {
            var xd = new XmlDocument();
            xd.Load(str_ValdaLorConfig);
            // If no setting has that name, SelectSingleNode returns null and the InnerText
            // assignment throws a NullReferenceException.
            xd.SelectSingleNode("//ValdaLor.Properties.Settings/setting[@name='" + name + "']/value").InnerText = value;
            xd.Save(str_ValdaLorConfig);
        }

        /// <summary>cloud / JalleLio / LMIS への接続文字列</summary>
        public string ConnectionString(string catalog)
        {
            return "Data Source=127.0.0.1," + Port + ";Initial Catalog=" + catalog + ";User ID=sa;Password=sa;Pooling=false";
        }

        public void Dispose()
        {
            File.WriteAllText(str_ValdaLorConfig, str_ValdaLorConfigText);
            // The write time is set after writing the text, because WriteAllText changes it.
            File.SetLastWriteTimeUtc(str_ValdaLorConfig, dtt_ValdaLorConfigTime);
            // Kill throws on a process that has already exited, so it is guarded. WaitForExit
            // makes sure the process is gone before the handle is disposed.
            if (!prc.HasExited) prc.Kill();
            prc.WaitForExit();
            prc.Dispose();
        }
    }

    /// <summary>代役を共有するテストのコレクション: [Collection("SqlServer")]</summary>
    [CollectionDefinition("SqlServer")]
    public class SqlServerCollection : ICollectionFixture<SqlServerFixture> { }
}

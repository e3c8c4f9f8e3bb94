/*
 * A static constructor runs once per test process. It creates a uniquely named temp root, sends
 * the Mono registry there, and puts the stubs folder first for ComSpec and PATH before any test
 * reads these. Init has no body; calling it only forces that constructor to run. The assembly
 * attribute runs tests one at a time, because these variables and the registry are process-wide.
 */
using System;
using System.IO;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// テスト共通の環境。Mono のレジストリを一時フォルダへ、ComSpec と PATH を stubs/ の代役へ向ける。
    /// レジストリを最初に使う前に Init() を呼ぶこと。
    /// </summary>
    public static class TestEnv
    {
        public static readonly string Root = FindRoot();
        /// <summary>
        /// Eight hex characters of a GUID give each test process its own temp root.
        /// </summary>
        public static readonly string Temp = Path.Combine(Path.GetTempPath(), "zvtest_" + Guid.NewGuid().ToString("N").Substring(0, 8));

        static TestEnv()
        {
            Directory.CreateDirectory(Temp);
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Temp, "registry"));
            Environment.SetEnvironmentVariable("ComSpec", Path.Combine(Root, "stubs", "cmd", "cmd.py"));
            Environment.SetEnvironmentVariable("PATH", Path.Combine(Root, "stubs", "bin") + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
        }

        public static void Init() { }

        /// <summary>テストごとの空フォルダ</summary>
        public static string NewDir(string name)
        {
            // The six-character GUID suffix makes every call a new folder, even with the same
            // name.
            var dir = Path.Combine(Temp, name + "_" + Guid.NewGuid().ToString("N").Substring(0, 6));
            Directory.CreateDirectory(dir);
            return dir;
        }

        private static string FindRoot()
        {
            // Walks up from the output folder to the first ancestor that contains "stubs". If none
            // has it, the base directory itself is used.
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (dir != null && !Directory.Exists(Path.Combine(dir.FullName, "stubs"))) dir = dir.Parent;
            return dir?.FullName ?? AppDomain.CurrentDomain.BaseDirectory;
        }
    }
}

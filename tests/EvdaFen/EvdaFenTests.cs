/*
 * Runs the public static calls of class_CLContract against CLCONTRACTLib and checks what they
 * leave behind. Before each test, the install path is written to the registry. Each test captures
 * console output with Console_Of and then reads back the work folders created under HardEDI.
 * WorkDirs and LogCalls depend on that layout: one subfolder per call, each holding a
 * CLCONTRACT.log whose lines carry the called method name in their third space-separated field.
 * Parts that create the component by CLSID are only exercised to check that their exception is
 * reported on the console.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Xunit;
using CL = global::EvdaFen.class_CLContract;

namespace Tests.EvdaFen
{
    /// <summary>
    /// EvdaFen の公開呼び出しを CLCONTRACTLib の代役の上で走らせ、コンソールと HardEDI の作業フォルダを読み返す。
    /// CLSID で生成する箇所(GetCIDataFromClearFile/ExpFile, hoge2)は Mono が止まる/投げるため呼ばない。
    /// </summary>
    public class EvdaFenTests
    {
        /// <summary>
        /// The install folder ends with a directory separator, so the Init log check below can
        /// compare it verbatim against the text the code writes.
        /// </summary>
        private readonly string inst;

        public EvdaFenTests()
        {
            // xUnit builds a new instance for every test, so each test gets its own folder and
            // sets InstallPath again before calling anything.
            TestEnv.Init();
            inst = TestEnv.NewDir("evdafen") + Path.DirectorySeparatorChar;
            SetInstallPath(inst);
        }

        private static void SetInstallPath(string path)
        {
            // CreateSubKey opens the key when it already exists, so a later call simply overwrites
            // InstallPath; MissingWorkFolder_StopsBeforeInit uses this to point the install path
            // at a file.
            using (var key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\GarroBex Corp.\JalleLio"))
                key.SetValue("InstallPath", path);
        }

        private static string Console_Of(Action act)
        {
            // Console.Out is restored in finally, so output returns to the runner even when act
            // throws; the exception still propagates and the captured text is then discarded.
            var old = Console.Out;
            var sw = new StringWriter();
            Console.SetOut(sw);
            try { act(); } finally { Console.SetOut(old); }
            return sw.ToString();
        }

        private string[] WorkDirs() { return Directory.GetDirectories(Path.Combine(inst, "HardEDI")); }

        private static string[] LogCalls(string dir)
        {
            // For a line such as "a b Init(x, y)", the third field is "Init(x," and the part
            // before the parenthesis gives "Init"; every line must have at least two spaces before
            // the call text.
            return File.ReadAllLines(Path.Combine(dir, "CLCONTRACT.log")).Select(l => l.Split(' ')[2].Split('(')[0]).ToArray();
        }

        [Fact]
        public void E1_GenponRead_And_Checks_PassTheContractThroughInit()
        {
            var file = Path.Combine(inst, "contract.EXP");
            // The body contains a CRLF, and CheckData is expected to echo it whole, while the
            // ExpFile and InterFile echoes are checked only for the first line.
            File.WriteAllText(file, "契約 0001\r\nBPID=42");

            string con = Console_Of(() => { CL.GENPON_Read(file); CL.CheckData("単独"); CL.CheckDataInterFile("中間"); });

            Assert.Contains("CheckData:契約 0001\r\nBPID=42", con);
            Assert.Contains("CheckDataExpFile:契約 0001", con);
            Assert.Contains("CheckDataInterFile:契約 0001", con);
            Assert.Contains("'CheckData':単独", con);
            Assert.Contains("'CheckDataInterFile':中間", con);
            // Sorting by path is taken as call order: dirs[0] belongs to GENPON_Read, which saw
            // Init and all three checks, and each standalone check got its own folder that starts
            // with Init.
            var dirs = WorkDirs().OrderBy(d => d).ToArray();
            Assert.Equal(new[] { "Init", "CheckData", "CheckDataExpFile", "CheckDataInterFile" }, LogCalls(dirs[0]));
            Assert.Equal(new[] { "Init", "CheckData" }, LogCalls(dirs[1]));
            Assert.Equal(new[] { "Init", "CheckDataInterFile" }, LogCalls(dirs[2]));
            // Init receives the install path first and this call's own work folder second.
            Assert.Contains("Init(" + inst + ", " + dirs[0], File.ReadAllText(Path.Combine(dirs[0], "CLCONTRACT.log")));
        }

        [Fact]
        public void E2_GetCIDataFromInterFile_And_CIDataGet_DumpFifteenFields()
        {
            Console_Of(() => CL.GetCIDataFromInterFile("申込電文"));
            // One call creates exactly one work folder, which Single enforces.
            var dir = WorkDirs().Single();
            var other = TestEnv.NewDir("cidata");
            // A clear-file CI object is built directly on CryptCtrlClass in a separate folder,
            // because EvdaFen's own path for it goes through CLSID creation.
            var ctrl = new CLCONTRACTLib.CryptCtrlClass();
            ctrl.Init(inst, other, "");
            string con = Console_Of(() => CL.CIData_get(other, ctrl.GetCIDataFromClearFile("平文")));

            foreach (var d in new[] { dir, other })
            {
                var names = Directory.GetFiles(d, "*.txt").Select(Path.GetFileNameWithoutExtension).ToArray();
                // Both routes dump the same fifteen getter files, and both end with Terminate
                // logged in WRAPPER.log.
                Assert.Equal(15, names.Length);
                Assert.Contains("get_clearfile", names);
                Assert.Contains(" *** Terminate ***", File.ReadAllText(Path.Combine(d, "WRAPPER.log")));
            }
            Assert.Equal("get_bpid: 申込電文", File.ReadAllText(Path.Combine(dir, "get_bpid.txt")));
            Assert.Equal("get_clearfile: 平文", File.ReadAllText(Path.Combine(other, "get_clearfile.txt")));
            // The getter name appears twice because the console shows the name followed by the
            // dumped text, which itself begins with the name.
            Assert.Contains("get_sender:get_sender: 平文", con);
        }

        /// <summary>CLSID で作る箇所(.3, .7): Mono では生成が例外になり、コンソールに出して呼び出し元へは返さない</summary>
        [Fact]
        public void E3_ExportData_And_CheckDataExpFile_WithoutComponent_ReportOnConsole()
        {
            string con = Console_Of(() => { CL.ExportData("x"); CL.CheckDataExpFile("x"); });

            // Splitting on the marker yields one more piece than there are occurrences, so the
            // count shows that each of the two calls reported exactly once.
            Assert.Equal(2, con.Split(new[] { "Exception! (" }, StringSplitOptions.None).Length - 1);
            Assert.Contains("at EvdaFen.class_CLContract.ExportData", con);
        }

        [Fact]
        public void E4_GenponTest_ChecksEverySampleInCloud()
        {
            var cloud = Path.Combine(inst, "Cloud");
            Directory.CreateDirectory(cloud);
            var samples = new[] { "旧VerClear.txt", "新VerClear.txt", "旧VerExp_改行無し.EXP", "旧VerExp_改行有り.EXP", "新VerExp_改行無し.EXP",
                                  "新VerExp_改行有り.EXP", "関係の無いファイル1.txt", "関係の無いファイル2.txt", "関係の無いファイル3.txt" };
            foreach (var s in samples) File.WriteAllText(Path.Combine(cloud, s), "中身 " + s);

            string con = Console_Of(CL.GENPON_Test);

            // Each sample's file name is followed on the next line by its CheckData echo,
            // including the three files whose names mark them as unrelated.
            foreach (var s in samples) Assert.Contains(s + Environment.NewLine + " CheckData:中身 " + s, con);
            // 27 marks over nine samples means three per sample, and 90 log lines in the single
            // work folder means ten contract calls per sample.
            Assert.Equal(27, con.Split('○').Length - 1);
            Assert.DoesNotContain("復旧不能", con);
            Assert.Equal(9 * 10, File.ReadAllLines(Path.Combine(WorkDirs().Single(), "CLCONTRACT.log")).Length);
        }

        /// <summary>作業フォルダが作れないとき、Init の前に止まって WRAPPER.log(カレント)に記録する</summary>
        [Fact]
        public void MissingWorkFolder_StopsBeforeInit()
        {
            var blocker = Path.Combine(inst, "file");
            // Writing a file where the install folder should be makes it impossible to create
            // HardEDI beneath it.
            File.WriteAllText(blocker, "");
            SetInstallPath(blocker + Path.DirectorySeparatorChar);
            var cwd = Environment.CurrentDirectory;
            var here = TestEnv.NewDir("cwd");
            // In this case WRAPPER.log goes to the current directory, so the directory is moved to
            // a fresh folder and restored in finally.
            Environment.CurrentDirectory = here;
            string con;
            try { con = Console_Of(() => CL.GetCIDataFromInterFile("x")); }
            finally { Environment.CurrentDirectory = cwd; }

            Assert.DoesNotContain("Exception!", con);
            Assert.Equal("前提フォルダ作成失敗", File.ReadAllText(Path.Combine(here, "WRAPPER.log")).Trim());
        }

        /// <summary>CIData_get: 取得が投げると TRY がコンソールに報告し、以降の取得は飛ばす(Terminate は別の TRY で呼ぶ)</summary>
        [Fact]
        public void CIDataGet_GetterThrows_TryReportsAndSkipsTheRest()
        {
            var gone = TestEnv.NewDir("gone");
            var ctrl = new CLCONTRACTLib.CryptCtrlClass();
            ctrl.Init(inst, gone, "");
            var ci = ctrl.GetCIDataFromClearFile("x");
            // The folder the CI object was initialised with is deleted before CIData_get runs,
            // which makes the first getter throw.
            Directory.Delete(gone, true);
            var dir = TestEnv.NewDir("out");

            string con = Console_Of(() => CL.CIData_get(dir, ci));

            Assert.Contains(" *** ERROR:", con);
            // No getter file is written to the output folder, which shows that the first failure
            // stops all later getters.
            Assert.Empty(Directory.GetFiles(dir, "*.txt"));
        }
    }
}

/*
 * Drives the GalveVia tool forms and their shared controls the way a user would, by showing each
 * form and invoking its non-public click, key, mouse and drag handlers through reflection. A small
 * harness supports this. Open tracks forms for disposal and lets them load; C finds one control by
 * name; Call walks the type hierarchy to reach non-public methods; Drop raises DragEnter then
 * DragDrop with a file list. Until pumps the message loop while polling a condition, and Answer
 * dismisses message boxes from a timer. Tests that start background work wait with Until, then
 * read the form's text boxes, its title, or files under the per-test desktop folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GalveVia;
using GalveVia.forms;
using GalveVia_Controls;
using Xunit;

namespace Tests.GalveVia_Forms
{
    /// <summary>
    /// GalveVia のツールフォーム（F1～F10）と、それらが使う画面の部品（L13）。
    /// フォームを表示し、利用者と同じくボタンやメニューのハンドラ、ドロップを通して動かす。
    /// </summary>
    public class GalveViaFormsTests : IDisposable
    {
        /// <summary>
        /// Every desktop path checked below is built from this folder, which the constructor
        /// publishes through XDG_DESKTOP_DIR.
        /// </summary>
        private readonly string desktop = TestEnv.NewDir("desktop");
        /// <summary>
        /// Holds every form a test shows, including the modal ones added by hand, so that Dispose
        /// releases them all after the test.
        /// </summary>
        private readonly List<Form> forms = new List<Form>();

        public GalveViaFormsTests()
        {
            TestEnv.Init();
            // Mono はデスクトップを XDG_DESKTOP_DIR から読む
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", desktop);
        }

        public void Dispose() { foreach (var f in forms) f.Dispose(); }

        private T Open<T>(T form) where T : Form
        {
            forms.Add(form);
            // Pumping once after Show lets the load and layout handlers run before the test reads
            // control sizes, positions or items.
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// The search covers nested controls; Single throws if the name is missing or appears more
        /// than once.
        /// </summary>
        private static T C<T>(Control form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();

        private static object Call(object o, string method, params object[] args)
        {
            // DeclaredOnly on each level means the most-derived declaration is found first. An
            // exception thrown inside the target reaches the caller wrapped in
            // TargetInvocationException.
            for (var t = o.GetType(); t != null; t = t.BaseType)
            {
                var m = t.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (m != null) return m.Invoke(o, args);
            }
            throw new MissingMethodException(method);
        }

        /// <summary>
        /// Handlers are invoked with the form as sender and empty event args, matching the usual
        /// (object, EventArgs) signature.
        /// </summary>
        private static void Click(Form form, string handler) => Call(form, handler, form, EventArgs.Empty);

        /// <summary>Explorer からのドロップと同じく DragEnter と DragDrop を起こす</summary>
        private static void Drop(Control c, params string[] paths)
        {
            // Both calls share one args object, so an Effect set during DragEnter is visible to
            // DragDrop.
            var e = new DragEventArgs(new DataObject(DataFormats.FileDrop, paths), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.None);
            Call(c, "OnDragEnter", e);
            Call(c, "OnDragDrop", e);
        }

        private static void Until(Func<bool> done, int ms = 10000)
        {
            var sw = Stopwatch.StartNew();
            // On timeout the loop simply returns without failing; a later assertion reports the
            // problem, and calls like Until(() => false, ms) serve as a plain pumped wait.
            while (!done() && sw.ElapsedMilliseconds < ms) { Application.DoEvents(); System.Threading.Thread.Sleep(20); }
        }

        /// <summary>act の間に開いたメッセージボックスに answer で答え、その文面を返す</summary>
        private static List<string> Answer(DialogResult answer, Action act)
        {
            var texts = new List<string>();
            // This Windows Forms timer ticks on the UI thread; a modal message box runs its own
            // message loop, so ticks still arrive while act is blocked inside it.
            using (var t = new Timer { Interval = 200 })
            {
                t.Tick += (s, e) =>
                {
                    foreach (var f in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                    {
                        // The text is read from the private msgbox_text field of the platform's
                        // MessageBoxForm, and setting DialogResult closes the modal box with that
                        // answer.
                        texts.Add((string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f));
                        f.DialogResult = answer;
                    }
                };
                t.Start();
                act();
            }
            return texts;
        }

        private static string Write(string path, string text)
        {
            // Parent folders are created first, so tests can write straight into nested paths such
            // as sub/b.h.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        // F1
        [Fact]
        public void CommentDelete_StripsDroppedSources_BacksUpToNumberedDesktopFolders_OpensSizeLog()
        {
            var src = TestEnv.NewDir("src");
            var cs = Write(Path.Combine(src, "a.cs"), "int a; // c1\n/* c2 */int b;\n");
            var h = Write(Path.Combine(src, "sub", "b.h"), "// c3\nint c();\n");
            // The .txt file is expected to stay byte-for-byte unchanged, so only source files are
            // stripped.
            var txt = Write(Path.Combine(src, "c.txt"), "// not code\n");
            var log = Path.Combine(TestEnv.NewDir("np"), "notepad.log");
            // Points NOTEPAD_LOG at a fresh file, so that launching notepad leaves a line the test
            // reads at the end.
            Environment.SetEnvironmentVariable("NOTEPAD_LOG", log);
            var f = Open(new frm_CS_Comment_DELETE());

            Click(f, "btn_Run_Click");   // 空の一覧：何もしない
            Assert.False(Directory.Exists(desktop + "/CS_Comment_DELETE"));
            Drop(C<ListBox_GalbeFen>(f, "listb_source"), src);
            Click(f, "btn_Run_Click");
            // The second run finds the sources already stripped and backs up into folder 1, so
            // folder 0 alone keeps the original text.
            Click(f, "btn_Run_Click");   // 2 回目は次の番号のフォルダへ
            Until(() => File.Exists(log) && File.ReadAllText(log).Contains("b.h"));

            Assert.DoesNotMatch("c1|c2", File.ReadAllText(cs));
            Assert.Matches(@"int a;\s*int b;", File.ReadAllText(cs));
            Assert.Equal("int c();", File.ReadAllText(h).Trim());
            Assert.Equal("// not code\n", File.ReadAllText(txt));
            Assert.Equal("int a; // c1\n/* c2 */int b;\n", File.ReadAllText(desktop + "/CS_Comment_DELETE/0/a.cs"));
            Assert.True(File.Exists(desktop + "/CS_Comment_DELETE/1/b.h"));
            // The first log line is the size log that the run opens in notepad, and it is a .txt
            // file.
            var first = File.ReadLines(log).First();
            Assert.StartsWith("notepad: ", first);
            Assert.EndsWith(".txt", first);
        }

        [Fact]
        public void CommentDelete_NumbersBackupsOfSameNamedFilesFromDifferentSubfolders()
        {
            var src = TestEnv.NewDir("src");
            var a = Write(Path.Combine(src, "x", "a.cs"), "int a; // x\n");
            var b = Write(Path.Combine(src, "y", "a.cs"), "int b; // y\n");
            var f = Open(new frm_CS_Comment_DELETE());
            Drop(C<ListBox_GalbeFen>(f, "listb_source"), src);
            Click(f, "btn_Run_Click");

            Assert.Equal(new[] { "int a;", "int b;" }, new[] { File.ReadAllText(a).Trim(), File.ReadAllText(b).Trim() });
            // Which of the two a.cs files gets the _1 suffix is not fixed, so the backed-up
            // contents are compared in sorted order.
            Assert.Equal(new[] { "int a; // x\n", "int b; // y\n" }, new[] { "a.cs", "a_1.cs" }.Select(n => File.ReadAllText(desktop + "/CS_Comment_DELETE/0/" + n)).OrderBy(t => t));
        }

        // F2
        [Fact]
        public void DirFileInfo_ListsFolderSizesAndFileDetails_RefusesEmptyPath()
        {
            var dir = TestEnv.NewDir("info");
            // The double extension checks the name columns: column 8 holds "b.cs" and column 9
            // ".cs", so only the last extension is split off.
            Write(Path.Combine(dir, "b.cs.cs"), "ab\r\n");
            Write(Path.Combine(dir, "sub1", "x.txt"), "12345");
            var f = Open(new frm_Dir_File_InfoGet());
            var result = C<TextBox>(f, "txt_result");

            // With no path set, the click only shows one message box and starts no work.
            Assert.Equal(new[] { "存在するフォルダのPathを指定して下さい。" }, Answer(DialogResult.OK, () => Click(f, "btn_run_Click")));
            Drop(C<TextBox_GalbeFen>(f, "txt_path"), dir);
            Click(f, "btn_run_Click");
            Until(() => f.Text.StartsWith("Success"));
            // A folder row holds the full path, the folder name and the total size of its files (5
            // bytes here).
            Assert.Contains(dir + "/sub1\tsub1\t5", result.Text);

            C<RadioButton>(f, "rdb_FIleInfo").Checked = true;
            C<CheckBox>(f, "chk_AllDirectories").Checked = true;
            // Clearing the title makes the next Until wait for this run's Success, not the
            // previous one.
            f.Text = "";
            Click(f, "btn_run_Click");
            Until(() => f.Text.StartsWith("Success"));
            var rows = result.Lines.Where(l => l.StartsWith(dir)).Select(l => l.Split('\t')).ToDictionary(c => Path.GetFileName(c[0]));
            Assert.Equal(new[] { "b.cs.cs", "", "b.cs", ".cs" }, new[] { rows["b.cs.cs"][3], rows["b.cs.cs"][4], rows["b.cs.cs"][8], rows["b.cs.cs"][9] });
            // With all directories included, column 3 holds the path relative to the dropped
            // folder, column 4 the subfolder and column 8 the name without extension.
            Assert.Equal(new[] { "sub1/x.txt", "sub1", "x" }, new[] { rows["x.txt"][3], rows["x.txt"][4], rows["x.txt"][8] });
            // The content "ab\r\n" contains one CRLF, which shows up in column 14.
            Assert.Equal("1", rows["b.cs.cs"][14]);   // CRLF の数
        }

        [Fact]
        public void DirFileInfo_SkipsALockedFile_TitleShowsAWorkerError()
        {
            var dir = TestEnv.NewDir("info");
            var locked = Write(Path.Combine(dir, "locked.txt"), "x");
            var free = Write(Path.Combine(dir, "free.txt"), "y");
            var f = Open(new frm_Dir_File_InfoGet());
            Drop(C<TextBox_GalbeFen>(f, "txt_path"), dir);
            C<RadioButton>(f, "rdb_FIleInfo").Checked = true;
            Func<bool> ended = () => f.Text.StartsWith("Success") || f.Text.StartsWith("Error");
            // While locked.txt is held with FileShare.None, the run still ends with Success and
            // leaves the file out of the result.
            using (new FileStream(locked, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
                Click(f, "btn_run_Click");
                Until(ended);
            }
            Assert.StartsWith("Success", f.Text);
            Assert.Contains(free + "\t", C<TextBox>(f, "txt_result").Text);
            Assert.DoesNotContain(locked, C<TextBox>(f, "txt_result").Text);

            // 一覧の後、行を作る前に消されたファイルで DoWork が例外を出す
            foreach (var i in Enumerable.Range(0, 6)) Write(Path.Combine(dir, i + ".txt"), new string('x', 4 << 20));
            var last = Directory.GetFiles(dir).Last();   // DoWork と同じ列挙順の最後
            var total = typeof(frm_Dir_File_InfoGet).GetField("cls_int_Total", BindingFlags.NonPublic | BindingFlags.Instance);
            f.Text = "";
            Click(f, "btn_run_Click");
            // A non-zero cls_int_Total signals that the worker has finished listing, so the file
            // deleted next has already been counted.
            Until(() => (int)total.GetValue(f) > 0);
            File.Delete(last);
            Until(ended);
            // After the deletion, the title starts with Error, showing the worker's exception
            // instead of Success.
            Assert.StartsWith("Error", f.Text);
        }

        // F3
        [Fact]
        public void DispMonitorMessage_ShapesMessageWindowToText_AppliesColourAndTopMost_ClosesWithSettings()
        {
            var f = Open(new frm_DispMonitorMessage());
            // Showing the settings form also opens the message window, and exactly one of them
            // exists.
            var msg = Application.OpenForms.OfType<frm_DispMonitorMessage_Message>().Single();
            Assert.NotEqual(-1, C<ComboBox>(f, "cmb_FontCollection").SelectedIndex);   // メイリオ が無ければ先頭のフォント
            C<TextBox>(f, "txt_DispMessage").Text = "I";
            // The window width is measured for one character and again for six; being more than
            // three times wider shows the Region follows the text.
            float narrow = msg.Region.GetBounds(msg.CreateGraphics()).Width;
            C<TextBox>(f, "txt_DispMessage").Text = "IIIIII";
            C<ColorPicker>(f, "cmb_Colors").SelectedValue = Color.Red;
            C<CheckBox>(f, "chk_TopMost").Checked = true;

            Assert.True(msg.Region.GetBounds(msg.CreateGraphics()).Width > narrow * 3);
            Assert.Equal(Color.Red.ToArgb(), msg.BackColor.ToArgb());
            Assert.True(msg.TopMost);
            f.Close();
            // Closing the settings form also hides the message window.
            Assert.False(msg.Visible);
        }

        // F4
        [Fact]
        public void FilesMergeRenameDelete_AllThreeModesWriteIntoDatedDesktopFolders()
        {
            var d1 = TestEnv.NewDir("m1");
            var d2 = TestEnv.NewDir("m2");
            Write(Path.Combine(d1, "a.txt"), "same");
            Write(Path.Combine(d1, "sub", "a.txt"), "same");
            Write(Path.Combine(d2, "B.JPG"), "other");
            var f = Open(new frm_Files_MergeRenameDelete());
            var log = C<TextBox>(f, "txt_Log_System");
            C<TextBox>(f, "txt_Target_2").Text = d2;
            // With only target 2 filled in, the run stops with a log line saying target 1 does not
            // exist.
            Click(f, "btn_Run_Click");   // 対象1 が空
            Assert.Contains("対象1が存在しない。", log.Text);

            C<TextBox>(f, "txt_Target_1").Text = d1;
            // Run selects a mode, clicks Run and waits for "mode:完了" in the system log. It then
            // picks the newest output folder by creation time, breaking ties by the longer path,
            // and returns that folder's file names sorted and comma-joined.
            string Run(string mode)
            {
                C<RadioButton>(f, "rdb_" + mode).Checked = true;
                Click(f, "btn_Run_Click");
                Until(() => log.Text.Contains(mode + ":完了"));
                var dir = Directory.GetDirectories(desktop + "/Files_MergeRenameDelete").OrderBy(d => Directory.GetCreationTime(d)).ThenBy(d => d.Length).Last();
                return string.Join(",", Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(n => n));
            }
            // Merge keeps both same-content a.txt files, renaming the second to a_1.txt, and also
            // includes B.JPG from target 2.
            Assert.Equal("a.txt,a_1.txt,B.JPG", Run("Merge"));
            // Rename output is just two .txt files named from the extension plus an eight-digit
            // and a six-digit number; the second name may take _1 when the two collide.
            Assert.Matches(@"^txt_\d{8}_\d{6}\.txt,txt_\d{8}_\d{6}(_1)?\.txt$", Run("Rename"));
            // DeleteRedundant keeps the first copy and marks the duplicate with a .Redundant
            // suffix; B.JPG does not appear in its output.
            Assert.Equal("a.txt,a_1.txt.Redundant", Run("DeleteRedundant"));
        }

        [Fact]
        public void FilesMergeRenameDelete_LogsEachItemAndWhereItWasCopied()
        {
            var d1 = TestEnv.NewDir("m3");
            var a = Write(Path.Combine(d1, "a.txt"), "same");
            var b = Write(Path.Combine(d1, "sub", "a.txt"), "same");
            var f = Open(new frm_Files_MergeRenameDelete());
            C<TextBox>(f, "txt_Target_1").Text = d1;
            C<RadioButton>(f, "rdb_DeleteRedundant").Checked = true;
            Click(f, "btn_Run_Click");
            Until(() => C<TextBox>(f, "txt_Log_System").Text.Contains("DeleteRedundant:完了"));
            // 一行ずつ "[時刻]元 -> コピー先"
            var items = C<TextBox>(f, "txt_Log_Item").Lines.Where(l => l != "").Select(l => l.Substring(l.IndexOf(']') + 1).Split(new[] { " -> " }, StringSplitOptions.None)).ToArray();
            Assert.Equal(new[] { a, b }, items.Select(i => i[0]).OrderBy(n => n));
            // Backslashes in the copy target are turned into slashes so that Path.GetFileName
            // splits correctly on this platform.
            Assert.Equal(new[] { "a.txt", "a_1.txt.Redundant" }, items.Select(i => Path.GetFileName(i[1].Replace('\\', '/'))).OrderBy(n => n));
        }

        [Fact]
        public void FilesMergeRenameDelete_LogsARunWhoseCopyThrowsAsFailed()
        {
            var d1 = TestEnv.NewDir("m4");
            var a = Write(Path.Combine(d1, "a.txt"), "a");
            var f = Open(new frm_Files_MergeRenameDelete());
            var log = C<TextBox>(f, "txt_Log_System");
            C<TextBox>(f, "txt_Target_1").Text = d1;
            C<RadioButton>(f, "rdb_Rename").Checked = true;
            using (new FileStream(a, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
                Click(f, "btn_Run_Click");
                // Waiting for either outcome keeps the test from running into the timeout; the
                // exclusive lock makes the copy throw, so the run logs 失敗.
                Until(() => log.Text.Contains("Rename:完了") || log.Text.Contains("Rename:失敗"));
            }
            Assert.Contains("Rename:失敗", log.Text);
        }

        // F5
        [Fact]
        public void OpenAllTextFile_JoinsDroppedFiles_EvenOneHeldOpenByAWriter()
        {
            var dir = TestEnv.NewDir("join");
            var a = Path.Combine(dir, "a.txt");
            // a is written in code page 932 and b in UTF-8 by File.WriteAllText's default, so the
            // join has to read both encodings correctly.
            File.WriteAllBytes(a, System.Text.Encoding.GetEncoding(932).GetBytes("あいう"));
            var b = Write(Path.Combine(dir, "b.txt"), "bbb");
            var f = Open(new frm_OpenAllTextFile());
            Drop(C<ListBox_GalbeFen>(f, "lstb_FileList"), a, b);

            // b is held open by a writer that allows sharing, so the join has to open it with
            // compatible sharing; each joined file is followed by a newline.
            using (new FileStream(b, FileMode.Open, FileAccess.Write, FileShare.ReadWrite))
                Click(f, "btn_run_Click");

            Assert.Equal("あいう" + Environment.NewLine + "bbb" + Environment.NewLine, C<TextBox>(f, "txt_Result").Text);
        }

        // F6
        [Fact]
        public void StringLoopReplace_RepeatsUntilNoMatch_OnePassWhenNewHoldsOld_InPlace_IgnoresEmptySearch()
        {
            var f = Open(new frm_StringLoopReplace());
            TextBox Box(string n) => C<TextBox>(f, n);
            Box("txt_Result_Before").Text = "aaab,xab";
            // An empty search string leaves the result box empty.
            Click(f, "btn_Run_Click");   // 検索文字列が空
            Assert.Equal("", Box("txt_Result_After").Text);

            Box("txt_Replace_Before").Text = "ab";
            Box("txt_Replace_After").Text = "b";
            // Replacing "ab" with "b" repeats until nothing matches: "aaab" becomes "aab", then
            // "ab", then "b", while "xab" becomes "xb" after one pass.
            Click(f, "btn_Run_Click");
            Assert.Equal("b,xb", Box("txt_Result_After").Text);

            Box("txt_Replace_Before").Text = "a";
            Box("txt_Replace_After").Text = "aa";
            C<CheckBox>(f, "chk_Direct_Replace").Checked = true;
            // Because "aa" contains "a", looping would never end, so only one pass runs: each a is
            // doubled ("aaab" becomes "aaaaaab"), and in-place mode writes the result back into
            // txt_Result_Before.
            Click(f, "btn_Run_Click");
            Assert.Equal("aaaaaab,xaab", Box("txt_Result_Before").Text);
        }

        // F7
        [Fact]
        public void WatchAndFileCopy_CopiesEachChangedFileOnce_IntoNumberedTimeStampedFolder()
        {
            var from = TestEnv.NewDir("watch");
            var to = TestEnv.NewDir("copies");
            var f = Open(new frm_WatchAndFileCopy());
            C<TextBox>(f, "txt_FromWatch").Text = from;
            C<TextBox>(f, "txt_To").Text = to;
            Click(f, "btn_Start_Click");
            File.WriteAllText(Path.Combine(from, "a.txt"), "one");
            File.WriteAllText(Path.Combine(from, "b.txt"), "two");
            // Pumps messages for 2.5 seconds so the watcher can raise its events and copy both
            // files.
            Until(() => false, 2500);
            Click(f, "btn_Stop_Click");
            Until(() => false, 500);

            var copies = Directory.GetFiles(to, "*", SearchOption.AllDirectories);
            Assert.InRange(copies.Length, 2, 4);   // 作成と変更で 1 つの書き込みに 2 回まで
            // Each copy lands in a folder named by 17 digits under frm_WatchAndFileCopy, with a
            // five-digit prefix in front of the original name.
            Assert.All(copies, c => Assert.Matches(@"frm_WatchAndFileCopy/\d{17}/\d{5}_[ab]\.txt$", c));
            Assert.Equal(new[] { "one", "two" }, copies.Select(File.ReadAllText).Distinct().OrderBy(s => s));
            Assert.Equal("監視を終了しました。", C<Label>(f, "lbl_State").Text);
        }

        [Fact]
        public void WatchAndFileCopy_StartOnAMissingFolderThrows_NextStartWatches()
        {
            var f = Open(new frm_WatchAndFileCopy());
            C<TextBox>(f, "txt_FromWatch").Text = Path.Combine(TestEnv.NewDir("watch"), "missing");
            C<TextBox>(f, "txt_To").Text = TestEnv.NewDir("copies");
            // The handler's exception for the missing folder reaches the test wrapped by
            // reflection; the form stays usable afterwards.
            Assert.Throws<TargetInvocationException>(() => Click(f, "btn_Start_Click"));
            C<TextBox>(f, "txt_FromWatch").Text = TestEnv.NewDir("watch");
            Click(f, "btn_Start_Click");
            Assert.Equal("監視を開始しました。", C<Label>(f, "lbl_State").Text);
            Click(f, "btn_Stop_Click");
        }

        // F8
        [Fact]
        public void WaitForm_CoversTheScreen_SpinnerCentredAndAnimating()
        {
            var f = Open(new frm_Wait_Form());
            var spinner = C<ActivityIndicator>(f, "activityIndicator1");
            var pos = typeof(ActivityIndicator).GetField("cls_int_Position", BindingFlags.NonPublic | BindingFlags.Instance);
            var seen = new HashSet<int>();
            var sw = Stopwatch.StartNew();
            // Samples the spinner's private position every 20 ms for 1.5 seconds; at least three
            // distinct values show that it is animating.
            while (sw.ElapsedMilliseconds < 1500) { Application.DoEvents(); seen.Add((int)pos.GetValue(spinner)); System.Threading.Thread.Sleep(20); }

            Assert.True(seen.Count >= 3);
            Assert.Equal(Screen.PrimaryScreen.Bounds.Size, f.Size);
            // The spinner's centre must be within 10 pixels of the form's horizontal centre.
            Assert.InRange(spinner.Left + spinner.Width / 2 - f.Width / 2, -10, 10);
        }

        // F9 と L13（右寄せ、ドラッグで移動）
        [Fact]
        public void DelegateProgress_ActionReportsProgress_LabelKeepsRightEdge_DragMoves_ClosesWhenDone()
        {
            // The form is built for three steps, which gives the final label "3/3 (100.0%)".
            var f = Open(new frm_delegate_Progress(3));
            var label = C<Label>(f, "lbl_Value");
            int right = label.Right;
            string last = null;
            // Captures the label text as the form closes, before disposal, because the form closes
            // itself when the action ends.
            f.FormClosing += (s, e) => last = label.Text;

            var bar = C<AmazingProgressBar>(f, "pgb_Amazing");
            var start = f.Location;
            // The drag reads the real cursor, so the cursor is moved and the test waits until it
            // is reported. A move from (300,300) to (340,330) must shift the form by exactly
            // (40,30), matching the event offset from (5,5) to (45,35).
            Cursor.Position = new Point(300, 300);
            Until(() => Control.MousePosition == new Point(300, 300), 2000);
            Call(bar, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
            Cursor.Position = new Point(340, 330);
            Until(() => Control.MousePosition == new Point(340, 330), 2000);
            Call(bar, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 45, 35, 0));
            Assert.Equal(new Point(start.X + 40, start.Y + 30), f.Location);

            // The action runs on bgw_Run and reports progress three times, 100 ms apart.
            f.fn_delegateStart(() => { for (int i = 0; i < 3; i++) { System.Threading.Thread.Sleep(100); f.bgw_Run.ReportProgress(0); } });
            Until(() => f.IsDisposed || !f.Visible);

            Assert.Equal("3/3 (100.0%)", last);
            // After the text grew, the label's right edge is still where it started, so the label
            // stays right-aligned.
            Assert.Equal(right, label.Right);
        }

        [Fact]
        public void DelegateProgress_DialogResultIsOkWhenTheActionEnds_AbortWhenItThrows()
        {
            DialogResult Run(Action act)
            {
                var f = new frm_delegate_Progress(1);
                forms.Add(f);
                // The action is started from Shown so that the modal loop is already running when
                // the result is set: OK when the action returns, Abort when it throws.
                f.Shown += (s, e) => f.fn_delegateStart(act);
                return f.ShowDialog();
            }
            Assert.Equal(DialogResult.OK, Run(() => { }));
            Assert.Equal(DialogResult.Abort, Run(() => throw new IOException("x")));
        }

        // F10
        [Fact]
        public void ListBoxGalbeFen_MenuOpensCopiesAndDeletes_TextBoxTakesFirstDroppedPath()
        {
            var dir = TestEnv.NewDir("lst");
            var f1 = Write(Path.Combine(dir, "f1.txt"), "one");
            var f2 = Write(Path.Combine(dir, "f2.txt"), "two");
            var np = Path.Combine(dir, "np.log");
            var xdg = Path.Combine(dir, "xdg.log");
            Environment.SetEnvironmentVariable("NOTEPAD_LOG", np);
            Environment.SetEnvironmentVariable("XDG_OPEN_LOG", xdg);
            // XDG_DATA_HOME decides where the Trash folder is created, and the test checks it
            // after the delete.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", TestEnv.NewDir("data"));
            var host = Open(new Form());
            var lst = new ListBox_GalbeFen();
            var txt = new TextBox_GalbeFen();
            host.Controls.AddRange(new Control[] { lst, txt });
            // Dropping a folder adds it as one item; the list shows only file and folder names,
            // not full paths.
            Drop(lst, f1, f2, dir);
            Drop(lst, f1);   // 同じパスは 1 度だけ
            Drop(txt, f2, f1);
            Assert.Equal(new object[] { "f1.txt", "f2.txt", Path.GetFileName(dir) }, lst.Items.Cast<object>());
            // The text box keeps only the first of the dropped paths, which is f2.
            Assert.Equal(f2, txt.Text);

            // Index 1 is f2, so open, notepad, copy and delete below all act on f2.
            lst.SelectedIndex = 1;
            Call(lst, "tsm_Open_Click", lst, EventArgs.Empty);
            Call(lst, "tsm_OpenForNotepad_Click", lst, EventArgs.Empty);
            Answer(DialogResult.OK, () => Call(lst, "tsm_Copy_PathToClipBoard_Click", lst, EventArgs.Empty));
            Assert.Equal(f2, Clipboard.GetText());
            // The first copy to the desktop succeeds without a prompt; the file is then replaced
            // with "old" so the second copy has to ask before overwriting.
            Answer(DialogResult.OK, () => Call(lst, "tsm_Copy_ItemToDesktop_Click", lst, EventArgs.Empty));
            File.WriteAllText(Path.Combine(desktop, "f2.txt"), "old");
            Assert.Contains("上書きしますか？", Answer(DialogResult.Cancel, () => Call(lst, "tsm_Copy_ItemToDesktop_Click", lst, EventArgs.Empty)).Single());
            Assert.Equal("old", File.ReadAllText(Path.Combine(desktop, "f2.txt")));
            // xdg-open and notepad are launched asynchronously, so the test waits until both logs
            // exist.
            Until(() => File.Exists(xdg) && File.Exists(np), 3000);
            Assert.StartsWith("xdg-open: " + f2 + "\n", File.ReadAllText(xdg));
            Assert.StartsWith("notepad: " + f2, File.ReadAllText(np));

            Answer(DialogResult.No, () => Call(lst, "tsm_Delete_Click", lst, EventArgs.Empty));   // いいえ：ごみ箱へ
            lst.SelectedIndex = 0;
            // Answering Yes for f1 deletes it outright; only f2's content reaches the Trash, and
            // the list keeps just the folder.
            Answer(DialogResult.Yes, () => Call(lst, "tsm_Delete_Click", lst, EventArgs.Empty));
            Assert.False(File.Exists(f1) || File.Exists(f2));
            Assert.Equal("two", File.ReadAllText(Path.Combine(Environment.GetEnvironmentVariable("XDG_DATA_HOME"), "Trash", "files", "f2.txt")));
            Assert.Equal(new object[] { Path.GetFileName(dir) }, lst.Items.Cast<object>());
        }

        [Fact]
        public void ListBoxGalbeFen_FailedCopyToDesktop_KeepsTheSameNamedFileAndFolder()
        {
            var dir = TestEnv.NewDir("lst");
            var file = Write(Path.Combine(dir, "f.txt"), "new");
            var inSub = Write(Path.Combine(dir, "d", "g.txt"), "new");
            Write(Path.Combine(desktop, "f.txt"), "old");
            Write(Path.Combine(desktop, "d", "g.txt"), "old");
            var lst = new ListBox_GalbeFen();
            Open(new Form()).Controls.Add(lst);
            Drop(lst, file, Path.Combine(dir, "d"));
            // Selects item i, runs the copy-to-desktop menu, and returns the message box texts
            // seen while it ran.
            List<string> CopyToDesktop(int i) { lst.SelectedIndex = i; return Answer(DialogResult.OK, () => Call(lst, "tsm_Copy_ItemToDesktop_Click", lst, EventArgs.Empty)); }

            // Locking the source file and the file inside d makes both copies fail part-way.
            using (new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            using (new FileStream(inSub, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
                Assert.Contains("コピーに失敗しました。", CopyToDesktop(0));
                Assert.Contains("コピーに失敗しました。", CopyToDesktop(1));
            }
            Assert.Equal(new[] { "old", "old" }, new[] { "f.txt", "d/g.txt" }.Select(n => File.ReadAllText(Path.Combine(desktop, n))));
            // The desktop folder d still holds only g.txt, so a failed copy leaves no extra file
            // behind.
            Assert.Single(Directory.GetFiles(Path.Combine(desktop, "d")));

            Assert.Contains("コピーしました。", CopyToDesktop(0));   // 上書きが済めば退避した元は消える
            Assert.Equal("new", File.ReadAllText(Path.Combine(desktop, "f.txt")));
            // Only d and f.txt remain on the desktop after the successful overwrite.
            Assert.Equal(new[] { "d", "f.txt" }, Directory.GetFileSystemEntries(desktop).Select(Path.GetFileName).OrderBy(n => n));
        }

        [Fact]
        public void TextBoxNumericOnly_CreatedFromItsType_KeepsOnlyDigits()
        {
            var box = (TextBox)Activator.CreateInstance(typeof(TextBox_NumericOnly));   // デザイナや例と同じく型から作る
            Open(new Form()).Controls.Add(box);
            // Non-digit characters are dropped as the text is set, so "12a3" reads back as "123".
            box.Text = "12a3";
            Assert.Equal("123", box.Text);
        }

        // L13：ESC で閉じる、比率でのリサイズ、中央寄せ
        [Fact]
        public void FormHelpers_EscCloses_ResizeByRatio_CentresSubForm()
        {
            var f = Open(new frm_OpenAllTextFile());
            var list = C<ListBox_GalbeFen>(f, "lstb_FileList");
            var result = C<TextBox>(f, "txt_Result");
            int lw = list.Width, rl = result.Left, rw = result.Width, rh = result.Height;
            f.Size = new Size(f.Width + 100, f.Height + 40);
            // Growing the form by 100 in width adds 25 to the list width and to the result's Left,
            // and 75 to the result's width; the 40 extra in height all goes to the result.
            Assert.Equal(new[] { lw + 25, rl + 25, rw + 75, rh + 40 }, new[] { list.Width, result.Left, result.Width, result.Height });

            var sub = new Form { Size = new Size(100, 50) };
            f.Location = new Point(200, 100);
            class_From_Control_DefaultSettings.SubForm_CenterPosition(f, sub);
            // With the form at (200,100), the sub form is placed so that its centre matches the
            // form's centre.
            Assert.Equal(new Point(200 + f.Width / 2 - sub.Width / 2, 100 + f.Height / 2 - sub.Height / 2), sub.Location);

            f.this_ESC_Close();
            // Pressing a plain character leaves the form open; only character 27 (Escape) closes
            // it.
            Call(f, "OnKeyPress", new KeyPressEventArgs('a'));
            Assert.True(f.Visible);
            Call(f, "OnKeyPress", new KeyPressEventArgs((char)27));
            Assert.False(f.Visible);
        }
    }
}

/*
 * Opens one GalveVia form or control chosen by type name and can hand it files as if the user had
 * dropped them. Main finds the type by reflection and builds the form; the progress form gets work
 * that reads each path, and any other control is hosted in a plain form. It then adds
 * ESC-to-close, and on Shown passes the paths to the drop targets through Drop, which raises the
 * protected drag handlers. Application.Run keeps the form open until it is closed.
 */
using System;
using System.IO;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using GalveVia;
using GalveVia.forms;

namespace GalveVia.Example
{
    /// <summary>
    /// GalveVia のツールフォームを 1 つ開く。
    /// 使い方: GalveVia.Example.exe フォーム名 [パス...]
    ///   フォーム名 : GalveVia のフォーム（frm_～）またはコントロール（ListBox_GalbeFen など。空のフォームに載せる）
    ///   パス       : Explorer からのドロップの代わりに、開いたときドロップ先（AllowDrop のコントロール）へ落とす。
    ///                ドロップ先を上から（同じ高さなら左から）並べ、n 番目には n 番目以降のパスを落とす（テキストボックスは先頭の 1 つを取る）
    ///   frm_delegate_Progress : パスのファイルを 1 つずつ読んで行数を表示し、1 件ごとに進捗を報告する。終われば閉じる
    /// ESC で閉じる。
    /// </summary>
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            // Only the simple type name is matched, and the first hit wins. Abstract types and
            // non-controls are skipped, so a wrong name or no argument ends in the usage message.
            var type = args.Length == 0 ? null : typeof(frm_BASE).Assembly.GetTypes().FirstOrDefault(t => t.Name == args[0] && typeof(Control).IsAssignableFrom(t) && !t.IsAbstract);
            if (type == null)
            {
                Console.Error.WriteLine("使い方: GalveVia.Example.exe フォーム名 [パス...]");
                return 1;
            }
            var paths = args.Skip(1).Select(Path.GetFullPath).ToArray();

            Form form;
            if (type == typeof(frm_delegate_Progress))
            {
                var frm = new frm_delegate_Progress(paths.Length);
                frm.Shown += (s, e) => frm.fn_delegateStart(() =>
                {
                    foreach (var path in paths)
                    {
                        Console.WriteLine(path + " : " + File.ReadAllLines(path).Length + " 行");
                        Thread.Sleep(1000);
                        frm.bgw_Run.ReportProgress(0);
                    }
                });
                form = frm;
            }
            else if (typeof(Form).IsAssignableFrom(type)) form = (Form)Activator.CreateInstance(type);
            else
            {
                form = new Form { Text = type.Name, Width = 400, Height = 300 };
                form.Controls.Add((Control)Activator.CreateInstance(type));
                form.Controls[0].Dock = DockStyle.Fill;
            }
            form.this_ESC_Close();

            form.Shown += (s, e) =>
            {
                // Order comes from screen coordinates read at Shown, after layout is done, so
                // nested controls sort by where they appear on screen rather than by their parent.
                var targets = class_InformationGet.ctrlA_GetAllControls(form).Where(c => c.AllowDrop)
                    .OrderBy(c => c.PointToScreen(Point.Empty).Y).ThenBy(c => c.PointToScreen(Point.Empty).X).ToArray();
                // Target i gets the paths from index i onward. With targets A, B and C and paths
                // p1 and p2, A gets p1 and p2, B gets p2 and C gets nothing.
                for (int i = 0; i < targets.Length && i < paths.Length; i++)
                    Drop(targets[i], paths.Skip(i).ToArray());
            };
            Application.Run(form);
            return 0;
        }

        /// <summary>
        /// ファイルのドロップ（DragEnter と DragDrop）をコントロールに起こす
        /// </summary>
        static void Drop(Control target, string[] paths)
        {
            var e = new DragEventArgs(new DataObject(DataFormats.FileDrop, paths), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.None);
            // OnDragEnter and OnDragDrop are protected, so they are called through reflection, in
            // this order, with one shared event args object.
            foreach (var name in new[] { "OnDragEnter", "OnDragDrop" })
                typeof(Control).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, new object[] { e });
        }
    }
}

/*
 * Keeps a list of dropped file and folder paths, shows each by its FileInfo name, and offers a
 * right-click menu to open, delete, copy or clear them. Three stores stay index-aligned: Items
 * holds the shown names, cls_strL_Items the full paths and cls_fiL_Items a FileInfo per path.
 * Drops add to all three, fn_RemoveAt and fn_ItemsClear remove from all three, and the selection
 * properties read the path store by SelectedIndex. A five-second timer rechecks every path and
 * repaints when the pattern of present and missing entries changes, while the owner-draw handler
 * paints missing entries red. When the menu opens, the commands that act on the selected item are
 * enabled only if its path exists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace GalveVia_Controls
{
    //MEMO:ファイル/フォルダのドロップによってパスを保持し、様々な操作ができるリストボックス
    //　　 建設中はImageListなどを用いてファイルアイコンなどもリスト化しようと思っていたが
    //     このリストボックスは公開しない方向なので着飾る必要は無いと判断し 各アイテムのファイル情報の保持容量を削る。
    /// <summary>
    /// ファイル/フォルダのドロップで
    /// パスを格納する機能の備わったリストボックスです。
    /// </summary>
    public class ListBox_GalbeFen : ListBox
    {

        /// <summary>
        /// System.IO.FileInfoリストです。
        /// なにかファイル/フォルダが存在しなかった場合は
        /// 表示を強制更新しアイテムを赤色にして
        /// 存在しないことを知らせます。
        /// </summary>
        public List<FileInfo> cls_fiL_Items;

        /// <summary>
        /// String.List ファイル/フォルダ並びに各アイテムのパスが格納されています。
        /// </summary>
        List<string> cls_strL_Items;

        //右クリックで表示するメニュー
        private ContextMenuStrip cms_Main;

        /// <summary>
        /// Menu items for cms_Main, created and wired in fn_MenuStripSetUp; tsm__file and
        /// tsm__Display carry no Click handler and only open their submenus.
        /// </summary>
        private ToolStripMenuItem tsm_Open; //開く       
        ToolStripMenuItem tsm__file;        //ファイルメニュー
        private ToolStripMenuItem tsm_OpenForNotepad; //メモ帳で開く
        private ToolStripMenuItem tsm_Delete; //削除        
        private ToolStripMenuItem tsm_Copy_PathToClipBoard; //パスをクリップボードにコピー        
        private ToolStripMenuItem tsm_Copy_ItemToDesktop; //デスクトップにコピーを作成        
        ToolStripMenuItem tsm__Display;        //表示メニュー        
        private ToolStripMenuItem tsm_Clear_Selection; //一覧からクリア        
        private ToolStripMenuItem tsm_Clear_All; //全てクリア        
        private ToolStripMenuItem tsm_Clear_NotExists; //存在しないものをクリア        

        private ToolStripMenuItem tsm_Property; //プロパティ

        /// <summary>
        /// アイテムの高さを取得または設定します。
        /// </summary>
        public int p_int_ItemHeight
        {
            // With DrawMode.OwnerDrawFixed set in the constructor, this one height applies to
            // every row.
            get
            {
                return this.ItemHeight;
            }
            set
            {
                this.ItemHeight = value;
            }
        }

        /// <summary>
        /// アイテムの数を返します。
        /// </summary>
        public int p_int_ItemCount
        {
            get
            {
                // Counts the shown names in Items; while the three stores stay aligned this also
                // equals the number of stored paths.
                return this.Items.Count;
            }
        }

        /// <summary>
        /// リスト内にアイテムがあるかどうか。
        /// </summary>
        public bool p_bol_ItemExists
        {
            get
            {
                return p_int_ItemCount > 0;
            }
        }

        /// <summary>
        /// 選択しているアイテムのフルパスを返します。
        /// </summary>
        public string p_str_SelectionItemFullPath
        {
            get
            {
                // -1 means nothing is selected, so callers get null and must check before using
                // the path.
                if (this.SelectedIndex == -1) return null;
                // Reads the full path by index from cls_strL_Items, since Items only holds the
                // short name shown on screen.
                return cls_strL_Items[this.SelectedIndex];
            }
        }

        /// <summary>
        /// 選択しているファイル情報を返します。
        /// Nullの場合があります。
        /// </summary>
        public FileInfo p_str_SelectionItemFileInfo
        {
            get
            {
                if (this.SelectedIndex == -1) return null;

                // File.Exists is false for a folder, so a selected folder gives null here even
                // though a FileInfo is stored for it; for a file, the FileInfo created when it was
                // dropped is returned.
                if (File.Exists(p_str_SelectionItemFullPath))
                    return cls_fiL_Items[this.SelectedIndex];
                
                return null;
            }
        }

        /// <summary>
        /// 選択しているディレクトリ情報を返します。
        /// Nullの場合があります。
        /// </summary>
        public DirectoryInfo p_str_SelectionItemDirectoryInfo
        {
            get
            {
                if (this.SelectedIndex == -1) return null;

                // A DirectoryInfo is built afresh on each read, because only a FileInfo is stored
                // per entry.
                if (Directory.Exists(p_str_SelectionItemFullPath))
                    return new DirectoryInfo(p_str_SelectionItemFullPath);
                
                return null;
            }
        }

        /// <summary>
        /// 選択しているアイテムにファイルもしくはフォルダが存在するか。
        /// </summary>
        public bool p_bol_SelectionItemExists
        {
            get
            {
                // No selection counts as not existing, which makes cms_Main_Opening disable the
                // item-bound menu entries.
                if (this.SelectedIndex == -1) return false;

                return GalveVia.class_Standard_LorviDorFunction_Aggregate.bol_File_And_Directory_Check(this.p_str_SelectionItemFullPath);
            }
        }

        //それぞれのファイルが存在するか確認するタイマー
        System.Windows.Forms.Timer timer_ExistsCheck = new Timer();

        /// <summary>
        /// Attaches all handlers, switches to owner drawing, then starts the existence timer and
        /// builds the context menu, so the timer runs from construction onward.
        /// </summary>
        public ListBox_GalbeFen() : base()
        {
            // Without AllowDrop the DragEnter and DragDrop handlers below are never raised.
            this.AllowDrop = true;
            // Single selection makes SelectedIndex the one entry that every selection property and
            // menu command acts on.
            this.SelectionMode = SelectionMode.One;

            //ファイル情報の初期化
            cls_fiL_Items = new List<FileInfo>();
            // Both lists start empty, in step with the empty Items collection; every later add or
            // remove touches all three at the same index.
            cls_strL_Items = new List<string>();
            //----各イベントハンドラの取り付け----

            //キー入力時に発生
            this.KeyDown += lstb_KeyDown;

            //マウスボタンが押された時に発生
            this.MouseDown += lstb_MouseDown;

            //他のウィンドウからドラッグされたとき
            this.DragEnter += lstb_DragEnter;

            //ドロップされたとき
            this.DragDrop += lstb_DragDrop;

            //アイテムをカスタマイズ
            this.DrawItem += lstb_DrawItem;
            // DrawItem is raised only in an owner-draw mode; the Fixed variant gives every row
            // ItemHeight, and lstb_DrawItem paints each name within those bounds.
            this.DrawMode = DrawMode.OwnerDrawFixed;

            //存在チェックタイマーセットアップ
            fn_timer_ExistsCheck_SetUp();

            //メニューストリップセットアップ
            fn_MenuStripSetUp();
        }

        /// <summary>
        /// 内部格納しているデータなどもろともクリアします。
        /// </summary>
        public void fn_ItemsClear()
        {
            // The timer is paused while the three stores are replaced; starting it again also
            // restarts its five-second count.
            timer_ExistsCheck.Stop();

            this.Items.Clear();
            // Fresh lists are assigned instead of clearing the old ones, so the public
            // cls_fiL_Items field now refers to a new object and code holding the old reference
            // keeps the old entries.
            this.cls_fiL_Items = new List<FileInfo>();
            this.cls_strL_Items = new List<string>();

            timer_ExistsCheck.Start();
        }

        /// <summary>
        /// 指定したインデックスを削除します。
        /// </summary>
        /// <param name="int_Index">削除対象のインデックス</param>
        public void fn_RemoveAt(int int_Index)
        {
            // Only -1 and an empty store are screened out; any other index outside the range still
            // makes the RemoveAt calls throw.
            if (int_Index == -1 || cls_strL_Items.Count == 0) return;

            // The same index is removed from all three stores so they stay aligned, and every
            // later entry moves down by one in each.
            this.Items.RemoveAt(int_Index);
            cls_fiL_Items.RemoveAt(int_Index);
            cls_strL_Items.RemoveAt(int_Index);
        }

        #region コンテキストメニュー

        //右クリック設定
        private void fn_MenuStripSetUp()
        {
            //StandardMenuStripの作成
            this.cms_Main = new System.Windows.Forms.ContextMenuStrip();            

            // Every menu item is created before any of them is added to a menu or configured
            // below.
            this.tsm_Open = new ToolStripMenuItem();            //ファイル/ディレクトリを開く
            this.tsm__file = new ToolStripMenuItem();           //ファイルメニュー
            this.tsm_OpenForNotepad = new ToolStripMenuItem();  //メモ帳で開く
            this.tsm_Delete = new ToolStripMenuItem();          //削除            
            this.tsm_Copy_PathToClipBoard = new ToolStripMenuItem();    //パスをクリップボードにコピー            
            this.tsm_Copy_ItemToDesktop = new ToolStripMenuItem();      //デスクトップにコピーを作成            
            this.tsm__Display = new ToolStripMenuItem();        //表示メニュー            
            this.tsm_Clear_Selection = new ToolStripMenuItem(); //一覧からクリア            
            this.tsm_Clear_All = new ToolStripMenuItem();       //全てクリア            
            this.tsm_Clear_NotExists = new ToolStripMenuItem(); //存在しないものをクリア            

            this.tsm_Property = new ToolStripMenuItem();        //プロパティ
                        
            //ContextMenuStringが開いた時に発生
            this.cms_Main.Opening += new System.ComponentModel.CancelEventHandler(this.cms_Main_Opening);

            // Layout of the strip is suspended while its items are added and configured, and
            // resumed once at the end of this method.
            this.cms_Main.SuspendLayout();
            // Top level of the menu in display order: open, the file submenu, the view submenu,
            // properties.
            this.cms_Main.Items.AddRange(new System.Windows.Forms.ToolStripItem[]
            {
                this.tsm_Open,
                this.tsm__file,      //ファイルメニュー
                this.tsm__Display,   //表示メニュー
                this.tsm_Property,
            });

            this.cms_Main.Name = "contextMenuStrip1";
            this.cms_Main.Size = new System.Drawing.Size(122, 70);

            //開く
            this.tsm_Open.Name = "tsm_Open";
            this.tsm_Open.Size = new System.Drawing.Size(121, 22);
            this.tsm_Open.Text = "開く(&O)";
            this.tsm_Open.Click += new System.EventHandler(this.tsm_Open_Click);

            //ファイルメニュー
            this.tsm__file.DropDownItems.AddRange(new ToolStripItem[] //DropDownItemの追加
            {
                this.tsm_OpenForNotepad,                       //メモ帳で開く
                this.tsm_Delete,                       //ファイルを削除…
                this.tsm_Copy_PathToClipBoard,         //パスをクリップボードにコピー
                this.tsm_Copy_ItemToDesktop            //ファイルをデスクトップにコピー 
            });
            // Disabling this header in cms_Main_Opening blocks its four commands together, so
            // notepad, delete, copy-path and copy-to-desktop run only when the selected path
            // exists.
            this.tsm__file.Name = "tsm__file";
            this.tsm__file.Size = new System.Drawing.Size(121, 22);
            this.tsm__file.Text = "ファイル(&F)";

            //メモ帳で開く
            this.tsm_OpenForNotepad.Name = "tsm_OpenForNotepad";
            this.tsm_OpenForNotepad.Size = new System.Drawing.Size(209, 22);
            this.tsm_OpenForNotepad.Text = "メモ帳で開く(&M)";
            this.tsm_OpenForNotepad.Click += new System.EventHandler(this.tsm_OpenForNotepad_Click);

            //ファイルを削除
            this.tsm_Delete.Name = "tsm_Delete";
            this.tsm_Delete.Size = new System.Drawing.Size(209, 22);
            this.tsm_Delete.Text = "削除(&D)";
            this.tsm_Delete.Click += new System.EventHandler(this.tsm_Delete_Click);
            
            //パスをクリップボードにコピー
            this.tsm_Copy_PathToClipBoard.Name = "tsm_Copy_PathToClipBoard";
            this.tsm_Copy_PathToClipBoard.Size = new System.Drawing.Size(209, 22);
            this.tsm_Copy_PathToClipBoard.Text = "パスをクリップボードにコピー(&P)";
            this.tsm_Copy_PathToClipBoard.Click += new System.EventHandler(this.tsm_Copy_PathToClipBoard_Click);

            //デスクトップにコピーを作成
            this.tsm_Copy_ItemToDesktop.Name = "tsm_Copy_ItemToDesktop";
            this.tsm_Copy_ItemToDesktop.Size = new System.Drawing.Size(209, 22);
            this.tsm_Copy_ItemToDesktop.Text = "デスクトップにコピーを作成(&C)";            
            this.tsm_Copy_ItemToDesktop.Click += new System.EventHandler(this.tsm_Copy_ItemToDesktop_Click);

            //表示メニュー
            this.tsm__Display.DropDownItems.AddRange(new ToolStripItem[] //DropDownItemの追加
            {
                tsm_Clear_Selection,                //一覧からクリア
                tsm_Clear_All,                      //一覧を全てクリア
                tsm_Clear_NotExists                 //存在しないファイルをクリア            
            });
            // This header is never disabled; its three clear commands are enabled one by one in
            // cms_Main_Opening.
            this.tsm__Display.Name = "tsm__Display";
            this.tsm__Display.Size = new System.Drawing.Size(121, 22);
            this.tsm__Display.Text = "表示(&V)";

            //一覧からクリア
            this.tsm_Clear_Selection.Name = "tsm_Clear_Selection";
            this.tsm_Clear_Selection.Size = new System.Drawing.Size(211, 22);
            this.tsm_Clear_Selection.Text = "一覧からクリア(&T)";
            this.tsm_Clear_Selection.Click += new System.EventHandler(this.tsm_Clear_Selection_Click);

            //一覧を全てクリア
            this.tsm_Clear_All.Name = "tsm_Clear_All";
            this.tsm_Clear_All.Size = new System.Drawing.Size(211, 22);
            this.tsm_Clear_All.Text = "一覧を全てクリア(&A)";
            this.tsm_Clear_All.Click += new System.EventHandler(this.tsm_Clear_All_Click);

            //存在しないファイルをクリア
            this.tsm_Clear_NotExists.Name = "tsm_Clear_NotExists";
            this.tsm_Clear_NotExists.Size = new System.Drawing.Size(211, 22);
            this.tsm_Clear_NotExists.Text = "存在しないファイルをクリア(&N)";
            this.tsm_Clear_NotExists.Click += new System.EventHandler(this.tsm_Clear_NotExists_Click);

            //プロパティ
            this.tsm_Property.Name = "tsm_Property";
            this.tsm_Property.Size = new System.Drawing.Size(209, 22);
            this.tsm_Property.Text = "プロパティ(&R)";
            this.tsm_Property.Click += new System.EventHandler(this.tsm_Property_Click);

            //StandardMenuStripの追加
            this.cms_Main.ResumeLayout(false);

            //リストボックスへの接続
            this.ContextMenuStrip = this.cms_Main;
        }

        //右クリック処理が開始される
        //無効にするアイテムの設定を行います
        private void cms_Main_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {

            //選択しているアイテムが存在するかどうかで
            //各メニューの有効/無効を判定します。
            var bol_Exists = p_bol_SelectionItemExists;
            
            // Runs just before the menu shows; each entry that acts on the selected path is
            // enabled only when that path exists, so a missing, red entry cannot be opened or
            // removed on its own here and leaves the list through tsm_Clear_NotExists instead.
            this.tsm_Open.Enabled = bol_Exists;
            this.tsm__file.Enabled = bol_Exists;
            this.tsm_Clear_Selection.Enabled = bol_Exists ;            
            this.tsm_Property.Enabled = bol_Exists;
            //リスト内にアイテムがあるかどうかで判定します
            this.tsm_Clear_All.Enabled = this.Items.Count != 0;            
            // Both list-wide clear commands only need at least one entry, whether or not anything
            // is selected.
            this.tsm_Clear_NotExists.Enabled = this.Items.Count != 0;
        }

        //開く
        private void tsm_Open_Click(object sender, System.EventArgs e)
        {

            //開く処理
            GalveVia.class_Standard_LorviDorFunction_Aggregate.int_ProcessStart(this.p_str_SelectionItemFullPath, null);
        }

        //メモ帳で開く
        private void tsm_OpenForNotepad_Click(object sender, System.EventArgs e)
        {
            //選択アイテムがファイルならばメモ帳で開く
            //選択アイテムがディレクトリならば警告する

            if (Directory.Exists(this.p_str_SelectionItemFullPath))
            {
                // Checked before File.Exists, so a folder path gets this warning and notepad is
                // never started for it.
                GalveVia.class_Standard_LorviDorFunction_Aggregate.MsgBox_W("フォルダはメモ帳で開けません。");
            }
            else if (File.Exists(this.p_str_SelectionItemFullPath))
            {
                // Starts notepad with the selected path as its argument.
                GalveVia.class_Standard_LorviDorFunction_Aggregate.int_ProcessStart("notepad", this.p_str_SelectionItemFullPath);
            }
            else
            {
                // Reached when the path is neither a folder nor a file, as when it was removed
                // after the menu opened.
                GalveVia.class_Standard_LorviDorFunction_Aggregate.MsgBox_E("選択しているアイテムは既に存在しません。");
            }

        }

        //ファイルを削除
        private void tsm_Delete_Click(object sender, System.EventArgs e)
        {
            //Nullならば
            // Checks the path, not the FileInfo, so that a selected folder can be deleted too.
            if (this.p_str_SelectionItemFullPath == null) return;

            //選択位置を保持
            int int_Index = this.SelectedIndex;

            //存在チェック
            if (GalveVia.class_Standard_LorviDorFunction_Aggregate.bol_File_And_Directory_Check(this.p_str_SelectionItemFullPath))
            {                
                // Yes deletes outright and No sends the item to the recycle bin, as the prompt
                // text says; Cancel matches neither case and nothing happens.
                switch (GalveVia.class_Standard_LorviDorFunction_Aggregate.dlr_MsgBox_YesNoCancel_Q(System.IO.Path.GetFileName(p_str_SelectionItemFullPath) + "を完全に削除しますか？" + "\r\n" + "[いいえ]を選択した場合はごみ箱に送ります。", null, MessageBoxIcon.Question))
                {
                    case DialogResult.Yes: //完全に削除する
                        // The two branches call the same helper and differ only in its third
                        // argument; the entry leaves the list only when the helper returns true.
                        if(GalveVia.class_Standard_LorviDorFunction_Aggregate.bol_File_And_Directory_Delete(p_str_SelectionItemFullPath, false, true, true))
                        {
                            GalveVia.class_Standard_LorviDorFunction_Aggregate.MsgBox_I("完全に削除しました。");
                            // Removes by the index saved before the prompt, keeping the list in
                            // step with the deleted item.
                            fn_RemoveAt(int_Index);
                        }
                        break;
                    
                    case DialogResult.No: //ゴミ箱に送る
                        if (GalveVia.class_Standard_LorviDorFunction_Aggregate.bol_File_And_Directory_Delete(this.p_str_SelectionItemFullPath, false, false,true))
                        {
                            GalveVia.class_Standard_LorviDorFunction_Aggregate.MsgBox_I("ごみ箱に送りました。");
                            fn_RemoveAt(int_Index);
                        }
                        break;
                }                
            }
            else
            {
                // An entry whose path no longer exists is left in the list here and stays shown in
                // red.
                GalveVia.class_Standard_LorviDorFunction_Aggregate.MsgBox_E("選択しているアイテムは既に存在しません。");
                return;
            }
        }

        //パスをクリップボードにコピー
        private void tsm_Copy_PathToClipBoard_Click(object sender, System.EventArgs e)
        {
            //クリップボードへの操作
            System.Windows.Forms.Clipboard.SetText(this.p_str_SelectionItemFullPath, System.Windows.Forms.TextDataFormat.Text);
            
            // The menu reaches this only with an existing selection, since tsm__file is disabled
            // otherwise, so the path passed to SetText is not null.
            GalveVia.class_Standard_LorviDorFunction_Aggregate.MsgBox_I("クリップボードにコピーしました。");
        }

        //デスクトップにコピーを作成
        private void tsm_Copy_ItemToDesktop_Click(object sender, System.EventArgs e)
        {
            //パスを取得
            string str_Target = p_str_SelectionItemFullPath;

            //対象ファイル/フォルダは存在しますか
            if (GalveVia.class_Standard_LorviDorFunction_Aggregate.bol_File_And_Directory_Check(str_Target))
            {
                //対象のサイズ
                long lng_Size = -1 ;
                
                // Stays false for a folder; it decides below which same-name check, move-aside and
                // copy routine are used.
                bool bol_IsFile = false;
                //フォルダの場合面倒だが計算してサイズを割り出しておく
                //ファイルの場合はサイズは取得するだけ
                if(System.IO.File.Exists(str_Target))
                {
                    // For a file the size is just its length in bytes.
                    lng_Size = new System.IO.FileInfo(str_Target).Length;
                    bol_IsFile = true;
                }

                //ディレクトリならば
                if (System.IO.Directory.Exists(str_Target))
                {                    
                    // A folder's size comes from lng_GetDirectorySize; the size is only used for
                    // the 100 MB prompt further down.
                    lng_Size = GalveVia.class_Standard_LorviDorFunction_Aggregate.lng_GetDirectorySize(str_Target);                    
                }
                
                //サイズ割り出しに失敗した場合は終了します。
                if (lng_Size == -1)
                {
                    // lng_Size stays -1 when neither File.Exists nor Directory.Exists holds any
                    // more, so nothing is copied.
                    GalveVia.class_Standard_LorviDorFunction_Aggregate.MsgBox_E("対象ファイルをターゲティングできませんでした。");
                    return;
                }

                //指定のパスはデスクトップのパスですか
                if (GalveVia.class_Standard_LorviDorFunction_Aggregate.str_EndBackSlash(System.IO.Path.GetDirectoryName(str_Target)) == GalveVia.class_Standard_LorviDorFunction_Aggregate.p_str_GetPath_DeskTop)
                {
                    // Compares the item's parent folder with the desktop path; an item whose
                    // parent is the desktop would be copied onto itself, so the command stops
                    // here.
                    GalveVia.class_Standard_LorviDorFunction_Aggregate.MsgBox_E("既にデスクトップに存在します。");
                    return;
                }

                //同名ファイルの削除処理
                // A same-name item is moved aside to str_Old, not deleted, and is deleted only after
                // the copy succeeds. A cancelled size prompt or a failed copy puts it back.
                string str_Old = null;
                // Full desktop path of the same-name item, used both by the move-aside below and
                // by act_Restore.
                string str_Same = GalveVia.class_Standard_LorviDorFunction_Aggregate.str_EndBackSlash(GalveVia.class_Standard_LorviDorFunction_Aggregate.p_str_GetPath_DeskTop) + System.IO.Path.GetFileName(str_Target);
                // act_Restore puts the moved-aside item back: it removes whatever now sits at
                // str_Same, then moves str_Old back to that name.
                Action act_Restore = () =>
                {
                    // Nothing was moved aside when no same-name item existed, so there is nothing
                    // to restore.
                    if (str_Old == null) return;
                    // File.Delete does not throw when the file is absent, so this works whether or
                    // not the copy got as far as creating the target.
                    if (bol_IsFile) { System.IO.File.Delete(str_Same); System.IO.File.Move(str_Old, str_Same); }
                    else { if (System.IO.Directory.Exists(str_Same)) System.IO.Directory.Delete(str_Same, true); System.IO.Directory.Move(str_Old, str_Same); }
                };
                // Files and folders take separate branches because they need File or Directory
                // calls and, for folders, one extra check.
                if (bol_IsFile)
                {
                    //ファイルならば
                    //同名ファイルはすでにデスクトップに存在しますか？
                    if (System.IO.File.Exists(GalveVia.class_Standard_LorviDorFunction_Aggregate.str_EndBackSlash(GalveVia.class_Standard_LorviDorFunction_Aggregate.p_str_GetPath_DeskTop) + System.IO.Path.GetFileName(str_Target)))
                    {
                        //上書きしますか？
                        if (!GalveVia.class_Standard_LorviDorFunction_Aggregate.bol_MsgBox_OKCancel_Q("コピー元と同じ名前のファイルが既にデスクトップに存在します。" + "\r\n" + "上書きしますか？", null, MessageBoxIcon.Question))
                            return;

                        //別タスクなどで上書きしようとしている可能性もあるため例外処理を行います。
                        try
                        {
                            // The existing desktop file is moved aside now, before the size prompt
                            // and the copy, and restored if either does not go through.
                            System.IO.File.Move(str_Same, str_Old = GalveVia.class_Standard_LorviDorFunction_Aggregate.str_Get_NotExistName_File(str_Same + ".old", "_", 9999));
                        }
                        catch(Exception ex)
                        {
                            // A failed move is logged and ends the command before any copy, with
                            // act_Restore not called.
                            GalveVia.class_Developer_LorviDor.Console_Write(ex, null);
                            GalveVia.class_Standard_LorviDorFunction_Aggregate.MsgBox_E("デスクトップの既存ファイルに排他が掛かっています。" + "\r\n" + "上書きできませんでした。");
                            return;                            
                        }                        
                    }
                }
                else
                {
                    //ディレクトリならば
                    //指定しているフォルダがデスクトップのパスならば終了します。
                    if(GalveVia.class_Standard_LorviDorFunction_Aggregate.str_EndBackSlash(str_Target) == GalveVia.class_Standard_LorviDorFunction_Aggregate.p_str_GetPath_DeskTop)
                    {
                        // A folder that is the desktop itself is refused, as copying it to the
                        // desktop would copy it into itself.
                        GalveVia.class_Standard_LorviDorFunction_Aggregate.MsgBox_E("元フォルダがデスクトップです。");
                        return;
                    }

                    //同名ディレクトリはすでにデスクトップに存在していますか？
                    else if (System.IO.Directory.Exists(GalveVia.class_Standard_LorviDorFunction_Aggregate.str_EndBackSlash(GalveVia.class_Standard_LorviDorFunction_Aggregate.p_str_GetPath_DeskTop) + System.IO.Path.GetFileName(str_Target)))
                    {
                        //上書きしますか？
                        if (!GalveVia.class_Standard_LorviDorFunction_Aggregate.bol_MsgBox_OKCancel_Q("コピー元と同じ名前のフォルダが既にデスクトップに存在します。" + "\r\n" + "上書きしますか？", null, MessageBoxIcon.Question))
                            return;

                        //退避しておく（コピーが済んでから削除）
                        try
                        {
                            // The existing desktop folder is moved aside as a whole. As with files,
                            // it comes back if the copy is later cancelled or fails.
                            System.IO.Directory.Move(str_Same, str_Old = GalveVia.class_Standard_LorviDorFunction_Aggregate.str_Get_NotExistName_File(str_Same + ".old", "_", 9999));
                        }
                        catch (Exception ex)
                        {
                            // As with files, a failed move is logged and ends the command before
                            // any copy.
                            GalveVia.class_Developer_LorviDor.Console_Write(ex, null);
                            GalveVia.class_Standard_LorviDorFunction_Aggregate.MsgBox_E("デスクトップの既存フォルダに排他が掛かっています。" + "\r\n" + "上書きできませんでした。");
                            return;
                        }                                               
                    }
                }

                
                //100mb = 1024*1024*100(100mb) 104,857,600bytes 

                //員数が100MBを超えていたら確認
                if ((lng_Size / (1024 * 1024)) > 100)
                {
                    //コピーするのに時間が結構かかるぞと確認する。
                    if (!GalveVia.class_Standard_LorviDorFunction_Aggregate.bol_MsgBox_OKCancel_Q("対象は100MBを超えているので" + "\r\n" + "時間がかかる可能性があります。" + "\r\n" + "\r\n" + "続行しますか？", null, MessageBoxIcon.Question))
                    {
                        // Reached when the size in whole MiB exceeds 100, using integer division:
                        // 104,857,600 bytes gives 100 and copies without asking, while 105,906,176
                        // bytes gives 101 and asks. Cancelling here puts the moved-aside same-name
                        // item back first.
                        act_Restore();
                        return;
                    }
                }

                // File.Copy below runs without overwrite and throws if the target still exists,
                // which is why a same-name file was moved aside first. The target name is read again
                // from the current selection.
                GalveVia.class_Developer_LorviDor.Console_Write("bol_IsFile : " + bol_IsFile.ToString(), (MethodBase)null);

                //コピーするよ
                try
                {
                    //デスクトップにファイル/フォルダをおきます。
                    if (bol_IsFile)
                        System.IO.File.Copy(str_Target, GalveVia.class_Standard_LorviDorFunction_Aggregate.p_str_GetPath_DeskTop + this.p_str_SelectionItemFileInfo.Name);
                    else
                    {
                        GalveVia.class_Developer_LorviDor.Console_Write(GalveVia.class_Standard_LorviDorFunction_Aggregate.p_str_GetPath_DeskTop + this.p_str_SelectionItemDirectoryInfo.Name, (MethodBase)null);
                        // CopyDirectory receives the source folder and the desktop path plus the
                        // folder's name; on failure, act_Restore clears whatever was left at that
                        // path before moving the old folder back.
                        GalveVia.class_Standard_LorviDorFunction_Aggregate.CopyDirectory(str_Target, GalveVia.class_Standard_LorviDorFunction_Aggregate.p_str_GetPath_DeskTop + this.p_str_SelectionItemDirectoryInfo.Name);
                    }                    

                    // Only now is the moved-aside item deleted.
                    if (str_Old != null) { if (bol_IsFile) System.IO.File.Delete(str_Old); else System.IO.Directory.Delete(str_Old, true); }

                    //成功したメッセージ
                    GalveVia.class_Standard_LorviDorFunction_Aggregate.MsgBox_I("コピーしました。");
                }
                catch (Exception ex)
                {
                    // Any exception from either copy ends up here. The success message shows only
                    // when the copy returns normally; otherwise the moved-aside item is put back.
                    GalveVia.class_Developer_LorviDor.Console_Write("tsm_Copy_ItemToDesktop_Click", ex, null);
                    // Runs before the error box, so the desktop again holds the original same-name
                    // item by the time the user reads the message.
                    act_Restore();
                    GalveVia.class_Standard_LorviDorFunction_Aggregate.MsgBox_E("コピーに失敗しました。");                    
                }

            }
        }

        //プロパティ
        private void tsm_Property_Click(object sender, System.EventArgs e)
        {
            // Passes the selected path to bol_FileFolder_PropertyOpen in class_Standard_Win32API;
            // the entry is disabled in cms_Main_Opening unless that path exists.
            GalveVia.class_Standard_Win32API.bol_FileFolder_PropertyOpen(this.p_str_SelectionItemFullPath);
        }

        //一覧からクリア
        private void tsm_Clear_Selection_Click(object sender, System.EventArgs e)
        {
            //選択位置を確認
            if (this.SelectedIndex == -1) return;

            //選択位置を削除
            fn_RemoveAt(this.SelectedIndex);

        }

        //全てクリア
        private void tsm_Clear_All_Click(object sender, System.EventArgs e)
        {
            // Same as fn_ItemsClear: all three stores are emptied together.
            fn_ItemsClear();
        }

        //存在しないファイルをクリア
        //存在しないファイルを一覧から削除します。
        private void tsm_Clear_NotExists_Click(object sender, System.EventArgs e)
        {
            
            // Walks from the last index down so that removing entry i never shifts an entry not
            // yet checked. Example with three entries where 0 and 1 are missing: i = 2 is kept,
            // then 1 and 0 are removed; a forward loop would remove 0, move entry 1 to index 0,
            // then check index 1 and skip it.
            for (int i = this.Items.Count - 1; i >= 0; i--)
            {
                //存在していないならば
                if (!GalveVia.class_Standard_LorviDorFunction_Aggregate.bol_File_And_Directory_Check(cls_strL_Items[i]))                
                    fn_RemoveAt(i);
            }
        }
        #endregion

        //ここから存在チェックタイマー
        //存在しないアイテムを判定して
        //アイテムの表示を強制更新する,を5秒おきに行います。 



        //ファイルが存在するか判定した値を保持します。
        //この値を用いて更新が必要か判断します。
        List<bool> bolL_KeepExists;

        //ファイルが存在するか確認するタイマーのセットアップ
        private void fn_timer_ExistsCheck_SetUp()
        {
            //存在判定リストを初期化
            bolL_KeepExists = new List<bool>();

            //インターバル
            timer_ExistsCheck.Interval = 5000;  //5sec = 5000

            //---------イベントハンドラの取り付け--------------------
            //タイマーイベント
            timer_ExistsCheck.Tick += new EventHandler(this.timer_ExistsCheck_Tick);

            // Started here, during construction, so ticks run even before anything is dropped; a
            // tick with no entries does nothing.
            timer_ExistsCheck.Start();
        }

        //破棄するときはタイマーも止めて破棄します。
        protected override void Dispose(bool disposing)
        {
            // Disposing the timer stops its ticks, so it no longer calls into a disposed list box.
            if (disposing) timer_ExistsCheck.Dispose();
            base.Dispose(disposing);
        }

        //5秒ごとに存在チェックを行い、変化があれば再描画します。
        private void timer_ExistsCheck_Tick(object sender, System.EventArgs e)
        {

            // With no entries nothing is checked, and bolL_KeepExists keeps whatever it last held.
            if (cls_fiL_Items.Count > 0)
            {
                //FileInfoの存在判定リスト
                List<bool> bolL = new List<bool>();

                // One result per stored FileInfo, in list order, so position i lines up with entry
                // i.
                foreach (FileInfo file in cls_fiL_Items)
                    bolL.Add(GalveVia.class_Standard_LorviDorFunction_Aggregate.bol_File_And_Directory_Check(file.FullName));

                //判定記録リストと比較して違いがあったら
                if (!bolL_KeepExists.SequenceEqual(bolL))
                {
                    // SequenceEqual also sees a change in length, so an added or removed entry
                    // repaints too; the first tick with entries always differs from the initial
                    // empty list and repaints once.
                    bolL_KeepExists = bolL;
                    // Refresh repaints every row at once, and lstb_DrawItem then recolours each
                    // entry from a fresh existence check.
                    this.Refresh();
                }
            }
        }


        //アイテムのカスタマイズ処理
        //このイベントをDrawModeがOwnerDrawFixedの時のみ処理する
        private void lstb_DrawItem(object sender, DrawItemEventArgs e)
        {

            //要素に色が付くなどのグラフィックを描画。
            e.DrawBackground();

            //アイテムが存在するならば
            if (this.cls_fiL_Items.Count > 0)
            {
                //アイテムインデックスが-1で無いならば
                if (e.Index > -1)
                {
                    //描画対象のファイル情報
                    var fileInfo = cls_fiL_Items[e.Index];

                    //存在状態に応じて色付けするブラシ
                    System.Drawing.Brush brash = null;

                    //選択されているならば
                    if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                    {
                        // A selected row uses the state's foreground colour so its text stays
                        // readable on the highlight drawn by DrawBackground.
                        brash = new SolidBrush(e.ForeColor);
                    }
                    else
                    {

                        //ファイルパスで存在チェック
                        if (GalveVia.class_Standard_LorviDorFunction_Aggregate.bol_File_And_Directory_Check(fileInfo.FullName))
                            brash = new SolidBrush(Color.Black);
                        else
                            brash = new SolidBrush(Color.Red);                        
                    }

                    //とにかく名前を表示させる
                    e.Graphics.DrawString(fileInfo.Name,
                                          e.Font,            //フォント特になし
                                          brash,   //色付けは事前調査
                                          e.Bounds);            //アイテムの領域を基準にする

                    //作ったブラシを捨てます。
                    brash.Dispose();
                }
            }

            // Runs on every call, including those with e.Index -1 that draw no text.
            e.DrawFocusRectangle();
        }


        private void lstb_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control)
            {
                //Ctrlキーが押されていた時の処理
                switch (e.KeyCode)
                {
                    case Keys.C:
                        break;
                    default:
                        break;
                }

            }
            else
            {
                //Ctrlキーが押されず、普通にキーが押された時
                switch (e.KeyCode)
                {
                    case Keys.PageUp:
                        break;
                    case Keys.PageDown:
                        break;
                }
            }
        }

        /// <summary>
        /// A left single click starts a drag of the entry's full path and a left double click opens
        /// it; right and middle clicks select the entry under the cursor so the context menu acts
        /// on it.
        /// </summary>
        private void lstb_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            //クリックしている位置 インデックス
            int index = this.IndexFromPoint(e.X, e.Y);

            //領域外だったら選択インデックスを消す
            if (index < 0)
            {
                // IndexFromPoint returns -1 below the last entry or on an empty list; clearing the
                // selection makes the context menu open with its item commands disabled.
                this.SelectedIndex = -1;
                return;
            }

            switch (e.Button)
            {
                case System.Windows.Forms.MouseButtons.Left: //左クリック
                                                             //ドラック＆ドロップでエクスプローラーにファイルを取り出すとき
                                                             //or
                                                             //左ダブルクリックで開く
                    if (e.Clicks == 1) //左シングルクリック
                    {
                        //ドラッグ＆ドロップの動作
                        string[] dragStrArray = new string[] { this.cls_strL_Items[index] };
                        // The path goes out in FileDrop format, the format lstb_DragEnter accepts,
                        // so the entry can be dropped into Explorer or another such list; dropped
                        // back onto this list it is skipped as a path already stored.
                        DataObject dragObj = new DataObject(DataFormats.FileDrop, dragStrArray);
                        // DoDragDrop returns only when the drag operation ends; only the Copy
                        // effect is offered.
                        this.DoDragDrop(dragObj, DragDropEffects.Copy);
                    }

                    // The second click of a double click comes with Clicks 2; the first click of
                    // that pair has already arrived with Clicks 1 and gone through the drag
                    // branch.
                    if (e.Clicks == 2) //左ダブルクリック
                    {
                        //開く処理
                        GalveVia.class_Standard_LorviDorFunction_Aggregate.int_ProcessStart(this.cls_strL_Items[index], null);
                    }
                    break;
                // The selection is set on mouse down, before the strip opens, so cms_Main_Opening
                // sees the clicked entry.
                case System.Windows.Forms.MouseButtons.Right: //右クリック
                                                              //クリック位置のアイテムを選択                                                                          
                    this.SelectedIndex = index;
                    break;
                case System.Windows.Forms.MouseButtons.Middle: //ホイールクリック
                    // A middle click only selects; it starts no other action.
                    this.SelectedIndex = index;
                    break;
            }
        }


        //他のウィンドウからドラッグされたとき
        private void lstb_DragEnter(object sender, DragEventArgs e)
        {
            // Only file-drop data shows the copy cursor; anything else is refused and never
            // reaches lstb_DragDrop.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
                e.Effect = DragDropEffects.Copy;
            else
                e.Effect = DragDropEffects.None;
        }

        //ドロップされたとき
        private void lstb_DragDrop(object sender, DragEventArgs e)
        {
            //ドロップされたデータを配列で取得し、表示
            foreach (string s in (string[])e.Data.GetData(DataFormats.FileDrop, false))
            {

                //ファイル情報の格納
                var dropFile = new FileInfo(s);

                //ファイルパスが既存パスリスト cls_strL_Items に存在していない場合に追加

                //追加していないならば
                if (!this.cls_strL_Items.Contains(s))
                {

                    //それぞれ格納
                    cls_strL_Items.Add(s);
                    // A path already in cls_strL_Items is skipped, comparing whole strings, so
                    // dropping the same item twice keeps one entry. Folders are stored as FileInfo
                    // too, and its FullName and Name still serve the existence check and the
                    // display.
                    cls_fiL_Items.Add(dropFile);
                    // Items gets only the name, so two different paths with the same name show
                    // identical rows.
                    this.Items.Add(dropFile.Name);
                }


            }
        }

    }
}

/*
 * Text box with no logic of its own; its constructor passes itself to the shared
 * TextBox_AddEvent_FileDrop helper for drop handling.
 */
using System.Windows.Forms;

namespace GalveVia_Controls
{   
    /// <summary>
    /// ファイル/フォルダのドロップでパスを取得する機能の備わったテキストボックスです。
    /// </summary>
    public class TextBox_GalbeFen : TextBox
    {        
        public TextBox_GalbeFen() : base()
        {
            //テキストボックスをFileFolderDrop対応
            GalveVia.class_From_Control_DefaultSettings.TextBox_AddEvent_FileDrop(this);
        }      
    }
}

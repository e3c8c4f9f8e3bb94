/*
 * Base form for the other forms: runs the designer layout, then sets the shared window icon.
 */
using System.Drawing;
using System.Windows.Forms;

namespace GalveVia.forms
{
    public partial class frm_BASE : Form
    {
        public frm_BASE()
        {
            InitializeComponent();
            this.Icon = Properties.Resources.Dapino_Flowered_Folder_Folder_flower_black;

        }
    }
}

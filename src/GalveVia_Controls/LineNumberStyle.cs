/*
 * Declares three line-number drawing choices; None, being first, is the enum's default.
 */
using System.Windows.Forms;

namespace GalveVia_Controls
{
    public enum LineNumberStyle
    {
        None,
        OffsetColors,
        Boxed
    }
}

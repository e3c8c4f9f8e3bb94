/*
 * Declares sixteen border drawing choices with implicit values zero through fifteen; None comes
 * first, so it is the default value.
 */
using System.Windows.Forms;
using Microsoft.Win32;

namespace GalveVia_Controls
{
    public enum OBMELIOBorderStyle
    {
        None,
        Dashed,
        Dotted,
        Inset,
        Outset,
        Solid,
        Adjust,
        Bump,
        Etched,
        Flat,
        Raised,
        RaisedInner,
        RaisedOuter,
        Sunken,
        SunkenInner,
        SunkenOuter
    }
}

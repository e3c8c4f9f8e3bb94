using System.Windows.Forms;

namespace GalveVia_Controls
{
    /// <summary>
    /// Defines the orientation of a ScrollBar. Valid values are Horizontal and Vertical
    /// </summary>
    public enum ScrollBarOrientation : int
    {
        Horizontal = 0,
        Vertical = 1
    }
    /// <summary>
    /// Up states take values 0 to 4 and Down states 5 to 9, in the same order as ScrollBarState.
    /// </summary>
    enum ScrollBarArrowButtonState : int
    {
        UpNormal = 0,
        UpHot,
        UpActive,
        UpPressed,
        UpDisabled,
        DownNormal,
        DownHot,
        DownActive,
        DownPressed,
        DownDisabled
    }
    enum ScrollBarState : int
    {
        Normal = 0,
        Hot,
        Active,
        Pressed,
        Disabled
    }
}

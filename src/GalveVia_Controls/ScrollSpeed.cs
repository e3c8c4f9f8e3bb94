namespace GalveVia_Controls
{
    /// <summary>
    /// Determines rate of vertical or horizontal scroll tick movement.
    /// </summary>
    public enum ScrollSpeed
    {
        /// <summary>
        /// Explicit values 0 to 2 keep the order fixed when cast.
        /// </summary>
        Slow = 0,
        Medium = 1,
        Fast = 2
    }
}

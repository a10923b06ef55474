namespace Lantedor.Mobile.Interfaces.Data
{
    /// <summary>
    /// Drawer display state
    /// </summary>
    public enum DrawerState
    {
        /// <summary>
        /// Hidden
        /// </summary>
        Hidden,

        /// <summary>
        /// Compact
        /// </summary>
        Compact,

        /// <summary>
        /// Slided up
        /// </summary>
        SlidedUp,

        /// <summary>
        /// Full screen
        /// </summary>
        FullScreen
    }
}

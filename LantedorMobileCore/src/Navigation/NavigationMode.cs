namespace Lantedor.Mobile.Core.Navigation
{
    /// <summary>
    /// Describes the navigation mode.
    /// </summary>
    public enum NavigationMode
    {
        /// <summary>
        /// Indicates that the user is leaving a view.
        /// </summary>
        Back,
        /// <summary>
        /// Indicates that a view is new to the user.
        /// </summary>
        New,
        /// <summary>
        /// There's no indication about the direction of the transition.
        /// </summary>
        Unknown,
    }
}

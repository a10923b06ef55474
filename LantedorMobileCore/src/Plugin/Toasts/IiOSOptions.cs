namespace Plugin.Toasts
{
    /// <summary>
    /// BadgeCount is applied only when SetBadgeCount is true.
    /// </summary>
    public interface IiOSOptions
    {
        /// <summary>
        /// Set the AppIcons.BadgeNumber number with the <see cref="IiOSOptions.BadgeCount"/>
        /// </summary>
        bool SetBadgeCount { get; }

        /// <summary>
        /// The number to set for application badge
        /// </summary>
        int BadgeCount { get; }
    }
}

namespace Plugin.Toasts.Interfaces
{
    /// <summary>
    /// Name and Description are shown to the user.
    /// </summary>
    public interface IAndroidChannelOptions
    {
        /// <summary>
        /// Gets or sets the channel name. Channel names are user-visible
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets the channel description (user-visible)
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether turn on vibration for the channel
        /// </summary>
        bool EnableVibration { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to show badges
        /// </summary>
        bool ShowBadge { get; set; }
    }
}

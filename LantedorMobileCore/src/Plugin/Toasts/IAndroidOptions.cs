using Plugin.Toasts.Interfaces;
using Plugin.Toasts.Options;

namespace Plugin.Toasts
{
    /// <summary>
    /// Android settings; ChannelOptions is needed on API 26 and above.
    /// </summary>
    public interface IAndroidOptions
    {
        /// <summary>
        /// The small icon to show in the status bar, on the notification banner and in the notification center
        /// </summary>
        int? SmallDrawableIcon { get; set; }

        /// <summary>
        /// Gets or sets the text to display on the toast button
        /// </summary>
        string ViewText { get; set; }

        /// <summary>
        /// Gets or sets the text to display on the dismiss button
        /// By default there is no dismiss button
        /// </summary>
        string DismissText { get; set; }

        /// <summary>
        /// Set the hex color to style banner title and description
        /// </summary>
        string HexColor { get; set; }

        // Gets or sets if the app is opened when the notification is tapped
        bool ForceOpenAppOnNotificationTap { get; set; }

        /// <summary>
        /// Android Notification Channel Options
        /// Not used Below API 26
        /// Required for API 26 and Above
        /// </summary>
        AndroidChannelOptions ChannelOptions { get; set; }
    }
}

using System.Collections.Generic;

namespace Plugin.Toasts
{
    public interface INotificationOptions
    {
        /// <summary>
        /// The toast title
        /// </summary>
        string Title { get; }

        /// <summary>
        /// The toast description
        /// </summary>
        string Description { get; }

        /// <summary>
        /// If the toast is clickable
        /// </summary>
        bool IsClickable { get; }

        /// <summary>
        /// Clear the notification from OS history
        /// </summary>
        bool ClearFromHistory { get; }

        /// <summary>
        /// Actions to register on button press / tap
        /// On Android, these are buttons
        /// On Windows / iOS, there will be 2 clickable actions
        /// </summary>
        IDictionary<string, string> ClickActions { get; }

        /// <summary>
        /// Platform-specific options; each platform reads only its own.
        /// </summary>
        IWindowsOptions WindowsOptions { get; }

        IAndroidOptions AndroidOptions { get; }

        IiOSOptions iOSOptions { get; }

        /// <summary>
        /// Gets if notification clicks should be passed to the OS
        /// By default this is true on Android and iOS.  On Windows, this is always true.
        /// Some apps, like messenger and other will this to false and handle it on our own
        /// </summary>
        bool AllowTapInNotificationCenter { get; }
    }
}

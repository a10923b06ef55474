using System;

namespace Lantedor.Mobile.Core.Notifications
{
    /// <summary>
    /// Same bit values as Plugin.Toasts.NotificationAction, so values can be mapped one to one.
    /// </summary>
    [Flags]
    public enum NotificationAction
    {
        /// <summary>
        /// The service timed out, no result was received from the OS
        /// </summary>
        Timeout = 1 << 0,

        /// <summary>
        /// The user clicked the notification.
        /// </summary>
        Clicked = 1 << 1,

        /// <summary>
        /// The user canceled the notification.
        /// </summary>
        Dismissed = 1 << 2,

        /// <summary>
        /// The application hid the notification (Android only)
        /// </summary>
        ApplicationHidden = 1 << 3,

        /// <summary>
        /// The notification failed on display
        /// </summary>
        Failed = 1 << 4,

        /// <summary>
        /// Not applicable in this context
        /// </summary>
        NotApplicable = 1 << 5
    }

    internal static class NotificationActionExtension
    {
        internal static NotificationAction ToInternal(this Plugin.Toasts.NotificationAction action)
        {
            // Both enums hold the same flags.
            return (NotificationAction)action;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Plugin.Toasts
{
    /// <summary>
    /// Flag values, so results can be combined with bitwise OR.
    /// </summary>
    [Flags]
    public enum NotificationAction
    {
        /// <summary>
        /// The service timed out, did not recieved a result from the OS
        /// </summary>
        Timeout = 1 << 0,

        /// <summary>
        /// The user chose to be notified about the notification and therefor clicked the notification.
        /// </summary>
        Clicked = 1 << 1,

        /// <summary>
        /// The user canceled the notification.
        /// </summary>
        Dismissed = 1 << 2,

        /// <summary>
        /// The application hide the notification (Android only)
        /// </summary>
        ApplicationHidden = 1 << 3,

        /// <summary>
        /// The notification failed on display
        /// </summary>
        Failed = 1 << 4,

        /// <summary>
        /// Not applicable in this context - reserved / future use
        /// </summary>
        NotApplicable = 1 << 5
    }

    /// <summary>
    /// Shows local notifications, either as a Task or through a callback.
    /// </summary>
    public interface IToastNotificator
    {
        /// <summary>
        /// Notify the user about something
        /// </summary>
        /// <param name="options"></param>
        /// <returns></returns>
        Task<INotificationResult> Notify(INotificationOptions options);

        /// <summary>
        /// Notify the user about something
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="options"></param>
        void Notify(Action<INotificationResult> callback, INotificationOptions options);

        /// <summary>
        /// Get all delivered notifications (Android only)
        /// </summary>
        /// <returns></returns>
        Task<IList<INotification>> GetDeliveredNotifications();

        /// <summary>
        /// Cancel all delivered notifcation
        /// </summary>
        void CancelAllDelivered();

        /// <summary>
        /// Used on iOS to allow dismissing and other events
        /// </summary>
        /// <param name="args"></param>
        void SystemEvent(object args);
    }
}

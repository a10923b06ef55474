using System;

namespace Plugin.Toasts
{
    /// <summary>
    /// A notification that has already been delivered, as GetDeliveredNotifications returns it.
    /// </summary>
    public interface INotification
    {
        /// <summary>
        /// Unique notification identifier
        /// </summary>
        string Id { get; set; }

        /// <summary>
        /// Gets the title of the notification
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Gets the description of the notification
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Gets the time the notification was presented
        /// </summary>
        DateTime Delivered { get; }
    }
}

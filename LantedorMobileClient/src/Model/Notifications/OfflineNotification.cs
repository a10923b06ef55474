using System;

namespace Lantedor.Mobile.Client.Model.Notifications
{
    /// <summary>
    /// A notification that reaches the device as a push message while the app is not connected.
    /// </summary>
    public class OfflineNotification
    {
        public Guid UniqueId { get; set; }

        public string Title { get; set; }

        public string Message { get; set; }

        /// <summary>
        /// The directory that sent it; empty when not given.
        /// </summary>
        public Guid DirectoryId { get; set; }

        /// <summary>
        /// Number of unread notifications of the user.
        /// </summary>
        public int BadgeCount { get; set; }
    }
}

using System;

namespace Lantedor.Mobile.Client.Model.Notifications
{
    /// <summary>
    /// A change of state of one inbox entry, sent to the server.
    /// </summary>
    public class NotificationUpdate
    {
        public Guid UniqueId { get; set; }

        public bool IsRead { get; set; }
    }
}

using System;
using System.Collections.Generic;

namespace Lantedor.Mobile.Interface.ServicePlugins
{
    /// <summary>
    /// Notification send to a user/device
    /// </summary>
    public class Notification : INotification
    {
        /// <summary>
        /// List of users or devices to send this notification
        /// </summary>
        public List<Guid> Destinations { get; private set; } = new List<Guid>();

        /// <summary>
        /// Version of the notification.
        /// </summary>
        public Version Version { get; set; }

        /// <summary>
        /// Message of the notification.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Title of the notification.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Timestamp of the notification
        /// </summary>
        public DateTime Timestamp { get; set; }

        /// <summary>
        /// Source entity of this notification
        /// </summary>
        public HashSet<Guid> SourceEntities { get; private set; } = new HashSet<Guid>();

        /// <summary>
        /// Custom Notification payload type, see CustomNotificationTypes for a list of known supported payload.
        /// Plugins can create new payload.
        /// </summary>
        public Guid PayloadType { get; set; }

        /// <summary>
        /// Representation of the custom payload of this notification (e.g : json serialization of a C# object).
        /// Payload is nullified when not delivered to user due to user permissions.
        /// </summary>
        public String Payload { get; set; }
    }
}

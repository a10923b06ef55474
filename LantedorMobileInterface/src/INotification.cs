using System;
using System.Collections.Generic;

namespace Lantedor.Mobile.Interface
{
    /// <summary>
    /// Read-only view of a notification. Payload can be null for recipients who lack permission, so
    /// consumers must handle null even when PayloadType is set.
    /// </summary>
    public interface INotification
    {
        /// <summary>
        /// List of users or devices to send this notification
        /// </summary>
        List<Guid> Destinations { get; }

        /// <summary>
        /// Version of the notification.
        /// </summary>
        Version Version { get; }

        /// <summary>
        /// Message of the notification.
        /// </summary>
        string Message { get; }

        /// <summary>
        /// Title of the notification.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Timestamp of the notification
        /// </summary>
        DateTime Timestamp { get; }

        /// <summary>
        /// Source entity of this notification
        /// </summary>
        HashSet<Guid> SourceEntities { get; }

        /// <summary>
        /// Custom Notification payload type, see CustomNotificationTypes for a list of known supported payload.
        /// Plugins can create new payload.
        /// </summary>
        Guid PayloadType { get;}

        /// <summary>
        /// Representation of the custom payload of this notification (e.g : json serialization of a C# object).
        /// Payload is nullified when not delivered to user due to user permissions.
        /// </summary>
        string Payload { get; }
    }
}

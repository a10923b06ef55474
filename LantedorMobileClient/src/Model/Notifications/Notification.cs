using System;

namespace Lantedor.Mobile.Client.Model.Notifications
{
    /// <summary>
    /// A notification the server sends to the device over the event stream; its payload is an
    /// action or an event, named by PayloadType.
    /// </summary>
    public class Notification
    {
        public Guid UniqueId { get; set; }

        public Guid SourceEntity { get; set; }

        /// <summary>
        /// True when the notification is kept in the user's inbox.
        /// </summary>
        public bool IsInMailbox { get; set; }

        public string PayloadType { get; set; }

        /// <summary>
        /// The action or event, as JSON text.
        /// </summary>
        public string Payload { get; set; }
    }
}

using System;

namespace Lantedor.Mobile.Interfaces.Data
{
    /// <summary>
    /// Abstract representation of an alert
    /// </summary>
    public interface IAlert
    {
        /// <summary>
        /// Alert id
        /// </summary>
        long Id { get; }

        /// <summary>
        /// Information used by Mobile to access Map and tell it where to position the alert and what to present to the user.
        /// </summary>
        GeoCoordinate Location { get; }

        /// <summary>
        /// The alert priority.
        /// </summary>
        int Priority { get; }

        /// <summary>
        /// The original source role id
        /// </summary>
        Guid SourceRole { get; }

        /// <summary>
        /// Time when the alert got activated.
        /// </summary>
        DateTime Timestamp { get; }
    }
}

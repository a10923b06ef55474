using System;
using System.Collections.Generic;
using Lantedor.Mobile.Interfaces.Data;

namespace Lantedor.Mobile.Interfaces.Services
{
    /// <summary>
    /// Holds the alerts shown in the app and reports changes to them through events.
    /// </summary>
    public interface IAlertService
    {
        /// <summary>
        /// List of currently-displayed alerts
        /// </summary>
        IEnumerable<IAlert> Alerts { get; }

        /// <summary>
        /// Indicates that all alerts were cleared.
        /// </summary>
        event EventHandler Cleared;

        /// <summary>
        /// Indicates that the alert list was loaded with all persisted alerts.
        /// </summary>
        event EventHandler Loaded;

        /// <summary>
        /// Indicates that an alert has been received.
        /// </summary>
        event EventHandler<AlertsEventArgs> Received;

        /// <summary>
        /// Indicates that an alert has been removed.
        /// </summary>
        event EventHandler<AlertsEventArgs> Removed;
    }
}

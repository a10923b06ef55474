using System;
using Lantedor.Mobile.MissionControl.Models;

namespace Lantedor.Mobile.MissionControl.Services
{
    /// <summary>
    /// We focus on events we can subscribe to.
    ///     - event received.
    /// </summary>
    public interface IIncidentEventsReceiver
    {
        /// <summary>
        /// Raised for each incoming incident event; the handler gets the event as its argument.
        /// </summary>
        event EventHandler<IncidentEvent> IncidentEventReceived;
    }
}

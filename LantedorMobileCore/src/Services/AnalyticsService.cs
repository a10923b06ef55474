using System.Collections.Generic;
using Microsoft.AppCenter.Analytics;

namespace Lantedor.Mobile.Core.Services
{
    /// <summary>
    /// AnalyticsService implements the IAnalyticsService for the AppCenter.
    /// </summary>
    class AnalyticsService : IAnalyticsService
    {
        /// <summary>
        /// Reports custom usage and metric events.
        /// </summary>
        /// <param name="title">The name of the event to track.</param>
        /// <param name="properties">Custom event properties with names and values to search for.</param>
        public void TrackEvent(string title, IDictionary<string, string> properties)
        {
            // A null properties dictionary is passed to App Center unchanged.
            Analytics.TrackEvent(title, properties);
        }
    }
}

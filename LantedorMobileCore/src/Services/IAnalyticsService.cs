/*
 * Records a named event with string key/value properties.
 */
using System.Collections.Generic;

namespace Lantedor.Mobile.Core.Services
{
    public interface IAnalyticsService
    {
        void TrackEvent(string title, IDictionary<string, string> properties);
    }
}

using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// Represent a timzone event
    /// </summary>
    public interface ITimezoneEvent : IRoutableEvent
    {
        /// <summary>
        /// Routable event that also carries the time zone id of its source.
        /// </summary>
        string SourceTimeZoneId { get; set; }
    }
}

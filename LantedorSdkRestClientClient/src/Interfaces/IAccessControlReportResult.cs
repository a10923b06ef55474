using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// IAccessControlReportResult
    /// </summary>
    public interface IAccessControlReportResult : IReportResult
    {
        /// <summary>
        /// Gets the events.
        /// </summary>
        List<IAccessControlEvent> Events
        {
            // Get-only; the result owns the list and callers only read it or modify it in place.
            get;
        }
    }
}

/*
 * Interface for fetching an incident's events in one of two ways: filtered by event type, or one
 * page at a time by offset and limit.
 */
using Lantedor.Mobile.MissionControl.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Lantedor.Mobile.MissionControl.Services.Api
{
    /// <summary>
    /// Handle acquisition of incident's events.
    /// </summary>
    public interface IIncidentEventsService
    {
        /// <summary>
        /// Filters by event type and takes no offset or limit.
        /// </summary>
        Task<IEnumerable<IncidentEvent>> GetEvents(Guid incidentId, IncidentEventType type);

        /// <summary>
        /// Paged variant: the returned flag tells the caller whether more events remain past this
        /// page, so it knows whether to ask for the next offset.
        /// </summary>
        Task<(bool hasMoreEvents, IList<IncidentEvent> events)> GetEvents(Guid incidentId
            , int offset, int limit);
    }
}

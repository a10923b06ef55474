using Lantedor.Mobile.MissionControl.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Lantedor.Mobile.MissionControl.Models.Commands;

namespace Lantedor.Mobile.MissionControl.Services.Api
{
    /// <summary>
    /// Disposable incident client. The paging call passes the count already loaded as the offset,
    /// so with 20 loaded and 20 requested the next page starts after the twentieth incident. The
    /// flag in the returned tuple says whether more remain, and silent is passed straight to the
    /// implementation.
    /// </summary>
    public interface IMCIncidentApiService : IDisposable
    {
        /// <summary>
        /// The method will go get the incidents returning a value indicating if more can be retrived and the 
        /// incidents retrieved.
        /// </summary>
        /// <param name="states">A list of states uids used to filter incidents.</param>
        /// <param name="incidentsToDownloade">Number of incidents to download.</param>
        /// <param name="currentIncidentCount">Current count of incidents so far.</param>
        /// <returns>A boolean value indicating if we have more incidents to download and a list of incidents retrieved.</returns>
        Task<(bool, IList<Incident>)> GetIncidents(IList<Guid> states, int incidentsToDownloade, int currentIncidentCount = 0, bool silent = false);

        /// <summary>
        /// Get a specific incident from the server.
        /// </summary>
        /// <param name="id">Guid identifying the incident.</param>
        /// <returns>Full informations of the incident.</returns>
        Task<Incident> GetIncident(Guid id);

        /// <summary>
        /// Apply a command on an incident and send it to the server.
        /// </summary>
        /// <param name="command">Command to be applied on incident.</param>
        /// <returns>Incident modified (or not).</returns>
        Task<Incident> SendIncidentCommand(SpecificIncidentCommand command);

        /// <summary>
        /// Sends a general command and returns the incident as the server reports it afterwards.
        /// </summary>
        Task<Incident> SendCommand(IMCCommandBase command);
    }
}

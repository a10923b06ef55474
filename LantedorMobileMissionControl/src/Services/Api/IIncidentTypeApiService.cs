/*
 * Interface for asynchronously fetching the list of incident types as IncidentType models.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Lantedor.Mobile.MissionControl.Models;

namespace Lantedor.Mobile.MissionControl.Services.Api
{
    public interface IIncidentTypeApiService
    {
        Task<IList<IncidentType>> GetIncidentTypes();
    }
}

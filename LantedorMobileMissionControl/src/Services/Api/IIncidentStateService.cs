/*
 * Interface for asynchronously fetching the list of incident states as State models.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Lantedor.Mobile.MissionControl.Models;

namespace Lantedor.Mobile.MissionControl.Services.Api
{
    public interface IIncidentStateService
    {
        Task<IList<State>> GetStates();
    }
}

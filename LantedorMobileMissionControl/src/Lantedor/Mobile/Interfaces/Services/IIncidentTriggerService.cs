/*
 * Contract for starting incident creation. CanTriggerIncident reports whether it is possible, and
 * the overloads navigate with no location, a location, or a location plus bounds or an entity
 * name.
 */
using System.Threading.Tasks;
using Lantedor.Mobile.Interfaces.Data;

namespace Lantedor.Mobile.Interfaces.Services
{
    public interface IIncidentTriggerService
    {
        bool CanTriggerIncident { get; }

        Task NavigateToTriggerIncident(IncidentLocation incidentLocation);
        Task NavigateToTriggerIncident(IncidentLocation incidentLocation, GeoBoundsSize geoBoundsSize);
        Task NavigateToTriggerIncident(IncidentLocation incidentLocation, string entityName);
        Task NavigateToTriggerIncident();
    }
}

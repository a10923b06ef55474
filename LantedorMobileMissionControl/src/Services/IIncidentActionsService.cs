/*
 * Interface for building the list of ExtendedCommand actions that can be offered for a given
 * incident item.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Lantedor.Mobile.MissionControl.Pages.ViewModels;
using Lantedor.Mobile.Core.Commands;

namespace Lantedor.Mobile.MissionControl.Services
{
    public interface IIncidentActionsService
    {
        Task<IList<ExtendedCommand>> GetActions(IncidentItem incident);
    }
}

/*
 * Builds activity items from incident events asynchronously; isSingleItem is optional and defaults
 * to false.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Lantedor.Mobile.MissionControl.Models;
using Lantedor.Mobile.MissionControl.Pages.ViewModels;

namespace Lantedor.Mobile.MissionControl.Services
{
    public interface IActivitiesBuilderService
    {
        Task<IEnumerable<ActivityItem>> Build(IEnumerable<IncidentEvent> incidentEvents, bool isSingleItem = false);
    }
}

/*
 * Loads every incident priority from v2/Priorities through FetchAll, Limit items per request (99
 * by default), stopping at the server's reported total.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.MissionControl.Models;

namespace Lantedor.Mobile.MissionControl.Services.Api
{
    internal class IncidentPriorityService : ApiServiceBase, IIncidentPriorityService
    {
        protected override string Endpoint => "v2/Priorities";

        public IncidentPriorityService(IWorkspaceSecurityCenterClient scClient, IToastMessageService toastMessageService) : base(scClient, toastMessageService)
        {
        }

        public Task<IList<Priority>> GetPriorities() => FetchAll<Priority>($"{Endpoint}?limit={Limit}");
    }
}

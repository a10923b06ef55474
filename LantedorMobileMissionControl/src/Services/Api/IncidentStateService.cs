/*
 * Loads all incident states from v2/States via FetchAll, requesting Limit items (99 by default)
 * per page until the server's total is reached.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.MissionControl.Models;

namespace Lantedor.Mobile.MissionControl.Services.Api
{
    internal class IncidentStateService : ApiServiceBase, IIncidentStateService
    {
        protected override string Endpoint => "v2/States";

        public IncidentStateService(IWorkspaceSecurityCenterClient scClient, IToastMessageService toastMessageService) : base(scClient, toastMessageService)
        {
        }

        public Task<IList<State>> GetStates() => FetchAll<State>($"{Endpoint}?limit={Limit}");
    }
}

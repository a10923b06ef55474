/*
 * Fetches incident types from the v2/IncidentTypes endpoint through the shared API base and
 * returns only those that can be triggered manually.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.MissionControl.Models;
using static Lantedor.Sdk.Rest.Client.Client.SecurityCenterClient;

namespace Lantedor.Mobile.MissionControl.Services.Api
{
    class IncidentTypeApiService : ApiServiceBase, IIncidentTypeApiService
    {
        protected override string Endpoint => "v2/IncidentTypes";

        public IncidentTypeApiService(IWorkspaceSecurityCenterClient scClient, IToastMessageService toastMessageService) : base(scClient,
            toastMessageService)
        {
        }

        public async Task<IList<IncidentType>> GetIncidentTypes()
        {
            // Endpoint and Limit are combined into the request URL, and both FetchAll and Limit
            // come from the base class.
            var allIncidentTypes = await FetchAll<IncidentType>($"{Endpoint}?limit={Limit}");

            // The filter runs client-side after the fetch, and an empty result gives an empty
            // list.
            return allIncidentTypes.Where(x => x.IsManuallyTriggerable).ToList();
        }
    }
}

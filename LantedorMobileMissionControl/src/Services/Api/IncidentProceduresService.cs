/*
 * Fetches one procedure from v2/Procedures, either by id alone or by id and revision under
 * /Revisions/{revisionId}. Both return null when the call fails or the body is empty. Neither call
 * is silent, so a non-success reply is also shown as a toast.
 */
using System;
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.MissionControl.Models;

namespace Lantedor.Mobile.MissionControl.Services.Api
{
    internal class IncidentProceduresService : ApiServiceBase , IIncidentProceduresService
    {
        public IncidentProceduresService(IWorkspaceSecurityCenterClient scClient, IToastMessageService toastMessageService) : base(scClient, toastMessageService)
        {
        }

        protected override string Endpoint => "v2/Procedures";

        public async Task<Procedure> Get(Guid id)
        {
            var response = await BuildAndExecuteRequest("GET", $"{Endpoint}/{id}");
            return response?.Body != null ? DeserializeObject<Procedure>(response.Body) : null;
        }

        public async Task<Procedure> Get(Guid id, int revisionId)
        {
            var response = await BuildAndExecuteRequest("GET", $"{Endpoint}/{id}/Revisions/{revisionId}");
            return response?.Body != null ? DeserializeObject<Procedure>(response.Body) : null;
        }
    }
}

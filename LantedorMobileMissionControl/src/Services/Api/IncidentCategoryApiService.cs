/*
 * Loads every incident category from v2/Categories through FetchAll, Limit items per page. The
 * query already carries '?limit=' so FetchAll can append its offset with '&'.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.MissionControl.Models;

namespace Lantedor.Mobile.MissionControl.Services.Api
{
    internal class IncidentCategoryApiService : ApiServiceBase, IIncidentCategoryApiService
    {
        protected override string Endpoint => "v2/Categories";

        public IncidentCategoryApiService(IWorkspaceSecurityCenterClient scClient, IToastMessageService toastMessageService) : base(scClient, toastMessageService)
        {
        }

        public Task<IList<Category>> GetCategories() => FetchAll<Category>($"{Endpoint}?limit={Limit}");
    }
}

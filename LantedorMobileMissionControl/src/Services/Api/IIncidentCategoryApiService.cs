/*
 * Interface for asynchronously fetching the list of incident categories as Category models.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Lantedor.Mobile.MissionControl.Models;

namespace Lantedor.Mobile.MissionControl.Services.Api
{
    public interface IIncidentCategoryApiService
    {
        Task<IList<Category>> GetCategories();
    }
}

/*
 * Interface for fetching an icon image by id; implementations must also be disposable.
 */
using Lantedor.Mobile.MissionControl.Models;
using System;
using System.Threading.Tasks;

namespace Lantedor.Mobile.MissionControl.Services.Api
{
    public interface IIncidentIconApiService : IDisposable
    {
        Task<Icon> GetIconImage(Guid id);
    }
}

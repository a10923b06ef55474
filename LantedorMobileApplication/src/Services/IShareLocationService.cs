/*
 * Checks location-sharing requirements, starts sharing asynchronously, stops it synchronously, and
 * raises SharingStarted with a bool.
 */
using System;
using System.Threading.Tasks;

namespace Lantedor.Mobile.Application.Services
{
    public interface IShareLocationService
    {
        Task<bool> AreRequirementsMetAsync();
        Task StartSharingAsync();
        void StopSharing();
        event EventHandler<bool> SharingStarted;
    }
}

/*
 * Fetches incident icons as raw image bytes from v2/Icons and stores them in the injected cache,
 * keyed by icon id.
 */
using System;
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Cache;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.MissionControl.Models;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Connection;

namespace Lantedor.Mobile.MissionControl.Services.Api
{
    using System.Diagnostics.CodeAnalysis;
    using Lantedor.Mobile.Core.Services;

    internal class IncidentIconApiService : ApiServiceBase, IIncidentIconApiService, IDisposable
    {
        private readonly ICache _cache;
        protected override string Endpoint => "v2/Icons";

        public IncidentIconApiService(IWorkspaceSecurityCenterClient scClient, ICache cache, IToastMessageService toastMessageService)
            : base(scClient, toastMessageService)
        {
            _cache = cache;
        }

        public Task<Icon> GetIconImage(Guid id)
        {
            // Passed to the cache as the factory for this id. It returns null when the request
            // fails or the reply has no image buffer.
            async Task<Icon> Creator()
            {
                var url = $"{Endpoint}/{id}";
                if (await BuildAndExecuteRequest("GET", url) is RestResponse response && response.ImageBuffer != null)
                        return new Icon(response.ImageBuffer);

                return null;
            }

            return _cache.GetOrCreate(id, Creator);
        }

        public void Dispose()
        {
            // Disposes the injected cache, so this service owns it for its whole life.
            _cache?.Dispose();
        }
    }
}

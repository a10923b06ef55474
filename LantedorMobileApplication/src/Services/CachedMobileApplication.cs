/*
 * Holds one mobile application entity fetched from the security center client and reuses it until
 * the client's MobileApplicationId changes. GetApplicationAsync refreshes the cache when needed.
 * UpdatePosition calls it first and then writes the position fields into that in-memory entity.
 */
using System;
using System.Threading.Tasks;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Geolocation;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;

namespace Lantedor.Mobile.Application.Services
{
    internal class CachedMobileApplication : ICachedMobileApplication
    {
        private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;

        private MobileApplicationEntity _cachedApplicationEntity;
        /// <summary>
        /// Id of the cached entity. Guid.Empty means nothing valid is cached, which also means a
        /// client id of Guid.Empty never triggers a fetch.
        /// </summary>
        private Guid _cachedMobileAppId = Guid.Empty;

        public CachedMobileApplication(IWorkspaceSecurityCenterClient workspaceSecurityCenterClient)
        {
            _workspaceSecurityCenterClient = workspaceSecurityCenterClient;
        }

        public async Task<MobileApplicationEntity> GetApplicationAsync()
        {
            var currentAppId = _workspaceSecurityCenterClient.MobileApplicationId;

            if (currentAppId != _cachedMobileAppId)
            {
                try
                {
                    // Requests only the position and time zone fields that UpdatePosition later
                    // overwrites.
                    _cachedApplicationEntity = await _workspaceSecurityCenterClient.GetEntityAsync<MobileApplicationEntity>(currentAppId, "Altitude", "Heading", "Speed", "Latitude", "Longitude", "TimeZoneId");
                    _cachedMobileAppId = currentAppId;
                }
                catch (Exception e)
                {
                    // Resetting to Guid.Empty makes the next call retry; the previously cached
                    // entity, if any, is still returned.
                    _cachedMobileAppId = Guid.Empty;
                    Xamarin.Forms.Application.Current.Trace("Debug", "Unable to get current mobile application", e.Message);
                }
            }

            return _cachedApplicationEntity;
        }

        public async Task<bool> UpdatePosition(GeolocationPosition position)
        {
            await GetApplicationAsync();

            // Changes stay on the cached object; returns false when no entity could be fetched.
            if (_cachedApplicationEntity != null)
            {
                _cachedApplicationEntity.Latitude = position.Latitude;
                _cachedApplicationEntity.Longitude = position.Longitude;
                _cachedApplicationEntity.Altitude = ((Plugin.Geolocator.Abstractions.Position)position).Altitude;
                _cachedApplicationEntity.Speed = position.Speed;
                _cachedApplicationEntity.Heading = position.Heading;
                _cachedApplicationEntity.TimeZoneId = TimeZoneInfo.Local.Id;
                return true;
            }

            return false;
        }
    }
}

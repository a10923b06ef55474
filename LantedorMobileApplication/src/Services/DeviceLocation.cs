/*
 * Asks the geolocation service for the device's position and returns its latitude and longitude as
 * a GeoCoordinate, or null when the service returns no position.
 */
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Geolocation;
using Lantedor.Mobile.Interfaces.Services;

namespace Lantedor.Mobile.Application.Services
{
    /// <summary>
    /// The device's position from the geolocation service; null when it has none.
    /// </summary>
    public sealed class DeviceLocation : IDeviceLocation
    {
        private readonly IGeolocationService _geolocationService;

        public DeviceLocation(IGeolocationService geolocationService)
        {
            _geolocationService = geolocationService;
        }

        public async Task<GeoCoordinate> GetGeoCoordinateAsync()
        {
            var position = await _geolocationService.GetPositionAsync();
            return position == null ? null : new GeoCoordinate(position.Latitude, position.Longitude);
        }
    }
}

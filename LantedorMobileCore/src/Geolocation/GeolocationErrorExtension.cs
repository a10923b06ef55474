/*
 * Maps the geolocator plugin's error codes onto the app's own GeolocationError enum.
 */
using PluginGeolocationError = Plugin.Geolocator.Abstractions.GeolocationError;

namespace Lantedor.Mobile.Core.Geolocation
{
    internal static class GeolocationErrorExtension
    {
        internal static Geolocation.GeolocationError ToGenGeolocationError(this PluginGeolocationError error)
        {
            switch (error)
            {
                case PluginGeolocationError.Unauthorized:
                    return Geolocation.GeolocationError.Unauthorized;

                case PluginGeolocationError.PositionUnavailable:
                    return Geolocation.GeolocationError.PositionUnavailable;
            }

            // Any plugin value other than the two matched above becomes Unknown.
            return Geolocation.GeolocationError.Unknown;
        }
    }
}

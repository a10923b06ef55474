/*
 * Passes positions through Kalman filtering and can reset that filter's state.
 */
using Lantedor.Mobile.Core.Geolocation;

namespace Lantedor.Mobile.Core.Services
{
    public interface ISignalProcessingService
    {
       GeolocationPosition GeolocationKalmanFiltering(GeolocationPosition position);
       void ResetKalmanFiltering();
    }

}

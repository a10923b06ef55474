using System.Threading.Tasks;
using Lantedor.Mobile.Core.Geolocation;
using Lantedor.Sdk.Rest.Client.Client.Model;

namespace Lantedor.Mobile.Interfaces.Services
{
    /// <summary>
    /// Caches the mobile application entity and the device position so they can be read without a
    /// new server call.
    /// </summary>
    public interface ICachedMobileApplication
    {
        /// <summary>
        /// Attempts to retrieve the <see cref="MobileApplicationEntity"/> cached.
        /// </summary>
        /// <returns>The mobile application entity.</returns>
        Task<MobileApplicationEntity> GetApplicationAsync();

        /// <summary>
        /// Attempts to cache the <see cref="GeolocationPosition"/>
        /// </summary>
        /// <param name="position">The user's current geolocation position.</param>
        /// <returns>Whether the operation succeeds.</returns>
        Task<bool> UpdatePosition(GeolocationPosition position);
    }
}

using System.Threading;
using System.Threading.Tasks;
using Lantedor.Mobile.Interfaces.Maps;
using Lantedor.Mobile.Interfaces.Services;

namespace Lantedor.Workspace.Components.Maps
{
    /// <summary>
    /// The platform's geocoder, given through the Xamarin.Forms DependencyService.
    /// </summary>
    public interface IPlatformGeocoder
    {
        /// <summary>
        /// Finds the locations matching the text, nearest to the current location first.
        /// </summary>
        Task<MapSearchResults> QueryAsync(IWorkspaceSecurityCenterClient client, IMapService mapService, string text, GeoCoordinate currentLocation, CancellationToken? token = null);

        /// <summary>
        /// The address at the location; null or empty when none is known.
        /// </summary>
        Task<string> ReverseGeocodeAsync(IWorkspaceSecurityCenterClient client, GeoCoordinate location);
    }
}

/*
 * Answers location searches by handing the query text and current location to the platform
 * geocoder from the Xamarin.Forms DependencyService. It reports an unsuccessful result when the
 * search is of another type or no geocoder is registered.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Interfaces.Maps;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Workspace.Components.Maps;
using Xamarin.Forms;

namespace Lantedor.Mobile.Maps.Components.MapSearchers
{
    /// <summary>
    /// Online geocoding map searcher
    /// </summary>
    public sealed class GeocodingMapSearcher : MapSearcher
    {
        private static readonly Guid ComponentId = new Guid("{1938DF2F-1955-4657-B191-C95B6F16667B}");

        /// <inheritdoc />
        public override Guid UniqueId => ComponentId;

        internal GeocodingMapSearcher(IWorkspaceSecurityCenterClient scClient, IMapService mapService) : base(scClient, mapService)
        {
        }

        /// <inheritdoc />
        public override async Task<MapSearchResults> SearchAsync(MapSearcherContext context, CancellationToken? token = null)
        {
            if (context.Type == Mobile.Interfaces.Data.MapSearchType.Locations)
            {
                Application.Current.Trace("Debug", $"Searching map for location containing '{context.Text}'", string.Empty, this);

                // Looked up on each search, so results come back only on platforms that register
                // an IPlatformGeocoder.
                var geocoderService = DependencyService.Get<IPlatformGeocoder>();
                if (geocoderService != null)
                {
                    // The geocoder builds the results itself and receives the cancellation token.
                    return await geocoderService.QueryAsync(WorkspaceSecurityCenterClient, MapService, context.Text, context.CurrentLocation, token);
                }
            }

            // Unlike the entities searcher, which returns true with an empty list for a search
            // type it does not handle, this returns false with no results.
            return new MapSearchResults(false, (string)null);
        }
    }
}

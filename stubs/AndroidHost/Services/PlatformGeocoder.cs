// A stand-in for the phone's geocoder on this machine: it knows the places of places.json, beside
// the program (a name, an address and a position each). A search gives the places whose name or
// address holds the text, nearest the phone first; a reverse lookup gives the address of the
// nearest place.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Lantedor;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Maps;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Workspace.Components.Maps;

namespace AndroidHost
{
    public sealed class PlatformGeocoder : IPlatformGeocoder
    {
        private static readonly Lazy<List<Place>> s_places = new Lazy<List<Place>>(() =>
            JsonSerializer.Deserialize<List<Place>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "places.json"))));

        public Task<MapSearchResults> QueryAsync(IWorkspaceSecurityCenterClient client, IMapService mapService, string text, GeoCoordinate currentLocation, CancellationToken? token = null)
        {
            var found = s_places.Value.Where(p => p.Name.Contains(text, StringComparison.OrdinalIgnoreCase) || p.Address.Contains(text, StringComparison.OrdinalIgnoreCase));
            if (currentLocation != null && !currentLocation.IsNull && !currentLocation.IsUnknown)
                found = found.OrderBy(p => GeoTools.GetDistance(currentLocation, p.Position).ToMeters().Value);
            return Task.FromResult(new MapSearchResults(found.Select(p => (MapSearcherResult)new LocationResult(p)).ToList()));
        }

        public Task<string> ReverseGeocodeAsync(IWorkspaceSecurityCenterClient client, GeoCoordinate location) =>
            Task.FromResult(s_places.Value.OrderBy(p => GeoTools.GetDistance(location, p.Position).ToMeters().Value).FirstOrDefault()?.Address);

        public sealed class Place
        {
            public string Name { get; set; }

            public string Address { get; set; }

            public double Latitude { get; set; }

            public double Longitude { get; set; }

            internal GeoCoordinate Position => new GeoCoordinate(Latitude, Longitude);
        }

        /// <summary>
        /// A geocoded place, listed with the location template.
        /// </summary>
        private sealed class LocationResult : MapSearcherResult
        {
            public LocationResult(Place place) : base(Guid.NewGuid(), place.Position, place.Name)
            {
                Details = place.Address;
            }

            public override MapSearchType Type => MapSearchType.Location;
        }
    }
}

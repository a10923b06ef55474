/*
 * Fetches directions between two coordinates through the security center client's REST interface
 * and turns the first returned route into a Directions value. GetDirectionsAsync builds the query,
 * reads the reply into the nested private response classes, decodes the route's encoded overview
 * polyline with DecodePolylinePoints and pairs the points with the route's bounding box. Any
 * failure is traced and yields null rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Interfaces.Services;
using Xamarin.Forms;

namespace Lantedor.Mobile.Maps.Services
{
    public sealed class DirectionsService : IDirectionsService
    {
        private const string BaseUri = "https://maps.googleapis.com/maps/api/directions/json?";
        private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;

        public DirectionsService(IWorkspaceSecurityCenterClient scClient)
        {
            _workspaceSecurityCenterClient = scClient;
        }

        /// <summary>
        /// Gets the directions between two GeoCoordinate.
        /// </summary>
        /// <param name="origin">start GeoCoordinate.</param>
        /// <param name="destination">end GeoCoordinate.</param>
        /// <returns>The polyline points between the origin and the destination.</returns>
        public async Task<Directions> GetDirectionsAsync(GeoCoordinate origin, GeoCoordinate destination)
        {
            Directions directions = null;
            // Coordinates are formatted invariantly so a comma decimal separator in the device
            // culture cannot corrupt the comma-separated origin and destination; the key text is
            // appended outside the interpolated string, so its braces stay literal instead of
            // becoming an interpolation hole.
            var parameters = FormattableString.Invariant($"origin={origin.Latitude},{origin.Longitude}&destination={destination.Latitude},{destination.Longitude}&key=") + "{KEY}";
            var relative = $"maps/api/directions/json?{parameters}";
            try
            {
                var response = await _workspaceSecurityCenterClient.Rest.ExecuteRequestAsync("/google/" + relative);
                if (response != null)
                {
                    var result = response.Get<RootObject>();
                    // Only the first route is used; a null reply or a missing or empty routes list
                    // leaves directions null.
                    var routes = result?.routes?.FirstOrDefault();
                    if (routes != null)
                    {
                        var points = DecodePolylinePoints(routes.overview_polyline.points);
                        // Null only when the encoded string was null or empty; an empty point list
                        // still produces Directions.
                        if (points != null)
                        {
                            var bounds = routes.bounds;
                            // GeoBounds receives north latitude, west longitude, south latitude,
                            // east longitude, taken from the two corners; e.g. northeast (46, -73)
                            // and southwest (45, -74) give 46, -74, 45, -73.
                            var viewArea = new GeoBounds(bounds.northeast.lat, bounds.southwest.lng, bounds.southwest.lat, bounds.northeast.lng);
                            directions = new Directions(points, viewArea);
                        }
                    }
                }

            }
            catch (Exception e)
            {
                Application.Current.Trace("Error occured in Google Maps directions", e);
            }


            return directions;
        }

        /// <summary>
        /// Decode the polyline point list returns by Google Map.
        /// </summary>
        /// <param name="encodedPoints">polyline encoded points.</param>
        /// <returns>List of GeoCoordinates.</returns>
        private IList<GeoCoordinate> DecodePolylinePoints(string encodedPoints)
        {
            // Returns null only for null or empty input; otherwise a list, possibly empty or cut
            // short if the string ends mid-value.
            if (string.IsNullOrEmpty(encodedPoints)) return null;

            var coordinates = new List<GeoCoordinate>();
            var chars = encodedPoints.ToCharArray();
            int index = 0;
            // Points are encoded as deltas, so the running latitude and longitude are kept across
            // iterations in integer units of 1e-5 degrees.
            int currentLat = 0;
            int currentLng = 0;
            try
            {
                while (index < chars.Length)
                {
                    //First, decode the Latitude
                    int value = 0;
                    int shifted = 0;
                    int bits;
                    do
                    {
                        // Each character minus 63 is a 6-bit group: the low five bits are data,
                        // appended least-significant first, and 0x20 marks that another group
                        // follows.
                        bits = chars[index++] - 63;
                        value |= (bits & 0x1f) << shifted;
                        shifted += 5;
                    } while (bits >= 0x20 && index < chars.Length);

                    // A latitude that consumes the last character has no longitude after it, so no
                    // point is added for it.
                    if (index >= chars.Length) break;

                    // The lowest bit holds the sign: an odd value v means -(v>>1)-1, an even one
                    // means v>>1; e.g. 'A' gives 2 and thus +1, '@' gives 1 and thus -1.
                    currentLat += (value & 1) == 1 ? ~(value >> 1) : value >> 1;

                    //Next decode the Longitude
                    value = shifted = 0;
                    do
                    {
                        bits = chars[index++] - 63;
                        value |= (bits & 0x1f) << shifted;
                        shifted += 5;
                    } while (bits >= 0x20 && index < chars.Length);

                    // Unlike the latitude check, a longitude ending exactly on the last character
                    // is kept; only one still expecting more groups is dropped.
                    if (index >= chars.Length && bits >= 0x20) break;

                    currentLng += (value & 1) == 1 ? ~(value >> 1) : value >> 1;
                    // Trace: input "A@" decodes latitude +1 and longitude -1, giving the single
                    // point (0.00001, -0.00001).
                    var lat = Convert.ToDouble(currentLat) / 100000;
                    var lng = Convert.ToDouble(currentLng) / 100000;
                    coordinates.Add(new GeoCoordinate(lat, lng));
                }
            }
            catch
            {
                // ignored
            }

            // Any exception during decoding is swallowed above, so the points decoded before it
            // are still returned.
            return coordinates;
        }

        #region Response Classes
        /// <summary>
        /// Response shapes for the reply; GetDirectionsAsync reads only routes, their bounds
        /// corners and overview_polyline.points, so the other members are not used in this file.
        /// </summary>
        private sealed class Northeast
        {
            public double lat { get; set; }
            public double lng { get; set; }
        }

        private sealed class Southwest
        {
            public double lat { get; set; }
            public double lng { get; set; }
        }

        private sealed class Bounds
        {
            public Northeast northeast { get; set; }
            public Southwest southwest { get; set; }
        }

        private sealed class Distance
        {
            public string text { get; set; }
            public int value { get; set; }
        }

        private sealed class Duration
        {
            public string text { get; set; }
            public int value { get; set; }
        }

        private sealed class EndLocation
        {
            public double lat { get; set; }
            public double lng { get; set; }
        }

        private sealed class StartLocation
        {
            public double lat { get; set; }
            public double lng { get; set; }
        }

        private sealed class Distance2
        {
            public string text { get; set; }
            public int value { get; set; }
        }

        private sealed class Duration2
        {
            public string text { get; set; }
            public int value { get; set; }
        }

        private sealed class EndLocation2
        {
            public double lat { get; set; }
            public double lng { get; set; }
        }

        private sealed class Polyline
        {
            public string points { get; set; }
        }

        private sealed class StartLocation2
        {
            public double lat { get; set; }
            public double lng { get; set; }
        }

        private sealed class Step
        {
            public Distance2 distance { get; set; }
            public Duration2 duration { get; set; }
            public EndLocation2 end_location { get; set; }
            public string html_instructions { get; set; }
            public Polyline polyline { get; set; }
            public StartLocation2 start_location { get; set; }
            public string travel_mode { get; set; }
            public string maneuver { get; set; }
        }

        private sealed class Leg
        {
            public Distance distance { get; set; }
            public Duration duration { get; set; }
            public string end_address { get; set; }
            public EndLocation end_location { get; set; }
            public string start_address { get; set; }
            public StartLocation start_location { get; set; }
            public List<Step> steps { get; set; }
            public List<object> via_waypoint { get; set; }
        }

        private sealed class OverviewPolyline
        {
            public string points { get; set; }
        }

        private sealed class Route
        {
            public Bounds bounds { get; set; }
            public string copyrights { get; set; }
            public List<Leg> legs { get; set; }
            public OverviewPolyline overview_polyline { get; set; }
            public string summary { get; set; }
            public List<object> warnings { get; set; }
            public List<object> waypoint_order { get; set; }
        }

        /// <summary>
        /// Only routes is read; status is not consulted, so the outcome depends solely on whether
        /// routes holds an entry.
        /// </summary>
        private sealed class RootObject
        {
            public List<Route> routes { get; set; }
            public string status { get; set; }
        }
        #endregion
    }
}

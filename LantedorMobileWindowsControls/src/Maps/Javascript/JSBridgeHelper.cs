using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Lantedor.Mobile.Windows.Controls.Maps.Javascript
{

    public class JSBridgeHelper
    {
        /// <summary>
        /// Text that isn't a Guid gives Guid.Empty, so callers must treat Empty as "no id".
        /// </summary>
        public static Guid GetId(string id)
        {
            if (Guid.TryParse(id, out Guid guid))
            {
                return guid;
            }
            else
            {
                return Guid.Empty;
            }
        }

        public static bool GetBool(string b)
        {
            // Lower-cased first; anything other than true or false throws. A null argument throws
            // before the parse.
            if (bool.TryParse(b.ToLower(), out bool value))
            {
                return value;
            }
            else
            {
                throw new FormatException("JSBridgeHelper: Couldn't parse a bool from the parameter (parameter: \"" + b + "\")");
            }
        }

        /// <summary>
        /// Get bounding box.
        /// </summary>
        /// <param name="box">String that contains the format => left,top,right,bottom
        /// </param>
        public static (GeoCoordinate northWest, GeoCoordinate southEast) GetBoundsFromBox(string box)
        {
            // The four values map to south, west, north and east. For example, "2,48,3,49" gives
            // northWest (48,2) and southEast (49,3): each tuple item holds latitude then
            // longitude, and the items are really the southwest and northeast corners despite
            // their names. Any count other than four gives (null, null). Parsing uses the invariant
            // culture, as the script writes the numbers.
            var corners = box.Split(',');
            if (corners.Length == 4)
            {
                var left = double.Parse(corners[0], CultureInfo.InvariantCulture); // Southwest : Longitude X, Latitude Y
                var top = double.Parse(corners[1], CultureInfo.InvariantCulture); // NorthEast : Longitude X, Latitude Y
                var right = double.Parse(corners[2], CultureInfo.InvariantCulture);
                var bottom = double.Parse(corners[3], CultureInfo.InvariantCulture);

                var gcLeft = new GeoCoordinate(bottom, left);
                var gcRight = new GeoCoordinate(top, right);
                return (gcLeft, gcRight);
            }

            return (null, null);
        }

        /// <summary>
        /// Get the coordinate from a string containing the longitude and latitude information
        /// </summary>
        /// <param name="latlng">String that contains the format => LatLng(lat, long)
        /// </param>
        public static GeoCoordinate GetCoordinateFromLatLng(string latlng)
        {
            var regex = new Regex(@"LatLng\((-?\d+\.\d*?),\s*(-?\d+\.\d*?)\)");
            Match match = regex.Match(latlng);
            // A failed match returns null. Numbers need a decimal point; for example,
            // "LatLng(45.5, -73.6)" gives latitude 45.5 and longitude -73.6.
            if (match.Success)
            {
                return new GeoCoordinate(double.Parse(match.Groups[1].Captures[0].Value, CultureInfo.InvariantCulture), double.Parse(match.Groups[2].Captures[0].Value, CultureInfo.InvariantCulture));
            }

            return null;
        }
    }
}

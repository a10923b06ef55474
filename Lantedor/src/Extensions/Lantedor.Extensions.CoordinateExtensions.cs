using System.Collections.Generic;
using System.Linq;

namespace Lantedor.Extensions
{
    public static class CoordinateExtensions
    {
        #region Methods

        /// <summary>
        /// Computes the minimum boundaries surrounding an array of geocoordinates.
        /// </summary>
        /// <param Name="points"></param>
        /// <returns>The northwest and southeast corners, or nulls when there are no points.</returns>
        public static (GeoCoordinate northwest, GeoCoordinate southeast) ToCoordinateBounds(this IEnumerable<GeoCoordinate> points)
        {
            // Empty input returns (null, null) before Max and Min, which would throw on an empty
            // sequence.
            if (!points.Any())
                return (null, null);

            // The sequence is enumerated up to five times, so a lazy source runs once per pass.
            // For example, (10, 5) and (2, 9) give northwest (10, 5) and southeast (2, 9).
            double maxLatitude = points.Max(p => p.Latitude);
            double minLatitude = points.Min(p => p.Latitude);
            double maxLongitutde = points.Max(p => p.Longitude);
            double minLongitude = points.Min(p => p.Longitude);

            var topLeft = new GeoCoordinate(maxLatitude, minLongitude);
            var bottomRight = new GeoCoordinate(minLatitude, maxLongitutde);

            return (topLeft, bottomRight);
        }

        #endregion Methods
    }
}

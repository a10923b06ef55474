using System;

namespace Lantedor.Plugins.Correlation.Searching
{
    /// <summary>
    /// Where and when to look for datums: around a place (an unknown place means anywhere),
    /// within a radius in feet, over a time window up to a time.
    /// </summary>
    public class GeospatialAndTemporalQueryParameters
    {
        public DateTime TimeUtc { get; set; }

        public GeoCoordinate Location { get; set; }

        public TimeSpan TimeWindow { get; set; }

        public double RadiusFeet { get; set; }

        public GeospatialAndTemporalQueryParameters(DateTime timeUtc, GeoCoordinate location)
        {
            TimeUtc = timeUtc;
            Location = location;
        }
    }
}

// A stand-in for Xamarin.Essentials' Location and DistanceUnits.
using System;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Only the units are declared here; this stub's Location has no CalculateDistance taking them,
    /// unlike Xamarin.Essentials, where Location computes distances in these units.
    /// </summary>
    public enum DistanceUnits
    {
        Kilometers,
        Miles
    }

    public class Location
    {
        public Location()
        {
        }

        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
            Timestamp = DateTimeOffset.UtcNow;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        /// <summary>Accuracy in metres.</summary>
        public double? Accuracy { get; set; }

        /// <summary>Degrees from true north.</summary>
        public double? Course { get; set; }

        public DateTimeOffset Timestamp { get; set; }
    }
}

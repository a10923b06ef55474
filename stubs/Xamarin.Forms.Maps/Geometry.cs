// A stand-in for Xamarin.Forms.Maps' geometry: positions, distances and the map spans built
// from them, on a sphere of the earth's mean radius.
using System;

namespace Xamarin.Forms.Maps
{
    public readonly struct Position : IEquatable<Position>
    {
        public Position(double latitude, double longitude)
        {
            // Latitude stops at the poles; longitude wraps round to -180..180.
            Latitude = Math.Min(Math.Max(latitude, -90.0), 90.0);
            // Longitude out of range wraps here instead of being clamped to 180 as
            // Xamarin.Forms.Maps does: 190 gives ((370 % 360) + 360) % 360 - 180 = -170.
            Longitude = longitude < -180 || longitude > 180
                ? ((longitude + 180) % 360 + 360) % 360 - 180
                : longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }

        public bool Equals(Position other) => Latitude == other.Latitude && Longitude == other.Longitude;

        public override bool Equals(object obj) => obj is Position other && Equals(other);

        public override int GetHashCode() => HashCode.Combine(Latitude, Longitude);

        public static bool operator ==(Position left, Position right) => left.Equals(right);

        public static bool operator !=(Position left, Position right) => !left.Equals(right);
    }

    public readonly struct Distance
    {
        public Distance(double meters) => Meters = meters;

        public double Meters { get; }

        public static Distance FromMeters(double meters) => new Distance(meters);
    }

    public sealed class MapSpan
    {
        const double EarthRadiusInMeters = 6371008.8;
        const double MetersPerDegree = EarthRadiusInMeters * Math.PI / 180;

        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            // A span may be 0 degrees here, whereas the library raises it to a small minimum.
            LatitudeDegrees = Math.Min(Math.Max(latitudeDegrees, 0), 90);
            LongitudeDegrees = Math.Min(Math.Max(longitudeDegrees, 0), 180);
        }

        public Position Center { get; }

        public double LatitudeDegrees { get; }

        public double LongitudeDegrees { get; }

        /// <summary>Half the narrower side of the span.</summary>
        public Distance Radius
        {
            get
            {
                var height = LatitudeDegrees * MetersPerDegree;
                var width = LongitudeDegrees * MetersPerDegree * Math.Cos(Center.Latitude * Math.PI / 180);
                return Distance.FromMeters(Math.Min(height, width) / 2);
            }
        }

        public static MapSpan FromCenterAndRadius(Position center, Distance radius)
        {
            var latitudeDegrees = 2 * radius.Meters / MetersPerDegree;
            var longitudeDegrees = latitudeDegrees / Math.Cos(center.Latitude * Math.PI / 180);
            return new MapSpan(center, latitudeDegrees, longitudeDegrees);
        }
    }
}

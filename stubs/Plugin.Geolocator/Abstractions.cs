// A stand-in for Plugin.Geolocator.Abstractions: positions, their errors, the listener
// settings and the geolocator service.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Plugin.Geolocator.Abstractions
{
    public enum GeolocationError
    {
        PositionUnavailable,
        Unauthorized
    }

    public enum ActivityType
    {
        Other,
        AutomotiveNavigation,
        Fitness,
        OtherNavigation
    }

    public class Position
    {
        public Position()
        {
        }

        public Position(double latitude, double longitude)
        {
            Timestamp = DateTimeOffset.UtcNow;
            Latitude = latitude;
            Longitude = longitude;
        }

        public Position(Position position)
        {
            if (position == null)
                throw new ArgumentNullException(nameof(position));

            Timestamp = position.Timestamp;
            Latitude = position.Latitude;
            Longitude = position.Longitude;
            Altitude = position.Altitude;
            Heading = position.Heading;
            Speed = position.Speed;
            Accuracy = position.Accuracy;
        }

        public DateTimeOffset Timestamp { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        /// <summary>Metres above sea level.</summary>
        public double Altitude { get; set; }

        /// <summary>Degrees from true north.</summary>
        public double Heading { get; set; }

        /// <summary>Metres per second.</summary>
        public double Speed { get; set; }

        /// <summary>Metres.</summary>
        public double Accuracy { get; set; }
    }

    public static class GeolocatorUtils
    {
        const double EarthRadiusInKilometers = 6371.0088;

        /// <summary>Great-circle distance in kilometres.</summary>
        public static double CalculateDistance(this Position from, Position to)
        {
            double Radians(double degrees) => degrees * Math.PI / 180;

            var dLatitude = Radians(to.Latitude - from.Latitude);
            var dLongitude = Radians(to.Longitude - from.Longitude);
            var a = Math.Pow(Math.Sin(dLatitude / 2), 2)
                + Math.Cos(Radians(from.Latitude)) * Math.Cos(Radians(to.Latitude)) * Math.Pow(Math.Sin(dLongitude / 2), 2);
            return 2 * EarthRadiusInKilometers * Math.Asin(Math.Min(1, Math.Sqrt(a)));
        }
    }

    public class PositionEventArgs : EventArgs
    {
        public PositionEventArgs(Position position) => Position = position ?? throw new ArgumentNullException(nameof(position));

        public Position Position { get; }
    }

    public class PositionErrorEventArgs : EventArgs
    {
        public PositionErrorEventArgs(GeolocationError error) => Error = error;

        public GeolocationError Error { get; }
    }

    public class GeolocationException : Exception
    {
        public GeolocationException(GeolocationError error)
            : base("A geolocation error occured: " + error) => Error = error;

        public GeolocationError Error { get; }
    }

    public class ListenerSettings
    {
        public bool AllowBackgroundUpdates { get; set; }

        public bool PauseLocationUpdatesAutomatically { get; set; } = true;

        public ActivityType ActivityType { get; set; } = ActivityType.Other;

        public bool DeferLocationUpdates { get; set; }

        public double? DeferralDistanceMeters { get; set; }

        public TimeSpan? DeferralTime { get; set; }
    }

    public interface IGeolocator
    {
        double DesiredAccuracy { get; set; }

        bool IsListening { get; }

        bool IsGeolocationAvailable { get; }

        bool IsGeolocationEnabled { get; }

        event EventHandler<PositionEventArgs> PositionChanged;

        event EventHandler<PositionErrorEventArgs> PositionError;

        Task<Position> GetLastKnownLocationAsync();

        Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false);

        Task<bool> StartListeningAsync(TimeSpan minimumTime, double minimumDistance, bool includeHeading = false, ListenerSettings listenerSettings = null);

        Task<bool> StopListeningAsync();
    }
}

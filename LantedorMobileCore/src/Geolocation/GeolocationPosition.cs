using System;
using PositionPlugin = Plugin.Geolocator.Abstractions.Position;

namespace Lantedor.Mobile.Core.Geolocation
{
    /// <summary>
    /// Cross-Platform representation of a GPS location
    /// </summary>
    public class GeolocationPosition : PositionPlugin
    {
        /// <summary>
        /// Latitude in Degrees
        /// </summary>
        public new double Latitude
        {
            // These members hide the plugin's properties with "new" so the documentation lives on
            // this type while storage stays in the base Position.
            get => base.Latitude;
            set => base.Latitude = value;
        }

        /// <summary>
        /// Longitude in degrees
        /// </summary>
        public new double Longitude
        {
            get => base.Longitude;
            set => base.Longitude = value;
        }

        /// <summary>
        /// Compass heading in degrees
        /// </summary>
        public new double Heading
        {
            get => base.Heading;
            set => base.Heading = value;
        }

        /// <summary>
        /// Speed in meters per second
        /// </summary>
        public new double Speed
        {
            get => base.Speed;
            set => base.Speed = value;
        }

        /// <summary>
        /// Accuracy of latitude and longitude in meters
        /// </summary>
        public new double Accuracy
        {
            get => base.Accuracy;
            set => base.Accuracy = value;
        }

        /// <summary>
        /// Time stamp of location data in UTC
        /// </summary>
        public new DateTimeOffset Timestamp
        {
            // Each accessor forwards to the base, so values set through either type are seen
            // through both.
            get => base.Timestamp;
            set => base.Timestamp = value;
        }

        /// <summary>
        /// Position constructor
        /// </summary>
        public GeolocationPosition()
        {
        }

        /// <summary>
        /// Copy the given PositionPlugin into a GeolocationPosition
        /// </summary>
        /// <param name="position">Position to copy</param>
        internal GeolocationPosition(PositionPlugin position) : base(position)
        {
        }
    }
}

using System;
using Newtonsoft.Json;

namespace Lantedor.Mobile.Interfaces.Data
{
    /// <summary>
    /// Data Object that specifies an incident location .
    /// </summary>
    public class IncidentLocation
    {
        /// <summary>
        /// Geographic entity id.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public Guid? EntityId { get; }

        /// <summary>
        /// Geographic latitude .
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public double? Latitude { get; }

        /// <summary>
        /// Geographic longitude.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public double? Longitude { get; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="entityId">Geographic entity id.</param>
        /// <param name="latitude">Geographic latitude .</param>
        /// <param name="longitude">Geographic longitude.</param>
        [JsonConstructor]
        public IncidentLocation(Guid? entityId, double? latitude, double? longitude)
        {
            // Any mix of values is accepted; an entity id and coordinates can both be set, and
            // only IsSet and IsGeoCoordinated interpret them.
            EntityId = entityId;
            Latitude = latitude;
            Longitude = longitude;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="entityId">Geographic entity id.</param>
        public IncidentLocation(Guid? entityId) : this(entityId, null, null)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="latitude">Geographic latitude .</param>
        /// <param name="longitude">Geographic longitude.</param>
        public IncidentLocation(double latitude, double longitude) : this(null, latitude, longitude)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public IncidentLocation()
        {
        }

        /// <summary>
        /// Returns true if location is set
        /// </summary>
        [JsonIgnore]
        public bool IsSet => IsGeoCoordinated || EntityId.HasValue;

        /// <summary>
        /// Returns true if geo coordinated are complete
        /// </summary>
        [JsonIgnore]
        public bool IsGeoCoordinated => (Latitude.HasValue && Longitude.HasValue);

        /// <summary>
        /// Gets or sets if user is current device location
        /// </summary>
        [JsonIgnore]
        public bool IsCurrentDeviceLocation { get; set; }
    }
}

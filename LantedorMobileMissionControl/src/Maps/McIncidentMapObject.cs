namespace Lantedor.Mobile.MissionControl.Maps
{
    using System;

    using Lantedor.Mobile.Interfaces;
    using Lantedor.Mobile.Interfaces.Maps;
    using Lantedor.Mobile.MissionControl.Pages.ViewModels;

    using Newtonsoft.Json.Linq;

    /// <summary>
    /// A map object representing an MC incident.
    /// </summary>
    public sealed class McIncidentMapObject : IMcIncidentMapObject
    {
        /// <summary>
        /// Every instance starts with this entity type id, so the map can tell incidents apart from
        /// other objects.
        /// </summary>
        private static readonly Guid TypeId = Constants.MCIncidentEntityTypeId;

        /// <summary>
        /// Initializes a new instance of the <see cref="McIncidentMapObject"/> class
        /// for incidents coming from items.
        /// </summary>
        /// <param name="incident">
        /// The incident.
        /// </param>
        /// <param name="coordinates">
        /// The coordinates.
        /// </param>
        public McIncidentMapObject(IncidentItem incident, GeoCoordinate coordinates)
        {
            // Incident is only set by this constructor, and the one taking an id leaves it null.
            this.Incident = incident;
            // GuidValue, Link and Source all take the incident's Id, so the marker leads back to
            // its incident.
            this.GuidValue = this.Incident.Id;
            this.Link = this.Incident.Id;
            // Coordinates are copied once here; call UpdateCoordinates when the incident moves.
            this.Latitude = coordinates.Latitude;
            this.Longitude = coordinates.Longitude;
            this.Source = this.Incident.Id;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="McIncidentMapObject"/> class
        /// for incidents coming from queries.
        /// </summary>
        /// <param name="mapObjectId">
        /// The map object id.
        /// </param>
        public McIncidentMapObject(Guid mapObjectId)
        {
            // Only the id is set here, so Incident and Source stay null and the coordinates stay 0
            // until they are set.
            this.GuidValue = mapObjectId;
        }

        /// <inheritdoc />
        public Interfaces.Data.IIncidentItem Incident { get; }

        /// <inheritdoc />
        public bool IsClusterable => true;

        /// <inheritdoc />
        public double Latitude { get; set; }

        /// <inheritdoc />
        public double Longitude { get; set; }

        /// <inheritdoc />
        public Guid ProviderId => IncidentMapObjectProvider.ComponentId;

        /// <inheritdoc />
        public Guid GuidValue { get; set; }

        /// <inheritdoc />
        public Guid Type { get; set; } = TypeId;

        /// <inheritdoc />
        public string Data { get; set; }

        /// <inheritdoc />
        public Guid? File { get; set; }

        /// <inheritdoc />
        public Guid? Link { get; set; }

        /// <inheritdoc />
        public double RelativeHeight { get; set; }

        /// <inheritdoc />
        public double RelativeWidth { get; set; }

        /// <inheritdoc />
        public double Rotation { get; set; }

        /// <inheritdoc />
        public bool ShowFov { get; set; }

        /// <inheritdoc />
        public double FovDistance { get; set; }

        /// <inheritdoc />
        public double FovMaxDistance { get; set; }

        /// <inheritdoc />
        public double FovElevation { get; set; }

        /// <inheritdoc />
        public double FovOrientation { get; set; }

        /// <inheritdoc />
        public double FovWidth { get; set; }

        /// <inheritdoc />
        public object Source { get; }

        /// <inheritdoc />
        public System.Collections.Generic.IList<Sdk.Rest.Client.Client.Interfaces.IStateColor> StateColors { get; set; }

        /// <inheritdoc />
        public void LoadFields(JObject config)
        {
            // This map object is built only from incident data, so the field and JSON methods
            // throw NotSupportedException instead.
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public void LoadFrom(Sdk.Rest.Client.Helpers.IFieldObject source)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public JObject ToJson(bool camelCase = false)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public bool HasField(string fieldName)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public string GetField(string fieldName)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public T GetField<T>(string fieldName)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public void InitializeAllFields()
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public void UpdateCoordinates(GeoCoordinate coordinates)
        {
            // Sets latitude and longitude from the new coordinates; the other map values are left
            // unchanged.
            this.Latitude = coordinates.Latitude;
            this.Longitude = coordinates.Longitude;
        }
    }
}

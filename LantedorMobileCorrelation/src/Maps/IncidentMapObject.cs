/*
 * Adapts an incident to the map object interface so it can be placed and clustered on a map. The
 * constructor copies the incident's position and identifier into settable properties, which from
 * then on change independently of the incident. The fixed type, the provider identifier and a null
 * link describe the object to the map. The field-loading, field-query and serialization members
 * all throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using Lantedor.Mobile.Correlation.Components;
using Lantedor.Mobile.Interfaces.Maps;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;

namespace Lantedor.Mobile.Correlation.Maps
{
    public sealed class IncidentMapObject : IIncidentMapObject
    {
        /// <summary>
        /// The GUID of the Incident Map Object.
        /// </summary>
        private static readonly Guid TypeId = new Guid("{607E45D3-BF37-40F8-8478-D9103E8B2D0C}");

        public Guid GuidValue { get; set; }

        public string Data { get; set; }

        public IIncident Incident { get; }

        public bool IsClusterable => true;

        /// <summary>
        /// Incident objects carry no link: reads give null and writes throw.
        /// </summary>
        public Guid? Link
        {
            get => null;
            set => throw new NotSupportedException();
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public double RelativeHeight { get; set; }

        public double RelativeWidth { get; set; }

        public double Rotation { get; set; }

        public bool ShowFov { get; set; }

        public double FovDistance { get; set; }

        public double FovMaxDistance { get; set; }

        public double FovElevation { get; set; }

        public double FovOrientation { get; set; }

        public double FovWidth { get; set; }

        /// <summary>
        /// Gets the provider ID.
        /// </summary>
        public Guid ProviderId => IncidentMapObjectProvider.ComponentId;

        public IList<IStateColor> StateColors { get; set; }

        public Guid Type
        {
            get => TypeId;

            set => throw new NotSupportedException();
        }

        public Guid? File { get; set; }

        public IncidentMapObject(IIncident incident)
        {
            // The incident must not be null; its values are read here once.
            Latitude = incident.Latitude;
            Longitude = incident.Longitude;
            GuidValue = incident.Guid;

            Incident = incident;
        }

        /// <summary>
        /// None of the generic field members is backed by data here, so loading, querying or
        /// serializing an incident map object through them always throws.
        /// </summary>
        public void LoadFields(JObject config)
        {
            throw new NotSupportedException();
        }

        public void LoadFrom(IFieldObject source)
        {
            throw new NotSupportedException();
        }

        public JObject ToJson(bool camelCase = false)
        {
            throw new NotSupportedException();
        }

        public bool HasField(string fieldName)
        {
            throw new NotSupportedException();
        }

        public string GetField(string fieldName)
        {
            throw new NotSupportedException();
        }

        public T GetField<T>(string fieldName)
        {
            throw new NotSupportedException();
        }

        public void InitializeAllFields()
        {
            throw new NotSupportedException();
        }
    }
}

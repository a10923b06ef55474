/*
 * Wraps a correlated datum as a map object that can be placed, clustered and attributed to a
 * provider. One constructor takes a CorrelatedDatum directly and copies its unique id and location
 * into GuidValue, Latitude and Longitude. The other takes a StatefulDatum with its triggering
 * event, chains to the first with the initial datum, and marks the object event-based. Display
 * settings such as rotation, field of view and state colors start unset and are assigned by
 * callers afterwards.
 */
using Lantedor.Mobile.Correlation.Common;
using Lantedor.Mobile.Correlation.Components;
using Lantedor.Mobile.Interfaces.Maps;
using Lantedor.Plugins.Correlation.Models;
using Lantedor.Sdk.Rest.Client.Client.Event;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using Lantedor.Plugins.Correlation.DatumVisualization;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Mobile.Correlation.Maps
{
    public sealed class DatumMapObject : IDatumMapObject, IClusterableMapObject, IProvidedMapObject, IMapObject, IFieldObject
    {
        /// <summary>
        /// Fixed type id returned by Type, so every instance reports the same object type.
        /// </summary>
        private static readonly Guid TypeId = new Guid("{DA36CA5C-987A-4A3E-9EC6-68C96F4EB6E0}");

        public CorrelatedDatum Datum { get; }

        public Guid GuidValue { get; set; }

        public string Data { get; set; }

        public bool IsClusterable { get; }

        public bool IsEventBased { get; }

        public Guid? Link { get => null; set => throw new NotImplementedException(); }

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
        /// Reads the provider's component id, so every instance names the same provider.
        /// </summary>
        public Guid ProviderId { get => DatumMapObjectProvider.ComponentId; }

        public Guid Type { get => TypeId; set => throw new NotImplementedException(); }

        public EventBase SourceEvent { get; }

        public IList<IStateColor> StateColors { get; set; }

        public Guid? File { get; set; }

        /// <summary>
        /// By default the object is not event-based and may be clustered.
        /// </summary>
        public DatumMapObject(CorrelatedDatum datum, bool isEventBased = false, bool isClusterable = true)
        {
            Datum = datum;
            GuidValue = datum.GetUniqueId();
            // Coordinates are copied as doubles, so later changes to datum.Location do not move
            // this object unless Latitude and Longitude are set again.
            Latitude = datum.Location.Latitude;
            Longitude = datum.Location.Longitude;
            IsEventBased = isEventBased;
            IsClusterable = isClusterable;
        }

        /// <summary>
        /// Always passes true for isEventBased, and SourceEvent is only assigned here, so it stays
        /// null for objects built from the other constructor.
        /// </summary>
        public DatumMapObject(StatefulDatum datum, EventBase @event, bool isClusterable = true) : this(datum.InitialDatum, true, isClusterable)
        {
            SourceEvent = @event;
        }

        public void LoadFields(JObject config)
        {
            throw new NotImplementedException();
        }

        public void LoadFrom(IFieldObject source)
        {
            throw new NotImplementedException();
        }

        public JObject ToJson(bool camelCase = false)
        {
            throw new NotImplementedException();
        }

        public bool HasField(string fieldName)
        {
            throw new NotImplementedException();
        }

        public string GetField(string fieldName)
        {
            throw new NotImplementedException();
        }

        public T GetField<T>(string fieldName)
        {
            throw new NotImplementedException();
        }

        public void InitializeAllFields()
        {
            throw new NotImplementedException();
        }
    }
}

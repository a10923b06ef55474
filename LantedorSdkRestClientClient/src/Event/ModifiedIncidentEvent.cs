/*
 * Defines the event for a modified incident, carrying its id, note, title, timestamp, a deleted
 * flag, a latitude and longitude, and the ids of referenced entities, on top of the RoutableEvent
 * fields. InitializeAllFields sets each of these to an empty default after the base fields.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Event
{
    [Event("ModifiedIncident")]
    public class ModifiedIncidentEvent : RoutableEvent, IModifiedIncidentEvent
    {
        [Field("IncidentId")]
        public Guid IncidentId
        {
            get => GetField<Guid>();
            set => SetField(value);
        }
        [Field("IncidentNote")]
        public string IncidentNote
        {
            get => GetField();
            set => SetField(value);
        }
        [Field("IncidentTimestamp")]
        public DateTime IncidentTimestamp
        {
            get => GetField<DateTime>();
            set => SetField(value);
        }
        [Field("IncidentTitle")]
        public string IncidentTitle
        {
            get => GetField();
            set => SetField(value);
        }
        [Field("IsDeleted")]
        public bool IsDeleted
        {
            get => GetField<bool>();
            set => SetField(value);
        }
        [Field("Latitude")]
        public double? Latitude
        {
            // Typed as double?, yet InitializeAllFields stores 0 here, so after initialization
            // this reads 0, not null.
            get => GetField<double?>();
            set => SetField(value);
        }
        [Field("Longitude")]
        public double? Longitude
        {
            get => GetField<double?>();
            set => SetField(value);
        }
        [Field("ReferencedEntities")]
        public IList<Guid> ReferencedEntities
        {
            // Read and written as a whole list of entity Guids through the array helpers.
            get => GetFieldArray<Guid>();
            set => SetFieldArray(value);
        }

        public ModifiedIncidentEvent()
        {

        }

        public override void InitializeAllFields()
        {
            base.InitializeAllFields();
            SetField("IncidentId", Guid.Empty);
            SetField("IncidentNote", "");
            SetField("IncidentTimestamp", DateTime.MinValue);
            SetField("IncidentTitle", "");
            SetField("IsDeleted", false);
            // Both coordinates start at 0D, so a freshly initialized event reports the position 0,
            // 0 rather than an absent one.
            SetField("Latitude", 0D);
            SetField("Longitude", 0D);
            // ReferencedEntities starts as an empty list rather than being left unset.
            SetFieldArray("ReferencedEntities", new List<Guid>());
        }
    }
}

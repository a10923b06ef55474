/*
 * Defines an event whose payload is a single Datum: a source's data type and role, a UTC
 * timestamp, free-form string parameters, a location and a nested key. Each property reads and
 * writes a named field through FieldObject helpers. InitializeAllFields gives every field an empty
 * default and builds nested objects from the inside out: a Datum creates and initializes its
 * Coordinate and DatumKey before storing them, and the event then does the same with its Datum
 * after its base fields are set.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using static Lantedor.Sdk.Rest.Client.Client.Model.MapEntity;
using Lantedor.Sdk.Rest.Client.Helpers;
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Client.Event
{
    [Event("CorrelationEvent")]
    public class CorrelationEvent : RoutableEvent, ICorrelationEvent
    {
        [Field("Datum")]
        public IDatum DatumValue
        {
            // Datum is named as the concrete type to read the field into, and the value is handed
            // out as IDatum.
            get { return GetFieldObject<Datum, IDatum>(); }
            set { SetFieldObject(value); }
        }
        public CorrelationEvent() { }

        public override void InitializeAllFields()
        {
            // Base fields are set first, then the Datum field is added. A new Datum is initialized
            // before it is stored, so none of its own fields is left unset.
            base.InitializeAllFields();
            var datum = new Datum();
            datum.InitializeAllFields();
            SetFieldObject("Datum", datum);
        }

        /// <summary>
        /// Key part of a Datum. It holds SourceId, SourceRole and DataType fields of its own,
        /// separate from the fields of the same names on Datum, and nothing here keeps the two sets
        /// in step.
        /// </summary>
        public class DatumKey : FieldObject, IDatumKey
        {
            [Field("SourceId")]
            public string SourceId
            {
                get => GetField();
                set => SetField(value);
            }
            [Field("SourceRole")]
            public Guid SourceRole
            {
                get => GetField<Guid>();
                set => SetField(value);
            }
            [Field("DataType")]
            public Guid DataType
            {
                get => GetField<Guid>();
                set => SetField(value);
            }

            public override void InitializeAllFields()
            {
                // Defaults are an empty string and Guid.Empty, the same values Datum gives its own
                // fields of these names.
                SetField("SourceId", "");
                SetField("SourceRole", Guid.Empty);
                SetField("DataType", Guid.Empty);
            }
        }
        public class Datum : FieldObject, IDatum
        {
            [Field("DataType")]
            public Guid DataType
            {
                get => GetField<Guid>();
                set => SetField(value);
            }
            [Field("SourceId")]
            public string SourceId
            {
                get => GetField();
                set => SetField(value);
            }
            [Field("SourceRole")]
            public Guid SourceRole
            {
                get => GetField<Guid>();
                set => SetField(value);
            }
            [Field("TimestampUtc")]
            public DateTime TimestampUtc
            {
                get => GetField<DateTime>();
                set => SetField(value);
            }
            [Field("AdditionalParameters")]
            public IDictionary<string, string> AdditionalParameters
            {
                get => GetFieldDictionary<string, string>();
                set => SetFieldDictionary(value);
            }
            [Field("Location")]
            public ICoordinate Location
            {
                get => GetFieldObject<Coordinate, ICoordinate>();
                set => SetFieldObject(value);
            }
            [Field("DatumKey")]
            public IDatumKey DatumKeyValue
            {
                get => GetFieldObject<DatumKey, IDatumKey>();
                set => SetFieldObject(value);
            }

            /// <summary>
            /// Scalars get empty defaults, with TimestampUtc set to DateTime.MinValue, and
            /// AdditionalParameters starts as an empty dictionary rather than null. Location and
            /// DatumKey are each built and initialized before they are stored.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField("DataType", Guid.Empty);
                SetField("SourceId", "");
                SetField("SourceRole", Guid.Empty);
                SetField("TimestampUtc", DateTime.MinValue);
                SetFieldDictionary("AdditionalParameters", new Dictionary<string, string>());
                var coordinate = new Coordinate();
                coordinate.InitializeAllFields();
                SetFieldObject("Location", coordinate);

                var key = new DatumKey();
                key.InitializeAllFields();
                SetFieldObject("DatumKey", key);
            }
        }
    }
}

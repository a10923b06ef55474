using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using System;
using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Event
{
    /// <summary>
    /// Base class for all access control events.
    /// </summary>
    public class AccessEvent : TimezoneEvent, IAccessEvent
    {
        /// <summary> Cardholder guid </summary>
        [Field("Cardholder")]
        public Guid Cardholder
        {
            // The string key matches the Field attribute name; renaming one without the other
            // would split the property from its stored value.
            get => GetField<Guid>("Cardholder");
            set => SetField(value, "Cardholder");
        }

        /// <summary> Cardholder description </summary>
        [Field("CardholderDesc")]
        public string CardholderDesc
        {
            get => GetField("CardholderDesc");
            set => SetField(value, "CardholderDesc");
        }

        /// <summary> Cardholder Type </summary>
        [Field("CardholderType")]
        public string CardholderType
        {
            get => GetField("CardholderType");
            set => SetField(value, "CardholderType");
        }

        /// <summary> Credentials used to make the access attempt </summary>
        [Field("Credentials")]
        public IList<Guid> Credentials
        {
            // Read and written as an array field, unlike the single-value fields around it, so the
            // string key must match the one used in InitializeAllFields.
            get => GetFieldArray<Guid>("Credentials");
            set => SetFieldArray(value, "Credentials");
        }

        /// <summary> Side of the door who made the access attempt </summary>
        [Field("DoorSideGuid")]
        public Guid DoorSideGuid
        {
            get => GetField<Guid>("DoorSideGuid");
            set => SetField(value, "DoorSideGuid");
        }

         /// <summary> Door side description </summary>
        [Field("DoorSideGuidDesc")]
        public string DoorSideGuidDesc
        {
            get => GetField("DoorSideGuidDesc");
            set => SetField(value, "DoorSideGuidDesc");
        }
         /// <summary> Door Side Type </summary>
        [Field("DoorSideGuidType")]
        public string DoorSideGuidType
        {
            get => GetField("DoorSideGuidType");
            set => SetField(value, "DoorSideGuidType");
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public AccessEvent() : base()
        { }

        /// <summary>
        /// Initialize all fields
        /// </summary>
        public override void InitializeAllFields()
        {
            // Base fields are set first so this event's defaults are layered on top of the
            // inherited ones rather than being overwritten by them.
            base.InitializeAllFields();
            // Guid.Empty marks that no cardholder is set yet; the description and type fields
            // below start as empty strings for the same reason.
            SetField("Cardholder", Guid.Empty);
            SetField("CardholderDesc", "");
            SetField("CardholderType", "");
            // An empty list rather than null, so a freshly initialized event reports no
            // credentials instead of a missing field.
            SetFieldArray<Guid>("Credentials", new List<Guid>());
            SetField("DoorSideGuid", Guid.Empty);
            SetField("DoorSideGuidDesc", "");
            SetField("DoorSideGuidType", "");
        }
    }
}

using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Event
{
    /// <summary>
    /// Exposes credential and door-side values as typed properties over the inherited field store,
    /// keyed by the names in the Field attributes. Unlike the event classes here it carries no
    /// Event attribute.
    /// </summary>
    public class AccessPointCredentialStatusEvent : TimezoneEvent, IAccessPointCredentialStatusEvent
    {
        /// <summary>
		/// A globally unique identifier that identifies a credential entity.
		/// </summary>
		[Field("CredentialGuid")]
        public Guid CredentialGuid
        {
            get => GetField<Guid>();
            set => SetField(value);
        }

        /// <summary>
		/// A description of the corresponding field (See <see cref="CredentialGuid" />).
		/// Either for an enumeration value or for a guid.
		/// </summary>
		[Field("CredentialGuidDesc")]
        public string CredentialGuidDesc
        {
            get => GetField();
            set => SetField(value);
        }

        /// <summary>
		/// A globally unique identifier that identifies the door's side associated by this event.
		/// </summary>
		[Field("DoorSideGuid")]
        public Guid DoorSideGuid
        {
            get => GetField<Guid>();
            set => SetField(value);
        }

        /// <summary>
		/// A description of the corresponding field (See <see cref="DoorSideGuid" />).
		/// Either for an enumeration value or for a guid.
		/// </summary>
		[Field("DoorSideGuidDesc")]
        public string DoorSideGuidDesc
        {
            get => GetField();
            set => SetField(value);
        }

        /// <summary>
		/// The type of the door's side associated by this event.
		/// </summary>
		[Field("DoorSideGuidType")]
        public string DoorSideGuidType
        {
            get => GetField();
            set => SetField(value);
        }

        /// <summary>
        /// Initializes all fields to their default values.
        /// </summary>
        public override void InitializeAllFields()
        {
            // The base reset runs first so the timezone fields are set before this class adds its
            // own; all five keys match the Field attribute names above.
            base.InitializeAllFields();
            SetField("CredentialGuid", Guid.Empty);
            // Description and type strings reset to an empty string rather than null, so after a
            // reset they read as empty.
            SetField("CredentialGuidDesc", "");
            SetField("DoorSideGuid", Guid.Empty);
            SetField("DoorSideGuidDesc", "");
            SetField("DoorSideGuidType", "");
        }
    }
}

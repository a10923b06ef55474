using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Event
{
    /// <summary>
    /// Mirrors the access point credential status event, but its first guid names an access point
    /// instead of a credential. Like it, this class carries no Event attribute.
    /// </summary>
    public class CredentialStatusEvent : TimezoneEvent, ICredentialStatusEvent
    {
        /// <summary>
		/// A globally unique identifier that identifies an access point entity.
		/// </summary>
		[Field("AccessPointGuid")]
        public Guid AccessPointGuid
        {
            get => GetField<Guid>();
            set => SetField(value);
        }

        /// <summary>
		/// A description of the corresponding field (See <see cref="AccessPointGuid" />).
		/// Either for an enumeration value or for a guid.
		/// </summary>
		[Field("AccessPointGuidDesc")]
        public string AccessPointGuidDesc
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
            // Timezone fields are reset by the base first, then the five fields declared here.
            base.InitializeAllFields();
            SetField("AccessPointGuid", Guid.Empty);
            // Description and type strings reset to an empty string rather than null, matching the
            // field keys above.
            SetField("AccessPointGuidDesc", "");
            SetField("DoorSideGuid", Guid.Empty);
            SetField("DoorSideGuidDesc", "");
            SetField("DoorSideGuidType", "");
        }
    }
}

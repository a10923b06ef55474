using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using System;
using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Event
{
    /// <summary>
    /// Adds access point, credentials, door side and attempt flags to the cardholder field. It
    /// carries no Event attribute.
    /// </summary>
    public class CardholderAccessEvent : CardholderEvent, ICardholderAccessEvent
    {
        /// <summary>
		/// A globally unique identifier that identifies an access point entity associated with this event.
		/// </summary>
		[Field("AccessPoint")]
        public Guid AccessPoint
        {
            get => GetField<Guid>();
            set => SetField(value);
        }

        /// <summary>
		/// A collection of globally unique identifiers that identifies a credentials entity associated with this event.
		/// </summary>
		[Field("Credentials")]
        public IList<Guid> Credentials
        {
            // Credentials is read and written through the array accessors rather than GetField,
            // unlike the single-value properties.
            get => GetFieldArray<Guid>();
            set => SetFieldArray(value);
        }

        /// <summary>
		/// A globally unique identifier that identifies the door's side associated by this event.
		/// </summary>
		[Field("DoorSide")]
        public Guid DoorSide
        {
            get => GetField<Guid>();
            set => SetField(value);
        }

        /// <summary>
		/// A value indicating that the license plate number cardholder provided matches exactly with the credential number.
		/// </summary>
		[Field("LicensePlateExactMatch")]
        public bool LicensePlateExactMatch
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        /// <summary>
		/// A value indicating that the access control attempt was made under duress.
		/// </summary>
		[Field("UnderDuress")]
        public bool UnderDuress
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        /// <summary>
		/// A string indicating the pin tried if the access event is caused by a wrong pin.
		/// </summary>
		[Field("WrongPin")]
        public string WrongPin
        {
            get => GetField();
            set => SetField(value);
        }

        /// <summary>
        /// Initializes all fields to their default values.
        /// </summary>
        public override void InitializeAllFields()
        {
            // Cardholder is reset by the base first, then the fields declared here.
            base.InitializeAllFields();
            SetField("AccessPoint", Guid.Empty);
            // Credentials resets to a new empty list rather than null, so after a reset it holds
            // zero entries.
            SetFieldArray("Credentials", new List<Guid>());
            SetField("DoorSide", Guid.Empty);
            // Both flags reset to false and WrongPin to an empty string.
            SetField("LicensePlateExactMatch", false);
            SetField("UnderDuress", false);
            SetField("WrongPin", "");
        }
    }
}

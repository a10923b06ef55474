using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Event
{
    /// <summary>
    /// The Event attribute binds this class to the AccessUnknownCredential event name.
    /// </summary>
    [Event("AccessUnknownCredential")]
    public class AccessUnknownCredentialEvent : AccessEvent, IAccessUnknownCredentialEvent
    {
        /// <summary>
		/// A numeric value the represents a number of bits used to teach a credential.
		/// </summary>
		[Field("BitLength")]
        public uint BitLength
        {
            get => GetField<uint>();
            set => SetField(value);
        }

        /// <summary>
		/// A globally unique identifier that identifies a card format entity.When the card is not taught and a CardFormat is acquired through the reader and its reader rules, that card format is used to display the card in Security Center.It uses that card format to mask the card number. If no CardFormat is acquired, the None card format is used to display the card.
		/// </summary>
		[Field("CardFormat")]
        public Guid CardFormat
        {
            get => GetField<Guid>();
            set => SetField(value);
        }

        /// <summary>
		/// A fused string from the combination of credential string and one or many credential integers. If only an integer or string was provided, it won't be prefixed with the other's separator.
		/// </summary>
		[Field("CredentialType")]
        public string CredentialType
        {
            get => GetField();
            set => SetField(value);
        }

        /// <summary>
		/// A unique credential identifier (usually a fused string from the combination of a credential string and one or many credential integers).
		/// </summary>
		[Field("UniqueID")]
        public string UniqueID
        {
            get => GetField();
            set => SetField(value);
        }

        /// <summary>
        /// Initializes all fields to their default values.
        /// </summary>
        public override void InitializeAllFields()
        {
            // Base fields are reset first, then the four fields declared here, keyed by the names
            // in the Field attributes.
            base.InitializeAllFields();
            // BitLength is the only field here stored as null rather than a typed default, even
            // though its property reads it as a uint, so its reset value is left to GetField.
            // CardFormat resets to Guid.Empty and the strings to empty.
            SetField("BitLength", null);
            SetField("CardFormat", Guid.Empty);
            SetField("CredentialType", "");
            SetField("UniqueID", "");
        }
    }
}

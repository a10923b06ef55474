using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Event
{
    /// <summary>
    /// Base type for the cardholder events here, adding the Cardholder guid to the timezone fields.
    /// </summary>
    public class CardholderEvent : TimezoneEvent, ICardholderEvent
    {
        /// <summary>
		/// A globally unique identifier that identifies a cardholder entity associated to this event.
		/// </summary>
		[Field("Cardholder")]
        public Guid Cardholder
        {
            get => GetField<Guid>();
            set => SetField(value);
        }

        /// <summary>
        /// Initializes all fields to their default values.
        /// </summary>
        public override void InitializeAllFields()
        {
            base.InitializeAllFields();
            // Reset runs after the timezone base, so every derived class sees Cardholder as
            // Guid.Empty before it sets its own fields.
            SetField("Cardholder", Guid.Empty);
        }
    }
}

using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Event
{
    /// <summary>
    /// The Event attribute binds this class to the CardholderAntipassback name.
    /// </summary>
    [Event("CardholderAntipassback")]
    public class CardholderAntipassbackEvent : CardholderEvent, ICardholderAntipassbackEvent
    {
        /// <summary>
		/// A globally unique identifier that identifies an area direction entity.
		/// </summary>
		[Field("AreaDirectionGuid")]
        public Guid AreaDirectionGuid
        {
            get => GetField<Guid>();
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
        /// Initializes all fields to their default values.
        /// </summary>
        public override void InitializeAllFields()
        {
            // The cardholder field is reset by the base, then both guids here go to Guid.Empty.
            base.InitializeAllFields();
            SetField("AreaDirectionGuid", Guid.Empty);
            SetField("DoorSideGuid", Guid.Empty);
        }
    }
}

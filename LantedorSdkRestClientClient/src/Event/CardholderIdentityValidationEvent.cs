using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Event
{
    /// <summary>
    /// Shared base for validation events that adds access point, area, door, door side and unit
    /// guids. The grant confirmation event derives from it.
    /// </summary>
    public class CardholderIdentityValidationEvent : CardholderEvent, ICardholderIdentityValidationEvent
    {
        /// <summary>
		/// A globally unique identifier that identifies an access point entity.
		/// </summary>
		[Field("AccessPoint")]
        public Guid AccessPoint
        {
            get => GetField<Guid>();
            set => SetField(value);
        }

        /// <summary>
		/// A globally unique identifier that identifies an area entity.
		/// </summary>
		[Field("Area")]
        public Guid Area
        {
            get => GetField<Guid>();
            set => SetField(value);
        }

        /// <summary>
		/// A globally unique identifier that identifies a door entity.
		/// </summary>
		[Field("Door")]
        public Guid Door
        {
            get => GetField<Guid>();
            set => SetField(value);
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
		/// A globally unique identifier that identifies a unit entity.
		/// </summary>
		[Field("Unit")]
        public Guid Unit
        {
            get => GetField<Guid>();
            set => SetField(value);
        }

        /// <summary>
        /// Initializes all fields to their default values.
        /// </summary>
        public override void InitializeAllFields()
        {
            // Base reset comes first so the inherited fields are in place before the five guids
            // below.
            base.InitializeAllFields();
            // All five location guids reset to Guid.Empty. Subclasses call this before resetting
            // their own fields.
            SetField("AccessPoint", Guid.Empty);
            SetField("Area", Guid.Empty);
            SetField("Door", Guid.Empty);
            SetField("DoorSide", Guid.Empty);
            SetField("Unit", Guid.Empty);
        }
    }
}

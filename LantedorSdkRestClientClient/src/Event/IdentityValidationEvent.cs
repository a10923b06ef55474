/*
 * Adds five entity ids to the TimezoneEvent fields: area, cardholder, door, door side and unit,
 * each stored as a Guid under the key its Field attribute names.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Event
{
    public class IdentityValidationEvent : TimezoneEvent, IIdentityValidationEvent
    {
        [Field("Area")]
        public Guid Area
        {
            get => GetField<Guid>();
            set => SetField(value);
        }

        [Field("Cardholder")]
        public Guid Cardholder
        {
            get => GetField<Guid>();
            set => SetField(value);
        }

        [Field("Door")]
        public Guid Door
        {
            get => GetField<Guid>();
            set => SetField(value);
        }

        [Field("DoorSide")]
        public Guid DoorSide
        {
            get => GetField<Guid>();
            set => SetField(value);
        }

        [Field("Unit")]
        public Guid Unit
        {
            get => GetField<Guid>();
            set => SetField(value);
        }

        /// <summary>
        /// The TimezoneEvent defaults are set first, so this class only adds its own keys; each of
        /// the five ids then starts as Guid.Empty under the same key its property reads.
        /// </summary>
        public override void InitializeAllFields()
        {
            base.InitializeAllFields();
            SetField("Area", Guid.Empty);
            SetField("Cardholder", Guid.Empty);
            SetField("Door", Guid.Empty);
            SetField("DoorSide", Guid.Empty);
            SetField("Unit", Guid.Empty);
        }
    }
}

/*
 * Extends a cardholder event with the settable ids of the access point, area, door, door side and
 * unit it concerns.
 */
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of CardholderIdentityValidationEvent its callers use.</summary>
    public interface ICardholderIdentityValidationEvent : ICardholderEvent
    {
        Guid AccessPoint { get; set; }
        Guid Area { get; set; }
        Guid Door { get; set; }
        Guid DoorSide { get; set; }
        Guid Unit { get; set; }
        void InitializeAllFields();
    }
}

/*
 * An event with a time zone that names, by Guid, the area, cardholder, door, door side and unit it
 * concerns.
 */
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of IdentityValidationEvent its callers use.</summary>
    public interface IIdentityValidationEvent : ITimezoneEvent
    {
        Guid Area { get; set; }
        Guid Cardholder { get; set; }
        Guid Door { get; set; }
        Guid DoorSide { get; set; }
        Guid Unit { get; set; }
        void InitializeAllFields();
    }
}

using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of CardholderAntipassbackEvent its callers use.</summary>
    public interface ICardholderAntipassbackEvent : ICardholderEvent
    {
        Guid DoorSideGuid { get; set; }
        void InitializeAllFields();
    }
}

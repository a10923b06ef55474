using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of CardholderEvent its callers use.</summary>
    public interface ICardholderEvent : ITimezoneEvent
    {
        Guid Cardholder { get; set; }
        void InitializeAllFields();
    }
}

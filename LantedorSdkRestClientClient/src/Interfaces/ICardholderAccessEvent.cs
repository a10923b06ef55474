/*
 * Extends a cardholder event with the access point, the door side, the list of credential ids and
 * a flag for access under duress.
 */
using System;
using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of CardholderAccessEvent its callers use.</summary>
    public interface ICardholderAccessEvent : ICardholderEvent
    {
        Guid AccessPoint { get; set; }
        IList<Guid> Credentials { get; set; }
        Guid DoorSide { get; set; }
        bool UnderDuress { get; set; }
        void InitializeAllFields();
    }
}

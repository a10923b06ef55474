/*
 * A timezone event for an LPR hit. It carries its own Guid, an LprRuleId Guid, hit type, color and
 * XML attributes as strings, and two ILprReadEvent slots in Read1 and Read2.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Sdk.Rest.Client.Client.Model;
using System;
using Lantedor.Sdk.Rest.Client.Attributes;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    [GeneratedInterface(ClassBase = typeof(FieldObject))]
    public interface ILprHitEvent : ITimezoneEvent
    {
        #region Properties 
        string AttributesXml { get; set; }

        string DefaultColor { get; set; }

        string HitType { get; set; }

        Guid Id { get; set; }

        bool IsProtected { get; set; }

        bool IsRealTime { get; set; }

        Guid LprRuleId { get; set; }

        ILprReadEvent Read1 { get; set; }

        ILprReadEvent Read2 { get; set; }
        #endregion
    }
}

/*
 * Carries dynamic content: lists of attached entity ids, forwarded recipient ids and urls, a
 * context string, and a priority held in one byte, so from 0 to 255.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using System;
using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of DynamicContentInfo its callers use.</summary>
    public interface IDynamicContentInfo : IFieldObject
    {
        IList<Guid> AttachedEntities { get; set; }
        string Context { get; set; }
        IList<Guid> ForwardedRecipients { get; set; }
        byte Priority { get; set; }
        IList<string> Urls { get; set; }
        void InitializeAllFields();
    }
}

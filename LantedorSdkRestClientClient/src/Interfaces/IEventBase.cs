/*
 * Holds the base fields of an event: a context id, the event type, the source entity with its
 * description and type, and a timestamp. It also declares ToString and InitializeAllFields.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of EventBase its callers use.</summary>
    public interface IEventBase : IFieldObject
    {
        Guid ContextId { get; set; }
        string EventType { get; set; }
        Guid SourceEntity { get; set; }
        string SourceEntityDesc { get; set; }
        string SourceEntityType { get; set; }
        DateTime Timestamp { get; set; }
        string ToString();
        void InitializeAllFields();
    }
}

/*
 * An event with timezone and routing that carries a custom event id and a text message.
 */
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface ICustomPayloadEvent : ITimezoneEvent, IRoutableEvent
    {
        int CustomEventId { get; set; }
        string Message { get; set; }
    }
}

using System;

namespace Lantedor.Sdk.Rest.Client.Attributes
{
    /// <summary>
    /// Names the server event type an event class is read from.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public class EventAttribute : Attribute
    {
        public EventAttribute(string eventType)
        {
            EventType = eventType;
        }

        public string EventType { get; }
    }
}

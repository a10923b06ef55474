/*
 * Defines a custom event with a numeric id and a text message on top of the TimezoneEvent fields.
 * The class is registered under the event name CustomEvent, not its own type name, and its two
 * fields default to 0 and an empty string.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Client.Event
{
    [Event("CustomEvent")]
    public class CustomPayloadEvent : TimezoneEvent, ICustomPayloadEvent
    {
        [Field("CustomEventId")]
        public int CustomEventId
        {
            get => GetField<int>();
            set => SetField(value);
        }
        [Field("Message")]
        public string Message
        {
            get => GetField();
            set => SetField(value);
        }
        public CustomPayloadEvent() { }

        public override void InitializeAllFields()
        {
            base.InitializeAllFields();
            SetField("CustomEventId", 0);
            SetField("Message", "");
        }
    }
}

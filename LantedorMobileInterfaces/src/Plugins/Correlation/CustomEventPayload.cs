using System;
using Newtonsoft.Json;

namespace Lantedor.Plugins.Correlation
{
    /// <summary>
    /// The message of a custom event sent by a correlation data source: the data type and the
    /// datum as JSON.
    /// </summary>
    public class CustomEventPayload
    {
        public Guid Type { get; set; }

        public string Payload { get; set; }

        public string Description { get; set; }

        public string Address { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        /// <summary>
        /// False when the message is not a payload of a data type.
        /// </summary>
        public static bool TryDeserialize(string message, out CustomEventPayload payload)
        {
            payload = null;
            if (string.IsNullOrEmpty(message))
                return false;

            try
            {
                payload = JsonConvert.DeserializeObject<CustomEventPayload>(message);
            }
            catch (JsonException)
            {
                payload = null;
            }

            return payload != null && payload.Type != Guid.Empty && payload.Payload != null;
        }
    }
}

/*
 * Serializes string values verbatim: CanConvert accepts only the string type, ReadJson returns the
 * reader's current value unchanged, and WriteJson writes the string as raw JSON without quoting or
 * escaping, so it must already hold valid JSON.
 */
using Newtonsoft.Json;
using System;

namespace Lantedor.Mobile.Windows.Controls.Maps.Javascript
{

    public class PlainJsonStringConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(string);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return reader.Value;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteRawValue((string)value);
        }
    }
}

/*
 * Parses a JSON string as an array or as an object without letting parse errors escape; each
 * overload returns false with a null result instead.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Helpers
{
    internal static class JSONHelper
    {
        public static bool TryParse(string body, out JArray outReturn)
        {
            try
            {
                // Valid JSON of the other kind, such as an object passed to the JArray overload,
                // also lands in the catch and yields false.
                outReturn = JArray.Parse(body);
                return true;
            }
            catch (JsonException)
            {
                outReturn = null;
                return false;
            }
        }
        public static bool TryParse(string body, out JObject outReturn)
        {
            try
            {
                outReturn = JObject.Parse(body);
                return true;
            }
            catch (JsonException)
            {
                outReturn = null;
                return false;
            }
        }
    }
}

/*
 * Extension helpers for reading and writing the properties of a JObject without regard to key
 * case. The typed Select*Token methods all go through SelectTokenIgnoreCase and return null when
 * the key is absent or holds JSON null. AddOrUpdate and RemoveTokenIgnoreCase use the same
 * case-insensitive matching to change an object in place. ToSafeValue converts a single token and
 * treats empty strings and nulls as the default of the target type. ToStringAndClear serializes an
 * array and then empties it.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Helpers
{
    public static class NewtonsoftExtensions
    {
        /// <summary>
        /// Lowercases both the path and each key and returns the first match in property order, so
        /// "name" finds "Name". The path is one property name, not a JSON path, and objToken must
        /// be a JObject.
        /// </summary>
        public static JToken SelectTokenIgnoreCase(this JToken objToken, string path)
        {
            var obj = objToken as JObject;
            path = path.ToLower();
            foreach (var e in obj)
            {
                if (e.Key.ToLower() == path)
                {
                    return e.Value;
                }
            }
            return null;
        }

        public static void RemoveTokenIgnoreCase(this JToken objToken, string path)
        {
            var obj = objToken as JObject;
            path = path.ToLower();

            // Keeps the key's stored spelling, because JObject.Remove matches keys
            // case-sensitively. Only the first matching key is removed.
            string key = null;
            foreach (var e in obj)
            {
                if (e.Key.ToLower() == path)
                {
                    key = e.Key;
                    break;
                }
            }

            if (key != null)
            {
                obj.Remove(key);
            }
        }

        public static Guid? SelectGuidToken(this JToken objToken, string tokenId)
        {
            Guid token = Guid.Empty;
            JToken jtoken = objToken.SelectTokenIgnoreCase(tokenId);
            if (jtoken == null || jtoken.Type == JTokenType.Null)
                return null;
            // Tokens of any type are parsed from their ToString text. Text that is not a GUID
            // gives null instead of throwing.
            if (!Guid.TryParse(jtoken.ToString(), out token))
                return null;
            return token;
        }

        public static string SelectStringToken(this JToken objToken, string tokenId)
        {
            JToken jtoken = objToken.SelectTokenIgnoreCase(tokenId);
            if (jtoken == null || jtoken.Type == JTokenType.Null)
                return null;
            return jtoken.ToString();
        }

        public static bool? SelectBoolToken(this JToken objToken, string tokenId)
        {
            JToken jtoken = objToken.SelectTokenIgnoreCase(tokenId);
            if (jtoken == null || jtoken.Type == JTokenType.Null)
                return null;
            // Unlike the GUID case, a token that cannot convert to bool makes Value throw rather
            // than return null.
            return jtoken.Value<bool>();
        }

        public static int? SelectIntToken(this JToken objToken, string tokenId)
        {
            JToken jtoken = objToken.SelectTokenIgnoreCase(tokenId);
            if (jtoken == null || jtoken.Type == JTokenType.Null)
                return null;
            return jtoken.Value<int>();
        }

        public static long? SelectLongToken(this JToken objToken, string tokenId)
        {
            JToken jtoken = objToken.SelectTokenIgnoreCase(tokenId);
            if (jtoken == null || jtoken.Type == JTokenType.Null)
                return null;
            return jtoken.Value<long>();
        }

        public static double? SelectDoubleToken(this JToken objToken, string tokenId)
        {
            JToken jtoken = objToken.SelectTokenIgnoreCase(tokenId);
            if (jtoken == null || jtoken.Type == JTokenType.Null)
                return null;
            return jtoken.Value<double>();
        }

        public static JObject SelectJObjectToken(this JToken objToken, string tokenId)
        {
            JToken jtoken = objToken.SelectTokenIgnoreCase(tokenId);
            if (jtoken == null || jtoken.Type == JTokenType.Null)
                return null;

            // Going through the text gives a new JObject that is detached from objToken. It also
            // accepts a string token that holds object text, and an empty string yields null.
            var jstring = jtoken.ToString();
            if (String.IsNullOrEmpty(jstring))
            {
                return null;
            }
            else
            {
                return JObject.Parse(jtoken.ToString());
            }
        }

        public static JArray SelectJArrayToken(this JToken objToken, string tokenId)
        {
            JToken jtoken = objToken.SelectTokenIgnoreCase(tokenId);
            if (jtoken == null || jtoken.Type == JTokenType.Null)
                return null;
            // A string token that holds array text is parsed here as well.
            return JArray.Parse(jtoken.ToString());
        }

        public static byte[] SelectByteArrayToken(this JToken objToken, string tokenId)
        {
            JToken jtoken = objToken.SelectTokenIgnoreCase(tokenId);
            if (jtoken == null || jtoken.Type == JTokenType.Null)
                return null;
            return jtoken.Value<byte[]>();
        }

        public static DateTime? SelectDateTimeToken(this JToken objToken, string tokenId)
        {
            JToken jtoken = objToken.SelectTokenIgnoreCase(tokenId);
            if (jtoken == null || jtoken.Type == JTokenType.Null)
                return null;
            return jtoken.Value<DateTime>();
        }

        public static void AddOrUpdate(this JObject obj, string key, JToken value)
        {
            // Matching ignores case, but Add uses key as given. For example, if obj has "Name",
            // AddOrUpdate("name", v) replaces the value under "Name" in place. A property holding
            // JSON null counts as present and is replaced.
            JToken jtoken = obj.SelectTokenIgnoreCase(key);
            if (jtoken == null)
            {
                obj.Add(key, value);
            }
            else
            {
                jtoken.Replace(value);
            }
        }

        public static T ToSafeValue<T>(this JToken objToken)
        {
            Type type = typeof(T);
            // String targets are returned without the checks below, so an empty string stays "".
            if (type == typeof(String))
                return objToken.Value<T>();

            // For a non-string T, an empty string gives default(T) instead of going to ToObject.
            // For example, "" read as int? gives null, and read as int gives 0.
            if (objToken.Type == JTokenType.String)
            {
                string strValue = objToken.Value<string>();
                if (strValue.Length == 0)
                    return default(T);
            }
            if (objToken.Type == JTokenType.Null)
                return default(T);

            return objToken.ToObject<T>();
        }

        public static String ToStringAndClear(this JArray array, Formatting formatting = Formatting.None)
        {
            // Serializing happens before Clear, so the returned text holds the items and the array
            // is left empty for reuse.
            var res = JsonConvert.SerializeObject(array, formatting);
            array.Clear();
            return res;
        }
    }
}

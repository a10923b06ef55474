/*
 * Builds the query string of a URL by appending name=value pairs to a shared StringBuilder. Each
 * method skips empty or null input. Before a pair it adds '&' unless the builder ends in '?', so
 * calls can be made in any order after the '?'.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Text;

namespace Lantedor.Sdk.Rest.Client.Helpers
{
    /// <summary>
    /// Appends query parameters to sb. sb must not be empty, since its last character is read, and
    /// it should end with '?' or a previous parameter. Values are URL encoded, each list item on
    /// its own, so the separators between them stay as they are.
    /// </summary>
    public static class QueryHelper
    {
        /// <summary>
        /// Appends one pair whose value is a comma-separated list. For example, "x?" with ids {1,
        /// 2} becomes "x?ids=1,2". An empty list adds nothing.
        /// </summary>
        public static void BuildElemList<T>(ref StringBuilder sb, string fieldName, ICollection<T> list)
        {
            if (list.Count > 0)
            {
                int cpt = 0;

                if (sb[sb.Length - 1] != '?')
                {
                    sb.Append("&");
                }

                sb.Append(fieldName + "=");

                foreach (var item in list)
                {
                    if (cpt > 0)
                    {
                        sb.Append("," + Uri.EscapeDataString($"{ item }"));
                    }
                    else
                    {
                        sb.Append(Uri.EscapeDataString($"{ item }"));
                    }

                    cpt++;
                }
            }
        }


        public static void BuildElemDictionary<U, V>(ref StringBuilder sb, string fieldName, IDictionary<U, V> dic)
        {
            if (dic.Count > 0)
            {
                if (sb[sb.Length - 1] != '?')
                {
                    sb.Append("&");
                }

                // The whole dictionary becomes one compact JSON object and is escaped as a single
                // value. For example, {a:1} becomes {"a":1} before escaping.
                string jsonString = JObject.FromObject(dic).ToString(Formatting.None);

                sb.Append(fieldName + "=" + Uri.EscapeDataString(jsonString));
            }
        }

        public static void BuildElem(ref StringBuilder sb, string fieldName, string value)
        {
            // Null and empty strings are both skipped, so an empty value can never be sent.
            if (!String.IsNullOrEmpty(value))
            {
                if (sb[sb.Length - 1] != '?')
                {
                    sb.Append("&");
                }

                sb.Append(fieldName + "=" + Uri.EscapeDataString(value));
            }
        }


        public static void BuildNullableElem<T>(ref StringBuilder sb, string fieldName, T? value) where T : struct
        {

            if (value != null)
            {
                if (sb[sb.Length - 1] != '?')
                {
                    sb.Append("&");
                }

                // DateTime values use the round-trip "o" format so that the time zone offset and
                // the fractional seconds are kept. Other structs use their default string form.
                if (value.Value.GetType() == typeof(DateTime))
                {
                    var date = (DateTime)(object)value.Value;
                    sb.Append(fieldName + "=" + Uri.EscapeDataString(date.ToString("o")));
                }
                else
                {
                    sb.Append($"{fieldName}=" + Uri.EscapeDataString($"{ value.Value }"));
                }
            }

        }

        public static void BuildFieldObjectElem<T>(ref StringBuilder sb, string fieldName, T value) where T : IFieldObject
        {
            if (value != null)
            {
                if (sb[sb.Length - 1] != '?')
                {
                    sb.Append("&");
                }

                // The element is serialized to compact JSON and escaped as one value.
                string jsonString = value.ToJson().ToString(Formatting.None);
                sb.Append(fieldName + "=" + Uri.EscapeDataString(jsonString));
            }
        }

        public static void BuildFieldObjectList<T>(ref StringBuilder sb, string fieldName, ICollection<T> list) where T : IFieldObject
        {
            if (list.Count > 0)
            {
                if (sb[sb.Length - 1] != '?')
                {
                    sb.Append("&");
                }

                // The brackets and the commas between elements stay unescaped, and each element's
                // JSON is escaped separately. For example, two elements give name=[e1,e2] with e1
                // and e2 encoded.
                sb.Append(fieldName + "=[");

                bool first = true;
                foreach (var item in list)
                {
                    if (!first)
                        sb.Append(",");
                    first = false;
                    var jsonString = item.ToJson().ToString(Formatting.None);
                    sb.Append(Uri.EscapeDataString(jsonString));
                }
                sb.Append("]");
            }
        }
    }
}

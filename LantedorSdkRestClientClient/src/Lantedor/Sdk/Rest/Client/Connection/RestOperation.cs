/*
 * Holds the HTTP verb, the relative URI and an optional JSON body of one REST call.
 */
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Connection
{
    public class RestOperation
    {
        public string Verb { get; set; }
        public virtual string Uri { get; set; }
        public JObject Body { get; set; }
    }
}

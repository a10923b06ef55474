/*
 * Holds one reply of the server and turns its body into JSON on demand. A reply comes from a web
 * response, which reads either image bytes or the text body and picks the logon result and
 * password constraints from the headers or the body. It can also come from a status alone, from a
 * call that got no reply, or from the JSON that ToJson writes. The getters parse Body again on
 * every call, so a body that does not parse throws from them, while TryBody and
 * TryGetFieldFromResponse give null or false instead. RestResponseException wraps a reply as an
 * error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Connection
{
    /// <summary>
    /// A reply of the server: its status and its JSON body. A list comes as a JSON array, or as the array under "Results".
    /// </summary>
    public class RestResponse : IRestResponse
    {
        public RestResponse()
            : this(HttpStatusCode.OK)
        {
        }

        public RestResponse(HttpStatusCode statusCode, bool error = false, string body = null)
        {
            StatusCode = statusCode;
            // The error argument is stored in Cancelled.
            Cancelled = error;
            Body = body;
        }

        /// <summary>A call that got no reply.</summary>
        public RestResponse(WebExceptionStatus status)
            : this(HttpStatusCode.ServiceUnavailable)
        {
            WebExceptionStatus = status;
        }

        public RestResponse(WebResponse webResponse)
        {
            var http = webResponse as HttpWebResponse;
            // A response that is not HTTP counts as 200.
            StatusCode = http?.StatusCode ?? HttpStatusCode.OK;
            Headers = webResponse.Headers;
            ContentType = webResponse.ContentType;
            if (ContentType?.StartsWith("image/") == true)
            {
                // An image reply keeps its bytes.
                using (var buffer = new MemoryStream())
                {
                    webResponse.GetResponseStream().CopyTo(buffer);
                    ImageBuffer = buffer.ToArray();
                }
            }
            else
            {
                using (var reader = new StreamReader(webResponse.GetResponseStream()))
                {
                    Body = reader.ReadToEnd();
                }
            }
            // An image reply leaves Body null and a text reply leaves ImageBuffer null, so one of
            // them gives the length: bytes for an image, characters for text.
            ContentLength = ImageBuffer?.Length ?? Body.Length;
            // The LogonResult header wins; without it the field is looked up in a body that parses
            // to a JSON object, and a body that fails to parse gives null here rather than
            // throwing.
            LogonResult = Headers?["LogonResult"] ?? TryBody()?.SelectToken("LogonResult")?.ToString();
            PasswordConstraints = TryBody()?["PasswordConstraints"]?.ToObject<Client.Model.PasswordConstraints>();
        }

        public string Body { get; set; }
        public bool Cancelled { get; set; }
        public long ContentLength { get; set; }
        public string ContentType { get; set; }
        public WebHeaderCollection Headers { get; set; }
        public string LogonResult { get; set; }
        public IPasswordConstraints PasswordConstraints { get; set; }
        public HttpStatusCode StatusCode { get; set; }
        /// <summary>The bytes of an image reply; null for any other reply.</summary>
        public byte[] ImageBuffer { get; set; }
        /// <summary>
        /// Stays Success unless the no-reply constructor sets it.
        /// </summary>
        public WebExceptionStatus WebExceptionStatus { get; set; } = WebExceptionStatus.Success;

        /// <summary>
        /// Only 200, 201 and 204 count as success.
        /// </summary>
        public bool IsSuccess => StatusCode == HttpStatusCode.OK || StatusCode == HttpStatusCode.Created || StatusCode == HttpStatusCode.NoContent;

        private JToken Token => string.IsNullOrWhiteSpace(Body) ? null : JToken.Parse(Body);

        private JObject TryBody()
        {
            try
            {
                return Token as JObject;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public JObject Get() => Token as JObject;

        public T Get<T>()
        {
            var token = Token;
            return token == null ? default(T) : token.ToObject<T>();
        }

        public JArray GetArray()
        {
            var token = Token;
            // A top-level array is returned as it is, and an object gives its Results array. An
            // empty body, or an object whose Results is missing or not an array, gives a new empty
            // array. For example {"Results":[1,2]} gives [1,2], and {"Count":0} gives [].
            return token as JArray ?? token?["Results"] as JArray ?? new JArray();
        }

        /// <summary>
        /// Elements that are not objects are dropped.
        /// </summary>
        public List<JObject> GetList() => GetArray().OfType<JObject>().ToList();

        public T GetFieldFromResponse<T>(string field)
        {
            var token = Token?.SelectToken(field);
            // A JSON null gives the default of T, just as a missing field does.
            return token == null || token.Type == JTokenType.Null ? default(T) : token.ToObject<T>();
        }

        public List<T> GetListFieldFromResponse<T>(string field)
        {
            var token = Token?.SelectToken(field) as JArray;
            return token == null ? new List<T>() : token.Select(x => x.ToObject<T>()).ToList();
        }

        public bool TryGetFieldFromResponse<T>(string field, out T result)
        {
            result = default(T);
            try
            {
                var token = Token?.SelectToken(field);
                if (token == null)
                    return false;
                // A conversion that fails is caught below, and the method returns false with
                // result still at its default.
                result = token.ToObject<T>();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public JObject ToJson()
        {
            return new JObject { ["StatusCode"] = (int)StatusCode, ["Body"] = Body };
        }

        /// <summary>A reply written by ToJson, with the logon result when it carries one.</summary>
        public static RestResponse FromJson(JObject json)
        {
            // A missing StatusCode becomes status 0.
            return new RestResponse((HttpStatusCode)(json["StatusCode"]?.Value<int>() ?? 0), false, json["Body"]?.ToString())
            {
                LogonResult = json["LogonResult"]?.ToString()
            };
        }

        public override string ToString() => $"{(int)StatusCode} {StatusCode}: {Body}";
    }

    /// <summary>A call to the server that failed, with the reply it got.</summary>
    public class RestResponseException : Exception
    {
        public RestResponseException(RestResponse response, Exception innerException = null)
            : base(response?.ToString(), innerException)
        {
            Response = response;
        }

        /// <summary>
        /// A reply of another type is copied into a RestResponse from its status, its Cancelled
        /// flag and its body.
        /// </summary>
        public RestResponseException(IRestResponse response)
            : this(response as RestResponse ?? new RestResponse(response.StatusCode, response.Cancelled, response.Body))
        {
        }

        public RestResponse Response { get; }
    }
}

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System.Collections.Generic;
    using System.Net;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Response interface.
    /// </summary>
    public interface IRestResponse
    {
        /// <summary>
        /// Gets or sets the body of a REST response.
        /// </summary>
        string Body { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the operation was cancelled.
        /// </summary>
        bool Cancelled { get; set; }

        /// <summary>
        /// Gets or sets the ContentLength header.
        /// </summary>
        long ContentLength { get; set; }

        /// <summary>
        /// Gets or sets the ContentType header.
        /// </summary>
        string ContentType { get; set; }

        /// <summary>
        /// Gets or sets the collection of Headers.
        /// </summary>
        WebHeaderCollection Headers { get; set; }

        /// <summary>
        /// Gets or sets the error code when logging on failled.
        /// </summary>
        string LogonResult { get; set; }

        /// <summary>
        /// Gets or sets the password constraints object.
        /// </summary>
        IPasswordConstraints PasswordConstraints { get; set; }

        /// <summary>
        /// Gets or sets the status code of the operation.
        /// </summary>
        HttpStatusCode StatusCode { get; set; }

        /// <summary>
        /// Gets or sets the web exception code when web exception happens.
        /// </summary>
        WebExceptionStatus WebExceptionStatus { get; set; }

        /// <summary>
        /// Returns a JSON object (in a C# object form), from the response body.
        /// </summary>
        /// <returns>If the response body can be interpreted as a JSON object, the method will return it. Otherwise, it will throw a "Newtonsoft.Json.JsonReaderException: Invalid JavaScript property identifier character: .".</returns>
        JObject Get();

        /// <summary>
        /// Creates a T object from the response body.
        /// </summary>
        /// <typeparam name="T">Must implement IRestObject.</typeparam>
        /// <returns>T object.</returns>
        T Get<T>();

        /// <summary>
        /// Returns a JSON array (in a C# JObject form), from the response body.
        /// If the response body does not contain a valid Array (or is empty) this may raise a NullReferenceException.
        /// </summary>
        /// <returns>JArray.</returns>
        JArray GetArray();

        /// <summary>
        /// Returns a nested field item from the response body.
        /// </summary>
        /// <typeparam name="T">Any object (including anonymous type).</typeparam>
        /// <param name="field">The html path.</param>
        /// <returns>The item.</returns>
        T GetFieldFromResponse<T>(string field);

        /// <summary>
        /// Creates a <see cref="List{JObject}"/> object from the response body.
        /// </summary>
        /// <returns>A list of Rest Objects.</returns>
        List<JObject> GetList();

        /// <summary>
        /// Returns a nested field item from the response body.
        /// </summary>
        /// <typeparam name="T">Any object (including anonymous type).</typeparam>
        /// <param name="field">The html path.</param>
        /// <returns>The list.</returns>
        List<T> GetListFieldFromResponse<T>(string field);

        /// <summary>
        /// Returns the response body.
        /// </summary>
        /// <returns>A JSON representation of the response body.</returns>
        /// <exception cref="JsonReaderException">If the response body is not a JSON object, this exception will be thrown.</exception>
        JObject ToJson();

        /// <summary>
        /// Returns the response body.
        /// </summary>
        /// <returns>A string representation of the response body.</returns>
        /// <exception cref="JsonReaderException">If the response body is not a JSON object, this exception will be thrown.</exception>
        string ToString();

        /// <summary>
        /// Returns a nested field item from the response body.
        /// </summary>
        /// <typeparam name="T">Any object (including anonymous type).</typeparam>
        /// <param name="field">The html path.</param>
        /// <param name="result">The item.</param>
        /// <returns>True if succesfully retrieved.</returns>
        bool TryGetFieldFromResponse<T>(string field, out T result);
    }
}

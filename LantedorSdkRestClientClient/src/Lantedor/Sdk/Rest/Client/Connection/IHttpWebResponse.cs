namespace Lantedor.Sdk.Rest.Client.Connection
{
    using System.Net;

    /// <summary>
    /// Response from an HTTP request.
    /// </summary>
    /// <excludeFromDocs />
    public interface IHttpWebResponse
    {
        /// <summary>
        /// Gets the status of the response.
        /// </summary>
        HttpStatusCode StatusCode { get; }
    }
}

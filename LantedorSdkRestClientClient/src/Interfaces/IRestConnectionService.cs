namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using Lantedor.Sdk.Rest.Client.Connection;

    /// <summary>
    /// Defines a service that can connect to Security Center through the Rest API REST SDK.
    /// </summary>
    public interface IRestConnectionService : IRestService
    {
        /// <summary>
        /// Gets or sets a value indicating whether login should reuse the identity of the process that is running Security Desk (REST SDK connections only).
        /// </summary>
        bool AllowImpersonate { get; set; }

        /// <summary>
        /// Gets or sets the name of the server log to attribute API calls to (REST SDK connections only).
        /// </summary>
        string DebugAppName { get; set; }

        /// <summary>
        /// Gets the rest connection info.
        /// </summary>
        IRestConnection Rest { get; }

        /// <summary>
        /// Add a header to the httpClient
        /// </summary>
        /// <param name="headerKey"> The header name </param>
        /// <param name="headerValue"> The header value </param>
        /// <param name="normalized"> Whether the header key should be normalized </param>
        void AddAdditionalHeader(string headerKey, string headerValue, bool normalized = true);
    }
}

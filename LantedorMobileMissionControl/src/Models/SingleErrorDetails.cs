namespace Lantedor.Mobile.MissionControl.Models
{
    using Newtonsoft.Json;

    /// <summary>
    /// Returned by the incident API when an error occurs on a user action.
    /// </summary>
    public class SingleErrorDetails
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SingleErrorDetails"/> class.
        /// </summary>
        /// <param name="statusCode">
        /// The http StatusCode that triggered the error original error.
        /// </param>
        /// <param name="message">
        /// The message indicating the type of error.
        /// </param>
        /// <param name="details">
        /// More details about the error.
        /// </param>
        [JsonConstructor]
        public SingleErrorDetails(int statusCode, string message, string details)
        {
            // StatusCode is the HTTP status that came with the error response.
            StatusCode = statusCode;
            Message = message;
            // A null details value becomes an empty string, so Details is never null, while
            // Message can still be null.
            Details = details ?? string.Empty;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SingleErrorDetails"/> class.
        /// </summary>
        /// <param name="statusCode">
        /// The http StatusCode that triggered the error original error.
        /// </param>
        /// <param name="message">
        /// The message indicating the type of error.
        /// </param>
        public SingleErrorDetails(int statusCode, string message)
            : this(statusCode, message, string.Empty)
        {
        }

        /// <summary>
        /// Gets the http StatusCode that triggered the error original error.
        /// </summary>
        public int StatusCode { get; }

        /// <summary>
        /// Gets the message indicating the type of error.
        /// </summary>
        public string Message { get; }

        /// <summary>
        /// Gets more details about the error.
        /// </summary>
        public string Details { get; }
    }
}

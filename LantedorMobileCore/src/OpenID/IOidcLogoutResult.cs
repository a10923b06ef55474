namespace Lantedor.Mobile.Core.OpenID
{
    /// <summary>
    /// Interface for result of Oidc Logout.
    /// </summary>
    public interface IOidcLogoutResult
    {
        /// <summary>
        /// Gets or sets a return status to determine whether the call has been executed successfully
        /// </summary>
        bool IsError { get;}

        /// <summary>
        /// Gets or sets the error message if IsError is true.
        /// The error first line may matter for differenciating error
        /// </summary>
        string Error { get; }

        /// <summary>
        /// Gets or sets the response from the website
        /// </summary>
        string Response { get; }
    }
}

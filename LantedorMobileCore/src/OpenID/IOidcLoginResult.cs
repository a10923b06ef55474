namespace Lantedor.Mobile.Core.OpenID
{
    /// <summary>
    /// Interface for result of Oidc Login Sign in.
    /// </summary>
    public interface IOidcLoginResult
    {
        /// <summary>
        /// Gets or sets a return status to determine whether the call has been executed successfully
        /// </summary>
        bool IsError { get;}

        /// <summary>
        /// Gets or sets status to determine whether the sign in result is valid.
        /// This is used to not take into account auto deconnexion when pressing return button.
        /// </summary>
        bool IsResultValid { get; }

        /// <summary>
        /// Gets or sets the access token.
        /// </summary>
        string AccessToken { get; }

        /// <summary>
        /// Gets or sets the username.
        /// </summary>
        string Username { get; }

        /// <summary>
        /// Gets or sets the error message if IsError is true.
        /// The error first line may matter for differenciating error
        /// </summary>
        string Error { get; }

        /// <summary>
        /// Gets or sets a more detailled error. This is used to get more information for the digaostic
        /// </summary>
        string DetailedError { get; }
    }
}

/*
 * Login outcome wrapper over the OIDC client result: IsResultValid stays false only for an empty
 * instance or one built from a null LoginResult, while SetErrorState turns any instance into a
 * valid error result with a detailed message.
 */
using IdentityModel.OidcClient;
using System.Linq;

namespace Lantedor.Mobile.Core.OpenID
{
    internal class OidcLoginResult : IOidcLoginResult
    {
        public bool IsResultValid { get; private set; } = false;
        public bool IsError { get; private set; }
        public string AccessToken { get; private set; }
        public string Username { get; private set; }
        public string Error { get; private set; }
        public string DetailedError { get; private set; }

        internal OidcLoginResult()
        {
        }

        internal OidcLoginResult(LoginResult loginResult)
        {
            if (loginResult != null)
            {
                IsResultValid = true;
                IsError = loginResult.IsError;
                Error = loginResult.Error;
                AccessToken = loginResult.AccessToken;
                // Username is the value of the first claim on the user, whatever its type, or null
                // if there are none.
                Username = loginResult.User?.Claims?.FirstOrDefault()?.Value;
            }
        }

        internal void SetErrorState(string errorMessage, string detailedError)
        {
            IsResultValid = true;
            IsError = true;
            Error = errorMessage;
            DetailedError = detailedError;
        }
    }
}

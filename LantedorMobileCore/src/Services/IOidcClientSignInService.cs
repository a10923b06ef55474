using System.Collections.Generic;
using System.Threading.Tasks;
using Lantedor.Mobile.Core.OpenID;

namespace Lantedor.Mobile.Core.Services
{
    /// <summary>
    /// Sign-in and sign-out through OpenID identity providers; redirect results arrive through
    /// UrlReceivedEvent.
    /// </summary>
    public interface IOidcClientSignInService
    {
        /// <summary>
        /// This method formats the target signIn or signOut with the view firm format Url:Localized AppName:Localized Error
        /// </summary>
        /// <param name="error">Error message to be shown from the app</param>
        /// <returns>The formated Url with the error and translation</returns>
        string FormatErrorMessage(string error);

        /// <summary>
        /// This method is used to get the identity providers from the REST call
        /// </summary>
        /// <param name="openIdDiscovery">URI of the REST call</param>
        /// <returns>The list of identity providers</returns>
        Task<List<OpenIdProviderData>> GetIdpsProviderFromRest(string openIdDiscovery);

        /// <summary>
        /// This method is used to get the auth URL of the system to connect using OpenID.
        /// </summary>
        /// <param name="openIdProviderData">Provider chosen by the user</param>
        /// <returns>Result of the signIn</returns>
        Task<IOidcLoginResult> OidcSignIn(OpenIdProviderData openIdProviderData);

        /// <summary>
        /// This method is used to logout of the system and clear the cookie that is saved during authentification
        /// </summary>
        void OidcSignOut();

        /// <summary>
        /// This property allows us to send an eventArg when the URL is changed
        /// </summary>
        event System.EventHandler<IOidcLoginResult> UrlReceivedEvent;

        /// <summary>
        /// This property allows us to manage the custumUrlScheme
        /// </summary>
        string CustomUrlScheme { get; set; }
    }
}

/*
 * Signs a user in against an OpenID Connect provider picked from a directory server, using
 * IdentityModel.OidcClient. GetIdpsProviderFromRest must run first, because it stores the base
 * REST URL from which both the discovery and authority endpoints are built. OidcSignIn fetches
 * client settings from the authority endpoint and builds a new OidcClient. It then either
 * completes login in-process through the injected browser, or, when CustomUrlScheme is set, opens
 * an external URL and returns at once. In that external case the callback URL arrives later
 * through the subscribed UrlReceivedEvent, is processed with the saved authorize state, and the
 * outcome is raised as this class's UrlReceivedEvent.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Lantedor.Resources;
using Lantedor.Mobile.Core.Events;
using Lantedor.Mobile.Core.OpenID;
using Xamarin.Essentials;
using IdentityModel.Client;
using IdentityModel.OidcClient;
using IdentityModel.OidcClient.Browser;
using Lantedor.Mobile.Core.Extensions;

namespace Lantedor.Mobile.Core.Services
{
    internal class OidcClientSignInService : IOidcClientSignInService
    {
        /// <summary>
        /// Path segment used when the directory string carries no path of its own.
        /// </summary>
        const string _MOBILE_REST_LOCATION = "Mobile";

        private readonly IHttpsRequestService _httpsRequestService;
        private readonly IBrowser _browser;
        /// <summary>
        /// Replaced on every sign-in; the previous source is cancelled first.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        public event EventHandler<IOidcLoginResult> UrlReceivedEvent;
        
        /// <summary>
        /// Null until OidcSignIn runs and again after OidcSignOut; callback processing depends on
        /// it.
        /// </summary>
        private OidcClient _client { get; set; }
        private string _directoryUrl { get; set; }
        /// <summary>
        /// Set only by the external-launch branch of OidcSignIn and consumed when the callback URL
        /// is processed.
        /// </summary>
        private AuthorizeState _authorizeState { get; set; }
        /// <summary>
        /// When non-empty, this prefix is prepended to the authorize start URL and the
        /// external-launch path is used instead of LoginAsync.
        /// </summary>
        public string CustomUrlScheme { get; set; }

        private string _openIdDiscovery => _directoryUrl + "/v2/directoryauth/discovery?";

        private string _openIdAuthority => _directoryUrl + "/v2/directoryauth?provider=openid&appType=mobileclient";
        
        public OidcClientSignInService(IHttpsRequestService httpsRequestService, IBrowser browser, IEventAggregator eventAggregator)
        {
            // The subscription lasts for the service's lifetime, so every received URL is handled
            // as a login callback.
            eventAggregator.GetEvent<UrlReceivedEvent>().Subscribe(ProcessResponse);
            _httpsRequestService = httpsRequestService;
            _browser = browser;
        }
        
        public async Task<List<OpenIdProviderData>> GetIdpsProviderFromRest(string directory)
        {
            _directoryUrl = ExtractUrlFromDirectory(directory);
            return await _httpsRequestService.GetData<List<OpenIdProviderData>>(_openIdDiscovery);
        }

        private string ExtractUrlFromDirectory(string directory, string location = _MOBILE_REST_LOCATION)
        {
            directory = directory.Trim().TrimEnd('/');
            var url = location;
            var schemeEnd = directory.IndexOf("://", StringComparison.Ordinal);
            
            if (directory.LastIndexOf('/') > (schemeEnd < 0 ? -1 : schemeEnd + 2))
            {
                directory = directory.TrimEnd('/');

                var start = directory.LastIndexOf('/');
                url = directory.Substring(start + 1);
                directory = directory.Substring(0, start);
            }
            // The scheme check ignores case, so an existing HTTPS prefix in any casing is not
            // added twice.
            if (!directory.StartsWith("https://", StringComparison.InvariantCultureIgnoreCase))
            {
                directory = directory.Insert(0, "https://");
            }

            return directory + "/" + url;
        }

        private void ProcessResponse(string url)
        {
            // Runs without being awaited; failures are only traced and never reach the caller or
            // raise the event.
            ProcessResponseAsync(url).OnException((exception) =>
            {
                Xamarin.Forms.Application.Current.Trace("Error", "Unable to process the response from the OidcClient", exception, null, "ProcessResponse");
            }).FireAndForget();
        }
        
        private async Task ProcessResponseAsync(string url)
        {
            // Uses the client and authorize state saved by the external-launch branch of
            // OidcSignIn.
            var loginResult = await _client.ProcessResponseAsync(url, _authorizeState).ConfigureAwait(false);
            var oidcLoginResult = EvaluateLoginResult(loginResult);
            UrlReceivedEvent?.Invoke(this, oidcLoginResult);
        }

        private OidcLoginResult EvaluateLoginResult(LoginResult loginResult)
        {
            var oidcLoginResult = new OidcLoginResult();
            // Errors keep the raw error as detail and show a formatted message; success wraps the
            // whole LoginResult.
            if (loginResult.IsError)
            {
                oidcLoginResult.SetErrorState(FormatErrorMessage(loginResult.Error), loginResult.Error);
            }
            else
            {
                oidcLoginResult = new OidcLoginResult(loginResult);
            }
            return oidcLoginResult;
        }
        
        public async Task<IOidcLoginResult> OidcSignIn(OpenIdProviderData openIdProviderData)
        {
            // A null response is reported as an unreachable host, using the same localized string
            // for both message and detail.
            var authorityData = await _httpsRequestService.GetData<OpenIdAuthoritySignatureData>(_openIdAuthority);

            if (authorityData == null)
            {
                var loginResult = new OidcLoginResult();
                loginResult.SetErrorState(ResourcesProvider.GetString("STR_HOST_UNREACHABLE"), ResourcesProvider.GetString("STR_HOST_UNREACHABLE"));
                return loginResult;
            }

            // A new client is built on every sign-in; the backchannel accepts a server certificate
            // only when the platform reports no SSL policy errors.
            _client = new OidcClient(new OidcClientOptions
            {
                BackchannelHandler = new HttpClientHandler
                {
                    ServerCertificateCustomValidationCallback = (HttpRequestMessage message, X509Certificate2 certificate, X509Chain chain, SslPolicyErrors sslPolycyError) => sslPolycyError == SslPolicyErrors.None
                },
                Authority = authorityData.Authority,
                ClientId = authorityData.ClientId,
                ClientSecret = authorityData.ClientSecret,
                Scope = authorityData.Scope,
                RedirectUri = "com.lantedor.platformmobile:/callback",
                IdentityTokenValidator = null,
                LoadProfile = false,
                Browser = _browser,
                PostLogoutRedirectUri = "com.lantedor.platformmobile:/callback",
                Policy = new Policy()
                {
                    RequireIdentityTokenSignature = false,
                    Discovery = new DiscoveryPolicy()
                    {
                        ValidateEndpoints = false,
                        ValidateIssuerName = false
                    }
                }
            });

            var loginRequest = new IdentityModel.OidcClient.LoginRequest();

            // login_hint carries the chosen provider's Id, prompt=login asks the provider to
            // authenticate again, and response_mode=fragment returns the response in the URL
            // fragment.
            loginRequest.FrontChannelExtraParameters.Add("login_hint", openIdProviderData.Id);
            loginRequest.FrontChannelExtraParameters.Add("prompt", "login");
            loginRequest.FrontChannelExtraParameters.Add("response_mode", "fragment");

            var oidcLoginResult = new OidcLoginResult();

            // Cancelling and disposing the previous source first ends an earlier in-process login
            // that is still waiting; the new token goes only to LoginAsync.
            _cancellationTokenSource?.Cancel();
            _cancellationTokenSource?.Dispose();
            _cancellationTokenSource = new CancellationTokenSource();

            try
            {
                // In this branch the method returns the untouched new OidcLoginResult at once; the
                // real outcome comes through UrlReceivedEvent.
                if (!string.IsNullOrEmpty(CustomUrlScheme))
                {
                    var authorizeState = await _client.PrepareLoginAsync(loginRequest.FrontChannelExtraParameters);
                    _authorizeState = authorizeState;
                    await Launcher.OpenAsync(CustomUrlScheme + authorizeState.StartUrl).ConfigureAwait(false);
                }
                else 
                { 
                    var loginResult = await _client.LoginAsync(loginRequest, _cancellationTokenSource.Token);
                    oidcLoginResult = EvaluateLoginResult(loginResult);
                }


            }
            catch (Exception e)
            {
                // A wrapped null-reference or cancellation exception leaves the result without an
                // error state, so it looks like a quiet cancel. Any other failure gets the
                // localized cancel-login message with the exception text.
                if (e.InnerException != null)
                {
                    if (!(e.InnerException is NullReferenceException) && !(e.InnerException is TaskCanceledException) && !(e.InnerException is OperationCanceledException))
                    {
                        oidcLoginResult.SetErrorState(ResourcesProvider.GetString("STR_CANCEL_LOGIN"), e.Message);
                    }
                }
                else
                {
                    oidcLoginResult.SetErrorState(ResourcesProvider.GetString("STR_CANCEL_LOGIN"), e.Message);
                }
            }

            return oidcLoginResult;
        }
        
        public string FormatErrorMessage(string error)
        {
            // Provider messages tagged "GSC-" keep only the text after the first colon, so
            // "GSC-12: Denied" gives " Denied" with its leading space; with no colon the whole
            // string is returned. Anything else becomes a generic localized logon-failed message.
            if (error.Contains("GSC-"))
            {
                return error.Substring(error.IndexOf(":") + 1);
            }
            else
            {
                return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_USERLOGON_FAILED");
            }
        }

        public void OidcSignOut()
        {
            // Sign-out only drops the client; no end-session request is sent.
            _client = null;
        }
    }
}

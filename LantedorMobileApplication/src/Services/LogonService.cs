/*
 * Tracks whether the user is signed on by listening to the client's Connected and Disconnected
 * events, and reports each change through State and the StateChanged event. LogonAsync signs on
 * with the latest saved login's token but only reports failures itself. The LoggedOn state comes
 * from OnClientConnected once the client connects. LogoffManuallyAsync shows the logging-off
 * popup, publishes UserLoggedOffEvent, logs the client off, then navigates to the main frame.
 * CheckDirectoryTrustedAsync asks the client whether a directory is trusted and records whether
 * the server could be reached.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Mobile.Client;
using Lantedor.Mobile.Core.Events;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Data;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Mobile.Application.Services
{
    /// <summary>
    /// Signs the user on and off with the workspace's client and follows the connection state.
    /// </summary>
    public sealed class LogonService : ILogonService
    {
        private readonly IWorkspaceSecurityCenterClient _client;
        private readonly INavigationService _navigationService;
        private readonly ILoginHistory _loginHistory;
        private readonly ICertificateValidatorService _certificateValidator;
        private readonly IEventAggregator _eventAggregator;

        public LogonService(IWorkspaceSecurityCenterClient client, INavigationService navigationService, ILoginHistory loginHistory, ICertificateValidatorService certificateValidator,
            IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            _client = client;
            _navigationService = navigationService;
            _loginHistory = loginHistory;
            _certificateValidator = certificateValidator;
            // These handlers change State as well as the sign-on and sign-off methods, so
            // StateChanged can fire from client events the service did not start.
            _client.Connected += OnClientConnected;
            _client.Disconnected += OnClientDisconnected;
        }

        public bool HasDisconnectedFromInactivity { get; private set; }

        public bool HasDisconnectedUnintentionnaly { get; private set; }

        public LogonServiceState State { get; private set; }

        public event EventHandler<LogonServiceStateChangedEventArgs> StateChanged;

        public async Task LogoffManuallyAsync(Interfaces.Pages.Startup.Parameters navigationParameters = null)
        {
            var logoffParameters = new Interfaces.Pages.LoggingOffPopup.LoggingOffPopupParameters();
            await _navigationService.NavigateAsync(Interfaces.Pages.LoggingOffPopup.Id, logoffParameters);
            // Published while still signed on, so its handlers can still reach the server.
            _eventAggregator.GetEvent<UserLoggedOffEvent>().Publish();
            await _client.ManualLogoffAsync();
            // State is set here rather than left to the disconnect handler, so it is already
            // LogedOff before the main frame is opened.
            SetState(LogonServiceState.LogedOff, null);
            // With no parameters given, the main frame opens with both Startup and AutoSignIn
            // false.
            await _navigationService.NavigateAsync($"/{Interfaces.Pages.MainFrame.Id}",
                navigationParameters ?? new Interfaces.Pages.Startup.Parameters { Startup = false, AutoSignIn = false });
        }

        /// <summary>
        /// Signs on again with the latest saved login's token.
        /// </summary>
        public async Task LogonAsync(bool useLastLoadBalancedServer = false)
        {
            var loginInfo = _loginHistory.Latest;
            // A missing login, an empty token or an expired token ends the attempt as LogedOff
            // with no error message, and the client is never called.
            if (!ValidateLoginInfo(loginInfo))
            {
                SetState(LogonServiceState.LogedOff, null);
                return;
            }

            SetState(LogonServiceState.LoggingOn, null);
            // The last load-balanced server is used only when it is both asked for and known. For
            // example, with useLastLoadBalancedServer true but LastLoadBalancedServerUsed empty,
            // the saved Directory is used instead.
            var directory = useLastLoadBalancedServer && !string.IsNullOrEmpty(_client.LastLoadBalancedServerUsed)
                ? _client.LastLoadBalancedServerUsed
                : loginInfo.Directory;
            try
            {
                var response = await _client.LogonAsync(new MobileTokenLogonInfo(directory, loginInfo.Token, loginInfo.LoadBalancedDirectories), CancellationToken.None);
                // An OK response leaves the state at LoggingOn; LoggedOn is set only by
                // OnClientConnected.
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    SetState(LogonServiceState.LogedOff, response.ExtractErrorMessage());
                }
            }
            catch (Exception e)
            {
                // Any exception becomes LogedOff with the exception's message as the connection
                // error.
                SetState(LogonServiceState.LogedOff, e.Message);
            }
        }

        public async Task<IDirectoryTrustedResult> CheckDirectoryTrustedAsync(ILoginData loginData, CancellationTokenSource cancellationToken)
        {
            var result = new DirectoryTrustedResult
            {
                IsDirectoryWellFormed = !string.IsNullOrWhiteSpace(loginData.Directory)
            };
            // An empty or whitespace-only directory returns at once, without contacting the
            // client.
            if (!result.IsDirectoryWellFormed)
            {
                return result;
            }

            // As for a sign-in, the certificate is only judged once the server answered, in the
            // login's certificate context, which asks the user about a certificate not yet trusted.
            _certificateValidator.DelayValidation = true;
            try
            {
                // The context is disposed when the try block ends, whether the call succeeds or
                // throws.
                using var certificateContext = loginData.CertificateContext;
                result.IsDirectoryTrusted = await _client.IsDirectoryTrusted(new MobileBasicLogonInfo(loginData.Directory, loginData.Username, loginData.Password), cancellationToken.Token);
                result.IsDirectoryReachable = true;
            }
            catch (Exception)
            {
                // Any failure, including cancellation through the token source, counts as
                // unreachable and leaves IsDirectoryTrusted unset.
                result.IsDirectoryReachable = false;
            }

            return result;
        }

        /// <summary>
        /// A saved login can be used while it holds a token that has not expired.
        /// </summary>
        public bool ValidateLoginInfo(LoginInfo loginInfo)
        {
            // The comparison uses local time and is strict, so a token valid until exactly now is
            // already rejected.
            return loginInfo != null && !string.IsNullOrEmpty(loginInfo.Token) && loginInfo.TokenValidUntil > DateTime.Now;
        }

        private void OnClientConnected(object sender, EventArgs e)
        {
            HasDisconnectedUnintentionnaly = false;
            HasDisconnectedFromInactivity = false;
            SetState(LogonServiceState.LoggedOn, null);
            // Settings are loaded after StateChanged has been raised, so its handlers run before
            // they are loaded.
            UserSettings.Instance.Load(_client);
        }

        private void OnClientDisconnected(object sender, EventArgs e)
        {
            // A disconnect that the client did not record as requested is marked as unintentional.
            HasDisconnectedUnintentionnaly = !_client.LastLogoffHasBeenRequested;
            UserSettings.Instance.Unload();
            SetState(LogonServiceState.LogedOff, null);
        }

        private void SetState(LogonServiceState state, string lastConnectionError)
        {
            State = state;
            // Handlers run synchronously on the caller's thread after State is updated, so they
            // read the new state.
            StateChanged?.Invoke(this, new LogonServiceStateChangedEventArgs(state, lastConnectionError));
        }
    }
}

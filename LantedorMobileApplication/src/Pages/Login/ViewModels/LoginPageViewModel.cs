/*
 * Drives the sign-in screen: it keeps the directory, username and password fields, checks the
 * directory against the server, and runs the standard, token and OpenID sign-in paths through the
 * security center client. Each directory edit resets the password placeholder and validates the
 * entry locally, then restarts a debounce. When that debounce fires, CheckDirectoryTrustedAsync
 * asks the logon service about the directory and rebuilds the identity provider list. Sign-in goes
 * through SignInWithBiometricsAsync and then SignInAsync, or through the OpenID browser flow. The
 * busy flags, the current CancellationTokenSource and the stopwatch are shared by these paths. Any
 * non-empty ErrorMessage cancels whatever is running. The constructor subscribes to client,
 * history and settings events, and Destroy removes those subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Mobile.Application.Helpers;
using Lantedor.Mobile.Client;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Events;
using Lantedor.Mobile.Core.Helpers;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.OpenID;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Data;
using static Lantedor.Mobile.Interfaces.Pages;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Controls;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Connection;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Sdk.Rest.Client.Standard.Connection;
using Lantedor.Workspace;
using Lantedor.Workspace.SecurityCenterClient;
using Microsoft.AppCenter.Crashes;
using Plugin.Fingerprint.Abstractions;
using Xamarin.Forms;
using static Lantedor.Mobile.Application.Pages.Pages;
using Device = Xamarin.Forms.Device;
using FormsApplication = Xamarin.Forms.Application;
using ILogonService = Lantedor.Mobile.Interfaces.Services.ILogonService;
using Debouncer = Lantedor.Mobile.Core.Helpers.Debouncer;

namespace Lantedor.Mobile.Application.Pages.Login.ViewModels
{
    /// <summary>
    /// The login page view model.
    /// </summary>
    public class LoginPageViewModel : PageViewModelBase
    {
        /// <summary>
        /// A sign-in that takes longer than this gets a performance trace in the finally block of
        /// SignInAsync. For example, 6200 ms is traced and 3000 ms is not.
        /// </summary>
        private const int LoginTraceThresholdInMs = 5000;
        private readonly IBiometricsService _biometricsService;
        private readonly IOidcClientSignInService _openIdConnectClientService;
        private readonly IPageDialogService _pageDialogService;
        private readonly ILoginHistory _loginHistory;
        private readonly ILogonService _logonService;
        private readonly IAnalyticsService _analyticsService;
        private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;
        private readonly IToastMessageService _toastService;
        private readonly ICertificateValidatorService _certificateValidator;
        private readonly IPersistentSettingsService _persistentSettingsService;
        private readonly IWorkspace _workspace;
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Matches any character outside 0x21–0xFF, such as a space, a control character or a
        /// character above 0xFF. One match makes the directory entry invalid in
        /// ValidateDirectoryEntry.
        /// </summary>
        private readonly Regex _invalidCharRegex = new Regex(@"[^\x21-\xFF]");
        /// <summary>
        /// SignInAsync and CheckDirectoryTrustedAsync both restart this stopwatch. Only SignInAsync
        /// stops it and reads the elapsed time.
        /// </summary>
        private readonly Stopwatch _perfStopwatch = new Stopwatch();

        /// <summary>
        /// Calls CheckDirectoryTrustedAsync once directory typing pauses. StartDirectoryDebounce
        /// triggers it, and CancelDirectoryDebounce and the check itself cancel it.
        /// </summary>
        private readonly Debouncer _debounceDirectoryEntry;
        /// <summary>
        /// A new source is created for every sign-in and every directory check. Cancel() and the
        /// certificate context act only on the most recent one.
        /// </summary>
        private CancellationTokenSource _cancellationToken;
        /// <summary>
        /// Set from the Login page parameters in InitializeAsync and read only by CanAutoSignIn.
        /// </summary>
        private bool _autoLogin;
        /// <summary>
        /// While PasswordPlaceholder equals this marker, SignInAsync sends the token stored in
        /// login history instead of the typed password. ValidateLoginInfo sets the marker, and any
        /// edit to the credentials resets it.
        /// </summary>
        private const string PasswordTokenPlaceholderString = "**********";

        /// <summary>
        /// The animation behavior during navigation.
        /// </summary>
        private AnimationBehavior _animationEffect;
        private bool _userCanceled;
        private string _directory = null;
        private int _previousConnectionsCount;
        private bool _isDirectoryDebouncerStarted = false;
        private bool _isDirectoryReachable = false;
        private bool _isFetchingLogonInfo = false;
        private bool _isDirectoryEntryValid = false;
        private bool _isConnecting;
        private bool _isCancelable;
        private bool _isDirectoryEnforced;
        private bool _isUsernameEnforced;
        private string _errorMessage = string.Empty;
        private bool _isDirectoryTrusted;
        private bool _isDirectoryConfigured;
        private bool _showBackToIdentityProvidersNavigation;
        private bool _showNativeLoginControl;
        private string _password = null;
        /// <summary>
        /// ResetPasswordPlaceholder restores this same localized prompt.
        /// </summary>
        private string _passwordPlaceholder = ResourcesProvider.GetString("STR_PASSWORD");
        private string _username = null;

        #region Properties

        /// <summary>
        /// The animation behavior during navigation.
        /// </summary>
        public enum AnimationBehavior
        {
            /// <summary>
            /// No animation
            /// </summary>
            None,
            /// <summary>
            /// Short animation
            /// </summary>
            Short,
            /// <summary>
            /// Full animation
            /// </summary>
            Full
        }

        /// <summary>
        /// The sign in command.
        /// </summary>
        public ActionCommand SignInCommand { get; }

        /// <summary>
        /// The cancel command.
        /// </summary>
        public ActionCommand CancelCommand { get; }

        /// <summary>
        /// The show history command.
        /// </summary>
        public ActionCommand ShowHistoryCommand { get; }

        /// <summary>
        /// The show settings command.
        /// </summary>
        public ActionCommand ShowSettingsCommand { get; }

        /// <summary>
        /// The show identity providers command.
        /// </summary>
        public ActionCommand ShowIdentityProvidersCommand { get; }

        /// <summary>
        /// The select item command.
        /// </summary>
        public ActionCommand<OpenIdProviderData> SelectItemCommand { get; }

        /// <summary>
        /// The animation effect when transitioning away from this page.
        /// </summary>
        public AnimationBehavior AnimationEffect
        {
            get => _animationEffect;
            set => SetProperty(ref _animationEffect, value);
        }

        public bool UserCanceled
        {
            get => _userCanceled;
            set => SetProperty(ref _userCanceled, value);
        }

        public string Directory
        {
            get => _directory;
            set
            {
                // Assignments are dropped while the directory is enforced, including assignments
                // from code. ReadEnforcedSettings clears the flag before writing the stored value
                // for this reason.
                if (IsDirectoryEnforced)
                {
                    return;
                }
                // When the value changes, the callback cancels any pending check and restarts the
                // debounced trust check.
                SetProperty(ref _directory, value, OnDirectoryManuallyChanged);
            }
        }

        /// <summary>
        /// True from StartDirectoryDebounce until CheckDirectoryTrustedAsync finishes or is
        /// cancelled.
        /// </summary>
        public bool IsDirectoryDebouncerStarted
        {
            get => _isDirectoryDebouncerStarted;
            set => SetProperty(ref _isDirectoryDebouncerStarted, value);
        }

        public bool IsDirectoryReachable
        {
            get => _isDirectoryReachable;
            set => SetProperty(ref _isDirectoryReachable, value);
        }

        public bool IsFetchingLogonInfo
        {
            get => _isFetchingLogonInfo;
            set => SetProperty(ref _isFetchingLogonInfo, value);
        }

        /// <summary>
        /// ValidateDirectoryEntry sets this first from the local character check. It is overwritten
        /// later by the server's IsDirectoryWellFormed result. It gates both SignInCommand and the
        /// trust check.
        /// </summary>
        public bool IsDirectoryEntryValid
        {
            get => _isDirectoryEntryValid;
            set => SetProperty(ref _isDirectoryEntryValid, value);
        }

        public string ErrorMessage
        {
            get => _errorMessage;
            // Assigning any non-empty message runs OnErrorMessageChanged, which cancels the
            // current operation and clears the busy flags.
            set => SetProperty(ref _errorMessage, value, OnErrorMessageChanged);
        }

        public string Password
        {
            get => _password;
            // Typing a password resets the placeholder, so the stored token is no longer used for
            // the next sign-in.
            set => SetProperty(ref _password, value, OnCredentialsManuallyChanged);
        }

        public string PasswordPlaceholder
        {
            get => _passwordPlaceholder;
            set => SetProperty(ref _passwordPlaceholder, value);
        }

        /// <summary>
        /// Rebuilt from scratch by CreateIdentityProvidersAsync after each directory check.
        /// </summary>
        public ObservableCollection<OpenIdProviderData> IdentityProviders { get; set; } = new ObservableCollection<OpenIdProviderData>();

        public string Username
        {
            get => _username;
            set
            {
                // Same rule as Directory: assignments are ignored while the username is enforced.
                if (IsUsernameEnforced)
                {
                    return;
                }

                SetProperty(ref _username, value, OnCredentialsManuallyChanged);
            }
        }

        /// <summary>
        /// Gets or sets the number of connections already in the existing connection history
        /// </summary>
        public int PreviousConnectionsCount
        {
            get => _previousConnectionsCount;
            set => SetProperty(ref _previousConnectionsCount, value);
        }

        /// <summary>
        /// Checks if the sign in button can be triggered automatically without user interaction.
        /// </summary>
        public bool CanAutoSignIn => !string.IsNullOrEmpty(Directory) && _autoLogin && !IsBusy;

        /// <summary>
        /// Is the application connecting to the server.
        /// </summary>
        public bool IsConnecting
        {
            get => _isConnecting;
            set => SetProperty(ref _isConnecting, value);
        }

        /// <summary>
        /// Is the connection attempt cancelable.
        /// </summary>
        public bool IsCancellable
        {
            get => _isCancelable;
            set => SetProperty(ref _isCancelable, value);
        }

        /// <summary>
        /// Can user replace directory when the settings are enforced.
        /// </summary>
        public bool IsDirectoryEnforced
        {
            get => _isDirectoryEnforced;
            set => SetProperty(ref _isDirectoryEnforced, value);
        }

        /// <summary>
        /// Can user replace username when the settings are enforced.
        /// </summary>
        public bool IsUsernameEnforced
        {
            get => _isUsernameEnforced;
            set => SetProperty(ref _isUsernameEnforced, value);
        }

        public bool IsDirectoryTrusted
        {
            get => _isDirectoryTrusted;
            set => SetProperty(ref _isDirectoryTrusted, value);
        }

        public bool IsDirectoryConfigured
        {
            get => _isDirectoryConfigured;
            set => SetProperty(ref _isDirectoryConfigured, value);
        }

        public bool ShowBackToIdentityProvidersNavigation
        {
            get => _showBackToIdentityProvidersNavigation;
            set => SetProperty(ref _showBackToIdentityProvidersNavigation, value);
        }

        public bool ShowNativeLoginControl
        {
            get => _showNativeLoginControl;
            set => SetProperty(ref _showNativeLoginControl, value);
        }

        /// <summary>
        /// LoadHistory raises this with false when the latest history entry does not validate.
        /// </summary>
        public event EventHandler<LoginEventArgs> ShouldAutoFocus;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="LoginPageViewModel"/> class.
        /// </summary>
        public LoginPageViewModel(INavigationService navigationService,
                                  IPageDialogService pageDialogService,
                                  IWorkspaceSecurityCenterClient scClient,
                                  ILoginHistory loginHistory,
                                  IToastMessageService toastService,
                                  ICertificateValidatorService certificateValidator,
                                  IWorkspace workspace, IBiometricsService biometricsService,
                                  IOidcClientSignInService oidcClientService,
                                  ILogonService logonService,
                                  IAnalyticsService analyticsService,
                                  IPersistentSettingsService persistentSettingsService,
                                  IEventAggregator eventAggregator)
            : base(navigationService)
        {
            _biometricsService = biometricsService;
            _pageDialogService = pageDialogService;
            _workspaceSecurityCenterClient = scClient;
            _loginHistory = loginHistory;
            _logonService = logonService;
            _analyticsService = analyticsService;

            _toastService = toastService;
            _certificateValidator = certificateValidator;
            _openIdConnectClientService = oidcClientService;
            _persistentSettingsService = persistentSettingsService;
            _workspace = workspace;
            _eventAggregator = eventAggregator;
            // These handlers move the page forward on connection, disable cancelling during
            // registration, and map registration failures to messages. Destroy removes all three.
            _workspaceSecurityCenterClient.Connected += OnWorkspaceSecurityCenterClientConnected;
            _workspaceSecurityCenterClient.RegistrationInProgress += OnWorkspaceSecurityCenterClientRegistrationInProgress;
            _workspaceSecurityCenterClient.RegistrationFailed += OnWorkspaceSecurityCenterClientRegistrationFailed;
            // The debounce runs CheckDirectoryTrustedAsync, and 500 is passed as its interval
            // argument.
            _debounceDirectoryEntry = new Debouncer(true, CheckDirectoryTrustedAsync, 500, Timeout.Infinite);

            // Runs before any command exists. When the Directory or Username value changes here,
            // the change callbacks can already start the directory debounce.
            ReadEnforcedSettings();

            // CanExecute is re-evaluated when any property listed with ObservesProperty changes.
            // The same applies to the commands below.
            ShowHistoryCommand = new ActionCommand(OnShowHistoryCommandExecute, OnShowHistoryCommandCanExecute)
                .ObservesProperty(() => IsBusy)
                .ObservesProperty(() => IsDirectoryEnforced)
                .ObservesProperty(() => IsUsernameEnforced);

            SignInCommand = new ActionCommand(OnSignInCommandExecute, OnSignInCommandCanExecute)
                .ObservesProperty(() => IsBusy)
                .ObservesProperty(() => Directory)
                .ObservesProperty(() => Username)
                .ObservesProperty(() => IsDirectoryEntryValid);

            CancelCommand = new ActionCommand(OnCancelCommandExecute, OnCancelCommandCanExecute)
                .ObservesProperty(() => IsCancellable);

            ShowSettingsCommand = new ActionCommand(OnShowSettingsCommandExecute, OnShowSettingsCommandCanExecute)
                .ObservesProperty(() => IsBusy);

            // Configured as debounced with a 2000 ms interval and disabled while busy, so repeated
            // taps on a provider do not start parallel sign-ins.
            SelectItemCommand = new ActionCommand<OpenIdProviderData>(OnSelectItemCommandExecute, OnSelectItemCommandCanExecute)
            {
                IsDebounced = true,
                DebouncerIntervalInMS = 2000
            }.ObservesProperty(() => IsBusy);

            // Has no CanExecute, so returning to the provider list is always possible.
            ShowIdentityProvidersCommand = new ActionCommand(OnShowIdentityProvidersCommandExecute);


            // Subscribes to a static event on the PersistentSettingsService class, not on the
            // injected instance. Destroy removes the handler again.
            PersistentSettingsService.EnforcedSettingsChanged += OnEnforcedSettingsChanged;

            // Only with a custom URL scheme can OpenID results arrive by URL, so the handler is
            // attached only then.
            if (!string.IsNullOrEmpty(_persistentSettingsService.CustomUrlScheme))
            {
                _openIdConnectClientService.UrlReceivedEvent += OnUrlReceivedEvent;
            }


            FormsApplication.Current.Trace("Information", "DirectoryName = " + _persistentSettingsService.DirectoryName, string.Empty, null);
            FormsApplication.Current.Trace("Information", "Username = " + _persistentSettingsService.Username, string.Empty, null);

            // Loading the history triggers LoadHistory. InitializeAsync also calls LoadHistory
            // when it receives Login parameters.
            _loginHistory.Loaded += OnLoginHistoryLoaded;

            FormsApplication.Current.Trace("Information", "LoginPageViewModel constructor", string.Empty, null);
        }
        #endregion

        #region Methods

        /// <summary>
        /// UserCanceled is set before cancelling the token. The error paths in SignInAsync check it
        /// and skip their messages once cancel has started. OnErrorMessageChanged also calls this
        /// method, so an error leaves UserCanceled set to true.
        /// </summary>
        private void Cancel()
        {
            UserCanceled = true;
            _cancellationToken?.Cancel();
            IsConnecting = false;
            IsBusy = false;
            IsCancellable = false;
        }

        /// <summary>
        /// Fills the fields from the newest history entry and validates them. A valid entry with
        /// CanAutoSignIn starts a biometrics-gated sign-in in the background. An invalid entry asks
        /// the view to move focus.
        /// </summary>
        private void LoadHistory()
        {

            FormsApplication.Current.Trace("Debug", "LoadHistory in LoginPageViewModel", "DirectoryNameEnforced: " + IsDirectoryEnforced +
                                                                                   "  UsernameEnforced: " + IsUsernameEnforced, null);

            if (SetAndValidateLoginInfo(_loginHistory.Latest))
            {
                if (CanAutoSignIn)
                {
                    SignInWithBiometricsAsync(fallbackToRegularSignIn: true).OnException(e =>
                    {
                        FormsApplication.Current.Trace("Error", "Error while Load history in SignInWithBiometricsAsync", e, null);
                    })
                        .FireAndForget();
                }
            }
            else
            {
                ShouldAutoFocus?.Invoke(this, new LoginEventArgs(false));
            }

            // Counted after the entry is applied, so the view can tell whether any earlier
            // connection exists.
            PreviousConnectionsCount = _loginHistory.Items.Count;
        }

        /// <summary>
        /// logonInfo is given by the OpenID and token paths. When it is null, a basic logon is
        /// built from the fields, or a token logon when the placeholder marker is shown.
        /// </summary>
        private async Task SignInAsync(LogonInfo logonInfo = null)
        {
            // A username is required only when the native login controls are visible. With OpenID,
            // the token carries the identity.
            if (string.IsNullOrEmpty(Directory) || (string.IsNullOrEmpty(Username) && ShowNativeLoginControl))
            {
                return;
            }

            string errorMessage = string.Empty;
            try
            {
                IsConnecting = IsBusy = IsCancellable = true;
                ErrorMessage = string.Empty;
                _perfStopwatch.Restart();
                UserCanceled = false;
                // A fresh token source for this attempt. Cancel() and the certificate callback act
                // on it.
                _cancellationToken = new CancellationTokenSource();

                // A matching history entry supplies its stored directory and load-balanced
                // directories. Without one, only the typed directory is used.
                LoginInfo loginInfo = _loginHistory.Find(Directory, Username);
                if (logonInfo == null)
                {
                    logonInfo = loginInfo != null ?
                        new MobileBasicLogonInfo(loginInfo.Directory, loginInfo.Username, Password, loginInfo.LoadBalancedDirectories) :
                        new MobileBasicLogonInfo(Directory, Username, Password, null);
                    _loginHistory.LastLoginUserName = Username;
                }

                // Token mode: the history entry is validated again, and its token replaces the
                // password.
                if (PasswordPlaceholder == PasswordTokenPlaceholderString)
                {
                    if (!ValidateLoginInfo(loginInfo))
                    {
                        // This return still passes through the finally block below.
                        return;
                    }

                    if (loginInfo != null)
                    {
                        logonInfo = new MobileTokenLogonInfo(loginInfo.Directory, loginInfo.Token, loginInfo.LoadBalancedDirectories);
                    }
                }

                // Certificate validation is held back until the context's callback clears the
                // flag.
                _certificateValidator.DelayValidation = true;

                bool success;
                // The certificate context lives only for the logon call and is disposed right
                // after it.
                using (CreateCertificateContext())
                {
                    IRestResponse restResponse = await _workspaceSecurityCenterClient.LogonAsync(logonInfo, _cancellationToken.Token);
                    // A logon counts as successful only when the response was not cancelled and
                    // returned 200 OK.
                    success = !restResponse.Cancelled && restResponse.StatusCode == HttpStatusCode.OK;
                    if (restResponse.StatusCode != HttpStatusCode.OK)
                    {
                        // If the password has expired, the change-password page opens. After a
                        // successful change, a new sign-in is already queued, so this attempt ends
                        // without an error message.
                        if (restResponse.LogonResult == "PasswordExpired")
                        {
                            var passwordChanged = await ChangePasswordAsync(restResponse.PasswordConstraints);
                            if (passwordChanged)
                            {
                                return;
                            }
                        }

                        // Messages are suppressed after a user cancel. A message set here cancels
                        // through OnErrorMessageChanged.
                        if (!UserCanceled)
                        {
                            ErrorMessage = restResponse.ExtractErrorMessage();
                        }
                    }
                }

                // The page is left by OnWorkspaceSecurityCenterClientConnected when the client
                // raises Connected, not in this method.
                if (success)
                {
                    FormsApplication.Current.Trace("Information", "Logon successful", string.Empty, null);
                    _eventAggregator.GetEvent<UserLoggedOnEvent>().Publish();
                    var properties = TraceHelper.GetCommonDeviceInfo();
                    properties.Add("Login", "Standard");
                    _analyticsService.TrackEvent("Login Method", properties);
                }
            }
            catch (Exception ex)
            {
                if (!UserCanceled)
                {
                    // Takes the REST error from the exception itself or from one level of inner
                    // exception.
                    var restResponseEx = ex as RestResponseException ?? ex.InnerException as RestResponseException;
                    var restResponse = restResponseEx?.Response;
                    if (restResponse != null)
                    {
                        errorMessage = restResponse.ExtractErrorMessage();

                        // A 404 is checked against the legacy-server probe, so the user sees
                        // "server not supported" instead of the raw error.
                        var connectingToOldServer = restResponse.StatusCode == HttpStatusCode.NotFound && await LegacyServerSupport.IsConnectingToOldAppAsync(Directory, _cancellationToken.Token, _workspaceSecurityCenterClient as WorkspaceSecurityCenterClient);
                        if (connectingToOldServer)
                        {
                            ErrorMessage = ResourcesProvider.GetString("STE_MESSAGE_ERROR_SERVER_NOT_SUPPORTED");
                        }
                        else
                        {
                            ErrorMessage = errorMessage;
                        }
                    }
                    else
                    {
                        // With no REST response, the client's registration fail reason chooses the
                        // message. Unknown reasons are traced locally.
                        var failReason = ((MobileClient)_workspaceSecurityCenterClient).RegistrationFailReason;
                        if (!UpdateErrorMessageFromRegistrationFailReason(failReason, ex))
                        {
                            FormsApplication.Current.TraceLocal("Unable to login: " + failReason, ex, null);
                        }
                    }
                }
            }
            finally
            {
                // The flags stay set only when there is no error and no cancel. After a success,
                // IsConnecting and IsBusy remain true until navigation. After a failure or cancel,
                // both become false.
                IsConnecting = string.IsNullOrEmpty(ErrorMessage) && !UserCanceled;
                IsBusy = IsConnecting;
                _perfStopwatch.Stop();
                // Only slow attempts are reported. The error text is included when the catch block
                // captured one.
                if (_perfStopwatch.ElapsedMilliseconds > LoginTraceThresholdInMs)
                {
                    var properties = TraceHelper.GetPropertiesWithTime(_perfStopwatch.ElapsedMilliseconds);
                    if (!string.IsNullOrWhiteSpace(errorMessage))
                    {
                        properties.Add("Error", errorMessage);
                    }
                    properties.Add("Prevent Redirection", _persistentSettingsService.PreventRedirection.ToString());
                    properties.Add("AllowTrustedRootCertificateOnly", _persistentSettingsService.AllowTrustedRootCertificatesOnly.ToString());
                    FormsApplication.Current.TracePerformance("SignInAsync", properties, null, null);
                }
            }
        }

        /// <summary>
        /// Called by the debounce. It is async void, so exceptions are not returned to any caller.
        /// </summary>
        private async void CheckDirectoryTrustedAsync()
        {
            // An invalid entry never reaches the server. Only the waiting flags are cleared.
            if (!IsDirectoryEntryValid)
            {
                IsBusy = IsConnecting = IsDirectoryDebouncerStarted = IsFetchingLogonInfo = false;
                return;
            }
            // Cancels any pending debounce so that it does not run this check a second time.
            _debounceDirectoryEntry.Cancel();
            _perfStopwatch.Restart();
            _cancellationToken = new CancellationTokenSource();
            ErrorMessage = string.Empty;
            IsFetchingLogonInfo = IsCancellable = IsDirectoryReachable = IsConnecting = true;
            UserCanceled = false;
            // The login data carries a fresh certificate context from CreateLoginData.
            IDirectoryTrustedResult directoryTrustedResult = await _logonService.CheckDirectoryTrustedAsync(CreateLoginData(), _cancellationToken);
            // Results are applied on the main thread, and the provider list is then fetched in the
            // background.
            Device.BeginInvokeOnMainThread(() =>
            {
                IsDirectoryReachable = directoryTrustedResult.IsDirectoryReachable;
                IsDirectoryEntryValid = directoryTrustedResult.IsDirectoryWellFormed;
                IsDirectoryTrusted = directoryTrustedResult.IsDirectoryTrusted;
                CreateIdentityProvidersAsync()
                .OnException(e =>
                {
                    FormsApplication.Current.Trace("Error", "Error while creating identity providers", e, null);
                }).FireAndForget();
            });
            // Cleared right after the main-thread work is queued, so these flags can drop before
            // the results are applied.
            IsConnecting = IsBusy = IsDirectoryDebouncerStarted = IsFetchingLogonInfo = IsCancellable = false;
        }

        /// <summary>
        /// Certificate prompts go through the validator. CancelCommand.Execute is passed as the
        /// cancel action.
        /// </summary>
        private IDisposable CreateCertificateContext()
        {
            return CertificateHandler.CreateContextSession(_certificateValidator.AskForCertificateValidation,
                () =>
                    {
                        // When CertificateHandler invokes this callback, it limits the current
                        // attempt to 120000 ms (two minutes) and ends the delayed validation.
                        _cancellationToken?.CancelAfter(120000);
                        _certificateValidator.DelayValidation = false;
                    },
                CancelCommand.Execute);
        }

        private async Task CreateIdentityProvidersAsync()
        {
            // The list is cleared first, so an unreachable directory leaves it empty.
            IdentityProviders.Clear();
            if (IsDirectoryReachable)
            {
                List<OpenIdProviderData> identityProviders = await _openIdConnectClientService.GetIdpsProviderFromRest(Directory);
                if (identityProviders != null && identityProviders.Any())
                {
                    foreach (OpenIdProviderData identityProvider in identityProviders)
                    {
                        IdentityProviders.Add(identityProvider);
                    }

                    // An extra entry with an empty id is added last. OnSelectItemCommandExecute
                    // treats an empty id as a request for the native form. For example, two
                    // providers from the server give a list of three.
                    OpenIdProviderData lantedorSignIn = new OpenIdProviderData("Lantedor", string.Empty);
                    IdentityProviders.Add(lantedorSignIn);
                    IsDirectoryConfigured = true;
                    ShowNativeLoginControl = false;
                }
                else
                {
                    // A reachable directory with no providers falls back to the username and
                    // password form.
                    ShowNativeLoginControl = true;
                }
            }
            else
            {
                ShowNativeLoginControl = false;
                IsDirectoryConfigured = false;
            }
        }

        /// <summary>
        /// With biometrics enabled, sign-in happens only after a successful scan. It then calls
        /// SignInAsync without logonInfo, so the fields or the history token are used. Without
        /// biometrics, the call falls through to SignInAsync(logonInfo) only when
        /// fallbackToRegularSignIn is true.
        /// </summary>
        private async Task SignInWithBiometricsAsync(bool fallbackToRegularSignIn = true, LogonInfo logonInfo = null)
        {
            try
            {
                if (_biometricsService.BiometricsAreEnabled)
                {
                    var fingerprintAuthenticationResult = await _biometricsService.AuthenticateAsync();
                    if (fingerprintAuthenticationResult?.Authenticated ?? false)
                    {
                        SignInAsync().FireAndForget();
                    }
                    else
                    {
                        // A failed or refused scan drops token mode and clears the stored token
                        // for this directory and username. The user then sees the failure text, or
                        // an unknown-error text when the result has none.
                        PasswordPlaceholder = ResourcesProvider.GetString("STR_PASSWORD");
                        _loginHistory.ClearToken(Directory, Username);
                        var unknownError = ResourcesProvider.GetString("STR_UNKNOWN_ERROR");
                        _toastService.DisplayShortToast(fingerprintAuthenticationResult?.ErrorMessage ?? unknownError);
                    }
                }
                else if (fallbackToRegularSignIn)
                {
                    SignInAsync(logonInfo).FireAndForget();
                }
            }
            catch (Exception e)
            {
                // Exceptions are only traced and never rethrown to the caller.
                FormsApplication.Current.Trace("Error while attempting sign in with Biometrics", e, null);
            }
        }

        /// <summary>
        /// Returns true only when the user entered a new password. With null constraints, the page
        /// is never shown, and the caller displays the server error instead.
        /// </summary>
        private async Task<bool> ChangePasswordAsync(IPasswordConstraints passwordConstraints)
        {
            if (passwordConstraints != null)
            {
                var pageParameters = new ChangePassword.Parameters
                {
                    Username = Username,
                    Directory = Directory,
                    PasswordConstraints = passwordConstraints
                };
                var passwordChanged = await NavigationService.NavigateAsyncWithResult<string>(ChangePassword.Id, pageParameters);

                if (!string.IsNullOrEmpty(passwordChanged.Result))
                {
                    // The new password goes through the Password setter, so the placeholder is
                    // reset before the retry.
                    Password = passwordChanged.Result;
                    // The retry is queued on the main thread, after the current SignInAsync has
                    // returned.
                    Device.BeginInvokeOnMainThread(() => { SignInAsync().FireAndForget(); });
                    return true;
                }
            }

            return false;
        }

        private void OnErrorMessageChanged()
        {
            // Reads the field because SetProperty has already stored the new value. Clearing the
            // message cancels nothing.
            var hasError = !string.IsNullOrEmpty(_errorMessage);
            if (hasError)
            {
                Cancel();
            }
        }

        /// <summary>
        /// Returns false only for the unknown-error case, so callers trace only reasons they could
        /// not map. For example, "LicenseError" gives the license refusal message and returns true.
        /// </summary>
        private bool UpdateErrorMessageFromRegistrationFailReason(string failReason, Exception ex)
        {
            if (failReason == "BlackListError")
            {
                ErrorMessage = ResourcesProvider.GetString("STR_ACCESS_DENIED");
            }
            else if (failReason == "LicenseError")
            {
                ErrorMessage = ResourcesProvider.GetString("STR_REFUSED_BY_LICENSE");
            }
            else if (failReason == "ClientCountError")
            {
                ErrorMessage = ResourcesProvider.GetString("STR_CLIENT_COUNT_ERROR");
            }
            else if (failReason == "InvalidCredentials")
            {
                ErrorMessage = ResourcesProvider.GetString("STR_INVALID_CREDENTIALS");
            }
            else if (ex is RestResponseException restResponseException)
            {
                ErrorMessage = restResponseException.Response.ExtractErrorMessage();
            }
            else
            {
                ErrorMessage = ResourcesProvider.GetString("STR_UNKNOWN_ERROR");
                return false;
            }

            return true;
        }

        private bool ValidateLoginInfo(LoginInfo loginInfo)
        {
            // Clearing the error here also means validation never triggers Cancel(). A known
            // history entry clears the typed password.
            ErrorMessage = string.Empty;
            if (loginInfo != null) Password = string.Empty;
            // The logon service decides validity. The rest of this method only chooses the
            // placeholder.
            var isValid = _logonService.ValidateLoginInfo(loginInfo);
            if (!isValid)
            {
                ResetPasswordPlaceholder();
            }
            else
            {
                // With an enforced username, the current field is used instead of the history
                // entry's username. The token marker needs both a token and a username.
                var username = !IsUsernameEnforced ? loginInfo?.Username : Username;
                if (loginInfo?.Token != null && username != null) PasswordPlaceholder = PasswordTokenPlaceholderString;
                else ResetPasswordPlaceholder();
            }

            return isValid;
        }

        private void ResetPasswordPlaceholder()
        {
            PasswordPlaceholder = ResourcesProvider.GetString("STR_PASSWORD");
        }

        /// <summary>
        /// Example: "server01" is valid, while "my server" (space) or an all-whitespace entry is
        /// invalid. An empty directory also hides the native form and the provider state.
        /// </summary>
        private void ValidateDirectoryEntry()
        {
            if (string.IsNullOrEmpty(Directory))
            {
                ShowNativeLoginControl = false;
                IsDirectoryConfigured = false;
            }
            IsDirectoryEntryValid = !string.IsNullOrWhiteSpace(Directory) && !_invalidCharRegex.IsMatch(Directory);
        }

        private void ReadEnforcedSettings()
        {
            FormsApplication.Current.Trace("Debug", "ReadEnforcedSettings from LoginPageViewModel", "IsDirectoryNameEnforced: " + _persistentSettingsService.DirectoryNameEnforced +
                                                                                                 "  IsUsernameEnforced: " + _persistentSettingsService.UsernameEnforced, null);

            // The enforcement flags are cleared first so the setters accept the stored values.
            // They are applied again afterwards, which locks the fields.
            IsDirectoryEnforced = false;
            IsUsernameEnforced = false;
            Directory = _persistentSettingsService.DirectoryName;
            Username = _persistentSettingsService.Username;
            IsDirectoryEnforced = _persistentSettingsService.DirectoryNameEnforced;
            IsUsernameEnforced = _persistentSettingsService.UsernameEnforced;
        }

        /// <summary>
        /// Stops a pending check and cancels any running operation, which clears the busy flags.
        /// </summary>
        private void CancelDirectoryDebounce()
        {
            _debounceDirectoryEntry.Cancel();
            IsDirectoryDebouncerStarted = false;
            Cancel();
        }

        private void StartDirectoryDebounce()
        {
            // The page is marked busy while the debounce waits, so sign-in, history and settings
            // stay disabled until the check ends.
            IsBusy = true;
            IsDirectoryDebouncerStarted = true;
            _debounceDirectoryEntry.Trigger();
        }

        /// <summary>
        /// Every call builds a new certificate context from the current field values.
        /// </summary>
        private ILoginData CreateLoginData()
        {
            return new LoginData
            {
                Directory = Directory,
                Username = Username,
                Password = Password,
                CertificateContext = CreateCertificateContext()
            };
        }


        #endregion

        #region EventHandlers

        /// <summary>
        /// Runs when an OpenID result arrives through the custom URL scheme, and processes it like
        /// an in-app result.
        /// </summary>
        private async void OnUrlReceivedEvent(object sender, IOidcLoginResult oidcLoginResult)
        {
            await SignInWithOpenIdResults(oidcLoginResult);
        }
        private void OnEnforcedSettingsChanged(object sender, System.EventArgs e)
        {
            ReadEnforcedSettings();
        }

        /// <summary>
        /// Fires after a successful logon. The page is left on the main thread because the event
        /// may arrive on another thread.
        /// </summary>
        private void OnWorkspaceSecurityCenterClientConnected(object sender, ConnectedEventArgs connectedEventArgs)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                await NavigationService.GoBackAsync(null, true);
            });
        }

        private void OnWorkspaceSecurityCenterClientRegistrationInProgress(object sender, EventArgs eventArgs)
        {
            // Once registration has started, the attempt can no longer be cancelled.
            IsCancellable = false;
        }

        private void OnWorkspaceSecurityCenterClientRegistrationFailed(object sender, Exception e)
        {
            // Uses the same fail-reason mapping as the catch block in SignInAsync.
            var failReason = ((MobileClient)_workspaceSecurityCenterClient).RegistrationFailReason;
            if (!UpdateErrorMessageFromRegistrationFailReason(failReason, e))
            {
                FormsApplication.Current.TraceLocal("Unable to login (registration failed): " + failReason, e, null);
            }
        }

        private void OnCancelCommandExecute()
        {
            Cancel();
            FormsApplication.Current.Trace("Debug", "Login cancelled", string.Empty, null);
        }

        private bool OnCancelCommandCanExecute()
        {
            return IsCancellable;
        }

        private bool OnSelectItemCommandCanExecute(OpenIdProviderData openIdProviderData)
        {
            return !IsBusy;
        }

        private async void OnSelectItemCommandExecute(OpenIdProviderData openIdProviderData)
        {
            // A null or empty-id item, such as the extra entry added by
            // CreateIdentityProvidersAsync, switches to the native form and offers a way back to
            // the list.
            if (openIdProviderData != null && openIdProviderData.Id != string.Empty)
            {
                LoginInfo loginInfo = _loginHistory.Find(Directory, Username);
                // A valid stored token for the current directory and username skips the browser.
                // It signs in through biometrics, with regular sign-in as the fallback.
                if (loginInfo?.Token != null)
                {
                    if (ValidateLoginInfo(loginInfo))
                    {
                        MobileTokenLogonInfo logonInfo = new MobileTokenLogonInfo(loginInfo.Directory, loginInfo.Token, null);
                        await SignInWithBiometricsAsync(true, logonInfo);
                        return;
                    }
                }
                // Otherwise the OpenID browser flow starts in the background.
                SignInWithOpenId(openIdProviderData).FireAndForget();
            }
            else
            {
                ShowBackToIdentityProvidersNavigation = true;
                ShowNativeLoginControl = true;
            }
        }

        private async Task SignInWithOpenIdResults(IOidcLoginResult loginResult)
        {
            // Results that are not valid are ignored without any message.
            if (loginResult.IsResultValid)
            {
                if (loginResult.IsError)
                {
                    FormsApplication.Current.Trace("Debug", "Error while signing in with open id : " + loginResult.DetailedError, string.Empty, null);
                    // Setting the error also cancels and clears the busy flags.
                    ErrorMessage = loginResult.Error;
                    return;
                }
                // The OpenID access token becomes a token logon for the current directory. The
                // result's username replaces the field unless the username is enforced.
                MobileTokenLogonInfo logonInfo = new MobileTokenLogonInfo(Directory, loginResult.AccessToken, null);
                Username = loginResult.Username;

                await SignInAsync(logonInfo);
                var properties = TraceHelper.GetCommonDeviceInfo();
                properties.Add("Login", "OpenID");
                _analyticsService.TrackEvent("Login Method", properties);
            }
        }

        private async Task SignInWithOpenId(OpenIdProviderData openIdProviderData)
        {
            // The current custom scheme is copied in before each sign-in, so a changed setting
            // takes effect.
            _openIdConnectClientService.CustomUrlScheme = _persistentSettingsService.CustomUrlScheme;
            IOidcLoginResult openIdConnectLoginResult = await _openIdConnectClientService.OidcSignIn(openIdProviderData);
            await SignInWithOpenIdResults(openIdConnectLoginResult);
        }

        private async void OnShowSettingsCommandExecute()
        {
            try
            {
                IsBusy = true;
                var pageParameters = new GeneralSettings.Parameters
                {
                    Offline = true
                };
                // The transition to settings is not animated. Offline = true is passed to the
                // settings page.
                AnimationEffect = LoginPageViewModel.AnimationBehavior.None;
                await NavigationService.NavigateAsync($"{Navigation.Id}/{GeneralSettings.Id}", pageParameters, true);
            }
            catch (Exception ex)
            {
                FormsApplication.Current.Trace("An error has occurred while opening settings", ex, this);
                _toastService.DisplayShortToast(ResourcesProvider.GetString("STR_ERROR_OPEN_PAGE"));
            }
        }

        private bool OnShowSettingsCommandCanExecute()
        {
            return !IsBusy;
        }

        private async void OnSignInCommandExecute()
        {
            FormsApplication.Current.Trace("Debug", "Attempt to login", string.Empty, null);
            await SignInWithBiometricsAsync();
        }

        private bool OnSignInCommandCanExecute()
        {
            // The Username requirement here is stricter than in SignInAsync, which needs a
            // username only for the native form.
            return string.IsNullOrEmpty(Directory) == false &&
                   string.IsNullOrEmpty(Username) == false &&
                   IsDirectoryEntryValid && !IsBusy;
        }

        private bool OnShowHistoryCommandCanExecute()
        {
            // History is offered while at least one of directory and username can still be edited.
            return IsBusy == false && (!IsDirectoryEnforced || !IsUsernameEnforced);
        }

        private async void OnShowHistoryCommandExecute()
        {
            // An empty history returns before IsBusy is set, so there is nothing to reset.
            if (_loginHistory?.Items == null || _loginHistory.Items.Count == 0) return;

            FormsApplication.Current.Trace("Debug", "Displaying login history", string.Empty, null);

            IsBusy = true;

            try
            {
                var parameter = new Server.Parameters { EnableCurrentConnection = true };
                // The server page returns the chosen history entry. A null result means nothing
                // was picked.
                var loginInfo = await NavigationService.NavigateAsyncWithResult<LoginInfo>(Server.Id, parameter, true);
                if (loginInfo.Result == null)
                    return;
                SetAndValidateLoginInfo(loginInfo.Result);
                return;
            }
            catch (Exception e)
            {
                FormsApplication.Current.Trace("An error has occurred in connection history", e, this);
                return;
            }
            finally
            {
                // Runs on every path after the try starts, including the early returns.
                IsBusy = false;
            }
        }

        /// <summary>
        /// A null entry leaves the fields unchanged but is still validated. Enforced fields ignore
        /// the assignment.
        /// </summary>
        private bool SetAndValidateLoginInfo(LoginInfo loginInfo)
        {
            if (loginInfo != null)
            {
                Directory = loginInfo.Directory;
                Username = loginInfo.Username;
            }

            return ValidateLoginInfo(loginInfo);
        }

        private void OnLoginHistoryLoaded(object sender, EventArgs e)
        {
            LoadHistory();
        }

        /// <summary>
        /// Order matters: pending work is cancelled first, the placeholder is reset, and the local
        /// check sets IsDirectoryEntryValid before the debounce restarts, because the trust check
        /// reads that flag. Each keystroke restarts the wait.
        /// </summary>
        private void OnDirectoryManuallyChanged()
        {
            CancelDirectoryDebounce();
            OnCredentialsManuallyChanged();
            ValidateDirectoryEntry();
            StartDirectoryDebounce();
        }

        private void OnCredentialsManuallyChanged()
        {
            ResetPasswordPlaceholder();
        }
        private void OnShowIdentityProvidersCommandExecute()
        {
            // Hides the native form and its back link, returning to the provider list.
            ShowBackToIdentityProvidersNavigation = false;
            ShowNativeLoginControl = false;
        }


        #endregion

        #region PageViewModelBase Members

        public override async Task OnNavigatedTo(NavigationParameters parameters)
        {
            // Cleared on every arrival, so the page is never left stuck busy when navigating back.
            IsBusy = false;
            await base.OnNavigatedTo(parameters);

            var didAppCrash = await Crashes.HasCrashedInLastSessionAsync();
            // A crash from the previous session is traced only on forward navigation, so
            // navigating back does not report it again.
            if (didAppCrash && !parameters.IsNavigatingBack)
            {
                var crashReport = await Crashes.GetLastSessionCrashReportAsync();
                FormsApplication.Current.Trace($"Fatal: {crashReport.StackTrace}", crashReport.Exception, null);
            }
        }

        public override async Task InitializeAsync(NavigationParameters parameters)
        {
            await base.InitializeAsync(parameters);
            if (parameters is Lantedor.Mobile.Interfaces.Pages.Login.Parameters pageParameters)
            {
                // Full animation at app startup, and short animation otherwise.
                AnimationEffect = pageParameters.Startup ? AnimationBehavior.Full : AnimationBehavior.Short;
                _autoLogin = pageParameters.AutoSignIn;
                LoadHistory();
            }

            // Counted even without Login parameters, when LoadHistory did not run.
            PreviousConnectionsCount = _loginHistory.Items.Count;
        }



        protected override void Destroy(bool destroying)
        {
            try
            {
                // Removes every handler the constructor attached and disposes the debounce.
                // base.Destroy runs even if this throws.
                if (destroying)
                {
                    _loginHistory.Loaded -= OnLoginHistoryLoaded;
                    _workspaceSecurityCenterClient.Connected -= OnWorkspaceSecurityCenterClientConnected;
                    _workspaceSecurityCenterClient.RegistrationInProgress -= OnWorkspaceSecurityCenterClientRegistrationInProgress;
                    _workspaceSecurityCenterClient.RegistrationFailed -= OnWorkspaceSecurityCenterClientRegistrationFailed;
                    PersistentSettingsService.EnforcedSettingsChanged -= OnEnforcedSettingsChanged;
                    _openIdConnectClientService.UrlReceivedEvent -= OnUrlReceivedEvent;
                    _debounceDirectoryEntry.Dispose();
                }
            }
            finally
            {
                base.Destroy(destroying);
            }
        }



        #endregion
    }

}

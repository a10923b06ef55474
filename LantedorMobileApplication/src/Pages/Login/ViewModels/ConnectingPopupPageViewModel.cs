/*
 * Backs the popup shown while a session connects or resumes and reports the outcome through a
 * TaskCompletionSource<bool>: true once the logon service reaches LoggedOn, false when the user
 * cancels. InitializeAsync stores that source and sets the first messages; OnNavigatedTo waits two
 * seconds, subscribes to the service's StateChanged, completes at once if already logged on and
 * refreshes the state. State changes then drive the messages and busy flag until Destroy
 * unsubscribes. Each completion uses TrySetResult, so the first outcome wins and later ones are
 * ignored.
 */
namespace Lantedor.Mobile.Application.Pages.Login.ViewModels
{
    using System;
    using System.Threading.Tasks;
    using Lantedor.Mobile.Core;
    using Lantedor.Mobile.Core.Commands;
    using Lantedor.Mobile.Core.Mvvm;
    using Lantedor.Mobile.Core.Navigation;
    using Lantedor.Mobile.Core.Services;
    using static Lantedor.Mobile.Interfaces.Pages.ConnectingPopup;
    using Lantedor.Mobile.Interfaces.Services;
    using Lantedor.Resources;
    using Lantedor.Sdk.Rest.Client.Helpers;
    using Xamarin.Forms;

    /// <summary>
    /// Viewmodel for the connecting popup page.
    /// </summary>
    public sealed class ConnectingPopupPageViewModel : PageViewModelBase
    {
        private readonly ILogonService _logonService;
        private TaskCompletionSource<bool> _taskCompletion;
        /// <summary>
        /// True when the popup was last set up while the service was LoggingOn; it decides whether
        /// a later LogedOff switches the popup to the connection-lost view.
        /// </summary>
        private bool _isTryingToResume;
        private string _connectionLostMessage;
        private string _reconnectMessage;
        private bool _isLoggedOn;

        /// <summary>
        /// Gets the command to cancel.
        /// </summary>
        public ActionCommand CancelCommand { get; }

        /// <summary>
        /// Gets the command to sign in.
        /// </summary>
        public ActionCommand SignInCommand { get; }

        /// <summary>
        /// Gets or sets a value for the connection lost message.
        /// </summary>
        public string ConnectionLostMessage
        {
            get => _connectionLostMessage;

            set
            {
                SetProperty(ref _connectionLostMessage, value);
            }
        }

        /// <summary>
        /// Gets or sets a value for the reconnect message.
        /// </summary>
        public string ReconnectMessage
        {
            get => _reconnectMessage;

            set
            {
                SetProperty(ref _reconnectMessage, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the state is logged in.
        /// </summary>
        public bool IsLoggedOn
        {
            get => _isLoggedOn;

            set
            {
                SetProperty(ref _isLoggedOn, value);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectingPopupPageViewModel" /> class.
        /// </summary>
        /// <param name="navigationService">Navigation Service.</param>
        /// <param name="logonService">Logon service.</param>
        public ConnectingPopupPageViewModel(INavigationService navigationService, ILogonService logonService)
            : base(navigationService)
        {
            _logonService = logonService;
            CancelCommand = new ActionCommand(OnCancelCommandExecute);
            SignInCommand = new ActionCommand(OnSignInCommandExecute);
        }

        /// <inheritdoc/>
        public override async Task InitializeAsync(NavigationParameters parameters)
        {
            await base.InitializeAsync(parameters);

            if (parameters is ConnectingPopupParameters pageParameters)
            {
                _taskCompletion = pageParameters.TaskCompletion;
                // SetupState runs here and again after the delay in OnNavigatedTo, so the busy
                // flag matches the logon state after the wait.
                SetupState(pageParameters.ShowConnectionLostMessage, showResuming: true);
            }
        }

        /// <inheritdoc/>
        public override async Task OnNavigatedTo(NavigationParameters parameters)
        {
            try
            {
                await base.OnNavigatedTo(parameters);

                // In case of default processing of authentication flow, we also need to await a little bit to ensure we are not premature on login.
                await Task.Delay(2000);

                // The type test also rejects a null service; with any other parameter type no
                // subscription is made and only Cancel can complete the task.
                if (_logonService is ILogonService logonService && parameters is ConnectingPopupParameters pageParameters)
                {
                    logonService.StateChanged += OnLogonServiceStateChanged;

                    if (logonService.State == LogonServiceState.LoggedOn)
                    {
                        _taskCompletion.TrySetResult(true);
                    }

                    SetupState(pageParameters.ShowConnectionLostMessage, showResuming: true);
                }
            }
            catch (Exception e)
            {
                global::Xamarin.Forms.Application.Current.Trace("An error has occurred while navigating", e, this);
            }
        }

        private void SetupState(bool showConnectionLostMessage, bool showResuming)
        {
            ResetMessages(showConnectionLostMessage, showResuming);
            // Busy only while the service is LoggingOn; in any other state the reconnect text is
            // cleared, so for LogedOff just the connection-lost message (if requested) remains and
            // IsBusy is false.
            _isTryingToResume = _logonService.State == LogonServiceState.LoggingOn;
            IsBusy = _isTryingToResume;

            if (!_isTryingToResume)
            {
                ReconnectMessage = string.Empty;
            }
        }

        private void ResetMessages(bool showConnectionLostMessage, bool showResuming)
        {
            ConnectionLostMessage = showConnectionLostMessage ? ResourcesProvider.GetString(nameof(Resources.ResourceTextID.STR_MESSAGE_CONNECTION_LOST)) : string.Empty;
            // showResuming picks the resuming text, otherwise the connecting text.
            ReconnectMessage = showResuming ? ResourcesProvider.GetString(nameof(Resources.ResourceTextID.STR_MESSAGE_TRYING_TO_RESUME)) : ResourcesProvider.GetString(nameof(Resources.ResourceTextID.STR_MESSAGE_TRYING_TO_CONNECT));
        }

        private void OnCancelCommandExecute()
        {
            _taskCompletion.TrySetResult(false);
        }

        private void OnSignInCommandExecute()
        {
            IsBusy = true;
            // Logon is not awaited; its result arrives through OnLogonServiceStateChanged.
            _logonService.LogonAsync().FireAndForget();
        }

        private void OnLogonServiceStateChanged(object sender, LogonServiceStateChangedEventArgs e)
        {
            // Example: a popup set up during LoggingOn then sees LogedOff, so SetupState runs on
            // the main thread with the lost message and showResuming false; the state is no longer
            // LoggingOn, so _isTryingToResume turns false and ReconnectMessage is emptied. A later
            // LoggingOn, such as after Sign in, reruns SetupState without the lost message and
            // sets IsBusy to true.
            IsLoggedOn = e.State == LogonServiceState.LoggedOn;

            if (IsLoggedOn)
            {
                _taskCompletion.TrySetResult(true);
            }
            else if (_isTryingToResume && e.State == LogonServiceState.LogedOff)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    SetupState(showConnectionLostMessage: true, showResuming: false);
                });
            }
            else if (e.State == LogonServiceState.LoggingOn)
            {
                SetupState(showConnectionLostMessage: false, showResuming: false);
            }
        }

        /// <inheritdoc/>
        protected override void Destroy(bool destroying)
        {
            try
            {
                if (destroying)
                {
                    // Unsubscribes only when destroying, pairing with the subscription made in
                    // OnNavigatedTo; the base class is still called if this throws.
                    _logonService.StateChanged -= OnLogonServiceStateChanged;
                }
            }
            finally
            {
                base.Destroy(destroying);
            }
        }
    }
}

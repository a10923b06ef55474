/*
 * Shows and saves security settings: auto sign-in, biometrics use and the automatic lock delay,
 * each with an enforced flag. LoadData copies stored values into the properties, with _isLoading
 * set so that setter callbacks and the authorization step do nothing. Changing the biometrics or
 * lock value first awaits GetAuthorizationToChangeSetting, which prompts for biometric
 * authentication. The value is applied on the main thread only if that succeeds; otherwise a
 * change notification makes the bound control show the old value again. OnSettingChanged then
 * writes any differing, non-enforced value back to the store.
 */
namespace Lantedor.Mobile.Application.Pages.Settings.ViewModels
{
    using Core;
    using Core.Mvvm;
    using Core.Services;
    using Interfaces.Services;
    using Plugin.Fingerprint.Abstractions;
    using Resources;
    using Sdk.Rest.Client.Client.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Windows.Controls.Services;
    using Xamarin.Forms;

    internal class SecuritySettingsPageViewModel : PageViewModelBase
    {
        #region Fields

        /// <summary>
        /// Starts true; the constructor clears it when the user is not logged on and biometrics are
        /// stored as on.
        /// </summary>
        private bool _enableUseBiometricsButton = true;

        /// <summary>
        /// While true, GetAuthorizationToChangeSetting returns true without a prompt and
        /// OnSettingChanged returns at once.
        /// </summary>
        private bool _isLoading;

        #endregion

        #region Private Members

        private readonly IBiometricsService _biometricsService;
        private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;
        private readonly IPersistentSettingsService _persistentSettingsService;
        private readonly IToastMessageService _toastService;

        #endregion

        #region Properties

        private bool _isAutoSignIn;
        public bool IsAutoSignIn
        {
            get => _isAutoSignIn;
            set => SetProperty(ref _isAutoSignIn, value, OnSettingChanged);
        }

        private bool _isAutoSignInEnforced;
        public bool IsAutoSignInEnforced
        {
            get => _isAutoSignInEnforced;
            set => SetProperty(ref _isAutoSignInEnforced, value);
        }

        private bool _biometricsAvailable;
        public bool BiometricsAvailable
        {
            get { return _biometricsAvailable; }
            set { SetProperty(ref _biometricsAvailable, value); }
        }

        public bool EnableUseBiometricsButton
        {
            get { return _enableUseBiometricsButton; }
            set { SetProperty(ref _enableUseBiometricsButton, value); }
        }

        private bool _useBiometricsEnforced;
        public bool UseBiometricsEnforced
        {
            get { return _useBiometricsEnforced; }
            set { SetProperty(ref _useBiometricsEnforced, value); }
        }

        private bool _automaticLockEnforced;
        public bool AutomaticLockEnforced
        {
            get { return _automaticLockEnforced; }
            set { SetProperty(ref _automaticLockEnforced, value); }
        }

        private List<TimeSpan> _automaticLockValues;
        public List<TimeSpan> AutomaticLockValues
        {
            get { return _automaticLockValues; }
            set { SetProperty(ref _automaticLockValues, value); }
        }

        private bool _useBiometrics;
        public bool UseBiometrics
        {
            get => _useBiometrics;
            set
            {
                // Returns early on an equal value, so no authentication prompt appears when
                // nothing changes.
                if (_useBiometrics == value) return;

                // authenticate the user before changing the setting.
                GetAuthorizationToChangeSetting().ContinueWith(task => Device.BeginInvokeOnMainThread(() =>
                {
                    // Reads Result only after the task has finished, so it does not block; the
                    // callback runs on the main thread.
                    if (task.Result) // if user confirm identity
                    {
                        // The backing field changes only here, after authorization, and
                        // OnSettingChanged then persists the new value.
                        SetProperty(ref _useBiometrics, value, OnSettingChanged);
                    }
                    else // if not
                    {
                        // No value changed, but the notification makes a bound switch reread the
                        // old value and flip back.
                        RaisePropertyChanged();
                    }
                })
                );
            }
        }

        private TimeSpan _automaticLock;
        public TimeSpan AutomaticLock
        {
            get => _automaticLock;
            set
            {
                // Same authorize-then-apply flow as UseBiometrics, applied to the lock delay.
                if (_automaticLock == value) return;

                GetAuthorizationToChangeSetting().ContinueWith(task => Device.BeginInvokeOnMainThread(() =>
                {
                    if (task.Result) // if user confirm identity
                    {
                        SetProperty(ref _automaticLock, value, OnSettingChanged);
                    }
                    else // if not
                    {
                        RaisePropertyChanged();
                    }
                })
                );
            }
        }
        #endregion

        #region Constructors

        public SecuritySettingsPageViewModel(INavigationService navigationService, IWorkspaceSecurityCenterClient scClient, IBiometricsService biometricService, IPersistentSettingsService persistentSettingsService, IToastMessageService toastService) : base(navigationService)
        {
            _workspaceSecurityCenterClient = scClient;
            _biometricsService = biometricService;
            _persistentSettingsService = persistentSettingsService;
            _toastService = toastService;

            Title = ResourcesProvider.GetString(ResourceTextID.STE_LABEL_SECURITY);

            // Eight selectable delays: 0 s, 5 s, 30 s, 1 min, 2 min, 5 min, 10 min and 30 min.
            AutomaticLockValues = new List<TimeSpan>()
            {
                TimeSpan.FromSeconds(0),
                TimeSpan.FromSeconds(5),
                TimeSpan.FromSeconds(30),
                TimeSpan.FromMinutes(1),
                TimeSpan.FromMinutes(2),
                TimeSpan.FromMinutes(5),
                TimeSpan.FromMinutes(10),
                TimeSpan.FromMinutes(30)
            };

            LoadData();
            // LoadData is async void and the UseBiometrics setter assigns only after confirmation,
            // so the stored setting is read here.
            if (!_workspaceSecurityCenterClient.IsLoggedOn && _persistentSettingsService.UseBiometrics)
            {
                // the biometrics setting cannot be changed while the user is not logged on.
                EnableUseBiometricsButton = false;
            }

            PersistentSettingsService.EnforcedSettingsChanged += OnEnforcedSettingsChanged;
        }

        #endregion

        #region Methods

        /// <summary>
        /// A reload through LoadData runs again with _isLoading set, so new enforced values and
        /// stored settings replace what is shown without prompting.
        /// </summary>
        private void OnEnforcedSettingsChanged(object sender, EventArgs e)
        {
            LoadData();
        }

        /// <summary>
        /// async void: the await on IsAvailableAsync may complete after the caller returns, so the
        /// assignments below it can happen later.
        /// </summary>
        private async void LoadData()
        {
            _isLoading = true;
            IsAutoSignInEnforced = _persistentSettingsService.IsAutoSignInEnforced;
            IsAutoSignIn = _persistentSettingsService.IsAutoSignIn;

            // Biometrics count as available only when the user is logged on and the biometrics
            // service reports availability; if logged off, the service is not queried.
            bool b = _workspaceSecurityCenterClient.IsLoggedOn;

            if (b) // biometric are not available if user is not logged in
                b = await _biometricsService.IsAvailableAsync();

            BiometricsAvailable = b;

            UseBiometricsEnforced = _persistentSettingsService.UseBiometricsEnforced;
            // During loading, authorization returns true, but the setter applies the value later
            // on the main thread, when _isLoading may already be false; OnSettingChanged then
            // finds the stored value equal and writes nothing.
            UseBiometrics = _persistentSettingsService.UseBiometrics;

            AutomaticLockEnforced = _persistentSettingsService.AutomaticLockEnforced;
            AutomaticLock = _persistentSettingsService.AutomaticLock;

            _isLoading = false;
        }

        private async Task<bool> GetAuthorizationToChangeSetting()
        {
            if (_isLoading)
            {
                return true;
            }

            // Prompts with empty reason and cancel texts. A failed result shows its error message
            // as a short toast and yields false.
            FingerprintAuthenticationResult result = await _biometricsService.AuthenticateAsync(string.Empty, string.Empty, true);

            if (result.Authenticated)
            {
                return true;
            }

            _toastService.DisplayShortToast(result.ErrorMessage);
            return false;
        }

        private void OnSettingChanged()
        {
            try
            {
                if (_isLoading) return;

                // All three settings are checked on every call, whichever one changed; each is
                // stored only if it differs from the store and is not enforced.
                if (_persistentSettingsService.IsAutoSignIn != IsAutoSignIn && !_persistentSettingsService.IsAutoSignInEnforced)
                {
                    Application.Current.Trace(Constants.Tracing.Information, "Security settings changed", $"IsAutoSignIn changed to: {IsAutoSignIn}");
                    _persistentSettingsService.IsAutoSignIn = IsAutoSignIn;
                }

                if (_persistentSettingsService.UseBiometrics != UseBiometrics && !_persistentSettingsService.UseBiometricsEnforced)
                {
                    Application.Current.Trace(Constants.Tracing.Information, "Security settings changed", $"UseBiometrics changed to: {UseBiometrics}");
                    _persistentSettingsService.UseBiometrics = UseBiometrics;
                }

                if (_persistentSettingsService.AutomaticLock != AutomaticLock && !_persistentSettingsService.AutomaticLockEnforced)
                {
                    Application.Current.Trace(Constants.Tracing.Information, "Security settings changed", $"AutomaticLock changed to: {AutomaticLock}");
                    _persistentSettingsService.AutomaticLock = AutomaticLock;
                }
            }
            catch (Exception exception)
            {
                Application.Current.Trace("Error while saving security settings", exception);
            }
        }
        #endregion

        #region IDestructible's implementation

        protected override void Destroy(bool destroying)
        {
            try
            {
                if (destroying)
                {
                    // Removes the subscription only when destroying; the finally makes
                    // base.Destroy run in all cases.
                    PersistentSettingsService.EnforcedSettingsChanged -= OnEnforcedSettingsChanged;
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

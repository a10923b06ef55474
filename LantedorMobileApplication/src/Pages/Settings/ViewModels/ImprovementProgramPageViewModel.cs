/*
 * Shows and saves the user's opt-in to the improvement program, along with an enforced flag that
 * blocks the user's choice from being saved. Values are copied from the persistent settings
 * service at construction, whenever enforced settings change, on resume and on navigation. The
 * toggle's setter calls OnSettingChanged, which writes back to the store and switches App Center
 * analytics only when the value differs and is not enforced. The _isLoading flag makes
 * OnSettingChanged return at once while LoadData copies values, and Destroy removes the event
 * subscription made in the constructor.
 */
namespace Lantedor.Mobile.Application.Pages.Settings.ViewModels
{
    using Core;
    using Core.Commands;
    using Core.Mvvm;
    using Core.Navigation;
    using Core.Services;
    using Microsoft.AppCenter.Analytics;
    using Sdk.Rest.Client.Helpers;
    using System;
    using System.Threading.Tasks;
    using Windows.Controls.Services;
    using Xamarin.Forms;

    public class ImprovementProgramPageViewModel : PageViewModelBase
    {
        #region Fields

        /// <summary>
        /// True only inside LoadData, so the change callback skips its work while stored values are
        /// copied into the properties.
        /// </summary>
        private bool _isLoading;

        #endregion

        #region Private Members

        private readonly IBrowserService _browserService;
        private readonly IPersistentSettingsService _persistentSettingsService;

        #endregion

        #region Commands

        public ActionCommand ImprovementProgramCommand { get; }
        public ActionCommand SendFeedbackCommand { get; }
        public ActionCommand PrivacyPolicyCommand { get; }

        #endregion

        #region Properties

        private bool _isLantedorImprovementProgram;
        /// <summary>
        /// Bound toggle; OnSettingChanged is passed to SetProperty as the change callback, so a new
        /// value can be persisted.
        /// </summary>
        public bool IsLantedorImprovementProgram
        {
            get { return _isLantedorImprovementProgram; }
            set => SetProperty(ref _isLantedorImprovementProgram, value, OnSettingChanged);
        }

        private bool _isLantedorImprovementProgramEnforced;
        public bool IsLantedorImprovementProgramEnforced
        {
            get { return _isLantedorImprovementProgramEnforced; }
            set => SetProperty(ref _isLantedorImprovementProgramEnforced, value);
        }

        #endregion

        #region Constructors

        /// <summary>
        /// LoadData runs before the EnforcedSettingsChanged subscription, so the page holds stored
        /// values before any enforcement update can reload it.
        /// </summary>
        public ImprovementProgramPageViewModel(INavigationService navigationService, IPersistentSettingsService persistentSettingsService, IBrowserService browserService) : base(navigationService)
        {
            _browserService = browserService;
            _persistentSettingsService = persistentSettingsService;
            SendFeedbackCommand = new ActionCommand(OnSendFeedbackCommandExecute);
            PrivacyPolicyCommand = new ActionCommand(OnPrivacyPolicyCommandExecute);

            ImprovementProgramCommand = new ActionCommand(OnImprovementProgramCommandExecuteAsync);

            LoadData();

            // The subscription lives until Destroy removes it; each raise of the event reloads
            // both properties through LoadData.
            PersistentSettingsService.EnforcedSettingsChanged += OnEnforcedSettingsChanged;
        }

        private void OnEnforcedSettingsChanged(object sender, EventArgs e)
        {
            LoadData();
        }

        #endregion

        #region PageViewModelBase's overrides

        public override void OnResume()
        {
            base.OnResume();
            // Rereads the values on resume because enforcement may have changed while the app was
            // in the background.
            ReadEnforcedSettings();
        }

        public override void OnSleep()
        {
            base.OnSleep();
        }

        #endregion

        #region Methods

        private void OnSettingChanged()
        {
            if (_isLoading) return;
            try
            {
                // Writes only when the stored value differs and is not enforced. Example: stored
                // false, user switches to true, not enforced: trace, store true, enable analytics.
                // If enforced, nothing is stored.
                if (_persistentSettingsService.IsLantedorImprovementProgram != IsLantedorImprovementProgram && !_persistentSettingsService.IsLantedorImprovementProgramEnforced)
                {
                    Application.Current.Trace(Constants.Tracing.Information, "Settings changed", $"IsLantedorImprovementProgram changed to: {IsLantedorImprovementProgram}");
                    _persistentSettingsService.IsLantedorImprovementProgram = IsLantedorImprovementProgram;
                    // Analytics collection follows the opt-in; the returned task is not awaited.
                    Analytics.SetEnabledAsync(IsLantedorImprovementProgram).FireAndForget();
                }
            }
            catch (Exception e)
            {
                Application.Current.Trace("Exception when updating settings", e);
            }
        }

        private void LoadData()
        {
            _isLoading = true;

            // The enforced flag is set before the value, so the view knows about enforcement by
            // the time the toggle value arrives.
            IsLantedorImprovementProgramEnforced = _persistentSettingsService.IsLantedorImprovementProgramEnforced;
            IsLantedorImprovementProgram = _persistentSettingsService.IsLantedorImprovementProgram;

            _isLoading = false;
        }

        /// <summary>
        /// async void command handler; the catch keeps a failed navigation from escaping as an
        /// unhandled exception.
        /// </summary>
        private async void OnImprovementProgramCommandExecuteAsync()
        {
            try
            {
                await NavigationService.NavigateAsync(Pages.ImprovementProgram.Id);
            }
            catch (Exception e)
            {
                Application.Current.Trace("An error has occurred while navigating", e, this);
            }
        }

        private async void OnSendFeedbackCommandExecute()
        {
            try
            {
                // The feedback page opens without a cancel button.
                await NavigationService.NavigateAsync(Pages.SendFeedback.Id, new Pages.SendFeedback.Parameters() { ShowCancelButton = false });
            }
            catch (Exception e)
            {
                Application.Current.Trace("An error has occurred while navigating", e, this);
            }
        }

        private async void OnPrivacyPolicyCommandExecute()
        {
            try
            {
                // Opens the privacy policy address through the browser service; failures are
                // traced rather than thrown.
                await _browserService.OpenUriAsync(new Uri("https://www.vendor.example/legal/privacy"));
            }
            catch (Exception e)
            {
                Application.Current.Trace("An error has occurred while opening uri", e, this);
            }
        }

        /// <summary>
        /// Copies the same two values as LoadData but leaves _isLoading false, so OnSettingChanged
        /// runs; it finds the stored value equal and writes nothing.
        /// </summary>
        private void ReadEnforcedSettings()
        {
            Application.Current.Trace(Constants.Tracing.Information, "ImprovementProgramPageViewModel -> ReadEnforcedSettings", string.Empty);
            IsLantedorImprovementProgramEnforced = _persistentSettingsService.IsLantedorImprovementProgramEnforced;
            IsLantedorImprovementProgram = _persistentSettingsService.IsLantedorImprovementProgram;
        }

        #endregion

        #region PageViewModelBase's Overrides

        public override async Task OnNavigatedTo(NavigationParameters parameters)
        {
            await base.OnNavigatedTo(parameters);

            // Runs after the base navigation handling, so the values shown reflect any change made
            // since construction.
            ReadEnforcedSettings();
        }

        #endregion

        #region IDestructible's implementation

        protected override void Destroy(bool destroying)
        {
            try
            {
                // Unsubscribes only when actually destroying; the finally makes base.Destroy run
                // even if the unsubscribe throws.
                if (destroying)
                {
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

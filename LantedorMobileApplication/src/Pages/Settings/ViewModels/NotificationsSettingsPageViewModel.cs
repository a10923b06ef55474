/*
 * Shows three notification switches and persists each change straight to the persistent settings
 * service. The constructor sets the localized title and fills the backing fields from the store.
 * Each setter passes SetProperty a callback that writes back only when the new value differs from
 * the stored one, with a trace of the change.
 */
namespace Lantedor.Mobile.Application.Pages.Settings.ViewModels
{
    using Core;
    using Core.Mvvm;
    using Core.Services;
    using Resources;
    using Windows.Controls.Services;
    using Xamarin.Forms;

    internal class NotificationsSettingsPageViewModel : PageViewModelBase
    {
        #region Private Members

        private readonly IPersistentSettingsService _persistentSettingsService;

        #endregion

        #region Properties

        /// <summary>
        /// The three properties follow the same pattern, so a change to one setter should be
        /// mirrored in the others.
        /// </summary>
        private bool _notifyAlarms;
        public bool NotifyAlarms
        {
            get { return _notifyAlarms; }
            set
            {
                SetProperty(ref _notifyAlarms, value, () =>
                {
                    // The comparison with the stored value stops repeated writes and traces when
                    // the store already holds this value.
                    if (_persistentSettingsService.NotifyAlarms != value)
                    {
                        Application.Current.Trace(Constants.Tracing.Information, "Settings changed", $"NotifyAlarms changed to: {value}");
                        _persistentSettingsService.NotifyAlarms = value;
                    }
                });
            }
        }

        private bool _notifyGunshots;
        public bool NotifyGunshots
        {
            get { return _notifyGunshots; }
            set
            {
                SetProperty(ref _notifyGunshots, value, () =>
                {
                    if (_persistentSettingsService.NotifyGunshots != value)
                    {
                        Application.Current.Trace(Constants.Tracing.Information, "Settings changed", $"NotifyGunshots changed to: {value}");
                        _persistentSettingsService.NotifyGunshots = value;
                    }
                });
            }
        }

        private bool _notifyInApp;
        public bool NotifyInApp
        {
            get { return _notifyInApp; }
            set
            {
                SetProperty(ref _notifyInApp, value, () =>
                {
                    if (_persistentSettingsService.NotifyInApp != value)
                    {
                        Application.Current.Trace(Constants.Tracing.Information, "Settings changed", $"NotifyInApp changed to: {value}");
                        _persistentSettingsService.NotifyInApp = value;
                    }
                });
            }
        }

        #endregion

        #region Constructors

        public NotificationsSettingsPageViewModel(INavigationService navigationService, IPersistentSettingsService persistentSettingsService) : base(navigationService)
        {
            _persistentSettingsService = persistentSettingsService;
            // The title is read once from the string resources; it is not refreshed later.
            Title = ResourcesProvider.GetString("Str_Notifications");

            LoadData();
        }

        #endregion

        #region Methods

        private void LoadData()
        {
            // Writing the backing fields directly skips the setters, so loading raises no
            // SetProperty notifications and runs none of the save callbacks.
            _notifyAlarms = _persistentSettingsService.NotifyAlarms;
            _notifyGunshots = _persistentSettingsService.NotifyGunshots;
            _notifyInApp = _persistentSettingsService.NotifyInApp;
        }

        #endregion
    }
}

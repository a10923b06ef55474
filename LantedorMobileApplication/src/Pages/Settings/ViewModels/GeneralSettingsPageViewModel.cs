/*
 * Backs the general settings page by copying values from IPersistentSettingsService into bindable
 * properties, writing user changes back, and driving location sharing, notifications and App
 * Center Analytics from them. LoadDataAsync, called from OnNavigatedTo and OnResume, copies stored
 * values and enforced flags into the properties while _isLoading is set, so their change callbacks
 * do not write anything back. A property change outside loading runs OnSettingChanged, which saves
 * each value that differs from storage and is not enforced, then calls UpdateFeatureSettingsAsync
 * to apply tracking and notification state. Selection commands open the value selection service
 * and assign the result to a property, which starts that same save path.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Mobile.Application.Converters;
using Lantedor.Mobile.Application.Services;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Converter;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Workspace;
using Lantedor.Workspace.Common;
using Lantedor.Workspace.Pages;
using Microsoft.AppCenter.Analytics;

namespace Lantedor.Mobile.Application.Pages.Settings.ViewModels
{
    public class GeneralSettingsPageViewModel : PageViewModelBase
    {

        private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;
        private readonly IShareLocationService _shareLocationService;
        private readonly INotificationService _notificationService;
        private readonly IPageDialogService _pageDialogService;
        private readonly IValueSelectionService _valueSelectionService;
        private readonly IPersistentSettingsService _persistentSettingsService;
        private readonly IBrowserService _browserService;
        /// <summary>
        /// Home page choices, built once in the constructor in page priority order. The picker
        /// shows their titles, and ReadEnforcedSettings matches the stored Guid against their Ids.
        /// </summary>
        private readonly List<UserTaskSetting> _homePages;
        private bool _cultureEnforced;
        /// <summary>
        /// True while LoadDataAsync copies stored values into the properties. OnSettingChanged
        /// returns at once while it is set, so loading does not write values back or start and stop
        /// sharing.
        /// </summary>
        private bool _isLoading = false;
        private Language _culture;
        private bool _isCellularAllowed;
        private bool _isCellularAllowedEnforced;
        private bool _isDistanceUnitEnforced;
        private DistanceUnits _distanceUnit;
        private bool _enableFingerprint;
        private UserTaskSetting _homePage;
        private bool _isHomePageEnforced;
        private bool _isDarkMode;
        private bool _isLantedorImprovementProgram;
        private bool _isLantedorImprovementProgramEnforced;
        /// <summary>
        /// Set only from the GeneralSettings navigation parameters and false otherwise. While true,
        /// the home page can't be selected and isn't saved.
        /// </summary>
        private bool _offline;
        private bool _trackingEnforced;
        private bool _trackingEnabled;
        private bool _notificationsEnabled;

        public GeneralSettingsPageViewModel(INavigationService navigationService,
                                            IWorkspaceSecurityCenterClient scClient,
                                            IValueSelectionService valueSelectionService,
                                            IShareLocationService shareLocationService,
                                            INotificationService notificationService,
                                            IWorkspace workspace,
                                            IPageDialogService pageDialogService,
                                            IPersistentSettingsService persistentSettingsService,
                                            IBrowserService browserService)
                                            : base(navigationService)
        {
            _workspaceSecurityCenterClient = scClient;
            _notificationService = notificationService;
            _pageDialogService = pageDialogService;
            _shareLocationService = shareLocationService;
            _valueSelectionService = valueSelectionService;
            _persistentSettingsService = persistentSettingsService;
            _browserService = browserService;

            // Home pages that are list in General Settings list
            _homePages = new List<UserTaskSetting>();

            Title = Lantedor.Resources.ResourcesProvider.GetString("Str_Settings");

            //Commands
            ShowAboutCommand = new ActionCommand(OnShowAboutCommandExecute);
            ShowNotificationSettingsCommand = new ActionCommand(OnShowNotificationSettingsCommandExecute);
            ShowAdvancedSettingsCommand = new ActionCommand(OnShowAdvancedSettingsCommandExecute);
            ShowSecuritySettingsCommand = new ActionCommand(OnShowSecuritySettingsCommandExecute);

            // ObservesProperty re-evaluates the command's CanExecute when the named property
            // raises a change, so an enforced setting disables its picker as soon as
            // ReadEnforcedSettings updates the flag.
            SelectLanguageCommand = new ActionCommand(OnSelectLanguageCommandExecute, OnSelectLanguageCommandCanExecute)
                                        .ObservesProperty(() => CultureEnforced);

            SelectDistanceUnitCommand = new ActionCommand(OnSelectDistanceUnitCommandExecute, OnSelectDistanceUnitCommandCanExecute)
                                        .ObservesProperty(() => IsDistanceUnitEnforced);

            SelectHomePageCommand = new ActionCommand(OnSelectHomePageCommandExecute, OnSelectHomePageCommandCanExecute)
                                        .ObservesProperty(() => Offline)
                                        .ObservesProperty(() => IsHomePageEnforced);

            DoneCommand = new ActionCommand(OnDoneCommandExecute);

            SendFeedbackCommand = new ActionCommand(OnSendFeedbackCommandExecute);
            HelpCommand = new ActionCommand(OnHelpCommandExecute);
            SupportCommand = new ActionCommand(OnSupportCommandExecute);
            ImprovementProgramCommand = new ActionCommand(OnImprovementProgramCommandExecute);
            // Subscribed for the view model's lifetime and removed in Destroy when destroying is
            // true. The handler re-reads all stored values, not only the enforced flags.
            PersistentSettingsService.EnforcedSettingsChanged += OnEnforcedSettingsChanged;

            // Pages are visited in ascending Priority, so _homePages keeps that order and a later
            // title lookup finds the highest-priority match first.
            foreach (var page in workspace.Pages.OrderBy(i => i.Priority))
            {
                // Page groups are skipped and never offered as a home page.
                if (page is PageGroupDescriptor)
                {
                    continue;
                }

                // Pages the current identity claims can't use are left out, so a stored home page
                // Id for such a page matches nothing in ReadEnforcedSettings.
                if (!page.VerifyAvailability(_workspaceSecurityCenterClient.IdentityClaims))
                {
                    continue;
                }

                var userTaskSettings = new UserTaskSetting(page.UniqueId, page.Title);
                // Duplicates are dropped only when both Id and Title match. Two pages with the
                // same title but different Ids both stay in the list, and the title picker can
                // then only reach the first of them.
                if (!_homePages.Any(x => x.Id == userTaskSettings.Id && x.Title == userTaskSettings.Title))
                {
                    _homePages.Add(userTaskSettings);
                }
            }
        }

        #region Properties
        #region Commands
        public ActionCommand ShowAboutCommand { get; }
        public ActionCommand ShowNotificationSettingsCommand { get; }
        public ActionCommand ShowAdvancedSettingsCommand { get; }
        public ActionCommand ShowSecuritySettingsCommand { get; }
        public ActionCommand DoneCommand { get; }
        public ActionCommand SelectLanguageCommand { get; }
        public ActionCommand SelectDistanceUnitCommand { get; }
        public ActionCommand SelectHomePageCommand { get; }
        public ActionCommand SendFeedbackCommand { get; }
        public ActionCommand HelpCommand { get; }
        public ActionCommand SupportCommand { get; }
        public ActionCommand ImprovementProgramCommand { get; }
        #endregion
        #region Settings Properties

        public bool CultureEnforced
        {
            get => _cultureEnforced;
            set => SetProperty(ref _cultureEnforced, value);
        }

        public Language Culture
        {
            get => _culture;
            set
            {
                // Returning early skips the resource culture switch below when the same language
                // is assigned again.
                if (_culture == value)
                {
                    return;
                }

                // OnSettingChanged is passed as the change callback here, so the new culture is
                // saved before the resource culture is switched below.
                SetProperty(ref _culture, value, OnSettingChanged);

                var cultureString = "en";

                // Only English and French are mapped. For example, Language.French gives "fr", and
                // any other value keeps the "en" default.
                switch (_culture)
                {
                    case Language.English: cultureString = "en"; break;
                    case Language.French: cultureString = "fr"; break;
                }

                // Changes the culture used by ResourcesProvider for later string lookups. The
                // language picker warns that the app must restart after a culture change.
                ResourcesProvider.CurrentCulture = new CultureInfo(cultureString);
            }
        }

        public bool IsCellularAllowed
        {
            get => _isCellularAllowed;
            set => SetProperty(ref _isCellularAllowed, value, OnSettingChanged);
        }

        public bool IsCellularAllowedEnforced
        {
            get => _isCellularAllowedEnforced;
            set => SetProperty(ref _isCellularAllowedEnforced, value);
        }

        public bool IsDistanceUnitEnforced
        {
            get => _isDistanceUnitEnforced;
            set => SetProperty(ref _isDistanceUnitEnforced, value);
        }

        /// <summary>
        /// Gets or sets distance unit
        /// </summary>
        public DistanceUnits DistanceUnit
        {
            get => _distanceUnit;
            set
            {
                SetProperty(ref _distanceUnit, value, OnSettingChanged);
            }
        }

        public bool EnableFingerprint
        {
            get => _enableFingerprint;
            set => SetProperty(ref _enableFingerprint, value, OnSettingChanged);
        }

        public UserTaskSetting HomePage
        {
            get => _homePage;
            set => SetProperty(ref _homePage, value, OnSettingChanged);
        }

        /// <summary>
        /// Gets or sets if home page can be changed or not
        /// </summary>
        public bool IsHomePageEnforced
        {
            get => _isHomePageEnforced;
            set => SetProperty(ref _isHomePageEnforced, value);
        }

        public bool IsDarkMode
        {
            get => _isDarkMode;
            set => SetProperty(ref _isDarkMode, value, OnSettingChanged);
        }

        public bool IsLantedorImprovementProgram
        {
            get => _isLantedorImprovementProgram;
            set => SetProperty(ref _isLantedorImprovementProgram, value, OnSettingChanged);
        }

        public bool IsLantedorImprovementProgramEnforced
        {
            get => _isLantedorImprovementProgramEnforced;
            set => SetProperty(ref _isLantedorImprovementProgramEnforced, value);
        }

        public bool Offline
        {
            get => _offline;
            set => SetProperty(ref _offline, value);
        }

        public bool TrackingEnforced
        {
            get => _trackingEnforced;
            set => SetProperty(ref _trackingEnforced, value);
        }

        public bool TrackingEnabled
        {
            get => _trackingEnabled;
            set => SetProperty(ref _trackingEnabled, value, OnSettingChanged);
        }

        public bool NotificationsEnabled
        {
            get => _notificationsEnabled;
            set => SetProperty(ref _notificationsEnabled, value, OnSettingChanged);
        }

        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// Runs when the enforced settings change. Because _isLoading is not set on this path, each
        /// property that ReadEnforcedSettings changes also runs OnSettingChanged.
        /// </summary>
        private void OnEnforcedSettingsChanged(object sender, EventArgs e)
        {
            ReadEnforcedSettings();
        }

        #region Navigation Handling
        public override void OnResume()
        {
            base.OnResume();

            // Reloads on resume as well as in OnNavigatedTo. The load is not awaited, and failures
            // are only traced.
            LoadDataAsync().OnException(e =>
            {
                Xamarin.Forms.Application.Current.Trace("An exception occurred while loading settings", e);
            })
            .FireAndForget();
        }

        public override void OnSleep()
        {
            base.OnSleep();
        }

        /// <summary>
        /// Shared change callback for every user-editable setting. Because it compares each
        /// property with storage, one call can save several values. A value is written only when it
        /// differs from storage and its enforced flag in the service is off.
        /// </summary>
        private async void OnSettingChanged()
        {
            try
            {
                // Assignments made by LoadDataAsync reach this method too, and this check keeps
                // them from being written back.
                if (_isLoading)
                {
                    return;
                }

                // The home page is saved only when the page is online, the home page is not
                // enforced, and a page is selected. A null HomePage leaves the stored Id
                // untouched.
                if (!Offline && !_persistentSettingsService.HomePageEnforced && HomePage != null)
                {
                    var id = HomePage.Id;
                    if (_persistentSettingsService.HomePage != id)
                    {
                        Xamarin.Forms.Application.Current.Trace("Information", "Settings changed", $"HomePage changed to: {HomePage}");
                        _persistentSettingsService.HomePage = id;
                    }
                }

                if (_persistentSettingsService.Culture != Culture && !_persistentSettingsService.CultureEnforced)
                {
                    Xamarin.Forms.Application.Current.Trace("Information", "Settings changed", $"Culture changed to: {Culture}");
                    _persistentSettingsService.Culture = Culture;
                }

                if (_persistentSettingsService.DistanceUnit != DistanceUnit && !_persistentSettingsService.DistanceUnitEnforced)
                {
                    Xamarin.Forms.Application.Current.Trace("Information", "Settings changed", $"DistanceUnit changed to: {DistanceUnit}");
                    _persistentSettingsService.DistanceUnit = DistanceUnit;
                }

                if (_persistentSettingsService.IsLantedorImprovementProgram != IsLantedorImprovementProgram &&
                    !_persistentSettingsService.IsLantedorImprovementProgramEnforced)
                {
                    Xamarin.Forms.Application.Current.Trace("Information", "Settings changed", $"IsLantedorImprovementProgram changed to: {IsLantedorImprovementProgram}");
                    _persistentSettingsService.IsLantedorImprovementProgram = IsLantedorImprovementProgram;
                    // Turns App Center Analytics on or off together with the stored flag. The call
                    // is not awaited.
                    Analytics.SetEnabledAsync(IsLantedorImprovementProgram).FireAndForget();
                }

                // Dark mode has no enforced flag, so any difference is saved.
                if (_persistentSettingsService.IsDarkMode != IsDarkMode)
                {
                    Xamarin.Forms.Application.Current.Trace("Information", "Settings changed", $"IsDarkMode changed to: {IsDarkMode}");
                    _persistentSettingsService.IsDarkMode = IsDarkMode;
                }

                if (_persistentSettingsService.AllowCellularData != IsCellularAllowed &&
                    !_persistentSettingsService.AllowCellularDataEnforced)
                {
                    Xamarin.Forms.Application.Current.Trace("Information", "Settings changed", $"AllowCellularData changed to: {IsCellularAllowed}");
                    _persistentSettingsService.AllowCellularData = IsCellularAllowed;
                }

                // Runs after every handled change, even one that only touched a stored value, so
                // sharing is started or stopped again each time.
                await UpdateFeatureSettingsAsync();
            }
            catch (Exception ex)
            {
                // This method is async void, so an exception is caught and traced here rather than
                // passed to the caller.
                Xamarin.Forms.Application.Current.Trace("Exception when updating settings", ex);
            }
        }

        private async void OnShowAboutCommandExecute()
        {
            try
            {
                await NavigationService.NavigateAsync(Pages.About.Id);
            }
            catch (Exception e)
            {
                Xamarin.Forms.Application.Current.Trace("An error has occurred while navigating", e, this);
            }
        }

        private async void OnShowNotificationSettingsCommandExecute()
        {
            try
            {
                await NavigationService.NavigateAsync(Pages.NotificationSettings.Id);
            }
            catch (Exception e)
            {
                Xamarin.Forms.Application.Current.Trace("An error has occurred while navigating", e, this);
            }
        }

        private async void OnShowAdvancedSettingsCommandExecute()
        {
            try
            {
                await NavigationService.NavigateAsync(Pages.AdvancedSettings.Id);
            }
            catch (Exception e)
            {
                Xamarin.Forms.Application.Current.Trace("An error has occurred while navigating", e, this);
            }
        }

        private async void OnShowSecuritySettingsCommandExecute()
        {
            try
            {
                await NavigationService.NavigateAsync(Pages.SecuritySettings.Id);
            }
            catch (Exception e)
            {
                Xamarin.Forms.Application.Current.Trace("An error has occurred while navigating", e, this);
            }
        }

        private async void OnSelectLanguageCommandExecute()
        {
            try
            {
                // The picker lists every Language value with the current culture preselected and
                // returns the chosen value.
                var newCulture = await _valueSelectionService
                    .Title(Lantedor.Resources.ResourcesProvider.GetString("Str_Language"))
                    .UseDisplayNameConverter<Language>(new LanguageEnumToStringConverter())
                    .SelectFromWithInitialSelection(EnumExtensions.GetValues<Language>(), Culture)
                    .RunWithResult<Language>();

                // Choosing the current language again shows no dialog and changes nothing.
                if (newCulture == Culture)
                {
                    return;
                }

                var result = await _pageDialogService.DisplayAlertAsync(ResourcesProvider.GetString("STR_WARNING"),
                    ResourcesProvider.GetString("STR_APP_RESTART_AFTER_CULTURE_CHANGE"),
                    ResourcesProvider.GetString("STR_OK"),
                    ResourcesProvider.GetString("STR_CANCEL"));

                // A true result is the OK button. Cancel leaves Culture as it was, and OK runs the
                // Culture setter, which saves the value and switches the resource culture.
                if (result) // OK
                {
                    Culture = newCulture;
                }
            }
            catch (Exception e)
            {
                Xamarin.Forms.Application.Current.Trace("An error has occurred while changing culture", e, this);
            }
        }

        private async void OnSelectDistanceUnitCommandExecute()
        {
            try
            {
                // The result is assigned directly. SetProperty ignores an unchanged value, so
                // picking the current unit saves nothing.
                DistanceUnit = await _valueSelectionService
                    .Title(Lantedor.Resources.ResourcesProvider.GetString("STR_DISTANCE_UNIT"))
                    .UseDisplayNameConverter<DistanceUnits>(new DistanceUnitsToStringConverter())
                    .SelectFromWithInitialSelection(EnumExtensions.GetValues<DistanceUnits>(), DistanceUnit)
                    .RunWithResult<DistanceUnits>();
            }
            catch (Exception e)
            {
                Xamarin.Forms.Application.Current.Trace("An error has occurred while changing distance unit", e, this);
            }
        }

        private async void OnSelectHomePageCommandExecute()
        {
            try
            {
                // Only titles are shown. The initial selection is null when no home page is set.
                var homePageTitle = await _valueSelectionService.Title(Lantedor.Resources.ResourcesProvider.GetString("Str_DefaultPage"))
                                                   .SelectFromWithInitialSelection(_homePages.Select(hp => hp.Title)
                                                                                             .ToList(), HomePage?.Title)
                                                   .RunWithResult<string>();

                // The title is mapped back to its entry, and the first one in priority order wins.
                // An unmatched title sets HomePage to null, which OnSettingChanged then skips.
                HomePage = _homePages.FirstOrDefault(home => home.Title == homePageTitle);
            }
            catch (Exception e)
            {
                Xamarin.Forms.Application.Current.Trace("An error has occurred while changing home page", e, this);
            }
        }

        /// <summary>
        /// Reads the enforced flag from the service, while the command is re-evaluated when Offline
        /// or IsHomePageEnforced raise a change.
        /// </summary>
        private bool OnSelectHomePageCommandCanExecute()
        {
            return !Offline && !_persistentSettingsService.HomePageEnforced;
        }

        private bool OnSelectDistanceUnitCommandCanExecute()
        {
            return !IsDistanceUnitEnforced;
        }

        private bool OnSelectLanguageCommandCanExecute()
        {
            return !CultureEnforced;
        }

        private async void OnDoneCommandExecute()
        {
            try
            {
                await NavigationService.GoBackAsync(null, true);
            }
            catch (Exception e)
            {
                Xamarin.Forms.Application.Current.Trace("An error has occurred while navigating", e, this);
            }
        }

        private async void OnSendFeedbackCommandExecute()
        {
            try
            {
                // The feedback page is opened without a cancel button.
                await NavigationService.NavigateAsync(Pages.SendFeedback.Id, new Pages.SendFeedback.Parameters
                {
                    ShowCancelButton = false
                });
            }
            catch (Exception e)
            {
                Xamarin.Forms.Application.Current.Trace("An error has occurred while navigating", e, this);
            }
        }

        private async void OnSupportCommandExecute()
        {
            try
            {
                await NavigationService.NavigateAsync(Pages.Support.Id);
            }
            catch (Exception e)
            {
                Xamarin.Forms.Application.Current.Trace("An error has occurred while navigating", e, this);
            }
        }

        private async void OnImprovementProgramCommandExecute()
        {
            try
            {
                await NavigationService.NavigateAsync(Pages.ImprovementProgram.Id);
                // Once navigation completes, the stored improvement program value is read back
                // into the switch. Assigning it runs OnSettingChanged only if the value differs.
                IsLantedorImprovementProgram = _persistentSettingsService.IsLantedorImprovementProgram;
            }
            catch (Exception e)
            {
                Xamarin.Forms.Application.Current.Trace("An error has occurred while navigating", e, this);
            }
        }

        private async void OnHelpCommandExecute()
        {
            try
            {
                // Opens a fixed document address through the browser service.
                await _browserService.OpenUriAsync(
                    new Uri("https://downloadcenter.example/products/App/5.3.0.0/EN.Getting%20Started%20Guide.pdf"));
            }
            catch (Exception e)
            {
                Xamarin.Forms.Application.Current.Trace("An error has occurred while navigating", e, this);
            }
        }
        #endregion

        #region Navigation Handling
        public override async Task InitializeAsync(NavigationParameters parameters)
        {
            await base.InitializeAsync(parameters);
            // Other parameter types leave Offline at its current value, false by default.
            if (parameters is Pages.GeneralSettings.Parameters pageParameters)
            {
                Offline = pageParameters.Offline;
            }
        }
        public async override Task OnNavigatedTo(NavigationParameters parameters)
        {
            await base.OnNavigatedTo(parameters);
            // Starts the load without awaiting it, so the subscription below is made right away.
            LoadDataAsync().OnException(e =>
            {
                Xamarin.Forms.Application.Current.Trace("An exception occurred while loading settings", e);
            })
            .FireAndForget();

            // Must stay paired with the removal in OnNavigatedFrom. Two navigations to this page
            // without one away from it would subscribe the handler twice.
            _shareLocationService.SharingStarted += OnSharingStarted;
        }

        public async override Task OnNavigatedFrom(NavigationParameters parameters)
        {
            await base.OnNavigatedFrom(parameters);
            _shareLocationService.SharingStarted -= OnSharingStarted;
        }
        #endregion

        #region Update UI Properties

        /// <summary>
        /// Copies the enforced flags first and the stored values after, so the commands' CanExecute
        /// state is current before the values arrive. When called outside LoadDataAsync, each
        /// property that changes here runs OnSettingChanged.
        /// </summary>
        private void ReadEnforcedSettings()
        {
            Xamarin.Forms.Application.Current.Trace("Information", "GeneralSettingsPageViewModel -> ReadCustomSettings", string.Empty);
            IsHomePageEnforced = _persistentSettingsService.HomePageEnforced;
            IsCellularAllowedEnforced = _persistentSettingsService.AllowCellularDataEnforced;
            TrackingEnforced = _persistentSettingsService.ShareLocationToSecurityCenterEnabledEnforced;
            CultureEnforced = _persistentSettingsService.CultureEnforced;
            IsDistanceUnitEnforced = _persistentSettingsService.DistanceUnitEnforced;
            IsLantedorImprovementProgramEnforced = _persistentSettingsService.IsLantedorImprovementProgramEnforced;

            // An empty stored Guid is replaced with the Tiles page Id and saved at once, even
            // during loading.
            if (_persistentSettingsService.HomePage == Guid.Empty)
            {
                _persistentSettingsService.HomePage = new Guid(Lantedor.Mobile.Interfaces.Pages.Tiles.Id);
            }

            // Converts ID to string ID to display
            HomePage = _homePages.FirstOrDefault(i => i.Id == _persistentSettingsService.HomePage);
            // Goes through the Culture setter, so a culture that differs from the current one also
            // switches ResourcesProvider.CurrentCulture here.
            Culture = _persistentSettingsService.Culture;
            DistanceUnit = _persistentSettingsService.DistanceUnit;
            IsLantedorImprovementProgram = _persistentSettingsService.IsLantedorImprovementProgram;
            IsCellularAllowed = _persistentSettingsService.AllowCellularData;
            IsDarkMode = _persistentSettingsService.IsDarkMode;
        }

        /// <summary>
        /// Must run with _isLoading set so that the setters below don't save values or toggle
        /// sharing.
        /// </summary>
        private async Task LoadDataAsync()
        {
            _isLoading = true;
            try
            {
                ReadEnforcedSettings();

                NotificationsEnabled = _notificationService.Enabled;
                // The field is written directly to bypass the setter's OnSettingChanged callback
                // after the await, and RaisePropertyChanged then updates the switch by hand.
                _trackingEnabled = await _shareLocationService.AreRequirementsMetAsync();
                RaisePropertyChanged(nameof(TrackingEnabled));
            }
            finally
            {
                // Resetting in finally ensures a failed load does not leave OnSettingChanged
                // silenced for later user changes.
                _isLoading = false;
            }
        }

        /// <summary>
        /// Applies the tracking and notification switches to their services. Tracking is saved
        /// only when ShareLocationToSecurityCenterEnabledEnforced is not set.
        /// </summary>
        private async Task UpdateFeatureSettingsAsync()
        {
            if (!_persistentSettingsService.ShareLocationToSecurityCenterEnabledEnforced)
            {
                _persistentSettingsService.ShareLocationToSecurityCenterEnabled = TrackingEnabled;
            }

            // Sharing follows the switch even when tracking is enforced. Only the stored flag
            // above depends on enforcement.
            if (TrackingEnabled)
            {
                await _shareLocationService.StartSharingAsync();
            }
            else
            {
                _shareLocationService.StopSharing();
            }

            // Notifications are changed only when the switch differs from the service.
            if (_notificationService.Enabled != NotificationsEnabled)
            {
                await _notificationService.EnableNotificationsAsync(NotificationsEnabled);
                // The state is read back from the service, so the switch reverts if enabling did
                // not take effect. If the value changes here, OnSettingChanged runs again and
                // finds nothing to change.
                NotificationsEnabled = _notificationService.Enabled;
            }
        }

        /// <summary>
        /// Writes the field rather than the property, so a sharing event from the service does not
        /// run OnSettingChanged and start or stop sharing again.
        /// </summary>
        private void OnSharingStarted(object sender, bool sharingStarted)
        {
            _trackingEnabled = sharingStarted;
            RaisePropertyChanged(nameof(TrackingEnabled));
        }

        #endregion

        #region Destroy

        /// <summary>
        /// The subscription made in the constructor is removed only when destroying is true.
        /// </summary>
        protected override void Destroy(bool destroying)
        {
            try
            {
                if (destroying)
                {
                    PersistentSettingsService.EnforcedSettingsChanged -= OnEnforcedSettingsChanged;
                }
            }
            finally
            {
                // Runs in finally so that base cleanup happens even if removing the handler
                // throws.
                base.Destroy(destroying);
            }
        }

        #endregion

        #endregion
    }
}

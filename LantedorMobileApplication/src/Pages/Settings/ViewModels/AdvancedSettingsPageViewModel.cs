using System;
using System.Collections.Generic;
using System.Linq;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Resources;
using Plugin.Clipboard;
using Xamarin.Essentials;

namespace Lantedor.Mobile.Application.Pages.Settings.ViewModels
{
    internal class AdvancedSettingsPageViewModel : PageViewModelBase
    {
        private bool _isLoading;

        private readonly IPageDialogService _pageDialogService;
        private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;
        private readonly IPersistentSettingsService _persistentSettingsService;
        private readonly IDevModeService _devModeService;

        private double _maximumNbResults;
        /// <summary>
        /// MaximumNbResults
        /// </summary>
        public double MaximumNbResults { get => _maximumNbResults; set => SetProperty(ref _maximumNbResults, value, OnSettingChanged); }
        private double _queryTimeout;
        /// <summary>
        /// Query Timeout
        /// </summary>
        public double QueryTimeout { get => _queryTimeout; set => SetProperty(ref _queryTimeout, value, OnSettingChanged); }
        private bool _allowTrustedRootCertificatesOnly;
        /// <summary>
        /// Allow only Trusted Root Certificates
        /// </summary>
        public bool AllowTrustedRootCertificatesOnly { get => _allowTrustedRootCertificatesOnly; set => SetProperty(ref _allowTrustedRootCertificatesOnly, value, OnSettingChanged); }
        private bool _allowTrustedRootCertificatesOnlyEnforced;
        public bool AllowTrustedRootCertificatesOnlyEnforced { get => _allowTrustedRootCertificatesOnlyEnforced; set => SetProperty(ref _allowTrustedRootCertificatesOnlyEnforced, value); }
        private bool _preventRedirection;
        public bool PreventRedirection { get => _preventRedirection; set => SetProperty(ref _preventRedirection, value, OnSettingChanged); }
        private bool _isPreventRedirectionEnforced;
        public bool IsPreventRedirectionEnforced { get => _isPreventRedirectionEnforced; set => SetProperty(ref _isPreventRedirectionEnforced, value); }

        public bool IsDebug =>
#if DEBUG
            true;
#else
            false;
#endif

        public bool IsDevModeVisible =>
#if !PROD || DEBUG
            true;
#else
            false;
#endif

        private bool _debugEnabled;
        public bool DebugEnabled { get => _debugEnabled; set => SetProperty(ref _debugEnabled, value, OnDebugEnabledChanged); }
        private bool _isDebugEnabledEnforced;
        public bool IsDebugEnabledEnforced { get => _isDebugEnabledEnforced; set => SetProperty(ref _isDebugEnabledEnforced, value); }

        private bool _isDarkMode;
        public bool IsDarkMode { get => _isDarkMode; set => SetProperty(ref _isDarkMode, value, OnSettingChanged); }

        private bool _maxCamerasPerPageEnforced;
        public bool MaxCamerasPerPageEnforced { get => _maxCamerasPerPageEnforced; set => SetProperty(ref _maxCamerasPerPageEnforced, value); }
        private int _maxCamerasPerPage;
        public int MaxCamerasPerPage { get => _maxCamerasPerPage; set => SetProperty(ref _maxCamerasPerPage, value, OnSettingChanged); }
        private List<int> _maxCamerasPerPageValues;
        public List<int> MaxCamerasPerPageValues { get => _maxCamerasPerPageValues; set => SetProperty(ref _maxCamerasPerPageValues, value); }

        private bool _areaViewSkipDrawer;
        public bool AreaViewSkipDrawer { get => _areaViewSkipDrawer; set => SetProperty(ref _areaViewSkipDrawer, value, OnSettingChanged); }

        /// <summary>
        /// ShowLastDiagnosticsCommand
        /// </summary>
        public ActionCommand ShowLastDiagnosticsCommand { get; }
        /// <summary>
        /// TestNetworkCommand
        /// </summary>
        public ActionCommand TestNetworkCommand { get; }
        /// <summary>
        /// ClearSavedSettingsCommand
        /// </summary>
        public ActionCommand ClearSavedSettingsCommand { get; }
        /// <summary>
        /// ShowDevModeCommand
        /// </summary>
        public ActionCommand ShowDevModeCommand { get; }

        public AdvancedSettingsPageViewModel(
            INavigationService navigationService,
            IWorkspaceSecurityCenterClient scClient,
            IPageDialogService dialogService,
            IPersistentSettingsService persistentSettingsService,
            IDevModeService devModeService
            )
            : base(navigationService)
        {
            _workspaceSecurityCenterClient = scClient;
            _pageDialogService = dialogService;
            _persistentSettingsService = persistentSettingsService;
            _devModeService = devModeService;

            Title = ResourcesProvider.GetString("Str_Advanced");
            MaxCamerasPerPageValues = Enumerable.Range(1, 8).ToList();

            ShowLastDiagnosticsCommand = new(OnShowLastDiagnosticsCommand);
            TestNetworkCommand = new(OnTestNetworkCommand);
            ClearSavedSettingsCommand = new(OnClearSavedSettingsCommand);
            ShowDevModeCommand = new(OnShowDevModeCommand);

            LoadData();

            PersistentSettingsService.EnforcedSettingsChanged += OnEnforcedSettingsChanged;
        }

        private void OnEnforcedSettingsChanged(object sender, EventArgs e)
        {
            LoadData();
        }

        private void LoadData()
        {
            _isLoading = true;

            MaximumNbResults = _persistentSettingsService.MaximumNbResults;
            QueryTimeout = _persistentSettingsService.QueryTimeout;
            IsDarkMode = _persistentSettingsService.IsDarkMode;

            AllowTrustedRootCertificatesOnly = _persistentSettingsService.AllowTrustedRootCertificatesOnly;
            AllowTrustedRootCertificatesOnlyEnforced = _persistentSettingsService.AllowTrustedRootCertificatesOnlyEnforced;
            _workspaceSecurityCenterClient.AcceptOnlyDnsNameServer = _persistentSettingsService.AllowTrustedRootCertificatesOnly;

            PreventRedirection = _persistentSettingsService.PreventRedirection;
            IsPreventRedirectionEnforced = _persistentSettingsService.PreventRedirectionEnforced;
            _workspaceSecurityCenterClient.PreventRedirection = PreventRedirection;

            DebugEnabled = _persistentSettingsService.DebugEnabled;
            IsDebugEnabledEnforced = _persistentSettingsService.DebugEnabledEnforced;
            _workspaceSecurityCenterClient.DebugEnabled = DebugEnabled;

            MaxCamerasPerPage = _persistentSettingsService.MaxCamerasPerPage;
            MaxCamerasPerPageEnforced = _persistentSettingsService.MaxCamerasPerPageEnforced;
            AreaViewSkipDrawer = _persistentSettingsService.AreaViewSkipDrawerForCameras;

            _isLoading = false;
        }

        private async void OnDebugEnabledChanged()
        {
            try
            {
                if (DebugEnabled && !_isLoading)
                {
                    var result = await _pageDialogService.DisplayAlertAsync(ResourcesProvider.GetString("STR_LABEL_CONFIRMATION_REQUIRED"), ResourcesProvider.GetString("STR_MESSAGE_DEBUGGING_CONSENT"), ResourcesProvider.GetString("STR_LABEL_ACCEPT"), ResourcesProvider.GetString("STR_LABEL_REFUSE"));
                    if (result)
                    {
                        OnSettingChanged();
                    }
                    else
                    {
                        DebugEnabled = false;
                    }
                }
                else
                {
                    OnSettingChanged();
                }
            }
            catch (Exception ex)
            {
                Xamarin.Forms.Application.Current.Trace(string.Concat($"Exception when updating debug enabled"), ex);
            }
        }

        private void OnSettingChanged()
        {
            if (_isLoading)
                return;

            if (_persistentSettingsService.AllowTrustedRootCertificatesOnly != AllowTrustedRootCertificatesOnly && !_persistentSettingsService.AllowTrustedRootCertificatesOnlyEnforced)
            {
                Xamarin.Forms.Application.Current.Trace("Information", "Settings changed", $"AllowTrustedRootCertificatesOnly changed to: {AllowTrustedRootCertificatesOnly}");
                _persistentSettingsService.AllowTrustedRootCertificatesOnly = AllowTrustedRootCertificatesOnly;
                _workspaceSecurityCenterClient.AcceptOnlyDnsNameServer = _persistentSettingsService.AllowTrustedRootCertificatesOnly;
            }

            if (_persistentSettingsService.PreventRedirection != PreventRedirection && !_persistentSettingsService.PreventRedirectionEnforced)
            {
                Xamarin.Forms.Application.Current.Trace("Information", "Settings changed", $"PreventRedirection changed to: {PreventRedirection}");
                _persistentSettingsService.PreventRedirection = PreventRedirection;
                _workspaceSecurityCenterClient.PreventRedirection = PreventRedirection;
            }

            if (_persistentSettingsService.DebugEnabled != DebugEnabled && !_persistentSettingsService.DebugEnabledEnforced)
            {
                Xamarin.Forms.Application.Current.Trace("Information", "Settings changed", $"DebugEnabled changed to: {DebugEnabled}");
                _persistentSettingsService.DebugEnabled = DebugEnabled;
                _workspaceSecurityCenterClient.DebugEnabled = DebugEnabled;
            }

            if (_persistentSettingsService.QueryTimeout != ((int)QueryTimeout))
            {
                Xamarin.Forms.Application.Current.Trace("Information", "Settings changed", $"QueryTimeout changed to: {(int)QueryTimeout}");
                _persistentSettingsService.QueryTimeout = (int)QueryTimeout;
            }

            if (_persistentSettingsService.MaximumNbResults != ((int)MaximumNbResults))
            {
                Xamarin.Forms.Application.Current.Trace("Information", "Settings changed", $"MaximumNbResults changed to: {(int)MaximumNbResults}");
                _persistentSettingsService.MaximumNbResults = (int)MaximumNbResults;
            }

            if (_persistentSettingsService.IsDarkMode != IsDarkMode)
            {
                Xamarin.Forms.Application.Current.Trace("Information", "Settings changed", $"IsDarkMode changed to: {IsDarkMode}");
                _persistentSettingsService.IsDarkMode = IsDarkMode;
            }

            if (_persistentSettingsService.MaxCamerasPerPage != MaxCamerasPerPage && !_persistentSettingsService.MaxCamerasPerPageEnforced)
            {
                Xamarin.Forms.Application.Current.Trace("Information", "Settings changed", $"MaxCamerasPerPage changed to: {MaxCamerasPerPage}");
                _persistentSettingsService.MaxCamerasPerPage = MaxCamerasPerPage;
            }

            if (_persistentSettingsService.AreaViewSkipDrawerForCameras != AreaViewSkipDrawer)
            {
                Xamarin.Forms.Application.Current.Trace("Information", "Settings changed", $"AreaViewSkipDrawerForCameras changed to: {AreaViewSkipDrawer}");
                _persistentSettingsService.AreaViewSkipDrawerForCameras = AreaViewSkipDrawer;
            }
        }

        private void OnShowLastDiagnosticsCommand()
        {
            NavigationService.NavigateAsync(Pages.MainDiagnosticsPage.Id);
        }

        private void OnTestNetworkCommand()
        {
            NavigationService.NavigateAsync(Pages.TestNetwork.Id);
        }

        private void OnClearSavedSettingsCommand()
        {
            Preferences.Clear();
            _devModeService?.ClearDevModeSettings();
        }

        private void OnShowDevModeCommand()
        {
            NavigationService.NavigateAsync(Pages.DevMode.Id);
        }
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
                base.Destroy(destroying);
            }
        }
    }
}

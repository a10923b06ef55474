/*
 * Backs the camera events report filter page, where the user picks cameras, event types, an
 * optional message and a time range, then confirms or cancels. The caller passes
 * CameraEventsReportFilter.Parameters carrying a TaskCompletionSource, and InitializeAsync copies
 * the initial filter into the page's own _cameraEventsFilter. Property changes on that filter are
 * relayed as this view model's notifications, which also refresh the camera and event summary
 * texts. Done completes the task with the edited filter and the time selection; Cancel completes
 * it with the initial values. Cameras are chosen through the entity browser page and then expanded
 * to cameras by the extractor service; event types are chosen through the value selection service.
 */
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Converter;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Video.Converters;
using Lantedor.Mobile.Video.Data;
using Lantedor.Mobile.Video.Extensions;
using Lantedor.Mobile.Windows.Controls.Controls.ViewModels;
using Lantedor.Mobile.Windows.Controls.Helpers;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Workspace.Data;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using static Lantedor.Mobile.Windows.Controls.Pages.Pages.EntityBrowserSelection;

namespace Lantedor.Mobile.Video.Pages.ViewModels
{
    /// <summary>
    /// ViewModel for camera events report filter page
    /// </summary>
    public sealed class CameraEventsReportFilterPageViewModel : PageViewModelBase
    {
        /// <summary>
        /// Used both to open the entity browser at the last root area and to save it, so the next
        /// visit starts where this one ended.
        /// </summary>
        private const string LastRootAreaEntityKey = "CameraEventsReportFilter";

        private readonly IValueSelectionService _valueSelectionService;
        private readonly IToastMessageService _toastMessageService;
        private readonly IAllowedEntityTypeService _allowedEntityTypeService;
        private readonly IPersistentSettingsService _persistentSettingsService;
        private readonly ICameraExtractorService _cameraExtractorService;
        private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;

        /// <summary>
        /// Working copy the page edits in place; it is never replaced, only overwritten through
        /// Copy, so the event subscription stays valid.
        /// </summary>
        private readonly CameraEventsFilter _cameraEventsFilter = new CameraEventsFilter();

        /// <summary>
        /// Completed by Done or Cancel; TrySetResult ignores any attempt after the first.
        /// </summary>
        private TaskCompletionSource<Pages.CameraEventsReportFilter.CameraEventsReportFiltersResult> _taskCompletion;

        /// <summary>
        /// Kept with _initialTimeFilter so Cancel can hand back exactly what the caller passed in.
        /// </summary>
        private CameraEventsFilter _initialCameraEventsFilter;
        private TimeFilter _initialTimeFilter;
        private IList<CameraEventTypeFilter> _availableCameraEventTypeFiltersForUser;
        private bool _canEnterMessage;

        /// <summary>
        /// Done reads its Result and Reset calls its ResetToDefaultValues.
        /// </summary>
        public TimeFilterSelectionViewModel TimeFilterSelection { get; set; }

        /// <summary>
        /// Rebuilt on each read; the relay in OnCameraEventsReportFiltersPropertyChanged raises its
        /// change when SelectedCameras changes.
        /// </summary>
        public string SelectedCamerasText
        {
            get => GenerateCamerasText();
        }

        public string SelectedEventsText
        {
            get => GenerateEventsText();
        }

        /// <summary>
        /// These wrappers share their names with the filter's properties, so re-raising the
        /// filter's property name here notifies the view about the matching wrapper.
        /// </summary>
        public IList<Guid> SelectedCameras
        {
            get => _cameraEventsFilter.SelectedCameras;
            set => _cameraEventsFilter.SelectedCameras = value;
        }

        public string Message
        {
            get => _cameraEventsFilter.Message;
            set => _cameraEventsFilter.Message = value;
        }

        public IList<CameraEventTypeFilter> CameraEventTypeFilters
        {
            get => _cameraEventsFilter.CameraEventTypeFilters;
            set => _cameraEventsFilter.CameraEventTypeFilters = value;
        }

        public bool CanEnterMessage
        {
            get
            {
                return _canEnterMessage;
            }
            set
            {
                SetProperty(ref _canEnterMessage, value);
            }
        }

        public ActionCommand CancelCommand { get; }
        public ActionCommand DoneCommand { get; }
        public ActionCommand ResetDefaultCommand { get; }
        public ActionCommand SelectCamerasCommand { get; }
        public ActionCommand SelectEventsCommand { get; }

        public CameraEventsReportFilterPageViewModel(INavigationService navigationService,
                                     IValueSelectionService valueSelectionService,
                                     IToastMessageService toastMessageService,
                                     IAllowedEntityTypeService allowedEntityTypeService,
                                     IPersistentSettingsService persistentSettingsService,
                                     ICameraExtractorService cameraExtractorService,
                                     IWorkspaceSecurityCenterClient workspaceSecurityCenterClient)
            : base(navigationService)
        {
            _valueSelectionService = valueSelectionService;
            _toastMessageService = toastMessageService;
            _allowedEntityTypeService = allowedEntityTypeService;
            _persistentSettingsService = persistentSettingsService;
            _cameraExtractorService = cameraExtractorService;
            _workspaceSecurityCenterClient = workspaceSecurityCenterClient;

            // Cancel and Done are disabled while IsBusy is set; the other commands have no such
            // condition.
            CancelCommand = new ActionCommand(OnCancelCommandExecute, () => !IsBusy);
            DoneCommand = new ActionCommand(OnDoneCommandExecute, () => !IsBusy);
            ResetDefaultCommand = new ActionCommand(OnResetDefaultCommandExecute);
            SelectCamerasCommand = new ActionCommand(ExecuteSelectedCamerasCommand);
            SelectEventsCommand = new ActionCommand(ExecuteSelectedEventsCommand);
        }

        public async override Task InitializeAsync(NavigationParameters parameters)
        {
            await base.InitializeAsync(parameters);

            // Subscribed before the Copy below, so copying the initial filter already refreshes
            // the summary texts.
            _cameraEventsFilter.PropertyChanged += OnCameraEventsReportFiltersPropertyChanged;

            // Parameters of another type leave all inputs unset.
            if (parameters is Pages.CameraEventsReportFilter.Parameters typesPageParameters)
            {
                _taskCompletion = typesPageParameters.TaskCompletion;
                _initialCameraEventsFilter = typesPageParameters.CameraEventsFilterInitialValue;
                _availableCameraEventTypeFiltersForUser = typesPageParameters.AvailableCameraEventTypeFiltersForUser;
                _initialTimeFilter = typesPageParameters.TimeFilterInitialValue;
                CanEnterMessage = typesPageParameters.CanEnterMessage;
            }

            // Without an initial filter, the working filter keeps the defaults of a new
            // CameraEventsFilter.
            if (_initialCameraEventsFilter != null)
            {
                _cameraEventsFilter.Copy(_initialCameraEventsFilter);
            }
        }

        public override async Task OnNavigatedTo(NavigationParameters parameters)
        {
            await base.OnNavigatedTo(parameters);
            // Pairs with the unsubscribe in OnNavigatedFrom; only navigation back resubscribes, so
            // the first arrival keeps the single subscription made in InitializeAsync.
            if (parameters.IsNavigatingBack)
            {
                _cameraEventsFilter.PropertyChanged += OnCameraEventsReportFiltersPropertyChanged;
            }
        }

        public override async Task OnNavigatedFrom(NavigationParameters parameters)
        {
            await base.OnNavigatedFrom(parameters);
            _cameraEventsFilter.PropertyChanged -= OnCameraEventsReportFiltersPropertyChanged;
        }

        protected override void Destroy(bool destroying)
        {
            base.Destroy(destroying);
            // The handler is removed only when destroying is true.
            if (destroying)
            {
                _cameraEventsFilter.PropertyChanged -= OnCameraEventsReportFiltersPropertyChanged;
            }
        }

        private void OnCameraEventsReportFiltersPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Maps a filter property to the summary text that depends on it; any other property
            // only gets the re-raise below.
            switch (e.PropertyName)
            {
                case nameof(CameraEventTypeFilters):
                    RaisePropertyChanged(nameof(SelectedEventsText));
                    break;
                case nameof(SelectedCameras):
                    RaisePropertyChanged(nameof(SelectedCamerasText));
                    break;
            }

            RaisePropertyChanged(e.PropertyName);
        }

        private void OnCancelCommandExecute()
        {
            try
            {
                // IsBusy is cleared in finally as soon as the navigation is started, since
                // GoBackAsync is not awaited.
                IsBusy = true;
                // Returns the values the page was opened with, so nothing the user changed reaches
                // the caller.
                _taskCompletion.TrySetResult(new Video.Pages.Pages.CameraEventsReportFilter.CameraEventsReportFiltersResult(
                                                               _initialCameraEventsFilter,
                                                               _initialTimeFilter));
                NavigationService.GoBackAsync(null, true).FireAndForget();
            }
            catch (Exception e)
            {
                Application.Current.Trace("An error has occurred while navigating back from filter page",
                    e,
                    this);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private void OnDoneCommandExecute()
        {
            try
            {
                IsBusy = true;
                // Passes the working filter object itself, not a copy, together with the current
                // time selection.
                _taskCompletion.TrySetResult(new Video.Pages.Pages.CameraEventsReportFilter.CameraEventsReportFiltersResult(_cameraEventsFilter, TimeFilterSelection.Result));
                NavigationService.GoBackAsync(null, true).FireAndForget();
            }
            catch (Exception e)
            {
                Application.Current.Trace("An error has occurred while navigating back from filter page",
                    e,
                    this);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private void OnResetDefaultCommandExecute()
        {
            // Reset filter to all cameras with all events
            _cameraEventsFilter.Copy(new CameraEventsFilter().FilterOnlyAvailableCameraEventTypeForUser(_availableCameraEventTypeFiltersForUser));
            TimeFilterSelection.ResetToDefaultValues();
        }

        private async void ExecuteSelectedCamerasCommand()
        {
            try
            {
                // The same allowed types serve as both the default and the multi-selectable types
                // in the browser.
                var allowedEntityTypes = _allowedEntityTypeService.RetrieveFrom(EntityTypeTemplateHelper.CameraEventFilterEntityTypeTemplate).ToList();

                // The initial selection is the container entities picked last time, not the camera
                // ids, so the browser reopens on the same areas or entities.
                var parameters = new Mobile.Windows.Controls.Pages.Pages.EntityBrowserSelection.Parameters
                {
                    SelectedEntityTypes = _persistentSettingsService.CameraEventsReportEntityTypesFilter,
                    ShowOfflineEntities = _persistentSettingsService.CameraEventsReportShowOfflineEntities,
                    InitialSelection = _cameraEventsFilter.SelectedCameraContainerEntities.ToList(),
                    DefaultEntityTypes = allowedEntityTypes,
                    MultiSelectableEntityTypes = allowedEntityTypes,
                    StartFromRootAreaEntityKey = LastRootAreaEntityKey,
                    SaveToRootAreaEntityKey = LastRootAreaEntityKey,
                };


                // Waits until the entity browser page returns its result.
                var result = (await NavigationService.NavigateAsyncWithResult<Results>(Lantedor.Mobile.Windows.Controls.Pages.Pages.EntityBrowserSelection.Id, parameters)).Result;

                // Stores the browser's entity-type filter and offline toggle for the next time the
                // browser opens.
                _persistentSettingsService.CameraEventsReportEntityTypesFilter = result.FilterSelectedEntityType;
                _persistentSettingsService.CameraEventsReportShowOfflineEntities = result.FilterShowOfflineEntities;

                if (result?.Entities != null)
                {
                    // Container entities such as areas are expanded into the cameras they hold.
                    var cameras = await _cameraExtractorService.ExtractCamerasAsync(result.Entities);
                    if (cameras != null)
                    {
                        // Goes through the filter's setter, so the filter's change notification
                        // refreshes SelectedCamerasText.
                        SelectedCameras = new ObservableCollection<Guid>(cameras.Select(i => i.Id));
                    }
                    // When extraction returns null, the previous SelectedCameras is what gets
                    // checked here.
                    if (!SelectedCameras.Any())
                    {
                        _toastMessageService.DisplayShortToast(ResourcesProvider.GetString("STE_LABEL_NO_CAMERAS_FOUND"));
                    }
                    else
                    {
                        // Container ids are stored only when at least one camera was found, so an
                        // empty pick does not overwrite the previous initial selection.
                        _cameraEventsFilter.SelectedCameraContainerEntities = result.Entities.Select(ent => ent.Id).ToList();
                    }
                }
            }
            catch (Exception e)
            {
                Application.Current.Trace("An error has occurred while selecting camera filter",
                    e,
                    this);
            }
        }

        private async void ExecuteSelectedEventsCommand()
        {
            try
            {
                // Shows the available event types with the current filters preselected, names each
                // type through the converter, and awaits the chosen list.
                var filterResult = await _valueSelectionService.Title(ResourcesProvider.GetString("STR_EVENTS"))
                                                 .UseDisplayNameConverter(new CameraEventTypeToStringConverter())
                                                 .SelectFromWithInitialSelection(_availableCameraEventTypeFiltersForUser, CameraEventTypeFilters)
                                                 .RunWithListResult<CameraEventTypeFilter>();
                // A null result leaves the current event types unchanged.
                if (filterResult != null)
                {
                    CameraEventTypeFilters = filterResult;
                }
            }
            catch (Exception e)
            {
                Application.Current.Trace("An error has occurred while navigating to camera event types filter page",
                    e,
                    this);
            }
        }

        private string GenerateCamerasText()
        {
            string selectedCamerasText = string.Empty;
            // No cameras shows the required label; otherwise the count fills STR_X_SELECTED, e.g.
            // 3 selected cameras format it with 3.
            if (SelectedCameras == null || !SelectedCameras.Any())
            {
                selectedCamerasText = ResourcesProvider.GetString("STE_LABEL_REQUIRED");
            }
            else if (SelectedCameras.Any())
            {
                selectedCamerasText = string.Format(ResourcesProvider.GetString("STR_X_SELECTED"), SelectedCameras.Count);
            }

            return selectedCamerasText;
        }

        private string GenerateEventsText()
        {
            var selectedEventsText = string.Empty;
            // Null, empty or a count equal to the number of CameraEventTypeFilter enum members all
            // display as STR_ALL; any other selection is listed by name, separated by commas.
            if (CameraEventTypeFilters == null ||
                !CameraEventTypeFilters.Any() ||
                CameraEventTypeFilters.Count == Enum.GetValues(typeof(CameraEventTypeFilter)).Length)
            {
                selectedEventsText = ResourcesProvider.GetString("STR_ALL");
            }
            else if (CameraEventTypeFilters.Any())
            {
                var cameraEventConverter = new CameraEventTypeToStringConverter();
                selectedEventsText = string.Join(", ", CameraEventTypeFilters.Select(filter => cameraEventConverter.Convert(filter)));
            }

            return selectedEventsText;
        }
    }
}

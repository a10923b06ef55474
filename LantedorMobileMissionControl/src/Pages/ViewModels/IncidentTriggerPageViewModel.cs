/*
 * Backs a page where the user picks an incident type, may pick a location, may write a comment,
 * and then triggers an incident through the incident API service. Navigation parameters can preset
 * the location. Each choose command opens a picker page, awaits its result and replaces Location,
 * LocationChoice and LocationName together, so the three stay consistent. Triggering sends the
 * incident, shows a toast, sends a comment only when one was typed, and goes back. IsBusy and the
 * chosen type together gate TriggerCommand, and the entity picker's filter choices are saved in
 * persistent settings between visits.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Geolocation;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.MissionControl.Data;
using Lantedor.Mobile.MissionControl.Enums;
using Lantedor.Mobile.MissionControl.Models;
using Lantedor.Mobile.MissionControl.Models.Commands;
using Lantedor.Mobile.MissionControl.Services.Api;
using Lantedor.Mobile.Windows.Controls.Helpers;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Resources;
using Lantedor.Workspace.Attributes;
using static Lantedor.Mobile.MissionControl.Pages.Pages;
using EntityBrowserSelectionPage = Lantedor.Mobile.Windows.Controls.Pages.Pages.EntityBrowserSelection;
using LocationMapPage = Lantedor.Mobile.Interfaces.Pages.Map;

namespace Lantedor.Mobile.MissionControl.Pages.ViewModels
{
    /// <summary>
    /// The privilege identifier declared here is the same string that CanEnterComment checks at run
    /// time.
    /// </summary>
    [PrivilegeUsage("{269B79D9-003D-4647-BA58-605D03B1CAD3}")]
    public sealed class IncidentTriggerPageViewModel : PageViewModelBase
    {
        private readonly IMCIncidentApiService _incidentApiService;
        private readonly IGeolocationService _geolocationService;
        private readonly IToastMessageService _toastMessageService;
        private readonly IPersistentSettingsService _persistentSettingsService;
        private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;
        /// <summary>
        /// Every method that replaces _incidentLocation also updates this field, so the page's
        /// choice matches what will be sent.
        /// </summary>
        private LocationChoice _locationChoice;
        private readonly IAllowedEntityTypeService _allowedEntityTypeService;
        /// <summary>
        /// Starts as an empty location rather than null, and OnNavigatedTo and
        /// ExecuteChooseNoneCommand also replace it with an empty one, so Location can be read
        /// without a null check.
        /// </summary>
        private IncidentLocation _incidentLocation = new IncidentLocation();
        private IncidentTypeItem _selectedIncidentType;
        /// <summary>
        /// For an entity this holds the entity's name; for a coordinate it holds a localized label.
        /// </summary>
        private string _locationName;
        /// <summary>
        /// Holds the last map viewport size from navigation parameters or the map picker, so the
        /// map reopens at the same extent; null means the fixed size in
        /// ExecuteChooseCoordinateCommand is used.
        /// </summary>
        private GeoBoundsSize _geoBoundsSize;

        /// <summary>
        /// Parses the string with new Guid on every call, so a malformed identifier throws
        /// FormatException rather than returning false.
        /// </summary>
        private bool IsPrivilegeGranted(string id) => _workspaceSecurityCenterClient.IdentityClaims.GrantedPrivileges.Contains(new Guid(id));

        public LocationChoice LocationChoice
        {
            get => _locationChoice;
            set => SetProperty(ref _locationChoice, value);
        }

        public IncidentTypeItem SelectedIncidentType
        {
            get => _selectedIncidentType;
            set
            {
                // IsSelectedIncidentTypeChosen is computed from this property, so the callback
                // raises its change; TriggerCommand observes it.
                SetProperty(ref _selectedIncidentType, value,
                    () => RaisePropertyChanged(nameof(IsSelectedIncidentTypeChosen)));
            }
        }

        public IncidentLocation Location
        {
            get => _incidentLocation;
            set => SetProperty(ref _incidentLocation, value);
        }

        public string LocationName
        {
            get => _locationName;
            set => SetProperty(ref _locationName, value);
        }

        /// <summary>
        /// This is a plain auto-property with no change notification; it is read only when the
        /// incident is triggered.
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// The privilege is re-checked on every read, not cached.
        /// </summary>
        public bool CanEnterComment => IsPrivilegeGranted("{269B79D9-003D-4647-BA58-605D03B1CAD3}");

        public ActionCommand ChooseIncidentType { get; }

        public ActionCommand ChooseNoneCommand { get; }

        public ActionCommand ChooseCoordinateCommand { get; }

        public ActionCommand ChooseEntityCommand { get; }

        public ActionCommand TriggerCommand { get; }

        public ActionCommand CancelCommand { get; }

        /// <summary>
        /// A type whose Id is Guid.Empty counts as not chosen, so the trigger stays disabled for
        /// it.
        /// </summary>
        public bool IsSelectedIncidentTypeChosen => SelectedIncidentType != null && SelectedIncidentType.Id != Guid.Empty;

        public IncidentTriggerPageViewModel(
            INavigationService navigationService,
            IAllowedEntityTypeService allowedEntityTypeService,
            IMCIncidentApiService incidentApiService,
            IGeolocationService geolocationService,
            IToastMessageService toastMessageService,
            IWorkspaceSecurityCenterClient workspaceSecurityCenterClient,
            IPersistentSettingsService persistentSettingsService) : base(navigationService)
        {
            _incidentApiService = incidentApiService;
            _toastMessageService = toastMessageService;
            _allowedEntityTypeService = allowedEntityTypeService;
            _geolocationService = geolocationService;
            _toastMessageService = toastMessageService;
            _workspaceSecurityCenterClient = workspaceSecurityCenterClient;
            _persistentSettingsService = persistentSettingsService;

            ChooseIncidentType = new ActionCommand(async () => await ExecuteChooseIncidentType());
            ChooseNoneCommand = new ActionCommand(ExecuteChooseNoneCommand);
            ChooseCoordinateCommand = new ActionCommand(async () => await ExecuteChooseCoordinateCommand());
            ChooseEntityCommand = new ActionCommand(async () => await ExecuteChooseEntityCommand());
            // The command is enabled only while a type is chosen and nothing is being sent.
            // ObservesProperty re-evaluates it when either property changes: picking a type
            // enables it, and pressing it sets IsBusy, which disables it until the send finishes.
            TriggerCommand = new ActionCommand(async () => await ExecuteTriggerCommand(), () => IsSelectedIncidentTypeChosen && !IsBusy)
                .ObservesProperty(() => IsSelectedIncidentTypeChosen).ObservesProperty(() => IsBusy);
            // Goes back without sending anything, using the constructor's navigation service
            // directly.
            CancelCommand = new ActionCommand(async () => await navigationService.GoBackAsync());
        }

        private async Task ExecuteChooseIncidentType()
        {
            var parameters = new IncidentTypeList.Parameters();
            // result.Result is assigned as is, so a null result clears the current type and
            // disables the trigger.
            var result = await NavigationService.NavigateAsyncWithResult<IncidentTypeItem>(IncidentTypeList.Id, parameters);
            SelectedIncidentType = result.Result;
        }

        /// <summary>
        /// Choosing none also resets Location and its name, so a previous entity or point is not
        /// sent with the incident nor shown on the page.
        /// </summary>
        private void ExecuteChooseNoneCommand()
        {
            LocationChoice = LocationChoice.None;
            Location = new IncidentLocation();
            LocationName = string.Empty;
        }

        private async Task ExecuteChooseEntityCommand()
        {
            var allowedEntityTypeDefaultList = _allowedEntityTypeService.RetrieveFrom(EntityTypeTemplateHelper.MissionControlFilterEntityTypeTemplate);
            var allowedEntityTypeList = _persistentSettingsService.IncidentFilterAllowedEntityTypes;
            var showOfflineEntities = _persistentSettingsService.IncidentFilterShowOfflineEntities;

            // When no filter has been saved, or the saved one is empty, the browser opens with the
            // template's entity types.
            if (_persistentSettingsService.IncidentFilterAllowedEntityTypes == null || !_persistentSettingsService.IncidentFilterAllowedEntityTypes.Any())
            {
                allowedEntityTypeList = allowedEntityTypeDefaultList.ToList();
            }

            var pageParameters = new EntityBrowserSelectionPage.Parameters
            {
                SelectionMode = Lantedor.Mobile.Windows.Controls.EntityBrowser.SelectionModeEnum.SingleSelection,
                AllowedSelection = Lantedor.Mobile.Windows.Controls.EntityBrowser.AllowedSelectionEnum.AllowAll,
                PageTitle = ResourcesProvider.GetString("STE_SELECT_ENTITY"),
                ShowOfflineEntities = showOfflineEntities,
                SelectedEntityTypes = allowedEntityTypeList,
                DefaultEntityTypes = allowedEntityTypeDefaultList,
            };

            var entityBrowserSelectionResult = await NavigationService.NavigateAsyncWithResult<EntityBrowserSelectionPage.Results>(EntityBrowserSelectionPage.Id, pageParameters);
            // Only the first selected entity is used, and the null-conditional chain yields null
            // when the page returns no result.
            var entityPicked = entityBrowserSelectionResult?.Result?.Entities?.FirstOrDefault();

            var resultPage = entityBrowserSelectionResult?.Result;

            // Filter changes are saved even when no entity was picked, so the next visit reopens
            // the browser with the user's filter.
            if (resultPage?.FilterSelectedEntityType != null)
            {
                _persistentSettingsService.IncidentFilterAllowedEntityTypes = resultPage.FilterSelectedEntityType;
            }

            if (resultPage?.FilterShowOfflineEntities != null)
            {
                _persistentSettingsService.IncidentFilterShowOfflineEntities = resultPage.FilterShowOfflineEntities;
            }

            // Do not set the entity if the user just open the page.
            if (entityPicked != null)
            {
                // The location carries only the entity id, and the choice becomes Entity rather
                // than EntityOnMap.
                Location = new IncidentLocation(entityPicked.Id);
                LocationName = entityPicked.Name;
                LocationChoice = LocationChoice.Entity;
            }
        }

        private async Task ExecuteChooseCoordinateCommand()
        {
            var pageParameters = new LocationMapPage.Parameters { LocationPickerMode = true };
            // If the current location has coordinates, the map opens centred on them, using the
            // saved viewport size when there is one and a fixed 500d size otherwise.
            if (Location.IsGeoCoordinated)
            {
                pageParameters.ViewArea = _geoBoundsSize != null
                    ? new GeoBounds(new GeoCoordinate((double)Location.Latitude, (double)Location.Longitude), _geoBoundsSize.Width, _geoBoundsSize.Height)
                    : new GeoBounds(new GeoCoordinate((double)Location.Latitude, (double)Location.Longitude), 500d);
            }

            var coordinateResult = await NavigationService.NavigateAsyncWithResult<LocationMapPage.Results>(LocationMapPage.Id, pageParameters);
            // When no coordinate or an empty map id comes back, the method returns early and the
            // previous location, choice and name stay unchanged.
            if (coordinateResult?.Result?.Coordinate == null || coordinateResult?.Result?.MapId == Guid.Empty)
                return;

            LocationChoice = LocationChoice.Coordinate;
            // The new location replaces any earlier entity choice. IsCurrentDeviceLocation falls
            // back to false when the result does not set it.
            Location = new IncidentLocation(coordinateResult?.Result?.MapId, coordinateResult.Result.Coordinate.Latitude, coordinateResult?.Result?.Coordinate.Longitude)
            {
                IsCurrentDeviceLocation = coordinateResult?.Result?.IsCurrentDeviceLocation ?? false
            };

            _geoBoundsSize = coordinateResult.Result.GeoBoundsSize;
            LocationName = Location.IsCurrentDeviceLocation ? ResourcesProvider.GetString("STE_LABEL_CURRENT_POSITION") : ResourcesProvider.GetString("STE_LABEL_MAP_SELECTED_LOCATION");
        }

        private async Task ExecuteTriggerCommand()
        {
            // IsBusy is set before the await so TriggerCommand disables at once. The finally block
            // clears it even if sending throws, and the exception still propagates.
            IsBusy = true;

            try
            {
                await TriggerIncidentAndOptionallyComment();
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// The entity id takes precedence: an entity with coordinates gives EntityOnMap, an entity
        /// alone gives Entity, coordinates alone give Coordinate, and anything else gives None.
        /// </summary>
        private LocationChoice GetChoiceFromLocation()
        {
            if (Location.EntityId.HasValue)
            {
                return Location.IsGeoCoordinated ? LocationChoice.EntityOnMap : LocationChoice.Entity;
            }

            if (Location.IsGeoCoordinated)
            {
                return LocationChoice.Coordinate;
            }

            return LocationChoice.None;
        }

        public override async Task OnNavigatedTo(NavigationParameters parameters)
        {
            await base.OnNavigatedTo(parameters);

            // Parameters of any other type leave the page in its initial state.
            if (!(parameters is IncidentTrigger.Parameters param))
                return;

            _geoBoundsSize = param.GeoBoundsSize;
            Location = param.Location ?? new IncidentLocation();
            // The order matters: GetLocationName switches on LocationChoice, so the choice must be
            // derived from Location first.
            LocationChoice = GetChoiceFromLocation();
            LocationName = await GetLocationName(param);
        }

        private async Task TriggerIncidentAndOptionallyComment()
        {
            // SelectedIncidentType is read without a null check, relying on TriggerCommand's
            // can-execute condition.
            var triggerCommand = new TriggerIncidentCommand(SelectedIncidentType.Id, Location);
            var incident = await _incidentApiService.SendCommand(triggerCommand);
            // A null incident means nothing was created, so no toast, comment or navigation
            // follows and the page stays open.
            if (incident == null)
            {
                // If there is no incident created, we do not need to add the comment.
                return;
            }

            _toastMessageService.DisplayShortToast(ResourcesProvider.GetString("STE_MESSAGE_INCIDENT_CREATED"));

            // A whitespace-only comment counts as blank, so no comment is sent for it.
            if (string.IsNullOrWhiteSpace(Comment))
            {
                await NavigationService.GoBackAsync();
                return;
            }

            // The comment is attached to the id of the incident just returned, and goes through
            // SendIncidentCommand rather than SendCommand; the page goes back only after it is
            // sent.
            var addCommentCommand = new AddCommentCommand(incident.Id, Comment);
            await _incidentApiService.SendIncidentCommand(addCommentCommand);
            await NavigationService.GoBackAsync();
        }

        /// <summary>
        /// Returns already-completed tasks. EntityOnMap and None both give an empty string, and
        /// Entity uses the name passed in the parameters rather than looking it up.
        /// </summary>
        private Task<string> GetLocationName(IncidentTrigger.Parameters param)
        {
            switch (LocationChoice)
            {
                case LocationChoice.Coordinate:
                    return Task.FromResult(Location.IsCurrentDeviceLocation
                            ? ResourcesProvider.GetString("STE_LABEL_CURRENT_POSITION")
                            : ResourcesProvider.GetString("STE_LABEL_MAP_SELECTED_LOCATION"));
                case LocationChoice.Entity:
                    return Task.FromResult(param.EntityName);
            }

            return Task.FromResult(string.Empty);
        }
    }
}

/*
 * Drives the widget for one intrusion input device: it loads the device by id, shows its state,
 * lets the user bypass or unbypass it, and navigates to the intrusion area that contains it.
 * SetManagedItem fills the wrapper first, then derives the header, command availability and area
 * from it, and finally subscribes to the state-change notifier. OnMeaningfulEntityStateChanged
 * swaps in the updated wrapper when input, alarm or bypass state changes. ExecuteBypass acts when
 * the requested bypass state differs from the actual one and rolls the request back on failure.
 * Destroy unsubscribes without awaiting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.IntrusionDetection.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Widgets.ViewModels;
using Lantedor.Sdk.Rest.Client.Client.Event;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Workspace.Attributes;
using Lantedor.Workspace.Components.Maps;
using Lantedor.Workspace.EntitySynchronization.StateChange;
using Lantedor.Workspace.RestWrappers.Entities;
using Lantedor.Workspace.RestWrappers.Enumerations;
using Xamarin.Forms;
using EntityResources = Lantedor.Workspace.Resources.EntityResources;

namespace Lantedor.Mobile.IntrusionDetection.Components.Widgets.ViewModel
{
    /// <summary>
    /// The two GUIDs are the ones checked in SetManagedItem: the first gates bypassing through
    /// per-entity privileges, the second gates area navigation through the user's granted
    /// privileges.
    /// </summary>
    [PrivilegeUsage(new[] { "{29FF7A66-0B39-4F1F-B169-6E7DFC57B10F}", "{29bc30eb-34d0-45d5-a00f-82384a89f8b3}" })]

    public sealed class InputWidgetViewModel : WidgetViewModel
    {
        // Converted to 5000 milliseconds for WithTimeout in ExecuteBypass.
        private readonly TimeSpan BypassCommandTimeout = TimeSpan.FromSeconds(5);

        private readonly IToastMessageService _toastService;
        private readonly IMapService _mapService;
        private readonly IIntrusionEntityStateChangeNotifier _intrusionEntityStateChangeNotifier;

        private IntrusionInputDeviceEntityWrapper _inputWrapper;

        private EventBase _lastEvent;

        private bool _bypassCanExecute = false;
        // The bypass state the user asked for; ExecuteBypass calls the server only when it differs
        // from IsBypassed, and it is reset to IsBypassed after load, after a bypass change event
        // and after a failure.
        private bool _isBypassedRequested = false;
        private bool _navigateToIntrusionAreaCommandCanExecute = false;
        private IIntrusionAreaEntity _inputArea;

        public IntrusionInputDeviceEntityWrapper InputWrapper
        {
            get { return _inputWrapper; }
            set { SetProperty(ref _inputWrapper, value); }
        }

        public override bool IsFullScreenSupported => true;

        public EventBase LastEvent
        {
            get { return _lastEvent; }
            set { SetProperty(ref _lastEvent, value); }
        }

        // Has no backing field and is false while no wrapper is loaded, so OnNavigatedTo raises
        // its change notification explicitly.
        public bool IsBypassed => InputWrapper?.BypassStateId == BypassStateId.Bypassed;

        public bool IsBypassedRequested
        {
            get { return _isBypassedRequested; }
            set { SetProperty(ref _isBypassedRequested, value); }
        }

        public IIntrusionAreaEntity InputArea
        {
            get { return _inputArea; }
            set { SetProperty(ref _inputArea, value); }
        }

        public override bool SupportCustomAction { get; } = true;

        // Empty when the alarm state has no text, so the header shows no separator; the handler
        // raises a change for it whenever AlarmState changes.
        public string HeaderContentSeparator => string.IsNullOrEmpty(InputWrapper?.AlarmStateId.ToText()) ? string.Empty : EntityResources.WidgetTitleSeparator;

        public ActionCommand BypassCommand { get; }

        public bool BypassCanExecute
        {
            get { return _bypassCanExecute; }
            set { SetProperty(ref _bypassCanExecute, value); }
        }

        public ActionCommand NavigateToIntrusionAreaCommand { get; }

        public bool NavigateToIntrusionAreaCommandCanExecute
        {
            get { return _navigateToIntrusionAreaCommandCanExecute; }
            set { SetProperty(ref _navigateToIntrusionAreaCommandCanExecute, value); }
        }

        public InputWidgetViewModel(IWorkspaceSecurityCenterClient scClient, IPageDialogService pageDialogService, IToastMessageService toastService, IMapService mapService,
            IExternalModuleActionService externalModuleActionService, IIntrusionEntityStateChangeNotifier intrusionEntityStateChangeNotifier) : base(scClient, pageDialogService, externalModuleActionService)
        {
            _toastService = toastService;
            _mapService = mapService;
            _intrusionEntityStateChangeNotifier = intrusionEntityStateChangeNotifier;

            // Create commands.
            _commands.Add(BypassCommand = new ActionCommand(ExecuteBypass, () => BypassCanExecute));
            // Both can-execute delegates read the boolean properties each time they are evaluated,
            // so setting those properties changes command availability.
            _commands.Add(NavigateToIntrusionAreaCommand = new ActionCommand(ExecuteNavigateToIntrusionArea, () => NavigateToIntrusionAreaCommandCanExecute));
        }

        // The wrapper is loaded first because every later step reads it; if the device is not
        // found, the method returns before the base call.
        public override async Task SetManagedItem(object managedItem, IEntitiesPrivileges entitiesPrivileges, bool isCompact = false)
        {
            //Refresh wrapper
            InputWrapper = await ExtractWrapper((IEntity)managedItem);
            //Return if wrapper empty
            if (InputWrapper == null)
                return;

            Header = InputWrapper.Name;
            // Starts with no pending request, so ExecuteBypass does nothing until the user changes
            // IsBypassedRequested.
            IsBypassedRequested = IsBypassed;
            // False when entitiesPrivileges is null, does not contain this input, or lacks the
            // grant for it.
            BypassCanExecute = entitiesPrivileges != null && entitiesPrivileges.ContainsEntity(InputWrapper.Id) && entitiesPrivileges.HasGrantedPrivilege(InputWrapper.Id, "{29FF7A66-0B39-4F1F-B169-6E7DFC57B10F}");
            // Checked against the signed-in identity's privileges, not the per-entity ones used
            // for bypass.
            NavigateToIntrusionAreaCommandCanExecute = WorkspaceSecurityCenterClient.IdentityClaims.GrantedPrivileges.Contains(new Guid("{29bc30eb-34d0-45d5-a00f-82384a89f8b3}"));
            // Null when no area lists this input or the lookup fails, which turns area navigation
            // into a no-op.
            InputArea = await GetInputArea();
            // Subscribing last means change events arrive only after the wrapper and area are set.
            await SubscribeToFieldChangesAsync(InputWrapper);

            // isCompact is always passed to the base as false, whatever the caller supplied.
            await base.SetManagedItem(managedItem, entitiesPrivileges, false);
        }

        /// <summary>
        /// On navigated to
        /// </summary>
        /// <returns>Task</returns>
        public override async Task OnNavigatedTo(NavigationParameters parameters)
        {
            await base.OnNavigatedTo(parameters);
            // Only on returning to this page is IsBypassed re-announced, so bindings pick up a
            // bypass state that changed while the page was away.
            if (parameters.IsNavigatingBack)
            {
                RaisePropertyChanged(nameof(IsBypassed));
            }
        }

        private async Task<IntrusionInputDeviceEntityWrapper> ExtractWrapper(IEntity managedItem)
        {
            // Queries a single id; an empty result makes FirstOrDefault return null and the method
            // returns null.
            var intrusionInputDeviceEntityList = await WorkspaceSecurityCenterClient.GetEntitiesAsync<IIntrusionInputDeviceEntity>(new List<Guid>() { managedItem.Id });
            var device = intrusionInputDeviceEntityList.FirstOrDefault();

            if (device != null)
            {
                return new IntrusionInputDeviceEntityWrapper(device);
            }

            return null;
        }

        // Fetches the input's unit, then checks its areas in order, fetching each area's inputs
        // and returning the first area that contains this input's id. For example, with areas A
        // and B and the input only in B, A's inputs are fetched without a match and B is returned.
        // Any exception is traced and gives null.
        private async Task<IIntrusionAreaEntity> GetInputArea()
        {
            try
            {
                var unit = await WorkspaceSecurityCenterClient.GetEntityAsync<IIntrusionUnitEntity>(InputWrapper.Unit);
                var areas = await unit.GetIntrusionAreasAsync();
                // Cast throws if an area is not an IIntrusionAreaEntity; the catch below turns
                // that into a null result.
                foreach (var area in areas.Cast<IIntrusionAreaEntity>())
                {
                    var inputs = await area.GetInputsAsync();
                    var matchingInputs = inputs.Where(x => x.Id == InputWrapper.Id).ToArray();
                    if (matchingInputs.Any())
                        return area;
                }
            }
            catch (Exception ex)
            {
                Application.Current.Trace("An error has occurred while getting intrusion Area", ex, methodName: nameof(GetInputArea));
            }

            return null;
        }

        /// <summary>
        /// Subscribe to field changes
        /// </summary>
        /// <returns>Async Task</returns>
        private async Task SubscribeToFieldChangesAsync(IInputDeviceEntity inputDeviceEntity)
        {
            // The entity is registered with the notifier before the handler is attached.
            await _intrusionEntityStateChangeNotifier.ListenToAsync(new List<IEntity>() { inputDeviceEntity });
            _intrusionEntityStateChangeNotifier.MeaningfulEntityStateChanged += OnMeaningfulEntityStateChanged;
        }

        /// <summary>
        /// On Meaningful entity changed event handler
        /// </summary>
        /// <param name="sender">Reference to object</param>
        /// <param name="e">Meaningful Entity State Change Event Args</param>
        private void OnMeaningfulEntityStateChanged(object sender, MeaningfulEntityStateChangeEventArgs e)
        {
            // The three checks are independent; one event that changes several properties replaces
            // the wrapper once per match. e.Entity is cast to the wrapper type, and the cast
            // throws if it is any other type.
            if (e.ChangedProperties.Contains(nameof(InputWrapper.InputState)))
            {
                InputWrapper = (IntrusionInputDeviceEntityWrapper)e.Entity;
            }

            if (e.ChangedProperties.Contains(nameof(InputWrapper.AlarmState)))
            {
                InputWrapper = (IntrusionInputDeviceEntityWrapper)e.Entity;
                RaisePropertyChanged(nameof(HeaderContentSeparator));
            }

            if (e.ChangedProperties.Contains(nameof(InputWrapper.BypassedState)))
            {
                InputWrapper = (IntrusionInputDeviceEntityWrapper)e.Entity;
                // Re-synchronizes the request with the confirmed server state, which clears any
                // pending toggle.
                IsBypassedRequested = IsBypassed;
            }
        }

        /// <summary>
        /// Unsubscribe from field changes
        /// </summary>
        /// <returns>Async Task</returns>
        private async Task UnsubscribeFromFieldChangesAsync()
        {
            // Reads InputWrapper.Id, so the wrapper must still be set when this runs from Destroy.
            await _intrusionEntityStateChangeNotifier.StopListeningToAsync(InputWrapper.Id);
            _intrusionEntityStateChangeNotifier.MeaningfulEntityStateChanged -= OnMeaningfulEntityStateChanged;
        }

        // Exceptions inside async void are caught here, because nothing awaits this method.
        // Navigation happens only when an area is known and the map cache holds an entity map
        // object for that area's id; otherwise nothing happens.
        private async void ExecuteNavigateToIntrusionArea()
        {
            try
            {
                if (InputArea != null)
                {
                    var mapObjects = await _mapService.QueryCacheAsync(mapObject => mapObject is IEntityMapObject entityMapObject && entityMapObject.EntityId == InputArea.Id);
                    var itemToNavigateTo = mapObjects?.FirstOrDefault();
                    if (itemToNavigateTo != null)
                        OnNavigationRequested(new object[] { itemToNavigateTo });
                }
            }
            catch (Exception ex)
            {
                Application.Current.Trace("An error has occurred while navigating to Intrusion Area page", ex, methodName: nameof(ExecuteNavigateToIntrusionArea));
                _toastService.DisplayShortToast(Resources.ResourcesProvider.GetString("STR_ERROR_OPEN_PAGE"));
            }
        }

        private async void ExecuteBypass()
        {
            try
            {
                // Example: IsBypassed false and IsBypassedRequested true leads to
                // BypassInputAsync; when both are equal, nothing is sent.
                if (BypassCanExecute && InputWrapper != null && IsBypassed != IsBypassedRequested)
                {
                    IRestResponse response;
                    // The direction comes from the current server state, not from the request: a
                    // bypassed input is unbypassed.
                    if (IsBypassed)
                    {
                        response = await InputWrapper.UnbypassInputAsync().WithTimeout((int)BypassCommandTimeout.TotalMilliseconds);
                        // A null response or any status other than OK becomes an exception so that
                        // the catch block handles it.
                        if (response?.StatusCode == HttpStatusCode.OK)
                        {
                            Application.Current.Trace("Information", "Input un-bypassed", string.Format("Un-bypassed Input {0} ({1})", InputWrapper.Name, InputWrapper.Id), methodName: nameof(ExecuteBypass));
                        }
                        else
                        {
                            throw new Exception(string.Format("Error un-bypassing input {0} ({1}.  Status Code: {2}", InputWrapper.Name, InputWrapper.Id, response?.StatusCode));
                        }
                    }
                    else
                    {
                        response = await InputWrapper.BypassInputAsync().WithTimeout((int)BypassCommandTimeout.TotalMilliseconds);
                        if (response?.StatusCode == HttpStatusCode.OK)
                        {
                            Application.Current.Trace("Information", "Input bypassed", string.Format("Bypassed Input {0} ({1})", InputWrapper.Name, InputWrapper.Id), methodName: nameof(ExecuteBypass));
                        }
                        else
                        {
                            throw new Exception(string.Format("Error bypassing input {0} ({1}. Status Code: {2}", InputWrapper.Name, InputWrapper.Id, response?.StatusCode));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Uses ?. because the catch can run while no wrapper is loaded.
                Application.Current.Trace("Information", string.Format("Error while trying to perform action on input {0} ({1})", InputWrapper?.Name, InputWrapper?.Id), ex, this, nameof(ExecuteBypass));
                _toastService?.DisplayShortToast(Resources.ResourcesProvider.GetString("STR_ERROR_EXECUTE_ACTION"));
                // Reverts the request to the actual state, so a failed toggle shows the real
                // bypass state again.
                IsBypassedRequested = IsBypassed;
            }
        }

        #region Destroy

        /// <inheritdoc/>
        protected override void Destroy(bool destroying)
        {
            if (destroying)
            {
                // Unsubscribing is not awaited; its errors are only traced, and base.Destroy runs
                // right away.
                UnsubscribeFromFieldChangesAsync().OnException(ex => { Application.Current.Trace("Error while unsubscribing Intrusion Input entities", ex, methodName: nameof(Destroy)); }).FireAndForget();
            }

            base.Destroy(destroying);
        }

        #endregion Destroy
    }
}

/*
 * Drives the action buttons for an alarm instance: opening the alarm's procedure page, showing the
 * alarm on the map and opening the alarm page. SetManagedItem takes one instance or a sequence,
 * keeps the first as AlarmInstance and counts the rest. Unless the widget is on the map page, it
 * also starts a background check that decides whether the map button is available. That check
 * fills _alarmInstanceLocation and _isSourceAvailableOnMap, which the map command later reads to
 * choose between a view area and a zoomed entity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Widgets.ViewModels;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using IAlarmInstance = Lantedor.Mobile.Interfaces.Services.IAlarmInstance;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Workspace.Components.Maps;
using System.Threading.Tasks;
using Xamarin.Forms;
using static Lantedor.Mobile.Interfaces.Pages;

namespace Lantedor.Mobile.General.Components.Widgets.ViewModels
{
    public sealed class AlarmInstanceActionsWidgetViewModel : WidgetViewModel
    {
        private readonly INavigationService _navigationService;
        private readonly IMapService _mapService;

        /// <summary>
        /// Written only by UpdateAlarmOnMapAvailability and read by OnCommandShowInMapExecute; the
        /// location stays null when the instance has no usable coordinates.
        /// </summary>
        private bool _isSourceAvailableOnMap;
        private GeoCoordinate _alarmInstanceLocation;

        #region ViewModel Properties

        private bool _availableOnMap;
        private bool _haveProcedure;
        private int _otherInstancesCount;
        private bool _haveOtherInstances;
        private string _showOtherInstancesCommandText;

        public ActionCommand ShowProcedureCommand { get; private set; }
        public ActionCommand ShowInMapCommand { get; private set; }
        public ActionCommand ShowAllAlarmsCommand { get; private set; }
        public IAlarmInstance AlarmInstance { get; private set; }

        public bool AvailableOnMap
        {
            get => _availableOnMap;
            set => SetProperty(ref _availableOnMap, value);
        }

        public bool HaveProcedure
        {
            get => _haveProcedure;
            set => SetProperty(ref _haveProcedure, value);
        }

        public int OtherInstancesCount
        {
            get => _otherInstancesCount;
            set => SetProperty(ref _otherInstancesCount, value);
        }

        public bool HaveOtherInstances
        {
            get => _haveOtherInstances;
            set => SetProperty(ref _haveOtherInstances, value);
        }

        public string ShowOtherInstancesCommandText
        {
            get => _showOtherInstancesCommandText;
            set => SetProperty(ref _showOtherInstancesCommandText, value);
        }
        #endregion

        public AlarmInstanceActionsWidgetViewModel(IWorkspaceSecurityCenterClient scClient, INavigationService navigationService, IMapService mapService, IPageDialogService pageDialogService, IExternalModuleActionService externalModuleActionService)
            : base(scClient, pageDialogService, externalModuleActionService)
        {
            _navigationService = navigationService;
            _mapService = mapService;
            IsHeaderVisible = false;
            ForceDetailsVisible = false;
            // Each command is also kept in the base class's _commands collection.
            _commands.Add(ShowProcedureCommand = new ActionCommand(OnCommandShowProcedureExecute));
            _commands.Add(ShowInMapCommand = new ActionCommand(OnCommandShowInMapExecute));
            _commands.Add(ShowAllAlarmsCommand = new ActionCommand(OnCommandShowAllAlarmsExecute));
        }

        public override async Task SetManagedItem(object managedItem, IEntitiesPrivileges entitiesPrivileges, bool isCompact = false)
        {
            var instances = new List<IAlarmInstance>();
            // Reset first so a widget reused for a single instance does not keep an earlier count.
            // An empty sequence gives -1, which the check below treats like zero.
            OtherInstancesCount = 0;
            if (managedItem is IAlarmInstance instance)
            {
                instances.Add(instance);
            }
            else if (managedItem is IEnumerable<IAlarmInstance> managedItems)
            {
                instances.AddRange(managedItems);
                // Counts every instance after the first, so a list of three gives two; a single
                // instance keeps the count at zero.
                OtherInstancesCount = instances.Count() - 1;
            }

            // The flag and text are set here, and cleared when there are no other instances.
            if (OtherInstancesCount >= 1)
            {
                HaveOtherInstances = true;
                ShowOtherInstancesCommandText = $"Show {OtherInstancesCount} other instances";
            }
            else
            {
                HaveOtherInstances = false;
                ShowOtherInstancesCommandText = null;
            }

            // Null when managedItem is neither an instance nor a sequence, or when the sequence is
            // empty; the entity lookup below is then skipped.
            AlarmInstance = instances.FirstOrDefault();

            if (AlarmInstance != null)
            {
                var alarmEntity = await EntityCache.GetEntityAsync<AlarmEntity>(AlarmInstance.AlarmId);

                if (alarmEntity != null)
                {
                    // Only written when the entity is found, so a failed lookup leaves
                    // HaveProcedure at its previous value.
                    HaveProcedure = alarmEntity.EnableProcedure;
                }
            }

            // On the map page the availability check is skipped, leaving AvailableOnMap and the
            // map fields as they were. Elsewhere the check runs without being awaited, so
            // SetManagedItem returns before AvailableOnMap is settled, and any failure is only
            // traced.
            if (!(Context?.PageContext == new Guid(Interfaces.Pages.Map.Id)))
            {
                UpdateAlarmOnMapAvailability().OnException(exception =>
                    {
                        Application.Current.Trace(
                            TraceLevels.Error,
                            "Unable to know if alarm available on map",
                            ex: exception);
                    })
                    .FireAndForget();
            }

            // Only the first two arguments are passed on, so the base receives isCompact at its
            // default.
            await base.SetManagedItem(managedItem, entitiesPrivileges);
        }

        private async Task UpdateAlarmOnMapAvailability()
        {
            // Everything is cleared up front, so an early return leaves the map button hidden
            // instead of showing a previous instance's result.
            _alarmInstanceLocation = null;
            _isSourceAvailableOnMap = false;
            AvailableOnMap = false;
           
            bool privilegeGranted = WorkspaceSecurityCenterClient.IdentityClaims.GrantedPrivileges.Contains(new Guid("{17574dde-92d5-430b-b4ab-24b50b48d063}"));
            
            // Without the privilege or a map service the button stays hidden.
            if (!privilegeGranted || _mapService == null)
                return;

            // Coordinates alone make the alarm available on the map, but the linked-map checks
            // below still run and may set _isSourceAvailableOnMap.
            var lat = AlarmInstance.Latitude;
            var lng = AlarmInstance.Longitude;

            // 0,0 is not a valid coordinate
            if (lat != 0 && lng != 0)
            {
                _alarmInstanceLocation = new GeoCoordinate(lat, lng);
                AvailableOnMap = true;
            }

            // Without the alarm entity neither linked-map lookup is tried, so availability then
            // rests on the coordinates alone.
            var alarmEntity = await EntityCache.GetEntityAsync<AlarmEntity>(AlarmInstance.AlarmId);
            
            if (alarmEntity != null)
            {
                // An entity counts as shown on the map when one of its linked maps has the ID the
                // map service returns.
                var mapId = await _mapService.GetMapIdAsync();

                var sourceEntity = await EntityCache.GetEntityAsync<Entity>(AlarmInstance.SourceId);
                if (sourceEntity != null)
                {
                    var linkedMapsForSource = await sourceEntity.GetLinkedMapsAsync();
                    if (linkedMapsForSource.Any(item => item.Id == mapId))
                    {
                        AvailableOnMap = true;
                        _isSourceAvailableOnMap = true;
                    }
                }

                // The alarm's own maps are checked only when neither the coordinates nor the
                // source already put it on the map.
                if (!AvailableOnMap)
                {
                    var linkedMaps = await alarmEntity.GetLinkedMapsAsync();
                    AvailableOnMap = linkedMaps.Any(item => item.Id == mapId);
                }
            }
        }
        
        private async Task DisplayProcedureAsync(string title, string procedureUrl)
        {
            var pageParameters = new Interfaces.Pages.Web.Parameters { Title = title, Url = procedureUrl };
            await _navigationService.NavigateAsync(Interfaces.Pages.Web.Id, pageParameters);
        }

        /// <summary>
        /// Because this is async void, exceptions must be caught here, since no caller can observe
        /// them. The entity is fetched again so the procedure flag and URL are current when the
        /// button is pressed.
        /// </summary>
        private async void OnCommandShowProcedureExecute()
        {
            try
            {
                var alarmEntity = await EntityCache.GetEntityAsync<AlarmEntity>(AlarmInstance.AlarmId);

                if (alarmEntity != null && alarmEntity.EnableProcedure)
                {
                    var title = $"{alarmEntity.Name}'s procedure";
                    var procedureUrl = alarmEntity.Procedure;

                    // An enabled procedure with no URL does nothing and shows no message.
                    if (!string.IsNullOrEmpty(procedureUrl))
                    {
                        // Change page to the procedure
                        await DisplayProcedureAsync(title, procedureUrl);
                    }
                }
            }
            catch (Exception ex)
            {
                Application.Current.Trace(
                    "An exception has occurred while displaying alarm procedure",
                    ex);
            }
        }

        private void OnCommandShowAllAlarmsExecute()
        {
            var pageParameters = new Pages.Pages.Alarm.Parameters { AlarmId = AlarmInstance.AlarmId, InstanceId = AlarmInstance.InstanceId };
            // The navigation task is not awaited, so its failures are not observed here.
            _navigationService.NavigateAsync(Pages.Pages.Alarm.Id, pageParameters);
        }

        private void OnCommandShowInMapExecute()
        {
            if (_mapService != null)
            {
                var pageParameters = new Map.Parameters();

                // A known location wins, and the map opens on bounds built around it with a size
                // of 500. Without one, the map zooms to the source entity if the source is linked
                // to the current map, otherwise to the alarm entity.
                if (_alarmInstanceLocation != null)
                {
                    pageParameters.ViewArea = new GeoBounds(_alarmInstanceLocation, 500);
                }
                else
                {
                    pageParameters.ZoomedEntity = _isSourceAvailableOnMap ? AlarmInstance.SourceId : AlarmInstance.AlarmId;
                }

                _navigationService.NavigateAsync(Navigation.Id + '/' + Map.Id, pageParameters, true);
            }
        }
    }
}

/*
 * Offers a map-page action that opens incident triggering at a computed location. Execute proceeds
 * only for a MapPageViewModel and only when no run is in progress. It uses the device position
 * unless the map engine is in Report mode, and otherwise falls back to the view centre. It then
 * resolves the area through GetAreaForPosition and passes the location and view size to the
 * trigger service. Exceptions are traced rather than rethrown, and the busy flag is cleared in
 * finally.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Enums;
using Lantedor.Mobile.Client.Model;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Geolocation;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Maps;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Maps.Pages.ViewModels;
using Lantedor.Mobile.Windows.Controls.Maps;
using Lantedor.Sdk.Rest.Client.Client.Enumerations;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Workspace.Components.Maps;
using Xamarin.Forms;

namespace Lantedor.Mobile.MissionControl.ExternalActions
{
    internal class TriggerIncidentOnMapAction : IExternalModuleAction
    {
        private readonly IWorkspaceSecurityCenterClient _securityCenterClient;
        private readonly IIncidentTriggerService _incidentTriggerService;
        private readonly IGeolocationService _geolocationService;
        private readonly IMapService _mapService;

        /// <summary>
        /// Checked and set before the first await, so a second command invocation during a pending
        /// run returns at once instead of starting a parallel trigger.
        /// </summary>
        private bool _isExecuting;

        public string DisplayText => "STE_LABEL_TRIGGER_INCIDENT";

        public Icons Icon => Icons.MenuIncidentInProgress;

        public bool IsEnable { get; }

        public ActionCommand<object> Command { get; }

        public TriggerIncidentOnMapAction(IWorkspaceSecurityCenterClient securityCenterClient,
                                          IIncidentTriggerService incidentTriggerService,
                                          IGeolocationService geolocationService,
                                          IMapService mapService)
        {
            _securityCenterClient = securityCenterClient;
            _incidentTriggerService = incidentTriggerService;
            _geolocationService = geolocationService;
            _mapService = mapService;
            // Execute catches its own exceptions, so none reach the command from this lambda.
            Command = new ActionCommand<object>(async o => await Execute(o));
            // Read once at construction, so later changes in the service's permission are not
            // reflected.
            IsEnable = _incidentTriggerService.CanTriggerIncident;
        }

        private async Task Execute(object parameter)
        {
            var mapPage = parameter as MapPageViewModel;
            if (mapPage is null || _isExecuting)
                return;

            _isExecuting = true;
            try
            {
                GeolocationPosition geolocationPosition = null;
                // A null MapEngine compares unequal to Report, so the device position is still
                // requested in that case.
                var isLiveMapPosition = mapPage.MapEngine?.GeolocationMode != GeolocationMode.Report;
                if (isLiveMapPosition)
                {
                    geolocationPosition = await _geolocationService.GetPositionAsync();
                }

                // When no device position is available (Report mode or a null result), the centre
                // of the visible area is used instead.
                var center = geolocationPosition != null ? new GeoCoordinate(geolocationPosition.Latitude, geolocationPosition.Longitude) : mapPage.ViewArea.Center;
                var incidentArea = await GetAreaForPosition(mapPage.ViewArea);
                // IsCurrentDeviceLocation is true only when the coordinates came from the device.
                var incidentLocation = new IncidentLocation(incidentArea, center.Latitude, center.Longitude) { IsCurrentDeviceLocation = geolocationPosition != null };
                // The view area's width and height are passed along as the bounds size.
                await _incidentTriggerService.NavigateToTriggerIncident(incidentLocation, new GeoBoundsSize(mapPage.ViewArea.Width, mapPage.ViewArea.Height));

            }
            catch (Exception e)
            {
                Application.Current.Trace("Exception thrown while executing TriggerIncidentOnMapAction.", e);
            }
            finally
            {
                _isExecuting = false;
            }
        }

        private async Task<Guid> GetAreaForPosition(IBounds viewArea)
        {
            var mapId = await _mapService.GetMapIdAsync();
            // Only the associated area and provider id properties are requested for the map
            // entity.
            var mapArea = await _securityCenterClient.GetEntityAsync<MobileMapEntity>(mapId, nameof(MapEntity.AssociatedArea), nameof(MapEntity.ProviderId));
            var context = new MapObjectProviderContext(mapId, mapArea.ProviderId, viewArea);
            // Map objects are queried in a context built from the map, its provider and the
            // current view area.
            var mapObjects = await _mapService.QueryMapObjectsAsync(default, context: context);
            var incidentArea = mapArea.AssociatedArea;
            var associatedArea = await _securityCenterClient.GetEntityAsync<AreaEntity>(incidentArea);
            // Only members of the Areas type are requested, recursively.
            var subAreas = await associatedArea.GetRecursiveMembers(new[] { nameof(EntityTypes.Areas) }.ToList());
            if (subAreas is not null)
            {
                // The list is walked from last to first, so when several area polygons contain the
                // centre, the one latest in the list wins; with [A, B] both matching, B is chosen.
                for (var idx = subAreas.Count - 1; idx >= 0; idx--)
                {
                    // Non-area members, and areas without a polygon map object among the queried
                    // objects, are skipped.
                    if (subAreas[idx] is not AreaEntity area) continue;
                    var mapObject = mapObjects.FirstOrDefault(m => m.Link == area.Id);
                    if (mapObject is IPolygonMapObject polygon)
                    {
                        // Containment is tested against the view-area centre, even when the
                        // incident coordinates came from the device.
                        if (GeoMath.PolygonContainsCenterOfBounds(polygon.Points, viewArea))
                        {
                            incidentArea = area.Id;
                            break;
                        }
                    }
                }
            }

            // With no matching sub-area, or a null member list, the map's associated area is
            // returned.
            return incidentArea;
        }

        /// <summary>
        /// Applies to the same sender type that Execute accepts.
        /// </summary>
        public bool IsApplicable(object sender) => sender is MapPageViewModel;

    }
}

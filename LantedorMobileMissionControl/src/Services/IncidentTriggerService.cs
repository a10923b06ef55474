/*
 * Decides whether the user may trigger an incident, and opens the incident trigger page with a
 * location and optional bounds or entity name. Every NavigateToTriggerIncident overload ends in
 * the three-argument one, which packs its arguments into the page parameters. The one-argument
 * overload first rebinds a bare geographic location to the area associated with the map currently
 * shown.
 */
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interface.Configuration;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Workspace.Attributes;
using Lantedor.Workspace.Components.Maps;
using System;
using System.Threading.Tasks;

namespace Lantedor.Mobile.MissionControl.Services
{
    [FeatureAvailability("{43de187a-5861-4eeb-b0f3-099192ba0e1b}")]
    [PrivilegeUsage("{D0959ABB-B035-426A-B474-EBBB6F8FE76D}")]
    public class IncidentTriggerService : IIncidentTriggerService
    {
        private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;
        private readonly INavigationService _navigationService;
        private readonly IMapService _mapService;

        /// <summary>
        /// Needs both the mission control feature and the privilege named in the attribute above.
        /// The == true comparison makes missing claims or privileges count as not granted.
        /// </summary>
        public bool CanTriggerIncident =>
            _workspaceSecurityCenterClient.FeatureManager.IsEnabled(KnownFeatures.MissionControlId)
            && _workspaceSecurityCenterClient.IdentityClaims?.GrantedPrivileges?.Contains(new Guid("{D0959ABB-B035-426A-B474-EBBB6F8FE76D}")) == true;

        public IncidentTriggerService(IWorkspaceSecurityCenterClient workspaceSecurityCenterClient, INavigationService navigationService, IMapService mapService)
        {
            _workspaceSecurityCenterClient = workspaceSecurityCenterClient;
            _navigationService = navigationService;
            _mapService = mapService;
        }

        public Task NavigateToTriggerIncident(IncidentLocation incidentLocation, GeoBoundsSize geoBoundsSize)
            => NavigateToTriggerIncident(incidentLocation, geoBoundsSize, entityName: null);

        public Task NavigateToTriggerIncident(IncidentLocation incidentLocation, string entityName)
            => NavigateToTriggerIncident(incidentLocation, geoBoundsSize: null, entityName);

        public Task NavigateToTriggerIncident(IncidentLocation incidentLocation, GeoBoundsSize geoBoundsSize, string entityName)
        {
            var parameters = new MissionControl.Pages.Pages.IncidentTrigger.Parameters()
            {
                Location = incidentLocation,
                GeoBoundsSize = geoBoundsSize,
                EntityName = entityName
            };

            return _navigationService.NavigateAsync(MissionControl.Pages.Pages.IncidentTrigger.Id, parameters);
        }

        public async Task NavigateToTriggerIncident(IncidentLocation incidentLocation)
        {
            //For compatibility with DisplayWidget context state and to work on incident offline
            if (incidentLocation?.IsGeoCoordinated == true && incidentLocation.EntityId == null && _mapService.CurrentContext != null)
            {
                var map = _mapService.CurrentContext.MapId;
                MapEntity mapEntity = await _workspaceSecurityCenterClient.GetEntityAsync<MapEntity>(map, "AssociatedArea");
                // The new location takes the map's associated area with the same latitude and
                // longitude, and IsCurrentDeviceLocation is the only other property carried over.
                incidentLocation = new IncidentLocation(
                    mapEntity.AssociatedArea, incidentLocation.Latitude, incidentLocation.Longitude)
                {
                    IsCurrentDeviceLocation = incidentLocation.IsCurrentDeviceLocation
                };
            }

            await NavigateToTriggerIncident(incidentLocation, geoBoundsSize: null, entityName: null);
            return;
        }

        public Task NavigateToTriggerIncident()
            => NavigateToTriggerIncident(incidentLocation: null);
    }
}

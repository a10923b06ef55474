using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Manager;
using Lantedor.Workspace.Components.Maps;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace Lantedor.Mobile.Correlation.Services
{
    /// <summary>
    /// Provides methods to interact with the incident manager role
    /// </summary>
    public sealed class IncidentService : IIncidentService
    {
        private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;
        private readonly INavigationService             _navigationService;
        private readonly IDeviceLocation                _deviceLocation;
        private readonly IMapService                    _mapService;
        private readonly IToastMessageService           _toastService;

        /// <summary>
        /// Initializes the <see cref="IncidentService"/>
        /// </summary>
        /// <param name="scClient"></param>
        /// <param name="navigationService"></param>
        /// <param name="deviceLocation"></param>
        /// <param name="mapService"></param>
        /// <param name="toastService"></param>
        public IncidentService(IWorkspaceSecurityCenterClient   scClient,
                               INavigationService               navigationService,
                               IDeviceLocation                  deviceLocation,
                               IMapService                      mapService,
                               IToastMessageService             toastService)
        {
            _workspaceSecurityCenterClient = scClient;
            _navigationService             = navigationService;
            _deviceLocation                = deviceLocation;
            _mapService                    = mapService;
            _toastService                  = toastService;
        }

        /// <summary>
        /// Checks if attachement data is possible for an incident.
        /// </summary>
        /// <returns>True if yes, False if not.</returns>
        public Task<bool> AreAttachmentsAvailable()
        {
            return Task.FromResult(false);
        }

        /// <summary>
        /// Creates a new incident at the provided coordinates
        /// </summary>
        /// <param name="location">The location where to create the incident at</param>
        public async Task CreateIncident(GeoCoordinate location)
        {
            // When no address can be found, the title is just the localized "new incident" text.
            var title = ResourcesProvider.GetString("STE_NEW_INCIDENT", true);

            if (location == null)
            {
                // If no location is passed, the device position is used. If _deviceLocation is
                // null, awaiting the null task throws.
                location = await _deviceLocation?.GetGeoCoordinateAsync();
            }

            if (location != null)
            {
                // Build the new title of the incident
                var geocoderService = Xamarin.Forms.DependencyService.Get<IPlatformGeocoder>();
                // The reverse geocoder is optional per platform. Without it, or with an empty
                // address, the title keeps no address suffix.
                if (geocoderService != null)
                {
                    var address = await geocoderService.ReverseGeocodeAsync(
                                                                            client:            _workspaceSecurityCenterClient,
                                                                            location:          location);

                    if (!string.IsNullOrEmpty(address))
                    {
                        string near = ResourcesProvider.GetString("STE_LC_NEAR", true);
                        // Example title: "New incident near 12 Main St", built from the localized
                        // parts.
                        title = title + " " + near + " " + address;
                    }
                }
            }

            // This only opens the creation page with a pre-filled title and location. The incident
            // is created later by the overload below.
            var p = new Pages.Pages.CreateIncident.Parameters
                    { Location = location, Title = title };
            await _navigationService.NavigateAsync(name: Pages.Pages.CreateIncident.Id, parameters: p);
        }

        /// <summary>
        /// Creates an incident given a set of parameters
        /// </summary>
        /// <param name="location">The location to create the incident at</param>
        /// <param name="title">The title of the incident</param>
        /// <param name="description">The description of the incident</param>
        /// <param name="timestamp">The timestamp of the incident</param>
        /// <param name="references">The list of entities to associate with the incident</param>
        /// <param name="includeCameras">To specify whether to include the cameras at the incident location or not.</param>
        /// <returns>The Id of the created incident</returns>
        public async Task<Guid> CreateIncident(    GeoCoordinate  location,
                                                   string         title,
                                                   string         description,
                                                   DateTime       timestamp,
                                                   IList<Guid>    references,
                                                   bool           includeCameras)
        {
            var sysConfig   = await _workspaceSecurityCenterClient.GetAsync<SystemConfigurationManager>();
            IIncidentData     newIncident = new SystemConfigurationManager.IncidentData();

            if (location != null)
            {
                newIncident.Latitude  = location.Latitude;
                newIncident.Longitude = location.Longitude;
            }

            newIncident.Title     = title;
            newIncident.Notes     = description;
            // The incident is stamped with the supplied timestamp.
            newIncident.Timestamp = timestamp;

            // A HashSet removes duplicates when a camera is also passed in references.
            var referenceIds = new HashSet<Guid>();
            if (references != null)
            {
                foreach (var refId in references)
                {
                    referenceIds.Add(refId);
                }
            }

            if (includeCameras && location != null)
            {
                // Default search values
                var rangeDistance    = new Distance(50, DistanceUnit.Meters);
                // At most 10 cameras are requested, within 50 meters of the location.
                const int maxResults = 10; // Link to incident taskAction needs 10 or less cameras

                var surroundingMapObjects = await _mapService.RetrieveCamerasInRangeAsync(location, rangeDistance, maxResults);

                if (surroundingMapObjects != null)
                {
                    foreach (var mo in surroundingMapObjects)
                    {
                        var cams = mo;
                        if (cams.Link != null)
                        {
                            // Only map objects with a Link contribute a reference id.
                            referenceIds.Add(cams.Link.Value);
                        }
                    }
                }
            }

            // References is left unset when there is nothing to link.
            if (referenceIds.Any())
            {
                newIncident.References = referenceIds.ToList();
            }

            var id = await sysConfig.AddIncidentAsync(newIncident);
            // Guid.Empty from the server means creation failed. The caller receives it unchanged,
            // after the failure toast is shown.
            if (id != Guid.Empty)
            {
                _toastService.DisplayLongToast(ResourcesProvider.GetString("STE_INCIDENT_CREATED", true));
            }
            else
            {
                _toastService.DisplayLongToast(ResourcesProvider.GetString("STE_UNABLE_CREATE_INCIDENT", true));
            }

            return id;
        }

        /// <summary>
        /// Uploading pictures as attachments is not supported.
        /// </summary>
        public Task<bool> UploadAttachments(Guid incidentId, IList<ImageSource> images)
        {
            throw new NotSupportedException();
        }
    }
}

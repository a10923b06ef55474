/*
 * Turns map objects into on-map views, keeping only entity objects that pass a support check and
 * picking a polygon, text or generic entity view for each. CreateViewsAsync walks the input and
 * calls IsSupported. That check combines the default provider test, the object's shape, the user's
 * privileges and enabled features, and finally a fixed set of entity types built once in the
 * static constructor. The map service given at construction is passed to every view created, and
 * the Security Center client supplies the privileges and feature flags.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Lantedor.Mobile.Interface.Configuration;
using Lantedor.Mobile.Interfaces.Maps;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Maps.Components.MapObjectProviders;
using Lantedor.Sdk.Rest.Client.Client.Enumerations;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Workspace.Components;
using Lantedor.Workspace.Components.Maps;
using Xamarin.Forms;

namespace Lantedor.Mobile.Maps.Components.MapObjectViewBuilders
{
    /// <summary>
    /// Default map object view builder
    /// </summary>
    public sealed class DefaultMapObjectViewBuilder : IMapObjectViewBuilder
    {
        #region Fields

        /// <summary>
        /// Entity types accepted by the final check in IsSupported; filled once by the static
        /// constructor and only read afterwards.
        /// </summary>
        private static readonly HashSet<Guid> SupportedTypes;
        private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;
        private readonly IMapService _mapService;
        private static readonly Guid ComponentId = new Guid("{D28089E2-0292-4443-90C0-5548A10298BE}");

        #endregion

        /// <inheritdoc />
        public Guid UniqueId => ComponentId;

        /// <inheritdoc />
        public int Priority => 0;

        static DefaultMapObjectViewBuilder()
        {
            SupportedTypes = new HashSet<Guid>();

            SupportedTypes.Add(EntityTypeId.Camera);
            SupportedTypes.Add(EntityTypeId.Sequence);
            SupportedTypes.Add(EntityTypeId.Door);
            SupportedTypes.Add(EntityTypeId.LPRUnit);
            SupportedTypes.Add(EntityTypeId.TileLayout);
            SupportedTypes.Add(EntityTypeId.TilePlugin);
            SupportedTypes.Add(EntityTypeId.Alarm);
            SupportedTypes.Add(EntityTypeId.Macro);
        }

        internal DefaultMapObjectViewBuilder(IMapService mapService, IWorkspaceSecurityCenterClient scClient)
        {
            _workspaceSecurityCenterClient = scClient;
            _mapService = mapService;
        }

        /// <inheritdoc />
        public bool IsEnabled { get; set; } = true;

        /// <inheritdoc />
        public Task<IList<IMapObjectView>> CreateViewsAsync(IEnumerable<IMapObject> mapObjects)
        {
            // Objects that are not entity map objects, or that fail IsSupported, are dropped
            // silently, so the result may be shorter than the input or empty.
            var mapObjectViews = new List<IMapObjectView>();
            foreach (var mapObject in mapObjects)
            {
                if (mapObject is IEntityMapObject entityMapObject)
                {
                    if (IsSupported(entityMapObject))
                    {
                        // The view type is chosen by shape in this order: a polygon entity gets a
                        // polygon view, a text entity a text view, and anything else a generic
                        // entity view.
                        if (mapObject is IPolygonMapObject polygonMapObject)
                        {
                            mapObjectViews.Add(new Workspace.Components.Maps.PolygonMapObjectView(_mapService, polygonMapObject));
                        }
                        else if (mapObject is ITextMapObject textMapObject)
                        {
                            mapObjectViews.Add(new TextMapObjectView(_mapService, textMapObject));
                        }
                        else
                        {
                            mapObjectViews.Add(new EntityMapObjectView(_mapService, entityMapObject));
                        }
                    }
                }
            }

            // The work is synchronous; the list is returned as an already completed task.
            return Task.FromResult<IList<IMapObjectView>>(mapObjectViews);
        }

        private bool IsSupported(IEntityMapObject mapObject)
        {
            // Objects not accepted by the default provider are rejected before any other check
            // runs.
            if (!Components.MapObjectProviders.DefaultMapObjectProvider.Provided(mapObject))
                return false;

            if (mapObject?.Type == null)
                return false;

            // Polygons are accepted before the type-specific checks below, so a polygon object is
            // shown whatever its entity type, without the privilege or feature checks.
            if (mapObject is IPolygonMapObject)
                return true;

            // Text objects are accepted here only when the map service reports the text type as
            // supported; with a null map service this test is false and the object falls through
            // to the type checks.
            if (_mapService?.IsMapObjectTypeSupported(EntityTypeId.Text) == true && mapObject is ITextMapObject)
                return true;

            // Alarms need both the privilege and the alarms feature; when both hold, the object
            // still goes on to the SupportedTypes lookup, which contains Alarm.
            if (mapObject.Type == EntityTypeId.Alarm) 
            {
                //User should be able to VIEW alarms.
                if (!_workspaceSecurityCenterClient.IdentityClaims.GrantedPrivileges.Contains(new Guid("{c1514a8e-a820-4d4b-a51f-e5c5802ca58b}")) ||
                    !_workspaceSecurityCenterClient.FeatureManager.IsEnabled(KnownFeatures.AlarmsId))
                    return false;
            }

            // LPR devices are not in SupportedTypes, so this feature check is the only path by
            // which they are accepted.
            if (mapObject.Type == EntityTypeId.LPRUnit || mapObject.Type == EntityTypeId.LPRDevice)
                return _workspaceSecurityCenterClient.FeatureManager.IsEnabled(KnownFeatures.LicensePlateManagementId);

            // Cameras depend on the mobile video feature alone, even though Camera is also listed
            // in SupportedTypes.
            if (mapObject.Type == EntityTypeId.Camera)
                return _workspaceSecurityCenterClient.FeatureManager.IsEnabled(KnownFeatures.MobileVideoId);

            // Remaining types, such as doors or macros, are accepted just when they are listed in
            // SupportedTypes.
            return SupportedTypes.Contains(mapObject.Type);
        }

        /// <inheritdoc />
        public void Dispose()
        {
        }
    }
}
